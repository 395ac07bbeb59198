using System.IO;

public static class FileTool
{
    /// <summary>
    /// Creates the folder that will hold the file at this path, if it is missing.
    /// </summary>
    public static void CreatFilePath(string path)
    {
        var directory = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(directory))
        {
            Directory.CreateDirectory(directory);
        }
    }
}

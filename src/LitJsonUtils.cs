using System;
using LitJson;

public static class LitJsonUtils
{
    /// <summary>
    /// Importers LitJson lacks: whole numbers written as 1.0, and numbers written as strings ("1101").
    /// Registering twice only replaces the same entries.
    /// </summary>
    public static void RegisterCustomImporter()
    {
        JsonMapper.RegisterImporter<double, int>(input => Convert.ToInt32(input));
        JsonMapper.RegisterImporter<double, long>(input => Convert.ToInt64(input));
        JsonMapper.RegisterImporter<string, int>(input => ConvertUtils.ConvertTo<int>(input));
        JsonMapper.RegisterImporter<string, long>(input => ConvertUtils.ConvertTo<long>(input));
    }

    /// <summary>
    /// Copies each scalar key of a JSON object onto the public field or property of the same name,
    /// converted to its type (e.g. a JSON int into a long or float). A null node copies nothing.
    /// Nested objects and arrays are skipped.
    /// </summary>
    public static void CopyProperties(JsonData src, object dst, bool ignoreNull)
    {
        if (src == null || !src.IsObject)
        {
            return;
        }
        foreach (var key in src.Keys)
        {
            var node = src[key];
            if (node != null && (node.IsObject || node.IsArray))
            {
                continue;
            }
            BeanUtils.SetMember(dst, key, ToValue(node), ignoreNull);
        }
    }

    private static object ToValue(JsonData node)
    {
        if (node == null) return null;
        if (node.IsString) return (string)node;
        if (node.IsInt) return (int)node;
        if (node.IsLong) return (long)node;
        if (node.IsDouble) return (double)node;
        if (node.IsBoolean) return (bool)node;
        return null;
    }
}

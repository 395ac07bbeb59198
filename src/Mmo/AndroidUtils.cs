namespace Mmo
{
    public static class AndroidUtils
    {
        /// <summary>
        /// Reads a meta-data entry of the Android manifest. This build runs on no Android device, so there is
        /// no manifest and every key gives null.
        /// </summary>
        public static string GetMetaDataValue(string key)
        {
            return null;
        }
    }
}

/// <summary>
/// Locale codes used by the message source and the locale setting.
/// </summary>
public static class Locale
{
    public const string SIMPLIFIED_CHINESE = "zh_CN";
    public const string TRADITIONAL_CHINESE = "zh_TW";
    public const string ENGLISH = "en";
}

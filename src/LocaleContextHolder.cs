/// <summary>
/// The current locale for message lookups; simplified Chinese until the locale setting changes it.
/// </summary>
public static class LocaleContextHolder
{
    private static string _locale = Locale.SIMPLIFIED_CHINESE;

    public static string GetLocale()
    {
        return _locale;
    }

    public static void SetLocale(string locale)
    {
        _locale = locale;
    }
}

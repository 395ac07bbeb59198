/// <summary>
/// Looks messages up in the current locale (LocaleContextHolder).
/// </summary>
public class MessageSourceAccessor
{
    private readonly StaticMessageSource _messageSource;

    public MessageSourceAccessor(StaticMessageSource messageSource)
    {
        _messageSource = messageSource;
    }

    /// <summary>
    /// The code itself when the current locale has no message for it.
    /// </summary>
    public string GetMessage(string code)
    {
        return _messageSource.GetMessage(code, LocaleContextHolder.GetLocale()) ?? code;
    }
}

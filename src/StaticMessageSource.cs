using System.Collections.Generic;

/// <summary>
/// Messages held in memory by code and locale.
/// </summary>
public class StaticMessageSource
{
    private readonly Dictionary<string, Dictionary<string, string>> _messages = new Dictionary<string, Dictionary<string, string>>();

    public void AddMessage(string code, string locale, string msg)
    {
        Dictionary<string, string> messages;
        if (!_messages.TryGetValue(locale, out messages))
        {
            messages = new Dictionary<string, string>();
            _messages[locale] = messages;
        }
        messages[code] = msg;
    }

    /// <summary>
    /// Null when the code has no message in that locale.
    /// </summary>
    public string GetMessage(string code, string locale)
    {
        Dictionary<string, string> messages;
        string msg;
        if (locale != null && _messages.TryGetValue(locale, out messages) && messages.TryGetValue(code, out msg))
        {
            return msg;
        }
        return null;
    }
}

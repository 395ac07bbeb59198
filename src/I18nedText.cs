using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A localised label: the Text on the same object shows the message for code in the current
/// locale, formatted with the parameters ({0}, {1}...). Without a code the label's own text is
/// the format.
/// </summary>
public class I18nedText : MonoBehaviour
{
    public string code;

    private string _format;

    public void SetParams(params object[] args)
    {
        var label = GetComponent<Text>();
        if (StringUtils.HasText(code))
        {
            _format = StrangeIocUtils.GetInstance<MessageSourceAccessor>().GetMessage(code);
        }
        else if (_format == null)
        {
            _format = label.text;
        }
        label.text = string.Format(_format, args);
    }
}

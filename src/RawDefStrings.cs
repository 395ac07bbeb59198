using LitJson;

/// <summary>
/// Localized string row keyed by code.
/// </summary>
public class RawDefStrings : RawDefBased
{
    /// <summary>
    /// 名称
    /// </summary>
    public string code { get; set; }
    
    /// <summary>
    /// 中文
    /// </summary>
    public string zhcnValue { get; set; }
    
    /// <summary>
    /// 英文
    /// </summary>
    public string enValue { get; set; }
}

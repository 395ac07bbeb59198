/// <summary>
/// One setting entry; the typed getters convert Value on every read.
/// </summary>
public class SettingItem
{
    
    
    /// <summary>
    /// 类型
    /// </summary>
    public SettingItemType Type { get; set; }
    
    /// <summary>
    /// 值
    /// </summary>
    public object Value { get; set; }

    /// <summary>
    /// 字符串值
    /// </summary>
    public string ValueString => ConvertUtils.ConvertTo<string>(Value);
    
    /// <summary>
    /// int值
    /// </summary>
    public int ValueInt => ConvertUtils.ConvertTo<int>(Value);
    
    /// <summary>
    /// 浮点值
    /// </summary>
    public float ValueFloat => ConvertUtils.ConvertTo<float>(Value);


    /// <summary>
    /// Value is stored as given; conversion happens on read.
    /// </summary>
    public SettingItem(SettingItemType type, object value)
    {
        Type = type;
        Value = value;
    }
}

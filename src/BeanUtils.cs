using System.Reflection;
using LitJson;

/// <summary>
/// Copies values onto the public fields and properties of the same name, converted to the target's types.
/// </summary>
public static class BeanUtils
{
    /// <summary>
    /// The source is a plain object or a LitJson JsonData object. With ignoreNull a null value leaves the
    /// target member as it is. Names the target lacks are skipped.
    /// </summary>
    public static void CopyProperties(object src, object dst, bool ignoreNull)
    {
        if (src is JsonData jsonData)
        {
            LitJsonUtils.CopyProperties(jsonData, dst, ignoreNull);
            return;
        }
        foreach (var field in src.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            SetMember(dst, field.Name, field.GetValue(src), ignoreNull);
        }
        foreach (var property in src.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
        {
            if (property.CanRead && property.GetIndexParameters().Length == 0)
            {
                SetMember(dst, property.Name, property.GetValue(src), ignoreNull);
            }
        }
    }

    internal static void SetMember(object dst, string name, object value, bool ignoreNull)
    {
        if (value == null && ignoreNull)
        {
            return;
        }
        var type = dst.GetType();
        var property = type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
        if (property != null && property.CanWrite)
        {
            property.SetValue(dst, ConvertUtils.ConvertTo(value, property.PropertyType));
            return;
        }
        var field = type.GetField(name, BindingFlags.Public | BindingFlags.Instance);
        if (field != null)
        {
            field.SetValue(dst, ConvertUtils.ConvertTo(value, field.FieldType));
        }
    }
}

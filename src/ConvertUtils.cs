using System;
using System.Globalization;

/// <summary>
/// Converts config values (mostly strings) to the types of the members they fill.
/// </summary>
public static class ConvertUtils
{
    /// <summary>
    /// Null gives the type's default (0 for numbers). Throws when the value cannot be converted.
    /// </summary>
    public static T ConvertTo<T>(object value)
    {
        return (T)ConvertTo(value, typeof(T));
    }

    /// <summary>
    /// Enums by name (any case) or number; arrays from comma-separated text such as "2,3,5" or "[2,3,5]";
    /// everything else through Convert with the invariant culture.
    /// </summary>
    public static object ConvertTo(object value, Type type)
    {
        if (value == null)
        {
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
        if (type.IsInstanceOfType(value))
        {
            return value;
        }
        var underlyingType = Nullable.GetUnderlyingType(type);
        if (underlyingType != null)
        {
            return ConvertTo(value, underlyingType);
        }
        if (type.IsEnum)
        {
            return value is string text ? Enum.Parse(type, text.Trim(), true) : Enum.ToObject(type, value);
        }
        if (type.IsArray)
        {
            var parts = Convert.ToString(value, CultureInfo.InvariantCulture).Trim('[', ']', ' ').Split(',');
            var elementType = type.GetElementType();
            var array = Array.CreateInstance(elementType, parts.Length);
            for (int i = 0; i < parts.Length; i++)
            {
                array.SetValue(ConvertTo(parts[i].Trim(), elementType), i);
            }
            return array;
        }
        return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Like ConvertTo, but a value that cannot be converted gives default(T) instead of throwing.
    /// </summary>
    public static T SafeConvertTo<T>(string value)
    {
        try
        {
            return ConvertTo<T>(value);
        }
        catch (Exception)
        {
            return default(T);
        }
    }
}

using System;
namespace Mmo
{
    public static class EnumUtils
    {
        /// <summary>
        /// Parses a member name (any case) or a defined number; anything else gives the fallback.
        /// </summary>
        public static TEnum Parse<TEnum>(string value, TEnum fallback) where TEnum : struct, Enum
        {
            TEnum result;
            return TryParse(value, out result) ? result : fallback;
        }

        /// <summary>
        /// The member with this value, or the fallback when none is defined.
        /// </summary>
        public static TEnum Parse<TEnum>(int value, TEnum fallback) where TEnum : struct, Enum
        {
            return Enum.IsDefined(typeof(TEnum), value) ? (TEnum)Enum.ToObject(typeof(TEnum), value) : fallback;
        }

        /// <summary>
        /// False for null, empty or an undefined name or number.
        /// </summary>
        public static bool TryParse<TEnum>(string value, out TEnum result) where TEnum : struct, Enum
        {
            if (value != null && Enum.TryParse(value.Trim(), true, out result) && Enum.IsDefined(typeof(TEnum), result))
            {
                return true;
            }
            result = default(TEnum);
            return false;
        }
    }
}

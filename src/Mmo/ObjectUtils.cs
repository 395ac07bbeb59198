/*
 * Builds readable text and compares values for arbitrary objects. ToStringReflection reflects over
 * an object's public instance fields and readable, non-indexed properties. It passes every value,
 * and any null, string or collection, to NullSafeToString, which expands dictionaries and
 * collections item by item. NullSafeEquals compares collections item by item in order and
 * everything else through Equals.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
namespace Mmo
{
    public static class ObjectUtils
    {
        /// <summary>
        /// "Type{member=value, ...}" over the public fields and properties; a collection lists its items.
        /// </summary>
        public static string ToStringReflection(this object obj)
        {
            // Strings and collections skip reflection, so a list shows its items instead of its
            // Count and Capacity properties.
            if (obj == null || obj is string || obj is IEnumerable)
            {
                return NullSafeToString(obj, true);
            }
            var type = obj.GetType();
            var parts = new List<string>();
            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                parts.Add(field.Name + "=" + NullSafeToString(field.GetValue(obj), true));
            }
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Indexers are skipped because GetValue without index arguments cannot read them.
                if (property.CanRead && property.GetIndexParameters().Length == 0)
                {
                    parts.Add(property.Name + "=" + NullSafeToString(property.GetValue(obj), true));
                }
            }
            // Values are not reflected further, so a nested object prints through its own
            // ToString; fields X=1 and Y=2 on a type Point give "Point{X=1, Y=2}".
            return type.Name + "{" + string.Join(", ", parts) + "}";
        }

        /// <summary>
        /// "null" for null; with expandCollections a dictionary prints as {k=v, ...} and a collection as [a, b].
        /// </summary>
        public static string NullSafeToString(object obj, bool expandCollections)
        {
            if (obj == null)
            {
                return "null";
            }
            // The dictionary check comes first because every IDictionary is also IEnumerable,
            // whose branch would print each entry through DictionaryEntry's ToString.
            if (expandCollections && obj is IDictionary dictionary)
            {
                var entries = new List<string>();
                foreach (DictionaryEntry entry in dictionary)
                {
                    entries.Add(NullSafeToString(entry.Key, true) + "=" + NullSafeToString(entry.Value, true));
                }
                return "{" + string.Join(", ", entries) + "}";
            }
            // Strings are excluded so "ab" stays ab and not [a, b]; nested collections recurse, so
            // a list holding {1, 2} and null prints [[1, 2], null].
            if (expandCollections && !(obj is string) && obj is IEnumerable items)
            {
                var parts = new List<string>();
                foreach (var item in items)
                {
                    parts.Add(NullSafeToString(item, true));
                }
                return "[" + string.Join(", ", parts) + "]";
            }
            return obj.ToString();
        }

        /// <summary>
        /// Equal when both are null, Equals says so, or both are collections with equal items in order.
        /// </summary>
        public static bool NullSafeEquals(object a, object b)
        {
            if (a == b)
            {
                return true;
            }
            if (a == null || b == null)
            {
                return false;
            }
            if (!(a is string) && a is IEnumerable itemsA && b is IEnumerable itemsB)
            {
                // Two non-string sequences of any types compare item by item with Equals, so int[]
                // {1, 2} equals List<int> {1, 2} but not {2, 1}; nested collections inside are
                // compared by Equals, not recursively.
                return itemsA.Cast<object>().SequenceEqual(itemsB.Cast<object>());
            }
            return a.Equals(b);
        }
    }
}

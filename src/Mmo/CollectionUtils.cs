using System;
using System.Collections.Generic;
using System.Linq;
namespace Mmo
{
    public static class CollectionUtils
    {
        /// <summary>
        /// Keyed by keyMapper; a later item with the same key replaces an earlier one.
        /// </summary>
        public static IDictionary<K, V> ToMap<T, K, V>(this IEnumerable<T> items, Func<T, K> keyMapper, Func<T, V> valueMapper)
        {
            var map = new Dictionary<K, V>();
            foreach (var item in items)
            {
                map[keyMapper(item)] = valueMapper(item);
            }
            return map;
        }

        public static IDictionary<K, T> ToMap<T, K>(this IEnumerable<T> items, Func<T, K> keyMapper)
        {
            return ToMap(items, keyMapper, item => item);
        }

        public static IList<R> Collect<T, R>(this IEnumerable<T> items, Func<T, R> mapper)
        {
            var result = new List<R>();
            foreach (var item in items)
            {
                result.Add(mapper(item));
            }
            return result;
        }

        public static void AddAll<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            if (items == null) return;
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// For a dictionary an entry with an existing key replaces the old value.
        /// </summary>
        public static void AddAll<K, V>(this IDictionary<K, V> map, IEnumerable<KeyValuePair<K, V>> entries)
        {
            if (entries == null) return;
            foreach (var entry in entries)
            {
                map[entry.Key] = entry.Value;
            }
        }

        public static List<T> FindAll<T>(this IList<T> items, Func<T, bool> predicate)
        {
            return items.Where(predicate).ToList();
        }

        /// <summary>
        /// The items' strings joined by the separator; "null" for a null collection.
        /// </summary>
        public static string ToString<T>(this IEnumerable<T> items, string separator)
        {
            return items == null ? "null" : string.Join(separator, items.Select(item => ObjectUtils.NullSafeToString(item, false)));
        }
    }
}

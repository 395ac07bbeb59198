/*
 * Answers property lookups from a dictionary; Env builds one for each config text it loads.
 */
using System.Collections.Generic;
namespace Mmo
{
    public class MapPropertySource : PropertySource
    {
        private readonly IDictionary<string, string> _source;

        public MapPropertySource(string name, Dictionary<string, string> source) : base(name)
        {
            _source = source;
        }

        public override string GetProperty(string key)
        {
            string value;
            // Null for a missing key makes Env.Get fall back to earlier sources.
            return _source.TryGetValue(key, out value) ? value : null;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Mmo
{
    /// <summary>
    /// Spring-style environment. Properties come from the Resources text "Config/application" and then
    /// "Config/application-{profile}" for each active profile in order, as key=value lines ('#' starts a
    /// comment); a later source overrides an earlier one. Sources load on first read after the profiles are set.
    /// </summary>
    public static class Env
    {
        public const string ResourceLocation = "Config/application";

        private static string[] _activeProfiles = new string[0];
        private static List<PropertySource> _propertySources;
        private static readonly IEnvironment _sharedInstance = new StandardEnvironment();

        /// <summary>
        /// Setting the profiles drops the loaded sources, so the next read uses the new profiles.
        /// </summary>
        public static string[] activeProfiles
        {
            get { return _activeProfiles; }
            set
            {
                _activeProfiles = value ?? new string[0];
                _propertySources = null;
            }
        }

        public static IEnvironment sharedInstance
        {
            get { return _sharedInstance; }
        }

        /// <summary>
        /// Null when no source has the key.
        /// </summary>
        public static string Get(string key)
        {
            var sources = GetPropertySources();
            for (int i = sources.Count - 1; i >= 0; i--)
            {
                var value = sources[i].GetProperty(key);
                if (value != null)
                {
                    return value;
                }
            }
            return null;
        }

        /// <summary>
        /// Creates T and fills each member marked [Value(key)] (key defaults to the member name, prefixed by
        /// the class's [ConfigurationProperties(prefix)] if any). Members whose key is missing keep their value.
        /// </summary>
        public static T GetProperties<T>() where T : new()
        {
            var result = new T();
            var configuration = (ConfigurationProperties)Attribute.GetCustomAttribute(typeof(T), typeof(ConfigurationProperties));
            var prefix = configuration == null || configuration.Prefix == null ? "" : configuration.Prefix + ".";
            foreach (var member in typeof(T).GetMembers(BindingFlags.Public | BindingFlags.Instance))
            {
                var attr = (Value)Attribute.GetCustomAttribute(member, typeof(Value));
                if (attr == null)
                {
                    continue;
                }
                var text = Get(prefix + (attr.Key ?? member.Name));
                if (text == null)
                {
                    continue;
                }
                if (member is PropertyInfo property)
                {
                    property.SetValue(result, ConvertUtils.ConvertTo(text, property.PropertyType));
                }
                else if (member is FieldInfo field)
                {
                    field.SetValue(result, ConvertUtils.ConvertTo(text, field.FieldType));
                }
            }
            return result;
        }

        private static List<PropertySource> GetPropertySources()
        {
            if (_propertySources == null)
            {
                var sources = new List<PropertySource>();
                Load(sources, ResourceLocation);
                foreach (var profile in _activeProfiles)
                {
                    Load(sources, ResourceLocation + "-" + profile);
                }
                _propertySources = sources;
            }
            return _propertySources;
        }

        private static void Load(List<PropertySource> sources, string location)
        {
            var textAsset = UnityEngine.Resources.Load(location) as TextAsset;
            if (textAsset == null)
            {
                return;
            }
            var map = new Dictionary<string, string>();
            foreach (var rawLine in textAsset.ToString().Split('\n'))
            {
                var line = rawLine.Trim();
                var index = line.IndexOf('=');
                if (line.StartsWith("#") || index <= 0)
                {
                    continue;
                }
                map[line.Substring(0, index).Trim()] = line.Substring(index + 1).Trim();
            }
            sources.Add(new MapPropertySource(location, map));
            Debug.LogFormat("[Env] loaded {0}: {1} properties", location, map.Count);
        }

        private class StandardEnvironment : IEnvironment
        {
            public string this[string key]
            {
                get { return Get(key); }
            }
        }
    }
}

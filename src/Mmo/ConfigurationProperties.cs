/*
 * Attribute holding an optional prefix string; the parameterless constructor leaves Prefix null.
 */
using System;
namespace Mmo
{
    public class ConfigurationProperties : Attribute
    {
        public string Prefix { get; }

        public ConfigurationProperties()
        {
        }

        public ConfigurationProperties(string prefix)
        {
            Prefix = prefix;
        }
    }
}

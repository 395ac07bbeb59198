/*
 * Attribute holding an optional key string; the parameterless constructor leaves Key null.
 */
using System;
namespace Mmo
{
    public class Value : Attribute
    {
        public string Key { get; }

        public Value()
        {
        }
        
        public Value(string key)
        {
            Key = key;
        }
    }
}

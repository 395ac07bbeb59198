/*
 * Reflected member info, a field-or-property flag, and the member's type, used for JSON mapping.
 */
using System;
using System.Reflection;

namespace LitJson
{
    internal struct PropertyMetadata
    {
        public MemberInfo Info;
        public bool       IsField;
        public Type       Type;
    }
}

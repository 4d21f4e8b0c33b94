/*
 * Attribute for fields only, carrying one fixed string read back through Value.
 */
using System;

namespace PELTANIX.Common.Extensions
{
    [AttributeUsage(AttributeTargets.Field)]
    public class StringValueAttribute : Attribute
    {
        public StringValueAttribute(string value)
        {
            Value = value;
        }

        public string Value { get; }
    }
}

/*
 * Attribute for fields, including enum members, that stores one alias string and returns it
 * through Name.
 */
using System;

namespace Tool
{
    [AttributeUsage(AttributeTargets.Field)]
    public class EnumAliasAttribute : Attribute
    {
        private string name = string.Empty;

        public EnumAliasAttribute(string alias)
        {
            name = alias;
        }

        public string Name
        {
            get
            {
                return name;
            }
        }
    }
}

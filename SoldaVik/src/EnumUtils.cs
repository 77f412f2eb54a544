/*
 * Returns an enum value's DescriptionAttribute text, read by reflection from its field, or the
 * plain value name when it has none.
 */
using System;
using System.ComponentModel;

namespace SoldaVik
{
    public static class EnumUtils
    {
        public static string GetDescription(this Enum value)
        {
            var attribute = (DescriptionAttribute[])value.GetType().GetField(value.ToString())
                .GetCustomAttributes(typeof(DescriptionAttribute), false);
            return attribute.Length == 0 ? value.ToString() : attribute[0].Description;
        }
    }
}

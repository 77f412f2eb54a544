/*
 * Adds an extension that reads, by reflection, the DescriptionAttribute text of an enum member and
 * falls back to the member name when none is declared. The value must be a single declared member,
 * since the field is looked up by that name.
 */
using System;
using System.ComponentModel;

namespace ServiceStudio.Plugin.GuidedTours
{
    public static class EnumHelper
    {

        public static string GetEnumDescription(this Enum value)
        {
            DescriptionAttribute[] attributes = (DescriptionAttribute[])value.GetType().GetField(value.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes.Length > 0)
            {
                return attributes[0].Description;
            }
            else
            {
                return value.ToString();
            }
        }

    }
}

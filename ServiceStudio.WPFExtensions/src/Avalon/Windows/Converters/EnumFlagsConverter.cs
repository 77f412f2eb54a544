/*
 * Turns a flags enum value into an array of each non-zero named member whose bits are all set in
 * that value. The items follow the order in which Enum.GetValues returns them.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Avalon.Internal.Utility;

namespace Avalon.Windows.Converters
{
    public class EnumFlagsConverter : ValueConverter
    {
        #region Public Methods

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var items = new List<object>();

            var values = Enum.GetValues(value.GetType());
            ulong longValue = EnumHelper.ToUInt64(value);
            foreach (var enumValue in values)
            {
                ulong longEnumValue = EnumHelper.ToUInt64(enumValue);
                // Zero members are skipped because they would match any value. Example: for
                // Read=1, Write=2, ReadWrite=3, the value 3 yields Read, Write and ReadWrite.
                if ((longEnumValue != 0) && ((longEnumValue & longValue) == longEnumValue))
                {
                    items.Add(enumValue);
                }
            }

            return items.ToArray();
        }

        #endregion
    }
}

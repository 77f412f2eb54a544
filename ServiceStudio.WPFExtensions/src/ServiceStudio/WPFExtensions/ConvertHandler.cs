/*
 * Delegate with the same four parameters and object result as IValueConverter.Convert.
 */
using System;
using System.Globalization;

namespace ServiceStudio.WPFExtensions
{
    public delegate object ConvertHandler(object value, Type targetType, object parameter, CultureInfo culture);
}

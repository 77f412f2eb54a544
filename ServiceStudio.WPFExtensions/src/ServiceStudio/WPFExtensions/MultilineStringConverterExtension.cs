/*
 * A XAML markup extension that yields a shared one-way converter, which cuts a string down to its
 * first N lines, with N taken from the converter parameter.
 */
namespace ServiceStudio.WPFExtensions
{
    using System;
    using System.Globalization;
    using BridaNia.RuntimeCommon;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Markup;
    using System.Windows;


    public sealed class MultilineStringConverterExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return MultilineStringConverterExtension.MultilineStringConverter.Instance;
        }

        private sealed class MultilineStringConverter : IValueConverter
        {
            public static readonly MultilineStringConverter Instance = new MultilineStringConverter();

            public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
            {
                // The parameter must be an integer written in invariant-culture text; int.Parse
                // throws on null or non-numeric input. A null value is treated as empty.
                int lineCount = int.Parse((string) parameter, CultureInfo.InvariantCulture);

                string s = (string)value??"";

                // Search for newline and remove
                int prevIndex = 0;
                int index = 0;
                // Keeps the first lineCount lines. Each pass searches past the previously found
                // newline; text with no more than lineCount lines is returned whole.
                for (int i = lineCount; i > 0; i--)	//n times
                {
                    prevIndex = index;
                    index = s.IndexOf("\n", i == lineCount ? 0 : prevIndex + 1);

                    if (index < 0)
                    {
                        return s;
                    }
                }

                // Example with parameter "2" and "a\nb\nc": the first pass finds index 1, the
                // second finds 3, and Remove(3) gives "a\nb". A parameter of 0 or less skips the
                // loop and returns an empty string. Only '\n' is searched, so a '\r' before the
                // cut is kept.
                return s.Remove(index);
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
            {
                // Conversion is one-way; binding back throws.
                throw new System.InvalidOperationException();
            }
        }
    }
}

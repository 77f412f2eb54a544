/*
 * Supplies XAML bindings with one converter between font point sizes and pixel sizes, with the
 * arithmetic done by WpfExtensions helpers.
 */
namespace ServiceStudio.WPFExtensions
{
    using System;
    using System.Globalization;
    using BridaNia.RuntimeCommon;
    using System.Windows.Data;
    using System.Windows.Markup;


    public sealed class FontPtSizeToPxConverterExtension : MarkupExtension
    {
        /// <summary>
        /// A single shared instance. The bound value must be a boxed float, and both directions
        /// return double.
        /// </summary>
        private sealed class FontPtSizeToPxConverter : IValueConverter
        {
            public static readonly FontPtSizeToPxConverter Instance = new FontPtSizeToPxConverter();

            // Convertor method
            public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
            {
                return (double)WpfExtensions.FontPtSizeToPx((float)value);
            }

            public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
            {
                // Unlike Convert's unboxing cast, Convert.ToSingle accepts any convertible number,
                // such as the double that Convert produces.
                return (double)WpfExtensions.FontPxSizeToPt(System.Convert.ToSingle(value));
            }
        }

        /// <summary>
        /// Every markup use receives this same instance, so the converter must stay stateless.
        /// </summary>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return FontPtSizeToPxConverter.Instance;
        }
    }
}

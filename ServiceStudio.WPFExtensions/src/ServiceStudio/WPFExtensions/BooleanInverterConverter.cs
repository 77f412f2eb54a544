namespace ServiceStudio.WPFExtensions
{
    using SW = System.Windows;
    using System;
    using System.Globalization;
    using System.Windows.Data;
    using System.Windows.Markup;

    /// <summary>
    /// Im not modifying the BooleanToVisibilityConverter class wich is used in several places.
    /// So, im creating this class, wich in going to be a inverted converter from the BooleanToVisibilityConverter.
    /// </summary>
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public sealed class BooleanInverterConverterExtension : MarkupExtension
    {
        /// <summary>
        /// Stateless, so one shared instance serves every binding.
        /// </summary>
        private sealed class BooleanInverterConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // The value must be a non-null bool; anything else throws on the cast.
                return !(Boolean)value;
            }
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Inverting is its own inverse, so ConvertBack is the same operation as Convert.
                return !(Boolean)value;
            }
            public static readonly BooleanInverterConverter Instance = new BooleanInverterConverter();
        }
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return BooleanInverterConverter.Instance;
        }
    }
}

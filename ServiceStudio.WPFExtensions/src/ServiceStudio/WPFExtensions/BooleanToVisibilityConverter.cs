namespace ServiceStudio.WPFExtensions
{
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Markup;
    using BridaNia.RuntimeCommon;

    /// <summary>
    /// Converts a boolean to a visibility. The parameter may name the visibilities
    /// for true and false, separated by a comma.
    /// </summary>
    [MarkupExtensionReturnType(typeof(IValueConverter))]
    public sealed class BooleanToVisibilityConverterExtension : MarkupExtension
    {
        private sealed class BooleanToVisibilityConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // With a parameter such as "Hidden,Visible", true maps to Hidden and false to
                // Visible; without one, true is Visible and false is Collapsed.
                var visibilityHint = parameter as string;
                if (!StringUtils.IsEmpty(visibilityHint)) {
                    var visibilities = visibilityHint.Split(',');
                    // The hint must have exactly two comma-separated names; each is trimmed and
                    // parsed as a Visibility member, and an unknown name makes Enum.Parse throw.
                    DebugExtensions.MustBeTrue(visibilities.CountEquals(2));
                    if (!(bool)value) {
			return (Visibility)Enum.Parse(typeof(Visibility), visibilities[1].Trim());
                    }
                    else {
			return (Visibility)Enum.Parse(typeof(Visibility), visibilities[0].Trim());
                    }
                }
                return (bool)value ? Visibility.Visible : Visibility.Collapsed;
            }
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Returns true only for Visible, which ignores a custom hint; with a hint
                // whose true value isn't Visible, the round trip does not restore the original
                // bool.
                return (Visibility)value == Visibility.Visible;
            }
            /// <summary>
            /// Stateless, so one shared instance serves every binding.
            /// </summary>
            public static readonly BooleanToVisibilityConverter Instance = new BooleanToVisibilityConverter();
        }
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return BooleanToVisibilityConverter.Instance;
        }
    }
}

/*
 * XAML markup extensions that each hand out one shared value converter, plus style and template
 * selectors that delegate the choice to an event handler. The converters turn image bytes into an
 * Image element, combine booleans with OR or AND, and adjust or rotate brushes. Others wrap an
 * Action as an ICommand and map inverted booleans to Visibility. Each ProvideValue returns the
 * same static Instance, so every binding using an extension shares one converter object. That
 * sharing works because the converters keep no per-call state.
 */
using Avalon.Windows.Utility;
using IO = System.IO;
using RG = System.Text.RegularExpressions;
using Media = System.Windows.Media;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Input;
using System.Windows.Markup;
using System.Xaml;
using Avalon.Windows;
using Avalon.Windows.Controls;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.WPFExtensions
{
	/* ----------------------------------------------------------------
	
	  WPFExtensions.cs - Unsorted utility things

	  -- Adds:
	  - Convert binary image data to Image
	  - BooleanOrConverterExtension
	  - BrightnessConverterExtension
	  - BrushRotateConverterExtension
	  - BooleanAndConverterExtension
	  - ActionToCommandConverter
	  - BooleanInverterToVisibilityConverterExtension
	  - GenericStyleSelector (event-based StyleSelector creator)
	  - GenericDataTemplateSelector (event-based DataTemplateSelector creator)

	  --------------------------------------------------------------- */

    #region Binary image to Image
    public sealed class BinaryToImageConverterExtension : MarkupExtension
    {
        #region Converter Implementation
        /// <summary>
        /// Returns an Image element rather than an ImageSource, so the binding target must accept
        /// UI content.
        /// </summary>
        private sealed class BinaryToImageConverter : IValueConverter
        {
            public static readonly BinaryToImageConverter Instance = new BinaryToImageConverter();

            private BinaryToImageConverter()
            {

            }

            /// <summary>
            /// value must be a byte[]. Non-empty bytes are decoded to a bitmap with high-quality
            /// scaling. Otherwise the string parameter is loaded as a fallback image URI, and if
            /// that is empty too, the Image has no source.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                var targetvalue = (byte[])value;
                var theImage = new System.Windows.Controls.Image();
                if (targetvalue.IsEmpty() == false)
                    theImage.Source = new IO.MemoryStream(targetvalue).ToBitmapSource(System.Windows.Media.BitmapScalingMode.HighQuality);
                else
                {
                    var def = (string)parameter;
                    if (def.IsEmpty() == false)
                    {
                        // new Uri(string) needs an absolute URI, such as a pack URI, and throws
                        // UriFormatException on a relative path.
                        theImage.Source = (new BitmapImage(new Uri(def))).AndFreeze<BitmapImage>();
                        RenderOptions.SetBitmapScalingMode(theImage, BitmapScalingMode.HighQuality);
                    }
                }
                return theImage;
            }

            /// <summary>
            /// Returns its input unchanged rather than turning an Image back into bytes.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return value;
            }
        }
        #endregion //Converter Implementation
        /// <summary>
        /// Every use in XAML gets the same singleton converter.
        /// </summary>
        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            return BinaryToImageConverter.Instance;
        }
    }
    #endregion Binary image to Image

    #region BooleanOrConverterExtension

    public sealed class BooleanOrConverterExtension : MarkupExtension
    {
        private sealed class BooleanOrConverter : IMultiValueConverter
        {
            public static readonly BooleanOrConverter Instance = new BooleanOrConverter();

            #region IMultiValueConverter members

            /// <summary>
            /// Returns null when the array is null or when a non-bool is met before any true; the
            /// first true ends the scan. Example: [false, true, "x"] gives true, but [false, "x",
            /// true] gives null, and an empty array gives false. DependencyProperty.UnsetValue from
            /// an unresolved binding counts as a non-bool.
            /// </summary>
            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            {
                if (values == null)
                    return null;

                foreach (var boolean in values)
                {
                    if (boolean == null || !(boolean is bool))
                        return null;

                    if (((bool)boolean) == true)
                        return true;
                }

                return false;
            }

            /// <summary>
            /// Pushes the same bool into every source binding, so true converts back to all true. A
            /// null or non-bool value returns null.
            /// </summary>
            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
            {
                if (value == null || !(value is bool))
                    return null;

                var values = new object[targetTypes.Length];
                for (int i = 0; i < targetTypes.Length; i++)
                    values[i] = ((bool)value);

                return values;
            }

            #endregion //IMultiValueConverter members
        }

        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            return BooleanOrConverter.Instance;
        }
    }
    #endregion //BooleanOrConverterExtension

    #region BrightnessConverterExtension

    public sealed class BrightnessConverterExtension : MarkupExtension
    {
        private sealed class BrightnessConverter : IValueConverter
        {
            public static readonly BrightnessConverter Instance = new BrightnessConverter();

            #region IValueConverter Members

            private BrightnessConverter()
            {
            }

            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // The parameter is a brightness number written in invariant culture ("0.8", not
                // "0,8"). A null or non-numeric parameter throws.
                double brightness = double.Parse((string)parameter, System.Globalization.CultureInfo.InvariantCulture);
                var originalBrush = (Brush)value;

                return BrushBehaviour.SetBrightness(originalBrush, brightness);
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }

            #endregion //IValueConverter Members
        }

        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            return BrightnessConverter.Instance;
        }
    }
   #endregion //BrightnessConverterExtension

    #region BrushRotateConverterExtension

    public sealed class BrushRotateConverterExtension : MarkupExtension
    {
        private sealed class BrushRotateConverter : IValueConverter
        {
            public static readonly BrushRotateConverter Instance = new BrushRotateConverter();

            #region IValueConverter Members

            private BrushRotateConverter()
            {
            }

            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // The parameter is an angle in degrees, parsed with the invariant culture.
                double angle = double.Parse((string)parameter, System.Globalization.CultureInfo.InvariantCulture);
                // Cloned so the source brush, which may be frozen or shared, is left untouched.
                // The rotation pivots on the brush's centre in relative coordinates.
                var brush = ((Brush)value).Clone();
                brush.RelativeTransform = new RotateTransform(angle, 0.5, 0.5);

                return brush;
            }

            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotImplementedException();
            }

            #endregion //IValueConverter Members
        }

        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            return BrushRotateConverter.Instance;
        }
    }
   #endregion //BrushRotateConverterExtension

    #region BooleanAndConverterExtension

    public sealed class BooleanAndConverterExtension : MarkupExtension
    {
        private sealed class BooleanAndConverter : IMultiValueConverter
        {
            public static readonly BooleanAndConverter Instance = new BooleanAndConverter();

            #region IMultiValueConverter members

            /// <summary>
            /// Returns null for a null array or for a non-bool met before any false. Returns false
            /// at the first false, and true when all values are true or the array is empty.
            /// Example: [true, false, null] gives false; [true, null] gives null.
            /// </summary>
            public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if (values == null)
                    return null;

                foreach (var boolean in values)
                {
                    if (boolean == null || !(boolean is bool))
                        return null;

                    if (((bool)boolean) == false)
                        return false;
                }

                return true;
            }

            /// <summary>
            /// Copies the bool into every source binding, the same way the OR converter does.
            /// </summary>
            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
            {
                if (value == null || !(value is bool))
                    return null;

                var values = new object[targetTypes.Length];
                for (int i = 0; i < targetTypes.Length; i++)
                    values[i] = ((bool)value);

                return values;
            }

            #endregion //IMultiValueConverter members
        }

        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            return BooleanAndConverter.Instance;
        }
    }
    #endregion //BooleanAndConverterExtension
    #region ActionToCommandConverter
    public sealed class ActionToCommandConverter : MarkupExtension
    {
        private sealed class ActionConverter : IValueConverter
        {
            public static readonly ActionConverter Instance = new ActionConverter();
            private ActionConverter() { }
            /// <summary>
            /// A null value gives null, which clears the target command. Any other value must be an
            /// Action, or the cast throws.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                if (value == null)
                    return null;

                return new ToolEntryCommand((Action)value);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return value;
            }
            /// <summary>
            /// CanExecute is always true and CanExecuteChanged is never raised, so a bound control
            /// stays enabled. Execute ignores its parameter and runs the wrapped action.
            /// </summary>
            private sealed class ToolEntryCommand : ICommand
            {
                public ToolEntryCommand(Action action)
                {
                    this.action = action;
                }

                /// <summary>
                /// Initialised to an empty delegate so the event is never null.
                /// </summary>
                public event EventHandler CanExecuteChanged = delegate { };
                public bool CanExecute(object parameter) { return true; }
                public void Execute(object parameter) { action(); }

                private Action action;
            }
        }

        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            return ActionConverter.Instance;
        }
    }
    #endregion //ActionToCommandConverter

    #region BooleanInverterToVisibilityConverterExtension

    public sealed class BooleanInverterToVisibilityConverterExtension : MarkupExtension
    {
        private sealed class BooleanInverterToVisibilityConverter : IValueConverter
        {
            public static readonly BooleanInverterToVisibilityConverter Instance = new BooleanInverterToVisibilityConverter();

            /// <summary>
            /// Without a parameter, false maps to Visible and true to Collapsed. A parameter holds
            /// two comma-separated Visibility names: the first is used for false and the second for
            /// true, so "Visible, Hidden" turns true into Hidden. Names are trimmed and parsed
            /// case-sensitively, so an unknown name throws. value must be a bool.
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                var parameterString = parameter as string;
                if (parameterString.IsEmpty() == false) //if the parameter exists, it must be a string with 2 comma separated variables as defined in the Visibility Enum
                {
                    var parameterStrings = parameterString.Split(new char[] { ',' });
                    DebugExtensions.MustBeTrue(parameterStrings.CountEquals(2));
                    if ((bool)value == true)
                        return Enum.Parse(typeof(Visibility), parameterStrings[1].Trim());
                    else
                        return Enum.Parse(typeof(Visibility), parameterStrings[0].Trim());
                }

                return ((bool)value == false) ? Visibility.Visible : Visibility.Collapsed;
            }

            /// <summary>
            /// Only Visible maps back to false; Collapsed and Hidden both give true, and any custom
            /// parameter is ignored.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                return ((Visibility)value == Visibility.Visible) ? false : true;
            }
        }

        public override Object ProvideValue(IServiceProvider serviceProvider)
        {
            return BooleanInverterToVisibilityConverter.Instance;
        }
    }
   #endregion //BooleanInverterToVisibilityConverterExtension

   #region GenericStyleSelector
    /// <summary>
    /// Lets code supply the style choice through an event instead of subclassing StyleSelector.
    /// </summary>
    public class GenericStyleSelector : StyleSelector
    {

        public event StyleSelectorHandler StyleSelector;

        /// <summary>
        /// A handler must be attached before WPF asks for a style, or invoking the null event
        /// throws. With several handlers, the last one's return value is used.
        /// </summary>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            return this.StyleSelector(item, container);
        }

    }
   #endregion //GenericStyleSelector

   #region GenericDataTemplateSelector
    public class GenericDataTemplateSelector : DataTemplateSelector
    {

        public event TemplateSelectorHandler TemplateSelector;

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Same rules as GenericStyleSelector: a handler is required, and the last handler's
            // template wins.
            return this.TemplateSelector(item, container);
        }

    }
   #endregion //GenericDataTemplateSelector
}

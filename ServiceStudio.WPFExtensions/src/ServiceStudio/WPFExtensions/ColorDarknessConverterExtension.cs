/*
 * XAML markup extension whose ProvideValue returns ColorDarknessConverter.Instance, so markup can
 * use that converter without declaring a resource.
 */
using System;
using System.Windows.Markup;

namespace ServiceStudio.WPFExtensions
{
    public sealed class ColorDarknessConverterExtension : MarkupExtension
    {
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            return ColorDarknessConverter.Instance;
        }
    }
}

using System;
using System.Windows.Markup;

namespace ServiceStudio.WPFExtensions {
    /// <summary>
    /// Usage: GridLength="{e:DoubleToGridLengthConverter}".
    /// </summary>
    public sealed class DoubleToGridLengthConverterExtension : MarkupExtension {
        /// <summary>
        /// Provides a converter
        /// </summary>
        /// <param name="serviceProvider">The service provider</param>
        /// <returns>A converter</returns>
        public override object ProvideValue(IServiceProvider serviceProvider) {
            // Every use of this extension returns the same shared converter instance, so nothing
            // is allocated per markup use and the converter must hold no per-use state.
            return DoubleToGridLengthConverter.Instance;
        }
    }

}

using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Markup;

namespace ServiceStudio.WPFExtensions {

    /// <summary>
    /// Extension for binding
    /// </summary>
    public class PropertyPathExtension : MarkupExtension {
        private readonly Binding binding;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="path">The path</param>
        public PropertyPathExtension(string path) {
            this.binding = new Binding();
            // The path is fixed at construction, and no Source, Mode or converter is set, so the
            // binding uses its default source, normally the target's DataContext.
            this.binding.Path = new PropertyPath(path);
        }

        /// <summary>
        /// Provides a binding
        /// </summary>
        /// <param name="serviceProvider">The service provider</param>
        /// <returns>A binding</returns>
        public override object ProvideValue(IServiceProvider serviceProvider) {
            // Providing through the Binding lets WPF return a binding expression for a dependency
            // property target, or the binding itself in other contexts.
            return this.binding.ProvideValue(serviceProvider);
        }
    }
}

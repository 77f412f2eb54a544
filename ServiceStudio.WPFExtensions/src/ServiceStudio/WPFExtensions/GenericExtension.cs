using BridaNia.Common;
using System;

namespace ServiceStudio.WPFExtensions {
    /// <summary>
    /// Extension for type <see cref="Object"/>.
    /// </summary>
    public class GenericExtension : GenericTypeExtension {
        /// <summary>
        /// Provides a generic instance
        /// </summary>
        /// <param name="serviceProvider">The service provider</param>
        /// <returns>A generic instance</returns>
        public override object ProvideValue(System.IServiceProvider serviceProvider) {
            // The base extension resolves the type, including any generic type argument; then a
            // new instance is created each time through its parameterless constructor.
            return ((Type)base.ProvideValue(serviceProvider)).ToDefaultConstructorFunc<object>().Invoke();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">The type</param>
        public GenericExtension(Type type) : base(type) {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="typeName">The type</param>
        public GenericExtension(string typeName) : base(typeName) {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="typeName">The generic type (e.g. 'System.Collections.Generic.IList`1')</param>
        /// <param name="typeArgument">The type argument for the generic type (e.g. 'System.Double')</param>
        public GenericExtension(string typeName, Type typeArgument) : base(typeName, typeArgument) {
        }
    }
}

using System;
using System.Windows;

namespace ServiceStudio.WPFExtensions
{
    /// <summary>
    /// A converter that takes in consideration the source and target types, avoiding the need to cast/as inside the conversion handlers.
    /// </summary>
    /// <typeparam name="From">Source type.</typeparam>
    /// <typeparam name="To">Target type.</typeparam>
    public sealed class ValueConverter<From, To> : ValueConverter<From, object, To>
    {
        /// <summary>
        /// Without a back converter, converting back is left to the base class.
        /// </summary>
        public ValueConverter(Func<From, To> converter)
        {
            Convert(delegate(From from, object parameter) { return converter(from); });
        }

        /// <summary>
        /// The parameter argument is ignored in both directions.
        /// </summary>
        public ValueConverter(Func<From, To> converter, Func<To, From> backConverter)
        {
            Convert(delegate(From from, object parameter) { return converter(from); });
            ConvertBack(delegate(To to, object parameter) { return backConverter(to); });
        }

    }
}

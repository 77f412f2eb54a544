using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Markup;

namespace ServiceStudio.WPFExtensions {

    /// <summary>
    /// Extension for type <see cref="IList{T}"/>.
    /// Use x:Type attribute to create a list of a given type. Example: {e:ListOfT {x:Type Location}
    /// </summary>
    [ContentProperty("Items")]
    public class ListOfTExtension : CollectionOfTExtensionBase<IList> {
        /// <summary>
        /// Gets the <see cref="Type"/> of List<typeArgument>
        /// </summary>
        /// <param name="typeArgument"></param>
        /// <returns>A <see cref="Type"/></returns>
        protected override Type GetCollectionType(Type typeArgument) {
            // For example, a Type of System.String gives List<String>, which implements IList and
            // so can be filled through the non-generic list calls.
            return typeof(List<>).MakeGenericType(typeArgument);
        }
    }
}

using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Markup;

namespace ServiceStudio.WPFExtensions {

    /// <summary>
    /// Extension for type <see cref="IList{T}"/>.
    /// Use x:Type attribute to create a collection of a given type. Example: {e:ObservableCollectionOfT {x:Type Location}
    /// </summary>
    [ContentProperty("Items")]
    public class ObservableCollectionOfTExtension : CollectionOfTExtensionBase<IList> {
        /// <summary>
        /// Gets the <see cref="Type"/> of ObservableCollection<typeArgument>
        /// </summary>
        /// <param name="typeArgument"></param>
        /// <returns>A <see cref="Type"/></returns>
        protected override Type GetCollectionType(Type typeArgument) {
            // For example, a Type of System.Int32 gives ObservableCollection<Int32>, which raises
            // change notifications when its contents change after it is created.
            return typeof(ObservableCollection<>).MakeGenericType(typeArgument);
        }
    }
}

using BridaNia.Common;
using System;
using System.Collections;
using System.Windows.Markup;

namespace ServiceStudio.WPFExtensions {
    /// <summary>
    /// Base class for all collection extensions of type <see cref="CollectionType"/>
    /// </summary>
    /// <typeparam name="CollectionType">The collection type</typeparam>
    public abstract class CollectionOfTExtensionBase<CollectionType> : MarkupExtension where CollectionType : class {
        /// <summary>
        /// The collection instance
        /// </summary>
        protected CollectionType _items;

        private Type _type;

        /// <summary>
        /// Gets a <see cref="Type"/> according to the generic argument type
        /// </summary>
        /// <param name="typeArgument"></param>
        /// <returns>A <see cref="Type"/></returns>
        protected abstract Type GetCollectionType(Type typeArgument);

        /// <summary>
        /// Constructor. The type of the collection is set to <paramref name="typeArgument"/>
        /// </summary>
        /// <param name="typeArgument">The collection type</param>
        public CollectionOfTExtensionBase(Type typeArgument) {
            this._type = typeArgument;
        }

        /// <summary>
        /// Constructor. The type of the collection is set to <see cref="object"/>
        /// </summary>
        public CollectionOfTExtensionBase() : this(typeof(object)) { }

        /// <summary>
        /// Gets the collection with all its items
        /// </summary>
        public CollectionType Items {
            get {
                if(this._items == null) {
                    // The collection is created lazily on first access, as the concrete generic
                    // type built from Type, using its parameterless constructor.
                    this._items = GetCollectionType(Type).ToDefaultConstructorFunc<CollectionType>().Invoke();
                }
                // Repeated reads return the same instance until Type is set again.
                return this._items;
            }
        }

        /// <summary>
        /// Gets or sets the collection type argument 
        /// </summary>
        public Type Type {
            get {
                return this._type;
            }
            set {
                // Changing Type after items exist replaces the collection with one of the new
                // element type.
                this._type = value;
                if(_items != null) {
                    // This also copies the old items into the new collection.
                    object oldItems = _items;
                    // The field is cleared first so that Items, read inside CopyItems, builds a
                    // fresh collection for the new Type instead of returning the old one.
                    _items = null;
                    // Each old item is added to a list typed for the new element type, so an item
                    // not assignable to that type makes the add fail.
                    CopyItems(oldItems);
                }
            }
        }

        /// <summary>
        /// Copies the items from one collection to the other
        /// </summary>
        /// <param name="oldItems">The old items</param>
        protected virtual void CopyItems(object oldItems) {
            IList oldList = oldItems as IList;
            IList newList = this.Items as IList;

            // The items keep their original order in the new collection.
            for(int i = 0; i < oldList.Count; i++) {
                newList.Add(oldList[i]);
            }
        }

        /// <summary>
        /// Provides the collection
        /// </summary>
        /// <param name="serviceProvider">The service provider</param>
        /// <returns>A collection</returns>
        public override object ProvideValue(IServiceProvider serviceProvider) {
            // The field is returned rather than Items, so with no content items and no Items
            // access this yields null, not an empty collection.
            return this._items;
        }
    }

    /// <summary>
    /// Extension for type <see cref="IList{T}"/>.
    /// Use x:Type attribute to create a collection of a given type. Example: {e:CollectionOfT {x:Type Location}
    /// </summary>
    [ContentProperty("Items")]
    public class CollectionOfTExtension : CollectionOfTExtensionBase<IList> {
        /// <summary>
        /// Gets the <see cref="Type"/> of Collection<typeArgument>
        /// </summary>
        /// <param name="typeArgument"></param>
        /// <returns>A <see cref="Type"/></returns>
        protected override Type GetCollectionType(Type typeArgument) {
            // For example, a Type of System.Double gives Collection<Double>, which implements
            // IList and so fits the base class's collection type.
            return typeof(System.Collections.ObjectModel.Collection<>).MakeGenericType(typeArgument);
        }
    }
}

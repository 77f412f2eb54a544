/*
 * Presents a model collection of ObjectType elements as an ICollection of InterfaceType without
 * keeping its own copy. Each member fetches the collection again through collectionGetter, maps
 * its elements to the interface view with selector, and matches items by reference against those
 * mapped values. Adding is handed to the addItem delegate, while removing and clearing delete the
 * underlying model objects.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.API
{
    class CollectionOfModelObjects<ObjectType, InterfaceType> : ICollection<InterfaceType> where ObjectType : IObject
    {
        private readonly Func<ISSCollection<ObjectType>> collectionGetter;

        private readonly Func<ObjectType, InterfaceType> selector;

        private readonly Action<InterfaceType> addItem;

        public CollectionOfModelObjects(Func<ISSCollection<ObjectType>> collectionGetter, Func<ObjectType, InterfaceType> selector, Action<InterfaceType> addItem)
        {
            this.collectionGetter = collectionGetter;
            this.selector = selector;
            this.addItem = addItem;
        }

        public int Count => collectionGetter().Count;

        public bool IsReadOnly => collectionGetter().IsReadOnly;

        public void Add(InterfaceType item)
        {
            // Contains compares by reference, so only the very same instance is skipped; any other
            // item, even if equal by value, goes to addItem.
            if (Contains(item)) return; // To ensure no duplicates
            addItem(item);
        }

        public void Clear()
        {
            // ToArray takes a snapshot first, so the loop does not enumerate the live collection
            // while its elements are being deleted.
            collectionGetter().ToArray().Apply(e => e.Delete());
        }

        public bool Contains(InterfaceType item)
        {
            // The casts to object give reference equality, since an unconstrained generic
            // InterfaceType cannot be compared with == directly.
            return collectionGetter().Any(e => (object)item == (object)selector(e));
        }

        /// <summary>
        /// Writes the items in collection order starting at arrayIndex, so the array must have room
        /// for Count items from that position.
        /// </summary>
        public void CopyTo(InterfaceType[] array, int arrayIndex)
        {
            foreach (var elem in collectionGetter())
            {
                array[arrayIndex++] = selector(elem);
            }
        }

        public System.Collections.Generic.IEnumerator<InterfaceType> GetEnumerator()
        {
            return collectionGetter().Select(e => selector(e)).GetEnumerator();
        }

        public bool Remove(InterfaceType item)
        {
            // Only the first element whose mapped value is the same instance is deleted; false is
            // returned when no element matches.
            var objItem = collectionGetter().FirstOrDefault(e => (object)item == (object)selector(e));

            if (objItem is null)
            {
                return false;
            }

            objItem.Delete();
            return true;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

    }
}

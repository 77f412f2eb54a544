/*
 * Undoable record of an item being added to an ISSCollection. Create registers it through
 * CreateAndAdd keyed by the collection, with a factory that builds the operation. Undo removes the
 * item and Redo adds it again, both resolving the collection and the item through value holders at
 * that moment.
 */
using System;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using C5;
using System.Collections.Generic;

namespace ServiceStudio.Undo.OperationClasses
{
    internal sealed class SSCollectionAdd<ItemType> : Operation where ItemType : IObject
    {
        public static void Create(ISSCollection<ItemType> col, ItemType item)
        {
            CreateAndAdd(col, () => new SSCollectionAdd<ItemType>(col, item));
        }

        private readonly ValueHolder<ISSCollection<ItemType>> col;
        private readonly ValueHolder<ItemType> item;

        private SSCollectionAdd(ISSCollection<ItemType> col, ItemType item)
        {
            this.col = ValueHolderFactory<ISSCollection<ItemType>>.Create(col);
            this.item = ValueHolderFactory<ItemType>.Create(item);
        }

        public override void Undo()
        {
            // Removal is by item, not position, so no index has to be kept.
            col.GetValue().Remove(item.GetValue());
        }

        public override void Redo()
        {
            col.GetValue().Add(item.GetValue());
        }

        public override string ToString()
        {
            return "SSCollectionAdd " + col?.ToString() + ", " + item?.ToString();
        }

        /// <summary>
        /// Disposes the item's value holder if that holder implements IDisposable; the collection
        /// holder is not disposed.
        /// </summary>
        public override void Dispose()
        {
            (item as IDisposable)?.Dispose();
        }
    }
}

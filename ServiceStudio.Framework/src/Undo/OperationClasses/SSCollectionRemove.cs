/*
 * Undoable record of an item being removed from an ISSCollection, the mirror of SSCollectionAdd.
 * Create registers it through CreateAndAdd keyed by the collection. Undo adds the item back and
 * Redo removes it again, each resolving the collection and item through value holders when run.
 */
using System;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using C5;
using System.Collections.Generic;

namespace ServiceStudio.Undo.OperationClasses
{
    internal sealed class SSCollectionRemove<ItemType> : Operation where ItemType : IObject
    {
        public static void Create(ISSCollection<ItemType> col, ItemType item)
        {
            CreateAndAdd(col, () => new SSCollectionRemove<ItemType>(col, item));
        }

        private readonly ValueHolder<ISSCollection<ItemType>> col;
        private readonly ValueHolder<ItemType> item;

        private SSCollectionRemove(ISSCollection<ItemType> col, ItemType item)
        {
            this.col = ValueHolderFactory<ISSCollection<ItemType>>.Create(col);
            this.item = ValueHolderFactory<ItemType>.Create(item);
        }

        public override void Undo()
        {
            // The item is added back by value; no position is kept, so its place in the collection
            // depends on how Add behaves.
            col.GetValue().Add(item.GetValue());
        }

        public override void Redo()
        {
            col.GetValue().Remove(item.GetValue());
        }

        public override string ToString()
        {
            return "SSCollectionRemove " + col?.ToString() + ", " + item?.ToString();
        }

        /// <summary>
        /// Only the item's holder is disposed, and only when it implements IDisposable.
        /// </summary>
        public override void Dispose()
        {
            (item as IDisposable)?.Dispose();
        }
    }
}

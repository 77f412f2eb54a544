/*
 * Undoable record of an item inserted into an ISSSequence at a given index. Create registers it
 * through CreateAndAdd keyed by the sequence. Redo inserts the held item at that index and Undo
 * removes whatever is at that index, so both rely on the sequence being in the state the other
 * step left.
 */
using System;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using C5;

namespace ServiceStudio.Undo.OperationClasses
{
    internal sealed class SSSequenceInsert<ItemType> : Operation where ItemType : IObject
    {
        public static void Create(ISSSequence<ItemType> col, ItemType item, int index)
        {
            CreateAndAdd(col, () => new SSSequenceInsert<ItemType>(col, item, index));
        }

        private readonly ValueHolder<ISSSequence<ItemType>> col;
        private readonly ValueHolder<ItemType> item;
        private readonly int index;

        private SSSequenceInsert(ISSSequence<ItemType> col, ItemType item, int index)
        {
            this.col = ValueHolderFactory<ISSSequence<ItemType>>.Create(col);
            this.item = ValueHolderFactory<ItemType>.Create(item);
            this.index = index;
        }

        public override void Undo()
        {
            // Removal is by position, not by item: with index 3, Undo removes ss[3] whatever it is
            // now.
            col.GetValue().RemoveAt(index);
        }

        public override void Redo()
        {
            col.GetValue().Insert(index, item.GetValue());
        }

        public override string ToString()
        {
            return "SSSequenceInsert " + col?.ToString() + ", " + index.ToString() + ", " + item?.ToString();
        }

        /// <summary>
        /// Disposes the item's value holder when it implements IDisposable; the sequence holder is
        /// kept.
        /// </summary>
        public override void Dispose()
        {
            (item as IDisposable)?.Dispose();
        }
    }
}

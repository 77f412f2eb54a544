/*
 * Undoable record of an item removed from an ISSSequence at a given index, the mirror of
 * SSSequenceInsert. The item is kept through a value holder so Undo can insert it back at the same
 * index, while Redo removes by position. Both steps assume the sequence matches the state the
 * other step produced.
 */
using System;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using C5;

namespace ServiceStudio.Undo.OperationClasses
{
    internal sealed class SSSequenceRemove<ItemType> : Operation where ItemType : IObject
    {
        public static void Create(ISSSequence<ItemType> col, ItemType item, int index)
        {
            CreateAndAdd(col, () => new SSSequenceRemove<ItemType>(col, item, index));
        }

        private readonly ValueHolder<ISSSequence<ItemType>> col;
        private readonly ValueHolder<ItemType> item;
        private readonly int index;

        private SSSequenceRemove(ISSSequence<ItemType> col, ItemType item, int index)
        {
            this.col = ValueHolderFactory<ISSSequence<ItemType>>.Create(col);
            this.item = ValueHolderFactory<ItemType>.Create(item);
            this.index = index;
        }

        public override void Undo()
        {
            // Reinserting at the recorded index puts the item back where it was, for example index
            // 2 restores it as ss[2].
            col.GetValue().Insert(index, item.GetValue());
        }

        public override void Redo()
        {
            col.GetValue().RemoveAt(index);
        }

        public override string ToString()
        {
            return "SSSequenceRemove " + col?.ToString() + ", " + index.ToString() + ", " + item?.ToString();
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

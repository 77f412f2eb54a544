/*
 * Undoable record of an item in an ISSSequence moving from one index to another. Only the two
 * indexes are stored, not the item, so each step finds the item by position. Redo takes the item
 * at oldIndex and moves it to newIndex; Undo takes the item now at newIndex and moves it back. For
 * a move from 2 to 5, Redo moves ss[2] to 5 and Undo moves ss[5] back to 2, which holds only while
 * the sequence is unchanged in between.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.WeakReferences;
using C5;

namespace ServiceStudio.Undo.OperationClasses
{
    internal sealed class SSSequenceChangeIndex<ItemType> : Operation where ItemType : IObject
    {
        public static void Create(ISSSequence<ItemType> col, int oldIndex, int newIndex)
        {
            CreateAndAdd(col, () => new SSSequenceChangeIndex<ItemType>(col, oldIndex, newIndex));
        }

        private readonly ValueHolder<ISSSequence<ItemType>> col;
        private readonly int oldIndex;
        private readonly int newIndex;

        /// <summary>
        /// index1 is the position before the move and index2 the position after it.
        /// </summary>
        private SSSequenceChangeIndex(ISSSequence<ItemType> col, int index1, int index2)
        {
            this.col = ValueHolderFactory<ISSSequence<ItemType>>.Create(col);
            this.oldIndex = index1;
            this.newIndex = index2;
        }

        public override void Undo()
        {
            ISSSequence<ItemType> ss = col.GetValue();
            // The item is looked up at its post-move position, which is why the sequence must be
            // as Redo left it.
            AbstractObject xpto = ss[newIndex].AsAbstractObject;
            ss.ChangeIndex(xpto, oldIndex, false);
        }

        public override void Redo()
        {
            ISSSequence<ItemType> ss = col.GetValue();
            AbstractObject xpto = ss[oldIndex].AsAbstractObject;
            ss.ChangeIndex(xpto, newIndex, false);
        }

        public override string ToString()
        {
            return "SSSequenceChangeIndex " + col?.ToString() + ", " + oldIndex.ToString() + ", " + newIndex.ToString();
        }

        public override void Dispose()
        {
        }
    }
}

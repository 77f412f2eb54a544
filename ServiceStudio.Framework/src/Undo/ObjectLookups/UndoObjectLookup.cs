/*
 * Object lookup used while undoing, which resolves identifiers against the serialized deleted
 * objects. At construction every finally deleted object that was serialized is marked so the base
 * lookup rebuilds it from that set on first request; those listed as not serialized are left to
 * the default lookup. Per-identifier indexes are handed out downward from -1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo.Serialization;

namespace ServiceStudio.Undo.ObjectLookups
{
    internal sealed class UndoObjectLookup : UndoAndRedoBaseObjectLookup
    {
        protected override SerializedObjects SerializedObjectsToUse { get { return serializedDeletedObjects; } }

        private SerializedObjects serializedDeletedObjects;

        public UndoObjectLookup(SerializedObjects serializedDeletedObjects, HashSet<IObjectIdentifier> finalDeletedObjects, HashSet<IObjectIdentifier> objsNotSerialized)
        {
            this.serializedDeletedObjects = serializedDeletedObjects;
            if (finalDeletedObjects != null)
            {
                foreach (var id in finalDeletedObjects.Where(id => !objsNotSerialized.Contains(id)))
                {
                    ForceUseOfSerialization(id);
                }
            }
        }

        public override int GetNextIndexForIdentifier(IObjectIdentifier id)
        {
            int nextIndex;
            // Counts down per identifier: the first call returns -1 and stores -2, the next
            // returns -2 and stores -3, so these indexes are always negative while the redo
            // lookup's are zero or greater.
            if (NextIndexes.TryGetValue(id, out nextIndex))
            {
                NextIndexes[id] = nextIndex - 1;
                return nextIndex;
            }
            NextIndexes.Add(id, -2);
            return -1;
        }
    }
}

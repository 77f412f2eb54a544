/*
 * Object lookup used while redoing, which resolves identifiers against the serialized new objects.
 * It keeps a set of identifiers that count as deleted, seeded from the initially created objects
 * and grown by delete notices. An identifier in that set is switched to deserialization the first
 * time it is reached during serialization or through a create notice, and is then dropped from the
 * set. Embedded objects registered here go straight into the cache and leave the set.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo.Serialization;

namespace ServiceStudio.Undo.ObjectLookups
{
    internal sealed class RedoObjectLookup : UndoAndRedoBaseObjectLookup
    {
        protected override SerializedObjects SerializedObjectsToUse { get { return serializedNewObjects; } }

        private SerializedObjects serializedNewObjects;
        /// <summary>
        /// Identifiers not yet rebuilt; removing an entry is what makes each one be forced to
        /// deserialize at most once.
        /// </summary>
        private HashSet<IObjectIdentifier> deletedObjects = new HashSet<IObjectIdentifier>();

        public RedoObjectLookup(SerializedObjects serializedNewObjects, HashSet<IObjectIdentifier> initialCreatedObjects)
        {
            this.serializedNewObjects = serializedNewObjects;
            if (initialCreatedObjects != null)
            {
                deletedObjects.AddRange(initialCreatedObjects);
            }
        }

        protected override IObjectWithIdentifier GetObject(IObjectIdentifier id, GetObjectOptions options)
        {
            // Outside serialization the set is left alone and the base lookup answers as usual.
            if (InSerialization)
            {
                if (deletedObjects.Remove(id))
                {
                    ForceUseOfSerialization(id);
                }
            }
            return base.GetObject(id, options);
        }

        public override void OnCreateObjectFound(IObjectIdentifier id)
        {
            // A create notice forces deserialization only for identifiers still in the set; for
            // others it does nothing, unlike the base version.
            if (deletedObjects.Remove(id))
            {
                base.OnCreateObjectFound(id);
            }
        }

        public override void OnDeleteObjectFound(IObjectIdentifier id)
        {
            deletedObjects.Add(id);
            base.OnDeleteObjectFound(id);
        }

        public override int GetNextIndexForIdentifier(IObjectIdentifier id)
        {
            // Counts up from zero per identifier: the first call for an id returns 0 and stores 1,
            // the next returns 1 and stores 2.
            int nextIndex;
            if (NextIndexes.TryGetValue(id, out nextIndex))
            {
                NextIndexes[id] = nextIndex + 1;
                return nextIndex;
            }
            NextIndexes.Add(id, 1);
            return 0;
        }

        public override void RegisterEmbeddedObject(IObjectWithIdentifier obj)
        {
            base.RegisterEmbeddedObject(obj);
            // Caching the live object and dropping it from the set keeps a later lookup from
            // replacing it with a deserialized copy.
            AddObjectToLookup(obj);
            deletedObjects.Remove(obj.Id);
        }
    }
}

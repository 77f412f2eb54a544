/*
 * Shared lookup for undo and redo that answers object requests from a cache before falling back to
 * the default lookup handler. A cache entry set to null marks an object that must be rebuilt from
 * the subclass's serialized objects, and the first normal or OnlyIfExists request for it
 * deserializes it and fills the cache. Subclasses choose which serialized set is used, how
 * per-identifier indexes are numbered, and react to create, delete and embedded-object notices.
 * InSerialization tells them whether a request comes from inside a deserialization.
 */
using System.Collections.Generic;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo.Serialization;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Undo.ObjectLookups
{
    internal abstract class UndoAndRedoBaseObjectLookup : ObjectLookup.ILookupHandler, IUndoAndRedoObjectLookup
    {
        protected abstract SerializedObjects SerializedObjectsToUse { get; }

        /// <summary>
        /// Maps identifiers to resolved objects; a present key with a null value means deserialize
        /// on next request, while a missing key means ask the default handler.
        /// </summary>
        private IDictionary<IObjectIdentifier, IObjectWithIdentifier> objLookupCache = new Dictionary<IObjectIdentifier, IObjectWithIdentifier>();
        private IDictionary<IObjectIdentifier, int> nextIndexes = new Dictionary<IObjectIdentifier, int>();

        public abstract int GetNextIndexForIdentifier(IObjectIdentifier id);

        private IObjectWithIdentifier DeserializeObject(IObjectIdentifier id)
        {
            // The previous flag is saved and restored in the finally block so nested
            // deserializations leave it as they found it, even when one throws.
            bool currentInSerialization = InSerialization;
            try
            {
                InSerialization = true;
                UndoManager.Log(() => "Starting to deserialize object " + id?.ToString());
                var deserializedObjects = SerializedObjectsToUse.GetObjects(id, this);
                UndoManager.Log(() => "Finished deserializing object " + id?.ToString());
                // Every object produced by this deserialization is cached, not only the requested
                // one, so related objects are not rebuilt again later.
                foreach (var kvp in deserializedObjects)
                {
                    objLookupCache[kvp.Key] = (IObjectWithIdentifier)kvp.Value;
                }
                // The requested identifier's object is checked to be non-null before it is
                // returned.
                return deserializedObjects[id].AndCheckNotNull();
            }
            finally
            {
                InSerialization = currentInSerialization;
            }
        }

        protected void ForceUseOfSerialization(IObjectIdentifier objId)
        {
            objLookupCache[objId] = null;
        }

        protected void AddObjectToLookup(IObjectWithIdentifier obj)
        {
            objLookupCache[obj.Id] = obj;
        }

        protected IDictionary<IObjectIdentifier, int> NextIndexes => nextIndexes;

        protected bool InSerialization { get; private set; }

        protected enum GetObjectOptions
        {
            Normal,
            OnlyIfExists,
            OnlyIfLoaded,
        }

        protected virtual IObjectWithIdentifier GetObject(IObjectIdentifier id, GetObjectOptions options)
        {
            if (objLookupCache.TryGetValue(id, out IObjectWithIdentifier obj))
            {
                // OnlyIfLoaded never triggers deserialization, so for a marked entry it returns
                // the null marker itself.
                if (obj == null && options != GetObjectOptions.OnlyIfLoaded)
                {
                    return DeserializeObject(id);
                }
                return obj;
            }
            switch (options)
            {
                case GetObjectOptions.OnlyIfExists:
                    obj = ObjectLookup.DefaultLookupHandler.TryGetObject(id);
                    break;
                case GetObjectOptions.OnlyIfLoaded:
                    obj = ObjectLookup.DefaultLookupHandler.TryGetObjectIfLoaded(id);
                    break;
                default:
                    obj = ObjectLookup.DefaultLookupHandler.GetObject(id);
                    break;
            }
            // Results from OnlyIfLoaded are not cached, so a later normal request still goes
            // through the default handler; null results are never cached either.
            if (obj != null && options != GetObjectOptions.OnlyIfLoaded)
            {
                objLookupCache[id] = obj;
            }
            return obj;
        }

        public IObjectWithIdentifier TryGetObject(IObjectIdentifier id)
        {
            return GetObject(id, GetObjectOptions.OnlyIfExists);
        }

        public IObjectWithIdentifier GetObject(IObjectIdentifier id)
        {
            return GetObject(id, GetObjectOptions.Normal);
        }

        public IObjectWithIdentifier TryGetObjectIfLoaded(IObjectIdentifier id)
        {
            return GetObject(id, GetObjectOptions.OnlyIfLoaded);
        }


        public virtual void OnCreateObjectFound(IObjectIdentifier id)
        {
            // By default each created object is marked for deserialization.
            ForceUseOfSerialization(id);
        }

        public virtual void OnDeleteObjectFound(IObjectIdentifier id)
        {
        }

        public virtual void RegisterEmbeddedObject(IObjectWithIdentifier obj)
        {
        }
    }
}

/*
 * Registers recordable serializers as their constructors run, finds the one serializer for a
 * recordable, and turns model objects into recorded path strings and back. GetPathWithParent
 * writes either an absolute compound key or ':'-separated segments from the eSpace down, each
 * segment being a collection index name, '/', and the child's name or position. TryGetObject walks
 * such a path from a parent object, one segment per recursive call, and GetObject passes its
 * result through a not-null check naming the path.
 */
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.WeakReferences;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Framework.Recorder
{
    public static class AutoRegistryRecordableSerializer
    {
        private readonly static HashSet<IRecordableSerializer> recordableSerializers = new HashSet<IRecordableSerializer>();

        internal static void Register(IRecordableSerializer serializer)
        {
            recordableSerializers.Add(serializer);
        }

        public static IRecordableSerializer GetSerializerFor(IRecordable recordable)
        {
            // Single throws when no serializer or more than one applies, unlike the presenter
            // lookup, which returns null.
            return recordableSerializers.Single(serializer => serializer.AppliesTo(recordable));
        }
        
        public static string GetPathWithParent(AbstractObject recordable)
        {
            // In ByKey mode the path is the absolute compound key, and TryGetObject parses it
            // directly because it does not start with ':'.
            if (Runtime.Instance.Recorder.Type == EventRecordingType.ByKey)
            {
                return recordable.GetAbsoluteKey().ToString();
            }
            // The eSpace is the root, so its path is empty and the recursion stops there; every
            // descendant's path therefore begins with ':'.
            if (recordable is ESpace)
            {
                return string.Empty;
            }
            var pathPointToParent = string.Empty;
            var parentCollection = recordable.CollectionMetadata.GetCollection(recordable.GetParent());
            string id;
            // For unnamed items, sequences use their stored position and other collections use the
            // position after OrderBy on the objects themselves, which TryGetObject repeats when
            // resolving.
            if (recordable.Name == null)
            {
                // If the recordable has no Name property we get the square bracket notation instead
                id = recordable.CollectionMetadata.IsSequence
                    ? ((ISSSequence)parentCollection).IndexOf(recordable).ToString()
                    : parentCollection.AsAbstractObjectEnumerable.OrderBy(obj => obj).IndexOf(recordable).ToString();
            }
            else
            {
                id = recordable.Name;
            }
            pathPointToParent = recordable.CollectionMetadata.Index + "/" + id;
            return GetPathWithParent(recordable.GetParent()) + ":" + pathPointToParent;
        }

        public static AbstractObject GetObject(AbstractObject parent, string path)
        {
            return TryGetObject(parent, path).AndCheckNotNull("Object '" + path + "' not found");
        }

        public static AbstractObject TryGetObject(AbstractObject parent, string path)
        {
            // A non-empty path without a leading ':' is read as a compound key, matching what
            // GetPathWithParent writes in ByKey mode.
            if (!path.IsEmpty() && !path.StartsWith(":"))
            {
                return CompoundKeyResolver.GetObject(CompoundKey.Parse(path), parent);
            }
            // An empty path, including what remains after the last segment is consumed, resolves
            // to the current parent and ends the recursion.
            if (path.IsEmpty())
            {
                return parent;
            }
            path = path.TrimStart(':');
            // Find other components to this path, ignoring empty ones (a double colon '::' singles an empty path, which represents current object)
            int index = path.IndexOf(':');
            // With no further ':' (index -1) the whole remainder is the current segment; the rest,
            // path.Substring(currentPart.Length), is empty or starts with ':' and goes to the
            // recursive call.
            string currentPart = index > 0 ? path.Substring(0, index) : path;
            // If there is a '/' in the current part, then we should search for an specific index collection
            int separatorIndex = currentPart.IndexOf('/');
            // A '/' at position 0 fails this check, so such a segment is matched as a plain name
            // among DirectChildren.
            if (separatorIndex > 0)
            {
                // Enum.Parse throws if the text before '/' is not a CollectionIndex name, and
                // Single throws unless exactly one child collection has that index.
                CollectionIndex sequenceId = (CollectionIndex)System.Enum.Parse(typeof(CollectionIndex), currentPart.Substring(0, separatorIndex));
                ISSCollection collection = parent.ChildCollections.Single(metadata => metadata.Index == sequenceId).GetCollection(parent);
                ISSSequence parentSequence = collection as ISSSequence;
                string remainingPart = currentPart.Substring(separatorIndex + 1);
                int seqIndex;
                // Numeric text after '/' is taken as a position, so "I/2" picks the third item;
                // both branches return, so an all-digit name is never looked up by name.
                if (int.TryParse(remainingPart, out seqIndex))
                {
                    // after '/' a shortened path was used, just the index of the sequence
                    if (parentSequence != null)
                    {
                        // An index past the end gives null, and so does a failure further down.
                        return parentSequence.Count <= seqIndex ? null : TryGetObject(parentSequence[seqIndex], path.Substring(currentPart.Length));
                    }
                    else
                    {
                        // Non-sequence collections are ordered the same way GetPathWithParent
                        // numbered them, so the positions it wrote resolve here.
                        var enumerator = collection.AsAbstractObjectEnumerable.OrderBy(obj => obj);
                        return enumerator.CountBiggerThan(seqIndex) ? TryGetObject(enumerator.ElementAt(seqIndex), path.Substring(currentPart.Length)) : null;
                    }
                }
                // look for a particular name on the parent's sequence
                AbstractObject son = collection.AsAbstractObjectEnumerable.FirstIfSingleOrDefault(obj => obj.Name.EqualsIgnoreCase(remainingPart));
                // Name matching ignores case; a null result ends the lookup with null instead of
                // throwing.
                if (son == null)
                {
                    return null;
                }
                return TryGetObject(son, path.Substring(currentPart.Length));
            }
            // Without a '/', the segment is matched by name, ignoring case, against all direct
            // children instead of one collection.
            AbstractObject child = parent.DirectChildren.FirstIfSingleOrDefault(obj => obj.Name.EqualsIgnoreCase(currentPart));
            if (child == null)
            {
                return null;
            }
            return TryGetObject(child, path.Substring(currentPart.Length));
        }
    }

    public abstract partial class AutoRegistryRecordableSerializer<ConcreteType, IRecordableConcreteType> : AutoRegistryType<ConcreteType>, IRecordableSerializer
        where ConcreteType : AutoRegistryRecordableSerializer<ConcreteType, IRecordableConcreteType>, new()
        where IRecordableConcreteType : IRecordable
    {
        public AutoRegistryRecordableSerializer()
        {
            // Each constructed instance adds itself to the shared set, and only registered
            // serializers are found by GetSerializerFor.
            AutoRegistryRecordableSerializer.Register(this);
        }

        #region IRecordableSerializer implementation

        /// <summary>
        /// Unlike the presenter base there is no AppliesTo hook: the type test alone decides, so
        /// two serializers for overlapping types make GetSerializerFor throw.
        /// </summary>
        bool IRecordableSerializer.AppliesTo(IRecordable recordable)
        { return recordable is IRecordableConcreteType; }

        string IRecordableSerializer.Encode(IRecordable recordable)
        { return Encode((IRecordableConcreteType)recordable); }

        protected abstract string Encode(IRecordableConcreteType recordable);

        protected abstract IRecordableConcreteType Decode(global::ServiceStudio.Model.AbstractObject owner, Presenter.IPresenter forPresenter, string recorded);

        IRecordable IRecordableSerializer.Decode(global::ServiceStudio.Model.AbstractObject owner, Presenter.IPresenter forPresenter, string recorded)
        { return (IRecordable)Decode(owner, forPresenter, recorded); }

        #endregion
    }
}

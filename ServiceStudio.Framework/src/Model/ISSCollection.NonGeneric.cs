using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    /// <summary>
    /// The element-type-free view of ISSCollection&lt;Type&gt;: merge, serialization, undo and key resolution
    /// handle a child collection through it without knowing its element type.
    /// </summary>
    public interface ISSCollection : IKeyedCollection, ITrackableObject, ISSSerializable, IObjectWithIdentifier
    {
        AbstractObject this[ObjectKey key] { get; }
        bool TryGetValue(ObjectKey key, out AbstractObject item);
        IEnumerable<AbstractObject> AsAbstractObjectEnumerable { get; }
        void Delete(bool trackChanges, AbstractObject owner);

        /// <summary>
        /// The object that owns the collection, and the collection of that object it is; null for a
        /// collection that nobody owns. A copy of a collection is handed to its new owner by setting both.
        /// </summary>
        AbstractObject Parent { get; set; }
        CollectionMetadata ParentCollectionMetadata { get; set; }
    }

    /// <summary>
    /// The element-type-free view of ISSSequence&lt;Type&gt;: a collection whose elements also have positions.
    /// </summary>
    public interface ISSSequence : ISSCollection, IKeyedSequence
    {
        AbstractObject this[int index] { get; }
        bool TryGetValue(ObjectKey key, out AbstractObject item, out int index);

        /// <summary>
        /// Moves the element to newIndex (an offset from its current position when relative);
        /// false when it does not move.
        /// </summary>
        bool ChangeIndex(AbstractObject obj, int newIndex, bool relative);
        bool ChangeIndex(AbstractObject obj, int newIndex, bool relative, out int oldIndex);
    }
}

/*
 * An undo operation for a field holding an ISSCollection, mirroring the child-field variant. Base
 * Undo and Redo swap the collection through the getter and setter, then the holder's save cache
 * for the given collection index is invalidated. The order keeps the cache cleared only after the
 * field has its new value.
 */
#nullable disable
using System;
using ServiceStudio.Model;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Undo.OperationClasses
{
    internal sealed partial class ChangeCacheableCollectionField<ObjectType, CollectionFieldType> : ChangeField<ObjectType, CollectionFieldType>
        where ObjectType : AbstractObject
        where CollectionFieldType : ISSCollection
    {
        /// <summary>
        /// Part of the save cache tied to this collection field; fixed at construction.
        /// </summary>
        private CollectionIndex collectionIndex;
        private void InvalidateSaveCache()
        {
            HoldedObject.InvalidateSaveCache(collectionIndex);
        }

        public ChangeCacheableCollectionField(ObjectType obj, Func<ObjectType, CollectionFieldType> collectionFieldGetter, Action<ObjectType, CollectionFieldType> collectionFieldSetter, CollectionIndex collectionIndex)
            : base(obj, collectionFieldGetter, collectionFieldSetter)
        {
            this.collectionIndex = collectionIndex;
        }

        public static void Create(ObjectType obj, Func<ObjectType, CollectionFieldType> collectionFieldGetter, Action<ObjectType, CollectionFieldType> collectionFieldSetter, CollectionIndex collectionIndex)
        {
            // Passes a factory to CreateAndAdd rather than constructing the operation eagerly.
            CreateAndAdd(obj, () => new ChangeCacheableCollectionField<ObjectType, CollectionFieldType>(obj, collectionFieldGetter, collectionFieldSetter, collectionIndex));
        }

        public override void Undo()
        {
            base.Undo();
            InvalidateSaveCache();
        }

        public override void Redo()
        {
            base.Redo();
            // Redo clears the same cache entry as Undo, since both change the field's content.
            InvalidateSaveCache();
        }

        public override string ToString()
        {
            // The index is appended so log output tells apart changes to different collections of
            // one object.
            return base.ToString() + " " + collectionIndex;
        }
    }
}

/*
 * An undo operation for a field that holds a child object, read and written through the given
 * getter and setter. After the base Undo or Redo restores the value, it invalidates the holder's
 * save cache for the stored collection index, so a cached save form does not outlive the change.
 */
#nullable disable
using System;
using ServiceStudio.Model;
using BridaNia.Model.Implementation;

namespace ServiceStudio.Undo.OperationClasses
{
    internal sealed partial class ChangeCacheableChildField<ObjectType, FieldType> : ChangeField<ObjectType, FieldType>
        where ObjectType : AbstractObject
        where FieldType : AbstractObject
    {
        /// <summary>
        /// Identifies which part of the holder's save cache to clear; set once at construction.
        /// </summary>
        private CollectionIndex collectionIndex;
        private void InvalidateSaveCache()
        {
            HoldedObject.InvalidateSaveCache(collectionIndex);
        }

        public ChangeCacheableChildField(ObjectType obj, Func<ObjectType, FieldType> fieldGetter, Action<ObjectType, FieldType> fieldSetter, CollectionIndex collectionIndex)
            : base(obj, fieldGetter, fieldSetter)
        {
            this.collectionIndex = collectionIndex;
        }

        public static void Create(ObjectType obj, Func<ObjectType, FieldType> fieldGetter, Action<ObjectType, FieldType> fieldSetter, CollectionIndex collectionIndex)
        {
            // The operation is built through a factory lambda that CreateAndAdd receives, not
            // constructed directly here.
            CreateAndAdd(obj, () => new ChangeCacheableChildField<ObjectType, FieldType>(obj, fieldGetter, fieldSetter, collectionIndex));
        }

        public override void Undo()
        {
            base.Undo();
            // This runs after base.Undo so the invalidation follows the restored field value.
            InvalidateSaveCache();
        }

        public override void Redo()
        {
            base.Redo();
            InvalidateSaveCache();
        }

        public override string ToString()
        {
            return base.ToString() + " " + collectionIndex;
        }
    }
}

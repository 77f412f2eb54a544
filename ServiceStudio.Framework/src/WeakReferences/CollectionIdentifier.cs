/*
 * Identifies an object's child collection by two values: the owner's AbstractObjectIdentifier and
 * the collection's CollectionIndex. It resolves the collection by first resolving the owner and
 * then asking that owner for the child collection at the index. Equality and hashing combine both
 * values, so identifiers work as dictionary keys. Instances come from Create with a live owner and
 * collection metadata, or from an undo stream. Saving to XML throws.
 */
using System;
using BridaNia.MetaModel;
using BridaNia.Model.Implementation;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;


namespace ServiceStudio.WeakReferences
{
    /// <summary>
    /// Class that represents the identifier of a collection.
    /// </summary>
    public class CollectionIdentifier : IObjectIdentifier
    {
        #region Members
        private AbstractObjectIdentifier ownerIdentifier;
        private CollectionIndex collectionIndex;


        public Guid OwnerESpaceInstanceId { get { return this.ownerIdentifier.OwnerESpaceInstanceId; } }
        #endregion

        #region IObjectIdentifier
        void IObjectIdentifier.Serialize(IBinarySerializer serializer)
        {
            // The index is written only for undo streams. The IUndoDeserializer constructor reads
            // it unconditionally, so it expects a stream written with ForUndo set.
            serializer.Write(this.ownerIdentifier);

            if (serializer.ForUndo) // Is the instance going to be persisted to disk?
                // No need to support forwards compatibility by storing the module key instead of the collection index
                serializer.Write(this.collectionIndex);
        }


        void IObjectIdentifier.Save(IPropertyMetadata keyProperty, IXmlSerializer saver)
        {
            throw new InvalidOperationException("CoLlectionIdentifier can not be saved.");
        }
        #endregion

        #region IObjectIdentifier explicit methods
        IObjectWithIdentifier IObjectIdentifier.GetObjectForDefaultHandler()
        {
            // Relies on GetAbstractObject, which goes through ObjectLookup, to resolve the owner
            // before the collection is fetched.
            return this.ownerIdentifier.GetAbstractObject().GetChildCollection(this.collectionIndex);
        }

        IObjectWithIdentifier IObjectIdentifier.TryGetObjectForDefaultHandler()
        {
            var obj = this.ownerIdentifier.TryGetAbstractObject();
            if (obj != null)
                return obj.GetChildCollection(this.collectionIndex);
            return null;
        }

        IObjectWithIdentifier IObjectIdentifier.TryGetObjectIfLoadedForDefaultHandler()
        {
            var obj = this.ownerIdentifier.TryGetAbstractObjectIfLoaded();
            if (obj != null)
                return obj.GetChildCollectionIfLoaded(this.collectionIndex);
            return null;
        }
        #endregion

        #region CollectionIdentifier
        private CollectionIdentifier(AbstractObject owner, CollectionMetadata collection)
        {
            // Takes the owner's Id, so the collection's identity follows the owner's identity and
            // its ESpace.
            this.ownerIdentifier = owner.Id;
            this.collectionIndex = collection.Index;
        }

        internal CollectionIdentifier(IUndoDeserializer reader)
        {
            reader.Read(out this.ownerIdentifier);
            reader.Read(out this.collectionIndex);

        }
        #endregion

        #region Public Interface
        public override string ToString()
        {
            // If the owner identifier is null, the text is just "." followed by the index.
            return this.ownerIdentifier?.ToString() + "." + this.collectionIndex.ToString();
        }

        public override bool Equals(object obj)
        {
            CollectionIdentifier other = obj as CollectionIdentifier;
            // Owners are compared with AbstractObjectIdentifier.Equals (same ESpace id and key),
            // and indexes with ==.
            return other != null
                && other.ownerIdentifier.Equals(this.ownerIdentifier)
                && other.collectionIndex == this.collectionIndex;
        }

        public override int GetHashCode()
        {
            return this.ownerIdentifier.GetHashCode() ^ this.collectionIndex.GetHashCode();
        }

        public static CollectionIdentifier Create(AbstractObject owner, CollectionMetadata collection)
        {
            return new CollectionIdentifier(owner, collection);
        }
        #endregion
    }
}

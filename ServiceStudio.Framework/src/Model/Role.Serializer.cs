/*
 * Reads and writes a Role's six scalar properties and its Metadata children in two formats: a
 * binary undo stream and XML. The binary constructor reads every value in the same order that
 * Serialize emits them, and Serialize writes each one only when the writer's ShouldSerialize
 * allows. For XML, LoadPropertyAttributes reads the scalar attributes and InnerLoadChildren loads
 * the metadata children. SavePropertyAttributes and SaveChildren mirror them, and the saver's
 * ShouldSave gates each property.
 */
using System;
using ServiceStudio.Import;
using ServiceStudio.Common;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Internal.Db;
using DateTime = System.DateTime;
using BridaNia.Model;

namespace ServiceStudio.Model
{
    // Element
    public partial class Role
    {
        #region Serializer
        #region Load
        /// <summary>
        /// Initializes a new instance of the <seealso cref="Role"/> class.
        /// See the base loader for more information.
        /// </summary>
        /// <param name="reader">Reader with the information to initialize this class.</param>
        public Role(IUndoDeserializer reader) :
            base(reader)
        {
            // Starts Metadata as an empty sequence. The null check after the read replaces a null
            // with an empty sequence too, so Metadata is never null once construction ends.
            _metadata = Collections.EmptySequence<AbstractMetadata>();

            // The order here matches the write order in Serialize. Moving one read shifts every
            // value that follows.
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _public);
            reader.Read(out _metadata);
            if(_metadata == null)
            {
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }
        #endregion

        #region Save
        public override void Serialize(IBinarySerializer writer)
        {
            // Base data is written first, so these values follow it in the stream, in the same
            // order the constructor reads them.
            base.Serialize(writer);
            if(writer.ShouldSerialize(CreatedByPropertyMetadata))
            {
                writer.Write(_createdBy);
            }
            if(writer.ShouldSerialize(LastModifiedByPropertyMetadata))
            {
                writer.Write(_lastModifiedBy);
            }
            if(writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
            {
                writer.Write(_lastModifiedDate);
            }
            if(writer.ShouldSerialize(LastMergedByPropertyMetadata))
            {
                writer.Write(_lastMergedBy);
            }
            if(writer.ShouldSerialize(LastMergedDatePropertyMetadata))
            {
                writer.Write(_lastMergedDate);
            }
            if(writer.ShouldSerialize(PublicPropertyMetadata))
            {
                writer.Write(_public);
            }
            if(writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                // Writes through the Metadata property, not the _metadata field.
                writer.Write(Metadata);
            }
        }
        #endregion
        #endregion

        #region Xml Serializer
        #region Load
        /// <inheritdoc/>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // Every field is overwritten from the loader through a typed getter. The creator,
            // modifier and merger are strings, the two dates are DateTime and Public is a boolean.
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _public = loader.GetBoolean(PublicPropertyMetadata);
        }
        #endregion

        #region Save
        /// <inheritdoc/>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // Each attribute is added only when the saver decides this object's value should be
            // saved.
            if(saver.ShouldSave(this, CreatedByPropertyMetadata))
            {
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }
            if(saver.ShouldSave(this, LastModifiedByPropertyMetadata))
            {
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }
            if(saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
            {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }
            if(saver.ShouldSave(this, LastMergedByPropertyMetadata))
            {
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }
            if(saver.ShouldSave(this, LastMergedDatePropertyMetadata))
            {
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
            if(saver.ShouldSave(this, PublicPropertyMetadata))
            {
                saver.AddAttribute(PublicPropertyMetadata, _public);
            }
        }
        #endregion
        #endregion

        #region Loader
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                // Loads the children into the collection identified by the metadata collection's
                // index.
                loader.LoadChildren(this, MetadataCollectionMetadata.Index);
            }            
        }
        #endregion

        /// <inheritdoc/>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if(saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                // Passes the current child count along with the collection.
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
            
        }
    }
}

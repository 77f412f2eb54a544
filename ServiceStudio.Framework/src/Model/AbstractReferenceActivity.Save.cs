/*
 * Moves the twelve scalar fields of a reference activity and its ActivityActions collection in and
 * out of two storage forms: a binary stream, and XML attributes plus child elements. The stream
 * constructor reads the fields after the base part, in the order Serialize lists them, and then
 * reads the collection. XML loading is split into passes: OriginalKey is read in the critical
 * pass, the other eleven attributes in the regular pass, and the children in InnerLoadChildren.
 * Every binary write and XML save is gated per property by the writer or saver.
 */
using System;
using System.Linq;
using C5;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    #pragma warning disable 661
    public abstract partial class AbstractReferenceActivity
    {
        #region Common Methods

        /// <summary>
        ///Initializes a new instance of the AbstractReferenceActivity class from a undoSerializer.
        /// </summary>
        /// <param name="reader">Creates a new instance of the <see cref="AbstractReferenceActivity"/> class with an undoSerializer.</param>
        /// <returns>The instance that was created.</returns>
        protected AbstractReferenceActivity(IUndoDeserializer reader) : base(reader)
        {
            // Set before any read; the collection read below overwrites it, and a null result from
            // that read restores an empty collection.
            _activityActions = Collections.EmptyCollection<AbstractActivityElementAction>();
            // Every field is read unconditionally, after the base constructor has consumed its own
            // part of the stream.
            reader.Read(out _name);
            reader.Read(out _description);
            reader.Read(out _label);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _originalKey);
            reader.Read(out _originalName);
            reader.Read(out _fullSignatureHash);
            reader.Read(out _compatibilitySignatureHash);
                    reader.Read(out _activityActions);
                    if (_activityActions == null)
                    {
                        _activityActions = Collections.EmptyCollection<AbstractActivityElementAction>();
                    }
        }

        /// <inheritdoc />
        public override void Serialize(IBinarySerializer writer)
        {
            // Base data is written first, matching the base constructor that runs before the field
            // reads in the stream constructor.
            base.Serialize(writer);
            // Each field is written only if the writer asks for its metadata, and the collection
            // is written last.
            if (writer.ShouldSerialize(NamePropertyMetadata))
                writer.Write(_name);
            if (writer.ShouldSerialize(DescriptionPropertyMetadata))
                writer.Write(_description);
            if (writer.ShouldSerialize(LabelPropertyMetadata))
                writer.Write(_label);
            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
                writer.Write(_createdBy);
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
                writer.Write(_lastModifiedBy);
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
                writer.Write(_lastModifiedDate);
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
                writer.Write(_lastMergedBy);
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
                writer.Write(_lastMergedDate);
            if (writer.ShouldSerialize(OriginalKeyPropertyMetadata))
                writer.Write(_originalKey);
            if (writer.ShouldSerialize(OriginalNamePropertyMetadata))
                writer.Write(_originalName);
            if (writer.ShouldSerialize(FullSignatureHashPropertyMetadata))
                writer.Write(_fullSignatureHash);
            if (writer.ShouldSerialize(CompatibilitySignatureHashPropertyMetadata))
                writer.Write(_compatibilitySignatureHash);
            if (writer.ShouldSerialize(ActivityActionsCollectionMetadata))
                writer.Write(ActivityActions);
        }

        #endregion

        /// <inheritdoc />
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            // OriginalKey is not read here; LoadCriticalPropertyAttributes reads it, so a load
            // that calls only this method leaves that field unchanged.
            _name = loader.GetString( NamePropertyMetadata);
            _description = loader.GetString( DescriptionPropertyMetadata);
            _label = loader.GetString( LabelPropertyMetadata);
            _createdBy = loader.GetString( CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString( LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime( LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString( LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime( LastMergedDatePropertyMetadata);
            _originalName = loader.GetString( OriginalNamePropertyMetadata);
            _fullSignatureHash = loader.GetGuid( FullSignatureHashPropertyMetadata);
            _compatibilitySignatureHash = loader.GetGuid( CompatibilitySignatureHashPropertyMetadata);
        }

        /// <inheritdoc />
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {
            base.LoadCriticalPropertyAttributes(loader);
            // Only the original key is read in the critical pass, after the base's critical
            // attributes.
            _originalKey = loader.GetKey( OriginalKeyPropertyMetadata);
        }
        /// <inheritdoc />
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);


            // Each attribute is saved only when the saver accepts its metadata for this object,
            // after the base attributes.
            if (saver.ShouldSave(this, NamePropertyMetadata))
                saver.AddAttribute(NamePropertyMetadata, _name);
            if (saver.ShouldSave(this, DescriptionPropertyMetadata))
                saver.AddAttribute(DescriptionPropertyMetadata, _description);
            if (saver.ShouldSave(this, LabelPropertyMetadata))
                saver.AddAttribute(LabelPropertyMetadata, _label);
            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            // The original key is the only attribute saved with the extra true argument.
            if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
                saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata))
                saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
            if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata))
                saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash);
            if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata))
                saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash);
        }
        
        /// <inheritdoc />
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            // Children load only when the loader accepts the collection metadata, and only after
            // the base has loaded its own children.
            if (loader.ShouldLoad(ActivityActionsCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.ActivityActions);
        }
        /// <inheritdoc />
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, ActivityActionsCollectionMetadata))
                saver.SaveChildren(this, ActivityActionsCollectionMetadata, ActivityActions.OrderBy(o => o.Key), ActivityActions.Count);
        }
    }
    #pragma warning restore 661
}

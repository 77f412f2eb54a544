/*
 * Holds a query parameter's description, data type, previous type value, test value, audit fields
 * and metadata collection, and connects them to the model framework. The static constructor builds
 * field-level getter and setter delegates, PropertyMetadata and CollectionMetadata entries, and
 * property descriptors once, and all the load and save code keys on them. Values arrive by one of
 * three routes: a parented constructor that fills in a default type, the undo deserializer that
 * reads fields in the same order Serialize writes them, or XML loading (attributes first, then
 * child elements). XML saving splits the test value between attribute and child-element form in
 * the same way loading does. The type reference is tracked for replacement, cleanup and rename
 * rebinding through PreviousTypeValue.
 */
#region Namespaces
using System;
using System.Collections.Generic;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
#endregion

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public abstract partial class AbstractQueryParameter : AbstractVariable, IQueryParameter, IInputParameterWithTestValue, IObjectWithPropertiesReferedByName
        {
            /// <summary>
            /// Field-level delegates read and write the backing fields directly and bypass the
            /// public property accessors. The descriptors built further down use separate
            /// property-based delegates instead.
            /// </summary>
            private static readonly Func<AbstractQueryParameter, string> _descriptionGetter;
            private static readonly Func<AbstractQueryParameter, AbstractDatabaseType> _typeGetter;
            private static readonly Func<AbstractQueryParameter, PreviousValue> _previousTypeValueGetter;
            private static readonly Func<AbstractQueryParameter, string> _createdByGetter;
            private static readonly Func<AbstractQueryParameter, string> _lastModifiedByGetter;
            private static readonly Func<AbstractQueryParameter, DateTime> _lastModifiedDateGetter;
            private static readonly Func<AbstractQueryParameter, string> _lastMergedByGetter;
            private static readonly Func<AbstractQueryParameter, DateTime> _lastMergedDateGetter;
            private static readonly Func<AbstractQueryParameter, ISSSequence<AbstractMetadata>> _metadataGetter;
            private static readonly Func<AbstractQueryParameter, AbstractExpression> _testValueGetter;
            private static readonly Action<AbstractQueryParameter, string> _descriptionSetter;
            private static readonly Action<AbstractQueryParameter, AbstractDatabaseType> _typeSetter;
            private static readonly Action<AbstractQueryParameter, PreviousValue> _previousTypeValueSetter;
            private static readonly Action<AbstractQueryParameter, string> _createdBySetter;
            private static readonly Action<AbstractQueryParameter, string> _lastModifiedBySetter;
            private static readonly Action<AbstractQueryParameter, DateTime> _lastModifiedDateSetter;
            private static readonly Action<AbstractQueryParameter, string> _lastMergedBySetter;
            private static readonly Action<AbstractQueryParameter, DateTime> _lastMergedDateSetter;
            private static readonly Action<AbstractQueryParameter, ISSSequence<AbstractMetadata>> _metadataSetter;
            private static readonly Action<AbstractQueryParameter, AbstractExpression> _testValueSetter;
            /// <summary>
            /// Static metadata objects that the binary serializer, XML saver and attribute loader
            /// use as keys, through ShouldSerialize, ShouldSave, GetString and AddAttribute. They
            /// are shared by every instance and are built once in the static constructor.
            /// </summary>
            public static readonly PropertyMetadata DescriptionPropertyMetadata;
            public static readonly PropertyMetadata TypePropertyMetadata;
            public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata;
            public static readonly PropertyMetadata TestValuePropertyMetadata;
            public static readonly PropertyMetadata CreatedByPropertyMetadata;
            public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
            public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
            public static readonly PropertyMetadata LastMergedByPropertyMetadata;
            public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
            /// <summary>
            /// Metadata and TestValue are also described as collections so the XML loader and saver
            /// can treat them as child elements addressed by a CollectionIndex.
            /// </summary>
            public static readonly CollectionMetadata MetadataCollectionMetadata;
            public static readonly CollectionMetadata TestValueCollectionMetadata;
            /// <summary>
            /// Property descriptors join each property's display info, default value and accessors
            /// with its PropertyMetadata. Rebind uses TypePropertyDescriptor to validate a renamed
            /// type before accepting it.
            /// </summary>
            public static readonly DescriptionPropertyDescriptor<AbstractQueryParameter> DescriptionPropertyDescriptor;
            public static readonly TypePropertyDescriptor<AbstractQueryParameter, AbstractDatabaseType> TypePropertyDescriptor;
            public static readonly PreviousValuePropertyDescriptor<AbstractQueryParameter> PreviousTypeValuePropertyDescriptor;
            public static readonly TestValuePropertyDescriptor<AbstractQueryParameter> TestValuePropertyDescriptor;
            public static readonly StringPropertyDescriptor<AbstractQueryParameter> CreatedByPropertyDescriptor;
            public static readonly StringPropertyDescriptor<AbstractQueryParameter> LastModifiedByPropertyDescriptor;
            public static readonly DateTimePropertyDescriptor<AbstractQueryParameter> LastModifiedDatePropertyDescriptor;
            public static readonly StringPropertyDescriptor<AbstractQueryParameter> LastMergedByPropertyDescriptor;
            public static readonly DateTimePropertyDescriptor<AbstractQueryParameter> LastMergedDatePropertyDescriptor;
            #region Class Constructors & Loaders

            /// <summary>
            /// Builds all static delegates, metadata and descriptors once. Order matters only where
            /// a value is passed directly rather than captured in a lambda.
            /// PreviousTypeValuePropertyDescriptor receives TypePropertyDescriptor, so the type
            /// descriptor must be built first. TestValuePropertyDescriptor receives
            /// TestValuePropertyMetadata directly, so that metadata must already be assigned.
            /// </summary>
            static AbstractQueryParameter()
            {
                _descriptionGetter = obj => obj._description;
                _descriptionSetter = (obj, val) => obj._description = val;
                _typeGetter = obj => obj._type;
                _typeSetter = (obj, val) => obj._type = val;
                _previousTypeValueGetter = obj => obj._previousTypeValue;
                _previousTypeValueSetter = (obj, val) => obj._previousTypeValue = val;
                _createdByGetter = obj => obj._createdBy;
                _createdBySetter = (obj, val) => obj._createdBy = val;
                _lastModifiedByGetter = obj => obj._lastModifiedBy;
                _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
                _lastModifiedDateGetter = obj => obj._lastModifiedDate;
                _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
                _lastMergedByGetter = obj => obj._lastMergedBy;
                _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
                _lastMergedDateGetter = obj => obj._lastMergedDate;
                _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

                // The long run of boolean arguments is passed through unchanged. Only Type has a
                // non-empty default entry, the text "OwnerESpace.GetTextType()". The
                // instance-level default used at run time comes from TypeDefaultValue.
                DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, string.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
                TypePropertyMetadata = new PropertyMetadata("Type", "DataType", true, "OwnerESpace.GetTextType()", true, true, true, true, false, true, false, false, false, false, false, false, false, false, null);
                PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "", false, string.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
                TestValuePropertyMetadata = new PropertyMetadata("TestValue", "", false, string.Empty, true, false, false, false, true, false, true, false, true, false, true, false, false, true, null);
                CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
                LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

                // The metadata collection is stored in _metadata. Every constructor sets it to an
                // empty sequence, so Metadata.Count in SaveChildren is safe to read on a new
                // object.
                _metadataGetter = obj => obj._metadata;
                _metadataSetter = (obj, val) => obj._metadata = val;
                // Registered under CollectionIndex.Metadata with element kind
                // AbstractMetadataKind; InnerLoadChildren and SaveChildren use the same index.
                MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

                _testValueGetter = obj => obj._testValue;
                _testValueSetter = (obj, val) => obj._testValue = val;
                // Registered under CollectionIndex.TestValue with element kind
                // AbstractExpressionKind. The test value is read and written through this
                // collection only when the loader or saver chooses the element form.
                TestValueCollectionMetadata = new CollectionMetadata(CollectionIndex.TestValue, "", false, false, false, true, false, false, false, null, null, false, typeof(AbstractExpressionKind), false, true, true, false, true, false, true, false, true, false);

                // Unlike the field delegates above, these lambdas go through the public
                // properties. Whatever logic those accessors carry therefore applies to changes
                // made through the descriptors.
                Func<AbstractQueryParameter, string> getDescription = obj => obj.Description;
                Action<AbstractQueryParameter, string> setDescription = (obj, val) => obj.Description = val;
                Func<AbstractQueryParameter, AbstractDatabaseType> getType = obj => obj.Type;
                Action<AbstractQueryParameter, AbstractDatabaseType> setType = (obj, val) => obj.Type = val;
                Func<AbstractQueryParameter, PreviousValue> getPreviousTypeValue = obj => obj.PreviousTypeValue;
                Action<AbstractQueryParameter, PreviousValue> setPreviousTypeValue = (obj, val) => obj.PreviousTypeValue = val;
                // TestValue gets only a getter here. Its descriptor receives null for the setter
                // arguments and relies on the collection index instead.
                Func<AbstractQueryParameter, AbstractExpression> getTestValue = obj => obj.TestValue;
                Func<AbstractQueryParameter, string> getCreatedBy = obj => obj.CreatedBy;
                Action<AbstractQueryParameter, string> setCreatedBy = (obj, val) => obj.CreatedBy = val;
                Func<AbstractQueryParameter, string> getLastModifiedBy = obj => obj.LastModifiedBy;
                Action<AbstractQueryParameter, string> setLastModifiedBy = (obj, val) => obj.LastModifiedBy = val;
                Func<AbstractQueryParameter, DateTime> getLastModifiedDate = obj => obj.LastModifiedDate;
                Action<AbstractQueryParameter, DateTime> setLastModifiedDate = (obj, val) => obj.LastModifiedDate = val;
                Func<AbstractQueryParameter, string> getLastMergedBy = obj => obj.LastMergedBy;
                Action<AbstractQueryParameter, string> setLastMergedBy = (obj, val) => obj.LastMergedBy = val;
                Func<AbstractQueryParameter, DateTime> getLastMergedDate = obj => obj.LastMergedDate;
                Action<AbstractQueryParameter, DateTime> setLastMergedDate = (obj, val) => obj.LastMergedDate = val;

                DescriptionPropertyDescriptor = new PropertyDescriptors.DescriptionPropertyDescriptor<AbstractQueryParameter>(
                    new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
                    o => DescriptionPropertyMetadata, getDescription, setDescription);
                // The default-value delegate returns the instance's TypeDefaultValue, the same
                // value InitializeDefaultValues assigns. The descriptor also receives the
                // previous-value accessors so it can work with PreviousTypeValue.
                TypePropertyDescriptor = new PropertyDescriptors.TypePropertyDescriptor<AbstractQueryParameter, AbstractDatabaseType>(
                    new PropertyDescriptorInfo(PropertyType.DataType, "Type", "Data Type", null, null, false, false, false, true, true, false, false, obj => ((AbstractQueryParameter)obj).TypeDefaultValue, null),
                    o => TypePropertyMetadata, getType, setType, getPreviousTypeValue, setPreviousTypeValue);
                // Linked to TypePropertyDescriptor and given no setter. It exposes only the
                // remembered previous type value belonging to that type property.
                PreviousTypeValuePropertyDescriptor = new PropertyDescriptors.PreviousValuePropertyDescriptor<AbstractQueryParameter>(
                    new PropertyDescriptorInfo(PropertyType.PreviousTypeValue, "PreviousTypeValue", "PreviousTypeValue", null, null, true, false, false, false, false, false, false, obj => null, null),
                    o => PreviousTypeValuePropertyMetadata, getPreviousTypeValue, TypePropertyDescriptor);
                // Built with the TestValue collection index and metadata, so the test value is
                // handled as a child expression rather than through a plain setter.
                TestValuePropertyDescriptor = new PropertyDescriptors.TestValuePropertyDescriptor<AbstractQueryParameter>(
                    new PropertyDescriptorInfo(PropertyType.TestValue, "TestValue", "Test Value", null, null, false, true, false, true, false, true, false, obj => null, null),
                    o => TestValuePropertyMetadata, getTestValue, null, null, CollectionIndex.TestValue, TestValuePropertyMetadata);
                CreatedByPropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<AbstractQueryParameter>(
                    new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
                    o => CreatedByPropertyMetadata, getCreatedBy, setCreatedBy, false);
                LastModifiedByPropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<AbstractQueryParameter>(
                    new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
                    o => LastModifiedByPropertyMetadata, getLastModifiedBy, setLastModifiedBy, false);
                // The date descriptors default to default(DateTime), which is DateTime.MinValue.
                // The string descriptors default to null.
                LastModifiedDatePropertyDescriptor = new PropertyDescriptors.DateTimePropertyDescriptor<AbstractQueryParameter>(
                    new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                    o => LastModifiedDatePropertyMetadata, getLastModifiedDate, setLastModifiedDate);
                LastMergedByPropertyDescriptor = new PropertyDescriptors.StringPropertyDescriptor<AbstractQueryParameter>(
                    new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
                    o => LastMergedByPropertyMetadata, getLastMergedBy, setLastMergedBy, false);
                LastMergedDatePropertyDescriptor = new PropertyDescriptors.DateTimePropertyDescriptor<AbstractQueryParameter>(
                    new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                    o => LastMergedDatePropertyMetadata, getLastMergedDate, setLastMergedDate);
            }

            /// <summary>
            /// Fills Type only when it is still null, so a type already set is never overwritten.
            /// It assigns through the Type property, not the field, which is why callers hold the
            /// write lock around it.
            /// </summary>
            private void InitializeDefaultValues()
            {
                if (Type == null)
                {
                    Type = this.TypeDefaultValue;
                }
            }

            /// <summary>
            /// After the base initialization, a test value that is a ParsedExpression is rebound
            /// with a null argument. A null test value or any other expression kind is left as it
            /// is.
            /// </summary>
            protected override void InitializeUserState()
            {
                base.InitializeUserState();
                var parsedExpr = this.TestValue as ParsedExpression;
                if (parsedExpr != null)
                {
                    parsedExpr.Rebind(null);
                }
            }

            /// <summary>
            /// Sets Metadata to an empty sequence before anything else, then applies the default
            /// type under the write lock. The finally block releases the lock even if computing
            /// TypeDefaultValue throws.
            /// </summary>
            protected AbstractQueryParameter(AbstractObject parent, string name) : base(parent, name)
            {
                this._metadata = Collections.EmptySequence<AbstractMetadata>();

                this.EnterWriteLock();
                try
                {
                    this.InitializeDefaultValues();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Key-only construction applies no default type. Type stays null until it is loaded,
            /// for example by LoadPropertyAttributes resolving the stored reference.
            /// </summary>
            protected AbstractQueryParameter(ObjectKey key) : base(key)
            {
                this._metadata = Collections.EmptySequence<AbstractMetadata>();
            }

            /// <summary>
            /// Same as the parent-and-name constructor but with an explicit key. Metadata is
            /// emptied first and the default type is applied under the write lock.
            /// </summary>
            protected internal AbstractQueryParameter(AbstractObject parent, ObjectKey key, string name) : base(parent, key, name)
            {
                this._metadata = Collections.EmptySequence<AbstractMetadata>();

                this.EnterWriteLock();
                try
                {
                    this.InitializeDefaultValues();
                }
                finally
                {
                    ExitWriteLock();
                }
            }

            /// <summary>
            /// Restores state from an undo stream by writing the fields directly, so property logic
            /// and the default type are skipped. The reads follow the exact order Serialize writes
            /// the fields, so adding or moving a field in one method must be mirrored in the other.
            /// </summary>
            protected AbstractQueryParameter(IUndoDeserializer reader) : base(reader)
            {
                this._metadata = Collections.EmptySequence<AbstractMetadata>();

                reader.Read(out this._description);
                reader.Read<AbstractDatabaseType>(out this._type);
                reader.Read(out this._previousTypeValue);
                reader.Read<AbstractExpression>(out this._testValue);
                reader.Read(out this._createdBy);
                reader.Read(out this._lastModifiedBy);
                reader.Read(out this._lastModifiedDate);
                reader.Read(out this._lastMergedBy);
                reader.Read(out this._lastMergedDate);
                // The metadata read replaces the empty sequence assigned above. The null check
                // below restores an empty sequence so later Metadata.Count calls do not fail.
                reader.Read<ISSSequence<AbstractMetadata>>(out this._metadata);
                if (this._metadata == null)
                {
                    this._metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }
            #endregion
            
            #region Public Methods

            /// <summary>
            /// Writes the base state first, then each field in the order the undo constructor reads
            /// them. Each field is guarded by ShouldSerialize so the writer can skip properties.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                
                if (writer.ShouldSerialize(AbstractQueryParameter.DescriptionPropertyMetadata))
                {
                    writer.Write(this._description);
                }
                if (writer.ShouldSerialize(AbstractQueryParameter.TypePropertyMetadata))
                {
                    // The casts to ISSSerializable choose the writer overload for model objects.
                    // The type and test value are model objects, not plain strings or dates.
                    writer.Write((ISSSerializable)this._type);
                }
                if (writer.ShouldSerialize(AbstractQueryParameter.PreviousTypeValuePropertyMetadata))
                {
                    writer.Write(this._previousTypeValue);
                }
                if (writer.ShouldSerialize(AbstractQueryParameter.TestValuePropertyMetadata))
                {
                    writer.Write((ISSSerializable)this._testValue);
                }
                if (writer.ShouldSerialize(AbstractQueryParameter.CreatedByPropertyMetadata))
                {
                    writer.Write(this._createdBy);
                }
                if (writer.ShouldSerialize(AbstractQueryParameter.LastModifiedByPropertyMetadata))
                {
                    writer.Write(this._lastModifiedBy);
                }
                if (writer.ShouldSerialize(AbstractQueryParameter.LastModifiedDatePropertyMetadata))
                {
                    writer.Write(this._lastModifiedDate);
                }
                if (writer.ShouldSerialize(AbstractQueryParameter.LastMergedByPropertyMetadata))
                {
                    writer.Write(this._lastMergedBy);
                }
                if (writer.ShouldSerialize(AbstractQueryParameter.LastMergedDatePropertyMetadata))
                {
                    writer.Write(this._lastMergedDate);
                }
                
                if (writer.ShouldSerialize(MetadataCollectionMetadata))
                {
                    // Written through the Metadata property, not the _metadata field.
                    writer.Write<AbstractMetadata>(this.Metadata);
                }
            }

            /// <summary>
            /// Reads scalar attributes straight into fields. The type is resolved as a reference
            /// against this object rather than read as plain text.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                this._description = loader.GetString(AbstractQueryParameter.DescriptionPropertyMetadata);
                this._type = loader.LoadReference<AbstractDatabaseType>(this, AbstractQueryParameter.TypePropertyMetadata);
                this._previousTypeValue = loader.GetPreviousValue(AbstractQueryParameter.PreviousTypeValuePropertyMetadata);
                this._createdBy = loader.GetString(AbstractQueryParameter.CreatedByPropertyMetadata);
                this._lastModifiedBy = loader.GetString(AbstractQueryParameter.LastModifiedByPropertyMetadata);
                this._lastModifiedDate = loader.GetDateTime(AbstractQueryParameter.LastModifiedDatePropertyMetadata);
                this._lastMergedBy = loader.GetString(AbstractQueryParameter.LastMergedByPropertyMetadata);
                this._lastMergedDate = loader.GetDateTime(AbstractQueryParameter.LastMergedDatePropertyMetadata);

                // When the test value is stored as an element, InnerLoadChildren loads it later.
                // Otherwise it is stored as an attribute string. That string is turned into an
                // expression by SetTestValue, queued through ExecuteDuringLoadOrImport instead of
                // being run at once.
                if(!loader.LoadExpressionOrSQLExpressionAsElement(AbstractQueryParameter.TestValuePropertyMetadata))
                {
                    this.ExecuteDuringLoadOrImport(() =>  this.SetTestValue(loader.GetString(AbstractQueryParameter.TestValuePropertyMetadata)));
                }
            }

            /// <summary>
            /// Writes each attribute only when ShouldSave allows it. The type is saved as a
            /// reference together with the PreviousTypeValue metadata so a missing target can still
            /// be recorded.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, AbstractQueryParameter.DescriptionPropertyMetadata))
                {
                    saver.AddAttribute(AbstractQueryParameter.DescriptionPropertyMetadata, this._description);
                }
                
                if (saver.ShouldSave(this, AbstractQueryParameter.TypePropertyMetadata))
                {
                    saver.SaveReference(this, AbstractQueryParameter.TypePropertyMetadata, AbstractQueryParameter.PreviousTypeValuePropertyMetadata, this._type == null ? null : this._type);
                }

                // The previous type value is written as its own attribute only when one exists and
                // no current type is set. For example, a parameter whose type was removed keeps
                // only the remembered previous value in the saved attributes.
                if (saver.ShouldSave(this, AbstractQueryParameter.PreviousTypeValuePropertyMetadata) && this._previousTypeValue != null && this._type == null)
                {
                    saver.AddAttribute(AbstractQueryParameter.PreviousTypeValuePropertyMetadata, this._previousTypeValue);
                }
                if (saver.ShouldSave(this, AbstractQueryParameter.CreatedByPropertyMetadata))
                {
                    saver.AddAttribute(AbstractQueryParameter.CreatedByPropertyMetadata, this._createdBy);
                }
                if (saver.ShouldSave(this, AbstractQueryParameter.LastModifiedByPropertyMetadata))
                {
                    saver.AddAttribute(AbstractQueryParameter.LastModifiedByPropertyMetadata, this._lastModifiedBy);
                }
                if (saver.ShouldSave(this, AbstractQueryParameter.LastModifiedDatePropertyMetadata))
                {
                    saver.AddAttribute(AbstractQueryParameter.LastModifiedDatePropertyMetadata, this._lastModifiedDate);
                }
                if (saver.ShouldSave(this, AbstractQueryParameter.LastMergedByPropertyMetadata))
                {
                    saver.AddAttribute(AbstractQueryParameter.LastMergedByPropertyMetadata, this._lastMergedBy);
                }
                if (saver.ShouldSave(this, AbstractQueryParameter.LastMergedDatePropertyMetadata))
                {
                    saver.AddAttribute(AbstractQueryParameter.LastMergedDatePropertyMetadata, this._lastMergedDate);
                }
                
                // The attribute form is used only when the saver does not want the element form.
                // SaveChildren has the opposite test, so each save writes the test value in one of
                // the two places.
                if(!saver.SaveExpressionOrSQLExpressionAsElement(AbstractQueryParameter.TestValuePropertyMetadata) && saver.ShouldSave(this, AbstractQueryParameter.TestValuePropertyMetadata))
                {
                    saver.AddAttribute(AbstractQueryParameter.TestValuePropertyMetadata, this._testValue);
                }
            }

            /// <summary>
            /// Runs after attribute loading. It loads the test value as a child element only in the
            /// case LoadPropertyAttributes skipped, then the metadata collection if the loader asks
            /// for it.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.LoadExpressionOrSQLExpressionAsElement(AbstractQueryParameter.TestValuePropertyMetadata))
                {
                    loader.LoadChildren(this, AbstractQueryParameter.TestValuePropertyDescriptor.CollectionIndex);
                }
                
                if (loader.ShouldLoad(MetadataCollectionMetadata))
                {
                    loader.LoadChildren(this, CollectionIndex.Metadata);
                }
            }
            
            /// <summary>
            /// Writes the test value as a child element only when element form is chosen, the same
            /// split as SavePropertyAttributes. It then writes the metadata sequence along with its
            /// count.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.SaveExpressionOrSQLExpressionAsElement(AbstractQueryParameter.TestValuePropertyMetadata) && saver.ShouldSave(this, AbstractQueryParameter.TestValuePropertyMetadata))
                {
                    saver.SaveChild(AbstractQueryParameter.TestValuePropertyMetadata, AbstractQueryParameter.TestValuePropertyDescriptor.CollectionIndex, this.TestValue);
                }
                
                if (saver.ShouldSave(this, MetadataCollectionMetadata))
                {
                    saver.SaveChildren(this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
                }
            }

            /// <summary>
            /// Acts only when the current type is the same instance as previousObject. If newObject
            /// is not an AbstractDatabaseType, the as-cast gives null and the type is set to null.
            /// SetType records ReferenceReplaced as the reason.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                if (this._type != null && object.ReferenceEquals(previousObject, this._type))
                {
                    AbstractDatabaseType newObjectAsTypedObject = newObject as AbstractDatabaseType;
                    SetType(newObjectAsTypedObject, SetReason.ReferenceReplaced);
                }
            }

            /// <summary>
            /// Asserts that change tracking is off, since the type field is cleared directly
            /// without going through the property. A type that is only equal in value, not the same
            /// instance, is left in place.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                DebugExtensions.MustBeFalse(this.OwnerESpace.TrackChanges);
                if (this._type != null && object.ReferenceEquals(previousObject, this._type))
                {
                    this._type = null;
                }
            }

            /// <summary>
            /// Yields the base class's references first, then the type when one is set. A parameter
            /// with no type adds nothing of its own.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach (AbstractObject referedObj in base.ReferedObjects)
                    {
                        yield return referedObj;
                    }
                    if (this._type != null)
                    {
                        yield return this._type;
                    }
                }
            }

            /// <summary>
            /// The explicit interface member forwards to the protected virtual Rebind so subclasses
            /// can extend rename handling.
            /// </summary>
            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
            {
                return this.Rebind(renamedObj);
            }

            /// <summary>
            /// Rebinds a lost type reference after an object is renamed. It acts only when
            /// PreviousTypeValue remembers a name matching the new name, compared
            /// case-insensitively. For example, a remembered name "Order" and a renamed object now
            /// called "order" match. With no previous value or no name match, it returns true and
            /// changes nothing.
            /// </summary>
            protected virtual bool Rebind(IReferedByName renamedObj)
            {
                bool success = true;
                string nameUsedInReference = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string newName = renamedObj.AsAbstractObject.Name;

                if (this.PreviousTypeValue != null && StringUtils.EqualsIgnoreCase(newName, this.PreviousTypeValue.PreviousName))
                {
                    AbstractDatabaseType renamedType = renamedObj as AbstractDatabaseType;
                    // A matching name on an object that is not a database type counts as a failed
                    // rebind.
                    if(renamedType == null)
                    {
                        success = false;
                    }
                    else if (StringUtils.EqualsIgnoreCase(nameUsedInReference, this.PreviousTypeValue.PreviousNameUsedInReference)
                       && TypePropertyDescriptor.IsValid(this, renamedObj) && this.IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
                    {
                        // The name used in the reference must also match the remembered one, and
                        // both validity checks must pass. Only then is Type set and
                        // PreviousTypeValue cleared, so a later rename does not rebind it again.
                        this.Type = renamedType;
                        this.PreviousTypeValue = null;
                    }
                    else
                    {
                        success = false;
                    }
                }
                

                return success;
            }

            #endregion
        }
    }
}

/*
 * Defines a custom action input parameter: a serializable model object that holds audit fields
 * (creator, last modifier, last merger and their dates) and two child collections, custom
 * properties and metadata. It saves and loads these through a binary undo stream and XML
 * attributes and child elements. During merge it copies values from the matched foreign object and
 * raises update events. Most lifecycle hooks (init, refresh, delete) first run the base logic and
 * then hand the object to its custom object descriptor, if one exists. A second partial part
 * routes dynamic property access by name to the custom properties before falling back to the base
 * class.
 */
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using System;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model.Integration;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public partial class CustomActionInput : AbstractSerializableInputParameter, Interfaces.ICustomObject, IParent<AbstractMetadata>, IParent<CustomProperty>
        {
            /// <summary>
            /// Set to true at three points: after a merge, at the end of OnAfterInit, and after XML
            /// attribute loading. The undo-stream constructor does not set it.
            /// </summary>
            public bool IsInitialized { get; set; }
            /// <summary>
            /// Each getter/setter pair in this block reads or writes a backing field directly,
            /// without going through the public property or its Set method.
            /// </summary>
            private static readonly GetterValue<CustomActionInput, Guid> _customObjectImplKeyGetter = obj => obj._customObjectImplKey;
            private static readonly SetterValue<CustomActionInput, Guid> _customObjectImplKeySetter = (obj, val) => obj._customObjectImplKey = val;
            private static readonly GetterValue<CustomActionInput, string> _createdByGetter = obj => obj._createdBy;
            private static readonly SetterValue<CustomActionInput, string> _createdBySetter = (obj, val) => obj._createdBy = val;
            private static readonly GetterValue<CustomActionInput, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
            private static readonly SetterValue<CustomActionInput, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
            private static readonly GetterValue<CustomActionInput, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
            private static readonly SetterValue<CustomActionInput, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
            private static readonly GetterValue<CustomActionInput, string> _lastMergedByGetter = obj => obj._lastMergedBy;
            private static readonly SetterValue<CustomActionInput, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
            private static readonly GetterValue<CustomActionInput, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
            private static readonly SetterValue<CustomActionInput, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
            /// <summary>
            /// Collection accessors work on the sequence field itself, so the setter swaps the
            /// whole sequence rather than editing its items.
            /// </summary>
            private static readonly GetterValue<CustomActionInput, ISSSequence<CustomProperty>> _customPropertiesGetter = obj => obj._customProperties;
            private static readonly SetterValue<CustomActionInput, ISSSequence<CustomProperty>> _customPropertiesSetter = (obj, val) => obj._customProperties = val;
            private static readonly GetterValue<CustomActionInput, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
            private static readonly SetterValue<CustomActionInput, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

            /// <summary>
            /// Each PropertyMetadata object below acts as the key that serialization, XML save,
            /// merge skipping and wasSet checks use to identify one property.
            /// </summary>
            public static readonly PropertyMetadata CustomObjectImplKeyPropertyMetadata = new PropertyMetadata("CustomObjectImplKey", "CustomObjectImplKey", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true);
            /// <summary>
            /// The value getter is the only accessor given; the setter argument is null, so this
            /// descriptor can read the implementation key but cannot write it. Its default value is
            /// default(Guid).
            /// </summary>
            public static PropertyDescriptor<CustomActionInput, Guid> CustomObjectImplKeyPropertyDescriptor = new PropertyDescriptor<CustomActionInput, Guid>(
                                    new PropertyDescriptorInfo(PropertyType.CustomObjectImplKey, "CustomObjectImplKey", "CustomObjectImplKey", null, null, true, false, false, false, false, false, false, obj => default(Guid)),
                                            o => CustomObjectImplKeyPropertyMetadata,
                                            obj => obj.CustomObjectImplKey, null);
            /// <summary>
            /// The four descriptors that follow each pass both a getter and a setter that route
            /// through the public properties, so unlike the key they can be written through the
            /// descriptor.
            /// </summary>
            public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
            public static StringPropertyDescriptor<CustomActionInput> CreatedByPropertyDescriptor = new StringPropertyDescriptor<CustomActionInput>(
                                    new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => default),
                                            o => CreatedByPropertyMetadata,
                                            obj => obj.CreatedBy, (obj, val) => obj.CreatedBy = val);
            public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
            public static StringPropertyDescriptor<CustomActionInput> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<CustomActionInput>(
                                    new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => default),
                                            o => LastModifiedByPropertyMetadata,
                                            obj => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val);
            public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
            public static DateTimePropertyDescriptor<CustomActionInput> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<CustomActionInput>(
                                    new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime)),
                                            o => LastModifiedDatePropertyMetadata,
                                            obj => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);
            public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
            public static StringPropertyDescriptor<CustomActionInput> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<CustomActionInput>(
                                    new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => default),
                                            o => LastMergedByPropertyMetadata,
                                            obj => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val);
            public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
            public static DateTimePropertyDescriptor<CustomActionInput> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<CustomActionInput>(
                                    new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime)),
                                            o => LastMergedDatePropertyMetadata,
                                            obj => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);
            /// <summary>
            /// Metadata for the custom properties child collection, named "Properties" and typed by
            /// CustomProperty.Kind. GetChildCollectionMetadataForKind and the XML load and save
            /// paths use it.
            /// </summary>
            private readonly static CollectionMetadata CustomPropertiesCollectionMetadata = new CollectionMetadata(CollectionIndex.CustomProperties, "Properties", false, false, true, false, false, false, false, null, "All", false, typeof(CustomProperty.Kind), false, false, false, false, false);
            /// <summary>
            /// Metadata for the metadata child collection. Its name is null and it covers every
            /// AbstractMetadataKind, which matches the type test in
            /// GetChildCollectionMetadataForKind.
            /// </summary>
            private readonly static CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true);

            /// <summary>
            /// After a merge the object is marked initialized. Unlike OnAfterInit, it does not
            /// resynchronize properties or call the descriptor here; InnerRefreshState does that
            /// for merged objects.
            /// </summary>
            public override void OnAfterMerge()
            {
                base.OnAfterMerge();
                IsInitialized = true;
            }

            /// <summary>
            /// Order matters: base init first, then custom properties are synchronized, so the
            /// descriptor's Initialize sees the current property set. The flag is set last, so it
            /// turns true only after the descriptor has run.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                this.SynchronizeCustomProperties(true);
                // When no descriptor is found, initialization is skipped, but the object is still
                // marked initialized.
                GetCustomObjectDescriptor()?.Initialize(this);
                IsInitialized = true;
            }

            #region Constructor

            /// <summary>
            /// Both child collections start as empty sequences, so readers of CustomProperties and
            /// Metadata never meet null. Without a descriptor, the implementation key keeps its
            /// default value.
            /// </summary>
            protected CustomActionInput(BridaNia.ObjectKeys.ObjectKey key, CustomObjectDescriptor customObjectDescriptor = null) : base(key)
            {
                _customProperties = Collections.EmptySequence<CustomProperty>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                if (customObjectDescriptor != null)
                {
                    _customObjectImplKey = customObjectDescriptor.GetGuid();
                }

            }

            #endregion

            #region Serialization

            /// <summary>
            /// Rebuilds the object from an undo stream. The fields are read in the same order that
            /// Serialize writes them: key, created by, last modified by and date, last merged by
            /// and date, then custom properties, then metadata.
            /// </summary>
            public CustomActionInput(IUndoDeserializer reader) : base(reader)
            {
                _customProperties = Collections.EmptySequence<CustomProperty>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                reader.Read(out _customObjectImplKey);
                reader.Read(out _createdBy);
                reader.Read(out _lastModifiedBy);
                reader.Read(out _lastModifiedDate);
                reader.Read(out _lastMergedBy);
                reader.Read(out _lastMergedDate);
                reader.Read(out _customProperties);
                // A null custom properties collection read from the stream is replaced with an
                // empty sequence, which keeps the never-null rule that later Count and iteration
                // calls depend on.
                if (_customProperties == null) { _customProperties = Collections.EmptySequence<CustomProperty>();
                }
                reader.Read(out _metadata);
                // The same null guard applies to the metadata collection.
                if (_metadata == null) { _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }

            /// <summary>
            /// Writes base state first, then each field in the fixed order the undo constructor
            /// reads. Each field is written only when the writer's ShouldSerialize accepts its
            /// metadata.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(CustomObjectImplKeyPropertyMetadata)) {
                    writer.Write(_customObjectImplKey);
                }
                if (writer.ShouldSerialize(CreatedByPropertyMetadata)) {
                    writer.Write(_createdBy);
                }
                if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) {
                    writer.Write(_lastModifiedBy);
                }
                if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) {
                    writer.Write(_lastModifiedDate);
                }
                if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) {
                    writer.Write(_lastMergedBy);
                }
                if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) {
                    writer.Write(_lastMergedDate);
                }
                // The collections are written through the public CustomProperties and Metadata
                // properties, not the backing fields.
                if (writer.ShouldSerialize(CustomPropertiesCollectionMetadata)) {
                    writer.Write(CustomProperties);
                }
                if (writer.ShouldSerialize(MetadataCollectionMetadata)) {
                    writer.Write(Metadata);
                }
            }

            #region XML Serialization

            /// <summary>
            /// Loads the four audit strings and two dates from XML attributes. The implementation
            /// key is not read here; LoadCriticalPropertyAttributes reads it in a separate pass.
            /// </summary>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                base.LoadPropertyAttributes(loader);
                _createdBy = loader.GetString(CreatedByPropertyMetadata);
                _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
                _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
                _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
                _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
                // Marks the object initialized once its attributes are loaded.
                IsInitialized = true;
            }

            /// <summary>
            /// Reads only the custom object implementation key, which is kept apart from the
            /// ordinary attributes loaded in LoadPropertyAttributes.
            /// </summary>
            public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
            {
                base.LoadCriticalPropertyAttributes(loader);
                _customObjectImplKey = loader.GetGuid(CustomObjectImplKeyPropertyMetadata);
            }

            /// <summary>
            /// Saves all six attributes, including the implementation key, and each one only if the
            /// saver's ShouldSave accepts it for this object. On load the key is split back out
            /// into the critical pass.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, CustomObjectImplKeyPropertyMetadata)) {
                    saver.AddAttribute(CustomObjectImplKeyPropertyMetadata, _customObjectImplKey);
                }
                if (saver.ShouldSave(this, CreatedByPropertyMetadata)) {
                    saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
                }
                if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) {
                    saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
                }
                if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) {
                    saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
                }
                if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) {
                    saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
                }
                if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) {
                    saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
                }
            }

            /// <summary>
            /// Child elements are loaded per collection through the loader, using the collection
            /// index from each CollectionMetadata. Custom properties load before metadata, the same
            /// order SaveChildren writes them.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if (loader.ShouldLoad(CustomPropertiesCollectionMetadata)) {
                    loader.LoadChildren(this, CustomPropertiesCollectionMetadata.CollectionIndex);
                }
                if (loader.ShouldLoad(MetadataCollectionMetadata)) {
                    loader.LoadChildren(this, MetadataCollectionMetadata.CollectionIndex);
                }
            }

            /// <summary>
            /// Each collection is saved together with its current item count, and only when
            /// ShouldSave accepts that collection for this object.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if (saver.ShouldSave(this, CustomPropertiesCollectionMetadata)) {
                    saver.SaveChildren(this, CustomPropertiesCollectionMetadata, CustomProperties, CustomProperties.Count);
                }
                if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                    saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
                }
            }

            #endregion //XML Serialization

            #endregion //Serialization

            #region Events

            /// <summary>
            /// After the base handling, the descriptor's OnDelete is notified. If no descriptor is
            /// found, nothing further happens.
            /// </summary>
            protected override void OnStartingToDelete()
            {
                base.OnStartingToDelete();
                GetCustomObjectDescriptor()?.OnDelete(this);
            }

            /// <summary>
            /// Same pattern as OnStartingToDelete, but it forwards to the descriptor's
            /// OnBeforeDelete.
            /// </summary>
            protected override void OnBeforeDelete()
            {
                base.OnBeforeDelete();
                GetCustomObjectDescriptor()?.OnBeforeDelete(this);
            }

            #endregion //Events

            #region Refreshing State

            /// <summary>
            /// All custom-object work runs before the base refresh, and only when a descriptor
            /// exists. The base refresh always runs, with or without a descriptor.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                if (GetCustomObjectDescriptor() != null)
                {
                    // When the descriptor reports dependent properties, every custom property's
                    // self-verify cache is cleared, so validation is recomputed against the
                    // updated values.
                    if (GetCustomObjectDescriptor().GetHasDependentProperties())
                    {
                        CustomProperties.Apply(prop => prop.InvalidateSelfVerifyCache());
                    }
                    // Imported and merged objects can bring a property set that differs from the
                    // descriptor, so the custom properties are synchronized again in those two
                    // cases only.
                    if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                    {
                        this.SynchronizeCustomProperties(true);
                    }
                    // For each built-in custom property, the descriptor gets its current value
                    // when the underlying real property was set during this refresh. For example,
                    // if the reason is ImportedObject and one built-in property's real descriptor
                    // metadata passes wasSet, the properties are synchronized and the descriptor
                    // receives one OnPropertyUpdate call with the real value and the converted
                    // reason.
                    foreach (CustomProperty builtInProperty in CustomProperties.Where(p => p.IsBuiltInProperty))
                    {
                        PropertyDescriptor realDescriptor = builtInProperty.GetBuiltInPropertyRealDescriptor();
                        // Built-in properties without a real descriptor are skipped.
                        if (realDescriptor != null && wasSet(realDescriptor.GetMetadata(this)))
                        {
                            GetCustomObjectDescriptor().OnPropertyUpdate(this, builtInProperty.Property, realDescriptor.GetValue(this), reason.ToUpdateReason());
                        }
                    }
                }
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            }

            /// <summary>
            /// After the base events, one OnPropertyUpdate is raised for each of the six scalar
            /// properties whose metadata passes wasSet. The collections are not handled here.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if (wasSet(CustomObjectImplKeyPropertyMetadata)) {
                    OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
                }
                if (wasSet(CreatedByPropertyMetadata)) {
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                if (wasSet(LastModifiedByPropertyMetadata)) {
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                if (wasSet(LastModifiedDatePropertyMetadata)) {
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                if (wasSet(LastMergedByPropertyMetadata)) {
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                if (wasSet(LastMergedDatePropertyMetadata)) {
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
            }

            /// <summary>
            /// Copies the six scalar properties from the matched foreign object. A property that
            /// Match says to skip is added to skippedProperties and left unchanged; every other
            /// property is set with SetReason.Merge.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                // The cast assumes the match partner is also a CustomActionInput; any other type
                // would throw InvalidCastException here.
                CustomActionInput sourceObject = (CustomActionInput)Match.ForeignObject;
                // The same skip-or-copy step repeats for each property, so skippedProperties ends
                // up holding exactly the metadata of the properties that were not copied.
                if (Match.SkipProperty(CustomObjectImplKeyPropertyMetadata))
                {
                    skippedProperties.Add(CustomObjectImplKeyPropertyMetadata);
                } else
                {
                    SetCustomObjectImplKey(sourceObject.CustomObjectImplKey, SetReason.Merge);

                }
                if (Match.SkipProperty(CreatedByPropertyMetadata))
                {
                    skippedProperties.Add(CreatedByPropertyMetadata);
                } else
                {
                    SetCreatedBy(sourceObject.CreatedBy, SetReason.Merge);

                }
                if (Match.SkipProperty(LastModifiedByPropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedByPropertyMetadata);
                } else
                {
                    SetLastModifiedBy(sourceObject.LastModifiedBy, SetReason.Merge);

                }
                if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastModifiedDatePropertyMetadata);
                } else
                {
                    SetLastModifiedDate(sourceObject.LastModifiedDate, SetReason.Merge);

                }
                if (Match.SkipProperty(LastMergedByPropertyMetadata))
                {
                    skippedProperties.Add(LastMergedByPropertyMetadata);
                } else
                {
                    SetLastMergedBy(sourceObject.LastMergedBy, SetReason.Merge);

                }
                if (Match.SkipProperty(LastMergedDatePropertyMetadata))
                {
                    skippedProperties.Add(LastMergedDatePropertyMetadata);
                } else
                {
                    SetLastMergedDate(sourceObject.LastMergedDate, SetReason.Merge);

                }
            }

            #endregion //Refreshing State

            #region AbstractVariable overrides

            /// <summary>
            /// The variable type comes from the Type property inherited from the input-parameter
            /// base class, and its metadata comes from the same base class below.
            /// </summary>
            public sealed override AbstractType VariableType => Type;

            public sealed override PropertyMetadata VariableTypePropertyMetadata => AbstractSerializableInputParameter.TypePropertyMetadata;

            /// <summary>
            /// This input is never excluded from scope, whatever the context or the property being
            /// edited.
            /// </summary>
            protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) => false;

            /// <summary>
            /// Each call builds a new scope entry that wraps this input under the given parent and
            /// context.
            /// </summary>
            public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) => new CustomActionInputScopeEntry(parent, context, this);

            /// <summary>
            /// Top-level scope entries are cached in a cache specific to this input type.
            /// </summary>
            protected override ScopeCache CreateTopLevelScopeEntriesCache() => new CustomActionInputScopeCache(this);
            #endregion //AbstractVariable overrides
            #region Child Accessors

            /// <summary>
            /// All custom property children live in one collection, so the child argument is not
            /// examined.
            /// </summary>
            ISSCollection<CustomProperty> IParent<CustomProperty>.GetChildCollection(CustomProperty child)
            {
                return CustomProperties;
            }

            #endregion //Child Accessors

            #region Bulk Child Modification

            /// <summary>
            /// The metadata collection is initialized and the child added inside the scope-cache
            /// change wrapper, with the lazy-loading flag passed through. Child-added and
            /// collection-update notifications fire only after the change completes.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    // Collections.Initialize may replace the empty sequence from the constructor
                    // with a collection tied to this owner and metadata, so the result is assigned
                    // back to Metadata before Add.
                    Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                    Metadata.Add(child).AndCheckResult();
                });
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null);
            }

            /// <summary>
            /// The index is looked up before removal because the child can no longer be found
            /// afterwards. OnAfterChildRemoved needs that index. This path always passes false for
            /// lazy loading.
            /// </summary>
            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                int indexInParent = Metadata.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
                {
                    Metadata.RemoveAt(indexInParent);
                });
                // Here the collection update fires before the child-removed hook, the reverse of
                // the order used in AddChild.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null);
                OnAfterChildRemoved(child, indexInParent);
            }

            /// <summary>
            /// A change inside a metadata child is reported as a ChildUpdated collection update
            /// that carries the original change details and the change-tracking flag, followed by
            /// the per-child hook.
            /// </summary>
            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            /// <summary>
            /// Every metadata child maps to the same collection metadata, whatever the child is.
            /// </summary>
            CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
            {
                return MetadataCollectionMetadata;
            }

            ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
            {
                return Metadata;
            }

            /// <summary>
            /// Maps a child kind to its collection. The custom property kind must be the exact
            /// singleton instance, while any AbstractMetadataKind subtype matches metadata. Kinds
            /// that match neither fall back to the base class.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == AbstractObjectKind<CustomProperty.Kind>.Instance)
                {
                    return CustomPropertiesCollectionMetadata;
                }
                if (kind is AbstractMetadataKind)
                {
                    return MetadataCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion //Bulk Child Modification
        }

        public partial class CustomActionInput : IObjectWithChangeTracking, ICustomActionInput, Interfaces.ICustomObject
        {
            #region IObjectWithChangeTracking dynamic access implementation
            /// <summary>
            /// Custom properties take precedence over base properties with the same name.
            /// SingleOrDefault throws InvalidOperationException if two custom properties share the
            /// requested name.
            /// </summary>
            public override object GetPropertyValue(string propertyName)
            {
                var prop = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
                if (prop != null)
                {
                    // The effective value is returned, not a stored raw value. For a name that
                    // matches one custom property, the base lookup is never reached.
                    return prop.EffectiveValue;
                }
                return base.GetPropertyValue(propertyName);
            }

            /// <summary>
            /// Uses the same name lookup as GetPropertyValue. A matching custom property takes the
            /// value and the method returns early, so a base property with the same name is never
            /// written.
            /// </summary>
            public override void SetPropertyValue(string propertyName, object value)
            {
                CustomProperty prop = CustomProperties.SingleOrDefault(p => p.Name == propertyName);
                if (prop != null)
                {
                    prop.EffectiveValue = value;
                    return;
                }
                base.SetPropertyValue(propertyName, value);
            }
            #endregion // IObjectWithChangeTracking
        }
    }
}

/*
 * Defines the part of the custom action output model node that owns two child sequences, custom
 * properties and metadata, plus six scalar fields: an implementation key Guid and created,
 * last-modified and last-merged user and date values. Children are added and removed through the
 * explicit IParent implementations. These wrap each change in
 * OwnerESpace.DoModelChangeAffectingScopeCaches and then raise collection-update notifications, so
 * listeners and scope caches stay consistent. During load, InitializeCollectionDuringLoad swaps
 * the empty placeholder sequences for real ones and keeps any system-structure children already
 * present. State persists in two ways: a binary stream for undo, written by Serialize and read
 * back by the deserializing constructor in the same order, and XML attributes. IsInitialized
 * becomes true after a merge, after init, or after property attributes are loaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

using C5;
using ServiceStudio.Common;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Internal.Db;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.PluginAPI.Model.Integration;
using BridaNia.Model.Plugins;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;


namespace ServiceStudio.Model
{
    public static partial class Variables
    {
        public partial class CustomActionOutput : AbstractSerializableOutputParameter, ServiceStudio.Model.Interfaces.ICustomObject, ServiceStudio.PluginAPI.Model.Integration.ICustomActionOutput, IParent<AbstractMetadata>, IParent<CustomProperty>
        {
            /// <summary>
            /// Only set to true here, by OnAfterMerge, OnAfterInit and LoadPropertyAttributes;
            /// nothing in this class resets it to false.
            /// </summary>
            public bool IsInitialized { get; set; }
            /// <summary>
            /// Reorders each child sequence to match the foreign side of the merge match, after the
            /// base class has merged its own sequences. A collection is handled only when the match
            /// does not skip it. ChildMoved is raised only when MergeOrderWith returns true, so an
            /// unchanged order produces no notification.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // The cast assumes the matched foreign object is also a CustomActionOutput; any
                // other type throws InvalidCastException here, before either collection is
                // processed.
                CustomActionOutput foreignCustomActionOutput = (CustomActionOutput)Match.ForeignObject;
                if (!Match.SkipProperty(CollectionIndex.CustomProperties))
                {
                    // Only the local sequence is null-checked; the foreign sequence is passed to
                    // MergeOrderWith as it is.
                    if (CustomProperties != null && CustomProperties.MergeOrderWith(foreignCustomActionOutput.CustomProperties))
                        OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
                if (!Match.SkipProperty(CollectionIndex.Metadata))
                {
                    if (Metadata != null && Metadata.MergeOrderWith(foreignCustomActionOutput.Metadata))
                        OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
                }
            }
            /// <summary>
            /// Object containing the children collection metadata.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                // Yields four collections in a fixed order: the inherited text resources, the two
                // sequences owned here, and the default-value collection defined by
                // AbstractScopedVariableWithDefaultValue.
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return CustomPropertiesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return Variables.AbstractScopedVariableWithDefaultValue.DefaultValueCollectionMetadata;
                }
            }
            /// <summary>
            /// Returns if this parent accepts a child of a certain kind in a particular collection.
            /// </summary>
            /// <param name="collectionIndex">The index of the collection.</param>
            /// <param name="childKind">The kind of the child to add.</param>
            /// <returns>If the parent accepts or not the child kind in the collection.</returns>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // CustomProperties accepts only the exact CustomProperty kind, while Metadata
                // accepts any AbstractMetadataKind subtype. In both cases the kind must also pass
                // IsAllowedIn for this parent. Every other index defers to the base class.
                switch (collectionIndex)
                {
                    case CollectionIndex.CustomProperties:
                        return childKind == AbstractObjectKind<CustomProperty.Kind>.Instance && childKind.IsAllowedIn(this);
                    case CollectionIndex.Metadata:
                        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                    default:
                        return base.AcceptsKindInCollection(collectionIndex, childKind);
                }
            }
            /// <summary>
            /// Gets the child collection of a parent based on the collection index (but only if it was
            /// already created). Note that critical children should never return a collection.
            /// </summary>
            /// <param name="collectionIndex">The index of the collection.</param>
            /// <param name="skipUnloadedObjects">If true, will not return collection populated with unloaded objects</param>
            /// <returns>The child collection, or null.</returns>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                // Returns the backing fields directly, not the public properties, so the result
                // may be an empty placeholder sequence. skipUnloadedObjects only matters for
                // collections handled by the base class.
                switch (collectionIndex)
                {
                    case CollectionIndex.CustomProperties:
                        return _customProperties;
                    case CollectionIndex.Metadata:
                        return _metadata;
                    default:
                        return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                }
            }
            /// <summary>
            /// Initializes a child collection, keeping the already added objects in this structure.
            /// </summary>
            /// <param name="collectionIndex">The index of the collection being initialized.</param>
            /// <param name="capacity">The capacity of collection being initialized.</param>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
            {
                // Replaces a placeholder sequence with a real one sized for the number of children
                // about to be loaded, and keeps any children that are already present.
                switch (collectionIndex)
                {
                    case CollectionIndex.CustomProperties:
                        // Which debug assertion applies depends on a feature flag. With the flag
                        // off, the current sequence must be read-only. With it on, a writable
                        // sequence is also accepted if this collection index may contain system
                        // objects.
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                            DebugExtensions.MustBeTrue(_customProperties.IsReadOnly);
                        else
                            DebugExtensions.MustBeTrue(_customProperties.IsReadOnly || collectionIndex.MayContainSystemObjects());

                        // With nothing to preserve, a fresh sequence is created with exactly the
                        // requested capacity.
                        if (_customProperties.IsEmpty())
                            _customProperties = Collections.CreateSSSequence<CustomProperty>(this, CustomPropertiesCollectionMetadata, capacity);
                        else
                        {
                            // Any children already present must all come from the system
                            // structure. They are copied into the new sequence, which is sized to
                            // hold them plus the incoming children. For example, 2 existing system
                            // properties and a capacity of 5 give a sequence of capacity 7 that
                            // starts with those 2.
                            DebugExtensions.MustBeTrue(_customProperties.All(x => x.FromSystemStructure));
                            ISSSequence<CustomProperty> existingChildren = _customProperties;
                            _customProperties = Collections.CreateSSSequence<CustomProperty>(this, CustomPropertiesCollectionMetadata, capacity + existingChildren.Count);
                            _customProperties.AddAll(existingChildren);
                        }

                        return;
                    case CollectionIndex.Metadata:
                        // Same rule as the custom properties case: the debug check on the
                        // placeholder depends on the feature flag.
                        if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                        else
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());

                        // Same handling as for custom properties: a fresh sequence when empty,
                        // otherwise the existing system-structure children are carried over into a
                        // larger one.
                        if (_metadata.IsEmpty())
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        else
                        {
                            DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                            ISSSequence<AbstractMetadata> existingChildren = _metadata;
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + existingChildren.Count);
                            _metadata.AddAll(existingChildren);
                        }

                        return;
                    default:
                        base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                        return;
                }
            }
            /// <summary>
            /// Unlike TryGetChildCollection, this reads the public properties rather than the
            /// fields.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                switch (collectionIndex)
                {
                    case CollectionIndex.CustomProperties:
                        return CustomProperties.IsEmpty();
                    case CollectionIndex.Metadata:
                        return Metadata.IsEmpty();
                    default:
                        return base.ChildCollectionIsEmpty(collectionIndex);
                }
            }
            /// <summary>
            /// Inside the scope-cache change wrapper, the result of Collections.Initialize is
            /// assigned back to CustomProperties before the add, so the add goes to the sequence
            /// Initialize returns. AndCheckResult is applied to the add's result. The after-added
            /// hook runs before the ChildCreated notification, and isLazyLoading is passed only to
            /// the wrapper.
            /// </summary>
            void IParent<CustomProperty>.AddChild(CustomProperty child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => { CustomProperties = Collections.Initialize<CustomProperty>(CustomProperties, this, CustomPropertiesCollectionMetadata); CustomProperties.Add(child).AndCheckResult(); });
                OnAfterChildAdded(child);
                OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }
            /// <summary>
            /// The index is looked up and checked before removal so OnAfterChildRemoved gets the
            /// child's original position. Here the ChildDeleted notification comes before the hook,
            /// the reverse of the order used in AddChild.
            /// </summary>
            void IParent<CustomProperty>.RemoveChild(CustomProperty child)
            {
                int indexInParent = CustomProperties.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => CustomProperties.RemoveAt(indexInParent));
                OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Forwards a child's change upward as a ChildUpdated collection update. The original
            /// change metadata, its owner and ignoreChangeTracking are passed through unchanged,
            /// and then the after-updated hook runs.
            /// </summary>
            void IParent<CustomProperty>.OnChildUpdate(CustomProperty child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(CustomPropertiesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// The child argument is ignored: every custom property maps to the same collection
            /// metadata.
            /// </summary>
            CollectionMetadata IParent<CustomProperty>.GetChildCollectionMetadata(CustomProperty child)
            {
                return CustomPropertiesCollectionMetadata;
            }
            /// <summary>
            /// Returns the public property, which may still be the empty placeholder if no child
            /// has been added or loaded.
            /// </summary>
            ISSCollection<CustomProperty> IParent<CustomProperty>.GetChildCollection(CustomProperty child)
            {
                return CustomProperties;
            }
            /// <summary>
            /// Mirrors the custom property AddChild for metadata children: initialize the sequence,
            /// add inside the scope-cache wrapper, run the hook, then raise ChildCreated.
            /// </summary>
            void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
            {
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => { Metadata = Collections.Initialize<AbstractMetadata>(Metadata, this, MetadataCollectionMetadata); Metadata.Add(child).AndCheckResult(); });
                OnAfterChildAdded(child);
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
            }
            /// <summary>
            /// Same order as the custom property removal: capture the index, remove inside the
            /// wrapper, notify ChildDeleted, then run the hook with the original index.
            /// </summary>
            void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
            {
                int indexInParent = Metadata.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Metadata.RemoveAt(indexInParent));
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
                OnAfterChildRemoved(child, indexInParent);
            }
            /// <summary>
            /// Propagates a metadata child's change upward as ChildUpdated, in the same way as for
            /// custom properties.
            /// </summary>
            void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }
            /// <summary>
            /// Like the custom property version, the child argument does not affect the result.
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
            /// Uses the same kind matching as AcceptsKindInCollection (the exact CustomProperty
            /// kind, or any AbstractMetadataKind), but without the IsAllowedIn check.
            /// </summary>
            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                if (kind == AbstractObjectKind<CustomProperty.Kind>.Instance)
                    return CustomPropertiesCollectionMetadata;
                else if (kind is AbstractMetadataKind)
                    return MetadataCollectionMetadata;
                else
                    return base.GetChildCollectionMetadataForKind(kind);
            }
            /// <summary>
            /// Each static pair of delegates reads and writes a backing field directly, without
            /// going through the public property.
            /// </summary>
            private static Func<CustomActionOutput, Guid> _customObjectImplKeyGetter = (CustomActionOutput obj) => obj._customObjectImplKey;
            private static Action<CustomActionOutput, Guid> _customObjectImplKeySetter = (CustomActionOutput obj, Guid val) => obj._customObjectImplKey = val;

            private static Func<CustomActionOutput, string> _createdByGetter = (CustomActionOutput obj) => obj._createdBy;
            private static Action<CustomActionOutput, string> _createdBySetter = (CustomActionOutput obj, string val) => obj._createdBy = val;

            private static Func<CustomActionOutput, string> _lastModifiedByGetter = (CustomActionOutput obj) => obj._lastModifiedBy;
            private static Action<CustomActionOutput, string> _lastModifiedBySetter = (CustomActionOutput obj, string val) => obj._lastModifiedBy = val;

            private static Func<CustomActionOutput, DateTime> _lastModifiedDateGetter = (CustomActionOutput obj) => obj._lastModifiedDate;
            private static Action<CustomActionOutput, DateTime> _lastModifiedDateSetter = (CustomActionOutput obj, DateTime val) => obj._lastModifiedDate = val;

            private static Func<CustomActionOutput, string> _lastMergedByGetter = (CustomActionOutput obj) => obj._lastMergedBy;
            private static Action<CustomActionOutput, string> _lastMergedBySetter = (CustomActionOutput obj, string val) => obj._lastMergedBy = val;

            private static Func<CustomActionOutput, DateTime> _lastMergedDateGetter = (CustomActionOutput obj) => obj._lastMergedDate;
            private static Action<CustomActionOutput, DateTime> _lastMergedDateSetter = (CustomActionOutput obj, DateTime val) => obj._lastMergedDate = val;


            /// <summary>
            /// Each PropertyMetadata is the key that Serialize, SavePropertyAttributes and the
            /// attribute loaders use to decide whether, and under what name, a field is written or
            /// read.
            /// </summary>
            internal static readonly PropertyMetadata CustomObjectImplKeyPropertyMetadata = new PropertyMetadata("CustomObjectImplKey", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            internal static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            internal static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            internal static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            internal static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            internal static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

            /// <summary>
            /// Direct field access delegates for the two child sequences, matching the scalar field
            /// pairs above.
            /// </summary>
            private static Func<CustomActionOutput, ISSSequence<CustomProperty>> _customPropertiesGetter = (CustomActionOutput obj) => obj._customProperties;
            private static Action<CustomActionOutput, ISSSequence<CustomProperty>> _customPropertiesSetter = (CustomActionOutput obj, ISSSequence<CustomProperty> val) => obj._customProperties = val;

            private static Func<CustomActionOutput, ISSSequence<AbstractMetadata>> _metadataGetter = (CustomActionOutput obj) => obj._metadata;
            private static Action<CustomActionOutput, ISSSequence<AbstractMetadata>> _metadataSetter = (CustomActionOutput obj, ISSSequence<AbstractMetadata> val) => obj._metadata = val;

            /// <summary>
            /// These two collection metadata objects identify the child sequences in notifications,
            /// in sequence creation and in binary serialization. Their kind types match those
            /// checked in AcceptsKindInCollection.
            /// </summary>
            internal static readonly CollectionMetadata CustomPropertiesCollectionMetadata = new CollectionMetadata(CollectionIndex.CustomProperties, "Properties", false, false, true, false, false, false, false, null, "All", false, typeof(CustomProperty.Kind), false, false, false, false, false, false, false, false, false, false);
            internal static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
            /// <summary>
            /// The implementation key descriptor has a getter but a null setter, so it cannot be
            /// written through this descriptor; its default value is an empty Guid. The other five
            /// descriptors below each supply both getter and setter.
            /// </summary>
            public static PropertyDescriptor<CustomActionOutput, Guid> CustomObjectImplKeyPropertyDescriptor = new PropertyDescriptor<CustomActionOutput, Guid>(new PropertyDescriptorInfo(PropertyType.CustomObjectImplKey, "CustomObjectImplKey", "CustomObjectImplKey", null, null, true, false, false, false, false, false, false, (obj) => default(Guid), null), (o) => CustomObjectImplKeyPropertyMetadata, (obj) => obj.CustomObjectImplKey, null);
            public static PropertyDescriptor<CustomActionOutput, string> CreatedByPropertyDescriptor = new StringPropertyDescriptor<CustomActionOutput>(new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, (obj) => null, null), (o) => CreatedByPropertyMetadata, (obj) => obj.CreatedBy, (obj, val) => obj.CreatedBy = val);
            public static PropertyDescriptor<CustomActionOutput, string> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<CustomActionOutput>(new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, (obj) => null, null), (o) => LastModifiedByPropertyMetadata, (obj) => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val);
            public static PropertyDescriptor<CustomActionOutput, DateTime> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<CustomActionOutput>(new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, (obj) => default(DateTime), null), (o) => LastModifiedDatePropertyMetadata, (obj) => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);
            public static PropertyDescriptor<CustomActionOutput, string> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<CustomActionOutput>(new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, (obj) => null, null), (o) => LastMergedByPropertyMetadata, (obj) => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val);
            public static PropertyDescriptor<CustomActionOutput, DateTime> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<CustomActionOutput>(new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, (obj) => default(DateTime), null), (o) => LastMergedDatePropertyMetadata, (obj) => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);


            /// <summary>
            /// The base merge step runs first, and only then is the object marked initialized.
            /// </summary>
            public override void OnAfterMerge()
            {
                base.OnAfterMerge();
                IsInitialized = true;
            }
            /// <summary>
            /// Custom properties are synchronized first, with the argument true, so the
            /// descriptor's Initialize sees them already synchronized. IsInitialized is set last,
            /// so it keeps its earlier value while Initialize runs. GetCustomObjectDescriptor is
            /// called once for the null check and again for the call.
            /// </summary>
            public override void OnAfterInit()
            {
                base.OnAfterInit();
                this.SynchronizeCustomProperties(true);
                if (this.GetCustomObjectDescriptor() != null)
                    this.GetCustomObjectDescriptor().Initialize(this);
                IsInitialized = true;
            }
            /// <summary>
            /// Both child sequences start as empty placeholders. When no descriptor is given, the
            /// implementation key stays the default empty Guid.
            /// </summary>
            protected CustomActionOutput(BridaNia.ObjectKeys.ObjectKey key, CustomObjectDescriptor customObjectDescriptor = null)
                : base(key)
            {
                _customProperties = Collections.EmptySequence<CustomProperty>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();

                if (customObjectDescriptor != null)
                    _customObjectImplKey = customObjectDescriptor.GetGuid();
            }
            /// <summary>
            /// Rebuilds the object from an undo stream. Any child sequence that reads back as null
            /// is replaced with an empty placeholder, so the rest of the class never sees a null
            /// sequence.
            /// </summary>
            public CustomActionOutput(ServiceStudio.Undo.IUndoDeserializer reader)
                : base(reader)
            {
                _customProperties = Collections.EmptySequence<CustomProperty>();
                _metadata = Collections.EmptySequence<AbstractMetadata>();
                // Fields are read in the same order Serialize writes them; reordering either
                // method alone would misalign every later value in the stream.
                reader.Read(out _customObjectImplKey);
                reader.Read(out _createdBy);
                reader.Read(out _lastModifiedBy);
                reader.Read(out _lastModifiedDate);
                reader.Read(out _lastMergedBy);
                reader.Read(out _lastMergedDate);
                reader.Read<ISSSequence<CustomProperty>>(out _customProperties);
                if (_customProperties == null)
                    _customProperties = Collections.EmptySequence<CustomProperty>();
                reader.Read<ISSSequence<AbstractMetadata>>(out _metadata);
                if (_metadata == null)
                    _metadata = Collections.EmptySequence<AbstractMetadata>();

            }
            /// <summary>
            /// Writes the base state first, then each field only if the writer accepts its
            /// metadata. The two collections are written through their public properties.
            /// </summary>
            public override void Serialize(IBinarySerializer writer)
            {
                base.Serialize(writer);
                if (writer.ShouldSerialize(CustomObjectImplKeyPropertyMetadata))
                    writer.Write(this._customObjectImplKey);
                if (writer.ShouldSerialize(CreatedByPropertyMetadata))
                    writer.Write(this._createdBy);
                if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
                    writer.Write(this._lastModifiedBy);
                if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
                    writer.Write(this._lastModifiedDate);
                if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
                    writer.Write(this._lastMergedBy);
                if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
                    writer.Write(this._lastMergedDate);
                if (writer.ShouldSerialize(CustomPropertiesCollectionMetadata))
                    writer.Write(CustomProperties);
                if (writer.ShouldSerialize(MetadataCollectionMetadata))
                    writer.Write(Metadata);
            }
            /// <summary>
            /// Reads the property attributes from the xml.
            /// </summary>
            /// <param name="loader">The reader of the attributes.</param>
            public override void LoadPropertyAttributes(IObjectAttributeReader loader)
            {
                // Loads five scalar attributes. The implementation key is not read here;
                // LoadCriticalPropertyAttributes reads it. This method also marks the object
                // initialized.
                base.LoadPropertyAttributes(loader);
                _createdBy = loader.GetString(CreatedByPropertyMetadata);
                _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
                _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
                _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
                _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
                IsInitialized = true;
            }
            /// <summary>
            /// Reads the critical property attributes from the xml.
            /// </summary>
            /// <param name="loader">The reader of the attributes.</param>
            public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
            {
                // The critical pass reads only the implementation key, separately from the
                // ordinary attribute pass.
                base.LoadCriticalPropertyAttributes(loader);
                _customObjectImplKey = loader.GetGuid(CustomObjectImplKeyPropertyMetadata);
            }
            /// <summary>
            /// Saves the attributes in the xml file.
            /// </summary>
            /// <param name="saver">Used to add the attributes to save.</param>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                // Unlike the ordinary loader, saving covers all six scalar fields, including the
                // implementation key. Each is written only if ShouldSave approves it for this
                // object, and no child collection is written here.
                base.SavePropertyAttributes(saver);
                if (saver.ShouldSave(this, CustomObjectImplKeyPropertyMetadata))
                    saver.AddAttribute(CustomObjectImplKeyPropertyMetadata, this._customObjectImplKey);
                if (saver.ShouldSave(this, CreatedByPropertyMetadata))
                    saver.AddAttribute(CreatedByPropertyMetadata, this._createdBy);
                if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
                    saver.AddAttribute(LastModifiedByPropertyMetadata, this._lastModifiedBy);
                if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
                    saver.AddAttribute(LastModifiedDatePropertyMetadata, this._lastModifiedDate);
                if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
                    saver.AddAttribute(LastMergedByPropertyMetadata, this._lastMergedBy);
                if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
                    saver.AddAttribute(LastMergedDatePropertyMetadata, this._lastMergedDate);
            }
        }
    }
}

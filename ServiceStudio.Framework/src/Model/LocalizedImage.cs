/*
 * Models one culture-specific variant of an image: its binary content, its original format, an
 * optional Locale reference and a child sequence of metadata elements. The parent is always an
 * Image, which is enforced by Kind.IsAllowedInKind. Every Locale write that goes through the
 * public property, the descriptor, a merge or a reference replacement is routed into SetLocale.
 * SetLocale records an undo step and keeps this object registered as a referer of exactly the
 * Locale it currently points at. Loading, undo deserialization and reference cleanup write the
 * field directly instead. The metadata sequence begins as an empty placeholder and is swapped for
 * a real sequence when a child is added or a collection is loaded. The static file-system helpers
 * read and build names of the form "name.culture.ext", so an imported file can be matched to its
 * Image, turned into an instance and written back out.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.Merge;
using C5;
using ServiceStudio.WeakReferences;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Serialization;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.Model.UI;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;


using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using ServiceStudio.Import;
using System.IO;

namespace ServiceStudio.Model {
    public sealed partial class LocalizedImage : AbstractLocalizedImage, ILocalizedImage, ILocalizedImageSignature, IParent<AbstractMetadata>, ServiceStudio.Model.Interfaces.IReferer {
        /// <summary>
        /// Per-instance cache for the Properties override, filled on the first read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// The three static lists are shared by every LocalizedImage and built lazily once; only
        /// propertyCollection is built under a lock.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region ILocalizedImage

        /// <summary>
        /// Explicit interface view of Locale. Writes are cast to the concrete Locale through
        /// TryCast and then go through the public setter, and therefore through SetLocale.
        /// </summary>
        ILocale ILocalizedImage.Locale {
            get => Locale;
            set => Locale = this.TryCast<Locale>(value, "Locale");
        }

        /// <summary>
        /// The sequence gets a getter lambda instead of the current value, so it keeps seeing
        /// _metadata after AddChild or a load replaces the placeholder with a new sequence.
        /// </summary>
        ISequence<IMetadata> ILocalizedImage.Metadata => new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, c => c);
        /// <summary>
        /// Delegates creation to ModelFactory with this instance as the parent, so the new metadata
        /// lands in this object's metadata collection.
        /// </summary>
        T ILocalizedImage.CreateMetadata<T>(string name, string managedBy) => ModelFactory.Create<T>(this, null, name, managedBy);

        /// <summary>
        /// Exposes the stored Binary array itself, without building a new array.
        /// </summary>
        byte[] ILocalizedImageSignature.ImageContent => Binary;

        /// <summary>
        /// Routes through ChangeImage, so OriginalFormat is re-derived from the extension of
        /// originalPath along with the new bytes.
        /// </summary>
        void ILocalizedImage.SetImageContent(byte[] binary, string originalPath) {
            ChangeImage(binary, originalPath);
        }

        /// <summary>
        /// Lowercases OriginalFormat and looks it up in the shared name table. For example, "PNG"
        /// becomes "png" before the lookup. A null format or a name not in the table gives
        /// ImageFormat.Unknown.
        /// </summary>
        BridaNia.Model.UI.ImageFormat ILocalizedImageSignature.OriginalFormat => OriginalFormat != null && AbstractImage.ImageFormatNameToImageFormat.Value.TryGetValue(OriginalFormat.ToLower(), out var format) ? format : BridaNia.Model.UI.ImageFormat.Unknown;

        #endregion

        #region Properties

        public sealed override AbstractLocalizedImageKind AbstractLocalizedImageKind => AbstractLocalizedImageKind<Kind>.Instance;

        /// <summary>
        /// A no-op when the same reference is assigned again, so no undo step and no update event
        /// are produced. Otherwise the undo change is registered before _locale is overwritten. The
        /// new Locale gains this referer before the old one loses it, and the update event is
        /// raised while the write lock is still held.
        /// </summary>
        private void SetLocale(Locale value, SetReason reason) {
            if (_locale != value) {
                EnterWriteLock();
                try {
                    Locale old = _locale;
                    Undo.Operations.CreateChangeField(this, _localeGetter, _localeSetter, LocalePropertyDescriptor.PropertyCSharpType);
                    _locale = value;
                    // Registering as a referer pairs with ReferedObjects, which yields _locale.
                    // The old Locale is unregistered so that it stops listing this image.
                    if (_locale != null)
                        _locale.AddReferer(this);
                    if (old != null)
                        old.RemoveReferer(this);
                    OnPropertyUpdate(LocalePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        public Locale Locale {
            set {
                SetLocale(value, SetReason.PropertyChanged);
            }
            get => _locale;
        }

        /// <summary>
        /// Shows the Locale's name, or a fixed placeholder text when no Locale is set.
        /// </summary>
        public override string DisplayName => Locale != null ? Locale.DisplayName : @"(Undefined Locale)";

        /// <summary>
        /// The cast assumes the parent is an Image. Kind.IsAllowedInKind accepts only the Image
        /// kind as a parent.
        /// </summary>
        public Image Parent => (Image)GetParent();

        #endregion

        #region Overrides

        /// <summary>
        /// Hands the action both the owning Image and this instance.
        /// </summary>
        public override void Execute(ParentDependentAction action) {
            action.Execute(Parent, this);
        }

        public override void Accept(Visitor visitor) {
            visitor.Visit(this);
        }

        protected override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }

        protected override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Appends LocalePropertyDescriptor to the base descriptors and caches the result as an
        /// array, so the concatenation runs once per instance.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
                                            => properties ?? (properties = base.Properties.Concat(new[] { LocalePropertyDescriptor }).ToArray());
        /// <summary>
        /// Locale is matched by name first; every other name falls through to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name) {
            if (name == LocalePropertyDescriptor.Name) {
                return LocalePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Base checks run first, then a message is added when the mandatory Locale is not set.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            LocalePropertyDescriptor.ValidateMandatory(this, addMessage);
        }
        #endregion

        #region Children
        /// <summary>
        /// This is an iterator, so nothing runs until it is enumerated. For IIntermediateObject it
        /// yields only the metadata collection. For any other type it yields nothing, after the
        /// type check, which throws when the type is not in the always-loaded selector set.
        /// </summary>
        public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            // This will check if the Type is an object that is always loaded, so we are sure that it is in the Model and its parents
            // If it is not we fire an exception
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));

        }
        /// <summary>
        /// Same selection as GetCollectionsThatMayHaveChildrenOfType. The metadata collection is
        /// the only possible place for a direct child.
        /// </summary>
        public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            if (typeof(Type) == typeof(IIntermediateObject)) {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        // Metadata
        public ISSSequence<AbstractMetadata> Metadata {
            // Reads the field, which may still be the shared empty placeholder.
            get => _metadata;
            // Records undo only when the sequence reference actually changes, for example when
            // AddChild replaces the placeholder; adding to the same sequence does not pass through
            // here.
            private set {
                if (_metadata != value) {
                    Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }
        #endregion

        #region Merge
        /// <summary>
        /// Reorders the local metadata to follow the foreign object's order, unless the match skips
        /// this collection. ChildMoved is raised only when MergeOrderWith reports that something
        /// changed.
        /// </summary>
        internal override void MergeSequencesOrder() {
            base.MergeSequencesOrder();
            LocalizedImage foreignLocalizedImage = (LocalizedImage)Match.ForeignObject;

            if (!Match.SkipProperty(CollectionIndex.LocalizedImage_Elements)
                 && Metadata != null
                 && Metadata.MergeOrderWith(foreignLocalizedImage.Metadata)) {
                // Observers are told that children moved, not that they were created or deleted.
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }

        }

        #endregion

        #region Object internal state
        /// <summary>
        /// The metadata sequence is the only child collection that is declared.
        /// </summary>
        public override IEnumerable<CollectionMetadata> ChildCollections {
            get {
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// Accepts a child only when it is a metadata kind and that kind itself allows this
        /// instance as its parent.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            if (collectionIndex == CollectionIndex.LocalizedImage_Elements) {
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Returns the raw field, placeholder included, without going through the Metadata
        /// property.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            if (collectionIndex == CollectionIndex.LocalizedImage_Elements) {
                return _metadata;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Prepares the metadata collection before children are read from a file. The asserts
        /// require the existing sequence to be read-only, unless the feature flag allows
        /// collections that may hold system objects.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            if (collectionIndex == CollectionIndex.LocalizedImage_Elements) {
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                    // This means that we only read from the file
                    // In this case collections have to be readonly
                    _metadata.IsReadOnly.MustBeTrue();
                } else {
                    // this means that we can read from the file, and also read from the system file
                    // in that case, the collections can be read only, or not
                    (_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                }
                // With nothing loaded yet, a fresh sequence is sized to the announced capacity.
                if (_metadata.IsEmpty()) {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                } else {
                    (_metadata.All(x => x.FromSystemStructure)).MustBeTrue();
                    var elements = _metadata;
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + elements.Count);
                    _metadata.AddAll(elements);
                }
            } else
                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        /// <summary>
        /// Checks the current sequence, so the empty placeholder counts as empty.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            if (collectionIndex == CollectionIndex.LocalizedImage_Elements) {
                return Metadata.IsEmpty();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// Inside the scope-cache change, Collections.Initialize turns the placeholder into a real
        /// sequence if needed, and the Metadata setter records undo for that swap. The Add result
        /// is then asserted. Events fire only after the change block has finished.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () => {
                Metadata = Collections.Initialize<AbstractMetadata>(Metadata, this, MetadataCollectionMetadata, null);
                Metadata.Add(child).AndCheckResult();
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// The index is looked up and asserted before removal, because after RemoveAt the child is
        /// no longer found. OnAfterChildRemoved receives that earlier index.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child) {
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading: false, () => {
                Metadata.RemoveAt(indexInParent);
            });
            // The order of events here is the reverse of AddChild: the collection update comes
            // first, then the after-removal hook.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards a child's change as a ChildUpdated collection update, passing along where the
        /// change started and the flag for ignoring change tracking.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata,
                                                      AbstractObject originalChangeMetadataOwner,bool ignoreChangeTracking) {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every metadata child lives in the same collection, so the child argument is not needed
        /// for the answer.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child) {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child) {
            return Metadata;
        }

        // Metadata methods
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            // Metadata kinds map to this class's collection; any other kind is resolved by the
            // base class.
            if (kind is AbstractMetadataKind) {
                return MetadataCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #region Fields
        /// <summary>
        /// Holds the referenced Locale; null means no culture is set.
        /// </summary>
        private Locale _locale;
        /// <summary>
        /// Starts as the shared empty sequence; AddChild or a load replaces it with an owned
        /// sequence.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        /// <summary>
        /// The getter and setter delegates read and write the fields directly, bypassing SetLocale
        /// and the Metadata setter, so using them involves no referer bookkeeping and no events.
        /// </summary>
        private static readonly Func<LocalizedImage, Locale> _localeGetter = obj => obj._locale;
        private static readonly Action<LocalizedImage, Locale> _localeSetter = (obj, val) => obj._locale = val;
        public static readonly PropertyMetadata LocalePropertyMetadata = new PropertyMetadata("Locale", "Locale", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
        private static readonly Func<LocalizedImage, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<LocalizedImage, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.LocalizedImage_Elements, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
        /// <summary>
        /// The descriptor reads and writes through the public Locale property, so edits made
        /// through the descriptor, such as a coerce, also go through SetLocale.
        /// </summary>
        public static readonly ModelObjectPropertyDescriptor<LocalizedImage, Locale> LocalePropertyDescriptor = new ModelObjectPropertyDescriptor<LocalizedImage, Locale>(
            new PropertyDescriptorInfo(PropertyType.Locale, "Locale", "Locale", "ServiceStudio.Framework/Images/Locale.ico", null, false, false, false, true, true, false, false, obj => null, null),
            o => LocalePropertyMetadata,
            obj => obj.Locale,
            (obj, val) => obj.Locale = val);
        #endregion

        // Kind
        public sealed class Kind : AbstractLocalizedImageKind<Kind> {
            public override string TagName => @"LocalizedImage";
            public override string DisplayName => @"Localized Image";


            /// <summary>
            /// The loader and merge factories both use the key-only constructor. It skips
            /// OnAfterInit and leaves the Locale null until attributes are loaded or merged.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key) {
                return new LocalizedImage(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key) {
                return new LocalizedImage(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                // Besides the base rules, the parent kind must be exactly the Image kind.
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractImageKind<Image.Kind>.Instance;
            }
            /// <summary>
            /// The create command for this kind is labelled as an import, with a trailing ellipsis.
            /// </summary>
            public override string LabelOverrideForCreateOperation => @"Import";
            public override string LabelOverrideForCreateOperationSuffix => @"...";
            public override string DocName => @"LocalizedImage";
            public override SoftwareUnitClass SoftwareUnitClass => SoftwareUnitClass.FixedArray;
            /// <summary>
            /// Declares the serialized properties in this order: OriginalFormat, Locale, Binary.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(OriginalFormatPropertyDescriptor, OriginalFormatPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(LocalePropertyDescriptor, LocalePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(BinaryPropertyDescriptor, BinaryPropertyMetadata);
                }
            }
            /// <summary>
            /// This kind declares no runtime properties.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties => Enumerable.Empty<Triplet<string, bool, string>>();

            public override IEnumerable<CollectionMetadata> Children {
                get {
                    yield return MetadataCollectionMetadata;
                }
            }

            /// <summary>
            /// Also refused when the owning ESpace uses the new runtime, even if the parent kind
            /// fits.
            /// </summary>
            public override bool IsAllowedIn(AbstractObject parent) {
                return base.IsAllowedIn(parent) && !parent.OwnerESpace.IsNewRuntime;
            }
        }

        /// <summary>
        /// Pairs this kind as the source with ReferenceLocalizedImage's kind as the target of the
        /// referenceable-to-reference conversion.
        /// </summary>
        public sealed class FromLocalizedImageToReferenceLocalizedImageConversion
                   : FromUserVisibleReferenceableElementToUserVisibleReferenceElementConversion<FromLocalizedImageToReferenceLocalizedImageConversion> {
            public override AbstractObjectKind SourceKind => AbstractLocalizedImageKind<Kind>.Instance;

            public override AbstractObjectKind TargetKind => AbstractLocalizedImageKind<ReferenceLocalizedImage.Kind>.Instance;
        }
        #endregion
        #region Scope Entry Creation

        /// <summary>
        /// Wraps this instance in a scope entry that has the given parent entry and context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context) {
            return new LocalizedImageScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Top-level scope entries come from a cache that adds only the base class's entries.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new LocalizedImageScopeCache(this);
        }

        private class LocalizedImageScopeCache : AbstractLocalizedImageScopeCache {

            private LocalizedImage Owner => (LocalizedImage)owner;

            public LocalizedImageScopeCache(LocalizedImage owner) : base(owner) {
            }

            protected override void AddEntries() {
                base.AddEntries();
            }
        }

        private class LocalizedImageScopeEntry : AbstractLocalizedImageScopeEntry {
            private LocalizedImage Owner => (LocalizedImage)OwnerObject;

            public LocalizedImageScopeEntry(ScopeEntry parent, AbstractObject context, LocalizedImage owner) : base(parent, context, owner) { }

        }
        #endregion
        #region Refresh State
        /// <summary>
        /// After an import or a merge, the Locale value is coerced through its descriptor. The
        /// other refresh reasons only run the base refresh.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData> additionalDataGetter) {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject) {
                LocalePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }
        #endregion

        #region Properties collections

        /// <summary>
        /// Lists Locale, Binary and a wrapper for the metadata children, built on the first read
        /// and then reused.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection => specificProperties ?? (specificProperties = new List<IPropertyDescriptor> { LocalePropertyDescriptor,
                                                                                                                                           BinaryPropertyDescriptor,
                                                                                                                                           new ChildrenWrapperPropertyDescriptor(CollectionIndex.LocalizedImage_Elements, nameof(Metadata))
                                                                                                                                         });
        /// <summary>
        /// Built once under a lock on the type: the inherited OriginalFormat descriptor comes
        /// first, then the specific list, and then CustomizePropertiesOrder may reorder them. Later
        /// calls return the same list.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(LocalizedImage)) {
                    if (inheritedProperties == null) {
                        inheritedProperties = new List<IPropertyDescriptor>() { OriginalFormatPropertyDescriptor };
                    }
                    if (propertyCollection == null) {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        #endregion Properties collections

        #region Model Features

        protected override void InnerAddModelFeaturesUsages(System.Action<ModelFeature, PropertyDescriptor> addUsage) {
            base.InnerAddModelFeaturesUsages(addUsage);
            // Reports ElementsMetadata usage when at least one child's kind has a null feature or
            // a feature other than ElementsMetadata. If every child is marked ElementsMetadata, or
            // there are no children, nothing is added.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata)) {
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
        #endregion ModelFeatures

        //
        // Constructor
        //
        #region Constructors
        public LocalizedImage(Image parent, string originalFormat, byte[] binary) : this((IParent<LocalizedImage>)parent, originalFormat, binary) { }

        /// <summary>
        /// Takes the parent through IParent; the Image overload above just casts to this one.
        /// </summary>
        public LocalizedImage(IParent<LocalizedImage> parent, string originalFormat, byte[] binary) : base(parent.AsAbstractObject, originalFormat, binary) {
            // The placeholder is set before OnAfterInit runs, so initialization code that reads
            // Metadata never sees null.
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try {
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Same setup with a supplied key (a null key gets a new one), used by Create.
        /// </summary>
        internal LocalizedImage(Image parent, ObjectKey key, string originalFormat, byte[] binary) : base(parent, key, originalFormat, binary) {
            // Same order as the public constructor: placeholder first, then OnAfterInit under the
            // write lock.
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try {
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used only by Kind when loading or merging. OnAfterInit is not called, and the fields are
        /// filled later by the loader or by merge.
        /// </summary>
        private LocalizedImage(ObjectKey key) : base(key) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Restores _locale and then _metadata from an undo stream, in that order.
        /// </summary>
        public LocalizedImage(ServiceStudio.Undo.IUndoDeserializer reader) : base(reader) {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _locale);
            reader.Read(out _metadata);
            //We were having problems when a localizedImage is loaded with null metadata and saved,
            //so we are correcting this problem here
            if (_metadata == null) {
                // A null sequence read from the stream is replaced by the placeholder, so later
                // Metadata.Count or Any calls keep working.
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        #endregion

        //
        // Serialization
        //
        #region Serialization
        public override void Serialize(IBinarySerializer writer) {
            // Each field is written only if the writer asks for its metadata, after the base
            // fields, with the Locale before the metadata sequence.
            base.Serialize(writer);
            if (writer.ShouldSerialize(LocalePropertyMetadata))
                writer.Write(_locale);
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
                writer.Write(Metadata);
        }

        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            // Assigns the field directly, so loading records no undo step, raises no update event
            // and does not register this object as a referer.
            _locale = loader.LoadReference<Locale>(this, LocalePropertyMetadata);
        }
        

        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            // The Locale reference is written only when the saver wants it; a null Locale is
            // passed on as null.
            if (saver.ShouldSave(this, LocalePropertyMetadata))
                saver.SaveReference(this, LocalePropertyMetadata,null,_locale == null ? null : _locale);
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader) {
            base.InnerLoadChildren(loader);
            // Metadata children are read into the LocalizedImage_Elements collection, which
            // InitializeCollectionDuringLoad prepares.
            if (loader.ShouldLoad(MetadataCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.LocalizedImage_Elements);
        }

        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, MetadataCollectionMetadata)) {
                // The current count is passed together with the sequence, so the saver knows how
                // many children to write.
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }



        #endregion

        //
        // References
        //
        #region References

        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject) {
            // Only acts when the replaced object is the current Locale. A replacement that is not
            // a Locale becomes null through the as cast, and SetLocale then moves the referer
            // registration.
            base.ReplaceReferences(previousObject, newObject);
            if (_locale != null && previousObject == _locale) {
                var newValue = newObject as Locale;
                SetLocale(newValue, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Requires change tracking to be off. The field is cleared directly, with no undo step and
        /// no RemoveReferer call.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject) {
            base.CleanupReferences(previousObject);
            OwnerESpace.TrackChanges.MustBeFalse();
            if (_locale != null && previousObject == _locale)
                _locale = null;
        }

        /// <summary>
        /// Yields the base references first, then the Locale when one is set.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects {
            get {
                foreach (var o in base.ReferedObjects) yield return o;
                if (_locale != null) yield return _locale;
            }
        }

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            // After a merge, a Locale update event is raised only when the merge actually set the
            // Locale.
            if (wasSet(LocalePropertyMetadata))
                OnPropertyUpdate(LocalePropertyMetadata);
        }
        #endregion

        //
        // Merge object methods
        //
        #region Merge methods

        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties) {
            // Unless the match skips the Locale, the foreign image's Locale is mapped to its local
            // counterpart. A mapped Locale that is a zombie is treated as null. If the match does
            // skip it, the Locale is added to skippedProperties instead.
            base.MergeRegularProperties(skippedProperties);
            var foreignElement = (LocalizedImage)Match.ForeignObject;

            if (Match.SkipProperty(LocalePropertyMetadata)) {
                skippedProperties.Add(LocalePropertyMetadata);
            } else {
                var foreignLocale = foreignElement.Locale;
                var localLocale = foreignLocale == null ? null : (Locale)(MatchTree.ForeignToLocal(foreignLocale));
                // For example, a foreign en-US Locale whose local match has been deleted, and is
                // therefore a zombie, leaves this image with no Locale instead of a dead
                // reference.
                if (localLocale != null && localLocale.IsZombie)
                    localLocale = null;
                // Going through SetLocale records undo and moves the referer registration, even
                // when the result is null.
                SetLocale(localLocale, SetReason.Merge);
            }
        }
        #endregion
        #region Validations
        internal override void InnerVerify(Action<VerifyMessage> addMessage) {
            base.InnerVerify(addMessage);
            // A missing Locale is left to the mandatory check in ValidateProperties.
            if (Locale != null) {
                // Compares Locale references across the sibling images of the same Image. Each
                // image that shares the Locale runs this check and gets its own RepeatedLocale
                // message.
                if (Parent.LocalizedImages.Any(i => i != this && i.Locale == Locale)) {
                    addMessage(new VerifyMessage(this, LocalePropertyDescriptor, VerifyMessageId.RepeatedLocale, this.AbstractObjectKind.DisplayName));
                }
            }
        }

        #endregion

        //
        // File system support
        //

        #region File system support
        /// <summary>
        /// Parses a filename that uses the convention of having the culture suffix (e.g. "picture.en-US.jpg")
        /// </summary>
        /// <param name="path">The original path of the file, with the culture suffix</param>
        /// <param name="baseName">The filename without the culture suffix, e.g. "picture" from "picture.en-US.jpg"</param>
        /// <param name="culture">The culture determined by the suffix.</param>
        private static void ParseFilename(string path, out string baseName, out System.Globalization.CultureInfo culture) {
            // Drops the extension first: "picture.en-US.jpg" becomes "picture.en-US". The last
            // remaining dot splits it into baseName "picture" and the culture candidate "en-US".
            string filenameNoExtension = Path.GetFileNameWithoutExtension(path);

            culture = null;

            var cultureTokenIndex = filenameNoExtension.LastIndexOf(".");
            // With no second dot, as in "picture.jpg", the whole remaining name is the base name
            // and there is no culture.
            if (cultureTokenIndex == -1) {
                baseName = filenameNoExtension;
                culture = null;
                return;
            }

            baseName = filenameNoExtension.Substring(0, cultureTokenIndex);
            var possibleCulture = filenameNoExtension.Substring(cultureTokenIndex + 1);
            // If the suffix is not accepted as a culture name, the ArgumentException is caught.
            // The culture stays null, but baseName has still lost the suffix.
            try {
                culture = global::System.Globalization.CultureInfo.GetCultureInfo(possibleCulture);
            } catch (ArgumentException) {
                /* ignore, we leave the culture null */
            }
        }

        /// <summary>
        /// Checks if the given path is a filename with culture suffix (e.g. "picture.en-US.jpg"), indicating that it is or should be a LocalizedImage.
        /// </summary>
        /// <param name="path">The path of the file, including the culture suffix</param>
        /// <returns>true if the filename contains a well formatted culture tag file path (e.g. "picture.en-US.jpg")</returns>
        public static bool IsLocalized(string path) {
            // A file counts as localized only when its suffix resolves to a culture; a dotted
            // suffix that is not a culture does not count.
            return GetFileCulture(path) != null;
        }

        /// <summary>
        /// Wraps ParseFilename and keeps only the culture.
        /// </summary>
        private static System.Globalization.CultureInfo GetFileCulture(string path) {
            string unused;
            ParseFilename(path, out unused, out var culture);
            return culture;
        }

        /// <summary>
        /// Given the path of a file, obtains the Image instance that the file should be part of, if applicable.
        /// </summary>
        /// <param name="eSpace">The ESpace being imported</param>
        /// <param name="path">The filesystem path of the file (without the base path of the module)</param>
        /// <returns>The instance object of Image, or null if not found</returns>
        public static Image GetUnlocalizedImage(ESpace eSpace, string path) {
            // Strips any culture suffix, normalizes the name with the same FixName rule Image
            // names use, then returns the first Image whose name matches ignoring case, or null.
            ParseFilename(path, out string baseName, out System.Globalization.CultureInfo unused);

            baseName = StringUtils.FixName(baseName, AbstractImageKind<Image.Kind>.Instance.HasExtendedName);
            return eSpace.Images.FirstOrDefault(i => StringUtils.EqualsIgnoreCase(i.Name, baseName));
        }

        /// <summary>
        /// Creates a new instance of LocalizedImage, from the information obtained from the file system.
        /// </summary>
        /// <param name="parent">The parent Image instance</param>
        /// <param name="binary">The binary content (i.e. image)</param>
        /// <param name="originalPath">The filesystem path of the file, including the "culture" part of theename (e.g. "picture.en-US.jpg")</param>
        /// <param name="key">The key of the object (optional)</param>
        /// <returns>A new instance initialized (optional)</returns>
        public static LocalizedImage Create(Image parent, byte[] binary, string originalPath, ObjectKey key = null) {
            // The format is the file extension without its dot: "picture.en-US.jpg" gives "jpg".
            var originalFormat = Path.GetExtension(Path.GetFileName(originalPath)).Substring(1);
            // Builds the instance through the internal constructor, which takes the supplied key.
            var instance = new LocalizedImage(parent, key, originalFormat, binary);

            // If the path has a recognized culture, the Locale is fetched or created on the
            // Image's parent and then assigned through SetLocale. Otherwise the Locale stays null.
            var culture = GetFileCulture(originalPath);
            if (culture != null) {
                instance.Locale = parent.Parent.GetOrCreateLocale(culture);
            }
            return instance;
        }

        /// <summary>
        /// Calculates a filename that can be used to represent this image on the filesystem.
        /// </summary>
        public string Filename {
            get {
                // Strips any extension from the parent Image's name before building the file name.
                string nameWithoutExtension = Path.GetFileNameWithoutExtension(Parent.Name);

                // Without a Locale the name is base plus format, for example "picture.png". With
                // en-US it becomes "picture.en-US.png", which ParseFilename can split back into
                // its parts.
                if (Locale == null) {
                    return nameWithoutExtension + '.' + OriginalFormat;
                } else {
                    return nameWithoutExtension + '.' + Locale.Culture.Name + '.' + OriginalFormat;
                }
            }
        }

        /// <summary>
        /// Changes the image on this <see cref="LocalizedImage"/>
        /// </summary>
        /// <param name="binary">The binary content of the new image</param>
        /// <param name="originalPath">The path of the image file</param>
        public void ChangeImage(byte[] binary, string originalPath) {
            // Sets Binary first, then derives OriginalFormat from the extension of the given path:
            // "new.png" gives "png".
            Binary = binary;

            string filename = Path.GetFileName(originalPath);
            OriginalFormat = Path.GetExtension(filename).Substring(1);
        }
        #endregion
    }
}

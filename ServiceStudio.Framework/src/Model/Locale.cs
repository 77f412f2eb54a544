/*
 * Models one locale of an ESpace: a culture, an optional model folder it is filed under, and an
 * ordered collection of metadata children. User edits go through SetCulture and SetFolder, which
 * take the write lock, hand the field's static getter and setter delegates to
 * Operations.CreateChangeField before overwriting the field, and then raise a property update.
 * Metadata children enter and leave through the IParent<AbstractMetadata> members, which wrap the
 * collection change in OwnerESpace.DoModelChangeAffectingScopeCaches and then send collection
 * notifications. Binary, XML, merge and reference-replacement paths all read or write the same
 * three fields, with merge and reference replacement routed through SetFolder under other reasons
 * so folder validation is skipped. The nested Kind supplies type-level facts such as the tag name,
 * the icon, ESpace as the only allowed parent, and the key-based factories used by the loader and
 * merge.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Internal.Db;
using C5;
using System.Reactive;
using System.Text.RegularExpressions;
using System.Globalization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Serialization;
using ServiceStudio.Hashes;
using ServiceStudio.DragDrop;
using ServiceStudio.CopyPaste;
using ServiceStudio.Properties;
using ServiceStudio.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Interfaces;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Plugins;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.API;
using ServiceStudio.Scope;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Import;
using ServiceStudio.Common;
using P = System.Reactive.Unit;
using SortedList = System.Collections.Generic.List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>;
using ITypeItem = BridaNia.Model.IObject;
using Img = ServiceStudio.Properties.Resources;

namespace ServiceStudio.Model
{
    #region public sealed class Locale : AbstractObject, BridaNia.Model.Data.ILocale, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer
    public sealed partial class Locale : AbstractObject, BridaNia.Model.Data.ILocale, BridaNia.Model.IObject, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IObjectWithModelFolder, ServiceStudio.Model.Interfaces.IReferer, IParent<AbstractMetadata>
    {
        /// <summary>
        /// Backing field for Culture. DisplayName, ShortCodeName, InnerGetMergeId and
        /// OnStartingToDelete all read it, and ShortCodeName and InnerGetMergeId dereference it, so
        /// they throw a NullReferenceException while it is null.
        /// </summary>
        private CultureInfo _culture;
        /// <summary>
        /// Optional folder reference. When it is set through SetFolder, this locale is also
        /// registered as a referer of that folder.
        /// </summary>
        private AbstractModelFolder _folder;
        /// <summary>
        /// Starts as the shared empty sequence. It is swapped for a real, owned sequence when the
        /// first child is added or when loading initializes the collection.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        /// <summary>
        /// These six delegates are built once in the static constructor. They are passed to
        /// Operations.CreateChangeField so the change record can read and write the private field
        /// for this instance.
        /// </summary>
        private static readonly Func<Locale, CultureInfo> _cultureGetter;
        private static readonly Func<Locale, AbstractModelFolder> _folderGetter;
        private static readonly Func<Locale, ISSSequence<AbstractMetadata>> _metadataGetter;
        private static readonly Action<Locale, CultureInfo> _cultureSetter;
        private static readonly Action<Locale, AbstractModelFolder> _folderSetter;
        private static readonly Action<Locale, ISSSequence<AbstractMetadata>> _metadataSetter;
        /// <summary>
        /// Static metadata keys for the two properties and the collection. They are used for change
        /// notifications, ShouldSerialize/ShouldSave checks and merge skip checks.
        /// </summary>
        public static readonly PropertyMetadata CulturePropertyMetadata;
        public static readonly PropertyMetadata FolderPropertyMetadata;
        public static readonly CollectionMetadata MetadataCollectionMetadata;
        /// <summary>
        /// The descriptors' getters and setters go through the public properties, so any write made
        /// through a descriptor reaches SetCulture or SetFolder with SetReason.PropertyChanged.
        /// </summary>
        public static readonly PropertyDescriptor<Locale, CultureInfo> CulturePropertyDescriptor;
        public static readonly ModelObjectPropertyDescriptor<Locale, AbstractModelFolder> FolderPropertyDescriptor;
        /// <summary>
        /// Per-instance cache filled on the first read of Properties.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// These lists are static, so they are shared by every Locale. propertyCollection is built
        /// once, under a lock on typeof(Locale).
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region BridaNia.Model.Data.ILocale

        /// <summary>
        /// Passes a delegate rather than the current sequence object, because the _metadata field
        /// is replaced when the placeholder gives way to a real sequence.
        /// </summary>
        ISequence<IMetadata> BridaNia.Model.Data.ILocale.Metadata { get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata>(() => Metadata, (c => c)); } }

        /// <summary>
        /// Creates the child through the model factory with this locale as the parent and null as
        /// the second argument, then casts the result to T.
        /// </summary>
        T BridaNia.Model.Data.ILocale.CreateMetadata<T>(string name, string managedBy)
        {
            return (T)ModelFactory.Create<T>(this, null, name, managedBy);
        }

        /// <summary>
        /// Converts the stored CultureInfo into the BridaNia Culture enumeration for the data
        /// interface.
        /// </summary>
        BridaNia.Model.Enumerations.Culture BridaNia.Model.Data.ILocale.Culture { get { return BridaNia.Model.Enumerations.CultureExtensions.ToCulture(Culture); } }

        #endregion

        #region Public Members

        public sealed override AbstractObjectKind AbstractObjectKind { get { return Kind.Instance; } }

        #endregion

        #region Private Members

        /// <summary>
        /// The guard uses reference inequality, because CultureInfo does not overload ==. Two
        /// distinct CultureInfo objects for the same culture therefore still cause a write and an
        /// update event.
        /// </summary>
        private void SetCulture(CultureInfo value, SetReason reason)
        {
            if (this._culture != value)
            {
                EnterWriteLock();
                try
                {
                    // The change is recorded before the field is overwritten so that the old value
                    // is what gets captured.
                    Operations.CreateChangeField<Locale, CultureInfo>(this, _cultureGetter, _cultureSetter, CulturePropertyDescriptor.PropertyCSharpType);
                    this._culture = value;
                    this.OnPropertyUpdate(CulturePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Unlike SetCulture, this also keeps the folders' referer lists in step. The new folder
        /// gains this locale as a referer and the old folder loses it.
        /// </summary>
        private void SetFolder(AbstractModelFolder value, SetReason reason)
        {
            if (this._folder != value)
            {
                EnterWriteLock();
                try
                {
                    // Validation runs only for user edits. Merge and reference replacement pass
                    // other reasons and skip it, and the validator may substitute a different
                    // folder through the ref parameter.
                    if (reason == SetReason.PropertyChanged)
                        ValidateFolderChange(ref value);
                    // The old folder must be captured before the field is overwritten so it can be
                    // detached afterwards.
                    var oldFolder = this._folder;
                    Operations.CreateChangeField<Locale, AbstractModelFolder>(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                    this._folder = value;
                    // Either side may be null: a null new folder means the locale is unfiled, and
                    // a null old folder means there is nothing to detach.
                    if (this._folder != null)
                        this._folder.AddReferer(this);
                    if (oldFolder != null)
                        oldFolder.RemoveReferer(this);
                    this.OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Public setters always pass PropertyChanged, so user edits get folder validation and
        /// change tracking.
        /// </summary>
        public CultureInfo Culture { get { return this._culture; } set { SetCulture(value, SetReason.PropertyChanged); } }

        public AbstractModelFolder Folder { get { return this._folder; } set { SetFolder(value, SetReason.PropertyChanged); } }

        public override bool SupportsFind
        {
            get { return false; }
        }

        /// <summary>
        /// Depends on Culture, so the display name changes whenever the culture changes.
        /// </summary>
        public sealed override string DisplayName { get { return Culture.GetLongName(); } }

        /// <summary>
        /// The cast assumes the parent is an ESpace, which Kind.IsAllowedInKind enforces. Any other
        /// parent type would throw InvalidCastException here.
        /// </summary>
        public ESpace Parent { get { return (ESpace)GetParent(); } }

        /// <summary>
        /// Double dispatch: the action receives this locale typed as Locale, along with its ESpace
        /// parent.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action) { action.Execute<Locale>(Parent, this); }

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }

        /* -----------------------------------------------
         * Visitor support
         * ----------------------------------------------- */
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion

        #region BridaNia.Model.IObjectSignature

        /// <summary>
        /// Built lazily: the base descriptors followed by Culture and Folder, materialized to an
        /// array so later reads reuse it.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties { get { return this.properties ??= base.Properties.Concat(CulturePropertyDescriptor, FolderPropertyDescriptor).ToArray(); } }

        /// <summary>
        /// Own property names are checked first; every other name falls back to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == CulturePropertyDescriptor.Name)
                return CulturePropertyDescriptor;
            if (name == FolderPropertyDescriptor.Name)
                return FolderPropertyDescriptor;

            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Only IIntermediateObject maps to the metadata collection. Any other type yields
            // nothing and only runs the check. Because this is an iterator, the check runs only
            // when the result is enumerated.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            // Same mapping as the non-direct variant, since metadata children are this locale's
            // only child collection.
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        #endregion

        #region Public Members

        /// <summary>
        /// The private setter records a change before swapping in a new sequence. Assigning the
        /// same sequence object records nothing.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return this._metadata; }
            private set
            {
                if (value != this._metadata)
                {
                    Operations.CreateChangeField<Locale, ISSSequence<AbstractMetadata>>(this, _metadataGetter, _metadataSetter);
                    this._metadata = value;
                }
            }
        }

        /* -----------------------------------------------
         * Model Merge 
         * ----------------------------------------------- */

        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();

            // Reorders the local metadata to match the foreign locale's order. ChildMoved is
            // raised only when MergeOrderWith reports that something moved, and nothing happens
            // when the collection is skipped by the match.
            var locale = (Locale)Match.ForeignObject;
            if (!Match.SkipProperty(CollectionIndex.Metadata) && this.Metadata != null && this.Metadata.MergeOrderWith(locale.Metadata))
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
        }

        /// <summary>
        /// Metadata is the only child collection this type adds.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections { get { yield return MetadataCollectionMetadata; } }

        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Metadata:
                    // A child is accepted only if it is a metadata kind and that kind also allows
                    // a Locale as its parent.
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// Returns the raw field, which may still be the empty placeholder.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects = false)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Metadata: return this._metadata;
                default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// Expects the field to still be the read-only placeholder. When the feature flag is on, it
        /// may instead hold system objects. Existing system-structure items are carried over to the
        /// front of the new sequence, which is sized to hold them too; for example, a load capacity
        /// of 5 with 2 system items gives a sequence of capacity 7 that starts with those 2.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.Metadata:
                    if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        DebugExtensions.MustBeTrue(this._metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));
                    else
                        DebugExtensions.MustBeTrue(this._metadata.IsReadOnly);

                    if (this._metadata.IsEmpty())
                    {
                        this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Asserts that every item already present came from the system structure,
                        // since only those may exist before loading.
                        DebugExtensions.MustBeTrue(this._metadata.All(x => x.FromSystemStructure));
                        var oldSystemMetadata = this._metadata;
                        this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + oldSystemMetadata.Count);
                        this._metadata.AddAll(oldSystemMetadata);
                    }
                    break;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                // Reads through the property, which returns the same field as
                // TryGetChildCollection.
                case CollectionIndex.Metadata: return Metadata.IsEmpty();
                default: return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// Metadata.Initialize with this owner replaces the placeholder sequence, and the
        /// assignment goes through the private setter so the swap is recorded. OnAfterChildAdded
        /// runs before the collection notification; RemoveChild does these in the opposite order.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(
                isLazyLoading,
                () =>
                {
                    this.Metadata = Metadata.Initialize(this, Locale.MetadataCollectionMetadata);
                    // AndCheckResult asserts that Add reported success.
                    DebugExtensions.AndCheckResult(Metadata.Add(child));
                }
            );

            OnAfterChildAdded(child);

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // The index is taken before removal because OnAfterChildRemoved needs the child's
            // former position. AndCheckResult asserts on the value IndexOf returns.
            int indexInParent = DebugExtensions.AndCheckResult(Metadata.IndexOf(child));

            // false is passed because removal is never part of lazy loading, unlike AddChild,
            // which forwards its flag.
            OwnerESpace.DoModelChangeAffectingScopeCaches(
                false,
                () => Metadata.RemoveAt(indexInParent)
            );

            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);

            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // A child change is reported as an update of the whole metadata collection, forwarding
            // the original change source and the tracking flag.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);

            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every metadata child lives in the same collection, so the child argument is not needed
        /// to choose one.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return this.Metadata;
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Any metadata kind maps to the single metadata collection; other kinds defer to the
            // base.
            if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion

        #region Construction

        /// <summary>
        /// Runs once per type. It creates the field accessors, the metadata keys and the
        /// descriptors. The descriptor lambdas return the metadata keys, which are assigned earlier
        /// in this constructor.
        /// </summary>
        static Locale()
        {
            _cultureGetter = obj => obj._culture;
            _cultureSetter = (obj, val) => obj._culture = val;
            _folderGetter = obj => obj._folder;
            _folderSetter = (obj, val) => obj._folder = val;
            CulturePropertyMetadata = new PropertyMetadata("Culture", "Culture", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);
            _metadataGetter = obj => obj._metadata;
            _metadataSetter = (obj, val) => obj._metadata = val;
            MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);
            CulturePropertyDescriptor = new PropertyDescriptor<Locale, CultureInfo>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Culture, "Culture", "Culture", null, null, false, false, false, false, false, false, false, obj => null, null),
                o => CulturePropertyMetadata,
                obj => obj.Culture,
                (obj, val) => obj.Culture = val);
            FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<Locale, AbstractModelFolder>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ModelFolder, "Folder", "Folder", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => FolderPropertyMetadata,
                obj => obj.Folder,
                (obj, val) => obj.Folder = val);
        }

        /// <summary>
        /// Routes through the IParent&lt;Locale&gt; constructor; the cast relies on ESpace
        /// implementing that interface.
        /// </summary>
        public Locale(ESpace parent)
            : this((IParent<Locale>)parent)
        {
        }

        /// <summary>
        /// Used for new objects. It sets the placeholder collection and runs OnAfterInit while
        /// holding the write lock.
        /// </summary>
        public Locale(IParent<Locale> parent) : base(parent.AsAbstractObject)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            EnterWriteLock();
            try
            {
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used only by Kind for loading and merge. It takes no lock and does not call OnAfterInit;
        /// the fields are filled later by the loader or the merge.
        /// </summary>
        private Locale(ObjectKey key)
            : base(key)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Reads culture, folder and then metadata, the same order in which Serialize writes them.
        /// The fields are written directly, so no change is recorded and no referer is added.
        /// </summary>
        public Locale(IUndoDeserializer reader)
            : base(reader)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            ((IBinaryDeserializer)reader).Read(out _culture);
            ((IBinaryDeserializer)reader).Read<AbstractModelFolder>(out _folder);
            ((IBinaryDeserializer)reader).Read<ISSSequence<AbstractMetadata>>(out _metadata);
            // A missing collection in the stream is normalized to the empty placeholder so later
            // code never sees null.
            if (_metadata == null)
                _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        #endregion

        #region Serialization

        /// <summary>
        /// Each field is written only when the writer asks for it, in the order the undo
        /// constructor reads them.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(CulturePropertyMetadata))
                writer.Write(_culture);
            if (writer.ShouldSerialize(FolderPropertyMetadata))
                writer.Write((ISSSerializable)_folder);
            if (writer.ShouldSerialize(MetadataCollectionMetadata))
                writer.Write<AbstractMetadata>(this.Metadata);
        }

        /// <summary>
        /// Writes the fields directly instead of through SetCulture or SetFolder, so no change is
        /// recorded and the AddReferer step of SetFolder does not run here.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _culture = loader.GetCultureInfo(CulturePropertyMetadata);
            _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // The folder is saved as a reference rather than inline, matching LoadReference on the
            // read side.
            if (saver.ShouldSave((AbstractObject)this, (BridaNia.MetaModel.IPropertyMetadata)CulturePropertyMetadata))
                saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)CulturePropertyMetadata, _culture);
            if (saver.ShouldSave((AbstractObject)this, (BridaNia.MetaModel.IPropertyMetadata)FolderPropertyMetadata))
                saver.SaveReference(this, FolderPropertyMetadata, null, _folder);
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            // Children are loaded by collection index, which reaches
            // InitializeCollectionDuringLoad and AddChild through the base class.
            if (loader.ShouldLoad(MetadataCollectionMetadata))
                loader.LoadChildren((AbstractObject)this, CollectionIndex.Metadata);
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave((AbstractObject)this, MetadataCollectionMetadata))
                saver.SaveChildren<AbstractMetadata>((AbstractObject)this, MetadataCollectionMetadata, this.Metadata, this.Metadata.Count);
        }

        #endregion

        #region References

        /// <summary>
        /// Only a replacement of the current folder matters here. A newObject that is not a model
        /// folder becomes null through the as cast, leaving the locale unfiled. SetFolder is called
        /// with ReferenceReplaced, so validation is skipped but referer lists are still updated.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            if (_folder != null && previousObject == _folder)
            {
                var newFolder = newObject as AbstractModelFolder;
                SetFolder(newFolder, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Asserts that change tracking is off, because the field is cleared directly, without a
        /// change record, a lock or referer bookkeeping.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);
            if (_folder != null && previousObject == _folder)
                _folder = null;
        }

        /// <summary>
        /// Adds the folder, when there is one, to the base's referenced objects.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (var referedObject in base.ReferedObjects)
                    yield return referedObject;
                if (_folder != null)
                    yield return _folder;
            }
        }

        #endregion

        #region Merge

        /// <summary>
        /// After a merge, an update event is raised only for properties the merge actually set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(CulturePropertyMetadata))
                OnPropertyUpdate(CulturePropertyMetadata);
            if (wasSet(FolderPropertyMetadata))
                OnPropertyUpdate(FolderPropertyMetadata);
        }

        /// <summary>
        /// Culture is copied from the foreign locale unless skipped. The foreign folder is mapped
        /// to its local match, and a local match that is a zombie becomes null, so the locale is
        /// unfiled rather than left pointing at a dead folder. Skipping the folder returns early
        /// and only records the skip.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var locale = (Locale)Match.ForeignObject;
            if (Match.SkipProperty(CulturePropertyMetadata))
                skippedProperties.Add(CulturePropertyMetadata);
            else
                SetCulture(locale.Culture, SetReason.Merge);

            if (Match.SkipProperty(FolderPropertyMetadata))
            {
                skippedProperties.Add(FolderPropertyMetadata);
                return;
            }
            var foreignFolder = locale.Folder;
            var localFolder = foreignFolder == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(foreignFolder);
            if (localFolder != null && localFolder.IsZombie)
                localFolder = null;
            // SetReason.Merge bypasses folder validation while still updating referers and change
            // tracking.
            SetFolder(localFolder, SetReason.Merge);
        }

        #endregion

        #region Scope

        /// <summary>
        /// Scope entries and the scope cache for this object use the private nested classes below.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new LocaleScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new LocaleScopeCache(this);
        }

        #endregion

        #region Misc

        /// <summary>
        /// After an import or merge, the folder value is coerced by its descriptor, since those
        /// paths set the folder without validation.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
        }

        BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata { get { return FolderPropertyMetadata; } }

        /// <summary>
        /// In custom views the locale appears under its folder, or at the top when Folder is null.
        /// </summary>
        public override AbstractObject CustomViewParent { get { return Folder; } }

        /// <summary>
        /// Prefixes the folder's name with a backslash; for example, a folder named Locales gives
        /// "Locales\" followed by the base name.
        /// </summary>
        public override string GetDisplayNameUsedInReference(AbstractObject referer)
        {
            if (Folder != null)
                return Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
            return base.GetDisplayNameUsedInReference(referer);
        }

        /// <summary>
        /// Built lazily without a lock. PropertyCollection reads it inside its lock, and other
        /// callers share the same static list.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        CulturePropertyDescriptor,
                        FolderPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, "Metadata")
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Under the type lock, inheritedProperties is created empty if absent and copied first,
        /// then the specific descriptors are appended and the order is customized. The result is
        /// cached for every instance.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(Locale))
                {
                    if (inheritedProperties == null)
                        inheritedProperties = new List<IPropertyDescriptor>();
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            // The condition reduces to any metadata child whose kind's feature is not
            // ElementsMetadata; a null feature also counts. One such child is enough to report the
            // usage once.
            if (this.Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }

        protected override MergeId InnerGetMergeId()
        {
            // Merge matching is keyed on the culture name, such as "en-US".
            // CanFallbackToMatchByKey below forbids matching by object key instead.
            return new MergeId(this, Culture.Name);
        }

        protected override void OnStartingToDelete()
        {
            base.OnStartingToDelete();
            // Before this locale is deleted, translations for its culture are removed from every
            // object in the owning ESpace.
            OwnerESpace.DoForSelfAndAllChildren(obj => obj.DeleteTranslations(Culture));
        }

        internal override void AddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            // The new runtime usage is reported before the base reports its usages.
            if (OwnerESpace.IsNewRuntime)
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.MultilingualClientSide, null);
            base.AddModelFeaturesUsages(addUsage);
        }

        internal override bool CanFallbackToMatchByKey { get { return false; } }

        /// <summary>
        /// Culture name used as a short code, for example "fr-FR".
        /// </summary>
        public string ShortCodeName { get { return Culture.Name; } }

        #endregion

        #region Public Sealed Class

        public sealed partial class Kind : AbstractObjectKind<Kind>
        {
            /// <summary>
            /// The icon is loaded once for the type in the static constructor.
            /// </summary>
            private static readonly Icon _icon;
            static Kind()
            {
                _icon = ModelExtensions.ToIcon("ServiceStudio.Framework/Images/Locale.ico");
            }

            #region AbstractObjectKind

            public override string TagName { get { return @"Locale"; } }
            public override string DisplayName { get { return @"Locale"; } }

            public override Icon Icon { get { return _icon; } }

            /// <summary>
            /// Loader and merge both use the private key constructor, leaving the fields for the
            /// caller to populate.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new Locale(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new Locale(key);
            }

            protected override string ESpaceTreeFolder { get { return "Multilingual Locales"; } }
            public override string ESpaceTreeTab { get { return "Data"; } }

            public override string GetESpaceTreeTabForObject(AbstractObject obj)
            {
                return ESpaceTreeTab;
            }

            /// <summary>
            /// Allowed only directly under an ESpace, and only when the base rules also allow it.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                return BaseIsAllowedInKind(parentKind) && parentKind == ESpace.Kind.Instance;
            }

            protected override bool DisallowImportFromIfRoot { get { return true; } }

            public override bool IsShownInESpaceTree { get { return true; } }

            public override bool StoresTextResources { get { return false; } }

            #endregion

            #region IDocNode

            public override string DocName { get { return @"Locale"; } }
            public override bool DocSummary { get { return true; } }

            #endregion

            public override SoftwareUnitClass SoftwareUnitClass { get { return SoftwareUnitClass.MultilingualLocale; } }

            /// <summary>
            /// Exposes the same descriptor and metadata pairs that the instance uses for Culture
            /// and Folder.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(CulturePropertyDescriptor, CulturePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                }
            }
            /// <summary>
            /// Locales declare no runtime properties.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties { get { return Enumerable.Empty<Triplet<string, bool, string>>(); } }

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return MetadataCollectionMetadata;
                }
            }
        }
        #endregion
    }

    public sealed partial class Locale
    {
        /* =================================================================================
         * SCOPE CACHES
         * ================================================================================= */
        private class LocaleScopeEntry
            : AbstractObjectScopeEntry
        {
            /// <summary>
            /// Scope entry for a locale. It adds only a typed view of the owner to the base entry.
            /// </summary>
            private Locale Owner
            {
                get { return (Locale)base.OwnerObject; }
            }

            public LocaleScopeEntry(ScopeEntry parent, AbstractObject context, Locale owner)
                : base(parent, context, owner)
            {
            }
        }

        /// <summary>
        /// Scope cache for a locale. AddEntries contributes nothing beyond the base entries.
        /// </summary>
        private class LocaleScopeCache : AbstractObjectScopeCache
        {
            private Locale Owner
            {
                get { return (Locale)base.owner; }
            }

            public LocaleScopeCache(Locale owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        // class Locale
    }
    #endregion
}

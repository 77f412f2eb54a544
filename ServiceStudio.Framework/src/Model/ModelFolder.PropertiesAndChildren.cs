/*
 * Stores a model folder's audit fields (creator, last modifier and date, last merger and date) and
 * its child Metadata sequence, and connects them to the shared object model. Each public setter
 * goes through a private Set method. That method normalizes strings, records the previous value
 * with Operations.CreateChangeField under the write lock, and raises OnPropertyUpdate. The same
 * fields are exposed again through two explicit interface views and described by static
 * descriptors for the properties window. They are written and read by binary, undo and XML
 * serialization, and copied from the matched foreign folder during merge. The Metadata sequence
 * starts as a shared empty sequence and is replaced by a real one on load or on the first
 * AddChild.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Model.PropertyDescriptors;
using System.Linq;
using System.Text;
using BridaNia.Model.Implementation;
using BridaNia.Model.Enumerations;
using ServiceStudio.Model.Interfaces;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Exceptions;
using BridaNia.Model;
using System.Diagnostics;
using ServiceStudio.Common.FeatureManagement;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using ServiceStudio.Commands;
using BridaNia.ObjectKeys;
using C5;
using ServiceStudio.Serialization;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.Scope;
using ServiceStudio.CopyPaste;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Represents a folder used for tree visualization (whatever its type).
    /// </summary>
    public sealed partial class ModelFolder : AbstractModelFolder, IFolder, IPassiveTopLevelReferenceableElement, IParent<AbstractMetadata>, IFolderSignature, BridaNia.Model.IFolder
    {
        /// <summary>
        /// Per-instance cache for Properties, null until first read; once filled it holds the base
        /// descriptors followed by this type's five audit descriptors.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static list shared by every ModelFolder, built on the first read of
        /// SpecificPropertyCollection and never rebuilt.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Static list of the inherited Name and Description descriptors, filled under the type
        /// lock in PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Static combined list for the properties window, built once under the type lock; later
        /// reads return the same list instance.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        #region Properties

        /// <summary>
        /// Static accessor pairs passed to Operations.CreateChangeField. These lambdas read and
        /// write the backing field directly, so whatever invokes them skips normalization, locking
        /// and OnPropertyUpdate.
        /// </summary>
        private static readonly Func<ModelFolder, string> _createdByGetter = obj => obj._createdBy;
        private static readonly Action<ModelFolder, string> _createdBySetter = (obj, val) => obj._createdBy = val;
        private static readonly Func<ModelFolder, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        private static readonly Action<ModelFolder, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
        private static readonly Func<ModelFolder, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        private static readonly Action<ModelFolder, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
        private static readonly Func<ModelFolder, string> _lastMergedByGetter = obj => obj._lastMergedBy;
        private static readonly Action<ModelFolder, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
        private static readonly Func<ModelFolder, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        private static readonly Action<ModelFolder, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

        /// <summary>
        /// Property metadata objects identify each audit field to serializers (ShouldSerialize,
        /// ShouldSave, GetString/GetDateTime), to merge (SkipProperty, wasSet) and to
        /// OnPropertyUpdate. The descriptors below return them through their metadata selector.
        /// </summary>
        public static readonly PropertyMetadata CreatedByPropertyMetadata =
            new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata =
            new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata =
            new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastMergedByPropertyMetadata =
            new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata =
            new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        /// <summary>
        /// Accessor pair used only by the private Metadata setter when a different sequence
        /// instance replaces the current one.
        /// </summary>
        private static readonly Func<ModelFolder, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<ModelFolder, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;

        /// <summary>
        /// Describes the Metadata child collection, keyed by CollectionIndex.Metadata with
        /// AbstractMetadataKind as element kind. It is the key for collection update events, binary
        /// and XML serialization, and child-kind lookups.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata =
            new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false,
                                   typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        /// <summary>
        /// Descriptors bind a PropertyType, internal name and display label to lambdas that go
        /// through the public properties. Edits made through a descriptor therefore take the
        /// normalizing, change-recording path. The default-value lambda yields null for the string
        /// properties.
        /// </summary>
        public static readonly StringPropertyDescriptor<ModelFolder> CreatedByPropertyDescriptor =
            new StringPropertyDescriptor<ModelFolder>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", null, null,
                                           false, false, false, false, false, true, false, obj => null, null),
                o => CreatedByPropertyMetadata, obj => obj.CreatedBy, (obj, val) => obj.CreatedBy = val, false);

        public static readonly StringPropertyDescriptor<ModelFolder> LastModifiedByPropertyDescriptor =
            new StringPropertyDescriptor<ModelFolder>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null,
                                           false, false, false, false, false, true, false, obj => null, null),
                o => LastModifiedByPropertyMetadata, obj => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val, false);

        /// <summary>
        /// Date descriptors use default(DateTime) as their default value and do not take the
        /// trailing bool argument the string descriptors pass.
        /// </summary>
        public static readonly DateTimePropertyDescriptor<ModelFolder> LastModifiedDatePropertyDescriptor =
            new DateTimePropertyDescriptor<ModelFolder>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null,
                                           false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastModifiedDatePropertyMetadata, obj => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);

        public static readonly StringPropertyDescriptor<ModelFolder> LastMergedByPropertyDescriptor =
            new StringPropertyDescriptor<ModelFolder>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null,
                                           false, false, false, false, false, true, false, obj => null, null),
                o => LastMergedByPropertyMetadata, obj => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val, false);

        public static readonly DateTimePropertyDescriptor<ModelFolder> LastMergedDatePropertyDescriptor =
            new DateTimePropertyDescriptor<ModelFolder>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null,
                                           false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastMergedDatePropertyMetadata, obj => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);

        /// <summary>
        /// Public setters always pass SetReason.PropertyChanged; merge calls the private Set
        /// methods directly with SetReason.Merge.
        /// </summary>
        private string _createdBy;
        public string CreatedBy
        {
            get { return _createdBy; }
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }

        private string _lastModifiedBy;
        public string LastModifiedBy
        {
            get { return _lastModifiedBy; }
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
        }

        private DateTime _lastModifiedDate;
        public DateTime LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
        }

        private string _lastMergedBy;
        public string LastMergedBy
        {
            get { return _lastMergedBy; }
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
        }

        private DateTime _lastMergedDate;
        public DateTime LastMergedDate
        {
            get { return _lastMergedDate; }
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Starts as a shared empty sequence rather than null, so readers of Metadata get an
        /// enumerable sequence before any child exists.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            private set
            {
                // Compared by reference: only a different sequence instance is recorded via
                // CreateChangeField and stored. No lock or event is raised here; callers such as
                // AddChild raise the collection update themselves.
                if (_metadata != value)
                {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// The value passes through FixEmptyStringAndRemoveNewLines before the comparison, so both
        /// the equality check and the stored value use its output. An assignment whose output
        /// equals the current field does nothing: no lock, no change record, no event.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_createdBy != value)
            {
                // The write lock covers recording, storing and notifying; the finally block
                // releases it even if CreateChangeField or a property update handler throws.
                EnterWriteLock();
                try
                {
                    // The change record is created before the field is overwritten so that it can
                    // still read the previous value through the getter lambda.
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter,
                                                 CreatedByPropertyDescriptor.PropertyCSharpType);

                    _createdBy = value;
                    // OnPropertyUpdate runs while the write lock is still held, after the new
                    // value is in place, so handlers read the updated value.
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Same normalize, compare, lock, record, store, notify sequence as SetCreatedBy, applied
        /// to the last-modifier field.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter,
                                                 LastModifiedByPropertyDescriptor.PropertyCSharpType);

                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// DateTime values skip string normalization; the != check compares ticks only, so two
        /// values differing only in DateTimeKind count as equal and the assignment is dropped.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter,
                                                 LastModifiedDatePropertyDescriptor.PropertyCSharpType);

                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Same pattern as SetCreatedBy, applied to the last-merger field.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter,
                                                 LastMergedByPropertyDescriptor.PropertyCSharpType);

                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Same pattern as SetLastModifiedDate, applied to the last-merged date, including the
        /// ticks-only comparison.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter,
                                                 LastMergedDatePropertyDescriptor.PropertyCSharpType);

                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        #region IFolder

        /// <summary>
        /// Explicit IFolder members forward to the public properties, so writes through the
        /// interface still get normalization, change records and events; Description comes from the
        /// base class.
        /// </summary>
        string BridaNia.Model.IFolder.CreatedBy
        {
            get { return CreatedBy; }
            set { CreatedBy = value; }
        }
        string BridaNia.Model.IFolder.Description
        {
            get { return Description; }
            set { Description = value; }
        }
        string BridaNia.Model.IFolder.LastMergedBy
        {
            get { return LastMergedBy; }
            set { LastMergedBy = value; }
        }
        DateTime BridaNia.Model.IFolder.LastMergedDate
        {
            get { return LastMergedDate; }
            set { LastMergedDate = value; }
        }
        string BridaNia.Model.IFolder.LastModifiedBy
        {
            get { return LastModifiedBy; }
            set { LastModifiedBy = value; }
        }
        DateTime BridaNia.Model.IFolder.LastModifiedDate
        {
            get { return LastModifiedDate; }
            set { LastModifiedDate = value; }
        }
        ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFolder.Metadata
        {
            // Each read creates a new wrapper whose lambda re-reads Metadata, so it follows a
            // later replacement of the sequence; the identity projection presents each
            // AbstractMetadata as IMetadata.
            get { return new global::ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
        }
        T BridaNia.Model.IFolder.CreateMetadata<T>(string name, string managedBy)
        {
            // Delegates creation to ModelFactory.Create with this folder as the parent and null as
            // the second argument; the caller's type argument decides the metadata kind.
            return API.ModelFactory.Create<T>(this, null, name, managedBy);
        }

        #endregion IFolder

        #region IFolderSignature

        /// <summary>
        /// Read-only signature view over the same audit fields; unlike IFolder it has no setters.
        /// </summary>
        string IFolderSignature.CreatedBy
        {
            get { return CreatedBy; }
        }
        string IFolderSignature.LastMergedBy
        {
            get { return LastMergedBy; }
        }
        DateTime IFolderSignature.LastMergedDate
        {
            get { return LastMergedDate; }
        }
        string IFolderSignature.LastModifiedBy
        {
            get { return LastModifiedBy; }
        }
        DateTime IFolderSignature.LastModifiedDate
        {
            get { return LastModifiedDate; }
        }
        IEnumerable<BridaNia.Model.ITextResource> IFolderSignature.TextResources
        {
            // Falls back to an empty sequence when TextResources or its Resources is null, so
            // callers can enumerate without null checks.
            get { return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
        }
        void IFolderSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            // Converts the Culture to a CultureInfo before delegating to the shared translation
            // method.
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }
        void IFolderSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }
        IEnumerable<BridaNia.Model.IObject> BridaNia.Model.IFolder.Entries
        {
            // Cast is lazy: an entry that does not implement IObject throws InvalidCastException
            // only when the enumeration reaches it.
            get { return Entries.Cast<BridaNia.Model.IObject>(); }
        }

        #endregion IFolderSignature

        /// <summary>
        /// Casts the generic parent to ESpace; a non-ESpace parent throws InvalidCastException.
        /// Kind.IsAllowedInKind admits only ESpace parents.
        /// </summary>
        public ESpace Parent => (ESpace)GetParent();

        /// <summary>
        /// Exposes the same ESpace parent through the IFolder view as an AbstractObject.
        /// </summary>
        AbstractObject IFolder.Parent => Parent;
        /// <summary>
        /// The collections a model folder offers are the ones it offers as an import target, so a
        /// drop into it is checked the same way (see ModelExtensions.AcceptsKind).
        /// </summary>
        IEnumerable<CollectionMetadata> IFolder.Collections => ((ServiceStudio.Import.IImportTarget)this).Collections;

        #endregion Properties

        /// <summary>
        /// Creates the ModelFolder.
        /// </summary>
        /// <param name="parent">parent where to add the new created folder.</param>
        /// <param name="name">The folder name.</param>
        /// <param name="eSpaceTreeFolder">Defines the role of the folder</param>
        public ModelFolder(ESpace parent, string name, BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder eSpaceTreeFolder)
            : this((IParent<ModelFolder>)parent, name, eSpaceTreeFolder)
        {

        }

        /// <summary>
        /// Every instance reports the single shared Kind instance defined in ModelFolder.Kind.
        /// </summary>
        public override AbstractModelFolderKind AbstractModelFolderKind
        {
            get { return ModelFolder.Kind.Instance; }
        }

        /// <summary>
        /// After the base constructor attaches the folder to its parent, Metadata is reset to the
        /// empty sequence and OnAfterInit runs under the write lock, released in finally.
        /// </summary>
        public ModelFolder(IParent<ModelFolder> parent, string name, BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder eSpaceTreeFolder)
            : base(parent.AsAbstractObject, name, eSpaceTreeFolder)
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
        /// Used by Kind for loading and merge. Audit fields stay at their defaults (null strings,
        /// default DateTime) until LoadPropertyAttributes or merge fills them.
        /// </summary>
        private ModelFolder(ObjectKey key) : base(key) { _metadata = Collections.EmptySequence<AbstractMetadata>(); }

        /// <summary>
        /// Same initialization as the public constructor but with a caller-supplied ObjectKey.
        /// </summary>
        [ModelAPIConstructor]
        internal ModelFolder(IParent<ModelFolder> parent, ObjectKey key, string name, BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder eSpaceTreeFolder)
            : base(parent.AsAbstractObject, key, name, eSpaceTreeFolder)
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
        /// Reads the five fields and then the Metadata sequence in the same order Serialize writes
        /// them, so the two methods must change together. A null sequence from the reader is
        /// replaced by the empty sequence.
        /// </summary>
        public ModelFolder(Undo.IUndoDeserializer reader)
            : base(reader)
        {
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _metadata);
            if (_metadata == null) _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        #region Visitors

        /// <summary>
        /// Hands the action the ESpace parent and this folder; the Parent cast applies here too.
        /// </summary>
        public override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }

        [DebuggerNonUserCode]
        public override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion Visitors

        #region Property descriptors

        /// <summary>
        /// The ToArray result is cached per instance, so base.Properties is enumerated only on the
        /// first read and later reads reuse that array.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptor[]
                                                        {
                                                            CreatedByPropertyDescriptor,
                                                            LastModifiedByPropertyDescriptor,
                                                            LastModifiedDatePropertyDescriptor,
                                                            LastMergedByPropertyDescriptor,
                                                            LastMergedDatePropertyDescriptor
                                                        }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Checks this type's five descriptor names first and falls back to the base lookup; a name
        /// matching none of them returns whatever the base returns.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == CreatedByPropertyDescriptor.Name)
                return CreatedByPropertyDescriptor;
            if (name == LastModifiedByPropertyDescriptor.Name)
                return LastModifiedByPropertyDescriptor;
            if (name == LastModifiedDatePropertyDescriptor.Name)
                return LastModifiedDatePropertyDescriptor;
            if (name == LastMergedByPropertyDescriptor.Name)
                return LastMergedByPropertyDescriptor;
            if (name == LastMergedDatePropertyDescriptor.Name)
                return LastMergedDatePropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        #endregion Property descriptors

        #region Children

        /// <summary>
        /// Iterator method: for IIntermediateObject it yields only the Metadata collection. For any
        /// other type it yields nothing and runs CheckIfTypeIsInTypesForESpaceElementSelector,
        /// which happens only when the result is enumerated.
        /// </summary>
        [DebuggerNonUserCode]
        public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Same behavior as GetCollectionsThatMayHaveChildrenOfType, including the deferred type
        /// check.
        /// </summary>
        [DebuggerNonUserCode]
        public override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield break;
            }
            CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Runs the base ordering first, then reorders Metadata to follow the matched foreign
        /// folder. It raises a ChildMoved update only when merge is not skipped for Metadata and
        /// MergeOrderWith reports a change. The cast assumes the match is a ModelFolder.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            ModelFolder match = (ModelFolder)Match.ForeignObject;

            if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(match.Metadata))
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
        }

        /// <summary>
        /// Yields TextResources before Metadata; consumers that walk children see them in that
        /// order.
        /// </summary>
        public override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// For Metadata, a child kind is accepted only if it is an AbstractMetadataKind and
        /// IsAllowedIn(this) returns true; other collection indexes are decided by the base.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            if (collectionIndex == CollectionIndex.Metadata)
                return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Returns the Metadata field as it stands, even the shared empty sequence;
        /// skipUnloadedObjects is passed only to the base for other collections.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == CollectionIndex.Metadata)
                return _metadata;
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Before loading, asserts that the Metadata sequence is still read-only, or, when the
        /// feature flag is on, that the collection may hold system objects. An empty sequence is
        /// replaced by a writable one of the given capacity. Otherwise every existing item must
        /// come from the system structure and is copied first into a larger sequence. Example: 2
        /// system items and capacity 5 give capacity 7, with the loaded items appended after the 2.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            if (collectionIndex == CollectionIndex.Metadata)
            {
                if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                else
                    DebugExtensions.MustBeTrue(_metadata.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));

                if (Collections.IsEmpty<AbstractMetadata>(_metadata))
                {
                    _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    return;
                }

                DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                ISSSequence<AbstractMetadata> systemMetadata = _metadata;
                _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + systemMetadata.Count);
                ((IExtensible<AbstractMetadata>)_metadata).AddAll(systemMetadata);
                return;
            }
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        /// <summary>
        /// For Metadata, the emptiness check goes through Collections.IsEmpty, which also covers
        /// the shared empty sequence.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == CollectionIndex.Metadata)
                return Collections.IsEmpty<AbstractMetadata>(Metadata);
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// The change runs inside DoModelChangeAffectingScopeCaches. Collections.Initialize swaps
        /// the shared empty sequence for a real one on the first add, through the private setter so
        /// the swap is recorded. AndCheckResult checks the result of C5 Add. The child-added hook
        /// and the ChildCreated event run afterwards, outside the wrapper.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata, null);
                DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)Metadata).Add(child));
            });
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// The index is taken before removal because OnAfterChildRemoved needs the child's former
        /// position. The ChildDeleted event fires before that hook, the reverse of the order in
        /// AddChild.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<AbstractMetadata>)Metadata).IndexOf(child));
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                ((C5.IList<AbstractMetadata>)Metadata).RemoveAt(indexInParent);
            });
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards a child's own change as a ChildUpdated event on Metadata, passing the original
        /// change metadata and owner through, then runs the child-updated hook.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every AbstractMetadata child belongs to the Metadata collection, whatever the child.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        /// <summary>
        /// Returns the current sequence, which may still be the shared empty one if no child was
        /// added.
        /// </summary>
        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }

        /// <summary>
        /// Routes any AbstractMetadataKind to Metadata; other kinds are resolved by the base.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind is AbstractMetadataKind)
                return MetadataCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion Children

        /// <summary>
        /// Writes after the base, each value only when ShouldSerialize allows it. The field order
        /// matches the IUndoDeserializer constructor.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(CreatedByPropertyMetadata)) writer.Write(_createdBy);
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) writer.Write(_lastModifiedBy);
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) writer.Write(_lastModifiedDate);
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) writer.Write(_lastMergedBy);
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) writer.Write(_lastMergedDate);
            if (writer.ShouldSerialize(MetadataCollectionMetadata)) writer.Write(Metadata);
        }

        /// <summary>
        /// Assigns the backing fields directly, bypassing the Set methods: no normalization, no
        /// change record, no property update during load.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
        }

        /// <summary>
        /// Adds each audit attribute only when ShouldSave approves it for this folder.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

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
        }

        /// <summary>
        /// Metadata children are loaded after the base's children and only when ShouldLoad allows
        /// the collection.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(MetadataCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.Metadata);
        }

        /// <summary>
        /// Saves Metadata after the base's children, passing the current count.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, MetadataCollectionMetadata))
                saver.SaveChildren(this, MetadataCollectionMetadata,
                    Metadata, Metadata.Count);
        }

        #region IReferenceableElement

        /// <summary>
        /// Always false.
        /// </summary>
        public bool HiddenWhenIndirectlyReferenced
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region IPassiveTopLevelReferenceableElement

        /// <summary>
        /// Runs after merge: the base raises its events first, then OnPropertyUpdate fires for each
        /// of the five audit properties that wasSet reports as set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(CreatedByPropertyMetadata))
                OnPropertyUpdate(CreatedByPropertyMetadata);

            if (wasSet(LastModifiedByPropertyMetadata))
                OnPropertyUpdate(LastModifiedByPropertyMetadata);

            if (wasSet(LastModifiedDatePropertyMetadata))
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);

            if (wasSet(LastMergedByPropertyMetadata))
                OnPropertyUpdate(LastMergedByPropertyMetadata);

            if (wasSet(LastMergedDatePropertyMetadata))
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
        }
        #endregion IPassiveTopLevelReferenceableElement

        #region IMergeable

        /// <summary>
        /// For each audit property, either records it in skippedProperties and keeps the local
        /// value, or copies the foreign value through the private Set method with SetReason.Merge.
        /// Copied values therefore get normalization, change records and events. Example: if
        /// SkipProperty(LastModifiedDate) is true, that metadata is added to the set and the local
        /// date is kept.
        /// </summary>
        internal override void MergeRegularProperties(System.Collections.Generic.HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            ModelFolder match = (ModelFolder)Match.ForeignObject;

            if (Match.SkipProperty(CreatedByPropertyMetadata))
                skippedProperties.Add(CreatedByPropertyMetadata);
            else
                SetCreatedBy(match.CreatedBy, SetReason.Merge);

            if (Match.SkipProperty(LastModifiedByPropertyMetadata))
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            else
                SetLastModifiedBy(match.LastModifiedBy, SetReason.Merge);

            if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            else
                SetLastModifiedDate(match.LastModifiedDate, SetReason.Merge);

            if (Match.SkipProperty(LastMergedByPropertyMetadata))
                skippedProperties.Add(LastMergedByPropertyMetadata);
            else
                SetLastMergedBy(match.LastMergedBy, SetReason.Merge);

            if (Match.SkipProperty(LastMergedDatePropertyMetadata))
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            else
                SetLastMergedDate(match.LastMergedDate, SetReason.Merge);
        }

        #endregion //IMergeable

        #region Scope
        /// <summary>
        /// Each call creates a new scope entry wrapping this folder under the given parent and
        /// context.
        /// </summary>
        public override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new ModelFolderScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Supplies the folder-specific top-level scope cache.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new ModelFolderScopeCache(this);
        }
        #endregion Scope

        #region Properties, in order of shown in properties window
        /// <summary>
        /// Built once and shared by every instance. It lists the five audit descriptors, then a
        /// wrapper that shows the Metadata children last.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                                         {
                                             CreatedByPropertyDescriptor,
                                             LastModifiedByPropertyDescriptor,
                                             LastModifiedDatePropertyDescriptor,
                                             LastMergedByPropertyDescriptor,
                                             LastMergedDatePropertyDescriptor,
                                             new ChildrenWrapperPropertyDescriptor(CollectionIndex.Metadata, nameof(Metadata))
                                         };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Locks on the type object so the one-time build happens under a single lock. The list is
        /// Name and Description, then SpecificPropertyCollection, after which
        /// CustomizePropertiesOrder may reorder it. Every later call returns the same cached list.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(ModelFolder))
                {
                    if (inheritedProperties == null)
                        inheritedProperties = new List<IPropertyDescriptor>
                                              {
                                                  NamePropertyDescriptor,
                                                  DescriptionPropertyDescriptor
                                              };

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

        /// <summary>
        /// After the base usages, reports ElementsMetadata once, with no descriptor, when any
        /// Metadata child's kind has a ModelFeature other than ElementsMetadata, including null; an
        /// empty sequence adds nothing here.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ModelFeatures.ModelFeatures.ElementsMetadata))
                addUsage(ModelFeatures.ModelFeatures.ElementsMetadata, null);
        }

        /// <summary>
        /// True when at least one entry implementing ITopLevelReferenceableElement is public; a
        /// folder with no such entries is not public.
        /// </summary>
        public bool Public
        {
            get { return Entries.OfType<ITopLevelReferenceableElement>().Any(e => e.Public); }
        }
        #endregion Properties
    }
}

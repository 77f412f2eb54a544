/*
 * Models a folder that sits under a Reference and carries nine values of its own: three author
 * strings, two timestamps, an original key and name, and two Guid hashes. Each value has a private
 * Set method that works in the same order. It normalizes strings, skips equal values, takes the
 * write lock, records the change through Operations.CreateChangeField with a static getter/setter
 * pair, assigns the field and raises OnPropertyUpdate. The static constructor builds all metadata
 * before the descriptors that read it. The nine fields also flow through binary undo streams, XML
 * attributes and merges, always in one fixed order. The nested Kind acts as factory and import
 * gate for the type.
 */
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Properties;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using TranslationBehavior = global::BridaNia.Model.Enumerations.TranslationBehavior;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceModelFolder : AbstractModelFolder,
        IFolderSignature, IPassiveTopLevelReferenceElement, ITopLevelReferenceElementParent, ITopLevelReferenceElement
    {
        /// <summary>
        /// The nine backing fields below are written by the Set methods, the static delegates, the
        /// deserializing constructor and the load methods. The public getters return them as
        /// stored, without taking the lock.
        /// </summary>
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        /// <summary>
        /// The original key differs from the other eight values. It is the one checked as mandatory
        /// in ValidateProperties, and it is loaded in LoadCriticalPropertyAttributes rather than in
        /// LoadPropertyAttributes.
        /// </summary>
        private ObjectKey _originalKey;
        private string _originalName;
        private Guid _fullSignatureHash;
        private Guid _compatibilitySignatureHash;
        /// <summary>
        /// Each metadata object identifies one property to the binary writer, the XML saver and
        /// loader, the merge code and OnPropertyUpdate. All nine are assigned in the static
        /// constructor before any descriptor is built.
        /// </summary>
        public static readonly PropertyMetadata CreatedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata;
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata;
        public static readonly PropertyMetadata LastMergedByPropertyMetadata;
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata;
        public static readonly PropertyMetadata OriginalKeyPropertyMetadata;
        public static readonly PropertyMetadata OriginalNamePropertyMetadata;
        public static readonly PropertyMetadata FullSignatureHashPropertyMetadata;
        public static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata;
        /// <summary>
        /// Descriptors wrap the public getters and setters. A write made through a descriptor
        /// therefore reaches the matching Set method, with its normalization, write lock, change
        /// record and update event.
        /// </summary>
        public static readonly StringPropertyDescriptor<ReferenceModelFolder> CreatedByPropertyDescriptor;
        public static readonly StringPropertyDescriptor<ReferenceModelFolder> LastModifiedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<ReferenceModelFolder> LastModifiedDatePropertyDescriptor;
        public static readonly StringPropertyDescriptor<ReferenceModelFolder> LastMergedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<ReferenceModelFolder> LastMergedDatePropertyDescriptor;
        public static readonly PropertyDescriptor<ReferenceModelFolder, ObjectKey> OriginalKeyPropertyDescriptor;
        public static readonly StringPropertyDescriptor<ReferenceModelFolder> OriginalNamePropertyDescriptor;
        public static readonly PropertyDescriptor<ReferenceModelFolder, Guid> FullSignatureHashPropertyDescriptor;
        public static readonly PropertyDescriptor<ReferenceModelFolder, Guid> CompatibilitySignatureHashPropertyDescriptor;
        /// <summary>
        /// Per-instance cache for the Properties override, filled on first read. Null means it has
        /// not been built yet for this object.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static caches shared by every instance. specificProperties is filled by
        /// SpecificPropertyCollection, and the other two are filled by PropertyCollection while it
        /// holds a lock on the type.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        #region Child Classes - To be used only inside this Type

        /// <summary>
        /// Describes the folder kind to the framework: its tag and display names, how bare
        /// instances are created for loading and merging, which parent kind may hold it, which
        /// properties it exposes, and how imports into it are admitted.
        /// </summary>
        public sealed class Kind : AbstractModelFolderKind<ReferenceModelFolder.Kind>
        {
            #region EndPoint

            public override string TagName
            {
                get { return "ReferenceModelFolder"; }
            }

            public override string DisplayName
            {
                // The display name is the generic "Folder", while TagName keeps the full type
                // name.
                get { return "Folder"; }
            }

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                // Both factory overrides build the key-only instance, whose nine fields stay at
                // their defaults until LoadPropertyAttributes, LoadCriticalPropertyAttributes or a
                // merge fills them.
                return new ReferenceModelFolder(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceModelFolder(key);
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Both conditions must hold: the base rules, and a parent whose kind is exactly
                // the Reference kind singleton. Any other parent kind is refused, even one the
                // base would accept. The Parent property's cast to Reference depends on this
                // restriction.
                return BaseIsAllowedInKind(parentKind) && parentKind == AbstractObjectKind<Reference.Kind>.Instance;
            }

            public override bool IsTopLevelReferenceElement
            {
                // Kinds that report true here get the extra ITopLevelReferenceElementParent check
                // in AllowImportOf overrides such as the one in this class.
                get { return true; }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.ReferenceFolder; }
            }

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    // Yields twelve pairs. The first three are inherited from AbstractModelFolder
                    // (name, description, tree folder), and the nine own properties follow, each
                    // descriptor paired with its own metadata. This list includes
                    // ESpaceTreeFolder, which the inherited part of PropertyCollection leaves out.
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractModelFolder.NamePropertyDescriptor, AbstractModelFolder.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractModelFolder.DescriptionPropertyDescriptor, AbstractModelFolder.DescriptionPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractModelFolder.ESpaceTreeFolderPropertyDescriptor, AbstractModelFolder.ESpaceTreeFolderPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceModelFolder.CreatedByPropertyDescriptor, ReferenceModelFolder.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceModelFolder.LastModifiedByPropertyDescriptor, ReferenceModelFolder.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceModelFolder.LastModifiedDatePropertyDescriptor, ReferenceModelFolder.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceModelFolder.LastMergedByPropertyDescriptor, ReferenceModelFolder.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceModelFolder.LastMergedDatePropertyDescriptor, ReferenceModelFolder.LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceModelFolder.OriginalKeyPropertyDescriptor, ReferenceModelFolder.OriginalKeyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceModelFolder.OriginalNamePropertyDescriptor, ReferenceModelFolder.OriginalNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceModelFolder.FullSignatureHashPropertyDescriptor, ReferenceModelFolder.FullSignatureHashPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceModelFolder.CompatibilitySignatureHashPropertyDescriptor, ReferenceModelFolder.CompatibilitySignatureHashPropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                // Both lists are empty: this kind declares no runtime properties and no child
                // collections.
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get { return Enumerable.Empty<CollectionMetadata>(); }
            }

            public override Boolean AllowImportOf(AbstractObject self, AbstractObjectKind childKind, Func<string, IImportAdditionalData> childAdditionalDataGetter)
            {
                // A child kind passes only if the base allows it. A child kind that is a top-level
                // reference element must also be accepted by the folder itself, cast to
                // ITopLevelReferenceElementParent and given the same additional-data getter. Any
                // other child kind needs only the base check. Self is expected to be a
                // ReferenceModelFolder, which implements that interface.
                return base.AllowImportOf(self, childKind, childAdditionalDataGetter) &&
                    (!childKind.IsTopLevelReferenceElement || ((ITopLevelReferenceElementParent)self).AllowImportOf(childKind, childAdditionalDataGetter));
            }

            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                // The base resolution is tried first. Only a null result falls through to asking
                // the referer for a top-level reference or reference element, using the originally
                // referred identifier and the importer from the same args.
                AbstractObject mc = base.CreateReferenceOnImport(args);
                if (mc != null)
                    return mc;

                return args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                // The base's additional data is applied first. The folder's own
                // ITopLevelReferenceElement handling then runs with the same setter and
                // forReference flag.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }
            #endregion
        } // Kind

        /// <summary>
        /// Describes converting a folder of this kind into the Reference kind while keeping the
        /// folder kind as the perceived target. All behavior comes from the generic base; this type
        /// only supplies the three kinds.
        /// </summary>
        public sealed class FromReferenceModelFolderToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceModelFolderToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind
            {
                // Source and perceived target both return the folder kind singleton, and the
                // actual target is the Reference kind singleton.
                get { return AbstractModelFolderKind<ReferenceModelFolder.Kind>.Instance; }
            }

            public override AbstractObjectKind TargetKind
            {
                get { return AbstractObjectKind<Reference.Kind>.Instance; }
            }

            public override AbstractObjectKind PerceivedTargetKind
            {
                get { return AbstractModelFolderKind<ReferenceModelFolder.Kind>.Instance; }
            }
        }

        #region Scope

        /// <summary>
        /// Top-level scope cache for the folder. AddEntries contributes nothing beyond the base
        /// entries, and Owner only casts the stored owner back to ReferenceModelFolder.
        /// </summary>
        private class ReferenceModelFolderScopeCache : AbstractModelFolderScopeCache
        {
            public ReferenceModelFolderScopeCache(ReferenceModelFolder owner)
                : base(owner)
            {
            }

            private ReferenceModelFolder Owner
            {
                get
                {
                    return (ReferenceModelFolder)owner;
                }
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        /// <summary>
        /// Scope entry returned by AsScopeEntry. It passes parent, context and owner to the base
        /// unchanged, and Owner casts OwnerObject back to this type.
        /// </summary>
        private class ReferenceModelFolderScopeEntry : AbstractModelFolderScopeEntry
        {
            public ReferenceModelFolderScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceModelFolder owner)
                : base(parent, context, owner)
            {
            }

            private ReferenceModelFolder Owner
            {
                get
                {
                    return (ReferenceModelFolder)OwnerObject;
                }
            }
        }
        #endregion

        #endregion

        #region IFolderSignature Explicit Implementation

        /// <summary>
        /// The IFolderSignature members are explicit, so they can be reached only through the
        /// interface. The five signature getters return the public properties of the same name.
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

        IEnumerable<ITextResource> IFolderSignature.TextResources
        {
            // Falls back to an empty sequence when TextResources is null, so interface callers can
            // enumerate without a null check.
            get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
        }

        void IFolderSignature.CreateOrUpdateTranslation(Culture culture, string id, string value)
        {
            // Converts the interface's Culture to a CultureInfo and passes id and value to the
            // inherited translation method unchanged.
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void IFolderSignature.SetTranslationBehavior(string id, TranslationBehavior behavior)
        {
            // Passes the id and behavior unchanged to the inherited
            // CreateOrUpdateTranslationBehavior.
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        #endregion

        #region Kind

        public sealed override AbstractModelFolderKind AbstractModelFolderKind
        {
            // Returns the shared kind singleton, the same instance that the conversion class and
            // IsAllowedInKind checks refer to.
            get { return AbstractModelFolderKind<Kind>.Instance; }
        }
        #endregion

        #region Private Fields, Setters and Getters

        #region CreatedBy

        /// <summary>
        /// Write path for CreatedBy. The public setter calls it with PropertyChanged, and
        /// MergeRegularProperties calls it with Merge. The order is normalize, compare, lock,
        /// record, assign, notify.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            // Normalization runs before the comparison. An input that normalizes to the stored
            // value is therefore unchanged and produces no change record and no event.
            value = value.FixEmptyStringAndRemoveNewLines();

            // An equal value returns at once, without taking the lock, recording a change or
            // raising OnPropertyUpdate.
            if (_createdBy != value)
            {
                // The write lock covers recording, assignment and notification. The finally block
                // releases it even if any of those steps throws.
                EnterWriteLock();
                try
                {
                    // The change is recorded before the assignment, so the getter delegate still
                    // reads the prior value at this point. The descriptor's C# type is passed
                    // along with the delegate pair.
                    Operations.CreateChangeField<ReferenceModelFolder, string>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    // Listeners are notified only after the field holds the new value.
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region LastModifiedBy

        /// <summary>
        /// Same order as SetCreatedBy: normalize, return if equal, then record, assign and notify
        /// under the write lock.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceModelFolder, string>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region LastModifiedDate

        /// <summary>
        /// Dates are not normalized. DateTime equality compares ticks only, so two values with
        /// equal ticks but a different Kind count as equal and are skipped.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    // Recorded before assignment, as in the string setters, so the change is
                    // captured while the old date is still stored.
                    Operations.CreateChangeField<ReferenceModelFolder, DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region LastMergedBy

        /// <summary>
        /// Same string path as SetCreatedBy, with LastMergedBy's delegates and metadata.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceModelFolder, string>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region LastMergedDate

        /// <summary>
        /// Same date path as SetLastModifiedDate. Equal ticks mean no change record and no event.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceModelFolder, DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region OriginalKey

        /// <summary>
        /// Keys are not normalized. The comparison uses ObjectKey's != and then follows the same
        /// lock, record, assign and notify order.
        /// </summary>
        private void SetOriginalKey(ObjectKey value, SetReason reason)
        {
            if (_originalKey != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceModelFolder, ObjectKey>(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                    _originalKey = value;
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region OriginalName

        /// <summary>
        /// Same string path as SetCreatedBy. OriginalName is also normalized before comparison.
        /// </summary>
        private void SetOriginalName(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();

            if (_originalName != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceModelFolder, string>(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
                    _originalName = value;
                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region FullSignatureHash

        /// <summary>
        /// Guids compare by value, so only a different hash triggers recording and notification.
        /// </summary>
        private void SetFullSignatureHash(Guid value, SetReason reason)
        {
            if (_fullSignatureHash != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceModelFolder, Guid>(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);
                    _fullSignatureHash = value;
                    OnPropertyUpdate(FullSignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #region CompatibilitySignatureHash

        /// <summary>
        /// Same Guid path as SetFullSignatureHash, with its own delegate pair and metadata.
        /// </summary>
        private void SetCompatibilitySignatureHash(Guid value, SetReason reason)
        {
            if (_compatibilitySignatureHash != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceModelFolder, Guid>(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);
                    _compatibilitySignatureHash = value;
                    OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion

        #endregion

        #region Properties

        #region CreatedBy

        /// <summary>
        /// Reads return the field directly. Writes go through SetCreatedBy with
        /// SetReason.PropertyChanged, so normalization and change recording apply to every
        /// assignment made through this property.
        /// </summary>
        public string CreatedBy
        {
            get
            {
                return _createdBy;
            }
            set
            {
                SetCreatedBy(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #region LastModifiedBy

        public string LastModifiedBy
        {
            get
            {
                return _lastModifiedBy;
            }
            set
            {
                SetLastModifiedBy(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #region LastModifiedDate

        public DateTime LastModifiedDate
        {
            get
            {
                return _lastModifiedDate;
            }
            set
            {
                SetLastModifiedDate(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #region LastMergedBy

        public string LastMergedBy
        {
            get
            {
                return _lastMergedBy;
            }
            set
            {
                SetLastMergedBy(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #region LastMergedDate

        public DateTime LastMergedDate
        {
            get
            {
                return _lastMergedDate;
            }
            set
            {
                SetLastMergedDate(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #region OriginalKey

        /// <summary>
        /// Assigning the key from outside goes through SetOriginalKey. The constructor also uses
        /// this setter, so the initial key is recorded like any other edit.
        /// </summary>
        public ObjectKey OriginalKey
        {
            get
            {
                return _originalKey;
            }
            set
            {
                SetOriginalKey(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #region OriginalName

        public string OriginalName
        {
            get
            {
                return _originalName;
            }
            set
            {
                SetOriginalName(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #region FullSignatureHash

        /// <summary>
        /// The hash is stored and compared as given; nothing in this class computes it.
        /// </summary>
        public Guid FullSignatureHash
        {
            get
            {
                return _fullSignatureHash;
            }
            set
            {
                SetFullSignatureHash(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #region CompatibilitySignatureHash

        public Guid CompatibilitySignatureHash
        {
            get
            {
                return _compatibilitySignatureHash;
            }
            set
            {
                SetCompatibilitySignatureHash(value, SetReason.PropertyChanged);
            }
        }
        #endregion

        #endregion

        #region Parents

        /*
        There are two ways to obtain the parent of an AbstractObject.  Either directly through a Parent member or through the GetParent().  The
        GetParent() version is more generic and should be used when you need to be general by using an AbstractObject variable or when the direct
        parent member is not available.  In this second case you will need to inspect each child parent to find the right cast.
        */
        public Reference Parent
        {
            get
            {
                // The cast throws InvalidCastException if the parent is not a Reference.
                // Kind.IsAllowedInKind admits only Reference parents, and the cast relies on that.
                return (Reference)GetParent();
            }
        }
        #endregion

        #region AbstractObject Implementation

        #region Non Transitive Operations

        public sealed override void Execute(ParentDependentAction action)
        {
            // Passes the typed Reference parent and this folder, so the action receives both
            // without a further cast.
            action.Execute(Parent, this);
        }
        #endregion

        #region Visitor Support

        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            // Double dispatch: the Visit overload for ReferenceModelFolder is chosen at compile
            // time here. DebuggerNonUserCode makes the debugger step over these one-line forwards.
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            // The visitor's OnEnter result is returned unchanged to the recursive walk. OnExit
            // below is called without a result.
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }
        #endregion

        #region Properties

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                //If Properties is null, the initialization was not yet done
                if (properties == null)
                {
                    // Built once per instance. The base descriptors are followed by the nine own
                    // descriptors, and the result is copied to an array so later reads reuse it
                    // instead of rerunning the concatenation. With N base descriptors the array
                    // holds N + 9 entries.
                    properties = base.Properties.
                                 Concat(new PropertyDescriptor[]
                                 {
                                     CreatedByPropertyDescriptor,
                                     LastModifiedByPropertyDescriptor,
                                     LastModifiedDatePropertyDescriptor,
                                     LastMergedByPropertyDescriptor,
                                     LastMergedDatePropertyDescriptor,
                                     OriginalKeyPropertyDescriptor,
                                     OriginalNamePropertyDescriptor,
                                     FullSignatureHashPropertyDescriptor,
                                     CompatibilitySignatureHashPropertyDescriptor,
                                 }
                                ).ToArray();
                }
                return properties;
            }
        }

        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // The nine own descriptor names are tested first with ordinal string equality (C# ==
            // on strings), in field order. A name matching CreatedByPropertyDescriptor.Name
            // returns that descriptor without consulting the base.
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
            if (name == OriginalKeyPropertyDescriptor.Name)
                return OriginalKeyPropertyDescriptor;
            if (name == OriginalNamePropertyDescriptor.Name)
                return OriginalNamePropertyDescriptor;
            if (name == FullSignatureHashPropertyDescriptor.Name)
                return FullSignatureHashPropertyDescriptor;
            if (name == CompatibilitySignatureHashPropertyDescriptor.Name)
                return CompatibilitySignatureHashPropertyDescriptor;
            // Any name not matched above, such as the inherited name or description, resolves in
            // the base, which decides the result for unknown names.
            return base.GetPropertyByName(name);
        }
        #endregion

        #region Validation

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // The base checks run first. OriginalKey is then checked as mandatory, and any problem
            // is reported through the same addMessage callback.
            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage); //Mandatory
        }
        #endregion
        #endregion

        #region Getters/Setters for properties that are set through the change stream
        /// <summary>
        /// Static delegate pairs handed to Operations.CreateChangeField. A write through one of
        /// these delegates touches only the field: there is no normalization, no lock, no change
        /// record and no OnPropertyUpdate.
        /// </summary>
        private static readonly Func<ReferenceModelFolder, string> _createdByGetter = delegate (ReferenceModelFolder obj)
        {
            return obj._createdBy;
        }
        ;

        private static readonly Action<ReferenceModelFolder, string> _createdBySetter = delegate (ReferenceModelFolder obj, string val)
        {
            obj._createdBy = val;
        }
        ;

        private static readonly Func<ReferenceModelFolder, string> _lastModifiedByGetter = delegate (ReferenceModelFolder obj)
        {
            return obj._lastModifiedBy;
        }
        ;

        private static readonly Action<ReferenceModelFolder, string> _lastModifiedBySetter = delegate (ReferenceModelFolder obj, string val)
        {
            obj._lastModifiedBy = val;
        }
        ;

        private static readonly Func<ReferenceModelFolder, DateTime> _lastModifiedDateGetter = delegate (ReferenceModelFolder obj)
        {
            return obj._lastModifiedDate;
        }
        ;

        private static readonly Action<ReferenceModelFolder, DateTime> _lastModifiedDateSetter = delegate (ReferenceModelFolder obj, DateTime val)
        {
            obj._lastModifiedDate = val;
        }
        ;

        private static readonly Func<ReferenceModelFolder, string> _lastMergedByGetter = delegate (ReferenceModelFolder obj)
        {
            return obj._lastMergedBy;
        }
        ;

        private static readonly Action<ReferenceModelFolder, string> _lastMergedBySetter = delegate (ReferenceModelFolder obj, string val)
        {
            obj._lastMergedBy = val;
        }
        ;

        private static readonly Func<ReferenceModelFolder, DateTime> _lastMergedDateGetter = delegate (ReferenceModelFolder obj)
        {
            return obj._lastMergedDate;
        }
        ;

        private static readonly Action<ReferenceModelFolder, DateTime> _lastMergedDateSetter = delegate (ReferenceModelFolder obj, DateTime val)
        {
            obj._lastMergedDate = val;
        }
        ;

        private static readonly Func<ReferenceModelFolder, ObjectKey> _originalKeyGetter = delegate (ReferenceModelFolder obj)
        {
            return obj._originalKey;
        }
        ;

        private static readonly Action<ReferenceModelFolder, ObjectKey> _originalKeySetter = delegate (ReferenceModelFolder obj, ObjectKey val)
        {
            obj._originalKey = val;
        }
        ;

        private static readonly Func<ReferenceModelFolder, string> _originalNameGetter = delegate (ReferenceModelFolder obj)
        {
            return obj._originalName;
        }
        ;

        private static readonly Action<ReferenceModelFolder, string> _originalNameSetter = delegate (ReferenceModelFolder obj, string val)
        {
            obj._originalName = val;
        }
        ;

        private static readonly Func<ReferenceModelFolder, Guid> _fullSignatureHashGetter = delegate (ReferenceModelFolder obj)
        {
            return obj._fullSignatureHash;
        }
        ;

        private static readonly Action<ReferenceModelFolder, Guid> _fullSignatureHashSetter = delegate (ReferenceModelFolder obj, Guid val)
        {
            obj._fullSignatureHash = val;
        }
        ;

        private static readonly Func<ReferenceModelFolder, Guid> _compatibilitySignatureHashGetter = delegate (ReferenceModelFolder obj)
        {
            return obj._compatibilitySignatureHash;
        }
        ;

        private static readonly Action<ReferenceModelFolder, Guid> _compatibilitySignatureHashSetter = delegate (ReferenceModelFolder obj, Guid val)
        {
            obj._compatibilitySignatureHash = val;
        }
        ;
        #endregion

        #region Identity Stuff

        static ReferenceModelFolder()
        {
            // All nine metadata objects are created here first. The descriptors below read
            // metadata Name values and capture the metadata in lambdas, so they must come after
            // this block.
            CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
            LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
            LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
            LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
            LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);
            OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true);
            OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", "OriginalName", true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, true, false, false);
            FullSignatureHashPropertyMetadata = new PropertyMetadata("FullSignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true);
            CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata("CompatibilitySignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true);

            //Must be called on static ctor after PropertyMetadata is initialized to have the correct index
            CreatedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceModelFolder>(
                new PropertyDescriptorInfo(
                        PropertyType.CreatedBy,
                        CreatedByPropertyMetadata.Name,
                        "Created By",
                        null,
                        null, //Docs url
                        false,
                        false,
                        false,
                        false,
                        false,
                        true,
                        false,
                        obj => null,
                        null
                    ),
                    o => CreatedByPropertyMetadata, obj => obj.CreatedBy, (obj, val) => obj.CreatedBy = val, false);
            // Each string descriptor routes get and set through the public property. A descriptor
            // write therefore lands in the matching Set method with the PropertyChanged reason.
            LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceModelFolder>(
                new PropertyDescriptorInfo(
                        PropertyType.LastModifiedBy,
                        LastModifiedByPropertyMetadata.Name,
                        "Last Modified By",
                        null,
                        null, //Docs url
                        false,
                        false,
                        false,
                        false,
                        false,
                        true,
                        false,
                        obj => null,
                        null
                    ),
                    o => LastModifiedByPropertyMetadata, obj => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val, false);
            // The date descriptors pass a function returning default(DateTime) in the position
            // where the string descriptors pass one returning null.
            LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceModelFolder>(
                new PropertyDescriptorInfo(
                        PropertyType.LastModifiedDate,
                        LastModifiedDatePropertyMetadata.Name,
                        "Last Modified Date",
                        null,
                        null, //Docs url
                        false,
                        false,
                        false,
                        false,
                        false,
                        true,
                        false,
                        obj => default(DateTime),
                        null
                    ),
                    o => LastModifiedDatePropertyMetadata, obj => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val);
            LastMergedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceModelFolder>(
                new PropertyDescriptorInfo(
                        PropertyType.LastMergedBy,
                        LastMergedByPropertyMetadata.Name,
                        "Last Merged By",
                        null,
                        null, //Docs url
                        false,
                        false,
                        false,
                        false,
                        false,
                        true,
                        false,
                        obj => null,
                        null
                    ),
                    o => LastMergedByPropertyMetadata, obj => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val, false);
            LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceModelFolder>(
                new PropertyDescriptorInfo(
                        PropertyType.LastMergedDate,
                        LastMergedDatePropertyMetadata.Name,
                        "Last Merged Date",
                        null,
                        null, //Docs url
                        false,
                        false,
                        false,
                        false,
                        false,
                        true,
                        false,
                        obj => default(DateTime),
                        null
                    ),
                    o => LastMergedDatePropertyMetadata, obj => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val);
            // OriginalKey uses the generic descriptor rather than a string or date subclass. Its
            // setter still goes through SetOriginalKey.
            OriginalKeyPropertyDescriptor = new PropertyDescriptor<ReferenceModelFolder, ObjectKey>(
                new PropertyDescriptorInfo(
                        PropertyType.OriginalKey,
                        OriginalKeyPropertyMetadata.Name,
                        "OriginalKey",
                        null,
                        null, //Docs url
                        false,
                        false,
                        false,
                        false,
                        false,
                        false,
                        false,
                        obj => null,
                        null
                    ),
                    o => OriginalKeyPropertyMetadata, obj => obj.OriginalKey, (obj, val) => obj.OriginalKey = val);
            // Like the other string descriptors, its getter and setter go through the public
            // property. It differs from them in two of the boolean arguments, whose meaning is
            // defined by PropertyDescriptorInfo.
            OriginalNamePropertyDescriptor = new StringPropertyDescriptor<ReferenceModelFolder>(
                new PropertyDescriptorInfo(
                        PropertyType.OriginalName,
                        OriginalNamePropertyMetadata.Name,
                        "Original Name",
                        null,
                        null, //Docs url
                        false,
                        false,
                        false,
                        true,
                        true,
                        false,
                        false,
                        obj => null,
                        null
                    ),
                    o => OriginalNamePropertyMetadata, obj => obj.OriginalName, (obj, val) => obj.OriginalName = val, false);
            // The two hash descriptors use literal names instead of the metadata Name. Renaming
            // the metadata would therefore leave these descriptor names unchanged.
            FullSignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceModelFolder, Guid>(
                new PropertyDescriptorInfo(
                        PropertyType.FullSignatureHash,
                        "FullSignatureHash",
                        "FullSignatureHash",
                        null,
                        null, //Docs url
                        false,
                        false,
                        false,
                        false,
                        false,
                        false,
                        false,
                        obj => default(Guid),
                        null
                    ),
                    o => FullSignatureHashPropertyMetadata, obj => obj.FullSignatureHash, (obj, val) => obj.FullSignatureHash = val);
            // Uses a literal name and a Guid default like the descriptor above, with its own
            // metadata, getter and setter.
            CompatibilitySignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceModelFolder, Guid>(
                new PropertyDescriptorInfo(
                        PropertyType.FullSignatureHash,
                        "CompatibilitySignatureHash",
                        "CompatibilitySignatureHash",
                        null,
                        null, //Docs url
                        false,
                        false,
                        false,
                        false,
                        false,
                        false,
                        false,
                        obj => default(Guid),
                        null
                    ),
                    o => CompatibilitySignatureHashPropertyMetadata, obj => obj.CompatibilitySignatureHash, (obj, val) => obj.CompatibilitySignatureHash = val);
        }
        #endregion

        #region Constructor

        /// <summary>
        /// Creates an object of type ReferenceModelFolder with the name specified by the name argument as a child of the parent argument. If a name
        /// isn't provided the name will be generated automatically.
        /// </summary>
        /// <param name="parent" type="Reference">Parent object</param>
        /// <param name="name" type="String">Name of object</param>
        public ReferenceModelFolder(ServiceStudio.Model.Reference parent, string name, ObjectKey originalKey, global::BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder eSpaceTreeFolder) :
            this((IParent<ReferenceModelFolder>)parent, name, originalKey, eSpaceTreeFolder)
        {
        }

        /// <summary>
        /// Creates an object of type ReferenceModelFolder with the name specified by the name argument as a child of the parent argument.
        /// If a name isn't provided the name will be generated automatically.
        /// </summary>
        /// <param name="parent" type="Reference">Parent object</param>
        /// <param name="name" type="String">Name of object</param>
        [ModelAPIConstructor]
        public ReferenceModelFolder(IParent<ReferenceModelFolder> parent, string name, ObjectKey originalKey, global::BridaNia.Model.Implementation.Enumerations.ESpaceTreeFolder eSpaceTreeFolder) :
            base(parent.AsAbstractObject, name, eSpaceTreeFolder)
        {
            // The write lock spans setting the key and OnAfterInit, so both complete before other
            // lock users see the object.
            EnterWriteLock();
            try
            {

                // Goes through SetOriginalKey. If the key differs from the field's current value,
                // a change is recorded and OnPropertyUpdate is raised; otherwise the field is left
                // as it is.
                OriginalKey = originalKey;

                // Initialization callbacks run only after the original key is in place, still
                // under the same lock.
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Creates an object of type ReferenceModelFolder.  This constructor is used when loading from disk. So this is part of the save and load
        /// mechanism.
        /// </summary>
        /// <param name="key" type="ObjectKey">ObjectKey for the new object</param>
        private ReferenceModelFolder(ObjectKey key) :
            base(key)
        {
        }
        #endregion

        #region Merge/Load/Save XML

        #region Deserialize
        /// <summary>
        /// Creates an object of type ReferenceModelFolder from a stream.
        /// </summary>
        /// <param name="reader">Binary reader</param>
        public ReferenceModelFolder(IUndoDeserializer reader)
            : base(reader)
        {
            // Reads all nine values in the same order that Serialize writes them. Reordering
            // either side would shift every later value into the wrong field. Fields are assigned
            // directly, without locks, change records or events.
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _originalKey);
            reader.Read(out _originalName);
            reader.Read(out _fullSignatureHash);
            reader.Read(out _compatibilitySignatureHash);
        }
        #endregion

        #region Serialize
        /// <summary>
        /// Writes the base data first and then the nine values in field order, matching the
        /// deserializing constructor.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            // Each value is written only when the writer's ShouldSerialize accepts its metadata.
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
        }
        #endregion

        #region LoadPropertyAttributes
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            // Base attributes are loaded first. The values then go straight into the fields, with
            // no normalization, change record or event. The original key is not read here but in
            // LoadCriticalPropertyAttributes.
            base.LoadPropertyAttributes(loader);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _originalName = loader.GetString(OriginalNamePropertyMetadata);
            _fullSignatureHash = loader.GetGuid(FullSignatureHashPropertyMetadata);
            _compatibilitySignatureHash = loader.GetGuid(CompatibilitySignatureHashPropertyMetadata);
        }
        /// <summary>
        /// Critical attributes come through the simpler reader. Only the original key belongs to
        /// this group, read with GetKey after the base's critical attributes.
        /// </summary>
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {
            base.LoadCriticalPropertyAttributes(loader);
            _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }
        #endregion

        #region SavePropertyAttributes
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            // Base attributes are saved first. Each own attribute is then added only when
            // ShouldSave accepts this object and that metadata, in the same order used by the
            // other persistence methods.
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

            // The original key passes an extra true argument to AddAttribute, which no other value
            // here does.
            if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
                saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);

            if (saver.ShouldSave(this, OriginalNamePropertyMetadata))
                saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);

            if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata))
                saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash);

            if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata))
                saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash);
        }
        #endregion
        #endregion

        #region Methods

        #region Knows what is invalid

        public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
        public bool? PendingHiddenStatus { get; set; }
        public bool Unavailable
        {
            // False both when the list is null and when it is empty. For example, a list holding
            // one key makes Unavailable true.
            get { return UnavailableReferences != null && !UnavailableReferences.IsEmpty(); }
        }
        #endregion

        #region ITopLevelReferenceElement Explicit Interface Implementation

        bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced
        {
            // This folder never reports itself as hidden when indirectly referenced.
            get { return false; }
        }
        #endregion

        #region Callbacks

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // Base events are raised first. Then each own property reported by wasSet gets one
            // OnPropertyUpdate, in the usual field order, and properties that were not set raise
            // nothing.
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
            if (wasSet(OriginalKeyPropertyMetadata))
                OnPropertyUpdate(OriginalKeyPropertyMetadata);
            if (wasSet(OriginalNamePropertyMetadata))
                OnPropertyUpdate(OriginalNamePropertyMetadata);
            if (wasSet(FullSignatureHashPropertyMetadata))
                OnPropertyUpdate(FullSignatureHashPropertyMetadata);
            if (wasSet(CompatibilitySignatureHashPropertyMetadata))
                OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
        }

        #endregion

        #region Merging
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            // Base properties are merged first. Each own value is copied from the matched foreign
            // folder unless Match.SkipProperty says to skip it, in which case its metadata goes
            // into skippedProperties for the caller. Copies go through the Set methods with the
            // Merge reason, so an equal value records nothing and raises no event.
            base.MergeRegularProperties(skippedProperties);
            // The matched foreign object is cast to this type, which throws InvalidCastException
            // if the match holds any other type.
            ReferenceModelFolder foreign = (ReferenceModelFolder)Match.ForeignObject;
            if (Match.SkipProperty(CreatedByPropertyMetadata))
                skippedProperties.Add(CreatedByPropertyMetadata);
            else
                SetCreatedBy(foreign.CreatedBy, SetReason.Merge);
            if (Match.SkipProperty(LastModifiedByPropertyMetadata))
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            else
                SetLastModifiedBy(foreign.LastModifiedBy, SetReason.Merge);
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            else
                SetLastModifiedDate(foreign.LastModifiedDate, SetReason.Merge);
            if (Match.SkipProperty(LastMergedByPropertyMetadata))
                skippedProperties.Add(LastMergedByPropertyMetadata);
            else
                SetLastMergedBy(foreign.LastMergedBy, SetReason.Merge);
            if (Match.SkipProperty(LastMergedDatePropertyMetadata))
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            else
                SetLastMergedDate(foreign.LastMergedDate, SetReason.Merge);
            if (Match.SkipProperty(OriginalKeyPropertyMetadata))
                skippedProperties.Add(OriginalKeyPropertyMetadata);
            else
                SetOriginalKey(foreign.OriginalKey, SetReason.Merge);
            if (Match.SkipProperty(OriginalNamePropertyMetadata))
                skippedProperties.Add(OriginalNamePropertyMetadata);
            else
                SetOriginalName(foreign.OriginalName, SetReason.Merge);
            if (Match.SkipProperty(FullSignatureHashPropertyMetadata))
                skippedProperties.Add(FullSignatureHashPropertyMetadata);
            else
                SetFullSignatureHash(foreign.FullSignatureHash, SetReason.Merge);
            if (Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata))
                skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
            else
                SetCompatibilitySignatureHash(foreign.CompatibilitySignatureHash, SetReason.Merge);
        }
        #endregion

        #region Scope
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            // Creates a new entry on every call, with this folder as owner; nothing is cached
            // here.
            return new ReferenceModelFolderScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // Supplies the folder's own cache type, whose AddEntries contributes only the base
            // entries.
            return new ReferenceModelFolderScopeCache(this);
        }
        #endregion

        #region RefreshState Specifics

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, Boolean> wasSet, Func<String, IImportAdditionalData> additionalDataGetter)
        {
            // For an imported object, RefreshStateAfterImport runs with the additional-data getter
            // before the base refresh. Every other reason goes straight to the base.
            if (reason == RefreshReason.ImportedObject)
            {
                this.RefreshStateAfterImport(additionalDataGetter);
            }

            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }
        #endregion

        #endregion

        #region IPropertiesCollection

        #region SpecificPropertyCollection
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                //Specific property collection is not initialized
                if (specificProperties == null)
                {
                    // Built once and kept in a static field shared by all instances. It lists the
                    // nine own descriptors in field order. When reached through
                    // PropertyCollection, this runs under that getter's lock on the type.
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        OriginalKeyPropertyDescriptor,
                        OriginalNamePropertyDescriptor,
                        FullSignatureHashPropertyDescriptor,
                        CompatibilitySignatureHashPropertyDescriptor
                    };
                }

                return specificProperties;
            }
        }
        #endregion

        #region PropertyCollection
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locking on the type serializes the first-time construction of both static lists
                // across all instances and threads.
                lock (typeof(ReferenceModelFolder))
                {
                    //If inherited properties is null, the initialization was not yet done
                    if (inheritedProperties == null)
                    {
                        // The inherited part holds only Name and Description. ESpaceTreeFolder,
                        // which Kind.Properties does include, is not added here.
                        inheritedProperties = new List<IPropertyDescriptor>
                        {
                           AbstractModelFolder.NamePropertyDescriptor,
                           AbstractModelFolder.DescriptionPropertyDescriptor
                        };
                    }
                    //If propertyCollection is null, the initialization was not yet done
                    if (propertyCollection == null)
                    {
                        // Two inherited plus nine specific descriptors give eleven entries. The
                        // list then goes to CustomizePropertiesOrder and is cached as it comes
                        // back.
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }
        #endregion

        #endregion

        #region CanBeUserDeleted
        public override bool CanBeUserDeleted
        {
            // Users may delete this folder.
            get { return true; }
        }
        #endregion

        #region Hidden
        public bool Hidden
        {
            // The getter always returns false.
            get { return false; }
            // Any assignment throws InvalidOperationException, whatever the value.
            set { throw new InvalidOperationException(); }
        }
        #endregion
    }
}

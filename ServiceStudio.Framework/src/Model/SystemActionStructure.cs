/*
 * Models a structure that belongs to a system action. It holds a name, five audit values and two
 * child collections, attributes and metadata. Static descriptor and metadata objects describe each
 * property to the shared machinery for editing, serialization, loading, saving and merging, and
 * the nested Kind tells the loader and merge engine how to build an instance and which parents may
 * hold one. Every property setter runs through the same path of normalize, compare, lock, record
 * undo, write and notify. Child collections start as shared empty placeholders and are swapped for
 * real sequences either on the first add or when loading initializes them. Binary undo data must
 * be written by Serialize in the same order the IUndoDeserializer constructor reads it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public sealed partial class SystemActionStructure : AbstractStructure, IXmlSerializable, IObjectWithWritableName, IParent<SystemActionStructureAttribute>, IParent<AbstractMetadata>
    {
        /// <summary>
        /// Shared by all instances. It is filled on the first read of SpecificPropertyCollection
        /// and reused after that.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Shared combined list of inherited and specific descriptors. It is built once, under the
        /// type lock, in PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Per-instance cache for the Properties getter, unlike the static lists around it, so each
        /// object builds its own array once.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Shared list of descriptors taken from base types. PropertyCollection fills it with
        /// Description only.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        #region Metadata

        //
        // Entity: SystemActionStructure
        //

        public sealed class Kind : AbstractStructureKind<SystemActionStructure.Kind>
        {
            /// <summary>
            /// Fixed tag string for this kind. It is longer than DisplayName, which gives the
            /// shorter label "Structure".
            /// </summary>
            public override string TagName
            {
                get { return "SystemActionStructure"; }
            }

            /// <summary>
            /// Shorter label for this kind, used where TagName would be too technical.
            /// </summary>
            public override string DisplayName
            {
                get { return "Structure"; }
            }
            /// <summary>
            /// Uses the private key-only constructor, which neither calls SetName nor takes the
            /// lock. Fields stay unset until LoadPropertyAttributes and the child-loading methods
            /// fill them, so loading creates no undo entries and makes no name-clash changes.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new SystemActionStructure(key);
            }

            /// <summary>
            /// Same key-only constructor as for loading. Property values arrive later through
            /// MergeRegularProperties with SetReason.Merge, so a merged name is not run through
            /// NameClash.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new SystemActionStructure(key);
            }

            /// <summary>
            /// Parent check used when deciding where this kind may be created or loaded.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Only system-action kinds may host this structure, in addition to the base rules.
                return BaseIsAllowedInKind(parentKind) && parentKind is Flows.AbstractSystemActionKind;
            }

            /// <summary>
            /// Fixed classification, the same for every instance of this kind.
            /// </summary>
            public override SoftwareUnitClass SoftwareUnitClass
            {
                get { return SoftwareUnitClass.SystemActionStructure; }
            }

            /// <summary>
            /// Ten descriptor and metadata pairs, yielded lazily in a fixed order. The first four
            /// come from base types, with Description using its default metadata variant. The six
            /// after them are this type's own, in the same order as the instance Properties list.
            /// </summary>
            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata as PropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata as PropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNamedRecord.DescriptionPropertyDescriptor, AbstractNamedRecord.DescriptionPropertyMetadataDefault as PropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractStructure.FolderPropertyDescriptor, AbstractStructure.FolderPropertyMetadata as PropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SystemActionStructure.NamePropertyDescriptor, SystemActionStructure.NamePropertyMetadata as PropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SystemActionStructure.CreatedByPropertyDescriptor, SystemActionStructure.CreatedByPropertyMetadata as PropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SystemActionStructure.LastModifiedByPropertyDescriptor, SystemActionStructure.LastModifiedByPropertyMetadata as PropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SystemActionStructure.LastModifiedDatePropertyDescriptor, SystemActionStructure.LastModifiedDatePropertyMetadata as PropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SystemActionStructure.LastMergedByPropertyDescriptor, SystemActionStructure.LastMergedByPropertyMetadata as PropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(SystemActionStructure.LastMergedDatePropertyDescriptor, SystemActionStructure.LastMergedDatePropertyMetadata as PropertyMetadata);
                }
            }

            /// <summary>
            /// No runtime properties are declared, so callers always get an empty sequence.
            /// </summary>
            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            /// <summary>
            /// Declares attributes first, then metadata. The instance ChildCollections lists text
            /// resources ahead of these two.
            /// </summary>
            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return SystemActionStructure.AttributesCollectionMetadata;
                    yield return SystemActionStructure.MetadataCollectionMetadata;
                }
            }
        }

        /// <summary>
        /// Name is the only property here that takes part in name handling; the audit properties
        /// share one flag pattern among themselves.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, false, false, false, false, true, false, false, null);
        /// <summary>
        /// Same flag pattern as the other audit entries except the third argument, which is false
        /// only for CreatedBy.
        /// </summary>
        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);

        /// <summary>
        /// Attributes accept only this structure's attribute kind; metadata accepts any metadata
        /// kind.
        /// </summary>
        public static readonly CollectionMetadata AttributesCollectionMetadata = new CollectionMetadata(CollectionIndex.Attributes, "Attributes", false, false, true, false, true, true, false, null, "All", false, typeof(SystemActionStructureAttribute.Kind), true, false, false, true, false, true, false, false, false, false);
        /// <summary>
        /// Passes a null name where the attributes entry passes "Attributes". The element kind is
        /// the metadata base kind, so any metadata kind fits.
        /// </summary>
        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(CollectionIndex.Metadata, null, false, false, true, false, false, false, false, null, "All", false, typeof(AbstractMetadataKind), false, true, false, false, true, false, false, false, false, false);

        /// <summary>
        /// The setter lambda calls the public SetName, so edits made through this descriptor use
        /// SetReason.PropertyChanged and go through NameClash. The metadata lambda ignores its
        /// argument and always returns the same static metadata.
        /// </summary>
        public static readonly NamePropertyDescriptor<SystemActionStructure> NamePropertyDescriptor = new NamePropertyDescriptor<SystemActionStructure>(
            new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
            o => NamePropertyMetadata,
            obj => obj.Name,
            (obj, val) => obj.SetName(val));

        /// <summary>
        /// The setter goes through the CreatedBy property, so a descriptor write is normalized,
        /// recorded for undo and raises an update like any other edit.
        /// </summary>
        public static readonly StringPropertyDescriptor<SystemActionStructure> CreatedByPropertyDescriptor = new StringPropertyDescriptor<SystemActionStructure>(
            new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
            o => CreatedByPropertyMetadata,
            obj => obj.CreatedBy,
            (obj, val) => obj.CreatedBy = val,
            false);

        /// <summary>
        /// Same shape as the CreatedBy descriptor, tied to the LastModifiedBy field and its
        /// metadata.
        /// </summary>
        public static readonly StringPropertyDescriptor<SystemActionStructure> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<SystemActionStructure>(
            new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
            o => LastModifiedByPropertyMetadata,
            obj => obj.LastModifiedBy,
            (obj, val) => obj.LastModifiedBy = val,
            false);

        /// <summary>
        /// Same shape as the string audit descriptors, but typed for DateTime. Its info lambda
        /// yields default(DateTime) where theirs yield null, and it has no trailing false argument.
        /// </summary>
        public static readonly DateTimePropertyDescriptor<SystemActionStructure> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<SystemActionStructure>(
            new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
            o => LastModifiedDatePropertyMetadata,
            obj => obj.LastModifiedDate,
            (obj, val) => obj.LastModifiedDate = val);

        /// <summary>
        /// Same shape as the other string audit descriptors, for LastMergedBy.
        /// </summary>
        public static readonly StringPropertyDescriptor<SystemActionStructure> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<SystemActionStructure>(
            new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
            o => LastMergedByPropertyMetadata,
            obj => obj.LastMergedBy,
            (obj, val) => obj.LastMergedBy = val,
            false);

        /// <summary>
        /// DateTime descriptor for LastMergedDate, built like LastModifiedDatePropertyDescriptor.
        /// </summary>
        public static readonly DateTimePropertyDescriptor<SystemActionStructure> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<SystemActionStructure>(
            new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
            o => LastMergedDatePropertyMetadata,
            obj => obj.LastMergedDate,
            (obj, val) => obj.LastMergedDate = val);

        #endregion

        #region Properties

        /// <summary>
        /// Backing field for Name. Load, undo-deserialize and the undo delegates write it directly,
        /// so only SetName applies normalization and clash handling.
        /// </summary>
        private string _name;
        /// <summary>
        /// Backing field for CreatedBy, written directly by the load and undo paths.
        /// </summary>
        private string _createdBy;
        /// <summary>
        /// Backing field for LastModifiedBy.
        /// </summary>
        private string _lastModifiedBy;
        /// <summary>
        /// Holds default(DateTime) until a setter, loader or undo reader assigns it.
        /// </summary>
        private DateTime _lastModifiedDate;
        /// <summary>
        /// Backing field for LastMergedBy.
        /// </summary>
        private string _lastMergedBy;
        /// <summary>
        /// Backing field for LastMergedDate. Like LastModifiedDate, it starts as default(DateTime).
        /// </summary>
        private DateTime _lastMergedDate;

        /// <summary>
        /// Always returns the singleton Kind instance, whatever the object's state.
        /// </summary>
        public sealed override AbstractStructureKind AbstractStructureKind
        {
            get { return AbstractStructureKind<Kind>.Instance; }
        }

        /// <summary>
        /// All setters follow one order: normalize, compare, lock, record undo, write, notify.
        /// Notification happens inside the write lock.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            // Names are normalized before comparing, so input differing only in emptiness handling
            // or newlines counts as the same value.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // Only user edits go through clash resolution; merged values are taken as they come,
            // so a merge can set a name without it being adjusted.
            if (reason == SetReason.PropertyChanged)
            {
                // The comparison below uses the value NameClash returns, not the caller's input.
                // The stored name can therefore differ from what was passed in.
                value = NameClash(this, value);
            }
            // An unchanged value does nothing: no lock, no undo entry, no events.
            if (_name != value)
            {
                // The lock is taken only after the cheap comparison, so repeated writes of an
                // unchanged name never contend for it.
                EnterWriteLock();

                try
                {

                    // The before-change callback receives the old Name and the new value, and runs
                    // before the undo record so the field still holds the old name.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        // When the owning space sets SkipOnBeforeNameChange, the callback is
                        // skipped, but undo, the write and the update still happen.
                        CallOnBeforeNameChange(Name, value, reason);
                    }

                    // The undo record is created before the field is written, so the getter it
                    // uses still returns the previous name.
                    Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    // Written only after the undo record exists. Reordering these two lines would
                    // make undo capture the new name as the old one.
                    _name = value;
                    // Raised after the field changes, so listeners that read Name already see the
                    // new value.
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    // Runs even if the callback, undo recording or notification throws, so the
                    // lock taken above is always released.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Static delegates shared by all instances. Undo uses them to read and restore the field,
        /// and restoring through the setter writes _name directly, without normalization or
        /// NameClash.
        /// </summary>
        private static readonly Func<SystemActionStructure, string> _nameGetter = obj => obj._name;
        private static readonly Action<SystemActionStructure, string> _nameSetter = (obj, val) => obj._name = val;

        /// <summary>
        /// Read-only from outside. Changes go through SetName, which picks the reason that decides
        /// whether NameClash applies.
        /// </summary>
        public sealed override string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Always passes PropertyChanged. The constructors call this overload too, so a new
        /// structure's name is clash-checked and recorded for undo.
        /// </summary>
        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        /// <summary>
        /// The reason argument matches SetName's signature. MergeRegularProperties passes Merge and
        /// the CreatedBy setter passes PropertyChanged.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            // Normalized like Name, but with no clash check, since audit fields need not be
            // unique.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // Compares the normalized value, so input that normalizes to the current value leaves
            // the field, the undo stack and listeners untouched.
            if (_createdBy != value)
            {
                EnterWriteLock();

                try
                {
                    // Captures the old value through the getter delegate before the write below,
                    // in the same order SetName uses.
                    Undo.Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    // Notifies under the write lock, after the field already holds the new value.
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    // Releases the lock on every exit path from the try block.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Undo getter and setter for CreatedBy. They read and write the field directly.
        /// </summary>
        private static readonly Func<SystemActionStructure, string> _createdByGetter = obj => obj._createdBy;
        private static readonly Action<SystemActionStructure, string> _createdBySetter = (obj, val) => obj._createdBy = val;

        /// <summary>
        /// Public read and write property. Writes always use SetReason.PropertyChanged.
        /// </summary>
        public string CreatedBy
        {
            get { return _createdBy; }
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Same steps as SetCreatedBy, applied to LastModifiedBy and its metadata.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            // Normalized before comparing, so a change that only affects newlines or emptiness is
            // not recorded.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastModifiedBy != value)
            {
                EnterWriteLock();

                try
                {
                    // Undo record taken while the field still holds the previous value.
                    Undo.Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    // Paired with the EnterWriteLock above through finally.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Undo delegates for LastModifiedBy.
        /// </summary>
        private static readonly Func<SystemActionStructure, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        private static readonly Action<SystemActionStructure, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;

        /// <summary>
        /// Writes route through SetLastModifiedBy with PropertyChanged.
        /// </summary>
        public string LastModifiedBy
        {
            get { return _lastModifiedBy; }
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// DateTime equality compares ticks only and ignores DateTimeKind. A new value that differs
        /// only in Kind, such as the same instant marked Utc instead of Local, counts as unchanged
        /// and is not stored.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            // DateTime values are compared directly; no normalization is applied.
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();

                try
                {
                    // Old date captured for undo before it is overwritten.
                    Undo.Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    // Lock released even if undo recording or notification throws.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Undo delegates for LastModifiedDate.
        /// </summary>
        private static readonly Func<SystemActionStructure, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        private static readonly Action<SystemActionStructure, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;

        /// <summary>
        /// Writes use PropertyChanged. DateTime has no normalization step.
        /// </summary>
        public DateTime LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Same steps as SetCreatedBy, applied to LastMergedBy.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason)
        {
            // Same normalization as the other string fields before comparing.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastMergedBy != value)
            {
                EnterWriteLock();

                try
                {
                    // Undo captures the previous merge author before the write.
                    Undo.Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    // Paired release of the write lock.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Undo delegates for LastMergedBy.
        /// </summary>
        private static readonly Func<SystemActionStructure, string> _lastMergedByGetter = obj => obj._lastMergedBy;
        private static readonly Action<SystemActionStructure, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;

        /// <summary>
        /// Writes route through SetLastMergedBy with PropertyChanged.
        /// </summary>
        public string LastMergedBy
        {
            get { return _lastMergedBy; }
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Same tick-only DateTime comparison as SetLastModifiedDate, so a change of Kind alone is
        /// ignored.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            if (_lastMergedDate != value)
            {
                EnterWriteLock();

                try
                {
                    // Previous merge date captured for undo first.
                    Undo.Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    // Paired release of the write lock.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Undo delegates for LastMergedDate.
        /// </summary>
        private static readonly Func<SystemActionStructure, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        private static readonly Action<SystemActionStructure, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

        /// <summary>
        /// Writes route through SetLastMergedDate with PropertyChanged.
        /// </summary>
        public DateTime LastMergedDate
        {
            get { return _lastMergedDate; }
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
        }


        /// <summary>
        /// Structures owned by a system action are always read-only.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A direct cast, so a parent of any other type throws InvalidCastException, while a null
        /// parent comes back as null. Kind.IsAllowedInKind limits parents to system-action kinds.
        /// </summary>
        public Flows.AbstractSystemAction Parent
        {
            get { return (Flows.AbstractSystemAction)GetParent(); }
        }

        /// <summary>
        /// Runs the action with the owning system action as the parent.
        /// </summary>
        public sealed override void Execute(ParentDependentAction action)
        {
            // Relies on Parent's cast, so the action always receives the owner typed as a system
            // action.
            action.Execute<SystemActionStructure>(Parent, this);
        }

        /// <summary>
        /// Double dispatch, so visitors get the concrete type.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Gives recursive visitors the concrete type on entry. The returned result is passed back
        /// unchanged.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        /// <summary>
        /// Exit counterpart of CallOnEnterOfVisitor, also dispatched on the concrete type.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Built once on first access and cached; base descriptors come first, then this
                // type's own.
                if (properties == null)
                {
                    // ToArray fixes the list, so later reads neither re-run base.Properties nor
                    // rebuild the concatenation.
                    properties = base.Properties.Concat(new PropertyDescriptor[]
                    {
                        NamePropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor
                    }).ToArray();
                }
                // Returns the same cached array on every later call for this instance.
                return properties;
            }
        }

        /// <summary>
        /// Own descriptors are checked by name first; any other name goes to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // Uses ordinal, case-sensitive string equality. For example, "name" matches none of
            // the six names here and falls through to the base lookup.
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            if (name == CreatedByPropertyDescriptor.Name)
            {
                return CreatedByPropertyDescriptor;
            }
            if (name == LastModifiedByPropertyDescriptor.Name)
            {
                return LastModifiedByPropertyDescriptor;
            }
            if (name == LastModifiedDatePropertyDescriptor.Name)
            {
                return LastModifiedDatePropertyDescriptor;
            }
            if (name == LastMergedByPropertyDescriptor.Name)
            {
                return LastMergedByPropertyDescriptor;
            }
            if (name == LastMergedDatePropertyDescriptor.Name)
            {
                return LastMergedDatePropertyDescriptor;
            }
            // Reached only when none of the six own descriptor names matched.
            return base.GetPropertyByName(name);
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Converts the parent with as, and the chained constructor then reads AsAbstractObject
        /// from the result. The parent must therefore implement
        /// IParent&lt;SystemActionStructure&gt;.
        /// </summary>
        public SystemActionStructure(Flows.AbstractSystemAction parent, string name) :
            this(parent as IParent<SystemActionStructure>, name)
        { }

        // Constructor for new objects; the typed constructor above routes through here.
        public SystemActionStructure(IParent<SystemActionStructure> parent, string name) : base(parent.AsAbstractObject)
        {
            // Collections are set before the name, so the object is complete when SetName raises
            // its update.
            _attributes = Collections.EmptySequence<SystemActionStructureAttribute>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // SetName enters the write lock again while this one is held, so the two calls nest.
            // The outer lock also covers OnAfterInit.
            EnterWriteLock();
            try
            {
                // Uses the PropertyChanged overload, so the initial name goes through NameClash
                // and gets an undo record, unlike the loader path.
                SetName(name);
                // Runs only after the name is set, inside the same lock.
                OnAfterInit();
            }
            finally
            {
                // Releases the outer lock even if SetName or OnAfterInit throws.
                ExitWriteLock();
            }
        }

        // Constructor for new objects whose key is already known (the signature elements of system actions).
        internal SystemActionStructure(Flows.AbstractSystemAction parent, ObjectKey key, string name) : base(parent, key)
        {
            // Same placeholder setup as the other constructors, done before the name is set.
            _attributes = Collections.EmptySequence<SystemActionStructureAttribute>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // Outer lock around SetName and OnAfterInit, as in the public constructor.
            EnterWriteLock();
            try
            {
                // The name is still clash-checked, even though the key was supplied by the caller.
                SetName(name);
                OnAfterInit();
            }
            finally
            {
                // Paired release of the outer lock.
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used only by Kind for loading and merging. It takes no lock, calls no setter and leaves
        /// the name and audit fields at their defaults.
        /// </summary>
        private SystemActionStructure(ObjectKey key)
            : base(key)
        {
            // Collections start as empty placeholders so they are never null before loading fills
            // them.
            _attributes = Collections.EmptySequence<SystemActionStructureAttribute>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
        }

        /// <summary>
        /// Rebuilds an object from undo data. It writes fields directly, so no undo entries, events
        /// or name-clash changes occur.
        /// </summary>
        public SystemActionStructure(IUndoDeserializer reader)
            : base(reader)
        {
            // Placeholders are set first so the object is consistent even if reading fails part
            // way.
            _attributes = Collections.EmptySequence<SystemActionStructureAttribute>();
            _metadata = Collections.EmptySequence<AbstractMetadata>();
            // Fields are read in exactly the order Serialize writes them, names and audit fields
            // first, then attributes, then metadata; changing one order without the other corrupts
            // undo data.
            reader.Read(out _name);
            // The audit strings follow the name in the same order Serialize writes them.
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            // The DateTime read sits between the two string reads, matching the writer.
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            // Last scalar value, read before the collections.
            reader.Read(out _lastMergedDate);
            // The attributes sequence is read after all six scalars.
            reader.Read(out _attributes);
            // A null read collection falls back to the empty placeholder, keeping the never-null
            // rule.
            if (_attributes == null)
            {
                // Restores the empty placeholder so later IsEmpty and Initialize calls see a
                // non-null sequence.
                _attributes = Collections.EmptySequence<SystemActionStructureAttribute>();
            }
            // Metadata is read last, matching the final write in Serialize.
            reader.Read(out _metadata);
            if (_metadata == null)
            {
                // Same null fallback as for attributes.
                _metadata = Collections.EmptySequence<AbstractMetadata>();
            }
        }

        /// <summary>
        /// Each field is written only if the writer asks for it, in the same order the undo reader
        /// reads them.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            // Base fields are written first. The undo constructor chains base(reader) before its
            // own reads, so the two orders line up.
            base.Serialize(writer);
            // Each write is keyed by the same static metadata object that names the property
            // elsewhere, so the writer can filter property by property.
            if (writer.ShouldSerialize(NamePropertyMetadata))
            {
                writer.Write(_name);
            }

            if (writer.ShouldSerialize(CreatedByPropertyMetadata))
            {
                writer.Write(_createdBy);
            }

            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata))
            {
                writer.Write(_lastModifiedBy);
            }

            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata))
            {
                writer.Write(_lastModifiedDate);
            }

            if (writer.ShouldSerialize(LastMergedByPropertyMetadata))
            {
                writer.Write(_lastMergedBy);
            }

            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata))
            {
                writer.Write(_lastMergedDate);
            }

            if (writer.ShouldSerialize(AttributesCollectionMetadata))
            {
                // Writes the current sequence through the public property, which returns the same
                // field the undo reader fills.
                writer.Write(Attributes);
            }

            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {
                writer.Write(Metadata);
            }
        }

        /// <summary>
        /// Property values are assigned directly to the fields, bypassing setters, so loading
        /// creates no undo entries, no events and no name-clash changes.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            // Base attributes are loaded first, then the six own values, in descriptor order.
            base.LoadPropertyAttributes(loader);
            // Direct field assignment, so a loaded name that clashes is kept exactly as stored.
            _name = loader.GetString(NamePropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            // Dates are read with the DateTime getter, the string fields with GetString.
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
        }

        /// <summary>
        /// Each value is saved only when ShouldSave approves it for this object and property, in
        /// the same order LoadPropertyAttributes reads them.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata))
            {
                // Writes the raw field, not the Name property, although the two hold the same
                // value.
                saver.AddAttribute(NamePropertyMetadata, _name);
            }

            if (saver.ShouldSave(this, CreatedByPropertyMetadata))
            {
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }

            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata))
            {
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }

            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
            {
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }

            if (saver.ShouldSave(this, LastMergedByPropertyMetadata))
            {
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }

            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata))
            {
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
        }

        /// <summary>
        /// Base children load first, then attributes, then metadata. Each collection is loaded only
        /// if the loader accepts its metadata.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(AttributesCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Attributes);
            }

            if (loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, CollectionIndex.Metadata);
            }
        }

        /// <summary>
        /// Passes each collection with its count, attributes before metadata, after the base
        /// children.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, AttributesCollectionMetadata))
            {
                // The count comes from the current sequence, which may still be the empty
                // placeholder with zero entries.
                saver.SaveChildren(this, AttributesCollectionMetadata, Attributes, Attributes.Count);
            }

            if (saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }
        }

        #endregion

        #region Merge and Refresh Methods

        /// <summary>
        /// After a merge, change events are raised only for properties the merge actually set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // Base properties raise their events first, then own properties in declaration order.
            base.CallEventsForMergedProperties(wasSet);
            // The predicate reports whether the merge set this property. Unset properties raise no
            // event.
            if (wasSet(NamePropertyMetadata))
            {
                OnPropertyUpdate(NamePropertyMetadata);
            }

            if (wasSet(CreatedByPropertyMetadata))
            {
                OnPropertyUpdate(CreatedByPropertyMetadata);
            }

            if (wasSet(LastModifiedByPropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedByPropertyMetadata);
            }

            if (wasSet(LastModifiedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            }

            if (wasSet(LastMergedByPropertyMetadata))
            {
                OnPropertyUpdate(LastMergedByPropertyMetadata);
            }

            if (wasSet(LastMergedDatePropertyMetadata))
            {
                OnPropertyUpdate(LastMergedDatePropertyMetadata);
            }
        }

        /// <summary>
        /// Each property is either recorded as skipped or taken from the matched foreign object
        /// with the Merge reason, which bypasses name-clash resolution.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            // Base properties are merged before this type's own.
            base.MergeRegularProperties(skippedProperties);
            // The match is cast to this type; the merge engine pairs only objects of the same
            // kind.
            SystemActionStructure match = (SystemActionStructure)Match.ForeignObject;

            // A skipped property is added to the caller's set and left unchanged. Otherwise the
            // foreign value is applied with SetReason.Merge.
            if (Match.SkipProperty(NamePropertyMetadata))
                skippedProperties.Add(NamePropertyMetadata);
            else
                SetName(match.Name, SetReason.Merge);

            // Audit values are normalized by their setters but never clash-checked, so a foreign
            // value is stored after normalization alone.
            if (Match.SkipProperty(CreatedByPropertyMetadata))
                skippedProperties.Add(CreatedByPropertyMetadata);
            else
                SetCreatedBy(match.CreatedBy, SetReason.Merge);

            if (Match.SkipProperty(LastModifiedByPropertyMetadata))
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            else
                SetLastModifiedBy(match.LastModifiedBy, SetReason.Merge);

            // Dates are copied with the tick-only DateTime comparison, so a foreign date differing
            // only in Kind leaves the local value in place.
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            else
                SetLastModifiedDate(match.LastModifiedDate, SetReason.Merge);

            if (Match.SkipProperty(LastMergedByPropertyMetadata))
                skippedProperties.Add(LastMergedByPropertyMetadata);
            else
                SetLastMergedBy(match.LastMergedBy, SetReason.Merge);

            // Last of the six own properties handled, matching declaration order.
            if (Match.SkipProperty(LastMergedDatePropertyMetadata))
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            else
                SetLastMergedDate(match.LastMergedDate, SetReason.Merge);
        }

        #endregion

        #region Scope

        /// <summary>
        /// Builds a new entry on every call, wrapping this object with the given parent and
        /// context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new SystemActionStructureScopeEntry(parent, context, this);
        }

        /// <summary>
        /// Adds only a typed accessor for the owner. All lookup behaviour comes from
        /// AbstractStructureScopeEntry.
        /// </summary>
        private class SystemActionStructureScopeEntry : AbstractStructureScopeEntry
        {
            private SystemActionStructure Owner
            {
                // Casts the base's OwnerObject, which the constructor below sets to a
                // SystemActionStructure.
                get { return (SystemActionStructure)OwnerObject; }
            }

            public SystemActionStructureScopeEntry(ScopeEntry parent, AbstractObject context, SystemActionStructure owner)
              : base(parent, context, owner)
            {
            }
        }

        /// <summary>
        /// Builds a new cache bound to this structure each time the base asks for one.
        /// </summary>
        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new SystemActionStructureScopeCache(this);
        }

        /// <summary>
        /// Scope cache for this structure. Its only own member is the typed Owner accessor.
        /// </summary>
        private class SystemActionStructureScopeCache : AbstractStructureScopeCache
        {
            private SystemActionStructure Owner
            {
                // Casts the base owner field, which is always a SystemActionStructure because the
                // constructor takes only that type.
                get { return (SystemActionStructure)owner; }
            }

            public SystemActionStructureScopeCache(SystemActionStructure owner)
            : base(owner)
            {
            }

            /// <summary>
            /// Adds no entries beyond those the base adds.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        #endregion

        #region Refresh Model

        /// <summary>
        /// Adds no refresh work of its own. Every argument passes to the base unchanged.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }
        #endregion

        #region IObjectWithWritableName Members

        /// <summary>
        /// A structure must always have a name.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional
        {
            get { return false; }
        }

        /// <summary>
        /// Exposes the same static descriptor that the class uses for name editing.
        /// </summary>
        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor
        {
            get { return NamePropertyDescriptor; }
        }

        #endregion

        #region Load/Refresh Properties

        /// <summary>
        /// Eight entries: the six own property descriptors, then wrappers for the attributes and
        /// metadata collections, in that order.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    // Built once per type and shared. The PropertyCollection getter calls this
                    // inside its lock.
                    specificProperties = new List<IPropertyDescriptor>() {

                        NamePropertyDescriptor,

                        CreatedByPropertyDescriptor,

                        LastModifiedByPropertyDescriptor,

                        LastModifiedDatePropertyDescriptor,

                        LastMergedByPropertyDescriptor,

                        LastMergedDatePropertyDescriptor,

                        new ChildrenWrapperPropertyDescriptor( CollectionIndex.Attributes , "Attributes"),

                        new ChildrenWrapperPropertyDescriptor( CollectionIndex.Metadata , "Metadata"),

                    };
                }
                // Returns the same list instance on every call, so callers must not modify it.
                return specificProperties;
            }
        }

        /// <summary>
        /// Builds the combined list once per type. For example, one inherited entry plus eight
        /// specific ones gives nine entries before reordering.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock on the type guards the lazy build of the shared lists so concurrent
                // callers build them only once.
                lock (typeof(SystemActionStructure))
                {
                    // Filled only on first use and shared after that.
                    if (inheritedProperties == null)
                    {
                        // Description is the only inherited property listed for this type.
                        inheritedProperties = new List<IPropertyDescriptor>()
                        {
                            DescriptionPropertyDescriptor,
                    };
                    }
                    // Built only once. Later calls return the already reordered list without
                    // reordering it again.
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        // Inherited entries come first, so reordering starts from the
                        // inherited-then-specific order.
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // The combined list is inherited properties, then specific ones, then
                        // reordered by CustomizePropertiesOrder.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    // Every caller receives the same list instance.
                    return propertyCollection;
                }
            }
        }
        #endregion

        #region AddModelFeatures
        /// <summary>
        /// Base usages are reported first, then this type's metadata check.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            // Any metadata child whose kind has no model feature, or a feature other than
            // ElementsMetadata, records a usage of ElementsMetadata.
            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                // Any stops at the first match, so the usage is added at most once, with a null
                // descriptor, however many children qualify. For example, no metadata children
                // adds nothing, while one child whose kind has no feature adds one usage.
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }
        #endregion

        /// <summary>
        /// A lazy cast view over the current Attributes sequence. It reflects the sequence at
        /// enumeration time.
        /// </summary>
        public override IEnumerable<AbstractStructureAttribute> StructureAttributes
        {
            get { return Attributes.Cast<AbstractStructureAttribute>(); }
        }

        /// <summary>
        /// Lets base code find the attributes collection without knowing this concrete type.
        /// </summary>
        protected override CollectionMetadata GetAttributesCollectionMetadata()
        {
            return AttributesCollectionMetadata;
        }

        /// <summary>
        /// Lets shared name-handling code in the base reach this type's name metadata.
        /// </summary>
        public override PropertyMetadata GetNamePropertyMetadata()
        {
            return NamePropertyMetadata;
        }

        /// <summary>
        /// Returns the same static descriptor used by IObjectWithWritableName.
        /// </summary>
        public override PropertyDescriptor GetNamePropertyDescriptor()
        {
            return NamePropertyDescriptor;
        }

        #region Children
        /// <summary>
        /// The type parameter is named Type, so typeof(Type) here means the type argument, not
        /// System.Type. This is an iterator, so nothing runs, not even the final check, until the
        /// result is enumerated.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // The indirect lookup may find intermediate objects in attributes as well as metadata,
            // unlike the direct lookup below, which checks metadata only.
            if (typeof(Type) == typeof(AbstractAttribute))
            {
                // Matching is exact. A derived type such as SystemActionStructureAttribute matches
                // no branch and falls to the final check.
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractStructureAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
            {
                // Metadata is yielded before attributes.
                yield return MetadataCollectionMetadata;
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferedByName))
            {
                yield return AttributesCollectionMetadata;
            }
            else
            {
                // For any other type no collection is yielded; the type is only checked against
                // the element-selector types.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }
        /// <summary>
        /// Same exact-type matching and deferred execution as the indirect lookup above.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode()]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(AbstractAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractStructureAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
            {
                // Directly, intermediate objects live only in the metadata collection.
                yield return MetadataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferedByName))
            {
                yield return AttributesCollectionMetadata;
            }
            else
            {
                // Yields nothing. It only performs the element-selector type check, and only when
                // enumerated.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// Starts as the shared empty placeholder. It is replaced on first add, during load
        /// initialization or when undo data is read.
        /// </summary>
        private ISSSequence<SystemActionStructureAttribute> _attributes = Collections.EmptySequence<SystemActionStructureAttribute>();

        /// <summary>
        /// The public getter returns the field as it is, which may still be the placeholder. Only
        /// this class can assign it.
        /// </summary>
        public ISSSequence<SystemActionStructureAttribute> Attributes
        {
            get { return _attributes; }
            private set
            {
                // The undo record is made only when a different sequence instance is assigned, not
                // when its contents change.
                if (!ReferenceEquals(_attributes, value))
                {
                    // Records the old sequence instance for undo. No collection update is raised
                    // here; callers raise their own.
                    Undo.Operations.CreateChangeField(this, _attributesGetter, _attributesSetter);
                    _attributes = value;
                }
            }
        }

        /// <summary>
        /// Undo delegates that swap the whole attributes sequence instance.
        /// </summary>
        private static readonly Func<SystemActionStructure, ISSSequence<SystemActionStructureAttribute>> _attributesGetter = obj => obj._attributes;
        private static readonly Action<SystemActionStructure, ISSSequence<SystemActionStructureAttribute>> _attributesSetter = (obj, val) => obj._attributes = val;

        /// <summary>
        /// Starts as the shared empty metadata placeholder, like the attributes field.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();

        /// <summary>
        /// Same rules as Attributes: public getter, private setter with undo only when the
        /// reference changes.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get { return _metadata; }
            private set
            {
                // Reference comparison, so assigning the same sequence instance records nothing.
                if (!ReferenceEquals(_metadata, value))
                {
                    // The old metadata sequence is captured before it is replaced.
                    Undo.Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// Undo delegates that swap the whole metadata sequence instance.
        /// </summary>
        private static readonly Func<SystemActionStructure, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<SystemActionStructure, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;


        /// <summary>
        /// Reconciles child order with the matched foreign object after the base has done its own.
        /// Attributes are handled before metadata.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            // Cast as in MergeRegularProperties; the foreign object supplies the order to follow.
            SystemActionStructure match = (SystemActionStructure)Match.ForeignObject;
            // Order merging is skipped for an excluded or null collection; a ChildMoved update is
            // raised only when MergeOrderWith reports a change.
            if (!Match.SkipProperty(CollectionIndex.Attributes) && Attributes != null && Attributes.MergeOrderWith(match.Attributes))
            {
                // The update carries no change metadata or owner and does not ignore change
                // tracking.
                OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
            // Same skip, null check and reporting rule as for attributes, applied to metadata.
            if (!Match.SkipProperty(CollectionIndex.Metadata) && Metadata != null && Metadata.MergeOrderWith(match.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
            }
        }

        /// <summary>
        /// Three collections in a fixed order: the inherited text resources, then attributes, then
        /// metadata.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // Text resources come from the base type and are listed before this type's own
                // collections.
                yield return TextResourcesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return MetadataCollectionMetadata;
            }
        }

        /// <summary>
        /// Each own collection needs both a kind match and the child kind's own IsAllowedIn check.
        /// Other indices defer to the base.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {

                case CollectionIndex.Attributes:
                    {
                        // The kind must be exactly this structure's attribute kind and also
                        // allowed in this parent.
                        return childKind == AbstractStructureAttributeKind<SystemActionStructureAttribute.Kind>.Instance && childKind.IsAllowedIn(this);
                    }

                case CollectionIndex.Metadata:
                    {
                        // Any kind derived from AbstractMetadataKind passes the type test, unlike
                        // attributes, which require one exact kind instance.
                        return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
                    }

                default:
                    // Collections not declared here are judged by the base rules.
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// Returns the attributes or metadata field directly for its own indices and defers every
        /// other index to the base.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {

                // Returns the raw field, which may still be the empty placeholder.
                case CollectionIndex.Attributes:
                    return _attributes;

                case CollectionIndex.Metadata:
                    return _metadata;

                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        /// <summary>
        /// The capacity covers only the incoming children. Existing system entries are added on top
        /// of it.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {

                case CollectionIndex.Attributes:
                    {
                        // When collections that hold system objects may be writable, a collection
                        // at this point must be read-only or belong to an index that may contain
                        // system objects; otherwise it must still be the read-only placeholder set
                        // by the constructor.
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            DebugExtensions.MustBeTrue(_attributes.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_attributes.IsReadOnly);
                        }

                        // An empty placeholder is replaced by a fresh sequence sized for the
                        // incoming children. A non-empty one already holds system-structure
                        // attributes, so those are carried over into a sequence with room for
                        // both, e.g. 3 existing plus a capacity of 5 gives a capacity of 8, and
                        // loaded children are appended after them.
                        if (_attributes.IsEmpty())
                        {
                            // A new, writable sequence replaces the placeholder before any loaded
                            // child is added.
                            _attributes = Collections.CreateSSSequence<SystemActionStructureAttribute>(this, AttributesCollectionMetadata, capacity);
                        }
                        else
                        {
                            // Only attributes that came from the system structure may already be
                            // present before loading; anything else here means the collection was
                            // filled by an unexpected path.
                            DebugExtensions.MustBeTrue(_attributes.All(x => x.FromSystemStructure));
                            ISSSequence<SystemActionStructureAttribute> originalCollection = _attributes;
                            _attributes = Collections.CreateSSSequence<SystemActionStructureAttribute>(this, AttributesCollectionMetadata, capacity + originalCollection.Count);
                            _attributes.AddAll(originalCollection);
                        }
                        // Returns so the base initializer does not also run for this index.
                        return;
                    }

                case CollectionIndex.Metadata:
                    {
                        // Same read-only check as for attributes, applied to the metadata
                        // collection.
                        if (FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                        {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                        }

                        // Existing system-structure metadata is kept ahead of loaded entries, with
                        // capacity grown by the existing count.
                        if (_metadata.IsEmpty())
                        {
                            // Fresh metadata sequence sized for the incoming children.
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                        }
                        else
                        {
                            DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                            ISSSequence<AbstractMetadata> originalCollection = _metadata;
                            _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + originalCollection.Count);
                            // Existing system-structure metadata is copied in first, so loaded
                            // entries follow it.
                            _metadata.AddAll(originalCollection);
                        }
                        // Stops before the base initializer, as the attributes branch does.
                        return;
                    }

                default:
                    // Indices not owned here are initialized by the base.
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    return;
            }
        }

        /// <summary>
        /// The empty placeholder counts as empty, so callers need not tell a placeholder apart from
        /// a real sequence with no entries.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {

                case CollectionIndex.Attributes:
                    return Attributes.IsEmpty();

                case CollectionIndex.Metadata:
                    return Metadata.IsEmpty();

                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// Adds an attribute child. The scope-cache flag is taken from isLazyLoading, and the
        /// notifications below follow once the change is complete.
        /// </summary>
        void IParent<SystemActionStructureAttribute>.AddChild(SystemActionStructureAttribute child, bool isLazyLoading)
        {
            // The collection is initialized and the child added inside the scope-cache change so
            // name lookups see the new child; Initialize swaps the read-only empty placeholder for
            // a real sequence on first add, and the swap is recorded for undo through the private
            // setter.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Attributes = Attributes.Initialize(this, AttributesCollectionMetadata);
                Attributes.Add(child).AndCheckResult();
            });

            // Notifications run after the scope-cache change has completed, so listeners see the
            // child already in place.
            OnAfterChildAdded(child);
            // Raised after OnAfterChildAdded, with no change metadata or owner.
            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Removes an attribute child. Its position is captured first, then the scope-cache change
        /// is made, then listeners are notified.
        /// </summary>
        void IParent<SystemActionStructureAttribute>.RemoveChild(SystemActionStructureAttribute child)
        {
            // The index is taken before removal because it is passed to OnAfterChildRemoved
            // afterwards; AndCheckResult fails if the child is not in this collection.
            int indexInParent = Attributes.IndexOf(child).AndCheckResult();
            // Removal always passes false for lazy loading, unlike AddChild, which forwards its
            // flag.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                // Removes by the index captured before the scope-cache change began.
                Attributes.RemoveAt(indexInParent);
            });
            // The collection update is raised before OnAfterChildRemoved, the reverse of the add
            // path.
            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            // Receives the old position, which no longer matches any entry once the child is
            // removed.
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards the original change metadata, its owner and the tracking flag unchanged, so the
        /// source of a nested change reaches this structure's listeners.
        /// </summary>
        void IParent<SystemActionStructureAttribute>.OnChildUpdate(SystemActionStructureAttribute child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner,
            bool ignoreChangeTracking)
        {
            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every attribute child belongs to the same collection, so the child argument is not
        /// inspected.
        /// </summary>
        CollectionMetadata IParent<SystemActionStructureAttribute>.GetChildCollectionMetadata(SystemActionStructureAttribute child)
        {
            return AttributesCollectionMetadata;
        }

        /// <summary>
        /// Returns the live sequence, which may still be the empty placeholder.
        /// </summary>
        ISSCollection<SystemActionStructureAttribute> IParent<SystemActionStructureAttribute>.GetChildCollection(SystemActionStructureAttribute child)
        {
            return Attributes;
        }

        /// <summary>
        /// Metadata counterpart of the attribute AddChild. Initialize may swap the placeholder,
        /// which the private setter records for undo.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            // Same ordering as adding an attribute: initialize and add under the scope-cache
            // change, then notify.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = Metadata.Initialize(this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            });

            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        /// <summary>
        /// Metadata counterpart of the attribute RemoveChild, using the same capture, remove and
        /// notify order.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            // Index captured before removal for the after-removal callback.
            int indexInParent = Metadata.IndexOf(child).AndCheckResult();
            // As for attributes, lazy loading is always false for removal.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                Metadata.RemoveAt(indexInParent);
            });
            // Collection update first, then the after-removal callback with the captured index.
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards nested metadata changes upward with their original change metadata, owner and
        /// tracking flag.
        /// </summary>
        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner,
            bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        /// <summary>
        /// Every metadata child maps to the one metadata collection.
        /// </summary>
        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }

        /// <summary>
        /// Returns the live metadata sequence, possibly the placeholder.
        /// </summary>
        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }

        /// <summary>
        /// Routes a kind to the collection that would hold it, using the same tests as
        /// AcceptsKindInCollection but without the IsAllowedIn check.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Attributes are matched by exact kind; any metadata kind maps to the metadata
            // collection; everything else goes to the base.
            if (kind == AbstractStructureAttributeKind<SystemActionStructureAttribute.Kind>.Instance)
            {
                return AttributesCollectionMetadata;
            }
            else if (kind is AbstractMetadataKind)
            {
                return MetadataCollectionMetadata;
            }

            // Reached for kinds that match neither own collection, such as text resources.
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion
    }
}

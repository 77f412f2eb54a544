#nullable disable
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;

namespace ServiceStudio.Model
{
    public sealed partial class ReferenceStructure : AbstractStructure,
        BridaNia.Model.Types.IRecordTypeSignature,
        BridaNia.Model.Data.IStructureSignature,
        BridaNia.Model.Logic.Aggregates.IDataSource,
        ITopLevelReferenceElement,
        ISignatureVisibleReferenceElement,
        IObjectWithWritableOriginalName,
        IObjectWithWritableName,
        IObjectWithDescription,
        IObjectWithChangeTracking,
        IParent<ReferenceStructureAttribute>
    {
        /// <summary>
        /// Static and shared by every instance: built once by SpecificPropertyCollection from this
        /// type's own descriptors plus a wrapper for the attributes children.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Static combined list, with the inherited descriptors first and then the specific ones,
        /// reordered once by CustomizePropertiesOrder; it is built under the type lock in
        /// PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Per-instance cache for Properties, holding the base descriptors followed by the ten
        /// declared here; it stays null until Properties is first read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Static list holding only the description descriptor, which PropertyCollection places
        /// ahead of the specific descriptors.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        #region Fields and Metadatas

        #region name
        /// <summary>
        /// Written directly only by loading, by the undo constructor and through the setter
        /// delegate; every other change goes through SetName so normalising, undo and events
        /// happen.
        /// </summary>
        private string _name;
        /// <summary>
        /// These two delegates let Operations.CreateChangeField read and write the field directly,
        /// without going through SetName; the other properties use the same getter and setter
        /// pairing.
        /// </summary>
        private static readonly Func<ReferenceStructure, string> _nameGetter = obj => obj._name;
        private static readonly Action<ReferenceStructure, string> _nameSetter = (obj, val) => obj._name = val;

        /// <summary>
        /// The metadata is the key that ShouldSave, ShouldSerialize, the loader, merge's
        /// SkipProperty and refresh's wasSet all use for this property; its boolean flags are
        /// positional, so each one must be checked against the constructor when the line is copied.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, String.Empty,
            false, false, false, false, false, true, true, false, false, false, false, true, false, false);
        /// <summary>
        /// The descriptor's setter calls the public SetName, so a change made through the property
        /// editor gets the same clash-renaming as a direct call; its default-value delegate returns
        /// null.
        /// </summary>
        public static readonly PropertyDescriptor NamePropertyDescriptor = new NamePropertyDescriptor<ReferenceStructure>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Name, "Name", "Name", null, null,
                false, false, false, true, true, false, false, delegate(IObject obj) { return null; }, null),
            delegate(ReferenceStructure o) { return NamePropertyMetadata; },
            obj => obj.Name,
            (obj, val) => obj.SetName(val));

        #endregion

        #region createdBy
        /// <summary>
        /// Holds the creator's name as plain text; it is written with the same normalising as the
        /// other text fields.
        /// </summary>
        private string _createdBy;
        private static readonly Func<ReferenceStructure, string> _createdByGetter = obj => obj._createdBy;
        private static readonly Action<ReferenceStructure, string> _createdBySetter = (obj, val) => obj._createdBy = val;

        /// <summary>
        /// Unlike the name metadata, the third argument here is false; the flags after it are
        /// positional and are kept as given.
        /// </summary>
        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, String.Empty,
            false, false, false, false, true, false, true, false, true, false, false, false, false, true);
        /// <summary>
        /// The setter goes through the CreatedBy property, which always passes PropertyChanged; the
        /// trailing false is the extra StringPropertyDescriptor argument that the other text
        /// descriptors here also pass.
        /// </summary>
        public static readonly PropertyDescriptor CreatedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceStructure>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy, "CreatedBy", "Created By", null, null,
                false, false, false, false, false, true, false, delegate(IObject obj) { return null; }, null),
            delegate(ReferenceStructure o) { return CreatedByPropertyMetadata; },
            obj => obj.CreatedBy,
            (obj, val) => obj.CreatedBy = val,
            false);

        #endregion

        #region lastModifiedBy
        /// <summary>
        /// Holds who last modified the structure; like the other audit fields it is only read and
        /// written, never computed, by the code here.
        /// </summary>
        private string _lastModifiedBy;
        private static readonly Func<ReferenceStructure, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        private static readonly Action<ReferenceStructure, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;

        public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, String.Empty,
            false, false, false, false, true, false, true, false, true, false, false, false, false, true);
        /// <summary>
        /// Same shape as the created-by descriptor, with the display name "Last Modified By" and
        /// the LastModifiedBy property type.
        /// </summary>
        public static readonly PropertyDescriptor LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceStructure>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null,
                false, false, false, false, false, true, false, delegate(IObject obj) { return null; }, null),
            delegate(ReferenceStructure o) { return LastModifiedByPropertyMetadata; },
            obj => obj.LastModifiedBy,
            (obj, val) => obj.LastModifiedBy = val,
            false);

        #endregion

        #region lastModifiedDate
        /// <summary>
        /// A new object starts at default(DateTime), which equals DateTime.MinValue, so the field
        /// already matches the descriptor's default value.
        /// </summary>
        private DateTime _lastModifiedDate;
        private static readonly Func<ReferenceStructure, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        private static readonly Action<ReferenceStructure, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;

        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, String.Empty,
            false, false, false, false, true, false, true, false, true, false, false, false, false, true);
        /// <summary>
        /// Date descriptors take no trailing text flag; the default-value delegate returns
        /// DateTime.MinValue.
        /// </summary>
        public static readonly PropertyDescriptor LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceStructure>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null,
                false, false, false, false, false, true, false, delegate(IObject obj) { return DateTime.MinValue; }, null),
            delegate(ReferenceStructure o) { return LastModifiedDatePropertyMetadata; },
            obj => obj.LastModifiedDate,
            (obj, val) => obj.LastModifiedDate = val);

        #endregion

        #region lastMergedBy
        /// <summary>
        /// Holds who last merged the structure; MergeRegularProperties copies it from the foreign
        /// object like any other property.
        /// </summary>
        private string _lastMergedBy;
        private static readonly Func<ReferenceStructure, string> _lastMergedByGetter = obj => obj._lastMergedBy;
        private static readonly Action<ReferenceStructure, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;

        public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, String.Empty,
            false, false, false, false, true, false, true, false, true, false, false, false, false, true);
        /// <summary>
        /// Text descriptor like the other audit names, with the LastMergedBy property type.
        /// </summary>
        public static readonly PropertyDescriptor LastMergedByPropertyDescriptor = new StringPropertyDescriptor<ReferenceStructure>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null,
                false, false, false, false, false, true, false, delegate(IObject obj) { return null; }, null),
            delegate(ReferenceStructure o) { return LastMergedByPropertyMetadata; },
            obj => obj.LastMergedBy,
            (obj, val) => obj.LastMergedBy = val,
            false);

        #endregion

        #region lastMergedDate
        /// <summary>
        /// Starts at DateTime.MinValue, the same value the descriptor reports as its default.
        /// </summary>
        private DateTime _lastMergedDate;
        private static readonly Func<ReferenceStructure, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        private static readonly Action<ReferenceStructure, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

        public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, String.Empty,
            false, false, false, false, true, false, true, false, true, false, false, false, false, true);
        /// <summary>
        /// Date descriptor for the merge date; its setter goes through the public property and so
        /// through SetLastMergedDate.
        /// </summary>
        public static readonly PropertyDescriptor LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<ReferenceStructure>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null,
                false, false, false, false, false, true, false, delegate(IObject obj) { return DateTime.MinValue; }, null),
            delegate(ReferenceStructure o) { return LastMergedDatePropertyMetadata; },
            obj => obj.LastMergedDate,
            (obj, val) => obj.LastMergedDate = val);

        #endregion

        #region originalKey
        /// <summary>
        /// Loaded earlier than the other attributes by LoadCriticalPropertyAttributes;
        /// ValidateProperties treats it as mandatory, and a change to it drops the cached unique id
        /// during refresh.
        /// </summary>
        private ObjectKey _originalKey;
        private static readonly Func<ReferenceStructure, ObjectKey> _originalKeyGetter = obj => obj._originalKey;
        private static readonly Action<ReferenceStructure, ObjectKey> _originalKeySetter = (obj, val) => obj._originalKey = val;

        public static readonly PropertyMetadata OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, String.Empty,
            true, false, false, false, false, false, false, true, false, false, false, false, false, true);
        /// <summary>
        /// Uses the generic descriptor typed on ObjectKey with the Entity property type, rather
        /// than a text or date descriptor.
        /// </summary>
        public static readonly PropertyDescriptor OriginalKeyPropertyDescriptor = new PropertyDescriptor<ReferenceStructure,ObjectKey>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Entity, "OriginalKey", "OriginalKey", null, null,
                false, false, false, false, false, false, false, delegate(IObject obj) { return null; }, null),
            delegate(ReferenceStructure o) { return OriginalKeyPropertyMetadata; },
            obj => obj.OriginalKey,
            (obj, val) => obj.OriginalKey = val);

        #endregion

        #region originalName
        /// <summary>
        /// Text field kept next to the name; CustomizePropertiesOrder places its descriptor right
        /// after the name's.
        /// </summary>
        private string _originalName;
        private static readonly Func<ReferenceStructure, string> _originalNameGetter = obj => obj._originalName;
        private static readonly Action<ReferenceStructure, string> _originalNameSetter = (obj, val) => obj._originalName = val;

        public static readonly PropertyMetadata OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", "OriginalName", true, String.Empty,
            false, false, false, false, false, false, false, true, false, false, false, true, false, false);
        /// <summary>
        /// Text descriptor for the original name, with the Text property type and a null default.
        /// </summary>
        public static readonly PropertyDescriptor OriginalNamePropertyDescriptor = new StringPropertyDescriptor<ReferenceStructure>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "OriginalName", "Original Name", null, null,
                false, false, false, true, true, false, false, delegate(IObject obj) { return null; }, null),
            delegate(ReferenceStructure o) { return OriginalNamePropertyMetadata; },
            obj => obj.OriginalName,
            (obj, val) => obj.OriginalName = val,
            false);

        #endregion

        #region fullSignatureHash
        /// <summary>
        /// Starts as the all-zero Guid, the same value the descriptor returns as its default.
        /// </summary>
        private Guid _fullSignatureHash;
        private static readonly Func<ReferenceStructure, Guid> _fullSignatureHashGetter = obj => obj._fullSignatureHash;
        private static readonly Action<ReferenceStructure, Guid> _fullSignatureHashSetter = (obj, val) => obj._fullSignatureHash = val;

        /// <summary>
        /// The second name argument here is empty, unlike the name, audit and original-key metadata
        /// above; the same holds for the compatibility hash.
        /// </summary>
        public static readonly PropertyMetadata FullSignatureHashPropertyMetadata = new PropertyMetadata("FullSignatureHash", "", false, String.Empty,
            false, false, false, false, false, false, true, false, false, false, false, false, false, true);
        /// <summary>
        /// Typed on Guid with the UUID property type; the default-value delegate returns
        /// default(Guid).
        /// </summary>
        public static readonly PropertyDescriptor FullSignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceStructure,Guid>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.UUID, "FullSignatureHash", "FullSignatureHash", null, null,
                false, false, false, false, false, false, false, delegate(IObject obj) { return default(Guid); }, null),
            delegate(ReferenceStructure o) { return FullSignatureHashPropertyMetadata; },
            obj => obj.FullSignatureHash,
            (obj, val) => obj.FullSignatureHash = val);

        #endregion

        #region compatibilitySignatureHash
        /// <summary>
        /// Second hash field, handled exactly like the full signature hash in every setter, save,
        /// load, serialize and merge path.
        /// </summary>
        private Guid _compatibilitySignatureHash;
        private static readonly Func<ReferenceStructure, Guid> _compatibilitySignatureHashGetter = obj => obj._compatibilitySignatureHash;
        private static readonly Action<ReferenceStructure, Guid> _compatibilitySignatureHashSetter = (obj, val) => obj._compatibilitySignatureHash = val;

        public static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata("CompatibilitySignatureHash", "", false, String.Empty,
            false, false, false, false, false, false, true, false, false, false, false, false, false, true);
        /// <summary>
        /// Same descriptor shape as the full signature hash, differing only in the getter and
        /// setter it wraps.
        /// </summary>
        public static readonly PropertyDescriptor CompatibilitySignatureHashPropertyDescriptor = new PropertyDescriptor<ReferenceStructure,Guid>(
            new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.UUID, "CompatibilitySignatureHash", "CompatibilitySignatureHash", null, null,
                false, false, false, false, false, false, false, delegate(IObject obj) { return default(Guid); }, null),
            delegate(ReferenceStructure o) { return CompatibilitySignatureHashPropertyMetadata; },
            obj => obj.CompatibilitySignatureHash,
            (obj, val) => obj.CompatibilitySignatureHash = val);

        #endregion

        #region Attributes
        /// <summary>
        /// Starts as the shared empty placeholder; InitializeCollectionDuringLoad or AddChild's
        /// Initialize call installs a real sequence owned by this object, and each constructor
        /// resets it to the placeholder.
        /// </summary>
        private ISSSequence<ReferenceStructureAttribute> _attributes = Collections.EmptySequence<ReferenceStructureAttribute>(); // Attributes
        /// <summary>
        /// The private Attributes setter hands these delegates to the undo operations, so swapping
        /// the sequence instance can be undone.
        /// </summary>
        private static readonly Func<ReferenceStructure, ISSSequence<ReferenceStructureAttribute>> _attributesGetter = obj => obj._attributes;
        private static readonly Action<ReferenceStructure, ISSSequence<ReferenceStructureAttribute>> _attributesSetter = (obj, val) => obj._attributes = val;
        /// <summary>
        /// The one child collection's metadata, reused by the children lookups, save, load,
        /// serialize, merge ordering and every collection update event; its kind type is
        /// ReferenceStructureAttribute.Kind.
        /// </summary>
        public static readonly CollectionMetadata AttributesCollectionMetadata = new CollectionMetadata(BridaNia.Model.Implementation.CollectionIndex.Attributes, "Attributes", false, false, true, false, true, true, false,
            null, "All", false, typeof(ReferenceStructureAttribute.Kind), true, false, false, true, false, true, false, false, false, false);
        #endregion
        #endregion

        #region Signatures

        /// <summary>
        /// OfType filters lazily, so each enumeration reads the current sequence and drops any
        /// attribute that does not implement the signature interface.
        /// </summary>
        IEnumerable<BridaNia.Model.Types.IAttributeSignature> BridaNia.Model.Types.IRecordTypeSignature.Attributes
        {
            get { return Attributes.OfType<BridaNia.Model.Types.IAttributeSignature>(); }
        }

        /// <summary>
        /// The structure-signature view exposes the audit fields read-only; writes still have to go
        /// through the public properties.
        /// </summary>
        string BridaNia.Model.Data.IStructureSignature.CreatedBy { get { return CreatedBy; } }

        string BridaNia.Model.Data.IStructureSignature.LastMergedBy { get { return LastMergedBy; } }

        DateTime BridaNia.Model.Data.IStructureSignature.LastMergedDate { get { return LastMergedDate; } }

        string BridaNia.Model.Data.IStructureSignature.LastModifiedBy { get { return LastModifiedBy; } }

        DateTime BridaNia.Model.Data.IStructureSignature.LastModifiedDate { get { return LastModifiedDate; } }

        /// <summary>
        /// Writable through the interface; the setter calls the public SetName, so the value is
        /// normalised and may be renamed to avoid a clash.
        /// </summary>
        string BridaNia.Model.Data.IStructureSignature.Name
        {
            get { return Name; }
            set { SetName(value); }
        }

        /// <summary>
        /// Second lazy projection of the same sequence, filtered to the structure-attribute
        /// signature type.
        /// </summary>
        IEnumerable<BridaNia.Model.Data.IStructureAttributeSignature> BridaNia.Model.Data.IStructureSignature.Attributes
        {
            get { return Attributes.OfType<BridaNia.Model.Data.IStructureAttributeSignature>(); }
        }

        #endregion

        /// <summary>
        /// Returns the singleton kind for Kind, so comparisons elsewhere can use reference equality
        /// on it.
        /// </summary>
        public sealed override AbstractStructureKind AbstractStructureKind
        {
            get { return AbstractStructureKind<Kind>.Instance; }
        }

        #region Setters

        /// <summary>
        /// Single path for every name change: the public SetName, the interface setter, the
        /// descriptor setter and the constructor pass PropertyChanged, while MergeRegularProperties
        /// passes Merge.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            // Normalises the name before comparing, so a value that differs only by newlines or
            // emptiness handling does not count as a change.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // Only user edits get a clash-free name; merge and other reasons keep the incoming
            // name as given, even if it collides.
            if (reason == SetReason.PropertyChanged)
                value = AbstractObject.NameClash(this, value);
            // An unchanged value skips the lock, the undo record and the update event entirely.
            if (_name != value)
            {
                // The finally block releases the lock even if the before-change call, the undo
                // record or a listener throws, so an exception cannot leave the write lock held.
                EnterWriteLock();
                try
                {
                    // The before-change notification can be turned off for the whole module, for
                    // example during bulk operations, but the undo record and the update still
                    // happen.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                        CallOnBeforeNameChange(Name, value, reason);
                    // The undo record must be created before the field is overwritten, because it
                    // captures the old value through the getter.
                    Operations.CreateChangeField<ReferenceStructure, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    // Listeners are notified only after the new value is stored, and still inside
                    // the write lock.
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Like the other simple setters, this normalises the text, records undo, stores the value
        /// and raises the update, all under the write lock; the reason argument is not used here.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // Unlike SetName, no clash check runs here, whatever the reason; an equal value after
            // normalising does nothing.
            if (_createdBy != value)
            {
                EnterWriteLock();
                try
                {
                    // The undo record is taken before the store so that it captures the previous
                    // value; the update then follows inside the lock.
                    Operations.CreateChangeField<ReferenceStructure, string>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same steps as SetCreatedBy: normalise, compare, and then undo, store and notify under
        /// the write lock.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceStructure, string>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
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
        /// Dates are compared directly, with no normalising step; DateTime.MinValue is the
        /// descriptor's default.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            // DateTime equality compares ticks only, so a value that differs only in its Kind
            // counts as unchanged and is not stored.
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceStructure, DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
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
        /// Same text-setter steps as the other audit names; merge reaches it directly with the
        /// Merge reason.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceStructure, string>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            // Dates are compared as given, with no normalising, so only a different tick count
            // triggers undo and the update.
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceStructure, DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Changing the original key during a merge or import invalidates the unique id later in
        /// InnerRefreshState, not here.
        /// </summary>
        private void SetOriginalKey(ObjectKey value, SetReason reason)
        {
            // Any difference according to ObjectKey's inequality operator triggers undo and the
            // update; the refresh step, not this setter, reacts to the key change.
            if (_originalKey != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceStructure, ObjectKey>(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                    _originalKey = value;
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetOriginalName(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // Compared after normalising, like the name, but no clash check runs for the original
            // name.
            if (_originalName != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceStructure, string>(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
                    _originalName = value;
                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// An all-zero Guid is the descriptor's default value for both signature hashes.
        /// </summary>
        private void SetFullSignatureHash(Guid value, SetReason reason)
        {
            // Guid comparison is by value, so setting an equal Guid from another instance does
            // nothing.
            if (_fullSignatureHash != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceStructure, Guid>(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);
                    _fullSignatureHash = value;
                    OnPropertyUpdate(FullSignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        private void SetCompatibilitySignatureHash(Guid value, SetReason reason)
        {
            // Same steps as the full signature hash setter; the two hashes are stored
            // independently.
            if (_compatibilitySignatureHash != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceStructure, Guid>(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);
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

        #region Property Accessors

        /// <summary>
        /// There is no setter on Name, so every write has to choose a reason by calling SetName.
        /// </summary>
        public sealed override string Name
        {
            get { return _name; }
        }

        /// <summary>
        /// Passes PropertyChanged, so a name set this way may come back changed by
        /// AbstractObject.NameClash; read Name afterwards to get the stored value.
        /// </summary>
        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        /// <summary>
        /// These public setters all pass PropertyChanged; merge skips them and calls the private
        /// Set methods with the Merge reason instead.
        /// </summary>
        public string CreatedBy
        {
            get { return _createdBy; }
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }

        public string LastModifiedBy
        {
            get { return _lastModifiedBy; }
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
        }

        public DateTime LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
        }

        public string LastMergedBy
        {
            get { return _lastMergedBy; }
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
        }

        public DateTime LastMergedDate
        {
            get { return _lastMergedDate; }
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
        }

        public ObjectKey OriginalKey
        {
            // The original key can be set freely here; ValidateProperties reports it when it is
            // missing.
            get { return _originalKey; }
            set { SetOriginalKey(value, SetReason.PropertyChanged); }
        }

        public string OriginalName
        {
            get { return _originalName; }
            set { SetOriginalName(value, SetReason.PropertyChanged); }
        }

        public Guid FullSignatureHash
        {
            get { return _fullSignatureHash; }
            set { SetFullSignatureHash(value, SetReason.PropertyChanged); }
        }

        public Guid CompatibilitySignatureHash
        {
            get { return _compatibilitySignatureHash; }
            set { SetCompatibilitySignatureHash(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The structure reports itself as user-deletable while also read-only; both are fixed
        /// answers.
        /// </summary>
        public override bool CanBeUserDeleted { get { return true; } }

        public override bool IsReadOnly { get { return true; } }

        /// <summary>
        /// The cast throws if the parent is any other type; Kind.IsAllowedInKind only admits
        /// Reference parents.
        /// </summary>
        public Reference Parent
        {
            get { return (Reference)GetParent(); }
        }

        #endregion

        #region Visitors and Actions

        public sealed override void Execute(ParentDependentAction action)
        {
            // Hands the Reference parent and this object to the action, so the action sees both
            // levels at once.
            action.Execute<ReferenceStructure>(Parent, this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion

        #region Property Lookup

        /// <summary>
        /// The base descriptors come first, then the ten declared here in field order;
        /// GetPropertyByName keeps its own separate list.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // The combined descriptor array is built once on first use and then cached.
                if (properties == null)
                {
                    // ToArray fixes the contents at first read, so later changes to
                    // base.Properties are not reflected in this cache.
                    properties = BridaNia.RuntimeCommon.CollectionsExtensions.Concat<PropertyDescriptor>(base.Properties, new PropertyDescriptor[]
                        {
                            NamePropertyDescriptor,
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor,
                            OriginalKeyPropertyDescriptor,
                            OriginalNamePropertyDescriptor,
                            FullSignatureHashPropertyDescriptor,
                            CompatibilitySignatureHashPropertyDescriptor
                        }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Compares ordinally against each own descriptor's name before asking the base, so a base
        /// property with the same name is shadowed; for example "OriginalName" returns
        /// OriginalNamePropertyDescriptor and an unknown name falls through to the base.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == NamePropertyDescriptor.Name)
                return NamePropertyDescriptor;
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
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Besides the base checks, a missing original key is reported as a validation message.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            // The base checks run first, then the original key is checked; both report through the
            // same addMessage callback.
            base.ValidateProperties(addMessage);
            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        #endregion

        #region Children

        /// <summary>
        /// Every interface or base type an attribute implements must be listed, or searches for
        /// that type will skip this structure's children; other types go to the selector check.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            // Any of the listed types yields only the attributes collection; because this is an
            // iterator, neither branch runs until the result is enumerated.
            if (typeof(Type) == typeof(AbstractAttribute)
                || typeof(Type) == typeof(AbstractStructureAttribute)
                || typeof(Type) == typeof(IObjectWithDefaultValue)
                || typeof(Type) == typeof(IObjectWithPropertiesReferedByName)
                || typeof(Type) == typeof(IObjectWithTypeProperty)
                || typeof(Type) == typeof(IObjectWithWritableName)
                || typeof(Type) == typeof(IReferedByName)
                || typeof(Type) == typeof(IReferenceElement)
                || typeof(Type) == typeof(ISignatureVisibleReferenceElement)
                || typeof(Type) == typeof(IUserVisibleReferenceElement))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            // For any other type nothing is yielded; the check call runs only when the caller
            // enumerates the empty result.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(AbstractAttribute)
                || typeof(Type) == typeof(AbstractStructureAttribute)
                || typeof(Type) == typeof(IObjectWithDefaultValue)
                || typeof(Type) == typeof(IObjectWithPropertiesReferedByName)
                || typeof(Type) == typeof(IObjectWithTypeProperty)
                || typeof(Type) == typeof(IObjectWithWritableName)
                || typeof(Type) == typeof(IReferedByName)
                || typeof(Type) == typeof(IReferenceElement)
                || typeof(Type) == typeof(ISignatureVisibleReferenceElement)
                || typeof(Type) == typeof(IUserVisibleReferenceElement))
            {
                yield return AttributesCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Never null after construction, loading or undo reading: the placeholder stands in when
        /// there are no children.
        /// </summary>
        public ISSSequence<ReferenceStructureAttribute> Attributes
        {
            get { return _attributes; }
            // The setter is private and compares by reference, so the undo record is created only
            // when a different sequence instance is installed, not when items change.
            private set
            {
                // Reference comparison only: an equal but distinct sequence still counts as a
                // change and is recorded for undo.
                if (!ReferenceEquals(_attributes, value))
                {
                    Operations.CreateChangeField<ReferenceStructure, ISSSequence<ReferenceStructureAttribute>>(this, _attributesGetter, _attributesSetter);
                    _attributes = value;
                }
            }
        }

        /// <summary>
        /// Child order is merged separately from property values; the collection update is raised
        /// only when the merge actually moved something.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            // The base order is merged first; this override adds only the attributes sequence.
            base.MergeSequencesOrder();
            // Assumes the match pairs this object with another ReferenceStructure; any other
            // foreign type throws here.
            ReferenceStructure foreignObject = (ReferenceStructure)this.Match.ForeignObject;
            // A null attributes sequence is left untouched, so no reorder event is raised for it.
            if (!this.Match.SkipProperty((BridaNia.Model.Implementation.CollectionIndex)(ushort)54)
                && Attributes != null
                && SSCollectionsExtensions.MergeOrderWith<ReferenceStructureAttribute>(Attributes, foreignObject.Attributes))
                OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildMoved, null, null, false);
        }

        /// <summary>
        /// Attributes is the one child collection this type declares.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get { yield return AttributesCollectionMetadata; }
        }

        /// <summary>
        /// The attributes collection accepts only reference structure attributes, and only when
        /// that kind is also allowed under this object.
        /// </summary>
        public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            // Reference equality on the kind singleton means only that exact kind passes, and
            // IsAllowedIn is asked as well; other collection indexes go to the base.
            if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Attributes)
                return ReferenceEquals(childKind, AbstractStructureAttributeKind<ReferenceStructureAttribute.Kind>.Instance) && childKind.IsAllowedIn(this);
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// Returns the field itself, placeholder included; skipUnloadedObjects is only passed on to
        /// the base for other collections.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Attributes)
                return _attributes;
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Called by the loader before the children arrive; capacity is the number of children
        /// about to be loaded into this collection.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
        {
            // Collection index 54 is the attributes collection; the same number appears in the
            // collection metadata, merge, lookup and load code, and all of them must stay in step.
            if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Attributes)
            {
                // Before loading, the collection must still be the read-only placeholder, unless
                // the feature flag allows this collection to already hold system objects.
                if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    DebugExtensions.MustBeTrue(_attributes.IsReadOnly);
                else
                    DebugExtensions.MustBeTrue(_attributes.IsReadOnly || ModelExtensions.MayContainSystemObjects(collectionIndex));

                // With nothing present yet, a fresh sequence sized for the incoming children
                // replaces the shared empty placeholder.
                if (Collections.IsEmpty<ReferenceStructureAttribute>(_attributes))
                {
                    // For example, a capacity of 5 with an empty placeholder gives a new five-slot
                    // sequence owned by this object, and the method ends here.
                    _attributes = Collections.CreateSSSequence<ReferenceStructureAttribute>(this, AttributesCollectionMetadata, capacity);
                    return;
                }

                // Anything already in the collection before loading is expected to be system
                // attributes; they are kept at the front and the loaded attributes are appended
                // after them.
                DebugExtensions.MustBeTrue(_attributes.All(x => x.FromSystemStructure));
                // Keeps the old sequence so its system attributes can be copied into the new,
                // larger one.
                ISSSequence<ReferenceStructureAttribute> systemAttributes = _attributes;
                // Capacity is the loaded count plus the existing system attributes, for example 5
                // loaded plus 2 system gives room for 7 without growing.
                _attributes = Collections.CreateSSSequence<ReferenceStructureAttribute>(this, AttributesCollectionMetadata, capacity + systemAttributes.Count);
                ((C5.IExtensible<ReferenceStructureAttribute>)_attributes).AddAll(systemAttributes);
                // The loaded attributes are then added after the copied system ones, so the system
                // attributes keep the first positions.
                return;
            }
            // Other collection indexes belong to the base type.
            base.InitializeCollectionDuringLoad(collectionIndex, capacity);
        }

        public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
        {
            // Reads through the Attributes property; the placeholder counts as empty.
            if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Attributes)
                return Collections.IsEmpty<ReferenceStructureAttribute>(Attributes);
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        /// <summary>
        /// Initialize replaces the shared empty placeholder with a real sequence before the first
        /// add; AndCheckResult checks that Add reported success.
        /// </summary>
        void IParent<ReferenceStructureAttribute>.AddChild(ReferenceStructureAttribute child, bool isLazyLoading)
        {
            // The collection change runs inside this wrapper so scope caches that depend on the
            // children are kept consistent; lazy loading is passed through.
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                // The assignment goes through the private setter, so undo records a change only
                // when Initialize returns a different instance than before.
                Attributes = Collections.Initialize<ReferenceStructureAttribute>(Attributes, this, AttributesCollectionMetadata, null);
                DebugExtensions.AndCheckResult(((C5.IList<ReferenceStructureAttribute>)Attributes).Add(child));
            });
            // The after-added hook runs outside the scope-cache wrapper, followed by a
            // ChildCreated collection update.
            OnAfterChildAdded(child);
            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildCreated, null, null, false);
        }

        void IParent<ReferenceStructureAttribute>.RemoveChild(ReferenceStructureAttribute child)
        {
            // The index is taken before removal because OnAfterChildRemoved needs the child's old
            // position; AndCheckResult checks that the child was found.
            int indexInParent = DebugExtensions.AndCheckResult(((C5.IList<ReferenceStructureAttribute>)Attributes).IndexOf(child));
            // Removal is never treated as lazy loading, so false is passed to the wrapper.
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                ((C5.IList<ReferenceStructureAttribute>)Attributes).RemoveAt(indexInParent);
            });
            // Unlike AddChild, the collection update is raised before the after-child hook here.
            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildDeleted, null, null, false);
            // The child's previous index is passed on so the hook knows where the child was.
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<ReferenceStructureAttribute>.OnChildUpdate(ReferenceStructureAttribute child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            // Forwards the child's change as ChildUpdated, passing the originating metadata and
            // owner through so listeners can tell which child property changed.
            OnCollectionUpdate(AttributesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceStructureAttribute>.GetChildCollectionMetadata(ReferenceStructureAttribute child)
        {
            // Every child belongs to the attributes collection, so the child argument is not
            // inspected.
            return AttributesCollectionMetadata;
        }

        ISSCollection<ReferenceStructureAttribute> IParent<ReferenceStructureAttribute>.GetChildCollection(ReferenceStructureAttribute child)
        {
            // Returns the current sequence for any child, without checking that the child is
            // actually in it.
            return Attributes;
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            // Only the exact attribute kind singleton maps to the attributes collection; other
            // kinds go to the base.
            if (ReferenceEquals(kind, AbstractStructureAttributeKind<ReferenceStructureAttribute.Kind>.Instance))
                return AttributesCollectionMetadata;
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Converts the Reference to its parent interface and delegates, so both public
        /// constructors share one body.
        /// </summary>
        public ReferenceStructure(Reference parent, string name, ObjectKey originalKey, string originalName)
            : this((IParent<ReferenceStructure>)parent, name, originalKey, originalName)
        {
        }

        public ReferenceStructure(IParent<ReferenceStructure> parent, string name, ObjectKey originalKey, string originalName)
            : base(parent.AsAbstractObject)
        {
            _attributes = Collections.EmptySequence<ReferenceStructureAttribute>();
            // The setters below take the write lock again themselves while this outer lock is
            // held, so initialisation and OnAfterInit run as one locked unit.
            EnterWriteLock();
            try
            {
                // Uses PropertyChanged, so a new structure's name is normalised and may be renamed
                // if it clashes with another name.
                SetName(name);
                OriginalKey = originalKey;
                OriginalName = originalName;
                // Runs only after the name, key and original name are stored, so the hook sees the
                // initialised values.
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// For loading and merging only.
        /// </summary>
        private ReferenceStructure(ObjectKey key)
        : base(key)
        {
            // Name and key are left unset here; the loader fills the key in
            // LoadCriticalPropertyAttributes and the rest in LoadPropertyAttributes.
            _attributes = Collections.EmptySequence<ReferenceStructureAttribute>();
        }

        /// <summary>
        /// For undo only.
        /// </summary>
        public ReferenceStructure(IUndoDeserializer reader)
            : base(reader)
        {
            // Starts from the empty sequence so the object is usable even if reading stops before
            // the attributes collection.
            _attributes = Collections.EmptySequence<ReferenceStructureAttribute>();
            // Fields are read straight into their backing members, with no normalising, undo or
            // events.
            reader.Read(out _name);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _originalKey);
            reader.Read(out _originalName);
            reader.Read(out _fullSignatureHash);
            reader.Read(out _compatibilitySignatureHash);
            // Reads must follow the exact field order that Serialize writes, or every later field
            // is read into the wrong member; an attributes sequence that comes back null is
            // replaced with the shared empty sequence so callers never see null.
            reader.Read<ISSSequence<ReferenceStructureAttribute>>(out _attributes);
            if (_attributes == null) _attributes = Collections.EmptySequence<ReferenceStructureAttribute>();
        }

        /// <summary>
        /// Each field is written only when the writer asks for it, so the undo reader and this
        /// writer must agree on which fields were included; the order here must match the undo
        /// constructor.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            // The base writes its part first, matching the base(reader) call that runs before the
            // reads in the undo constructor.
            base.Serialize(writer);
            if (writer.ShouldSerialize(NamePropertyMetadata))
                writer.Write(_name);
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
            // Attributes are written last, matching the final read in the undo constructor.
            if (writer.ShouldSerialize(AttributesCollectionMetadata))
                writer.Write<ReferenceStructureAttribute>(Attributes);
        }

        /// <summary>
        /// The original key is not read here; it is loaded earlier by
        /// LoadCriticalPropertyAttributes so identity is known before the other properties.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            // The base attributes are read first; the fields here are then assigned directly, so
            // no normalising, undo records, clash renaming or update events happen during load.
            base.LoadPropertyAttributes(loader);
            _name = loader.GetString(NamePropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _originalName = loader.GetString(OriginalNamePropertyMetadata);
            _fullSignatureHash = loader.GetGuid(FullSignatureHashPropertyMetadata);
            _compatibilitySignatureHash = loader.GetGuid(CompatibilitySignatureHashPropertyMetadata);
        }

        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {
            base.LoadCriticalPropertyAttributes(loader);
            // Only the original key is read at this stage; every other property waits for
            // LoadPropertyAttributes.
            _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            // Each attribute is written only when the saver asks for it, with the same metadata
            // the loader uses to read it back.
            if (saver.ShouldSave(this, NamePropertyMetadata))
                saver.AddAttribute(NamePropertyMetadata, _name);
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
            // The extra true argument applies only to the original key, unlike the other
            // attributes.
            if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
                saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata))
                saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
            if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata))
                saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash);
            if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata))
                saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash);
        }
        /// <summary>
        /// Attribute children are loaded only when the loader asks for that collection.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            // The collection is identified by its numeric index when it is loaded, while saving
            // uses AttributesCollectionMetadata.
            if (loader.ShouldLoad(AttributesCollectionMetadata))
                loader.LoadChildren(this, (BridaNia.Model.Implementation.CollectionIndex)(ushort)54);
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            // Passes the current count along with the sequence, so the saver can size its output.
            if (saver.ShouldSave(this, AttributesCollectionMetadata))
                saver.SaveChildren<ReferenceStructureAttribute>(this, AttributesCollectionMetadata, Attributes, Attributes.Count);
        }


        #endregion

        #region Properties

        /// <summary>
        /// Indicates if a Reference is unavailable.
        /// </summary>
        public bool Unavailable
        {
            // True only when there is at least one unavailable reference; null counts as
            // available.
            get { return this.UnavailableReferences != null && !this.UnavailableReferences.IsEmpty(); }
        }


        /// <summary>
        /// Read by Unavailable; the code here does not save, serialize or merge this list.
        /// </summary>
        public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
        public bool? PendingHiddenStatus { get; set; }

        /// <summary>
        /// Reports false for this type in all cases.
        /// </summary>
        bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced { get { return false; } }

        #endregion

        #region Merge

        /// <summary>
        /// Raises update events after a merge only for the properties that were actually set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            // The base events are raised first; each own property then raises one update if merge
            // set it.
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata))
                OnPropertyUpdate(NamePropertyMetadata);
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
        /// <summary>
        /// Each property is either copied from the matched foreign object with the Merge reason, so
        /// no name-clash renaming happens, or recorded as skipped for the caller.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            // The base properties are merged first, then the ten declared here in field order.
            base.MergeRegularProperties(skippedProperties);

            // As in MergeSequencesOrder, the match is assumed to pair this object with another
            // ReferenceStructure.
            ReferenceStructure foreignObject = (ReferenceStructure)this.Match.ForeignObject;
            // A skipped property keeps its current value and is added to skippedProperties;
            // otherwise SetName with Merge copies the foreign name without clash renaming.
            if (this.Match.SkipProperty(NamePropertyMetadata))
                skippedProperties.Add(NamePropertyMetadata);
            else
                this.SetName(foreignObject.Name, SetReason.Merge);
            if (this.Match.SkipProperty(CreatedByPropertyMetadata))
                skippedProperties.Add(CreatedByPropertyMetadata);
            else
                this.SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);
            if (this.Match.SkipProperty(LastModifiedByPropertyMetadata))
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            else
                this.SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);
            if (this.Match.SkipProperty(LastModifiedDatePropertyMetadata))
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            else
                this.SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);
            if (this.Match.SkipProperty(LastMergedByPropertyMetadata))
                skippedProperties.Add(LastMergedByPropertyMetadata);
            else
                this.SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);
            if (this.Match.SkipProperty(LastMergedDatePropertyMetadata))
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            else
                this.SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);
            // The key copied here is what InnerRefreshState later sees through wasSet, which drops
            // the cached unique id.
            if (this.Match.SkipProperty(OriginalKeyPropertyMetadata))
                skippedProperties.Add(OriginalKeyPropertyMetadata);
            else
                this.SetOriginalKey(foreignObject.OriginalKey, SetReason.Merge);
            if (this.Match.SkipProperty(OriginalNamePropertyMetadata))
                skippedProperties.Add(OriginalNamePropertyMetadata);
            else
                this.SetOriginalName(foreignObject.OriginalName, SetReason.Merge);
            if (this.Match.SkipProperty(FullSignatureHashPropertyMetadata))
                skippedProperties.Add(FullSignatureHashPropertyMetadata);
            else
                this.SetFullSignatureHash(foreignObject.FullSignatureHash, SetReason.Merge);
            if (this.Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata))
                skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
            else
                this.SetCompatibilitySignatureHash(foreignObject.CompatibilitySignatureHash, SetReason.Merge);
        }

        #endregion

        #region Refresh

        public sealed override ServiceStudio.Scope.ScopeEntry AsScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context)
        {
            // Each call creates a new scope entry wrapping this object with the given parent and
            // context.
            return new ReferenceStructureScopeEntry(parent, context, this);
        }

        protected override ServiceStudio.Scope.ScopeCache CreateTopLevelScopeEntriesCache()
        {
            // The top-level cache is a ReferenceStructureScopeCache, which adds nothing to the
            // base cache.
            return new ReferenceStructureScopeCache(this);
        }

        /// <summary>
        /// A changed original key makes the cached unique id stale, so it is dropped before the
        /// base refresh runs.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // Checked before anything else so later refresh steps do not use an id built from the
            // old key.
            if (wasSet(OriginalKeyPropertyMetadata))
                InvalidateUniqueId();

            // Extra import work runs only for imported objects, and before the base refresh.
            if (reason == RefreshReason.ImportedObject)
                this.RefreshStateAfterImport(additionalDataGetter);
            // The base refresh runs last, after the unique id and import steps above.
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        #endregion

        /// <summary>
        /// The name is required for this type.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional { get { return false; } }
        /// <summary>
        /// Gives callers that only know the writable-name interface the same descriptor that the
        /// class exposes statically.
        /// </summary>
        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }

        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                // Built once and reused; the last entry shows the attributes collection in the
                // property editor.
                if (specificProperties == null)
                {
                    // The ten descriptors follow field order, with the attributes wrapper after
                    // them, for CustomizePropertiesOrder to adjust.
                    specificProperties = new List<PropertyDescriptors.IPropertyDescriptor>()
                               {
                                    NamePropertyDescriptor,
                                    CreatedByPropertyDescriptor,
                                    LastModifiedByPropertyDescriptor,
                                    LastModifiedDatePropertyDescriptor,
                                    LastMergedByPropertyDescriptor,
                                    LastMergedDatePropertyDescriptor,
                                    OriginalKeyPropertyDescriptor,
                                    OriginalNamePropertyDescriptor,
                                    FullSignatureHashPropertyDescriptor,
                                    CompatibilitySignatureHashPropertyDescriptor,
                                    new ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Attributes, "Attributes")
                               };
                }

                return specificProperties;

            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The lock on the type guards the lazily built lists from racing first callers;
                // inheritedProperties is filled before it is combined with the specific ones.
                lock (typeof(ReferenceStructure))
                {
                    // Both lists are built only when still null, so after the first call the same
                    // static lists are returned.
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>() 
                                                            {   AbstractNamedRecord.DescriptionPropertyDescriptor 
                                                            };
                    }
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        // The inherited description comes first and the specific descriptors
                        // follow; for example, before reordering the list reads Description, Name,
                        // CreatedBy and so on down to the attributes wrapper.
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // Reordering happens once, when the list is built, so
                        // CustomizePropertiesOrder's result is shared by every instance.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        #region Interface INameableStructure extended
        /// <summary>
        /// An upcast over the live sequence: every attribute passes, and each enumeration sees the
        /// current children.
        /// </summary>
        public override IEnumerable<AbstractStructureAttribute> StructureAttributes { get { return Attributes.Cast<AbstractStructureAttribute>(); } }

        /// <summary>
        /// Reference structures are never hidden, and setting this always throws.
        /// </summary>
        public bool Hidden { get { return false; } set { throw new InvalidOperationException(); } }

        protected override CollectionMetadata GetAttributesCollectionMetadata()
        {
            // Gives the base type the same collection metadata that the rest of this file uses for
            // the attributes.
            return ReferenceStructure.AttributesCollectionMetadata;
        }
        protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
        {
            // The base order is applied first, then one move.
            base.CustomizePropertiesOrder(properties);
            // Places the original name directly after the name in the property editor.
            properties.MoveAfter(OriginalNamePropertyDescriptor, NamePropertyDescriptor);
        }
         
        public override PropertyMetadata GetNamePropertyMetadata()
        {
            // Both name accessors return the same static metadata and descriptor used throughout
            // this file.
            return NamePropertyMetadata;
        }

        public override PropertyDescriptor GetNamePropertyDescriptor()
        {
            return NamePropertyDescriptor;
        }
        #endregion

        #region Kind

        /// <summary>
        /// Both the loader and merge use the private key constructor, which starts with an empty
        /// attributes sequence.
        /// </summary>
        public sealed class Kind : AbstractStructureKind<ReferenceStructure.Kind>
        {
            /// <summary>
            /// The tag name and the display name differ: "ReferenceStructure" for the first,
            /// "Structure" for the second.
            /// </summary>
            public override string TagName { get { return "ReferenceStructure"; } }

            public override string DisplayName { get { return "Structure"; } }

            /// <summary>
            /// Loading gets an object with only its key and the empty attributes placeholder, and
            /// the loader fills the rest.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new ReferenceStructure(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new ReferenceStructure(key);
            }

            /// <summary>
            /// A reference structure may sit only directly under a Reference, in addition to the
            /// base rules.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Both the base rule and the exact Reference kind must agree; any other parent
                // kind is rejected.
                return BaseIsAllowedInKind(parentKind) && ReferenceEquals(parentKind, AbstractObjectKind<Reference.Kind>.Instance);
            }

            /// <summary>
            /// Fixed answers describing this kind to the rest of the model; none depend on the
            /// instance.
            /// </summary>
            public override bool IsCompilationUnit { get { return true; } }

            public override bool StoresTextResources { get { return false; } }

            public override string DocName { get { return "StructureReference"; } }

            public override bool CountReferers { get { return true; } }

            public override bool DocSummary { get { return true; } }

            public override bool IsTopLevelReferenceElement { get { return true; } }

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                // Reports the EntityIndex software unit class for this kind.
                get { return BridaNia.Model.Implementation.SoftwareUnitClass.EntityIndex; }
            }

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                // Yields the inherited unique id, disabled, description and folder pairs first,
                // then the ten own pairs in field order; the description uses its default
                // metadata.
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNamedRecord.DescriptionPropertyDescriptor, AbstractNamedRecord.DescriptionPropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractStructure.FolderPropertyDescriptor, AbstractStructure.FolderPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceStructure.NamePropertyDescriptor, ReferenceStructure.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceStructure.CreatedByPropertyDescriptor, ReferenceStructure.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceStructure.LastModifiedByPropertyDescriptor, ReferenceStructure.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceStructure.LastModifiedDatePropertyDescriptor, ReferenceStructure.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceStructure.LastMergedByPropertyDescriptor, ReferenceStructure.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceStructure.LastMergedDatePropertyDescriptor, ReferenceStructure.LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceStructure.OriginalKeyPropertyDescriptor, ReferenceStructure.OriginalKeyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceStructure.OriginalNamePropertyDescriptor, ReferenceStructure.OriginalNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceStructure.FullSignatureHashPropertyDescriptor, ReferenceStructure.FullSignatureHashPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ReferenceStructure.CompatibilitySignatureHashPropertyDescriptor, ReferenceStructure.CompatibilitySignatureHashPropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                // This kind declares no runtime properties.
                get { return Enumerable.Empty<Triplet<string, bool, string>>(); }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                // Matches ChildCollections on the instance: the attributes collection is the only
                // child collection.
                get { yield return ReferenceStructure.AttributesCollectionMetadata; }
            }

            /// <summary>
            /// Falls back to resolving the referenced top-level element when the base import finds
            /// nothing.
            /// </summary>
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                // The fallback runs only when the base returns null, resolving the referenced
                // top-level element from the referer, the original identifier and the importer.
                return base.CreateReferenceOnImport(args)
                    ?? ImportExtensions.GetTopLevelReferenceOrReferenceElementOnImport(args.Referer, args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                // The base data is set first; the cast holds because ReferenceStructure implements
                // ITopLevelReferenceElement.
                ImportExtensions.SetAdditionalData((ITopLevelReferenceElement)self, additionalDataSetter, forReference);
            }
        }

        /// <summary>
        /// Turns a reference structure into its parent Reference kind while it still appears to
        /// users as a structure.
        /// </summary>
        public sealed class FromReferenceStructureToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceStructureToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind
            {
                // Source and perceived target are both the ReferenceStructure kind; only the
                // actual target differs.
                get { return AbstractStructureKind<ReferenceStructure.Kind>.Instance; }
            }

            public override AbstractObjectKind TargetKind
            {
                // The real target is the Reference kind.
                get { return AbstractObjectKind<Reference.Kind>.Instance; }
            }

            public override AbstractObjectKind PerceivedTargetKind
            {
                get { return AbstractStructureKind<ReferenceStructure.Kind>.Instance; }
            }
        }

        #endregion

        #region Scope

        private class ReferenceStructureScopeCache : AbstractStructure.AbstractStructureScopeCache
        {
            private ReferenceStructure Owner
            {
                // Casts the base owner back to this type.
                get { return (ReferenceStructure)owner; }
            }

            public ReferenceStructureScopeCache(ReferenceStructure owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Adds no entries beyond the base structure's.
            /// </summary>
            protected override void AddEntries()
            {
                // Calls only the base, so the cache holds exactly the base structure's entries.
                base.AddEntries();
            }
        }

        private class ReferenceStructureScopeEntry : AbstractStructure.AbstractStructureScopeEntry
        {
            private ReferenceStructure Owner
            {
                // Casts the owner object back to this type.
                get { return (ReferenceStructure)OwnerObject; }
            }

            /// <summary>
            /// Passes parent, context and owner straight to the base entry.
            /// </summary>
            public ReferenceStructureScopeEntry(ServiceStudio.Scope.ScopeEntry parent, AbstractObject context, ReferenceStructure owner)
                : base(parent, context, owner)
            {
            }
        }

        #endregion
    }
}

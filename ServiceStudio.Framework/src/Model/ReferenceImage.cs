/*
 * Models an image that sits under a Reference parent. It adds, on top of the AbstractImage base, a
 * Hidden flag, audit fields for who created, modified and merged it and when, an original key and
 * name, two signature hashes, and a child collection of ReferenceLocalizedImage. Each edit goes
 * through a private Set method: it normalizes strings, skips unchanged values, records an undo
 * field change under the write lock and raises a property update. Public setters pass
 * PropertyChanged and merge passes Merge. Static metadata and descriptors drive generic property
 * access, validation, undo serialization, XML save and load, and merge events, so the field lists
 * in these paths must stay in step. The nested Kind creates instances for load and merge and
 * allows only a Reference as parent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Drawing;
using System.Text.RegularExpressions;

using ServiceStudio.Common;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.CopyPaste;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Commands;
using ServiceStudio.Verify;
using ServiceStudio.Scope;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using BridaNia.RuntimeCommon;
using ServiceStudio.Merge;
using BridaNia.Model.UI;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model {
    public sealed partial class ReferenceImage: AbstractImage, IImageSignature, ITopLevelReferenceElement, IReferenceObjectReferredInLightweightExpressions, IParent<ReferenceLocalizedImage> {
        /// <summary>
        /// Backing fields are read and written both by the instance properties and by the static
        /// getter and setter delegates further down. The delegates touch them directly, so any new
        /// field needs a matching delegate pair for undo.
        /// </summary>
        private bool _hidden;
        private string _createdBy;
        private string _lastModifiedBy;
        private DateTime _lastModifiedDate;
        private string _lastMergedBy;
        private DateTime _lastMergedDate;
        private ObjectKey _originalKey;
        private string _originalName;
        private Guid _fullSignatureHash;
        private Guid _compatibilitySignatureHash;
        /// <summary>
        /// Starts as the shared empty collection. A real collection is put in place only when a
        /// child is added or when the collection is set up during load.
        /// </summary>
        private ISSCollection<ReferenceLocalizedImage> _localizedImages = Collections.EmptyCollection<ReferenceLocalizedImage>();
        /// <summary>
        /// Per-instance cache of the descriptor array built on the first read of Properties. Once
        /// set it is never rebuilt, so later changes to base.Properties are not seen by this
        /// instance.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Shared by all instances and built on first use. It holds the descriptors specific to
        /// this class plus a wrapper descriptor for the localized-image collection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Shared list of the eight inherited descriptors that PropertyCollection puts before the
        /// specific ones.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Shared, reordered union of the inherited and specific descriptor lists, built once under
        /// the type lock in PropertyCollection and then returned unchanged.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;

        #region IImageSignature

        /// <summary>
        /// The explicit IImageSignature members forward to the public properties, so signature
        /// consumers and model code read the same stored values.
        /// </summary>
        string IImageSignature.CreatedBy {
            get {
                return CreatedBy;
            }
        }

        string IImageSignature.LastMergedBy {
            get {
                return LastMergedBy;
            }
        }

        DateTime IImageSignature.LastMergedDate {
            get {
                return LastMergedDate;
            }
        }

        string IImageSignature.LastModifiedBy {
            get {
                return LastModifiedBy;
            }
        }

        DateTime IImageSignature.LastModifiedDate {
            get {
                return LastModifiedDate;
            }
        }

        /// <summary>
        /// OfType yields only the localized images that implement ILocalizedImageSignature and
        /// skips any null entries. The result is a lazy view over the live collection, not a copy.
        /// </summary>
        IEnumerable<ILocalizedImageSignature> IImageSignature.LocalizedImages {
            get {
                // The sequence is evaluated on each enumeration, so it reflects children added or
                // removed after this getter was called.
                return LocalizedImages.OfType<ILocalizedImageSignature>();
            }
        }

        #endregion

        #region AbstractObject implementation

        /// <summary>
        /// Returns the singleton for the nested Kind, so kind comparisons elsewhere can use
        /// reference identity.
        /// </summary>
        public sealed override AbstractImageKind AbstractImageKind {
            get { return AbstractImageKind<Kind>.Instance; }
        }

        /// <summary>
        /// Callers that ask for the name metadata get the overridden copy, which differs from the
        /// base default in two flags, not AbstractImage's own default.
        /// </summary>
        public sealed override PropertyMetadata GetNamePropertyMetadata() {
            return NamePropertyMetadataOverriden;
        }

        #endregion

        #region Operations & Property Change Events

        /// <summary>
        /// The reason argument is accepted so public edits and merge share one path; the body
        /// treats both reasons the same way.
        /// </summary>
        void SetHidden(bool value, SetReason reason) {
            // Setting the same value is a no-op: no lock is taken, no undo record is created and
            // no update event fires.
            if (_hidden != value) {
                // The write lock is taken only after the equality check, so reading an unchanged
                // value never blocks. The finally block releases it even if the undo record or the
                // event throws.
                EnterWriteLock();
                try {
                    // The undo record is created before the field is written, so it captures the
                    // old value; reordering these lines would make undo restore the new value.
                    Operations.CreateChangeField(this, _hiddenGetter, _hiddenSetter, HiddenPropertyDescriptor.PropertyCSharpType);
                    _hidden = value;
                    // The update event fires while the write lock is still held, so handlers run
                    // before other writers can change the object.
                    OnPropertyUpdate(HiddenPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        void SetCreatedBy(string value, SetReason reason) {
            // Empty strings and newlines are normalized before the comparison, so a value that
            // differs from the stored one only by those characters raises no change event and
            // records no undo step.
            value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // The comparison uses the normalized value, so for two stored values that normalize
            // the same, an assignment from one to the other is treated as unchanged.
            if (_createdBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same normalize, compare, record undo, write and notify sequence as SetCreatedBy, applied
        /// to the last-modified author.
        /// </summary>
        void SetLastModifiedBy(string value, SetReason reason) {
            value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastModifiedBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// DateTime inequality compares ticks only. A new value that differs from the stored one
        /// only in DateTimeKind is therefore treated as unchanged, and no undo or event follows.
        /// </summary>
        void SetLastModifiedDate(DateTime value, SetReason reason) {
            if (_lastModifiedDate != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same sequence as the other string setters: newlines and empty strings are normalized
        /// before the change check.
        /// </summary>
        void SetLastMergedBy(string value, SetReason reason) {
            value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_lastMergedBy != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same tick-based change check as SetLastModifiedDate, with no string normalization
        /// involved.
        /// </summary>
        void SetLastMergedDate(DateTime value, SetReason reason) {
            if (_lastMergedDate != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// No normalization applies to keys; the value is compared as given and stored as given
        /// when it differs.
        /// </summary>
        void SetOriginalKey(ObjectKey value, SetReason reason) {
            if (_originalKey != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                    _originalKey = value;
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The original name is normalized before the comparison. Its change later triggers a
        /// stylesheet refresh in RefreshState, because expressions use this name.
        /// </summary>
        void SetOriginalName(string value, SetReason reason) {
            value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_originalName != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
                    _originalName = value;
                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Guid inequality compares the full 128-bit value, so only a real change to the hash
        /// records undo and raises an update.
        /// </summary>
        void SetFullSignatureHash(Guid value, SetReason reason) {
            if (_fullSignatureHash != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);
                    _fullSignatureHash = value;
                    OnPropertyUpdate(FullSignatureHashPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same value comparison as SetFullSignatureHash, for the compatibility hash.
        /// </summary>
        void SetCompatibilitySignatureHash(Guid value, SetReason reason) {
            if (_compatibilitySignatureHash != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);
                    _compatibilitySignatureHash = value;
                    OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Each public setter routes through its Set method with PropertyChanged, so every edit
        /// made through the property gets the change check, undo record and update event.
        /// </summary>
        public bool Hidden {
            get {
                return _hidden;
            }
            set {
                SetHidden(value, SetReason.PropertyChanged);
            }
        }


        /// <summary>
        /// Reads return the stored value after normalization, not the exact string that was last
        /// assigned.
        /// </summary>
        public string CreatedBy {
            get {
                return _createdBy;
            }
            set {
                SetCreatedBy(value, SetReason.PropertyChanged);
            }
        }


        public string LastModifiedBy {
            get {
                return _lastModifiedBy;
            }
            set {
                SetLastModifiedBy(value, SetReason.PropertyChanged);
            }
        }


        /// <summary>
        /// The getter returns the stored DateTime unchanged, including its Kind.
        /// </summary>
        public DateTime LastModifiedDate {
            get {
                return _lastModifiedDate;
            }
            set {
                SetLastModifiedDate(value, SetReason.PropertyChanged);
            }
        }


        public string LastMergedBy {
            get {
                return _lastMergedBy;
            }
            set {
                SetLastMergedBy(value, SetReason.PropertyChanged);
            }
        }


        public DateTime LastMergedDate {
            get {
                return _lastMergedDate;
            }
            set {
                SetLastMergedDate(value, SetReason.PropertyChanged);
            }
        }


        /// <summary>
        /// Assigning the same key is a no-op because SetOriginalKey compares before writing.
        /// </summary>
        public ObjectKey OriginalKey {
            get {
                return _originalKey;
            }
            set {
                SetOriginalKey(value, SetReason.PropertyChanged);
            }
        }


        /// <summary>
        /// NameForExpression returns this value, so changing it changes how expressions refer to
        /// the image.
        /// </summary>
        public string OriginalName {
            get {
                return _originalName;
            }
            set {
                SetOriginalName(value, SetReason.PropertyChanged);
            }
        }


        public Guid FullSignatureHash {
            get {
                return _fullSignatureHash;
            }
            set {
                SetFullSignatureHash(value, SetReason.PropertyChanged);
            }
        }


        public Guid CompatibilitySignatureHash {
            get {
                return _compatibilitySignatureHash;
            }
            set {
                SetCompatibilitySignatureHash(value, SetReason.PropertyChanged);
            }
        }


        #endregion

        #region Interface Implementations

        /// <summary>
        /// Hidden images cannot be deleted by the user.
        /// </summary>
        public override bool CanBeUserDeleted {
            // Deletion by the user depends only on the current Hidden value.
            get { return !Hidden; }
        }

        /// <summary>
        /// Reference images are always read-only in the model.
        /// </summary>
        public override bool IsReadOnly {
            get {
                // A constant true, no matter what Hidden or the parent holds.
                return true;
            }
        }

        public override bool IsUserVisible {
            get {
                // A hidden image is still shown while it is being upgraded to non-hidden.
                return !Hidden || this.IsBeingUpgradedToNonHidden();
            }
        }

        // NOTE: It is assured that the Parent is a Reference
        public Reference Parent {
            // The cast throws InvalidCastException if the parent is any other kind.
            // Kind.IsAllowedInKind limits parents to Reference, which keeps the cast valid.
            get { return (Reference)GetParent(); }
        }

        #endregion

        #region AbstractObject Overrides

        #region AbstractObject

        public sealed override void Execute(ParentDependentAction action) {
            // The action gets the parent already cast to Reference, together with this image.
            action.Execute(Parent, this);
        }

        #endregion

        #region Visitor Pattern

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) {
            // Double dispatch: calling Visit with this picks the visitor's ReferenceImage
            // overload, not the one for the base image type.
            visitor.Visit(this);
        }

        #region RecursiveVisitor

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            // The visitor's result decides whether the recursive walk goes into this image's
            // children.
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            // Called once the children have been visited, pairing with OnEnter.
            visitor.OnExit(this);
        }

        #endregion

        #endregion

        #region Properties & Collection Properties

        #region Properties

        /// <summary>
        /// The descriptor array is built once and cached; the list order here is the order reported
        /// to callers.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                // Null means not built yet. The array is built once per instance and then reused,
                // so the order below is fixed for the life of the object.
                if (properties == null)
                    properties = base.Properties.Concat(
                        HiddenPropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        OriginalKeyPropertyDescriptor,
                        OriginalNamePropertyDescriptor,
                        FullSignatureHashPropertyDescriptor,
                        CompatibilitySignatureHashPropertyDescriptor).ToArray();
                // Returns the cached array; changing it would change what every later caller of
                // this instance sees.
                return properties;
            }
        }

        /// <summary>
        /// Names are matched exactly and case-sensitively; unknown names fall back to the base
        /// class.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name) {
            // The checks run in a fixed order and the first match wins. Names not matched here,
            // such as Name or Width, are handled by the base class.
            if (name == HiddenPropertyDescriptor.Name)
                return HiddenPropertyDescriptor;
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
            // Falls through to the base lookup, which covers the inherited image properties.
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// The original key is the only mandatory property added here; a missing key produces a
        /// validation message.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            // Base validation runs first, so its messages come before the one for a missing
            // original key.
            base.ValidateProperties(addMessage);
            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        #endregion

        #region Property Collection

        /// <summary>
        /// The static getter and setter delegates are handed to Operations.CreateChangeField.
        /// Because they read and write only the raw field, writing through them records no further
        /// undo step and raises no update event.
        /// </summary>
        private static readonly Func<ReferenceImage, bool> _hiddenGetter = delegate(ReferenceImage obj) { return obj._hidden; };
        private static readonly Action<ReferenceImage, bool> _hiddenSetter = delegate(ReferenceImage obj, bool val) { obj._hidden = val; };
        private static readonly Func<ReferenceImage, string> _createdByGetter = delegate(ReferenceImage obj) { return obj._createdBy; };
        private static readonly Action<ReferenceImage, string> _createdBySetter = delegate(ReferenceImage obj, string val) { obj._createdBy = val; };
        private static readonly Func<ReferenceImage, string> _lastModifiedByGetter = delegate(ReferenceImage obj) { return obj._lastModifiedBy; };
        private static readonly Action<ReferenceImage, string> _lastModifiedBySetter = delegate(ReferenceImage obj, string val) { obj._lastModifiedBy = val; };
        /// <summary>
        /// DateTime delegates copy the struct value, so a restored date is independent of the
        /// caller's variable.
        /// </summary>
        private static readonly Func<ReferenceImage, DateTime> _lastModifiedDateGetter = delegate(ReferenceImage obj) { return obj._lastModifiedDate; };
        private static readonly Action<ReferenceImage, DateTime> _lastModifiedDateSetter = delegate(ReferenceImage obj, DateTime val) { obj._lastModifiedDate = val; };
        private static readonly Func<ReferenceImage, string> _lastMergedByGetter = delegate(ReferenceImage obj) { return obj._lastMergedBy; };
        private static readonly Action<ReferenceImage, string> _lastMergedBySetter = delegate(ReferenceImage obj, string val) { obj._lastMergedBy = val; };
        private static readonly Func<ReferenceImage, DateTime> _lastMergedDateGetter = delegate(ReferenceImage obj) { return obj._lastMergedDate; };
        private static readonly Action<ReferenceImage, DateTime> _lastMergedDateSetter = delegate(ReferenceImage obj, DateTime val) { obj._lastMergedDate = val; };
        /// <summary>
        /// Key delegates store the ObjectKey instance as given.
        /// </summary>
        private static readonly Func<ReferenceImage, ObjectKey> _originalKeyGetter = delegate(ReferenceImage obj) { return obj._originalKey; };
        private static readonly Action<ReferenceImage, ObjectKey> _originalKeySetter = delegate(ReferenceImage obj, ObjectKey val) { obj._originalKey = val; };
        private static readonly Func<ReferenceImage, string> _originalNameGetter = delegate(ReferenceImage obj) { return obj._originalName; };
        private static readonly Action<ReferenceImage, string> _originalNameSetter = delegate(ReferenceImage obj, string val) { obj._originalName = val; };
        private static readonly Func<ReferenceImage, Guid> _fullSignatureHashGetter = delegate(ReferenceImage obj) { return obj._fullSignatureHash; };
        private static readonly Action<ReferenceImage, Guid> _fullSignatureHashSetter = delegate(ReferenceImage obj, Guid val) { obj._fullSignatureHash = val; };
        private static readonly Func<ReferenceImage, Guid> _compatibilitySignatureHashGetter = delegate(ReferenceImage obj) { return obj._compatibilitySignatureHash; };
        private static readonly Action<ReferenceImage, Guid> _compatibilitySignatureHashSetter = delegate(ReferenceImage obj, Guid val) { obj._compatibilitySignatureHash = val; };

        #region Hidden Property

        /// <summary>
        /// The positional flags follow the PropertyMetadata constructor's parameter order. Changing
        /// one changes how serialization, merge and the editor treat Hidden.
        /// </summary>
        public static readonly PropertyMetadata HiddenPropertyMetadata =
            new PropertyMetadata("Hidden", "Hidden", true, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true);

        /// <summary>
        /// The descriptor's own getter and setter go through the public Hidden property, so generic
        /// edits still get undo and events. Its default delegate returns false.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceImage, bool> HiddenPropertyDescriptor =
            new BooleanPropertyDescriptor<ReferenceImage>(
                new PropertyDescriptorInfo(PropertyType.Boolean, "Hidden", "Hidden", null, null, false, false, false, false, false, false, false, delegate(IObject obj) { return false; }),
                delegate(ReferenceImage o) { return HiddenPropertyMetadata; },
                delegate(ReferenceImage obj) { return obj.Hidden; },
                delegate(ReferenceImage obj, bool val) { obj.Hidden = val; });

        #endregion Hidden Property

        #region CreatedBy Property

        /// <summary>
        /// CreatedBy metadata uses the same positional layout as the other audit fields, apart from
        /// its third argument.
        /// </summary>
        public static readonly PropertyMetadata CreatedByPropertyMetadata =
            new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);

        /// <summary>
        /// Default value is null; the descriptor reads and writes through the CreatedBy property
        /// and so through SetCreatedBy.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceImage, string> CreatedByPropertyDescriptor =
            new StringPropertyDescriptor<ReferenceImage>(
                new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, delegate(IObject obj) { return null; }),
                delegate(ReferenceImage o) { return CreatedByPropertyMetadata; },
                delegate(ReferenceImage obj) { return obj.CreatedBy; },
                delegate(ReferenceImage obj, string val) { obj.CreatedBy = val; });

        #endregion CreatedBy Property

        #region LastModifiedBy Property

        /// <summary>
        /// Metadata for the last-modified author; its positional values match those of the other
        /// audit fields that follow.
        /// </summary>
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata =
            new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);

        /// <summary>
        /// String descriptor with a null default that writes through LastModifiedBy and so through
        /// its normalizing setter.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceImage, string> LastModifiedByPropertyDescriptor =
            new StringPropertyDescriptor<ReferenceImage>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, delegate(IObject obj) { return null; }),
                delegate(ReferenceImage o) { return LastModifiedByPropertyMetadata; },
                delegate(ReferenceImage obj) { return obj.LastModifiedBy; },
                delegate(ReferenceImage obj, string val) { obj.LastModifiedBy = val; });

        #endregion LastModifiedBy Property

        #region LastModifiedDate Property

        /// <summary>
        /// Metadata for the last-modified date, built with the same flag layout as the other audit
        /// fields.
        /// </summary>
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata =
            new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);

        /// <summary>
        /// The default delegate returns new DateTime(), the zero-tick DateTime.MinValue, which is
        /// also the field's value before any assignment.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceImage, DateTime> LastModifiedDatePropertyDescriptor =
            new DateTimePropertyDescriptor<ReferenceImage>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, delegate(IObject obj) { return new DateTime(); }),
                delegate(ReferenceImage o) { return LastModifiedDatePropertyMetadata; },
                delegate(ReferenceImage obj) { return obj.LastModifiedDate; },
                delegate(ReferenceImage obj, DateTime val) { obj.LastModifiedDate = val; });

        #endregion LastModifiedDate Property

        #region LastMergedBy Property

        /// <summary>
        /// Metadata for the last-merged author.
        /// </summary>
        public static readonly PropertyMetadata LastMergedByPropertyMetadata =
            new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);

        /// <summary>
        /// Writes through LastMergedBy, so newline and empty-string normalization applies to
        /// generic edits too.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceImage, string> LastMergedByPropertyDescriptor =
            new StringPropertyDescriptor<ReferenceImage>(
                new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, delegate(IObject obj) { return null; }),
                delegate(ReferenceImage o) { return LastMergedByPropertyMetadata; },
                delegate(ReferenceImage obj) { return obj.LastMergedBy; },
                delegate(ReferenceImage obj, string val) { obj.LastMergedBy = val; });

        #endregion LastMergedBy Property

        #region LastMergedDate Property

        /// <summary>
        /// Metadata for the last-merged date.
        /// </summary>
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata =
            new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true);

        /// <summary>
        /// Like the last-modified date descriptor, its default is the zero-tick DateTime.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceImage, DateTime> LastMergedDatePropertyDescriptor =
            new DateTimePropertyDescriptor<ReferenceImage>(
                new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, delegate(IObject obj) { return new DateTime(); }),
                delegate(ReferenceImage o) { return LastMergedDatePropertyMetadata; },
                delegate(ReferenceImage obj) { return obj.LastMergedDate; },
                delegate(ReferenceImage obj, DateTime val) { obj.LastMergedDate = val; });

        #endregion LastMergedDate Property

        #region OriginalKey Property

        /// <summary>
        /// Metadata for the original key. The same object is passed to ShouldSerialize, ShouldSave,
        /// wasSet and SkipProperty for this property.
        /// </summary>
        public static readonly PropertyMetadata OriginalKeyPropertyMetadata =
            new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true);

        /// <summary>
        /// No specialized key descriptor is used here, so the generic PropertyDescriptor handles
        /// the ObjectKey with a null default. ValidateProperties calls ValidateMandatory on this
        /// descriptor.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceImage, ObjectKey> OriginalKeyPropertyDescriptor =
            new PropertyDescriptor<ReferenceImage, ObjectKey>(
                new PropertyDescriptorInfo(PropertyType.ObjectKey, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, delegate(IObject obj) { return null; }),
                delegate(ReferenceImage o) { return OriginalKeyPropertyMetadata; },
                delegate(ReferenceImage obj) { return obj.OriginalKey; },
                delegate(ReferenceImage obj, ObjectKey val) { obj.OriginalKey = val; });

        #endregion OriginalKey Property

        #region Name Property

        /// <summary>
        /// Copies the base name metadata except for two flags, set to true and false.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadataOverriden =
            new PropertyMetadata(
                AbstractImage.NamePropertyMetadataDefault.Name,
                AbstractImage.NamePropertyMetadataDefault.DocName,
                AbstractImage.NamePropertyMetadataDefault.DocSummary,
                AbstractImage.NamePropertyMetadataDefault.DefaultValue,
                AbstractImage.NamePropertyMetadataDefault.AffectsValidation,
                AbstractImage.NamePropertyMetadataDefault.AffectsReferersValidation,
                AbstractImage.NamePropertyMetadataDefault.AffectsRefererExpressionsTypes,
                AbstractImage.NamePropertyMetadataDefault.AffectsScopeChildren,
                AbstractImage.NamePropertyMetadataDefault.IsInfoOnly,
                AbstractImage.NamePropertyMetadataDefault.AffectsCompilationInterface,
                true,
                false,
                AbstractImage.NamePropertyMetadataDefault.IgnoreForDiff,
                AbstractImage.NamePropertyMetadataDefault.IgnoreForMerge,
                AbstractImage.NamePropertyMetadataDefault.IsUserState,
                AbstractImage.NamePropertyMetadataDefault.IgnoreForFP,
                AbstractImage.NamePropertyMetadataDefault.IncludeForDiff,
                AbstractImage.NamePropertyMetadataDefault.ExcludeFromAutoDoc,
                AbstractImage.NamePropertyMetadataDefault.KindToCreateForEmptyProperty);

        #endregion Name Property

        #region OriginalName Property

        /// <summary>
        /// Metadata for the original name; its flag pattern differs from the audit fields in
        /// several positions.
        /// </summary>
        public static readonly PropertyMetadata OriginalNamePropertyMetadata =
            new PropertyMetadata("OriginalName", "OriginalName", true, string.Empty, false, false, false, false, false, false, false, false, false, false, false, true, false, false);

        /// <summary>
        /// String descriptor for the original name with a null default. CustomizePropertiesOrder
        /// moves it directly after Name.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceImage, string> OriginalNamePropertyDescriptor =
            new StringPropertyDescriptor<ReferenceImage>(
                new PropertyDescriptorInfo(PropertyType.OriginalName, "OriginalName", "Original Name", null, null, false, false, false, true, true, false, false, delegate(IObject obj) { return null; }),
                delegate(ReferenceImage o) { return OriginalNamePropertyMetadata; },
                delegate(ReferenceImage obj) { return obj.OriginalName; },
                delegate(ReferenceImage obj, string val) { obj.OriginalName = val; });

        #endregion OriginalName Property

        #region FullSignatureHash Property

        /// <summary>
        /// The hash metadata passes an empty second argument where the other properties pass their
        /// name.
        /// </summary>
        public static readonly PropertyMetadata FullSignatureHashPropertyMetadata =
            new PropertyMetadata("FullSignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true);

        /// <summary>
        /// Guid descriptor whose default delegate returns new Guid(). Writes go through
        /// FullSignatureHash and so through SetFullSignatureHash.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceImage, Guid> FullSignatureHashPropertyDescriptor =
            new PropertyDescriptor<ReferenceImage, Guid>(
                new PropertyDescriptorInfo(PropertyType.Guid, "FullSignatureHash", "FullSignatureHash", null, null, false, false, false, false, false, false, false, delegate(IObject obj) { return new Guid(); }),
                delegate(ReferenceImage o) { return FullSignatureHashPropertyMetadata; },
                delegate(ReferenceImage obj) { return obj.FullSignatureHash; },
                delegate(ReferenceImage obj, Guid val) { obj.FullSignatureHash = val; });

        #endregion FullSignatureHash Property

        #region CompatibilitySignatureHash Property

        /// <summary>
        /// Metadata for the compatibility hash, with the same layout as the full hash.
        /// </summary>
        public static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata =
            new PropertyMetadata("CompatibilitySignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true);

        /// <summary>
        /// Same construction as the full-hash descriptor, bound to the compatibility hash property.
        /// </summary>
        public static readonly PropertyDescriptor<ReferenceImage, Guid> CompatibilitySignatureHashPropertyDescriptor =
            new PropertyDescriptor<ReferenceImage, Guid>(
                new PropertyDescriptorInfo(PropertyType.Guid, "CompatibilitySignatureHash", "CompatibilitySignatureHash", null, null, false, false, false, false, false, false, false, delegate(IObject obj) { return new Guid(); }),
                delegate(ReferenceImage o) { return CompatibilitySignatureHashPropertyMetadata; },
                delegate(ReferenceImage obj) { return obj.CompatibilitySignatureHash; },
                delegate(ReferenceImage obj, Guid val) { obj.CompatibilitySignatureHash = val; });

        #endregion CompatibilitySignatureHash Property

        #endregion Property Collection

        #endregion Properties

        #region Collection Properties

        #region Collection Getters and Setters

        /// <summary>
        /// Delegates that let undo read and replace the whole collection reference, used by the
        /// private LocalizedImages setter when it swaps the collection.
        /// </summary>
        private static readonly Func<ReferenceImage, ISSCollection<ReferenceLocalizedImage>> _localizedImagesGetter = delegate(ReferenceImage obj) { return obj._localizedImages; };
        private static readonly Action<ReferenceImage, ISSCollection<ReferenceLocalizedImage>> _localizedImagesSetter = delegate(ReferenceImage obj, ISSCollection<ReferenceLocalizedImage> val) { obj._localizedImages = val; };

        #endregion

        #region Collection Metadata

        /// <summary>
        /// Links the LocalizedImages collection index to the ReferenceLocalizedImage kind. The same
        /// metadata object identifies this collection in events, serialization, save and load.
        /// </summary>
        public static readonly CollectionMetadata LocalizedImagesCollectionMetadata = new CollectionMetadata(CollectionIndex.LocalizedImages, "LocalizedImages", true, false, false, false, true, true, false, null, "All", false, typeof (ReferenceLocalizedImage.Kind), false, false, false, false, false, false, false, false, false, false);

        #endregion Collection Metadata

        #region [Typed]Collection Property

        public ISSCollection<ReferenceLocalizedImage> LocalizedImages {
            get { return _localizedImages; }
            // The private setter records undo only when the reference changes, for example when
            // Collections.Initialize returns a new collection. It takes no lock and raises no
            // event; AddChild raises the collection update itself.
            private set {
                if (_localizedImages != value) {
                    Operations.CreateChangeField(this, _localizedImagesGetter, _localizedImagesSetter);
                    _localizedImages = value;
                }
            }
        }

        #endregion

        /// <summary>
        /// This is the only child collection, so a walk over child collections sees just the
        /// localized images.
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections {
            get { 
                yield return LocalizedImagesCollectionMetadata;
            }
        }

        /// <summary>
        /// Only the localized-image kind is accepted in this collection, and only if that kind
        /// allows this parent.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
            // Any other collection index is delegated to the base class.
            switch (collectionIndex) {
                case CollectionIndex.LocalizedImages: return ReferenceLocalizedImage.Kind.Instance == childKind && childKind.IsAllowedIn(this);
                default: return base.AcceptsKindInCollection(collectionIndex, childKind);
            }
        }

        /// <summary>
        /// For this index the field is returned as is, placeholder or not; skipUnloadedObjects is
        /// only passed on to the base for other indexes.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
            switch (collectionIndex) {
                case CollectionIndex.LocalizedImages: return _localizedImages;
                default: return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
            switch (collectionIndex) {
                case CollectionIndex.LocalizedImages:
                    // Which assertion applies depends on a feature flag: with it on, a loaded
                    // collection may also be writable when its index may hold system objects; with
                    // it off, it must be read-only.
                    if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        // Collections created on loading from newer versions containing SystemElements may be non-readonly
                        DebugExtensions.MustBeTrue(_localizedImages.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    } else {
                        // Collections have either their default values (provided by the collection initialization)
                        // or they are defined as read-only (from a previous load).
                        DebugExtensions.MustBeTrue(_localizedImages.IsReadOnly);
                    }
                    // On load the collection is either empty, and is replaced by one sized to the
                    // expected child count, or it already holds system-structure children, which
                    // are copied into a new collection sized for both so none of them are lost.
                    if (Collections.IsEmpty(_localizedImages)) {
                        _localizedImages = Collections.CreateSSCollection<ReferenceLocalizedImage>(this, LocalizedImagesCollectionMetadata, capacity);
                    } else {
                        // Any child kept across the reload must come from the system structure; in
                        // debug builds, finding anything else trips the assertion.
                        DebugExtensions.MustBeTrue(_localizedImages.All(x=>x.FromSystemStructure));
                        var previousCollection = _localizedImages;
                        // The capacity adds the existing count because the old children are
                        // re-added before the loaded ones; for example, 2 existing children and a
                        // capacity of 5 give room for 7.
                        _localizedImages = Collections.CreateSSCollection<ReferenceLocalizedImage>(this, LocalizedImagesCollectionMetadata, capacity + previousCollection.Count);
                        // The previous children are added first, so they keep their place ahead of
                        // the children that the load appends.
                        _localizedImages.AddAll(previousCollection);
                    }
                    break;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        /// <summary>
        /// Collections.IsEmpty is checked on the current collection, which may still be the shared
        /// empty placeholder.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
            switch (collectionIndex) {
                case CollectionIndex.LocalizedImages: return Collections.IsEmpty(LocalizedImages);
                default: return base.ChildCollectionIsEmpty(collectionIndex);
            }
        }

        /// <summary>
        /// The collection is set up and the child added inside the scope-cache change. Only after
        /// that change completes are OnAfterChildAdded and then the collection update raised, so
        /// handlers see the child already in place.
        /// </summary>
        void IParent<ReferenceLocalizedImage>.AddChild(ReferenceLocalizedImage child, bool isLazyLoading) {
            OwnerESpace.DoModelChangeAffectingScopeCaches(
                isLazyLoading,
                delegate() {
                    // The collection is initialized lazily inside the scope-cache change, so a
                    // child can be added to an image that still holds the shared empty collection.
                    LocalizedImages = Collections.Initialize(LocalizedImages, this, LocalizedImagesCollectionMetadata);
                    // AndCheckResult checks the result of Add, so a failed add is not silently
                    // ignored.
                    LocalizedImages.Add(child).AndCheckResult();
                });
            OnAfterChildAdded(child);
            OnCollectionUpdate(LocalizedImagesCollectionMetadata, UpdateReason.ChildCreated, null);
        }

        void IParent<ReferenceLocalizedImage>.RemoveChild(ReferenceLocalizedImage child) {
            // The index passed on to the removal hook is always -1, because nothing in this method
            // looks up the child's position.
            int removeIndex = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(
                false,
                delegate() {
                    // The removal happens inside the scope-cache change, and the update and
                    // removal notifications are raised only after it completes.
                    LocalizedImages.Remove(child).AndCheckResult();
                });
            OnCollectionUpdate(LocalizedImagesCollectionMetadata, UpdateReason.ChildDeleted, null);
            OnAfterChildRemoved(child, removeIndex);
        }

        /// <summary>
        /// The child's update is forwarded as a collection update carrying the original metadata
        /// and owner, so listeners can tell which child property changed.
        /// </summary>
        void IParent<ReferenceLocalizedImage>.OnChildUpdate(ReferenceLocalizedImage child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
            OnCollectionUpdate(LocalizedImagesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            // OnAfterChildUpdated runs after the collection update, in the same order as the add
            // path.
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<ReferenceLocalizedImage>.GetChildCollectionMetadata(ReferenceLocalizedImage child) {
            // Every localized-image child belongs to the same collection, so the child argument is
            // not inspected.
            return LocalizedImagesCollectionMetadata;
        }

        ISSCollection<ReferenceLocalizedImage> IParent<ReferenceLocalizedImage>.GetChildCollection(ReferenceLocalizedImage child) {
            // Returns the live collection, which may be the shared empty placeholder if no child
            // has been added.
            return LocalizedImages;
        }

        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
            // Kinds are compared by singleton identity, so only the exact ReferenceLocalizedImage
            // kind maps to this collection.
            if (ReferenceLocalizedImage.Kind.Instance == kind) {
                return LocalizedImagesCollectionMetadata;
            }
            return base.GetChildCollectionMetadataForKind(kind);
        }

        #region Collection Event Handling

        /// <summary>
        /// For any other requested type, the type check is left to the selector check, since no
        /// other collection here can hold it.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
            // Each of the three reference-element interfaces maps to the single localized-images
            // collection; any other type yields nothing from this iterator after the selector
            // check.
            if (typeof (Type) == typeof (IReferenceElement)) {
                yield return LocalizedImagesCollectionMetadata;
            } else if (typeof(Type) == typeof(ISignatureVisibleReferenceElement)) {
                yield return LocalizedImagesCollectionMetadata;
            } else if (typeof(Type) == typeof(IUserVisibleReferenceElement)) {
                yield return LocalizedImagesCollectionMetadata;
            } else {
                // Runs only when the sequence is enumerated, because this is an iterator method.
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof (Type));
            }
        }

        [System.Diagnostics.DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
            // Mirrors the method above: localized images are direct children, so the direct and
            // indirect answers are the same.
            if (typeof (Type) == typeof (IReferenceElement)) {
                yield return LocalizedImagesCollectionMetadata;
            } else if (typeof(Type) == typeof(ISignatureVisibleReferenceElement)) {
                yield return LocalizedImagesCollectionMetadata;
            } else if (typeof(Type) == typeof(IUserVisibleReferenceElement)) {
                yield return LocalizedImagesCollectionMetadata;
            } else {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof (Type));
            }
        }

        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Public constructor that requires a Reference parent and forwards to the generic-parent
        /// constructor.
        /// </summary>
        public ReferenceImage(Reference parent, string name, ObjectKey originalKey, int width, int height, string originalFilename, string originalFormat, byte[] binary)
            : this((IParent<ReferenceImage>)parent, name, originalKey, width, height, originalFilename, originalFormat, binary) {
        }

        /// <summary>
        /// Order matters: the base constructor runs first, the collection is reset to the
        /// placeholder, and then, under the write lock, the key is set and OnAfterInit runs.
        /// </summary>
        public ReferenceImage(IParent<ReferenceImage> parent, string name, ObjectKey originalKey, int width, int height, string originalFilename, string originalFormat, byte[] binary)
            : base(parent.AsAbstractObject, name, width, height, originalFilename, originalFormat, binary) {
            _localizedImages = Collections.EmptyCollection<ReferenceLocalizedImage>();
            EnterWriteLock();
            try {
                // Goes through the public property, so SetOriginalKey's change check and undo
                // record apply even during construction.
                OriginalKey = originalKey;
                // OnAfterInit runs inside the same lock as the key assignment, after the key is in
                // place.
                OnAfterInit();
            } finally {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Used by loading and merge, which fill in the fields after construction.
        /// </summary>
        private ReferenceImage(ObjectKey key) : base(key) {
        }

        /// <summary>
        /// Fields are read in the exact order they are written for undo; adding or moving a field
        /// must keep this order in step with the writer.
        /// </summary>
        public ReferenceImage(IUndoDeserializer reader) : base(reader) {
            // Fields are read straight into storage with no normalization, undo record or events,
            // because undo is restoring a saved state.
            reader.Read(out _hidden);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _originalKey);
            reader.Read(out _originalName);
            reader.Read(out _fullSignatureHash);
            reader.Read(out _compatibilitySignatureHash);
            // The collection is read last, after all scalar fields.
            reader.Read(out _localizedImages);
            // A null collection from the undo stream becomes the shared empty collection, so later
            // code can rely on the collection being non-null.
            if (_localizedImages == null) {
                _localizedImages = Collections.EmptyCollection<ReferenceLocalizedImage>();
            }
        }

        #endregion

        #region Load & Save

        /// <summary>
        /// Each property is written only when the writer asks for it, and the collection comes
        /// last; a reader must consume them in this same order.
        /// </summary>
        public override void Serialize(IBinarySerializer writer) {
            base.Serialize(writer);
            // Each field is written only when the writer asks for its metadata. The base fields
            // are written first, and the collection comes after all scalar fields.
            if (writer.ShouldSerialize(HiddenPropertyMetadata))
                writer.Write(_hidden);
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
            // The collection is written through the public property, so an image with no children
            // writes the shared empty placeholder.
            if(writer.ShouldSerialize(LocalizedImagesCollectionMetadata))
                writer.Write(LocalizedImages);
        }

        /// <summary>
        /// The original key is not read here; it is read in the critical-attributes pass, since the
        /// load must have the key before the other attributes.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader) {
            base.LoadPropertyAttributes(loader);
            // Load assigns fields directly, with no undo record, normalization or update event,
            // because it fills an object created through the key-only constructor.
            _hidden = loader.GetBoolean(HiddenPropertyMetadata);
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
        /// The original key is mandatory, as the validation enforces, and is loaded in this pass
        /// ahead of the other attributes.
        /// </summary>
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader) {
            base.LoadCriticalPropertyAttributes(loader);
            // The key is read here, in the critical pass, rather than in LoadPropertyAttributes.
            _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }

        public override void SavePropertyAttributes(IXmlSerializer saver) {
            base.SavePropertyAttributes(saver);
            // The saver decides per property whether to write it. Values are saved raw from the
            // fields, and the base attributes come first.
            if (saver.ShouldSave(this, HiddenPropertyMetadata))
                saver.AddAttribute(HiddenPropertyMetadata, _hidden);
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
            // The key is the only attribute saved with an extra argument.
            if (saver.ShouldSave(this, OriginalKeyPropertyMetadata))
                saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true);
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata))
                saver.AddAttribute(OriginalNamePropertyMetadata, _originalName);
            if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata))
                saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash);
            if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata))
                saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash);
        }

        protected override void InnerLoadChildren(IXmlDeserializer loader){
            base.InnerLoadChildren(loader);
            // Children are read only when the loader accepts this collection's metadata, and after
            // the base children.
            if(loader.ShouldLoad(LocalizedImagesCollectionMetadata)){
                loader.LoadChildren(this, CollectionIndex.LocalizedImages);
            }
        }

        public override void SaveChildren(IXmlSerializer saver) {
            base.SaveChildren(saver);
            // Localized images are saved sorted by original key, so the saved order does not
            // depend on insertion order and repeated saves give the same output.
            if (saver.ShouldSave(this, LocalizedImagesCollectionMetadata)) {
                // The count is passed separately, so the saver gets the size without enumerating
                // the ordered sequence. Sorting by OriginalKey gives the stable order described
                // above.
                saver.SaveChildren(this, LocalizedImagesCollectionMetadata, LocalizedImages.OrderBy(o => o.OriginalKey), LocalizedImages.Count);
            }
        }

        #endregion

        /// <summary>
        /// A plain auto-property: it is not part of undo, serialization, save or merge in this
        /// class, and setting it raises no event.
        /// </summary>
        public global::System.Collections.Generic.IList<global::BridaNia.ObjectKeys.ObjectKey> UnavailableReferences { get; set; }
        /// <summary>
        /// Also outside undo, serialization and events; null is a valid value alongside true and
        /// false.
        /// </summary>
        public bool? PendingHiddenStatus { get; set; }
        public bool Unavailable {
            // An image is unavailable only when there is at least one unavailable reference; a
            // null set counts as available.
            get { return UnavailableReferences != null && !UnavailableReferences.IsEmpty(); }
        }

        #region Merge

        bool ITopLevelReferenceElement.HiddenWhenIndirectlyReferenced {
            get {
                // A constant true for every reference image.
                return true;
            }
        }

        /// <summary>
        /// Raises an update only for the properties the merge actually set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            // Each update fires only for metadata that wasSet reports, in the same property order
            // used for serialization and saving.
            if (wasSet(HiddenPropertyMetadata))
                OnPropertyUpdate(HiddenPropertyMetadata);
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
        /// Each property either takes the foreign object's value through its setter, recording undo
        /// and raising events with the Merge reason, or is added to the skipped set for the caller
        /// to handle.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            // The base properties are merged first. The cast throws if the matched foreign object
            // is not a ReferenceImage.
            base.MergeRegularProperties(skippedProperties);
            ReferenceImage foreignObj = (ReferenceImage)Match.ForeignObject;
            // Since each Set method skips equal values, a merged property that already matches the
            // local value records no undo and raises no event.
            if (Match.SkipProperty(HiddenPropertyMetadata)) { skippedProperties.Add(HiddenPropertyMetadata); } else { SetHidden(foreignObj.Hidden, SetReason.Merge); }
            if (Match.SkipProperty(CreatedByPropertyMetadata)) { skippedProperties.Add(CreatedByPropertyMetadata); } else { SetCreatedBy(foreignObj.CreatedBy, SetReason.Merge); }
            if (Match.SkipProperty(LastModifiedByPropertyMetadata)) { skippedProperties.Add(LastModifiedByPropertyMetadata); } else { SetLastModifiedBy(foreignObj.LastModifiedBy, SetReason.Merge); }
            if (Match.SkipProperty(LastModifiedDatePropertyMetadata)) { skippedProperties.Add(LastModifiedDatePropertyMetadata); } else { SetLastModifiedDate(foreignObj.LastModifiedDate, SetReason.Merge); }
            if (Match.SkipProperty(LastMergedByPropertyMetadata)) { skippedProperties.Add(LastMergedByPropertyMetadata); } else { SetLastMergedBy(foreignObj.LastMergedBy, SetReason.Merge); }
            if (Match.SkipProperty(LastMergedDatePropertyMetadata)) { skippedProperties.Add(LastMergedDatePropertyMetadata); } else { SetLastMergedDate(foreignObj.LastMergedDate, SetReason.Merge); }
            // The original key is merged like any other property unless the match asks to skip it,
            // in which case it goes into the skipped set.
            if (Match.SkipProperty(OriginalKeyPropertyMetadata)) { skippedProperties.Add(OriginalKeyPropertyMetadata); } else { SetOriginalKey(foreignObj.OriginalKey, SetReason.Merge); }
            if (Match.SkipProperty(OriginalNamePropertyMetadata)) { skippedProperties.Add(OriginalNamePropertyMetadata); } else { SetOriginalName(foreignObj.OriginalName, SetReason.Merge); }
            if (Match.SkipProperty(FullSignatureHashPropertyMetadata)) { skippedProperties.Add(FullSignatureHashPropertyMetadata); } else { SetFullSignatureHash(foreignObj.FullSignatureHash, SetReason.Merge); }
            if (Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata)) { skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata); } else { SetCompatibilitySignatureHash(foreignObj.CompatibilitySignatureHash, SetReason.Merge); }
        }

        #endregion Merge

        protected sealed override bool InnerExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition) {
            // Always false: a reference image is never excluded from scope, whatever the context
            // or the property being edited.
            return false;
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context){
            // A new scope entry is created on each call and ties this image to the given parent
            // entry and context.
            return new ReferenceImageScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            // The cache adds only the base image entries; see AddEntries below.
            return new ReferenceImageScopeCache(this);
        }

        /// <summary>
        /// Import-specific refresh runs before the base refresh, so the base logic sees the state
        /// restored from the import data.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            if (reason == RefreshReason.ImportedObject) {
                // RefreshStateAfterImport reads the import data through the getter passed in;
                // other refresh reasons skip this step.
                this.RefreshStateAfterImport(additionalDataGetter);
            }

            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            // A change to Hidden alters whether the element is shown to the user, so the view is
            // redrawn.
            if (wasSet(HiddenPropertyMetadata)) {
                ForceViewRefresh(true);
            }
        }

        #endregion

        #region Specific Property Collections

        /// <summary>
        /// Eleven descriptors: the ten specific properties plus a wrapper that shows the
        /// localized-image collection as a property.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection{
            get {
                if (specificProperties == null) {
                    specificProperties = new List<IPropertyDescriptor>{
                        HiddenPropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        OriginalKeyPropertyDescriptor,
                        OriginalNamePropertyDescriptor,
                        FullSignatureHashPropertyDescriptor,
                        CompatibilitySignatureHashPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.LocalizedImages, "LocalizedImages")
                    };
                }
                // Built without taking a lock here; PropertyCollection reads it while holding the
                // type lock.
                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                // The lock on the type guards the shared lists, so concurrent first calls build
                // them only once.
                lock (typeof (ReferenceImage)) {
                    if (inheritedProperties == null) {
                        // The eight inherited descriptors come first. With the eleven specific
                        // ones this gives nineteen before reordering.
                        inheritedProperties = new List<IPropertyDescriptor>{
                            NamePropertyDescriptor,
                            DescriptionPropertyDescriptor,
                            WidthPropertyDescriptor,
                            HeightPropertyDescriptor,
                            RuntimePathPropertyDescriptor,
                            OriginalFilenamePropertyDescriptor,
                            OriginalFormatPropertyDescriptor,
                            BinaryPropertyDescriptor
                        };
                    }
                    if (propertyCollection == null) {
                        // Worked order: Name, Description, Width, Height, RuntimePath,
                        // OriginalFilename, OriginalFormat, Binary, then the eleven specific
                        // entries. After CustomizePropertiesOrder, OriginalName sits second, right
                        // after Name, and Description moves to third.
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);

                        // Skip AbstractImage base property collection that is not used - we use AbstractObject's instead:
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    // Returned inside the lock. The same list instance is shared by every
                    // ReferenceImage, so callers must not change it.
                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// A changed original name changes the name used in expressions, so stylesheets that use
        /// the image are refreshed.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter) {
            // The base refresh runs before the stylesheet refresh, whatever the reason.
            base.RefreshState(reason, wasSet, additionalDataGetter);
            if (wasSet(OriginalNamePropertyMetadata)) {
                RefreshStyleSheets();
            }
        }

        protected override void InnerRefreshStyleSheets() {
            // Base stylesheet handling runs before the cache invalidation and the redraws below.
            base.InnerRefreshStyleSheets();

            // Remove the cache that maps URLs to images so that, in the case of
            // the Name of the image changing, the new value is used.
            OwnerESpace.InvalidateCssObjectsDictionaryCache();

            // Every stylesheet in the module is redrawn, not only those that refer to this image,
            // because the shown code does not track which ones do.
            OwnerESpace.GetAllChildrenOfType<WebStyleSheet>().Apply(delegate(WebStyleSheet styleSheet) {
                // Only forces a redraw; stylesheet content is not changed here.
                styleSheet.ForceViewRefresh();
            });
        }

        protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties) {
            // The base ordering is applied first, and the move below then adjusts its result.
            base.CustomizePropertiesOrder(properties);
            // The original name is listed directly after the name in property grids.
            properties.MoveAfter(OriginalNamePropertyDescriptor, NamePropertyDescriptor);
        }

        #endregion

        /// <summary>
        /// Expressions refer to the image by its original name, not by its local name.
        /// </summary>
        public override string NameForExpression {
            // Returns the stored, normalized original name, which may be null if none was ever
            // set, and not the local Name.
            get { return OriginalName; }
        }

        #region Kind

        /// <summary>
        /// Describes the kind used to create, load and import reference images.
        /// </summary>
        public sealed class Kind : AbstractImageKind<Kind> {

            public override string TagName {
                get {
                    // The tag name reported for this kind; it differs from DisplayName and from
                    // DocName.
                    return "ReferenceImage";
                }
            }

            public override string DisplayName {
                get {
                    // Shown to users as a plain image, the same wording PerceivedTargetKind keeps
                    // during conversion.
                    return "Image";
                }
            }

            /// <summary>
            /// Uses the key-only constructor, leaving every field at its default until
            /// LoadCriticalPropertyAttributes and LoadPropertyAttributes fill them.
            /// </summary>
            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key){
                return new ReferenceImage(key);
            }

            /// <summary>
            /// Merge also starts from the key-only constructor; MergeRegularProperties then copies
            /// the values from the foreign object.
            /// </summary>
            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key){
                return new ReferenceImage(key);
            }

            /// <summary>
            /// A reference image may only be a child of a Reference.
            /// </summary>
            public override bool IsAllowedInKind(AbstractObjectKind parentKind) {
                // Both the base rules and the Reference check must pass. This is what keeps the
                // Parent cast valid.
                return BaseIsAllowedInKind(parentKind) && parentKind == Reference.Kind.Instance;
            }

            public override RuntimeKind RuntimeKind {
                // At runtime a reference image is treated as an image.
                get { return RuntimeKind.Image; }
            }

            public override bool StoresTextResources {
                // This kind reports that it stores no text resources.
                get { return false; }
            }

            public override string DocName {
                get { return "ImageReference"; }
            }

            public override bool IsTopLevelReferenceElement {
                // Matches the ITopLevelReferenceElement implementation on the instance.
                get { return true; }
            }

            public override SoftwareUnitClass SoftwareUnitClass {
                get { return SoftwareUnitClass.ReferenceImage; }
            }

            #region Properties

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties {
                get {
                    // Name is paired with NamePropertyMetadataDefault here, while instances return
                    // NamePropertyMetadataOverriden from GetNamePropertyMetadata.
                    yield return Pair.Create((PropertyDescriptor)NamePropertyDescriptor, NamePropertyMetadataDefault);
                    yield return Pair.Create((PropertyDescriptor)DescriptionPropertyDescriptor, DescriptionPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)WidthPropertyDescriptor, WidthPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)HeightPropertyDescriptor, HeightPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)RuntimePathPropertyDescriptor, RuntimePathPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)OriginalFilenamePropertyDescriptor, OriginalFilenamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)OriginalFormatPropertyDescriptor, OriginalFormatPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)BinaryPropertyDescriptor, BinaryPropertyMetadata);
                    // Folder is listed among the kind's properties, although the instance
                    // PropertyCollection does not include it.
                    yield return Pair.Create((PropertyDescriptor)FolderPropertyDescriptor, FolderPropertyMetadata);
                    // The specific properties follow in the same order as in Serialize,
                    // SavePropertyAttributes and MergeRegularProperties.
                    yield return Pair.Create((PropertyDescriptor)HiddenPropertyDescriptor, HiddenPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CreatedByPropertyDescriptor, CreatedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedByPropertyDescriptor, LastModifiedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastModifiedDatePropertyDescriptor, LastModifiedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedByPropertyDescriptor, LastMergedByPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)LastMergedDatePropertyDescriptor, LastMergedDatePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)OriginalKeyPropertyDescriptor, OriginalKeyPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)OriginalNamePropertyDescriptor, OriginalNamePropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)FullSignatureHashPropertyDescriptor, FullSignatureHashPropertyMetadata);
                    yield return Pair.Create((PropertyDescriptor)CompatibilitySignatureHashPropertyDescriptor, CompatibilitySignatureHashPropertyMetadata);
                }
            }

            #endregion

            #region Runtime Properties

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties {
                get {
                    // The only runtime property is URL, declared with the type name Text.
                    yield return Triplet.Create("URL", true, "Text");
                }
            }

            #endregion Runtime Properties

            #region Children

            public override IEnumerable<CollectionMetadata> Children {
                get {
                    // Declares the same single collection as ChildCollections on the instance.
                    yield return LocalizedImagesCollectionMetadata;
                }
            }

            #endregion Children

            #region Import

            /// <summary>
            /// Falls back to resolving a top-level reference element when the base import finds no
            /// reference.
            /// </summary>
            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args) {
                // The base result is used when it is not null. Only a null result triggers the
                // lookup of a top-level reference or reference element, using the originally
                // referred identifier and the importer.
                return base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            protected override void SetAdditionalData(AbstractObject self, Action<IImportAdditionalData> additionalDataSetter, bool forReference) {
                // Base additional data is set before the top-level reference element data. The
                // cast works because ReferenceImage implements ITopLevelReferenceElement, so self
                // must be a ReferenceImage.
                base.SetAdditionalData(self, additionalDataSetter, forReference);
                ((ITopLevelReferenceElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            #endregion
        }

        #endregion

        #region ConversionToReference

        /// <summary>
        /// Converts a reference image into a Reference while it still appears as an image kind.
        /// </summary>
        public sealed class FromReferenceImageToReferenceConversion : FromTopLevelReferenceElementToReferenceConversion<FromReferenceImageToReferenceConversion> {
            public override AbstractObjectKind SourceKind {
                // Conversion starts from the image kind singleton.
                get { return AbstractImageKind<Kind>.Instance; }
            }

            public override AbstractObjectKind TargetKind {
                // The converted object becomes a Reference.
                get { return AbstractObjectKind<Reference.Kind>.Instance; }
            }

            public override AbstractObjectKind PerceivedTargetKind {
                // The perceived target is still the image kind, so the converted object appears as
                // an image and not as a Reference.
                get { return AbstractImageKind<Kind>.Instance; }
            }
        }

        #endregion
    }

    #region ScopeEntry

    partial class ReferenceImage {

        /// <summary>
        /// Scope cache for the top-level scope entries. It adds nothing beyond the base image
        /// cache.
        /// </summary>
        private class ReferenceImageScopeCache: AbstractImageScopeCache {

            private ReferenceImage Owner {
                // The cast holds because CreateTopLevelScopeEntriesCache always passes this
                // ReferenceImage as owner.
                get { return (ReferenceImage)owner; }
            }

            #region Discriminator

            /// <summary>
            /// Passes the owner to the base cache.
            /// </summary>
            public ReferenceImageScopeCache(ReferenceImage owner):base(owner){}

            #endregion

            #region AbstractScopeEntry Implementation

            #region Entries

            protected override void AddEntries() {
                // Only the base image entries are added; this class contributes none of its own.
                base.AddEntries();
                // No more here!
            }

            #endregion

            #endregion
        }

        /// <summary>
        /// Scope entry created by AsScopeEntry. It inherits all lookup behaviour from the base
        /// image entry.
        /// </summary>
        private class ReferenceImageScopeEntry: AbstractImageScopeEntry {

            private ReferenceImage Owner{
                // The cast holds because AsScopeEntry always passes this ReferenceImage as owner.
                get { return (ReferenceImage)OwnerObject; }
            }

            #region Discriminator

            /// <summary>
            /// Passes the parent entry, the context and the owner unchanged to the base entry.
            /// </summary>
            public ReferenceImageScopeEntry(ScopeEntry parent, AbstractObject context, ReferenceImage owner):base(parent, context, owner){}

            #endregion 
        }

    }

    #endregion
}

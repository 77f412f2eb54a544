/*
 * Holds a reference to an exception-handling flow published by another module: its name,
 * description, a HandlesAllErrors flag, author and merge stamps, the original key and name, and
 * two signature hashes. Each setter changes a field only when the new value differs. It then takes
 * the write lock, passes the field's static getter/setter pair to Operations.CreateChangeField,
 * assigns the field and raises OnPropertyUpdate. The same twelve fields pass through several
 * paths: binary Serialize paired with the IUndoDeserializer constructor, XML load and save through
 * attribute readers and IXmlSerializer, and merge, which copies from Match.ForeignObject. The
 * static constructor builds the metadata and descriptor statics that tie each field to its name
 * for lookup, validation, merge and persistence.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Common;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Base of the references to another module's On Exception flow (ServiceStudio.Model and
    /// NewRuntime ReferenceFlowExceptionHandlingFlow): its name, description and signature as the
    /// producer module published them.
    /// </summary>
    public abstract partial class AbstractReferenceFlowExceptionHandlingFlow : AbstractObject
    {
        /// <summary>
        /// Backing fields for the header properties. They change only through SetName and
        /// SetDescription, or are assigned directly by the load methods and the undo-deserializing
        /// constructor, which skip locking and notification.
        /// </summary>
        private string _name;
        private string _description;
        /// <summary>
        /// Static accessor pairs, one pair per field, shared by all instances. Each Set* method
        /// hands its pair to Operations.CreateChangeField just before it overwrites the field, so
        /// that call can read the current value and write one back without a closure per instance.
        /// </summary>
        private static readonly Func<AbstractReferenceFlowExceptionHandlingFlow, string> _nameGetter = obj => obj._name;
        private static readonly Action<AbstractReferenceFlowExceptionHandlingFlow, string> _nameSetter = (obj, val) => obj._name = val;
        private static readonly Func<AbstractReferenceFlowExceptionHandlingFlow, string> _descriptionGetter = obj => obj._description;
        private static readonly Action<AbstractReferenceFlowExceptionHandlingFlow, string> _descriptionSetter = (obj, val) => obj._description = val;
        /// <summary>
        /// Metadata identifies each property to persistence (ShouldSerialize, ShouldSave, the
        /// loader Get* calls) and to merge (SkipProperty, wasSet). Descriptors expose the same
        /// properties for name lookup and validation. The static constructor assigns all of them
        /// once.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata;
        public static readonly PropertyMetadata DescriptionPropertyMetadata;
        public static readonly NamePropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow> NamePropertyDescriptor;
        public static readonly DescriptionPropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow> DescriptionPropertyDescriptor;
        /// <summary>
        /// Fields for the remaining ten properties. To add a field, give it a getter, setter,
        /// metadata and descriptor, plus an entry in Properties, GetPropertyByName,
        /// CallEventsForMergedProperties, MergeRegularProperties, Serialize, a load method,
        /// SavePropertyAttributes and the undo constructor.
        /// </summary>
        private bool _handlesAllErrors;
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
        /// Accessor pairs for the remaining fields, with the same role as the name and description
        /// pairs. Each is used only by the matching private Set* method.
        /// </summary>
        private static readonly Func<AbstractReferenceFlowExceptionHandlingFlow, bool> _handlesAllErrorsGetter = obj => obj._handlesAllErrors;
        private static readonly Func<AbstractReferenceFlowExceptionHandlingFlow, string> _createdByGetter = obj => obj._createdBy;
        private static readonly Func<AbstractReferenceFlowExceptionHandlingFlow, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        private static readonly Func<AbstractReferenceFlowExceptionHandlingFlow, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        private static readonly Func<AbstractReferenceFlowExceptionHandlingFlow, string> _lastMergedByGetter = obj => obj._lastMergedBy;
        private static readonly Func<AbstractReferenceFlowExceptionHandlingFlow, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        private static readonly Func<AbstractReferenceFlowExceptionHandlingFlow, ObjectKey> _originalKeyGetter = obj => obj._originalKey;
        private static readonly Func<AbstractReferenceFlowExceptionHandlingFlow, string> _originalNameGetter = obj => obj._originalName;
        private static readonly Func<AbstractReferenceFlowExceptionHandlingFlow, Guid> _fullSignatureHashGetter = obj => obj._fullSignatureHash;
        private static readonly Func<AbstractReferenceFlowExceptionHandlingFlow, Guid> _compatibilitySignatureHashGetter = obj => obj._compatibilitySignatureHash;
        private static readonly Action<AbstractReferenceFlowExceptionHandlingFlow, bool> _handlesAllErrorsSetter = (obj, val) => obj._handlesAllErrors = val;
        private static readonly Action<AbstractReferenceFlowExceptionHandlingFlow, string> _createdBySetter = (obj, val) => obj._createdBy = val;
        private static readonly Action<AbstractReferenceFlowExceptionHandlingFlow, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;
        private static readonly Action<AbstractReferenceFlowExceptionHandlingFlow, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;
        private static readonly Action<AbstractReferenceFlowExceptionHandlingFlow, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;
        private static readonly Action<AbstractReferenceFlowExceptionHandlingFlow, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;
        private static readonly Action<AbstractReferenceFlowExceptionHandlingFlow, ObjectKey> _originalKeySetter = (obj, val) => obj._originalKey = val;
        private static readonly Action<AbstractReferenceFlowExceptionHandlingFlow, string> _originalNameSetter = (obj, val) => obj._originalName = val;
        private static readonly Action<AbstractReferenceFlowExceptionHandlingFlow, Guid> _fullSignatureHashSetter = (obj, val) => obj._fullSignatureHash = val;
        private static readonly Action<AbstractReferenceFlowExceptionHandlingFlow, Guid> _compatibilitySignatureHashSetter = (obj, val) => obj._compatibilitySignatureHash = val;
        /// <summary>
        /// Metadata for the ten remaining properties, keyed by the same strings that the
        /// descriptors and the XML attributes use.
        /// </summary>
        public static readonly PropertyMetadata HandlesAllErrorsPropertyMetadata;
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
        /// Descriptors typed by field type: Boolean, String and DateTime descriptors where one
        /// exists, and the generic PropertyDescriptor for the ObjectKey and Guid fields.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow> HandlesAllErrorsPropertyDescriptor;
        public static readonly StringPropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow> CreatedByPropertyDescriptor;
        public static readonly StringPropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow> LastModifiedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow> LastModifiedDatePropertyDescriptor;
        public static readonly StringPropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow> LastMergedByPropertyDescriptor;
        public static readonly DateTimePropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow> LastMergedDatePropertyDescriptor;
        public static readonly PropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow, ObjectKey> OriginalKeyPropertyDescriptor;
        public static readonly StringPropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow> OriginalNamePropertyDescriptor;
        public static readonly PropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow, Guid> FullSignatureHashPropertyDescriptor;
        public static readonly PropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow, Guid> CompatibilitySignatureHashPropertyDescriptor;
        /// <summary>
        /// Per-instance cache of the combined descriptor list. It stays null until Properties is
        /// first read, and is then built once and reused.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;

        /// <summary>
        /// Each concrete subclass reports its own kind here. The sealed AbstractObjectKind override
        /// below forwards to it, so subclasses choose a kind only through this property.
        /// </summary>
        public abstract AbstractReferenceFlowExceptionHandlingFlowKind AbstractReferenceFlowExceptionHandlingFlowKind { get; }

        public sealed override AbstractObjectKind AbstractObjectKind
        {
            get { return AbstractReferenceFlowExceptionHandlingFlowKind; }
        }

        #region Name / Description

        /// <summary>
        /// The value is normalized first. Only for user edits (SetReason.PropertyChanged) is it
        /// also passed through NameClash, which can return a different name. The comparison runs
        /// after both steps, so input that normalizes or resolves to the current name leaves the
        /// object untouched: no lock, no callback, no recorded change.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (reason == SetReason.PropertyChanged)
            {
                value = NameClash(this, value);
            }

            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // CallOnBeforeNameChange gets the old Name and the new value while the field
                    // still holds the old one. The owning ESpace can turn it off with
                    // SkipOnBeforeNameChange. If the call throws, the field stays unchanged and
                    // the finally block releases the lock.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        CallOnBeforeNameChange(Name, value, reason);
                    }
                    // CreateChangeField is called while the getter still returns the old value.
                    // Putting it after the assignment would hand it the new value instead.
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    // Listeners are notified while the lock is still held and after the field has
                    // its new value.
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// No setter here. Writes go through SetName, so normalization and name-clash resolution
        /// are applied to every edit that passes through it.
        /// </summary>
        public sealed override string Name { get => _name; }

        /// <summary>
        /// Used by the constructor and by the Name descriptor. It always passes PropertyChanged, so
        /// NameClash may change the name it stores.
        /// </summary>
        public void SetName(string value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        /// <summary>
        /// Unlike the other string setters, the description is not normalized, so it is compared
        /// and stored as given. No name-change callback is raised.
        /// </summary>
        private void SetDescription(string value, SetReason reason)
        {
            if (_description != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                    _description = value;
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public string Description { get => _description; set => SetDescription(value, SetReason.PropertyChanged); }

        #endregion

        #region Properties

        /// <summary>
        /// Follows the guarded pattern: if the flag already holds the value, nothing is recorded
        /// and no update is raised. The reason argument does not change the behaviour.
        /// </summary>
        private void SetHandlesAllErrors(bool value, SetReason reason)
        {
            if (_handlesAllErrors != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _handlesAllErrorsGetter, _handlesAllErrorsSetter, HandlesAllErrorsPropertyDescriptor.PropertyCSharpType);
                    _handlesAllErrors = value;
                    OnPropertyUpdate(HandlesAllErrorsPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public bool HandlesAllErrors
        {
            get { return _handlesAllErrors; }
            set { SetHandlesAllErrors(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// CreatedBy is normalized before the comparison, so a value that normalizes to the stored
        /// one makes no change.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_createdBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public string CreatedBy
        {
            get { return _createdBy; }
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Same shape as SetCreatedBy: normalize, compare, then lock, record, assign and notify.
        /// </summary>
        private void SetLastModifiedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_lastModifiedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public string LastModifiedBy
        {
            get { return _lastModifiedBy; }
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// DateTime inequality compares only ticks and ignores Kind, so a value that differs only
        /// in Kind counts as unchanged and is not stored.
        /// </summary>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            if (_lastModifiedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public DateTime LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Normalizes like the other author stamps before deciding whether anything changed.
        /// </summary>
        private void SetLastMergedBy(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_lastMergedBy != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public string LastMergedBy
        {
            get { return _lastMergedBy; }
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Same tick-only comparison as SetLastModifiedDate.
        /// </summary>
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            if (_lastMergedDate != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public DateTime LastMergedDate
        {
            get { return _lastMergedDate; }
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// ValidateProperties reports this key as mandatory. It is set here, by merge, by
        /// LoadCriticalPropertyAttributes and by the undo constructor.
        /// </summary>
        private void SetOriginalKey(ObjectKey value, SetReason reason)
        {
            if (_originalKey != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                    _originalKey = value;
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public ObjectKey OriginalKey
        {
            get { return _originalKey; }
            set { SetOriginalKey(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Normalized before comparison, like the name, but with no clash resolution and no
        /// before-change callback.
        /// </summary>
        private void SetOriginalName(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_originalName != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
                    _originalName = value;
                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public string OriginalName
        {
            get { return _originalName; }
            set { SetOriginalName(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Guids compare by value. The default for a new object is Guid.Empty, so setting
        /// Guid.Empty on a fresh instance does nothing.
        /// </summary>
        private void SetFullSignatureHash(Guid value, SetReason reason)
        {
            if (_fullSignatureHash != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);
                    _fullSignatureHash = value;
                    OnPropertyUpdate(FullSignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public Guid FullSignatureHash
        {
            get { return _fullSignatureHash; }
            set { SetFullSignatureHash(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// Same guarded pattern as the full signature hash, kept as a separate field and metadata
        /// entry.
        /// </summary>
        private void SetCompatibilitySignatureHash(Guid value, SetReason reason)
        {
            if (_compatibilitySignatureHash != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);
                    _compatibilitySignatureHash = value;
                    OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        public Guid CompatibilitySignatureHash
        {
            get { return _compatibilitySignatureHash; }
            set { SetCompatibilitySignatureHash(value, SetReason.PropertyChanged); }
        }

        /// <summary>
        /// The base class reports instances of this type as read-only. The setters in this file
        /// stay callable from code.
        /// </summary>
        public override bool IsReadOnly => true;

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // Lazy initialization: the base list comes first, then these twelve descriptors in
                // a fixed order.
                if (properties == null)
                {
                    // ToArray materializes the concatenation, so later reads return the same array
                    // instead of re-running Concat over base.Properties.
                    properties = base.Properties.Concat(new PropertyDescriptor[]
                    {
                        NamePropertyDescriptor,
                        DescriptionPropertyDescriptor,
                        HandlesAllErrorsPropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        OriginalKeyPropertyDescriptor,
                        OriginalNamePropertyDescriptor,
                        FullSignatureHashPropertyDescriptor,
                        CompatibilitySignatureHashPropertyDescriptor,
                    }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Compares the given name with each descriptor's Name in turn, using ordinal,
        /// case-sensitive string equality. Own properties are checked before the base, so a base
        /// descriptor with one of these names would never be returned. A name that matches nothing
        /// goes to the base, which handles unknown names.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == NamePropertyDescriptor.Name) return NamePropertyDescriptor;
            if (name == DescriptionPropertyDescriptor.Name) return DescriptionPropertyDescriptor;
            if (name == HandlesAllErrorsPropertyDescriptor.Name) return HandlesAllErrorsPropertyDescriptor;
            if (name == CreatedByPropertyDescriptor.Name) return CreatedByPropertyDescriptor;
            if (name == LastModifiedByPropertyDescriptor.Name) return LastModifiedByPropertyDescriptor;
            if (name == LastModifiedDatePropertyDescriptor.Name) return LastModifiedDatePropertyDescriptor;
            if (name == LastMergedByPropertyDescriptor.Name) return LastMergedByPropertyDescriptor;
            if (name == LastMergedDatePropertyDescriptor.Name) return LastMergedDatePropertyDescriptor;
            if (name == OriginalKeyPropertyDescriptor.Name) return OriginalKeyPropertyDescriptor;
            if (name == OriginalNamePropertyDescriptor.Name) return OriginalNamePropertyDescriptor;
            if (name == FullSignatureHashPropertyDescriptor.Name) return FullSignatureHashPropertyDescriptor;
            if (name == CompatibilitySignatureHashPropertyDescriptor.Name) return CompatibilitySignatureHashPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Base checks run first, so their messages come before the mandatory-OriginalKey message.
        /// No other field here is checked.
        /// </summary>
        protected override void ValidateProperties(Action<Verify.VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            OriginalKeyPropertyDescriptor.ValidateMandatory(this, addMessage);
        }

        #endregion

        #region Merge

        /// <summary>
        /// Runs after a merge. For each property the merge actually set, it raises OnPropertyUpdate
        /// in the same order MergeRegularProperties uses, after the base class has raised its own.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata)) OnPropertyUpdate(NamePropertyMetadata);
            if (wasSet(DescriptionPropertyMetadata)) OnPropertyUpdate(DescriptionPropertyMetadata);
            if (wasSet(HandlesAllErrorsPropertyMetadata)) OnPropertyUpdate(HandlesAllErrorsPropertyMetadata);
            if (wasSet(CreatedByPropertyMetadata)) OnPropertyUpdate(CreatedByPropertyMetadata);
            if (wasSet(LastModifiedByPropertyMetadata)) OnPropertyUpdate(LastModifiedByPropertyMetadata);
            if (wasSet(LastModifiedDatePropertyMetadata)) OnPropertyUpdate(LastModifiedDatePropertyMetadata);
            if (wasSet(LastMergedByPropertyMetadata)) OnPropertyUpdate(LastMergedByPropertyMetadata);
            if (wasSet(LastMergedDatePropertyMetadata)) OnPropertyUpdate(LastMergedDatePropertyMetadata);
            if (wasSet(OriginalKeyPropertyMetadata)) OnPropertyUpdate(OriginalKeyPropertyMetadata);
            if (wasSet(OriginalNamePropertyMetadata)) OnPropertyUpdate(OriginalNamePropertyMetadata);
            if (wasSet(FullSignatureHashPropertyMetadata)) OnPropertyUpdate(FullSignatureHashPropertyMetadata);
            if (wasSet(CompatibilitySignatureHashPropertyMetadata)) OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
        }

        /// <summary>
        /// The cast assumes the matched foreign object has this type; any other type throws
        /// InvalidCastException. For each property the match says to skip, its metadata goes into
        /// skippedProperties. Otherwise the value is copied through the private setter with
        /// SetReason.Merge, which still locks, records and notifies when the value differs.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var matchedObject = (AbstractReferenceFlowExceptionHandlingFlow)this.Match.ForeignObject;
            // With SetReason.Merge, SetName skips NameClash, so the foreign name is taken even if
            // it collides. It is still normalized and still raises the before-change callback
            // unless the ESpace suppresses it.
            if (this.Match.SkipProperty(NamePropertyMetadata))
                skippedProperties.Add(NamePropertyMetadata);
            else
                this.SetName(matchedObject.Name, SetReason.Merge);
            if (this.Match.SkipProperty(DescriptionPropertyMetadata))
                skippedProperties.Add(DescriptionPropertyMetadata);
            else
                this.SetDescription(matchedObject.Description, SetReason.Merge);
            if (this.Match.SkipProperty(HandlesAllErrorsPropertyMetadata))
                skippedProperties.Add(HandlesAllErrorsPropertyMetadata);
            else
                this.SetHandlesAllErrors(matchedObject.HandlesAllErrors, SetReason.Merge);
            // The author and merge stamps are copied from the foreign object like any other field,
            // subject to SkipProperty.
            if (this.Match.SkipProperty(CreatedByPropertyMetadata))
                skippedProperties.Add(CreatedByPropertyMetadata);
            else
                this.SetCreatedBy(matchedObject.CreatedBy, SetReason.Merge);
            if (this.Match.SkipProperty(LastModifiedByPropertyMetadata))
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            else
                this.SetLastModifiedBy(matchedObject.LastModifiedBy, SetReason.Merge);
            if (this.Match.SkipProperty(LastModifiedDatePropertyMetadata))
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            else
                this.SetLastModifiedDate(matchedObject.LastModifiedDate, SetReason.Merge);
            if (this.Match.SkipProperty(LastMergedByPropertyMetadata))
                skippedProperties.Add(LastMergedByPropertyMetadata);
            else
                this.SetLastMergedBy(matchedObject.LastMergedBy, SetReason.Merge);
            if (this.Match.SkipProperty(LastMergedDatePropertyMetadata))
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            else
                this.SetLastMergedDate(matchedObject.LastMergedDate, SetReason.Merge);
            // OriginalKey merges here like the other fields, although loading reads it on a
            // separate path.
            if (this.Match.SkipProperty(OriginalKeyPropertyMetadata))
                skippedProperties.Add(OriginalKeyPropertyMetadata);
            else
                this.SetOriginalKey(matchedObject.OriginalKey, SetReason.Merge);
            if (this.Match.SkipProperty(OriginalNamePropertyMetadata))
                skippedProperties.Add(OriginalNamePropertyMetadata);
            else
                this.SetOriginalName(matchedObject.OriginalName, SetReason.Merge);
            if (this.Match.SkipProperty(FullSignatureHashPropertyMetadata))
                skippedProperties.Add(FullSignatureHashPropertyMetadata);
            else
                this.SetFullSignatureHash(matchedObject.FullSignatureHash, SetReason.Merge);
            if (this.Match.SkipProperty(CompatibilitySignatureHashPropertyMetadata))
                skippedProperties.Add(CompatibilitySignatureHashPropertyMetadata);
            else
                this.SetCompatibilitySignatureHash(matchedObject.CompatibilitySignatureHash, SetReason.Merge);
        }

        #endregion

        #region Load/Save

        /// <summary>
        /// The base writes first, then the twelve fields in a fixed order, each only if the writer
        /// asks for it. The IUndoDeserializer constructor reads the fields in this order, so any
        /// reorder or addition must be made in both places.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);
            if (writer.ShouldSerialize(NamePropertyMetadata)) { writer.Write(_name); }
            if (writer.ShouldSerialize(DescriptionPropertyMetadata)) { writer.Write(_description); }
            if (writer.ShouldSerialize(HandlesAllErrorsPropertyMetadata)) { writer.Write(_handlesAllErrors); }
            if (writer.ShouldSerialize(CreatedByPropertyMetadata)) { writer.Write(_createdBy); }
            if (writer.ShouldSerialize(LastModifiedByPropertyMetadata)) { writer.Write(_lastModifiedBy); }
            if (writer.ShouldSerialize(LastModifiedDatePropertyMetadata)) { writer.Write(_lastModifiedDate); }
            if (writer.ShouldSerialize(LastMergedByPropertyMetadata)) { writer.Write(_lastMergedBy); }
            if (writer.ShouldSerialize(LastMergedDatePropertyMetadata)) { writer.Write(_lastMergedDate); }
            if (writer.ShouldSerialize(OriginalKeyPropertyMetadata)) { writer.Write(_originalKey); }
            if (writer.ShouldSerialize(OriginalNamePropertyMetadata)) { writer.Write(_originalName); }
            if (writer.ShouldSerialize(FullSignatureHashPropertyMetadata)) { writer.Write(_fullSignatureHash); }
            if (writer.ShouldSerialize(CompatibilitySignatureHashPropertyMetadata)) { writer.Write(_compatibilitySignatureHash); }
        }

        /// <summary>
        /// Fields are assigned directly, with no lock, no change recording, no events and no
        /// normalization, so each value stays exactly as read. OriginalKey is not read here;
        /// LoadCriticalPropertyAttributes reads it.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _name = loader.GetString(NamePropertyMetadata);
            _description = loader.GetString(DescriptionPropertyMetadata);
            _handlesAllErrors = loader.GetBoolean(HandlesAllErrorsPropertyMetadata);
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
        /// Reads only the original key, through the simple attribute reader's GetKey.
        /// </summary>
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {
            base.LoadCriticalPropertyAttributes(loader);
            _originalKey = loader.GetKey(OriginalKeyPropertyMetadata);
        }

        /// <summary>
        /// Each field is written only if ShouldSave approves it for this object. OriginalKey passes
        /// an extra true argument to AddAttribute, which the other fields do not.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if (saver.ShouldSave(this, NamePropertyMetadata)) { saver.AddAttribute(NamePropertyMetadata, _name); }
            if (saver.ShouldSave(this, DescriptionPropertyMetadata)) { saver.AddAttribute(DescriptionPropertyMetadata, _description); }
            if (saver.ShouldSave(this, HandlesAllErrorsPropertyMetadata)) { saver.AddAttribute(HandlesAllErrorsPropertyMetadata, _handlesAllErrors); }
            if (saver.ShouldSave(this, CreatedByPropertyMetadata)) { saver.AddAttribute(CreatedByPropertyMetadata, _createdBy); }
            if (saver.ShouldSave(this, LastModifiedByPropertyMetadata)) { saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy); }
            if (saver.ShouldSave(this, LastModifiedDatePropertyMetadata)) { saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate); }
            if (saver.ShouldSave(this, LastMergedByPropertyMetadata)) { saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy); }
            if (saver.ShouldSave(this, LastMergedDatePropertyMetadata)) { saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate); }
            if (saver.ShouldSave(this, OriginalKeyPropertyMetadata)) { saver.AddAttribute(OriginalKeyPropertyMetadata, _originalKey, true); }
            if (saver.ShouldSave(this, OriginalNamePropertyMetadata)) { saver.AddAttribute(OriginalNamePropertyMetadata, _originalName); }
            if (saver.ShouldSave(this, FullSignatureHashPropertyMetadata)) { saver.AddAttribute(FullSignatureHashPropertyMetadata, _fullSignatureHash); }
            if (saver.ShouldSave(this, CompatibilitySignatureHashPropertyMetadata)) { saver.AddAttribute(CompatibilitySignatureHashPropertyMetadata, _compatibilitySignatureHash); }
        }

        #endregion

        #region Scope

        /// <summary>
        /// Scope entry for these objects. Its Owner casts OwnerObject to this type, and it adds
        /// nothing else to the base entry.
        /// </summary>
        protected class AbstractReferenceFlowExceptionHandlingFlowScopeEntry : AbstractObjectScopeEntry
        {
            private AbstractReferenceFlowExceptionHandlingFlow Owner => (AbstractReferenceFlowExceptionHandlingFlow)OwnerObject;

            public AbstractReferenceFlowExceptionHandlingFlowScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceFlowExceptionHandlingFlow owner)
                : base(parent, context, owner)
            {
            }
        }

        /// <summary>
        /// Scope cache whose Owner casts the base owner field. Nothing here uses it yet.
        /// </summary>
        protected class AbstractReferenceFlowExceptionHandlingFlowScopeCache : AbstractObjectScopeCache
        {
            private AbstractReferenceFlowExceptionHandlingFlow Owner => (AbstractReferenceFlowExceptionHandlingFlow)owner;

            public AbstractReferenceFlowExceptionHandlingFlowScopeCache(AbstractReferenceFlowExceptionHandlingFlow owner)
                : base(owner)
            {
            }

            /// <summary>
            /// Adds no entries of its own; the cache holds only what the base contributes.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Builds every metadata object before any descriptor. The descriptors' metadata lambdas
        /// read these static fields only when invoked.
        /// </summary>
        static AbstractReferenceFlowExceptionHandlingFlow()
        {
            // Name and the reference fields as the sibling ReferenceScript sets them, Description as ReferenceProcess does.
            NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, string.Empty, false, false, false, false, false, true, false, true, false, false, false, true, false, false, null);
            // Metadata for the description, built from literal flags like the entries around it.
            DescriptionPropertyMetadata = new PropertyMetadata("Description", "Description", true, String.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
            // chosen: the tree holds no value for this (a published boolean of the producer's flow that the consumer's verification reads)
            HandlesAllErrorsPropertyMetadata = new PropertyMetadata("HandlesAllErrors", "HandlesAllErrors", false, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            // CreatedBy differs from the other four stamp entries only in its third argument,
            // which is false where they pass true.
            CreatedByPropertyMetadata = new PropertyMetadata("CreatedBy", "CreatedBy", false, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedByPropertyMetadata = new PropertyMetadata("LastModifiedBy", "LastModifiedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastModifiedDatePropertyMetadata = new PropertyMetadata("LastModifiedDate", "LastModifiedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedByPropertyMetadata = new PropertyMetadata("LastMergedBy", "LastMergedBy", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            LastMergedDatePropertyMetadata = new PropertyMetadata("LastMergedDate", "LastMergedDate", true, string.Empty, false, false, false, false, true, false, true, false, true, false, false, false, false, true, null);
            // Metadata for the original key, which is written to XML with the extra AddAttribute
            // flag.
            OriginalKeyPropertyMetadata = new PropertyMetadata("OriginalKey", "OriginalKey", true, string.Empty, true, false, false, false, false, false, false, true, false, false, false, false, false, true, null);
            OriginalNamePropertyMetadata = new PropertyMetadata("OriginalName", "OriginalName", true, string.Empty, false, false, false, false, false, false, false, true, false, false, false, true, false, false, null);
            // The two signature-hash entries share identical arguments apart from their key
            // strings.
            FullSignatureHashPropertyMetadata = new PropertyMetadata("FullSignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata("CompatibilitySignatureHash", "", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            // The Name descriptor's setter calls SetName, so edits made through it go through
            // normalization and NameClash. The other descriptors call the public property setters.
            NamePropertyDescriptor = new NamePropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow>(
                new PropertyDescriptorInfo(PropertyType.Name, "Name", "Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                o => NamePropertyMetadata,
                obj => obj.Name,
                (obj, val) => obj.SetName(val));
            DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow>(
                new PropertyDescriptorInfo(PropertyType.Description, "Description", "Description", null, null, false, false, false, true, true, true, false, obj => null, null),
                o => DescriptionPropertyMetadata,
                obj => obj.Description,
                (obj, val) => obj.Description = val);
            // The default getter returns false, which matches the field's value on a new instance.
            HandlesAllErrorsPropertyDescriptor = new BooleanPropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow>(
                new PropertyDescriptorInfo(PropertyType.Boolean, "HandlesAllErrors", "Handles All Errors", null, null, false, false, false, false, false, false, false, obj => default(bool), null),
                o => HandlesAllErrorsPropertyMetadata,
                obj => obj.HandlesAllErrors,
                (obj, val) => obj.HandlesAllErrors = val);
            // String descriptors get a trailing false argument that the DateTime and generic
            // descriptors do not take.
            CreatedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow>(
                new PropertyDescriptorInfo(PropertyType.CreatedBy, "CreatedBy", "Created By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => CreatedByPropertyMetadata,
                obj => obj.CreatedBy,
                (obj, val) => obj.CreatedBy = val, false);
            LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedBy, "LastModifiedBy", "Last Modified By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastModifiedByPropertyMetadata,
                obj => obj.LastModifiedBy,
                (obj, val) => obj.LastModifiedBy = val, false);
            LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow>(
                new PropertyDescriptorInfo(PropertyType.LastModifiedDate, "LastModifiedDate", "Last Modified Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastModifiedDatePropertyMetadata,
                obj => obj.LastModifiedDate,
                (obj, val) => obj.LastModifiedDate = val);
            LastMergedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow>(
                new PropertyDescriptorInfo(PropertyType.LastMergedBy, "LastMergedBy", "Last Merged By", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => LastMergedByPropertyMetadata,
                obj => obj.LastMergedBy,
                (obj, val) => obj.LastMergedBy = val, false);
            LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow>(
                new PropertyDescriptorInfo(PropertyType.LastMergedDate, "LastMergedDate", "Last Merged Date", null, null, false, false, false, false, false, true, false, obj => default(DateTime), null),
                o => LastMergedDatePropertyMetadata,
                obj => obj.LastMergedDate,
                (obj, val) => obj.LastMergedDate = val);
            // Generic descriptor with a null default. ValidateProperties uses it to report a
            // missing key.
            OriginalKeyPropertyDescriptor = new PropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow, ObjectKey>(
                new PropertyDescriptorInfo(PropertyType.Key, "OriginalKey", "OriginalKey", null, null, false, false, false, false, false, false, false, obj => null, null),
                o => OriginalKeyPropertyMetadata,
                obj => obj.OriginalKey,
                (obj, val) => obj.OriginalKey = val);
            OriginalNamePropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow>(
                new PropertyDescriptorInfo(PropertyType.OriginalName, "OriginalName", "Original Name", null, null, false, false, false, true, true, false, false, obj => null, null),
                o => OriginalNamePropertyMetadata,
                obj => obj.OriginalName,
                (obj, val) => obj.OriginalName = val, false);
            // The Guid descriptors default to Guid.Empty, the same value an unset field holds.
            FullSignatureHashPropertyDescriptor = new PropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow, Guid>(
                new PropertyDescriptorInfo(PropertyType.Guid, "FullSignatureHash", "FullSignatureHash", null, null, false, false, false, false, false, false, false, obj => default(Guid), null),
                o => FullSignatureHashPropertyMetadata,
                obj => obj.FullSignatureHash,
                (obj, val) => obj.FullSignatureHash = val);
            CompatibilitySignatureHashPropertyDescriptor = new PropertyDescriptor<AbstractReferenceFlowExceptionHandlingFlow, Guid>(
                new PropertyDescriptorInfo(PropertyType.Guid, "CompatibilitySignatureHash", "CompatibilitySignatureHash", null, null, false, false, false, false, false, false, false, obj => default(Guid), null),
                o => CompatibilitySignatureHashPropertyMetadata,
                obj => obj.CompatibilitySignatureHash,
                (obj, val) => obj.CompatibilitySignatureHash = val);
        }

        /// <summary>
        /// Sets the key, then the name, inside one write lock, and each setter takes the same lock
        /// again inside it. The name goes through SetName, so NameClash may store a name different
        /// from the argument; a null or duplicate name is resolved there, not rejected here.
        /// </summary>
        protected AbstractReferenceFlowExceptionHandlingFlow(AbstractObject parent, string name, ObjectKey originalKey)
            : base(parent)
        {
            EnterWriteLock();
            try
            {
                OriginalKey = originalKey;
                SetName(name);
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Leaves every field at its CLR default: null strings and key, false, default DateTime and
        /// Guid.Empty.
        /// </summary>
        protected AbstractReferenceFlowExceptionHandlingFlow(ObjectKey key)
            : base(key)
        {
        }

        /// <summary>
        /// Reads the values in the order Serialize writes them.
        /// </summary>
        protected AbstractReferenceFlowExceptionHandlingFlow(IUndoDeserializer reader)
            : base(reader)
        {
            // Reads are unconditional and in the order Serialize writes them. A field missing from
            // the stream shifts every later read.
            reader.Read(out _name);
            reader.Read(out _description);
            reader.Read(out _handlesAllErrors);
            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            // The key is read in its Serialize position, between the merge date and the original
            // name, even though XML loading handles it separately.
            reader.Read(out _originalKey);
            reader.Read(out _originalName);
            reader.Read(out _fullSignatureHash);
            reader.Read(out _compatibilitySignatureHash);
        }

        #endregion
    }
}

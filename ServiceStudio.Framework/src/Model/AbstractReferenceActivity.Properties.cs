/*
 * Holds the stored values of a reference activity's twelve scalar properties and sends every
 * change through one shared sequence. Each setter normalizes string input, compares it with the
 * stored field and, only when they differ, takes the object's write lock, records an undo entry
 * through a pair of static raw field accessors, assigns the field and reports the update with that
 * property's static metadata. The public setters, SetName and every descriptor's write lambda pass
 * SetReason.PropertyChanged. The static metadata and descriptor fields declared here are what the
 * Properties, GetPropertyByName, SpecificPropertyCollection and ValidateProperties members of the
 * same class hand out and check.
 */
using System;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
#pragma warning disable 661
    public abstract partial class AbstractReferenceActivity
    {

		#region Properties
		
		/// <summary>
        /// Gets the object's <see cref="Name"/>.
        /// </summary>
		
        public sealed override String Name
        {
            // Name is read-only through this property; changes go through SetName so that clash
            // resolution and undo recording apply.
            get
            {
                // An instance made with the key-only constructor never assigns this field, so it
                // reads null until a name is set through SetName.
                return this._name;
            }
        }
		/// <summary>
		/// Public entry point for renaming. The two-argument constructor and the write lambda of
		/// NamePropertyDescriptor both call it, so every rename that comes through it is a user
		/// edit and is passed through NameClash.
		/// </summary>
		public void SetName(String value)
        {
            // The reason is what decides whether NameClash runs in the private overload, and this
            // overload can only supply PropertyChanged.
            SetName(value, SetReason.PropertyChanged);
        }
		
        /// <summary>
        /// Newlines are stripped from the value before comparing, so a name that differs only by
        /// newlines causes no change and no undo entry.
        /// </summary>
        private void SetName(String value, SetReason reason)
        {
            // Normalizing first means NameClash and the equality check below both work on the
            // cleaned value rather than on the raw input.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // Clash resolution runs only on user edits; merge and other reasons keep the incoming
            // name as it is.
            if (reason == SetReason.PropertyChanged)
                value = NameClash(this, value);
			// Setting the current value again does nothing: no lock is taken, no undo entry is
			// made and no event is raised.
			if (this._name != value)
            {
                // The lock is taken only after the unlocked comparison, so writing an unchanged
                // name costs no locking. The two-argument constructor already holds the write lock
                // when it calls SetName, so during construction this entry is nested inside that
                // outer one.
                this.EnterWriteLock();
                // Everything up to the finally block runs with the lock held, so the
                // before-name-change listeners are called while this object is locked for writing.
                try
                {
                    // Before-name-change listeners are called with the old name still in place,
                    // unless the owner espace asks to skip them.
                    if ((!this.OwnerESpace.SkipOnBeforeNameChange))
                        CallOnBeforeNameChange(this.Name, value, reason);
                    
    // The undo entry is recorded before the field changes, so it holds the previous value.
    Operations.CreateChangeField<AbstractReferenceActivity, String>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    // The field is assigned only after the listeners and the undo entry, so both
                    // still find the old name in _name, while CallOnBeforeNameChange gets the new
                    // name as a separate argument.
                    this._name = value;
                    // This passes the same static NamePropertyMetadata instance that
                    // InvalidateDependentsOnPropertyOrCollectionChange compares by reference
                    // before invalidating the direct child action signature hashes.
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    // The write lock is released even if a listener or the undo recording throws.
                    this.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Gets or sets the object's <see cref="Description"/>.
        /// </summary>
		public String Description
        {
            get
            {
                // Returns the text exactly as SetDescription stored it; no conversion is done on
                // read.
                return this._description;
            }
            set
            {
                // Every write through this property is treated as a user edit; unlike Name,
                // Description has no clash resolution step.
                SetDescription(value, SetReason.PropertyChanged);
            }
        }
		
        /// <summary>
        /// Description has no public Set method. The property setter and the write lambda of
        /// DescriptionPropertyDescriptor are its routes in, and both arrive here with
        /// SetReason.PropertyChanged.
        /// </summary>
        private void SetDescription(String value, SetReason reason)
        {
            // Description keeps its line breaks and only has them normalized, unlike the
            // single-line string properties, which strip them.
            value = StringUtils.FixEmptyStringAndNormalizeNewLines(value);
            // The comparison uses the normalized value, so incoming text that normalizes to the
            // stored string causes no lock, no undo entry and no update event.
            if (this._description != value)
            {
                // The write lock covers the undo recording, the assignment and the update
                // notification as one unit.
                this.EnterWriteLock();
                try
                {
                    // The undo entry is built from the static _descriptionGetter and
                    // _descriptionSetter pair while the field still holds the old text.
                    Operations.CreateChangeField<AbstractReferenceActivity, String>(this, _descriptionGetter, _descriptionSetter, DescriptionPropertyDescriptor.PropertyCSharpType);
                    this._description = value;
                    // The update is reported after the assignment, so anything reading Description
                    // from a handler sees the new text.
                    OnPropertyUpdate(DescriptionPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Gets or sets the object's <see cref="Label"/>.
        /// </summary>
		public String Label
        {
            get
            {
                // ValidateProperties limits this value to 100 characters and Description to 2000;
                // neither setter checks length itself, so longer text is stored and only reported
                // by validation.
                return this._label;
            }
            set
            {
                // Label writes are user edits and go straight to SetLabel; no clash resolution
                // applies here.
                SetLabel(value, SetReason.PropertyChanged);
            }
        }
		
        /// <summary>
        /// Label, like the other single-line strings, has newlines removed before the equality
        /// check.
        /// </summary>
        private void SetLabel(String value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // Because newlines were removed just above, a label that differs from the stored one
            // only by line breaks is treated as unchanged.
            if (this._label != value)
            {
                this.EnterWriteLock();
                try
                {
                    // The undo entry uses LabelPropertyDescriptor.PropertyCSharpType as its
                    // declared type, matching the String type argument of the call.
                    Operations.CreateChangeField<AbstractReferenceActivity, String>(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
                    this._label = value;
                    // LabelPropertyMetadata is reported only when the stored value really changed.
                    OnPropertyUpdate(LabelPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Gets or sets the object's <see cref="CreatedBy"/>.
        /// </summary>
		public String CreatedBy
        {
            get
            {
                // No code in this class fills CreatedBy on its own, including the constructors; it
                // holds whatever the last write supplied, or null before any write.
                return this._createdBy;
            }
            set
            {
                // The descriptor's write lambda assigns through this setter, so descriptor edits
                // and direct code edits follow the same path.
                SetCreatedBy(value, SetReason.PropertyChanged);
            }
        }
		
        private void SetCreatedBy(String value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // The check runs on the normalized string, so a value that differs only by removed
            // newlines is ignored.
            if (this._createdBy != value)
            {
                this.EnterWriteLock();
                try
                {
                    // The undo entry is recorded while _createdBy still holds its previous value.
                    Operations.CreateChangeField<AbstractReferenceActivity, String>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    this._createdBy = value;
                    // The update event fires while the write lock is still held.
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Gets or sets the object's <see cref="LastModifiedBy"/>.
        /// </summary>
		public String LastModifiedBy
        {
            get
            {
                // Like CreatedBy, this value is only ever what a caller wrote; nothing here
                // updates it when other properties change.
                return this._lastModifiedBy;
            }
            set
            {
                SetLastModifiedBy(value, SetReason.PropertyChanged);
            }
        }
		
        private void SetLastModifiedBy(String value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // A write of an equal string takes no lock and leaves the undo history untouched.
            if (this._lastModifiedBy != value)
            {
                this.EnterWriteLock();
                try
                {
                    // The getter and setter delegates passed here are static, so the target object
                    // is handed over separately as the first argument.
                    Operations.CreateChangeField<AbstractReferenceActivity, String>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    this._lastModifiedBy = value;
                    // Each property reports its own metadata instance, so a listener can tell
                    // which field changed by comparing against these static fields.
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Gets or sets the object's <see cref="LastModifiedDate"/>.
        /// </summary>
		public DateTime LastModifiedDate
        {
            get
            {
                // A new object holds default(DateTime), which is also the value the default
                // function of LastModifiedDatePropertyDescriptor returns.
                return this._lastModifiedDate;
            }
            set
            {
                // Writing the same DateTime again does nothing, but a value with a different Kind
                // or a single tick of difference is a change.
                SetLastModifiedDate(value, SetReason.PropertyChanged);
            }
        }
		
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
			// DateTime values are compared exactly and are not normalized, so any tick difference
			// counts as a change.
			if (this._lastModifiedDate != value)
            {
                this.EnterWriteLock();
                try
                {
                    // The DateTime type argument matches the field, so undo restores the previous
                    // date exactly, ticks included.
                    Operations.CreateChangeField<AbstractReferenceActivity, DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    this._lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Gets or sets the object's <see cref="LastMergedBy"/>.
        /// </summary>
		public String LastMergedBy
        {
            get
            {
                // Single-line text, normalized on write in the same way as LastModifiedBy.
                return this._lastMergedBy;
            }
            set
            {
                SetLastMergedBy(value, SetReason.PropertyChanged);
            }
        }
		
        private void SetLastMergedBy(String value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // The comparison runs after normalization, so the check and the stored value always
            // agree on the cleaned string.
            if (this._lastMergedBy != value)
            {
                this.EnterWriteLock();
                try
                {
                    // The undo entry is recorded before the field changes, so undoing puts back
                    // the previous merger name as it was stored.
                    Operations.CreateChangeField<AbstractReferenceActivity, String>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    this._lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Gets or sets the object's <see cref="LastMergedDate"/>.
        /// </summary>
		public DateTime LastMergedDate
        {
            get
            {
                // As with LastModifiedDate, an instance that was never written returns
                // default(DateTime).
                return this._lastMergedDate;
            }
            set
            {
                SetLastMergedDate(value, SetReason.PropertyChanged);
            }
        }
		
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
			// DateTime has no normalization step, so the raw value is compared and stored as
			// given.
			if (this._lastMergedDate != value)
            {
                this.EnterWriteLock();
                try
                {
                    // The recorded undo entry holds the date stored before this write.
                    Operations.CreateChangeField<AbstractReferenceActivity, DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    this._lastMergedDate = value;
                    // The metadata reported here is LastMergedDatePropertyMetadata, kept separate
                    // from the one for LastModifiedDate.
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Gets or sets the object's <see cref="OriginalKey"/>.
        /// </summary>
		public BridaNia.ObjectKeys.ObjectKey OriginalKey
        {
            get
            {
                // ValidateProperties checks this value as mandatory. A key-only instance starts
                // with null here, which is also what the descriptor's default function returns.
                return this._originalKey;
            }
            set
            {
                // The two-argument constructor assigns through this setter right after SetName, so
                // the initial key also gets an undo entry and an update event.
                SetOriginalKey(value, SetReason.PropertyChanged);
            }
        }
		
        /// <summary>
        /// The key comparison uses ObjectKey's equality operator, and an equal key leaves
        /// everything unchanged.
        /// </summary>
        private void SetOriginalKey(BridaNia.ObjectKeys.ObjectKey value, SetReason reason)
        {
            if (this._originalKey != value)
            {
                // When called from the two-argument constructor, this lock is entered while the
                // constructor's own write lock is already held.
                this.EnterWriteLock();
                try
                {
                    // The undo entry keeps the previous key object, so undo restores that same
                    // reference.
                    Operations.CreateChangeField<AbstractReferenceActivity, BridaNia.ObjectKeys.ObjectKey>(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                    this._originalKey = value;
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Gets or sets the object's <see cref="OriginalName"/>.
        /// </summary>
		public String OriginalName
        {
            get
            {
                // OriginalName is stored separately from Name and is not touched by SetName, so a
                // rename leaves it unchanged.
                return this._originalName;
            }
            set
            {
                // Unlike Name, OriginalName is never passed through NameClash; any value that
                // normalizes differently from the stored one is kept as given.
                SetOriginalName(value, SetReason.PropertyChanged);
            }
        }
		
        private void SetOriginalName(String value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (this._originalName != value)
            {
                this.EnterWriteLock();
                try
                {
                    // The undo entry uses OriginalNamePropertyDescriptor.PropertyCSharpType, which
                    // matches the String field type.
                    Operations.CreateChangeField<AbstractReferenceActivity, String>(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
                    this._originalName = value;
                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Gets or sets the object's <see cref="FullSignatureHash"/>.
        /// </summary>
		public Guid FullSignatureHash
        {
            get
            {
                // Guid.Empty, the default, is the unset state described on the field, and it
                // matches the descriptor's default function.
                return this._fullSignatureHash;
            }
            set
            {
                // Writing Guid.Empty through this setter is an ordinary change and puts the hash
                // back into its unset state.
                SetFullSignatureHash(value, SetReason.PropertyChanged);
            }
        }
		
        private void SetFullSignatureHash(Guid value, SetReason reason)
        {
			// Hash changes follow the same pattern: an undo entry first, then the field, then the
			// update event.
			if (this._fullSignatureHash != value)
            {
                this.EnterWriteLock();
                try
                {
                    // Undo restores the previous Guid directly through _fullSignatureHashSetter.
                    Operations.CreateChangeField<AbstractReferenceActivity, Guid>(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);
                    this._fullSignatureHash = value;
                    OnPropertyUpdate(FullSignatureHashPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Gets or sets the object's <see cref="CompatibilitySignatureHash"/>.
        /// </summary>
		public Guid CompatibilitySignatureHash
        {
            get
            {
                // Starts as Guid.Empty like the full hash, and the descriptor's default function
                // also returns default(Guid).
                return this._compatibilitySignatureHash;
            }
            set
            {
                SetCompatibilitySignatureHash(value, SetReason.PropertyChanged);
            }
        }
		
        private void SetCompatibilitySignatureHash(Guid value, SetReason reason)
        {
			// The two hashes are independent fields; setting this one leaves FullSignatureHash as
			// it is.
			if (this._compatibilitySignatureHash != value)
            {
                this.EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<AbstractReferenceActivity, Guid>(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);
                    this._compatibilitySignatureHash = value;
                    // Only CompatibilitySignatureHashPropertyMetadata is reported, so listeners
                    // for the full hash see no event from this write.
                    OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }

        /// <inheritdoc />
        public sealed override void Execute(ParentDependentAction action)
        {
            // The action receives the parent process together with this activity.
            action.Execute(this.Parent, this);
        }


        #endregion
        #region Other


        #region Properties
        #region Name

        /// <summary>
        /// Name property metadata
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata = new PropertyMetadata(
			"Name",
			"Name",
			true,
			string.Empty,
			false, false, false, false, false, true, true, false, false, false, false, true, false, false,
			null
		);

        /// <summary>
        ///Property descriptor of <see cref="Name"/> property.
        /// </summary>
        public static readonly NamePropertyDescriptor<AbstractReferenceActivity> NamePropertyDescriptor = new NamePropertyDescriptor<AbstractReferenceActivity>(new PropertyDescriptorInfo(
				BridaNia.MetaModel.Enumerations.PropertyType.Name,
				"Name",
				"Name",
				null,
				null,
				false, false, false, true, true, false, false,
                o => null,
				null
			), o => AbstractReferenceActivity.NamePropertyMetadata, obj => obj.Name, (obj, val) => obj.SetName(val)
		);

        /// <summary>
        /// The raw field accessors let undo restore values directly, without renormalizing or
        /// raising events again.
        /// </summary>
        private static readonly Func<AbstractReferenceActivity, String> _nameGetter = obj => obj._name;

        /// <summary>
        /// Both delegates are static and shared by all instances; the undo operation gets the
        /// target object and this pair separately, and restoring through the setter skips
        /// NameClash, the lock and the update event.
        /// </summary>
        private static readonly Action<AbstractReferenceActivity, String> _nameSetter = (obj, val) => obj._name = val;

        #endregion
		
		#region Description

        /// <summary>
        /// Description property metadata
        /// </summary>
        public static readonly PropertyMetadata DescriptionPropertyMetadata = new PropertyMetadata(
			"Description",
			"Description",
			true,
			string.Empty,
			true, false, false, false, true, false, false, false, false, false, false, false, false, false,
			null
		);

        /// <summary>
        ///Property descriptor of <see cref="Description"/> property.
        /// </summary>
        public static readonly DescriptionPropertyDescriptor<AbstractReferenceActivity> DescriptionPropertyDescriptor = new DescriptionPropertyDescriptor<AbstractReferenceActivity>(new PropertyDescriptorInfo(
				BridaNia.MetaModel.Enumerations.PropertyType.Description,
				"Description",
				"Description",
				null,
				null,
				false, false, false, true, true, true, false,
                o => null,
				null
			), o => AbstractReferenceActivity.DescriptionPropertyMetadata, obj => obj.Description, (obj, val) => obj.Description = val
		);

        /// <summary>
        /// Reads the field exactly as stored, that is, already normalized by SetDescription.
        /// </summary>
        private static readonly Func<AbstractReferenceActivity, String> _descriptionGetter = obj => obj._description;

        /// <summary>
        /// Writing the field directly means an undo restore does not normalize again, so it puts
        /// back the exact earlier text.
        /// </summary>
        private static readonly Action<AbstractReferenceActivity, String> _descriptionSetter = (obj, val) => obj._description = val;

        #endregion
		
		#region Label

        /// <summary>
        /// Label property metadata
        /// </summary>
        public static readonly PropertyMetadata LabelPropertyMetadata = new PropertyMetadata(
			"Label",
			"Label",
			false,
			string.Empty,
			true, false, false, false, false, false, false, false, false, false, false, false, false, false,
			null
		);

        /// <summary>
        ///Property descriptor of <see cref="Label"/> property.
        /// </summary>
        public static readonly StringPropertyDescriptor<AbstractReferenceActivity> LabelPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceActivity>(new PropertyDescriptorInfo(
				BridaNia.MetaModel.Enumerations.PropertyType.Label,
				"Label",
				"Label",
				null,
				"End-User Information",
				false, false, false, true, true, true, false,
                o => null,
				null
			), o => AbstractReferenceActivity.LabelPropertyMetadata, obj => obj.Label, (obj, val) => obj.Label = val, false
		);

        /// <summary>
        /// Used only by the undo operation that SetLabel creates; descriptor reads use the public
        /// Label getter instead.
        /// </summary>
        private static readonly Func<AbstractReferenceActivity, String> _labelGetter = obj => obj._label;

        /// <summary>
        /// Restoring through this setter bypasses the newline removal that SetLabel applies to new
        /// input.
        /// </summary>
        private static readonly Action<AbstractReferenceActivity, String> _labelSetter = (obj, val) => obj._label = val;

        #endregion
		
		#region CreatedBy

        /// <summary>
        /// CreatedBy property metadata
        /// </summary>
        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata(
			"CreatedBy",
			"CreatedBy",
			false,
			string.Empty,
			false, false, false, false, true, false, true, false, true, false, false, false, false, true,
			null
		);

        /// <summary>
        ///Property descriptor of <see cref="CreatedBy"/> property.
        /// </summary>
        public static readonly StringPropertyDescriptor<AbstractReferenceActivity> CreatedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceActivity>(new PropertyDescriptorInfo(
				BridaNia.MetaModel.Enumerations.PropertyType.CreatedBy,
				"CreatedBy",
				"Created By",
				null,
				null,
				false, false, false, false, false, true, false,
                o => null,
				null
			), o => AbstractReferenceActivity.CreatedByPropertyMetadata, obj => obj.CreatedBy, (obj, val) => obj.CreatedBy = val, false
		);

        /// <summary>
        /// Paired with _createdBySetter in the undo entry that SetCreatedBy records.
        /// </summary>
        private static readonly Func<AbstractReferenceActivity, String> _createdByGetter = obj => obj._createdBy;

        /// <summary>
        /// A direct field write, so an undo does not record another undo entry.
        /// </summary>
        private static readonly Action<AbstractReferenceActivity, String> _createdBySetter = (obj, val) => obj._createdBy = val;

        #endregion
		
		#region LastModifiedBy

        /// <summary>
        /// LastModifiedBy property metadata
        /// </summary>
        public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata(
			"LastModifiedBy",
			"LastModifiedBy",
			true,
			string.Empty,
			false, false, false, false, true, false, true, false, true, false, false, false, false, true,
			null
		);

        /// <summary>
        ///Property descriptor of <see cref="LastModifiedBy"/> property.
        /// </summary>
        public static readonly StringPropertyDescriptor<AbstractReferenceActivity> LastModifiedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceActivity>(new PropertyDescriptorInfo(
				BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedBy,
				"LastModifiedBy",
				"Last Modified By",
				null,
				null,
				false, false, false, false, false, true, false,
                o => null,
				null
			), o => AbstractReferenceActivity.LastModifiedByPropertyMetadata, obj => obj.LastModifiedBy, (obj, val) => obj.LastModifiedBy = val, false
		);

        /// <summary>
        /// Reads _lastModifiedBy without any conversion.
        /// </summary>
        private static readonly Func<AbstractReferenceActivity, String> _lastModifiedByGetter = obj => obj._lastModifiedBy;

        /// <summary>
        /// Restores the field without taking the write lock or raising an update event.
        /// </summary>
        private static readonly Action<AbstractReferenceActivity, String> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;

        #endregion
		
		#region LastModifiedDate

        /// <summary>
        /// LastModifiedDate property metadata
        /// </summary>
        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata(
			"LastModifiedDate",
			"LastModifiedDate",
			true,
			string.Empty,
			false, false, false, false, true, false, true, false, true, false, false, false, false, true,
			null
		);

        /// <summary>
        ///Property descriptor of <see cref="LastModifiedDate"/> property.
        /// </summary>
        public static readonly DateTimePropertyDescriptor<AbstractReferenceActivity> LastModifiedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractReferenceActivity>(new PropertyDescriptorInfo(
				BridaNia.MetaModel.Enumerations.PropertyType.LastModifiedDate,
				"LastModifiedDate",
				"Last Modified Date",
				null,
				null,
				false, false, false, false, false, true, false,
                o => default(DateTime),
				null
			), o => AbstractReferenceActivity.LastModifiedDatePropertyMetadata, obj => obj.LastModifiedDate, (obj, val) => obj.LastModifiedDate = val
		);

        /// <summary>
        /// Returns the stored DateTime as it is, with its Kind and ticks kept.
        /// </summary>
        private static readonly Func<AbstractReferenceActivity, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;

        /// <summary>
        /// Puts back the previous date exactly, with no comparison against the current value.
        /// </summary>
        private static readonly Action<AbstractReferenceActivity, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;

        #endregion
		
		#region LastMergedBy

        /// <summary>
        /// LastMergedBy property metadata
        /// </summary>
        public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata(
			"LastMergedBy",
			"LastMergedBy",
			true,
			string.Empty,
			false, false, false, false, true, false, true, false, true, false, false, false, false, true,
			null
		);

        /// <summary>
        ///Property descriptor of <see cref="LastMergedBy"/> property.
        /// </summary>
        public static readonly StringPropertyDescriptor<AbstractReferenceActivity> LastMergedByPropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceActivity>(new PropertyDescriptorInfo(
				BridaNia.MetaModel.Enumerations.PropertyType.LastMergedBy,
				"LastMergedBy",
				"Last Merged By",
				null,
				null,
				false, false, false, false, false, true, false,
                o => null,
				null
			), o => AbstractReferenceActivity.LastMergedByPropertyMetadata, obj => obj.LastMergedBy, (obj, val) => obj.LastMergedBy = val, false
		);

        /// <summary>
        /// Raw getter used when SetLastMergedBy records the value being replaced.
        /// </summary>
        private static readonly Func<AbstractReferenceActivity, String> _lastMergedByGetter = obj => obj._lastMergedBy;

        /// <summary>
        /// Writes the raw field, skipping the normalization done in SetLastMergedBy.
        /// </summary>
        private static readonly Action<AbstractReferenceActivity, String> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;

        #endregion
		
		#region LastMergedDate

        /// <summary>
        /// LastMergedDate property metadata
        /// </summary>
        public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata(
			"LastMergedDate",
			"LastMergedDate",
			true,
			string.Empty,
			false, false, false, false, true, false, true, false, true, false, false, false, false, true,
			null
		);

        /// <summary>
        ///Property descriptor of <see cref="LastMergedDate"/> property.
        /// </summary>
        public static readonly DateTimePropertyDescriptor<AbstractReferenceActivity> LastMergedDatePropertyDescriptor = new DateTimePropertyDescriptor<AbstractReferenceActivity>(new PropertyDescriptorInfo(
				BridaNia.MetaModel.Enumerations.PropertyType.LastMergedDate,
				"LastMergedDate",
				"Last Merged Date",
				null,
				null,
				false, false, false, false, false, true, false,
                o => default(DateTime),
				null
			), o => AbstractReferenceActivity.LastMergedDatePropertyMetadata, obj => obj.LastMergedDate, (obj, val) => obj.LastMergedDate = val
		);

        /// <summary>
        /// Reads the stored merge date for the undo entry.
        /// </summary>
        private static readonly Func<AbstractReferenceActivity, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;

        /// <summary>
        /// Restores the merge date directly, with no lock or event.
        /// </summary>
        private static readonly Action<AbstractReferenceActivity, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

        #endregion
		
		#region OriginalKey

        /// <summary>
        /// OriginalKey property metadata
        /// </summary>
        public static readonly PropertyMetadata OriginalKeyPropertyMetadata = new PropertyMetadata(
			"OriginalKey",
			"OriginalKey",
			true,
			string.Empty,
			true, false, false, false, false, false, false, true, false, false, false, false, false, true,
			null
		);

        /// <summary>
        ///Property descriptor of <see cref="OriginalKey"/> property.
        /// </summary>
        public static readonly PropertyDescriptor<AbstractReferenceActivity, BridaNia.ObjectKeys.ObjectKey> OriginalKeyPropertyDescriptor = new PropertyDescriptor<AbstractReferenceActivity, BridaNia.ObjectKeys.ObjectKey>(new PropertyDescriptorInfo(
				BridaNia.MetaModel.Enumerations.PropertyType.OriginalKey,
				"OriginalKey",
				"OriginalKey",
				null,
				null,
				false, false, false, false, false, false, false,
                o => null,
				null
			), o => AbstractReferenceActivity.OriginalKeyPropertyMetadata, obj => obj.OriginalKey, (obj, val) => obj.OriginalKey = val
		);

        /// <summary>
        /// Returns the stored key reference itself; no key is created or compared here.
        /// </summary>
        private static readonly Func<AbstractReferenceActivity, BridaNia.ObjectKeys.ObjectKey> _originalKeyGetter = obj => obj._originalKey;

        /// <summary>
        /// Puts back the previous key reference, which may be null if the key was unset before the
        /// change.
        /// </summary>
        private static readonly Action<AbstractReferenceActivity, BridaNia.ObjectKeys.ObjectKey> _originalKeySetter = (obj, val) => obj._originalKey = val;

        #endregion
		
		#region OriginalName

        /// <summary>
        /// OriginalName property metadata
        /// </summary>
        public static readonly PropertyMetadata OriginalNamePropertyMetadata = new PropertyMetadata(
			"OriginalName",
			"OriginalName",
			true,
			string.Empty,
			false, false, false, false, false, false, false, false, false, false, false, true, false, false,
			null
		);

        /// <summary>
        ///Property descriptor of <see cref="OriginalName"/> property.
        /// </summary>
        public static readonly StringPropertyDescriptor<AbstractReferenceActivity> OriginalNamePropertyDescriptor = new StringPropertyDescriptor<AbstractReferenceActivity>(new PropertyDescriptorInfo(
				BridaNia.MetaModel.Enumerations.PropertyType.OriginalName,
				"OriginalName",
				"Original Name",
				null,
				null,
				false, false, false, true, true, false, false,
                o => null,
				null
			), o => AbstractReferenceActivity.OriginalNamePropertyMetadata, obj => obj.OriginalName, (obj, val) => obj.OriginalName = val, false
		);

        /// <summary>
        /// Raw read of the stored original name, used only by undo recording.
        /// </summary>
        private static readonly Func<AbstractReferenceActivity, String> _originalNameGetter = obj => obj._originalName;

        /// <summary>
        /// Restores the original name without normalizing it again.
        /// </summary>
        private static readonly Action<AbstractReferenceActivity, String> _originalNameSetter = (obj, val) => obj._originalName = val;

        #endregion
		
		#region FullSignatureHash

        /// <summary>
        /// FullSignatureHash property metadata
        /// </summary>
        public static readonly PropertyMetadata FullSignatureHashPropertyMetadata = new PropertyMetadata(
			"FullSignatureHash",
			"",
			false,
			string.Empty,
			false, false, false, false, false, false, true, false, false, false, false, false, false, true,
			null
		);

        /// <summary>
        ///Property descriptor of <see cref="FullSignatureHash"/> property.
        /// </summary>
        public static readonly PropertyDescriptor<AbstractReferenceActivity, System.Guid> FullSignatureHashPropertyDescriptor = new PropertyDescriptor<AbstractReferenceActivity, System.Guid>(new PropertyDescriptorInfo(
				BridaNia.MetaModel.Enumerations.PropertyType.FullSignatureHash,
				"FullSignatureHash",
				"FullSignatureHash",
				null,
				null,
				false, false, false, false, false, false, false,
                o => default(System.Guid),
				null
			), o => AbstractReferenceActivity.FullSignatureHashPropertyMetadata, obj => obj.FullSignatureHash, (obj, val) => obj.FullSignatureHash = val
		);

        /// <summary>
        /// Reads the stored Guid, where Guid.Empty means unset.
        /// </summary>
        private static readonly Func<AbstractReferenceActivity, Guid> _fullSignatureHashGetter = obj => obj._fullSignatureHash;

        /// <summary>
        /// Restores the full hash directly, skipping the equality check that SetFullSignatureHash
        /// makes.
        /// </summary>
        private static readonly Action<AbstractReferenceActivity, Guid> _fullSignatureHashSetter = (obj, val) => obj._fullSignatureHash = val;

        #endregion
		
		#region CompatibilitySignatureHash

        /// <summary>
        /// CompatibilitySignatureHash property metadata
        /// </summary>
        public static readonly PropertyMetadata CompatibilitySignatureHashPropertyMetadata = new PropertyMetadata(
			"CompatibilitySignatureHash",
			"",
			false,
			string.Empty,
			false, false, false, false, false, false, true, false, false, false, false, false, false, true,
			null
		);

        /// <summary>
        ///Property descriptor of <see cref="CompatibilitySignatureHash"/> property.
        /// </summary>
        public static readonly PropertyDescriptor<AbstractReferenceActivity, System.Guid> CompatibilitySignatureHashPropertyDescriptor = new PropertyDescriptor<AbstractReferenceActivity, System.Guid>(new PropertyDescriptorInfo(
				BridaNia.MetaModel.Enumerations.PropertyType.CompatibilitySignatureHash,
				"CompatibilitySignatureHash",
				"CompatibilitySignatureHash",
				null,
				null,
				false, false, false, false, false, false, false,
                o => default(System.Guid),
				null
			), o => AbstractReferenceActivity.CompatibilitySignatureHashPropertyMetadata, obj => obj.CompatibilitySignatureHash, (obj, val) => obj.CompatibilitySignatureHash = val
		);

        /// <summary>
        /// Raw getter for the compatibility hash, used by its undo entry.
        /// </summary>
        private static readonly Func<AbstractReferenceActivity, Guid> _compatibilitySignatureHashGetter = obj => obj._compatibilitySignatureHash;

        /// <summary>
        /// Restores the compatibility hash without reporting
        /// CompatibilitySignatureHashPropertyMetadata.
        /// </summary>
        private static readonly Action<AbstractReferenceActivity, Guid> _compatibilitySignatureHashSetter = (obj, val) => obj._compatibilitySignatureHash = val;

        #endregion
		

        #endregion
        #endregion
    }
    #pragma warning restore 661
}

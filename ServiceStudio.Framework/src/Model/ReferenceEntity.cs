using ServiceStudio.CopyPaste;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using ServiceStudio.Serialization;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

// Attention: Do not delete this comment, it is used for automatic additions reordering
using Actions = ServiceStudio.Model.EntityActions;

namespace ServiceStudio.Model
{
    #region ENTITY_KIND
    public sealed partial class ReferenceEntity : AbstractEntity, BridaNia.Model.Types.IRecordTypeSignature, BridaNia.Model.Data.IEntitySignature, BridaNia.Model.Data.IServerEntitySignature, BridaNia.Model.Data.IClientEntitySignature, BridaNia.Model.Data.IStaticEntitySignature, ISignatureVisibleReferenceElement
    {
        private IEnumerable<PropertyDescriptor> properties;
        #region OTHER_UTILITIES

        protected override System.Type V1Interface
        {
            get
            {
                // Static is checked before client, so an entity that is both is exposed through
                // the static signature. Anything neither static nor client falls back to the
                // server signature.
                if (IsStaticEntity)
                {
                    return typeof(BridaNia.Model.Data.IStaticEntitySignature);
                }
                else if (IsClientEntity)
                {
                    return typeof(BridaNia.Model.Data.IClientEntitySignature);
                }
                else
                {
                    return typeof(BridaNia.Model.Data.IServerEntitySignature);
                }
            }
        }

        public sealed override AbstractEntityKind AbstractEntityKind { get { return AbstractEntityKind<ReferenceEntity.Kind>.Instance; } }

        public sealed override PropertyMetadata GetShowTenantIdentifierPropertyMetadata()
        {
            // Returns the overriding metadata instead of the base one, so tenant-identifier
            // display for this reference follows its own rules.
            return ShowTenantIdentifierPropertyMetadataOverriden;
        }

        #endregion


        // Attention: Do not delete this comment, it is used for automatic additions reordering
        #region BRIDANIA_FIELDS_PROPERTIES_GETTERS_SETTERS

		#region NAME

        /// <summary>
        /// Sets the name property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetName(String value, SetReason reason)
        {
            // Normalize before comparing, so a value that differs only by line breaks or by being
            // empty rather than null counts as unchanged and records no undo step.
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            // Only user edits get a clashing name replaced. Deserialization, library updates and
            // merges keep the stored name even if it clashes, so a saved model loads back
            // unchanged.
            if (reason == SetReason.PropertyChanged)
            {
                // only apply name clash if the user is trying to change the name.
                value = NameClash(this, value);
            }

            // All writes below run under the write lock and are skipped when the value is
            // unchanged, so repeated sets neither notify nor grow the undo history.
            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // Listeners are told before the field changes, so Name still returns the old
                    // value when they run. The owner can turn this off for bulk work that renames
                    // many elements.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                    {
                        // First notify other that we are about to change our name
                        CallOnBeforeNameChange(Name, value, reason);
                    }
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, String>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// The name (physical name) of the entity.
        /// </summary>
        public sealed override String Name
        {
            get { return _name; }
        }
        /// <summary>
        /// Sets the value of the property Name as a proper command.
        /// </summary>
        public void SetName(String value)
        {
            SetName(value, ServiceStudio.Model.SetReason.PropertyChanged);
        }
		#endregion //NAME;

		#region IDENTIFIER

        /// <summary>
        /// Sets the identifier property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetIdentifier(ReferenceEntityAttribute value, SetReason reason)
        {
            if (_identifier != value)
            {
                EnterWriteLock();
                try
                {
                    // Keep the old attribute so its referer link can be dropped once the new one
                    // is in place.
                    ReferenceEntityAttribute previousValue = _identifier;
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, ReferenceEntityAttribute>(this, _identifierGetter, _identifierSetter, IdentifierPropertyDescriptor.PropertyCSharpType);
                    _identifier = value;
                    // The new attribute is linked before the old one is unlinked, so this entity
                    // always has at least one referer link while the swap is under way. Setting
                    // null only unlinks the old attribute.
                    if (_identifier != null)
                    {
                        _identifier.AddReferer(this);
                    }
                    if (previousValue != null)
                    {
                        previousValue.RemoveReferer(this);
                    }
                    OnPropertyUpdate(IdentifierPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Gets the value of the property Identifier
        /// </summary>
        public ReferenceEntityAttribute Identifier
        {
            get { return _identifier; }
            set { SetIdentifier(value, ServiceStudio.Model.SetReason.PropertyChanged); }
        }
		#endregion //IDENTIFIER;

		#region LABEL

        /// <summary>
        /// Sets the label property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetLabel(ReferenceEntityAttribute value, SetReason reason)
        {
            if (_label != value)
            {
                EnterWriteLock();
                try
                {
                    ReferenceEntityAttribute previousValue = _label;
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, ReferenceEntityAttribute>(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
                    _label = value;
                    if (_label != null)
                    {
                        _label.AddReferer(this);
                    }
                    if (previousValue != null)
                    {
                        previousValue.RemoveReferer(this);
                    }
                    OnPropertyUpdate(LabelPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Gets the value of the property Label
        /// </summary>
        public ReferenceEntityAttribute Label
        {
            get { return _label; }
            set { SetLabel(value, ServiceStudio.Model.SetReason.PropertyChanged); }
        }
		#endregion //LABEL;

		#region ORDER_BY

        /// <summary>
        /// Sets the orderBy property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetOrderBy(ReferenceEntityAttribute value, SetReason reason)
        {
            if (_orderBy != value)
            {
                EnterWriteLock();
                try
                {
                    ReferenceEntityAttribute previousValue = _orderBy;
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, ReferenceEntityAttribute>(this, _orderByGetter, _orderBySetter, OrderByPropertyDescriptor.PropertyCSharpType);
                    _orderBy = value;
                    if (_orderBy != null)
                    {
                        _orderBy.AddReferer(this);
                    }
                    if (previousValue != null)
                    {
                        previousValue.RemoveReferer(this);
                    }
                    OnPropertyUpdate(OrderByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Gets the value of the property OrderBy
        /// </summary>
        public ReferenceEntityAttribute OrderBy
        {
            get { return _orderBy; }
            set { SetOrderBy(value, ServiceStudio.Model.SetReason.PropertyChanged); }
        }
		#endregion //ORDER_BY;

		#region IS_ACTIVE

        /// <summary>
        /// Sets the isActive property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetIsActive(ReferenceEntityAttribute value, SetReason reason)
        {
            if (_isActive != value)
            {
                EnterWriteLock();
                try
                {
                    ReferenceEntityAttribute previousValue = _isActive;
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, ReferenceEntityAttribute>(this, _isActiveGetter, _isActiveSetter, IsActivePropertyDescriptor.PropertyCSharpType);
                    _isActive = value;
                    if (_isActive != null)
                    {
                        _isActive.AddReferer(this);
                    }
                    if (previousValue != null)
                    {
                        previousValue.RemoveReferer(this);
                    }
                    OnPropertyUpdate(IsActivePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        /// <summary>
        /// Gets the value of the property IsActive
        /// </summary>
        public ReferenceEntityAttribute IsActive
        {
            get { return _isActive; }
            set { SetIsActive(value, ServiceStudio.Model.SetReason.PropertyChanged); }
        }
		#endregion //IS_ACTIVE;

		#region HIDDEN

        /// <summary>
        /// Sets the hidden property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetHidden(Boolean value, SetReason reason)
        {
            if (_hidden != value) 
            {
                EnterWriteLock();
                try
                {
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, Boolean>(this, _hiddenGetter, _hiddenSetter, HiddenPropertyDescriptor.PropertyCSharpType);
                    _hidden = value;
                    OnPropertyUpdate(HiddenPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion //HIDDEN;

		#region ORIGINAL_SHOW_TENANT_IDENTIFIER_IMPL

        /// <summary>
        /// Sets the originalShowTenantIdentifier property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetOriginalShowTenantIdentifier(Boolean value, SetReason reason)
        {
            if (_originalShowTenantIdentifier != value)
            {
                EnterWriteLock();
                try
                {
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, Boolean>(this, _originalShowTenantIdentifierGetter, _originalShowTenantIdentifierSetter, OriginalShowTenantIdentifierPropertyDescriptor.PropertyCSharpType);
                    _originalShowTenantIdentifier = value;
                    OnPropertyUpdate(OriginalShowTenantIdentifierPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion //ORIGINAL_SHOW_TENANT_IDENTIFIER_IMPL;

		#region LOGICAL_DATABASE

        /// <summary>
        /// Sets the logicalDatabase property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetLogicalDatabase(String value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_logicalDatabase != value) 
            {
                EnterWriteLock();
                try
                {
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, String>(this, _logicalDatabaseGetter, _logicalDatabaseSetter, LogicalDatabasePropertyDescriptor.PropertyCSharpType);
                    _logicalDatabase = value;
                    OnPropertyUpdate(LogicalDatabasePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion //LOGICAL_DATABASE;

		#region SUPPORTS_NULLS

        /// <summary>
        /// Sets the supportsNulls property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetSupportsNulls(Boolean value, SetReason reason)
        {
            if (_supportsNulls != value) 
            {
                EnterWriteLock();
                try
                {
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, Boolean>(this, _supportsNullsGetter, _supportsNullsSetter, SupportsNullsPropertyDescriptor.PropertyCSharpType);
                    _supportsNulls = value;
                    OnPropertyUpdate(SupportsNullsPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion //SUPPORTS_NULLS;

		#region SOURCE_CODE_EXCLUDED

        /// <summary>
        /// Sets the sourceCodeExcluded property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetSourceCodeExcluded(Boolean value, SetReason reason)
        {
            if (_sourceCodeExcluded != value) 
            {
                EnterWriteLock();
                try
                {
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, Boolean>(this, _sourceCodeExcludedGetter, _sourceCodeExcludedSetter, SourceCodeExcludedPropertyDescriptor.PropertyCSharpType);
                    _sourceCodeExcluded = value;
                    OnPropertyUpdate(SourceCodeExcludedPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion //SOURCE_CODE_EXCLUDED;

		#region CREATED_BY

        /// <summary>
        /// Sets the createdBy property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetCreatedBy(String value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_createdBy != value) 
            {
                EnterWriteLock();
                try
                {
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, String>(this, _createdByGetter, _createdBySetter, CreatedByPropertyDescriptor.PropertyCSharpType);
                    _createdBy = value;
                    OnPropertyUpdate(CreatedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion //CREATED_BY;

		#region LAST_MODIFIED_BY

        /// <summary>
        /// Sets the lastModifiedBy property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetLastModifiedBy(String value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_lastModifiedBy != value) 
            {
                EnterWriteLock();
                try
                {
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, String>(this, _lastModifiedByGetter, _lastModifiedBySetter, LastModifiedByPropertyDescriptor.PropertyCSharpType);
                    _lastModifiedBy = value;
                    OnPropertyUpdate(LastModifiedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion //LAST_MODIFIED_BY;

		#region LAST_MODIFIED_DATE

        /// <summary>
        /// Sets the lastModifiedDate property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetLastModifiedDate(DateTime value, SetReason reason)
        {
            // DateTime equality compares ticks only. A value that differs only in Kind counts as
            // unchanged and is not stored.
            if (_lastModifiedDate != value) 
            {
                EnterWriteLock();
                try
                {
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, DateTime>(this, _lastModifiedDateGetter, _lastModifiedDateSetter, LastModifiedDatePropertyDescriptor.PropertyCSharpType);
                    _lastModifiedDate = value;
                    OnPropertyUpdate(LastModifiedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion //LAST_MODIFIED_DATE;

		#region LAST_MERGED_BY

        /// <summary>
        /// Sets the lastMergedBy property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetLastMergedBy(String value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_lastMergedBy != value) 
            {
                EnterWriteLock();
                try
                {
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, String>(this, _lastMergedByGetter, _lastMergedBySetter, LastMergedByPropertyDescriptor.PropertyCSharpType);
                    _lastMergedBy = value;
                    OnPropertyUpdate(LastMergedByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion //LAST_MERGED_BY;

		#region LAST_MERGED_DATE

        /// <summary>
        /// Sets the lastMergedDate property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetLastMergedDate(DateTime value, SetReason reason)
        {
            // As with LastModifiedDate, a change in DateTime Kind alone is ignored.
            if (_lastMergedDate != value) 
            {
                EnterWriteLock();
                try
                {
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, DateTime>(this, _lastMergedDateGetter, _lastMergedDateSetter, LastMergedDatePropertyDescriptor.PropertyCSharpType);
                    _lastMergedDate = value;
                    OnPropertyUpdate(LastMergedDatePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion //LAST_MERGED_DATE;

		#region ORIGINAL_KEY

        /// <summary>
        /// Sets the originalKey property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetOriginalKey(ObjectKey value, SetReason reason)
        {
            if (_originalKey != value) 
            {
                EnterWriteLock();
                try
                {
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, ObjectKey>(this, _originalKeyGetter, _originalKeySetter, OriginalKeyPropertyDescriptor.PropertyCSharpType);
                    _originalKey = value;
                    OnPropertyUpdate(OriginalKeyPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion //ORIGINAL_KEY;

		#region ORIGINAL_NAME

        /// <summary>
        /// Sets the originalName property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetOriginalName(String value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            if (_originalName != value) 
            {
                EnterWriteLock();
                try
                {
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, String>(this, _originalNameGetter, _originalNameSetter, OriginalNamePropertyDescriptor.PropertyCSharpType);
                    _originalName = value;
                    OnPropertyUpdate(OriginalNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion //ORIGINAL_NAME;

		#region FULL_SIGNATURE_HASH

        /// <summary>
        /// Sets the fullSignatureHash property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetFullSignatureHash(Guid value, SetReason reason)
        {
            // The hash is only stored here. Nothing in this class recomputes it when other
            // properties change.
            if (_fullSignatureHash != value) 
            {
                EnterWriteLock();
                try
                {
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, Guid>(this, _fullSignatureHashGetter, _fullSignatureHashSetter, FullSignatureHashPropertyDescriptor.PropertyCSharpType);
                    _fullSignatureHash = value;
                    OnPropertyUpdate(FullSignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion //FULL_SIGNATURE_HASH;

		#region COMPATIBILITY_SIGNATURE_HASH

        /// <summary>
        /// Sets the compatibilitySignatureHash property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetCompatibilitySignatureHash(Guid value, SetReason reason)
        {
            if (_compatibilitySignatureHash != value) 
            {
                EnterWriteLock();
                try
                {
                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, Guid>(this, _compatibilitySignatureHashGetter, _compatibilitySignatureHashSetter, CompatibilitySignatureHashPropertyDescriptor.PropertyCSharpType);
                    _compatibilitySignatureHash = value;
                    OnPropertyUpdate(CompatibilitySignatureHashPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion //COMPATIBILITY_SIGNATURE_HASH;

		#region FOLDER

        /// <summary>
        /// Sets the folder property with the specific SetReason
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="reason">The origin of the call.
        /// <para>
        /// SetReason.PropertyChanged for normal property changes<br/>
        /// SetReason.DeserializeReference for updating from serialization reference<br/>
        /// SetReason.DeserializeFirstPass for updating from the first serialization pass<br/>
        /// SetReason.UpdateFromLibrary for updating a dependency<br/>
        /// SetReason.MarkPrototype for marking as prototype<br/>
        /// SetReason.UpdateFromSave for updating from save properties<br/>
        /// SetReason.Merge for merging a branch with its trunk<br/>
        /// </para>
        /// </param>
        private void SetFolder(AbstractModelFolder value, SetReason reason)
        {
            if (_folder != value)
            {
                EnterWriteLock();
                try
                {
                    // Only user edits are validated. The call may replace the folder through the
                    // ref parameter. The inequality check above used the value as passed in, so
                    // the validated folder may equal the current one and still produce an undo
                    // step and a notification.
                    if (reason == SetReason.PropertyChanged)
                    {
                        // Do some validation to keep the model always correct and avoid some SC crashes later.
                        ValidateFolderChange(ref value);
                    }
                    // Read the previous folder after validation, so referer bookkeeping applies to
                    // the folder that is actually stored.
                    AbstractModelFolder previousValue = _folder;

                    // Create the undo information for the if case true
                    Operations.CreateChangeField<ReferenceEntity, AbstractModelFolder>(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                    _folder = value;
                    // Same link-then-unlink order as the attribute references, so the folder
                    // tracks this entity as a member.
                    if (_folder != null)
                    {
                        _folder.AddReferer(this);
                    }
                    if (previousValue != null)
                    {
                        previousValue.RemoveReferer(this);
                    }
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
		#endregion //FOLDER;

		#endregion


        // Attention: Do not delete this comment, it is used for automatic additions reordering
        #region READ_ONLY_PROPERTIES

        public override Boolean CanBeUserDeleted { get { return !Hidden; } }

        #endregion


        // Attention: Do not delete this comment, it is used for automatic additions reordering
        #region OVERRIDDEN_PROPERTIES

        public override bool IsReadOnly { get { return true; } }
        /// <summary>
        /// A hidden entity stays visible while it is being upgraded to non-hidden, so the user can
        /// see it during that transition.
        /// </summary>
        public override Boolean IsUserVisible { get { return !this.Hidden || this.IsBeingUpgradedToNonHidden(); } }
        /// <summary>
        /// Hidden references are exempt from this requirement.
        /// </summary>
        public override Boolean Requires1CP { get { return !Hidden; } }
        /// <summary>
        /// Hidden entities get no aggregator scope entry, so they stay out of that scope.
        /// </summary>
        public override string ParentAggregatorScopeEntry { get { return Hidden ? null : base.ParentAggregatorScopeEntry; } }
        /// <summary>
        /// This is a direct cast. A parent that is not a Reference throws InvalidCastException
        /// instead of returning null.
        /// </summary>
        public Reference Parent { get { return (Reference)GetParent(); } }

        #endregion


        // PLEASE DO NOT MODIFY!!!
        #region PROPERTIES_LIST

        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // The descriptor list is built once on first use and cached. Base descriptors come
                // first and this class's follow in declaration order, so any new descriptor must
                // also be added here and in GetPropertyByName.
                if (properties == null)
                {
                    properties = base.Properties.Concat(new PropertyDescriptor[] {
                        NamePropertyDescriptor,
                        IdentifierPropertyDescriptor,
                        LabelPropertyDescriptor,
                        OrderByPropertyDescriptor,
                        IsActivePropertyDescriptor,
                        HiddenPropertyDescriptor,
                        OriginalShowTenantIdentifierPropertyDescriptor,
                        LogicalDatabasePropertyDescriptor,
                        SupportsNullsPropertyDescriptor,
                        SourceCodeExcludedPropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        OriginalKeyPropertyDescriptor,
                        OriginalNamePropertyDescriptor,
                        FullSignatureHashPropertyDescriptor,
                        CompatibilitySignatureHashPropertyDescriptor,
                        FolderPropertyDescriptor
                    }).ToArray();
                }
                return properties;
            }
        }
        /// <summary>
        /// Names not matched here are resolved by the base class, so base descriptors stay
        /// reachable by name.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            else if (name == IdentifierPropertyDescriptor.Name)
            {
                return IdentifierPropertyDescriptor;
            }
            else if (name == LabelPropertyDescriptor.Name)
            {
                return LabelPropertyDescriptor;
            }
            else if (name == OrderByPropertyDescriptor.Name)
            {
                return OrderByPropertyDescriptor;
            }
            else if (name == IsActivePropertyDescriptor.Name)
            {
                return IsActivePropertyDescriptor;
            }
            else if (name == HiddenPropertyDescriptor.Name)
            {
                return HiddenPropertyDescriptor;
            }
            else if (name == OriginalShowTenantIdentifierPropertyDescriptor.Name)
            {
                return OriginalShowTenantIdentifierPropertyDescriptor;
            }
            else if (name == LogicalDatabasePropertyDescriptor.Name)
            {
                return LogicalDatabasePropertyDescriptor;
            }
            else if (name == SupportsNullsPropertyDescriptor.Name)
            {
                return SupportsNullsPropertyDescriptor;
            }
            else if (name == SourceCodeExcludedPropertyDescriptor.Name)
            {
                return SourceCodeExcludedPropertyDescriptor;
            }
            else if (name == CreatedByPropertyDescriptor.Name)
            {
                return CreatedByPropertyDescriptor;
            }
            else if (name == LastModifiedByPropertyDescriptor.Name)
            {
                return LastModifiedByPropertyDescriptor;
            }
            else if (name == LastModifiedDatePropertyDescriptor.Name)
            {
                return LastModifiedDatePropertyDescriptor;
            }
            else if (name == LastMergedByPropertyDescriptor.Name)
            {
                return LastMergedByPropertyDescriptor;
            }
            else if (name == LastMergedDatePropertyDescriptor.Name)
            {
                return LastMergedDatePropertyDescriptor;
            }
            else if (name == OriginalKeyPropertyDescriptor.Name)
            {
                return OriginalKeyPropertyDescriptor;
            }
            else if (name == OriginalNamePropertyDescriptor.Name)
            {
                return OriginalNamePropertyDescriptor;
            }
            else if (name == FullSignatureHashPropertyDescriptor.Name)
            {
                return FullSignatureHashPropertyDescriptor;
            }
            else if (name == CompatibilitySignatureHashPropertyDescriptor.Name)
            {
                return CompatibilitySignatureHashPropertyDescriptor;
            }
            else if (name == FolderPropertyDescriptor.Name)
            {
                return FolderPropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }
        #endregion


        // PLEASE DO NOT MODIFY!!!
        // Attention: Do not delete this comment, it is used for automatic additions reordering

        #region INTERFACE_IMPLEMENTATIONS

        #region ITypeSignature

        #endregion
        #region IRecordTypeSignature

        IEnumerable<BridaNia.Model.Types.IAttributeSignature> BridaNia.Model.Types.IRecordTypeSignature.Attributes
        {
			// OfType drops attributes that do not implement the signature interface, so this view
			// may contain fewer items than Attributes.
			get { return Attributes.OfType<BridaNia.Model.Types.IAttributeSignature>(); }
        }

        #endregion
        #region IEntitySignature
        string BridaNia.Model.Data.IEntitySignature.CreatedBy
        {
            get { return CreatedBy; }
        }
        string BridaNia.Model.Data.IEntitySignature.Description
        {
            get { return Description; }
        }
        bool BridaNia.Model.Data.IEntitySignature.ExposeProcessEvents
        {
            get { return ExposeProcessEvents; }
        }
        bool BridaNia.Model.Data.IEntitySignature.ExposeReadOnly
        {
            get { return ExposeReadOnly; }
        }
        BridaNia.Model.Data.IEntityAttributeSignature BridaNia.Model.Data.IEntitySignature.IdentifierAttribute
        {
            get { return Identifier; }
        }
        BridaNia.Model.Data.IEntityAttributeSignature BridaNia.Model.Data.IEntitySignature.IsActiveAttribute
        {
            get { return IsActive; }
        }
        BridaNia.Model.Enumerations.BooleanWithInheritance BridaNia.Model.Data.IEntitySignature.IsMultiTenant
        {
            get { return (BridaNia.Model.Enumerations.BooleanWithInheritance)IsMultitenant; }
        }
        bool BridaNia.Model.Data.IEntitySignature.IsRestrictedInQueries
        {
            get { return IsRestrictedInQueries; }
        }
        /// <summary>
        /// The signature label is the display name, PrettyName. It is not the Label attribute,
        /// which is exposed through LabelAttribute.
        /// </summary>
        string BridaNia.Model.Data.IEntitySignature.Label
        {
            get { return PrettyName; }
        }
        BridaNia.Model.Data.IEntityAttributeSignature BridaNia.Model.Data.IEntitySignature.LabelAttribute
        {
            get { return Label; }
        }
        string BridaNia.Model.Data.IEntitySignature.LabelPlural
        {
            get { return PrettyNamePlural; }
        }
        string BridaNia.Model.Data.IEntitySignature.LastMergedBy
        {
            get { return LastMergedBy; }
        }
        DateTime BridaNia.Model.Data.IEntitySignature.LastMergedDate
        {
            get { return LastMergedDate; }
        }
        string BridaNia.Model.Data.IEntitySignature.LastModifiedBy
        {
            get { return LastModifiedBy; }
        }
        DateTime BridaNia.Model.Data.IEntitySignature.LastModifiedDate
        {
            get { return LastModifiedDate; }
        }
        string BridaNia.Model.Data.IEntitySignature.Name
        {
            get { return Name; }
            // Setting through the signature goes through the public SetName, so name-clash
            // resolution applies as for a user edit.
            set { SetName(value); }
        }
        BridaNia.Model.Data.IEntityAttributeSignature BridaNia.Model.Data.IEntitySignature.OrderByAttribute
        {
            get { return OrderBy; }
        }
        bool BridaNia.Model.Data.IEntitySignature.ShowTenantIdentifier
        {
            get { return ShowTenantIdentifier; }
        }
        BridaNia.Model.Enumerations.UpdateEntityBehaviorType BridaNia.Model.Data.IEntitySignature.UpdateBehavior
        {
            get { return (BridaNia.Model.Enumerations.UpdateEntityBehaviorType)UpdateBehavior; }
        }
        bool BridaNia.Model.Data.IEntitySignature.UseTranslations
        {
            get { return UseTranslations; }
        }
        IEnumerable<BridaNia.Model.Data.IEntityAttributeSignature> BridaNia.Model.Data.IEntitySignature.Attributes
        {
            get { return Attributes.OfType<BridaNia.Model.Data.IEntityAttributeSignature>(); }
        }
        BridaNia.Model.Types.IIdentifierType BridaNia.Model.Data.IEntitySignature.IdentifierType
        {
            get { return IdentifierType; }
        }
        IEnumerable<BridaNia.Model.Data.IRecordSignature> BridaNia.Model.Data.IStaticEntitySignature.Records
        {
            // Static records that do not implement IRecordSignature are left out of this view.
            get { return StaticRecords.OfType<BridaNia.Model.Data.IRecordSignature>(); }
        }
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IEntitySignature.GetAction
        {
            // Actions are looked up by type on each access. Nothing here caches them.
            get { return GetEntityAction<Actions.GetEntity>(); }
        }
        #endregion
        #region IServerEntitySignature
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IServerEntitySignature.CreateOrUpdateAction
        {
            get { return GetEntityAction<Actions.CreateOrUpdateEntity>(); }
        }
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IServerEntitySignature.UpdateAction
        {
            get { return GetEntityAction<Actions.UpdateEntity>(); }
        }
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IServerEntitySignature.GetForUpdateAction
        {
            get { return GetEntityAction<Actions.GetEntityForUpdate>(); }
        }
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IServerEntitySignature.DeleteAction
        {
            get { return GetEntityAction<Actions.DeleteEntity>(); }
        }
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IServerEntitySignature.CreateAction
        {
            get { return GetEntityAction<Actions.CreateEntity>(); }
        }
        #endregion
        #region IClientEntitySignature
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IClientEntitySignature.CreateOrUpdateAction
        {
            get { return GetEntityAction<Actions.CreateOrUpdateEntity>(); }
        }
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IClientEntitySignature.CreateOrUpdateAllAction
        {
            get { return GetEntityAction<Actions.CreateOrUpdateAllEntity>(); }
        }
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IClientEntitySignature.UpdateAction
        {
            get { return GetEntityAction<Actions.UpdateEntity>(); }
        }
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IClientEntitySignature.DeleteAction
        {
            get { return GetEntityAction<Actions.DeleteEntity>(); }
        }
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IClientEntitySignature.DeleteAllAction
        {
            get { return GetEntityAction<Actions.DeleteAllEntity>(); }
        }
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IClientEntitySignature.CreateAction
        {
            get { return GetEntityAction<Actions.CreateEntity>(); }
        }
        #endregion
        #region IServerEntitySignature
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IServerEntitySignature.CreateOrUpdateAllAction
        {
            get { return GetEntityAction<Actions.CreateOrUpdateAllEntity>(); }
        }
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IServerEntitySignature.DeleteAllAction
        {
            get { return GetEntityAction<Actions.DeleteAllEntity>(); }
        }
        #endregion
        #region IFolderMember

        BridaNia.Model.IFolderSignature BridaNia.Model.Data.IEntitySignature.Folder
        {
            get { return Folder; }
        }

        #endregion
 
 
        #endregion
 

        public sealed override void Execute(ParentDependentAction action)
        { 
            // Actions run against the owning Reference as well as this entity, so the Parent cast
            // must hold whenever this is called.
            action.Execute(Parent, this);
        }

        /// <summary>
        /// These visitor hooks are marked non-user code, so the debugger steps over them into the
        /// visitor itself.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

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

        protected override void ValidateProperties (Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties (addMessage);
            // The original key is mandatory. An unset key adds a verification message, and base
            // validation runs first so its messages come before this one.
            OriginalKeyPropertyDescriptor.ValidateMandatory (this, addMessage);
        }
    }

    #endregion
}

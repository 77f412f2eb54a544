/*
 * Adds to an abstract entity model object four references to its own attributes (identifier,
 * label, order-by, is-active), string and date audit fields, a Public flag, and three child
 * collections: indexes, one optional sample record and an ordered metadata sequence. Every scalar
 * property uses the same write path: the public setter calls a private Set method with a
 * SetReason, which compares values, takes the write lock, records the field change through
 * Operations, assigns, relinks referers, and raises OnPropertyUpdate. The same fields then pass
 * through undo serialization, XML save and load, merge, reference replacement and cleanup.
 * RefreshState and InnerRefreshState react to changed properties by adjusting dependent settings
 * and invalidating the verify caches of referers. Child add and remove run inside the owner's
 * DoModelChangeAffectingScopeCaches before collection events are raised.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractReferenceableEntity : AbstractEntity, BridaNia.Model.Types.IType, ITopLevelReferenceableElement, IPasteTarget, IObjectWithWritableName, IObjectWithDescription,
        IParent<EntityIndex>, IParent<SampleRecord>, IParent<AbstractMetadata>, ServiceStudio.Model.Interfaces.IReferer
    {
        /// <summary>
        /// Exposes the Metadata child sequence through the IType interface. The wrapper is given a
        /// delegate that reads the Metadata property rather than the sequence object itself. The
        /// second delegate is an identity conversion from AbstractMetadata to IMetadata.
        /// </summary>
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata
        {
            get
            {
                return new API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                    () => Metadata,
                    c => c);
            }
        }

        /// <summary>
        /// Passes this entity as the first argument to ModelFactory.Create, null as the second, and
        /// the caller's name and managedBy unchanged. The result is typed by the caller's T.
        /// </summary>
        T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy)
        {
            return API.ModelFactory.Create<T>(this, null, name, managedBy);
        }


        #region Identifier

        /// <summary>
        /// Backing field for Identifier. Only writes through the public property check that the
        /// attribute belongs to this entity's EntityAttributes. Load, cleanup and merge assign
        /// without that check.
        /// </summary>
        private AbstractEntityAttribute _identifier;
        /// <summary>
        /// The static getter and setter pair reads and writes the raw field directly. It is handed
        /// to Operations.CreateChangeField so the field can be captured and restored without
        /// running SetIdentifier's validation, referer relinking or events.
        /// </summary>
        private static readonly Func<AbstractReferenceableEntity, AbstractEntityAttribute> _identifierGetter = obj => obj._identifier;
        private static readonly Action<AbstractReferenceableEntity, AbstractEntityAttribute> _identifierSetter = (obj, val) => obj._identifier = val;

        /// <summary>
        /// This metadata object is the key used by ShouldSerialize, ShouldSave, LoadReference,
        /// merge skipping and OnPropertyUpdate. InvalidateDependentsOnPropertyOrCollectionChange
        /// matches it with ReferenceEquals, so it must stay a single shared instance.
        /// </summary>
        public static readonly PropertyMetadata IdentifierPropertyMetadata = new PropertyMetadata(
            "Identifier",
            "Identifier",
            true, string.Empty,
            true, false, false, false, false, true, false, true, false, false, false, false, false, false,
            null);

        /// <summary>
        /// The descriptor's getter and setter lambdas go through the public Identifier property. A
        /// value written through the descriptor therefore still gets the attribute-membership check
        /// and the change recording in SetIdentifier.
        /// </summary>
        public static readonly global::ServiceStudio.Model.PropertyDescriptors.EntityIdentifierPropertyDescriptor<AbstractReferenceableEntity, AbstractEntityAttribute> IdentifierPropertyDescriptor =
            new global::ServiceStudio.Model.PropertyDescriptors.EntityIdentifierPropertyDescriptor<AbstractReferenceableEntity, AbstractEntityAttribute>(
                info: new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    PropertyType.AbstractEntityAttribute,
                    "Identifier",
                    "Identifier Attribute",
                    null,
                    null,
                    false, false, false, true, false, true, false,
                    obj => null,
                    null),
                o => IdentifierPropertyMetadata,
                obj => obj.Identifier,
                (obj, val) => obj.Identifier = val
                );

        /// <summary>
        /// Reads return the field as stored. Writes always use SetReason.PropertyChanged, which is
        /// the only reason that triggers ValidateIdentifierChange.
        /// </summary>
        public AbstractEntityAttribute Identifier
        {
            get { return _identifier; }
            set { SetIdentifier(value, SetReason.PropertyChanged); }
        }


        /// <summary>
        /// The reason argument decides whether the value is validated. Merge and ReferenceReplaced
        /// callers skip the membership check. For example, ReplaceReferences can put in an
        /// attribute that is not yet in EntityAttributes, or null when the replacement is not an
        /// attribute.
        /// </summary>
        private void SetIdentifier(AbstractEntityAttribute value, SetReason reason)
        {
            // When the value equals the current one, nothing happens: no lock is taken, no change
            // is recorded and no event is raised.
            if (_identifier != value)
            {
                // The lock also covers validation. An ArgumentException from
                // ValidateIdentifierChange leaves through the finally block, which releases the
                // lock, and the field is left unchanged.
                EnterWriteLock();
                try
                {
                    if (reason == SetReason.PropertyChanged)
                    {
                        ValidateIdentifierChange(ref value);
                    }

                    // The old value is kept so it can be unlinked after the new attribute has been
                    // linked.
                    var oldValue = _identifier;

                    // This runs before the assignment, while the field still holds the previous
                    // attribute. The recorded change therefore sees the value that was in place
                    // before this call.
                    Operations.CreateChangeField(this, _identifierGetter, _identifierSetter, IdentifierPropertyDescriptor.PropertyCSharpType);

                    _identifier = value;

                    // The new attribute records this entity as one of its referers, so the entity
                    // shows up when the attribute's referers are walked. A null value clears the
                    // identifier and links nothing.
                    if (_identifier != null)
                    {
                        _identifier.AddReferer(this);
                    }

                    // The previous attribute drops this entity from its referers. The values
                    // differ here because of the guard at the top, so this never removes the link
                    // that was just added.
                    if (oldValue != null)
                    {
                        oldValue.RemoveReferer(this);
                    }

                    // The update is announced only after the field and both referer links are
                    // consistent, so handlers see the final state.
                    OnPropertyUpdate(IdentifierPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// A null value always passes, which means the identifier can be cleared. A non-null
        /// attribute must be contained in this entity's EntityAttributes, or an ArgumentException
        /// is thrown before any state changes.
        /// </summary>
        private void ValidateIdentifierChange(ref AbstractEntityAttribute newValue)
        {
            if (newValue != null && !EntityAttributes.Contains(newValue))
            {
                throw new ArgumentException("An attribute from another entity cannot be used as the identifier attribute.");
            }
        }

        #endregion Identifier

        #region Label

        /// <summary>
        /// Backing field for Label. It follows the Identifier pattern but has no membership
        /// validation, so any attribute, or null, is accepted through the property.
        /// </summary>
        private AbstractEntityAttribute _label;
        private static readonly Func<AbstractReferenceableEntity, AbstractEntityAttribute> _labelGetter = obj => obj._label;
        private static readonly Action<AbstractReferenceableEntity, AbstractEntityAttribute> _labelSetter = (obj, val) => obj._label = val;

        /// <summary>
        /// Label's metadata flags match Identifier's except for the third and twelfth booleans.
        /// </summary>
        public static readonly PropertyMetadata LabelPropertyMetadata = new PropertyMetadata(
            "Label",
            "Label",
            false, string.Empty,
            true, false, false, false, false, true, false, false, false, false, false, false, false, false,
            null);

        public static readonly global::ServiceStudio.Model.PropertyDescriptors.EntityAttributePropertyDescriptor<AbstractReferenceableEntity, AbstractEntityAttribute> LabelPropertyDescriptor =
            new global::ServiceStudio.Model.PropertyDescriptors.EntityAttributePropertyDescriptor<AbstractReferenceableEntity, AbstractEntityAttribute>(
                info: new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    PropertyType.AbstractEntityAttribute,
                    "Label",
                    "Label Attribute",
                    null,
                    null,
                    false, false, false, true, false, true, false,
                    obj => null,
                    null),
                o => LabelPropertyMetadata,
                obj => obj.Label,
                (obj, val) => obj.Label = val
                );

        public AbstractEntityAttribute Label
        {
            get { return _label; }
            set { SetLabel(value, SetReason.PropertyChanged); }
        }


        /// <summary>
        /// Same sequence as SetIdentifier without the validation step: compare, lock, record the
        /// change, assign, link the new referer, unlink the old one, then raise OnPropertyUpdate.
        /// </summary>
        private void SetLabel(AbstractEntityAttribute value, SetReason reason)
        {
            if (_label != value)
            {
                EnterWriteLock();
                try
                {
                    var oldValue = _label;

                    Operations.CreateChangeField(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);

                    _label = value;

                    if (_label != null)
                    {
                        _label.AddReferer(this);
                    }

                    if (oldValue != null)
                    {
                        oldValue.RemoveReferer(this);
                    }

                    OnPropertyUpdate(LabelPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion Label

        #region OrderBy

        /// <summary>
        /// Backing field for OrderBy. On a static entity, a change to it makes RefreshState bump
        /// the view generations and force a view refresh.
        /// </summary>
        private AbstractEntityAttribute _orderBy;
        private static readonly Func<AbstractReferenceableEntity, AbstractEntityAttribute> _orderByGetter = obj => obj._orderBy;
        private static readonly Action<AbstractReferenceableEntity, AbstractEntityAttribute> _orderBySetter = (obj, val) => obj._orderBy = val;

        public static readonly PropertyMetadata OrderByPropertyMetadata = new PropertyMetadata(
            "OrderBy",
            "OrderBy",
            false, string.Empty,
            true, false, false, false, false, true, false, false, false, false, false, false, false, false,
            null);

        public static readonly global::ServiceStudio.Model.PropertyDescriptors.EntityAttributePropertyDescriptor<AbstractReferenceableEntity, AbstractEntityAttribute> OrderByPropertyDescriptor =
            new global::ServiceStudio.Model.PropertyDescriptors.EntityAttributePropertyDescriptor<AbstractReferenceableEntity, AbstractEntityAttribute>(
                info: new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    PropertyType.AbstractEntityAttribute,
                    "OrderBy",
                    "Order By Attribute",
                    null,
                    null,
                    false, false, false, true, false, true, false,
                    obj => null,
                    null),
                o => OrderByPropertyMetadata,
                obj => obj.OrderBy,
                (obj, val) => obj.OrderBy = val
                );

        public AbstractEntityAttribute OrderBy
        {
            get { return _orderBy; }
            set { SetOrderBy(value, SetReason.PropertyChanged); }
        }


        /// <summary>
        /// Follows the SetLabel pattern: the referer on the new attribute is added before the old
        /// one is removed, and the update event fires last, inside the lock.
        /// </summary>
        private void SetOrderBy(AbstractEntityAttribute value, SetReason reason)
        {
            if (_orderBy != value)
            {
                EnterWriteLock();
                try
                {
                    var oldValue = _orderBy;

                    Operations.CreateChangeField(this, _orderByGetter, _orderBySetter, OrderByPropertyDescriptor.PropertyCSharpType);

                    _orderBy = value;

                    if (_orderBy != null)
                    {
                        _orderBy.AddReferer(this);
                    }

                    if (oldValue != null)
                    {
                        oldValue.RemoveReferer(this);
                    }

                    OnPropertyUpdate(OrderByPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion OrderBy

        #region IsActive

        /// <summary>
        /// Backing field for IsActive, an attribute reference handled the same way as Label and
        /// OrderBy.
        /// </summary>
        private AbstractEntityAttribute _isActive;
        private static readonly Func<AbstractReferenceableEntity, AbstractEntityAttribute> _isActiveGetter = obj => obj._isActive;
        private static readonly Action<AbstractReferenceableEntity, AbstractEntityAttribute> _isActiveSetter = (obj, val) => obj._isActive = val;

        public static readonly PropertyMetadata IsActivePropertyMetadata = new PropertyMetadata(
            "IsActive",
            "IsActive",
            false, string.Empty,
            true, false, false, false, false, true, false, false, false, false, false, false, false, false,
            null);

        public static readonly global::ServiceStudio.Model.PropertyDescriptors.EntityAttributePropertyDescriptor<AbstractReferenceableEntity, AbstractEntityAttribute> IsActivePropertyDescriptor =
            new global::ServiceStudio.Model.PropertyDescriptors.EntityAttributePropertyDescriptor<AbstractReferenceableEntity, AbstractEntityAttribute>(
                info: new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    PropertyType.AbstractEntityAttribute,
                    "IsActive",
                    "Is Active Attribute",
                    null,
                    null,
                    false, false, false, true, false, true, false,
                    obj => null,
                    null),
                o => IsActivePropertyMetadata,
                obj => obj.IsActive,
                (obj, val) => obj.IsActive = val
                );

        public AbstractEntityAttribute IsActive
        {
            get { return _isActive; }
            set { SetIsActive(value, SetReason.PropertyChanged); }
        }


        /// <summary>
        /// Follows the SetLabel pattern. The reason argument is accepted but does not change
        /// behaviour here.
        /// </summary>
        private void SetIsActive(AbstractEntityAttribute value, SetReason reason)
        {
            if (_isActive != value)
            {
                EnterWriteLock();
                try
                {
                    var oldValue = _isActive;

                    Operations.CreateChangeField(this, _isActiveGetter, _isActiveSetter, IsActivePropertyDescriptor.PropertyCSharpType);

                    _isActive = value;

                    if (_isActive != null)
                    {
                        _isActive.AddReferer(this);
                    }

                    if (oldValue != null)
                    {
                        oldValue.RemoveReferer(this);
                    }

                    OnPropertyUpdate(IsActivePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion IsActive

        #region CreatedBy

        /// <summary>
        /// Plain string field. Because it is not a model reference, it takes part in neither
        /// referer tracking, ReplaceReferences nor CleanupReferences.
        /// </summary>
        private string _createdBy;
        private static readonly Func<AbstractReferenceableEntity, string> _createdByGetter = obj => obj._createdBy;
        private static readonly Action<AbstractReferenceableEntity, string> _createdBySetter = (obj, val) => obj._createdBy = val;

        /// <summary>
        /// Unlike the four attribute references, this metadata flags the value differently in the
        /// fifth, ninth, eleventh, thirteenth and eighteenth booleans. The same flag set is shared
        /// by the other audit fields below.
        /// </summary>
        public static readonly PropertyMetadata CreatedByPropertyMetadata = new PropertyMetadata(
            "CreatedBy",
            "CreatedBy",
            false, string.Empty,
            false, false, false, false, true, false, true, false, true, false, false, false, false, true,
            null);

        public static readonly global::ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<AbstractReferenceableEntity> CreatedByPropertyDescriptor =
            new global::ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<AbstractReferenceableEntity>(
                info: new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    PropertyType.CreatedBy,
                    "CreatedBy",
                    "Created By",
                    null,
                    null,
                    false, false, false, false, false, true, false,
                    obj => null,
                    null),
                o => CreatedByPropertyMetadata,
                obj => obj.CreatedBy,
                (obj, val) => obj.CreatedBy = val
                );

        public string CreatedBy
        {
            get { return _createdBy; }
            set { SetCreatedBy(value, SetReason.PropertyChanged); }
        }


        /// <summary>
        /// The string setters normalize first and do no referer bookkeeping. Validation and the
        /// lock follow the same compare-first rule as the attribute setters.
        /// </summary>
        private void SetCreatedBy(string value, SetReason reason)
        {
            // Normalizing before the comparison means two inputs that normalize to the same text
            // count as no change. In that case nothing is recorded and no event is raised.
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
        #endregion CreatedBy

        #region LastModifiedBy

        /// <summary>
        /// Backing field for LastModifiedBy. It has the same handling as CreatedBy, but its
        /// metadata differs in the third boolean.
        /// </summary>
        private string _lastModifiedBy;
        private static readonly Func<AbstractReferenceableEntity, string> _lastModifiedByGetter = obj => obj._lastModifiedBy;
        private static readonly Action<AbstractReferenceableEntity, string> _lastModifiedBySetter = (obj, val) => obj._lastModifiedBy = val;

        public static readonly PropertyMetadata LastModifiedByPropertyMetadata = new PropertyMetadata(
            "LastModifiedBy",
            "LastModifiedBy",
            true, string.Empty,
            false, false, false, false, true, false, true, false, true, false, false, false, false, true,
            null);

        public static readonly global::ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<AbstractReferenceableEntity> LastModifiedByPropertyDescriptor =
            new global::ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<AbstractReferenceableEntity>(
                info: new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    PropertyType.LastModifiedBy,
                    "LastModifiedBy",
                    "Last Modified By",
                    null,
                    null,
                    false, false, false, false, false, true, false,
                    obj => null,
                    null),
                o => LastModifiedByPropertyMetadata,
                obj => obj.LastModifiedBy,
                (obj, val) => obj.LastModifiedBy = val
                );

        public string LastModifiedBy
        {
            get { return _lastModifiedBy; }
            set { SetLastModifiedBy(value, SetReason.PropertyChanged); }
        }


        /// <summary>
        /// Same as SetCreatedBy: the value is normalized, and when it differs it is recorded,
        /// assigned and announced under the write lock.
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
        #endregion LastModifiedBy

        #region LastModifiedDate

        /// <summary>
        /// DateTime is a value type, so an entity that was never set holds default(DateTime). The
        /// descriptor's default lambda also returns that value.
        /// </summary>
        private DateTime _lastModifiedDate;
        private static readonly Func<AbstractReferenceableEntity, DateTime> _lastModifiedDateGetter = obj => obj._lastModifiedDate;
        private static readonly Action<AbstractReferenceableEntity, DateTime> _lastModifiedDateSetter = (obj, val) => obj._lastModifiedDate = val;

        public static readonly PropertyMetadata LastModifiedDatePropertyMetadata = new PropertyMetadata(
            "LastModifiedDate",
            "LastModifiedDate",
            true, string.Empty,
            false, false, false, false, true, false, true, false, true, false, false, false, false, true,
            null);

        public static readonly global::ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<AbstractReferenceableEntity> LastModifiedDatePropertyDescriptor =
            new global::ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<AbstractReferenceableEntity>(
                info: new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    PropertyType.LastModifiedDate,
                    "LastModifiedDate",
                    "Last Modified Date",
                    null,
                    null,
                    false, false, false, false, false, true, false,
                    obj => default(DateTime),
                    null),
                
                o => LastModifiedDatePropertyMetadata,
                obj => obj.LastModifiedDate,
                (obj, val) => obj.LastModifiedDate = val
                );

        public DateTime LastModifiedDate
        {
            get { return _lastModifiedDate; }
            set { SetLastModifiedDate(value, SetReason.PropertyChanged); }
        }


        /// <summary>
        /// The comparison is a DateTime value comparison. Setting the same instant again is
        /// therefore a no-op, and no text normalization applies.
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
        #endregion LastModifiedDate

        #region LastMergedBy

        /// <summary>
        /// Backing field for LastMergedBy. It is handled like the other audit strings and is
        /// normalized on every write.
        /// </summary>
        private string _lastMergedBy;
        private static readonly Func<AbstractReferenceableEntity, string> _lastMergedByGetter = obj => obj._lastMergedBy;
        private static readonly Action<AbstractReferenceableEntity, string> _lastMergedBySetter = (obj, val) => obj._lastMergedBy = val;

        public static readonly PropertyMetadata LastMergedByPropertyMetadata = new PropertyMetadata(
            "LastMergedBy",
            "LastMergedBy",
            true, string.Empty,
            false, false, false, false, true, false, true, false, true, false, false, false, false, true,
            null);

        public static readonly global::ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<AbstractReferenceableEntity> LastMergedByPropertyDescriptor =
            new global::ServiceStudio.Model.PropertyDescriptors.StringPropertyDescriptor<AbstractReferenceableEntity>(
                info: new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    PropertyType.LastMergedBy,
                    "LastMergedBy",
                    "Last Merged By",
                    null,
                    null,
                    false, false, false, false, false, true, false,
                    obj => null,
                    null),
                o => LastMergedByPropertyMetadata,
                obj => obj.LastMergedBy,
                (obj, val) => obj.LastMergedBy = val
                );

        public string LastMergedBy
        {
            get { return _lastMergedBy; }
            set { SetLastMergedBy(value, SetReason.PropertyChanged); }
        }


        /// <summary>
        /// Same normalize, compare, lock, record, assign and notify sequence as SetCreatedBy.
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
        #endregion LastMergedBy

        #region LastMergedDate

        /// <summary>
        /// Backing field for LastMergedDate. Its default is default(DateTime), as with
        /// LastModifiedDate.
        /// </summary>
        private DateTime _lastMergedDate;
        private static readonly Func<AbstractReferenceableEntity, DateTime> _lastMergedDateGetter = obj => obj._lastMergedDate;
        private static readonly Action<AbstractReferenceableEntity, DateTime> _lastMergedDateSetter = (obj, val) => obj._lastMergedDate = val;

        public static readonly PropertyMetadata LastMergedDatePropertyMetadata = new PropertyMetadata(
            "LastMergedDate",
            "LastMergedDate",
            true, string.Empty,
            false, false, false, false, true, false, true, false, true, false, false, false, false, true,
            null);

        public static readonly global::ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<AbstractReferenceableEntity> LastMergedDatePropertyDescriptor =
            new global::ServiceStudio.Model.PropertyDescriptors.DateTimePropertyDescriptor<AbstractReferenceableEntity>(
                info: new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    PropertyType.LastMergedDate,
                    "LastMergedDate",
                    "Last Merged Date",
                    null,
                    null,
                    false, false, false, false, false, true, false,
                    obj => default(DateTime),
                    null),
                
                o => LastMergedDatePropertyMetadata,
                obj => obj.LastMergedDate,
                (obj, val) => obj.LastMergedDate = val
                );

        public DateTime LastMergedDate
        {
            get { return _lastMergedDate; }
            set { SetLastMergedDate(value, SetReason.PropertyChanged); }
        }


        /// <summary>
        /// Value comparison on DateTime, then the usual locked record, assign and notify sequence.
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
        #endregion LastMergedDate

        #region Public

        /// <summary>
        /// Public flag. PropertyIsReadOnly, RefreshState and InnerRefreshState all read it, so
        /// changing it has effects beyond this field.
        /// </summary>
        private bool _public;
        private static readonly Func<AbstractReferenceableEntity, bool> _publicGetter = obj => obj._public;
        private static readonly Action<AbstractReferenceableEntity, bool> _publicSetter = (obj, val) => obj._public = val;

        public static readonly PropertyMetadata PublicPropertyMetadata = new PropertyMetadata(
            "Public",
            "Public",
            true, string.Empty,
            true, false, false, false, false, false, true, false, false, false, false, false, false, false,
            null);

        /// <summary>
        /// Its descriptor's default lambda returns false, matching the bool field's default for a
        /// new entity.
        /// </summary>
        public static readonly global::ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<AbstractReferenceableEntity> PublicPropertyDescriptor =
            new global::ServiceStudio.Model.PropertyDescriptors.BooleanPropertyDescriptor<AbstractReferenceableEntity>(
                info: new global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptorInfo(
                    PropertyType.Boolean,
                    "Public",
                    "Public",
                    null,
                    null,
                    false, false, false, true, true, false, false,
                    obj => false,
                    null),
                o => PublicPropertyMetadata,
                obj => obj.Public,
                (obj, val) => obj.Public = val
                );

        public bool Public
        {
            get { return _public; }
            set { SetPublic(value, SetReason.PropertyChanged); }
        }


        /// <summary>
        /// Plain boolean write. Any follow-up, such as forcing ExposeReadOnly or invalidating
        /// caches, happens later in RefreshState and InnerRefreshState, not here.
        /// </summary>
        private void SetPublic(bool value, SetReason reason)
        {
            if (_public != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);

                    _public = value;

                    OnPropertyUpdate(PublicPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        #endregion Public

        #region Properties
        /// <summary>
        /// Static cache shared by every instance. It is filled on the first read of Properties and
        /// reused after that.
        /// </summary>
        private static Model.PropertyDescriptors.PropertyDescriptor[] properties;

        /// <summary>
        /// The result is the base class's descriptors followed by this class's ten, in declaration
        /// order. Once built, the array never changes, so descriptors added to the base later are
        /// not picked up.
        /// </summary>
        public override IEnumerable<Model.PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = base.Properties.Concat(
                        new Model.PropertyDescriptors.PropertyDescriptor[]
                        {
                            IdentifierPropertyDescriptor,
                            LabelPropertyDescriptor,
                            OrderByPropertyDescriptor,
                            IsActivePropertyDescriptor,
                            CreatedByPropertyDescriptor,
                            LastModifiedByPropertyDescriptor,
                            LastModifiedDatePropertyDescriptor,
                            LastMergedByPropertyDescriptor,
                            LastMergedDatePropertyDescriptor,
                            PublicPropertyDescriptor
                        }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// The lookup compares names with ordinal string equality against this class's ten
        /// descriptors before asking the base. A base descriptor with the same name as one of these
        /// is therefore never returned from here.
        /// </summary>
        public override Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == IdentifierPropertyDescriptor.Name) return IdentifierPropertyDescriptor;
            if (name == LabelPropertyDescriptor.Name) return LabelPropertyDescriptor;
            if (name == OrderByPropertyDescriptor.Name) return OrderByPropertyDescriptor;
            if (name == IsActivePropertyDescriptor.Name) return IsActivePropertyDescriptor;
            if (name == CreatedByPropertyDescriptor.Name) return CreatedByPropertyDescriptor;
            if (name == LastModifiedByPropertyDescriptor.Name) return LastModifiedByPropertyDescriptor;
            if (name == LastModifiedDatePropertyDescriptor.Name) return LastModifiedDatePropertyDescriptor;
            if (name == LastMergedByPropertyDescriptor.Name) return LastMergedByPropertyDescriptor;
            if (name == LastMergedDatePropertyDescriptor.Name) return LastMergedDatePropertyDescriptor;
            if (name == PublicPropertyDescriptor.Name) return PublicPropertyDescriptor;

            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }
        #endregion Properties

        /// <summary>
        /// The base decides first. Beyond that, only the ExposeReadOnly descriptor is made
        /// read-only, and only while Public is false. Example: Public=false, so RefreshState sets
        /// ExposeReadOnly to true and the user cannot switch it back.
        /// </summary>
        internal override bool PropertyIsReadOnly(Model.PropertyDescriptors.PropertyDescriptor prop)
        {
            if (base.PropertyIsReadOnly(prop))
            {
                return true;
            }
            return ReferenceEquals(prop, ExposeReadOnlyPropertyDescriptor) && !Public;
        }

        internal override bool PropertyIsUserVisible(Model.PropertyDescriptors.PropertyDescriptor prop)
        {
            if (!base.PropertyIsUserVisible(prop))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Each subclass supplies its kind through this property. AbstractEntityKind is sealed to
        /// return it, so the two can never disagree.
        /// </summary>
        public abstract AbstractReferenceableEntityKind AbstractReferenceableEntityKind { get; }

        public sealed override AbstractEntityKind AbstractEntityKind
        {
            get { return AbstractReferenceableEntityKind; }
        }

        protected AbstractReferenceableEntity(AbstractObject parent, string name, bool isStaticEntity, bool isClientEntity) : base(parent, isStaticEntity, isClientEntity)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }
        /// <summary>
        /// Key-only constructor that passes the key straight to the base, with no locked block.
        /// </summary>
        protected AbstractReferenceableEntity(ObjectKey key) : base(key)
        {
        }

        // Use this constructor to create an object that will be loaded by an object loader
        protected internal AbstractReferenceableEntity(
            AbstractObject parent, ObjectKey key, string name, bool isStaticEntity, bool isClientEntity)
            : base(parent, key, isStaticEntity, isClientEntity)
        {
            EnterWriteLock();
            try
            {
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Reads the fields in the order Serialize writes them: the four attribute references, the
        /// six audit and Public values, then indexes, sample record and metadata. Adding a field
        /// means changing both methods in step.
        /// </summary>
        protected AbstractReferenceableEntity(IUndoDeserializer reader) : base(reader)
        {
            reader.Read(out _identifier);
            reader.Read(out _label);
            reader.Read(out _orderBy);
            reader.Read(out _isActive);

            reader.Read(out _createdBy);
            reader.Read(out _lastModifiedBy);
            reader.Read(out _lastModifiedDate);
            reader.Read(out _lastMergedBy);
            reader.Read(out _lastMergedDate);
            reader.Read(out _public);

            {
                reader.Read(out _entityIndices);
                // A null collection is replaced by the shared empty collection, so later code such
                // as ChildCollectionIsEmpty and InitializeCollectionDuringLoad always has an
                // object to query.
                if (_entityIndices == null)
                {
                    _entityIndices = Collections.EmptyCollection<EntityIndex>();
                }
            }
            // The sample record is a single optional child. Null is kept as is, and
            // ChildCollectionIsEmpty treats null as empty.
            reader.Read(out _sampleRecord);
            {
                // The metadata sequence gets the same null-to-empty replacement as the indexes,
                // using the empty sequence rather than the empty collection.
                reader.Read(out _metadata);
                if (_metadata == null)
                {
                    _metadata = Collections.EmptySequence<AbstractMetadata>();
                }
            }
        }

        /// <summary>
        /// The base writes first, then each of this class's fields and collections is written only
        /// when writer.ShouldSerialize accepts its metadata. Collections are written through their
        /// public properties.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(IdentifierPropertyMetadata))
            {
                writer.Write(_identifier);
            }

            if (writer.ShouldSerialize(LabelPropertyMetadata))
            {
                writer.Write(_label);
            }

            if (writer.ShouldSerialize(OrderByPropertyMetadata))
            {
                writer.Write(_orderBy);
            }

            if (writer.ShouldSerialize(IsActivePropertyMetadata))
            {
                writer.Write(_isActive);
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

            if (writer.ShouldSerialize(PublicPropertyMetadata))
            {    
                writer.Write(_public);
            }

            if (writer.ShouldSerialize(EntityIndicesCollectionMetadata))
            {    
                writer.Write(EntityIndices);
            }

            if (writer.ShouldSerialize(SampleRecordCollectionMetadata))
            {
                writer.Write(SampleRecord);
            }

            if (writer.ShouldSerialize(MetadataCollectionMetadata))
            {    
                writer.Write(Metadata);
            }

        }

        /// <summary>
        /// Assigns the backing fields directly instead of calling the Set methods. The identifier
        /// membership check, change recording and OnPropertyUpdate in those methods therefore do
        /// not run during load.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _identifier = loader.LoadReference<AbstractEntityAttribute>(this, IdentifierPropertyMetadata);
            _label = loader.LoadReference<AbstractEntityAttribute>(this, LabelPropertyMetadata);
            _orderBy = loader.LoadReference<AbstractEntityAttribute>(this, OrderByPropertyMetadata);
            _isActive = loader.LoadReference<AbstractEntityAttribute>(this, IsActivePropertyMetadata);
            _createdBy = loader.GetString(CreatedByPropertyMetadata);
            _lastModifiedBy = loader.GetString(LastModifiedByPropertyMetadata);
            _lastModifiedDate = loader.GetDateTime(LastModifiedDatePropertyMetadata);
            _lastMergedBy = loader.GetString(LastMergedByPropertyMetadata);
            _lastMergedDate = loader.GetDateTime(LastMergedDatePropertyMetadata);
            _public = loader.GetBoolean(PublicPropertyMetadata);
        }

        /// <summary>
        /// Attribute references go through SaveReference with a null third argument, while strings,
        /// dates and the flag go through AddAttribute. Each is written only when saver.ShouldSave
        /// accepts it for this entity.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);
            if(saver.ShouldSave(this, IdentifierPropertyMetadata))
            {
                saver.SaveReference(this, IdentifierPropertyMetadata, null, _identifier);
            }
            if(saver.ShouldSave(this, LabelPropertyMetadata))
            {
                saver.SaveReference(this, LabelPropertyMetadata, null, _label);
            }
            if(saver.ShouldSave(this, OrderByPropertyMetadata))
            {
                saver.SaveReference(this, OrderByPropertyMetadata, null, _orderBy);
            }
            if(saver.ShouldSave(this, IsActivePropertyMetadata))
            {
                saver.SaveReference(this, IsActivePropertyMetadata, null, _isActive);
            }
            if(saver.ShouldSave(this, CreatedByPropertyMetadata))
            {    
                saver.AddAttribute(CreatedByPropertyMetadata, _createdBy);
            }
            if(saver.ShouldSave(this, LastModifiedByPropertyMetadata))
            {    
                saver.AddAttribute(LastModifiedByPropertyMetadata, _lastModifiedBy);
            }
            if(saver.ShouldSave(this, LastModifiedDatePropertyMetadata))
            {    
                saver.AddAttribute(LastModifiedDatePropertyMetadata, _lastModifiedDate);
            }
            if(saver.ShouldSave(this, LastMergedByPropertyMetadata))
            {    
                saver.AddAttribute(LastMergedByPropertyMetadata, _lastMergedBy);
            }
            if(saver.ShouldSave(this, LastMergedDatePropertyMetadata))
            {    
                saver.AddAttribute(LastMergedDatePropertyMetadata, _lastMergedDate);
            }
            if(saver.ShouldSave(this, PublicPropertyMetadata))
            {    
                saver.AddAttribute(PublicPropertyMetadata, _public);
            }

        }

        /// <summary>
        /// Child collections load after the base's, in the order indexes, sample record, metadata.
        /// Each is addressed by the CollectionIndex stored in its CollectionMetadata.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if(loader.ShouldLoad(EntityIndicesCollectionMetadata))
            {
                loader.LoadChildren(this, (CollectionIndex) EntityIndicesCollectionMetadata.Index);
            }
            if(loader.ShouldLoad(SampleRecordCollectionMetadata))
            {
                loader.LoadChildren(this, (CollectionIndex) SampleRecordCollectionMetadata.Index);
            }
            if(loader.ShouldLoad(MetadataCollectionMetadata))
            {
                loader.LoadChildren(this, (CollectionIndex) MetadataCollectionMetadata.Index);
            }

        }

        /// <summary>
        /// Indexes are saved sorted by Key, so their saved order does not depend on insertion
        /// order. Metadata is saved in its own sequence order, and the single sample record is
        /// saved with SaveChild.
        /// </summary>
        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if(saver.ShouldSave(this, EntityIndicesCollectionMetadata))
            {
                saver.SaveChildren(this, EntityIndicesCollectionMetadata, EntityIndices.OrderBy(o => o.Key), EntityIndices.Count);
            }
            if(saver.ShouldSave(this, SampleRecordCollectionMetadata))
            {
                saver.SaveChild(this, SampleRecordCollectionMetadata, SampleRecord);
            }
            if(saver.ShouldSave(this, MetadataCollectionMetadata))
            {
                saver.SaveChildren(this, MetadataCollectionMetadata, Metadata, Metadata.Count);
            }

        }

        /// <summary>
        /// Each attribute role that currently points at previousObject is repointed at newObject.
        /// The null check keeps a null previousObject from matching empty roles. Example: if
        /// attribute A is both Label and OrderBy, both are replaced.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);
            if (_identifier != null && ReferenceEquals(previousObject, _identifier))
            {
                // The 'as' cast yields null when newObject is not an attribute, so the role is
                // cleared rather than throwing. The ReferenceReplaced reason skips the identifier
                // membership check.
                AbstractEntityAttribute value = newObject as AbstractEntityAttribute;
                SetIdentifier(value, SetReason.ReferenceReplaced);
            }

            if (_label != null && ReferenceEquals(previousObject, _label))
            {
                AbstractEntityAttribute value = newObject as AbstractEntityAttribute;
                SetLabel(value, SetReason.ReferenceReplaced);
            }

            if (_orderBy != null && ReferenceEquals(previousObject, _orderBy))
            {
                AbstractEntityAttribute value = newObject as AbstractEntityAttribute;
                SetOrderBy(value, SetReason.ReferenceReplaced);
            }

            if (_isActive != null && ReferenceEquals(previousObject, _isActive))
            {
                AbstractEntityAttribute value = newObject as AbstractEntityAttribute;
                SetIsActive(value, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Clears any role that points at previousObject by writing the field directly. No change
        /// is recorded, referers are not relinked and no event is raised, which is why the debug
        /// check requires change tracking to be off.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);
            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

            if (_identifier != null && ReferenceEquals(previousObject, _identifier))
            {
                _identifier = null;
            }

            if (_label != null && ReferenceEquals(previousObject, _label))
            {
                _label = null;
            }

            if (_orderBy != null && ReferenceEquals(previousObject, _orderBy))
            {
                _orderBy = null;
            }

            if (_isActive != null && ReferenceEquals(previousObject, _isActive))
            {
                _isActive = null;
            }
        }

        

        /// <summary>
        /// Yields the base's references first, then each non-null attribute role. An attribute used
        /// in several roles is yielded once per role; for example, Label and OrderBy on the same
        /// attribute give it twice.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (var referedObject in base.ReferedObjects)
                {
                    yield return referedObject;
                }

                if (_identifier != null) yield return _identifier;
                if (_label != null) yield return _label;
                if (_orderBy != null) yield return _orderBy;
                if (_isActive != null) yield return _isActive;
            }
        }

        /// <summary>
        /// After a merge, OnPropertyUpdate is raised for each of the ten properties that wasSet
        /// reports as changed, after the base has raised its own.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            var mergedProperties = new[]
            {
                IdentifierPropertyMetadata,
                LabelPropertyMetadata,
                OrderByPropertyMetadata,
                IsActivePropertyMetadata,
                CreatedByPropertyMetadata,
                LastModifiedByPropertyMetadata,
                LastModifiedDatePropertyMetadata,
                LastMergedByPropertyMetadata,
                LastMergedDatePropertyMetadata,
                PublicPropertyMetadata
            };

            foreach (var propertyMetadata in mergedProperties)
            {
                if (wasSet(propertyMetadata))
                {
                    OnPropertyUpdate(propertyMetadata);
                }
            }
        }

        /// <summary>
        /// Match.ForeignObject is cast to this type, so a foreign object of another type throws
        /// InvalidCastException. For each property, a skipped one is added to skippedProperties,
        /// otherwise the foreign value is copied through its Set method with SetReason.Merge.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            var foreignObject = (AbstractReferenceableEntity) Match.ForeignObject;

            // Attribute references cannot be copied as they are, because they belong to the
            // foreign tree. ToLocalAttribute maps each to its local counterpart, or null, before
            // SetIdentifier runs without validation.
            if (Match.SkipProperty(IdentifierPropertyMetadata))
                skippedProperties.Add(IdentifierPropertyMetadata);
            else
                SetIdentifier(ToLocalAttribute(foreignObject.Identifier), SetReason.Merge);

            if (Match.SkipProperty(LabelPropertyMetadata))
                skippedProperties.Add(LabelPropertyMetadata);
            else
                SetLabel(ToLocalAttribute(foreignObject.Label), SetReason.Merge);

            if (Match.SkipProperty(OrderByPropertyMetadata))
                skippedProperties.Add(OrderByPropertyMetadata);
            else
                SetOrderBy(ToLocalAttribute(foreignObject.OrderBy), SetReason.Merge);

            if (Match.SkipProperty(IsActivePropertyMetadata))
                skippedProperties.Add(IsActivePropertyMetadata);
            else
                SetIsActive(ToLocalAttribute(foreignObject.IsActive), SetReason.Merge);

            // Strings, dates and the flag are copied by value. The string setters still normalize
            // the foreign text.
            if (Match.SkipProperty(CreatedByPropertyMetadata))
                skippedProperties.Add(CreatedByPropertyMetadata);
            else
                SetCreatedBy(foreignObject.CreatedBy, SetReason.Merge);

            if (Match.SkipProperty(LastModifiedByPropertyMetadata))
                skippedProperties.Add(LastModifiedByPropertyMetadata);
            else
                SetLastModifiedBy(foreignObject.LastModifiedBy, SetReason.Merge);

            if (Match.SkipProperty(LastModifiedDatePropertyMetadata))
                skippedProperties.Add(LastModifiedDatePropertyMetadata);
            else
                SetLastModifiedDate(foreignObject.LastModifiedDate, SetReason.Merge);

            if (Match.SkipProperty(LastMergedByPropertyMetadata))
                skippedProperties.Add(LastMergedByPropertyMetadata);
            else
                SetLastMergedBy(foreignObject.LastMergedBy, SetReason.Merge);

            if (Match.SkipProperty(LastMergedDatePropertyMetadata))
                skippedProperties.Add(LastMergedDatePropertyMetadata);
            else
                SetLastMergedDate(foreignObject.LastMergedDate, SetReason.Merge);

            if (Match.SkipProperty(PublicPropertyMetadata))
                skippedProperties.Add(PublicPropertyMetadata);
            else
                SetPublic(foreignObject.Public, SetReason.Merge);
        }

        /// <summary>
        /// Null maps to null. Otherwise MatchTree.ForeignToLocal supplies the local match, cast to
        /// an attribute. A local match that IsZombie is also turned into null. Example: foreign
        /// Label is X, local match Y is a zombie, so local Label becomes null.
        /// </summary>
        private AbstractEntityAttribute ToLocalAttribute(AbstractEntityAttribute foreignAttribute)
        {
            var localAttribute = foreignAttribute == null ? null : (AbstractEntityAttribute) MatchTree.ForeignToLocal(foreignAttribute);
            return localAttribute != null && localAttribute.IsZombie ? null : localAttribute;
        }

        /// <summary>
        /// Returns a lazy cast view over EntityIndices, evaluated when it is enumerated.
        /// </summary>
        public override IEnumerable<AbstractEntityIndex> GetEntityIndices()
        {
            return EntityIndices.Cast<AbstractEntityIndex>();
        }

        /// <summary>
        /// These Get methods expose the typed properties through the base class's abstract API
        /// without any conversion beyond widening the return type.
        /// </summary>
        public override AbstractAttribute GetIdentifier()
        {
            return Identifier;
        }

        public override AbstractSampleRecord GetSampleRecord()
        {
            return SampleRecord;
        }

        public override AbstractEntityAttribute GetIsActive()
        {
            return IsActive;
        }

        public override AbstractEntityAttribute GetOrderBy()
        {
            return OrderBy;
        }

        public override AbstractEntityAttribute GetLabel()
        {
            return Label;
        }

        /// <summary>
        /// Runs after properties have been set, for example by import or merge, and uses wasSet to
        /// react only to properties that actually changed. The order matters: static and client
        /// flags may in turn change Public.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            if (wasSet(IsStaticEntityPropertyMetadata))
            {
                // Turning an entity static forces multitenancy, read-only exposure, no process
                // events and a fixed update behaviour. It then deletes the sample record and
                // rewrites attribute settings.
                if (IsStaticEntity)
                {
                    IsMultitenant = BooleanWithInheritance.Yes;
                    ExposeReadOnly = true;
                    ExposeProcessEvents = false;
                    UpdateBehavior = UpdateEntityBehaviorType.ExecuteAfterRetrievingExisting;

                    if (SampleRecord != null) SampleRecord.Delete();
                    // Only non-identifier attributes lose auto-numbering, so an auto-number
                    // identifier keeps it. Every attribute's DeleteRule becomes Ignore.
                    EntityAttributes.Where(attr => !attr.IsIdentifierAttribute).Apply(attr => attr.TrySetIsAutoNumber(false));
                    EntityAttributes.Apply(attr => attr.DeleteRule = DeleteRule.Ignore);

                    // UseTranslations is switched on only for interactive changes. Imported or
                    // merged objects keep the value they brought with them.
                    if (reason != RefreshReason.ImportedObject 
                        && reason != RefreshReason.MergedObject)
                    {
                        UseTranslations = true;
                    }
                }
                else
                {
                    // Turning static off clears translations, sets Name's current value again
                    // through its property descriptor so any logic in that descriptor's setter is
                    // reapplied, removes static records and creates a sample record.
                    UseTranslations = false;
                    GetNamePropertyDescriptor().SetValue(this, Name);
                    StripStaticRecords();
                    CreateSampleRecord();
                }
            }

            // Making an entity non-public forces ExposeReadOnly to true. PropertyIsReadOnly then
            // keeps that property locked while Public stays false.
            if (wasSet(PublicPropertyMetadata))
            {
                if (!Public)
                {
                    ExposeReadOnly = true;
                }
            }

            // For static entities only, an OrderBy change bumps the child-view and scope-entry
            // generations and forces a view refresh, so displayed records are reordered.
            // Non-static entities do nothing here.
            if (IsStaticEntity)
            {
                if (wasSet(OrderByPropertyMetadata))
                {
                    IncreaseChildCollectionsViewGeneration();
                    IncreaseScopeEntryChildrenGeneration();
                    ForceViewRefresh(false);
                }
            }

            // A client entity is forced non-public through the public setter, so the change is
            // recorded and announced. The Public check above has already run, so ExposeReadOnly is
            // not forced in this same pass.
            if (wasSet(IsClientEntityPropertyMetadata))
            {
                if (IsClientEntity)
                    Public = false;
            }
        }

        /// <summary>
        /// Gives base-class code the Identifier descriptor without knowing this subclass's static
        /// field.
        /// </summary>
        public override Model.PropertyDescriptors.PropertyDescriptor IdentifierAttributePropertyDescriptor
        {
            get { return IdentifierPropertyDescriptor; }
        }

        /// <summary>
        /// When Public changes, verify caches are invalidated for this entity's referers, for the
        /// referers of anonymous structures and list types that refer to it, and for those
        /// structures' own list types. Imported or merged objects then have their attribute
        /// references coerced.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            if (wasSet(PublicPropertyMetadata))
            {
                // Several attributes of one structure may refer to this entity, so Distinct keeps
                // each parent structure from being processed more than once.
                foreach (var structure in this.ReferersOfType<AnonymousStructureAttribute>().Select(attr => attr.Parent).Distinct())
                {
                    structure.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                    if (structure.ListType != null)
                    {
                        structure.ListType.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                    }
                }
                foreach (var listType in this.ReferersOfType<ListType>())
                {
                    listType.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                }
                Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
            }

            
            if ((reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject))
            {
                // After import or merge, each of the four attribute descriptors is asked to coerce
                // the value it holds on this entity, since merged references may not fit the
                // entity as loaded.
                IdentifierPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                LabelPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                OrderByPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                IsActivePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        /// <summary>
        /// Static list built on first read and shared by all instances. It places Public and
        /// ExposeReadOnly first, then this class's descriptors, then one wrapper per child
        /// collection.
        /// </summary>
        private static List<Model.PropertyDescriptors.IPropertyDescriptor> specificProperties;
        protected override List<Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<Model.PropertyDescriptors.IPropertyDescriptor>
                    {
                        PublicPropertyDescriptor,
                        ExposeReadOnlyPropertyDescriptor,
                        IdentifierPropertyDescriptor,
                        LabelPropertyDescriptor,
                        OrderByPropertyDescriptor,
                        IsActivePropertyDescriptor,
                        CreatedByPropertyDescriptor,
                        LastModifiedByPropertyDescriptor,
                        LastModifiedDatePropertyDescriptor,
                        LastMergedByPropertyDescriptor,
                        LastMergedDatePropertyDescriptor,
                        new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(
                            (CollectionIndex) EntityIndicesCollectionMetadata.Index,
                            name: nameof(EntityIndices)),
                        new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(
                            (CollectionIndex) SampleRecordCollectionMetadata.Index,
                            name: nameof(SampleRecord)),
                        new PropertyDescriptors.ChildrenWrapperPropertyDescriptor(
                            (CollectionIndex) MetadataCollectionMetadata.Index,
                            name: nameof(Metadata)),
                    };
                }
                return specificProperties;
            }
        }

        private static List<PropertyDescriptors.IPropertyDescriptor> inheritedProperties;
        private static List<PropertyDescriptors.IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Both static lists are built under a lock on the type object, so concurrent first reads
        /// build them once. The result is inherited descriptors, then specific ones, then whatever
        /// reordering CustomizePropertiesOrder applies, and it is reused after that.
        /// </summary>
        protected override List<PropertyDescriptors.IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(AbstractReferenceableEntity))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<PropertyDescriptors.IPropertyDescriptor>
                        {
                            DescriptionPropertyDescriptor,

                            UpdateBehaviorPropertyDescriptor,
                            ExposeProcessEventsPropertyDescriptor,

                            IsMultitenantPropertyDescriptor,
                            ShowTenantIdentifierPropertyDescriptor,

                            UseTranslationsPropertyDescriptor,
                            PrettyNamePropertyDescriptor,
                            PrettyNamePluralPropertyDescriptor,
                            IsRestrictedInQueriesPropertyDescriptor,
                        };
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<PropertyDescriptors.IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// After the base has run, an Identifier change invalidates human activity, wait activity
        /// and conditional start referers whose EventProvider is this entity, plus every ComboBox
        /// in the owner. A Label change invalidates matching Process referers and every ComboBox.
        /// Each branch returns early.
        /// </summary>
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);

            if (ReferenceEquals(metadata, IdentifierPropertyMetadata))
            {
                this.ReferersOfType<ProcessNodes.HumanActivity>().Where(e => e.EventProvider == this).Apply(o => o.InvalidateSelfVerifyCache());
                this.ReferersOfType<ProcessNodes.WaitActivity>().Where(e => e.EventProvider == this).Apply(o => o.InvalidateSelfVerifyCache());
                this.ReferersOfType<ProcessNodes.ConditionalStart>().Where(e => e.EventProvider == this).Apply(o => o.InvalidateSelfVerifyCache());

                // invalidate combobox
                OwnerESpace.GetAllChildrenOfType<WebWidgets.ComboBox>().Apply(o => o.InvalidateSelfVerifyCache());
                return;
            }

            if (ReferenceEquals(metadata, LabelPropertyMetadata))
            {
                this.ReferersOfType<Flows.Process>().Where(e => e.EventProvider == this).Apply(o => o.InvalidateSelfVerifyCache());

                // invalidate combobox
                OwnerESpace.GetAllChildrenOfType<WebWidgets.ComboBox>().Apply(o => o.InvalidateSelfVerifyCache());
                return;
            }
        }

        /// <summary>
        /// Reports the ElementsMetadata feature once when any metadata child's kind has a null
        /// feature or a feature other than ElementsMetadata. An empty Metadata sequence reports
        /// nothing.
        /// </summary>
        protected override void InnerAddModelFeaturesUsages(Action<ModelFeature, Model.PropertyDescriptors.PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            if (Metadata.Any(c => c.AbstractObjectKind.ModelFeature == null
                || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }
        }

        /// <summary>
        /// The private setter records the field change before swapping the collection reference.
        /// This runs when Collections.Initialize returns a new collection in place of the empty
        /// placeholder.
        /// </summary>
        public ISSCollection<EntityIndex> EntityIndices
        {
            get
            {
                return _entityIndices;
            }
            private set
            {
                if (_entityIndices != value)
                {
                    Operations.CreateChangeField(this, _entityIndicesGetter, _entityIndicesSetter);
                    _entityIndices = value;
                }
            }
        }

        /// <summary>
        /// The single child slot. Assigning records the change and replaces the reference; AddChild
        /// and RemoveChild assert that it was empty or set beforehand.
        /// </summary>
        public SampleRecord SampleRecord
        {
            get
            {
                return _sampleRecord;
            }
            private set
            {
                if (_sampleRecord != value)
                {
                    Operations.CreateChangeField(this, _sampleRecordGetter, _sampleRecordSetter);
                    _sampleRecord = value;
                }
            }
        }

        /// <summary>
        /// Ordered child sequence. Its order is saved as is and reconciled on merge by
        /// MergeSequencesOrder.
        /// </summary>
        public ISSSequence<AbstractMetadata> Metadata
        {
            get
            {
                return _metadata;
            }
            private set
            {
                if (_metadata != value)
                {
                    Operations.CreateChangeField(this, _metadataGetter, _metadataSetter);
                    _metadata = value;
                }
            }
        }

        /// <summary>
        /// Always true for this type, whatever the entity's state.
        /// </summary>
        bool ITopLevelReferenceableElement.HiddenWhenIndirectlyReferenced
        {
            get { return true; }
        }

        /// <summary>
        /// The Index stored here is cast to CollectionIndex wherever the collection is addressed by
        /// number: load, wrappers, merge skipping.
        /// </summary>
        public static readonly CollectionMetadata EntityIndicesCollectionMetadata = new CollectionMetadata(
            CollectionIndex.EntityIndices,
            "Indexes",
            true, false, false, false, false, true, false,
            null,
            "All",
            false,
            typeof(EntityIndex.Kind),
            false, false, false, false, false, false, false, true, false, false);

        /// <summary>
        /// Starts as the shared empty collection. AddChild or InitializeCollectionDuringLoad
        /// replaces it with a real collection owned by this entity.
        /// </summary>
        private ISSCollection<EntityIndex> _entityIndices = Collections.EmptyCollection<EntityIndex>();
        private static readonly Func<AbstractReferenceableEntity, ISSCollection<EntityIndex>> _entityIndicesGetter = obj => obj._entityIndices;
        private static readonly Action<AbstractReferenceableEntity, ISSCollection<EntityIndex>> _entityIndicesSetter = (obj, val) => obj._entityIndices = val;

        public static readonly CollectionMetadata SampleRecordCollectionMetadata = new CollectionMetadata(
            CollectionIndex.SampleRecord,
            "",
            false, false, true, true, false, false, false,
            null,
            "All",
            false,
            typeof(SampleRecord.Kind),
            false, true, false, false, false, false, false, true, false, false);

        /// <summary>
        /// Null means no sample record. RefreshState deletes it when the entity becomes static and
        /// creates it when the entity stops being static.
        /// </summary>
        private SampleRecord _sampleRecord;
        private static readonly Func<AbstractReferenceableEntity, SampleRecord> _sampleRecordGetter = obj => obj._sampleRecord;
        private static readonly Action<AbstractReferenceableEntity, SampleRecord> _sampleRecordSetter = (obj, val) => obj._sampleRecord = val;

        public static readonly CollectionMetadata MetadataCollectionMetadata = new CollectionMetadata(
            CollectionIndex.Metadata,
            null,
            false, false, true, false, false, false, false,
            null,
            "All",
            false,
            typeof(AbstractMetadataKind),
            false, true, false, false, true, false, false, false, false, false);

        /// <summary>
        /// Starts as the shared empty sequence and is replaced on first add or during load, as with
        /// the indexes.
        /// </summary>
        private ISSSequence<AbstractMetadata> _metadata = Collections.EmptySequence<AbstractMetadata>();
        private static readonly Func<AbstractReferenceableEntity, ISSSequence<AbstractMetadata>> _metadataGetter = obj => obj._metadata;
        private static readonly Action<AbstractReferenceableEntity, ISSSequence<AbstractMetadata>> _metadataSetter = (obj, val) => obj._metadata = val;
        /// <summary>
        /// When metadata is not skipped, the local sequence's order is aligned with the foreign
        /// one. A ChildMoved update is raised only when MergeOrderWith reports that something
        /// moved.
        /// </summary>
        internal override void MergeSequencesOrder()
        {
            base.MergeSequencesOrder();
            var foreignObject = (AbstractReferenceableEntity) Match.ForeignObject;

            if (!Match.SkipProperty((CollectionIndex) MetadataCollectionMetadata.Index) && Metadata != null 
                && Metadata.MergeOrderWith(foreignObject.Metadata))
            {
                OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildMoved);
            }
        }
        /// <summary>
        /// Indexes and the sample record accept only their exact singleton kinds, compared with
        /// ReferenceEquals, while metadata accepts any AbstractMetadataKind. In every case the kind
        /// must also pass IsAllowedIn for this entity.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.EntityIndices:
                    return ReferenceEquals(childKind, EntityIndex.Kind.Instance) && childKind.IsAllowedIn(this);
                case CollectionIndex.SampleRecord:
                    return ReferenceEquals(childKind, SampleRecord.Kind.Instance) && childKind.IsAllowedIn(this);
                case CollectionIndex.Metadata:
                    return childKind is AbstractMetadataKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);
        }

        /// <summary>
        /// The sample record is wrapped with Collections.ToSSSequence so callers get a collection
        /// even for the single slot. skipUnloadedObjects is passed only to the base.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.EntityIndices:
                    return _entityIndices;
                case CollectionIndex.SampleRecord:
                    return Collections.ToSSSequence(_sampleRecord);
                case CollectionIndex.Metadata:
                    return _metadata;
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Before children are loaded, the empty placeholder is replaced with a real collection
        /// sized for capacity. Existing system-structure children are copied in first. Example: 2
        /// system indexes and capacity 3 give a collection sized 5 that starts with those 2. The
        /// sample record falls to the base.
        /// </summary>
        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.EntityIndices:
                    // Debug-only checks that the current collection is the read-only placeholder.
                    // Under the feature flag, a collection that may hold system objects is also
                    // allowed.
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_entityIndices.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_entityIndices.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                    if (_entityIndices.IsEmpty())
                    {
                        _entityIndices = Collections.CreateSSCollection<EntityIndex>(this, EntityIndicesCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_entityIndices.All(x => x.FromSystemStructure));
                        var originalCollection = _entityIndices;
                        this._entityIndices = Collections.CreateSSCollection<EntityIndex>(this, EntityIndicesCollectionMetadata, capacity + originalCollection.Count);
                        _entityIndices.AddAll(originalCollection);
                    }
                    break;
                case CollectionIndex.Metadata:
                    if (!FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_metadata.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }
                    if (_metadata.IsEmpty())
                    {
                        _metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_metadata.All(x => x.FromSystemStructure));
                        var originalCollection = _metadata;
                        this._metadata = Collections.CreateSSSequence<AbstractMetadata>(this, MetadataCollectionMetadata, capacity + originalCollection.Count);
                        _metadata.AddAll(originalCollection);
                    }
                    break;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        /// <summary>
        /// Indexes and metadata report emptiness from their collections, and the sample record is
        /// empty when null. Other indices go to the base.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.EntityIndices:
                    return EntityIndices.IsEmpty();
                case CollectionIndex.SampleRecord:
                    return SampleRecord == null;
                case CollectionIndex.Metadata:
                    return Metadata.IsEmpty();
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }
        /// <summary>
        /// Inside the scope-cache change block, the collection is initialized if needed and the
        /// child added, with AndCheckResult checking the add. The after-added hook and the
        /// ChildCreated update run after that block.
        /// </summary>
        void IParent<EntityIndex>.AddChild(EntityIndex child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                EntityIndices = Collections.Initialize(EntityIndices, this, EntityIndicesCollectionMetadata);
                EntityIndices.Add(child).AndCheckResult();
            }); // end DoModelChangeAffectingScopeCaches
            OnAfterChildAdded(child);
            OnCollectionUpdate(EntityIndicesCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// The index is removed inside the scope-cache block. The ChildDeleted update is raised
        /// before OnAfterChildRemoved, which receives -1 as the position, whereas the metadata
        /// sequence passes the real index.
        /// </summary>
        void IParent<EntityIndex>.RemoveChild(EntityIndex child)
        {
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                EntityIndices.Remove(child).AndCheckResult();
            }); // end DoModelChangeAffectingScopeCaches
            OnCollectionUpdate(EntityIndicesCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        /// <summary>
        /// Forwards a child's change to this entity's collection-update path, carrying the original
        /// metadata, its owner and the ignoreChangeTracking flag.
        /// </summary>
        void IParent<EntityIndex>.OnChildUpdate(EntityIndex child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(EntityIndicesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<EntityIndex>.GetChildCollectionMetadata(EntityIndex child)
        {
            return EntityIndicesCollectionMetadata;
        }
        ISSCollection<EntityIndex> IParent<EntityIndex>.GetChildCollection(EntityIndex child)
        {
            return EntityIndices;
        }
        /// <summary>
        /// The debug check asserts the slot is empty, because a second sample record would
        /// overwrite the first one silently.
        /// </summary>
        void IParent<SampleRecord>.AddChild(SampleRecord child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                DebugExtensions.MustNotBeSet(SampleRecord);
                SampleRecord = child;
            }); // end DoModelChangeAffectingScopeCaches
            OnAfterChildAdded(child);
            OnCollectionUpdate(SampleRecordCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// The debug check asserts a record is present before the slot is cleared.
        /// </summary>
        void IParent<SampleRecord>.RemoveChild(SampleRecord child)
        {
            int indexInParent = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                DebugExtensions.MustBeSet(SampleRecord);
                SampleRecord = null;
            }); // end DoModelChangeAffectingScopeCaches
            OnCollectionUpdate(SampleRecordCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<SampleRecord>.OnChildUpdate(SampleRecord child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(SampleRecordCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<SampleRecord>.GetChildCollectionMetadata(SampleRecord child)
        {
            return SampleRecordCollectionMetadata;
        }
        /// <summary>
        /// Wraps the single record as a sequence so that IParent callers get a collection type.
        /// </summary>
        ISSCollection<SampleRecord> IParent<SampleRecord>.GetChildCollection(SampleRecord child)
        {
            return Collections.ToSSSequence(SampleRecord);
        }
        /// <summary>
        /// Same pattern as adding an index: initialize the sequence if needed, append the child,
        /// then run the hook and raise ChildCreated.
        /// </summary>
        void IParent<AbstractMetadata>.AddChild(AbstractMetadata child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
            {
                Metadata = Collections.Initialize(Metadata, this, MetadataCollectionMetadata);
                Metadata.Add(child).AndCheckResult();
            }); // end DoModelChangeAffectingScopeCaches
            OnAfterChildAdded(child);
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildCreated);
        }

        /// <summary>
        /// The child's position is taken before removal, with AndCheckResult checking the lookup,
        /// so OnAfterChildRemoved receives the index the child actually had.
        /// </summary>
        void IParent<AbstractMetadata>.RemoveChild(AbstractMetadata child)
        {
            var indexInParent = Metadata.IndexOf(child).AndCheckResult();
            OwnerESpace.DoModelChangeAffectingScopeCaches(false, () =>
            {
                Metadata.RemoveAt(indexInParent);
            }); // end DoModelChangeAffectingScopeCaches
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildDeleted);
            OnAfterChildRemoved(child, indexInParent);
        }

        void IParent<AbstractMetadata>.OnChildUpdate(AbstractMetadata child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(MetadataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractMetadata>.GetChildCollectionMetadata(AbstractMetadata child)
        {
            return MetadataCollectionMetadata;
        }
        ISSCollection<AbstractMetadata> IParent<AbstractMetadata>.GetChildCollection(AbstractMetadata child)
        {
            return Metadata;
        }

        /// <summary>
        /// Maps a child kind to its collection using the same rules as AcceptsKindInCollection,
        /// without the IsAllowedIn check.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (ReferenceEquals(kind, EntityIndex.Kind.Instance)) return EntityIndicesCollectionMetadata;
            if (ReferenceEquals(kind, SampleRecord.Kind.Instance)) return SampleRecordCollectionMetadata;
            if (kind is AbstractMetadataKind) return MetadataCollectionMetadata;
            
            return base.GetChildCollectionMetadataForKind(kind);
        }


        /// <summary>
        /// Scope cache for this entity type. It adds no entries beyond the base's, and Owner only
        /// narrows the stored owner's type.
        /// </summary>
        protected class AbstractReferenceableEntityScopeCache : AbstractEntity.AbstractEntityScopeCache
        {
            private AbstractReferenceableEntity Owner
            {
                get { return (AbstractReferenceableEntity)owner; }
            }

            public AbstractReferenceableEntityScopeCache(AbstractReferenceableEntity owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }


        /// <summary>
        /// Scope entry for this entity type. Owner casts OwnerObject to this class, so it must only
        /// be built with an AbstractReferenceableEntity owner.
        /// </summary>
        protected class AbstractReferenceableEntityScopeEntry : AbstractEntity.AbstractEntityScopeEntry
        {
            private AbstractReferenceableEntity Owner
            {
                get { return (AbstractReferenceableEntity)OwnerObject; }
            }

            public AbstractReferenceableEntityScopeEntry(ScopeEntry parent, AbstractObject context, AbstractReferenceableEntity owner)
                : base(parent, context, owner)
            {
            }
        }
    }
}

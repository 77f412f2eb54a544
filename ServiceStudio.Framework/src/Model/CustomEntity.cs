/*
 * Presents a plugin-defined entity to the model API. Dozens of explicit interface members
 * (IEntity, IEntitySignature, IStaticEntity, ICustomEntity, ICustomObject) forward to the class's
 * own properties, converting between matching enum types and narrowing attribute and folder
 * arguments with TryCast. Three backing fields (name, implementation Guid, folder) change only
 * through private setters. Each setter takes the write lock, reports the change to Operations
 * before assigning, then calls OnPropertyUpdate. The implementation Guid is resolved through
 * PluginProvider into a CustomObjectDescriptor, which decides read-only state, deletability,
 * verification and which attribute descriptors are accepted. When a static record or an attribute
 * is created, missing attribute values are filled in so that records and attributes stay matched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using BridaNia.Model.Enumerations;
using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.Integration;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using C5;
using ServiceStudio.PluginAPI;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Verify;
using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;

namespace ServiceStudio.Model
{

    public partial class CustomEntity : AbstractReferenceableEntity,
        ICustomEntity
        , ICustomObject
    {
        /// <summary>
        /// Cache for the Properties getter: built on first read as an array and returned unchanged
        /// afterwards, since nothing in this class resets it.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Identifies the plugin implementation; GetCustomObjectDescriptor passes it to
        /// PluginProvider on every call rather than caching the descriptor.
        /// </summary>
        private Guid _customObjectImplKey;
        /// <summary>
        /// Backing field for Name; assigned only inside SetName(string, SetReason), after
        /// normalisation and optional clash resolution.
        /// </summary>
        private string _name;
        /// <summary>
        /// Backing field for Folder; SetFolder keeps the folder's referer registration in step with
        /// this field.
        /// </summary>
        private AbstractModelFolder _folder;

        /// <summary>
        /// Returns the entity action whose type is EntityActions.GetEntity, looked up through
        /// GetEntityAction.
        /// </summary>
        IEntityActionSignature IEntitySignature.GetAction
 
        {
            get
            {
                return GetEntityAction<EntityActions.GetEntity>();
            }
        }

        IFolderSignature IEntitySignature.Folder
        {
            get
            {
                return Folder;
            }
        }

        /// <summary>
        /// The setter narrows the incoming interface to AbstractModelFolder via TryCast, using
        /// "Folder" as the property name. It then goes through the public Folder setter, so
        /// SetFolder runs with SetReason.PropertyChanged, including folder validation and referer
        /// bookkeeping.
        /// </summary>
        BridaNia.Model.IFolder IEntity.Folder
        {
            set
            {
                Folder = API.V1.ModelExtensions.TryCast<AbstractModelFolder>(this, value, "Folder");
            }
            get
            {
                return (BridaNia.Model.IFolder)Folder;
            }
        }

        /// <summary>
        /// A new SequenceOfModelObjects wrapper is built on every read. The wrapper gets a lambda
        /// over Metadata rather than a copy, so it reads whatever the collection holds when used,
        /// and it casts each AbstractMetadata to IMetadata.
        /// </summary>
        ISequence<IMetadata> BridaNia.Model.Types.IType.Metadata
        {
            get { return new SequenceOfModelObjects<IMetadata, AbstractMetadata> (() => Metadata, (AbstractMetadata c) => (IMetadata)c); }
        }

        /// <summary>
        /// Delegates creation to ModelFactory with this entity as the owner, passing the name and
        /// managedBy through unchanged.
        /// </summary>
        T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy)
        {

            return ModelFactory.Create<T>(this,null, name, managedBy);
        }

        /// <summary>
        /// OfType filters rather than casts, so any attribute not implementing the interface is
        /// silently skipped. ICustomEntity.Attributes further down uses Cast instead, which throws
        /// on such an element.
        /// </summary>
        IEnumerable<BridaNia.Model.Types.IAttribute> BridaNia.Model.Types.IRecordType.Attributes
        {
            get { return Attributes.OfType<BridaNia.Model.Types.IAttribute>(); }
        }

        IEnumerable<BridaNia.Model.Types.IAttributeSignature> BridaNia.Model.Types.IRecordTypeSignature.Attributes
        {
            get { return Attributes.OfType<BridaNia.Model.Types.IAttributeSignature>(); }
        }

        string IEntity.CreatedBy
        {
            set { CreatedBy = value; }
            get { return CreatedBy; }
        }

        string IEntity.Description
        {
            set { Description = value; }
            get { return Description; }
        }

        bool IEntity.ExposeProcessEvents
        {
            set { ExposeProcessEvents = value; }
            get { return ExposeProcessEvents; }
        }

        bool IEntity.ExposeReadOnly
        {
            set { ExposeReadOnly = value; }
            get { return ExposeReadOnly; }
        }

        IEntityAttributeSignature IEntity.IdentifierAttribute
        {
            // The setter accepts any signature but TryCast must produce an AbstractEntityAttribute
            // before it is stored as Identifier; "IdentifierAttribute" is passed as the property
            // name.
            set { Identifier = API.V1.ModelExtensions.TryCast<AbstractEntityAttribute>(this, value, "IdentifierAttribute"); }
            get { return Identifier; }
        }

        IEntityAttributeSignature IEntity.IsActiveAttribute
        {
            set { IsActive = API.V1.ModelExtensions.TryCast<AbstractEntityAttribute>(this, value, "IsActiveAttribute"); }
            get { return IsActive; }
        }

        /// <summary>
        /// Converts between two BooleanWithInheritance enums by numeric cast, so the conversion
        /// depends on both enums giving the same underlying value to each member.
        /// </summary>
        global::BridaNia.Model.Enumerations.BooleanWithInheritance IEntity.IsMultiTenant
        {
            set { IsMultitenant = (BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance)value; }
            get { return (BridaNia.Model.Enumerations.BooleanWithInheritance)IsMultitenant; }
        }

        bool IEntity.IsRestrictedInQueries
        {
            set { IsRestrictedInQueries = value; }
            get { return IsRestrictedInQueries; }
        }

        /// <summary>
        /// IEntity.Label is the display text stored in PrettyName. The class's own Label property
        /// is the label attribute, exposed as IEntity.LabelAttribute below.
        /// </summary>
        string IEntity.Label
        {
            set { PrettyName = value; }
            get { return PrettyName; }
        }

        IEntityAttributeSignature IEntity.LabelAttribute
        {
            set { Label = API.V1.ModelExtensions.TryCast<AbstractEntityAttribute>(this, value, "LabelAttribute"); }
            get { return Label; }
        }

        string IEntity.LabelPlural
        {
            set { PrettyNamePlural = value; }
            get { return PrettyNamePlural; }
        }

        string IEntity.LastMergedBy
        {
            set { LastMergedBy = value; }
            get { return LastMergedBy; }
        }

        DateTime IEntity.LastMergedDate
        {
            set { LastMergedDate = value; }
            get { return LastMergedDate; }
        }

        string IEntity.LastModifiedBy
        {
            set { LastModifiedBy = value; }
            get { return LastModifiedBy; }
        }

        DateTime IEntity.LastModifiedDate
        {
            set { LastModifiedDate = value; }
            get { return LastModifiedDate; }
        }

        IEntityAttributeSignature IEntity.OrderByAttribute
        {
            set { OrderBy = API.V1.ModelExtensions.TryCast<AbstractEntityAttribute>(this, value, "OrderByAttribute"); }
            get { return OrderBy; }
        }

        bool IEntity.Public
        {
            set { Public = value; }
            get { return Public; }
        }

        bool IEntity.ShowTenantIdentifier
        {
            set { ShowTenantIdentifier = value; }
            get { return ShowTenantIdentifier; }
        }

        /// <summary>
        /// Computed on each read by GetTextResourcesIds.
        /// </summary>
        IEnumerable<string> IEntity.TextResourcesIds
        {
            get { return GetTextResourcesIds(); }
        }

        global::BridaNia.Model.Enumerations.UpdateEntityBehaviorType IEntity.UpdateBehavior
        {
            set { UpdateBehavior = (BridaNia.Model.Implementation.Enumerations.UpdateEntityBehaviorType)value; }
            get { return (BridaNia.Model.Enumerations.UpdateEntityBehaviorType)UpdateBehavior; }
        }

        bool IEntity.UseTranslations
        {
            set { UseTranslations = value; }
            get { return UseTranslations; }
        }

        /// <summary>
        /// Same live wrapper pattern as Metadata: it reads Attributes through a lambda and casts
        /// each CustomEntityAttribute to IEntityAttribute.
        /// </summary>
        ISequence<IEntityAttribute> IEntity.Attributes
        {
            get { return new SequenceOfModelObjects<IEntityAttribute, CustomEntityAttribute> (() => Attributes, (CustomEntityAttribute c) => (IEntityAttribute)c); }
        }

        IEnumerable<ITextResource> IEntity.TextResources
        {
            // When TextResources is null the result is an empty sequence rather than null, so
            // callers can enumerate it directly.
            get { return TextResources?.Resources ?? Enumerable.Empty<ITextResource>(); }
        }

        /// <summary>
        /// The base implementation always throws NotImplementedException, so
        /// IEntity.CreateAttribute works only on a derived class that overrides this method.
        /// </summary>
        protected virtual IEntityAttribute CreateAttribute(string name, IKey key)
        {
            throw new NotImplementedException("This method must be overriden");
        }

        IEntityAttribute IEntity.CreateAttribute(string name, IKey key)
        {
            return CreateAttribute(name, key);
        }

        /// <summary>
        /// Converts the API culture enum to a CultureInfo with ToCultureInfo before storing the
        /// translation.
        /// </summary>
        void IEntity.CreateOrUpdateTranslation(global::BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void IEntity.SetTranslationBehavior(string id, global::BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        /// <summary>
        /// The IEntitySignature members below are read-only mirrors of the IEntity members above
        /// and map to the same fields, so the two views always agree.
        /// </summary>
        string IEntitySignature.CreatedBy
        {
            get { return CreatedBy; }
        }

        string IEntitySignature.Description
        {
            get { return Description; }
        }

        bool IEntitySignature.ExposeProcessEvents
        {
            get { return ExposeProcessEvents; }
        }

        bool IEntitySignature.ExposeReadOnly
        {
            get { return ExposeReadOnly; }
        }

        IEntityAttributeSignature IEntitySignature.IdentifierAttribute
        {
            get { return Identifier; }
        }

        IEntityAttributeSignature IEntitySignature.IsActiveAttribute
        {
            get { return IsActive; }
        }

        global::BridaNia.Model.Enumerations.BooleanWithInheritance IEntitySignature.IsMultiTenant
        {
            get { return (BridaNia.Model.Enumerations.BooleanWithInheritance)IsMultitenant; }
        }

        bool IEntitySignature.IsRestrictedInQueries
        {
            get { return IsRestrictedInQueries; }
        }

        string IEntitySignature.Label
        {
            get { return PrettyName; }
        }

        IEntityAttributeSignature IEntitySignature.LabelAttribute
        {
            get { return Label; }
        }

        string IEntitySignature.LabelPlural
        {
            get { return PrettyNamePlural; }
        }

        string IEntitySignature.LastMergedBy
        {
            get { return LastMergedBy; }
        }

        DateTime IEntitySignature.LastMergedDate
        {
            get { return LastMergedDate; }
        }

        string IEntitySignature.LastModifiedBy
        {
            get { return LastModifiedBy; }
        }

        DateTime IEntitySignature.LastModifiedDate
        {
            get { return LastModifiedDate; }
        }

        /// <summary>
        /// Unlike the other signature members this one has a setter, and it goes through SetName,
        /// so the value is normalised and any name clash is resolved.
        /// </summary>
        string IEntitySignature.Name
        {
            get { return Name; }
            set { SetName(value); }
        }

        IEntityAttributeSignature IEntitySignature.OrderByAttribute
        {
            get { return OrderBy; }
        }

        bool IEntitySignature.ShowTenantIdentifier
        {
            get { return ShowTenantIdentifier; }
        }

        global::BridaNia.Model.Enumerations.UpdateEntityBehaviorType IEntitySignature.UpdateBehavior
        {
            get { return (BridaNia.Model.Enumerations.UpdateEntityBehaviorType)UpdateBehavior; }
        }

        bool IEntitySignature.UseTranslations
        {
            get { return UseTranslations; }
        }

        IEnumerable<IEntityAttributeSignature> IEntitySignature.Attributes
        {
            get { return Attributes.OfType<IEntityAttributeSignature>(); }
        }



        BridaNia.Model.Types.IIdentifierType IEntitySignature.IdentifierType
        {
            get { return IdentifierType; }
        }

        /// <summary>
        /// OfType keeps only the static records that implement IRecord.
        /// </summary>
        IEnumerable<IRecord> IStaticEntity.Records { get { return StaticRecords.OfType<IRecord>(); } }

        /// <summary>
        /// Builds a CustomStaticRecord from a converted key and the given name. This method does
        /// not call StaticRecords.Add, unlike ICustomEntity.CreateStaticRecord.
        /// </summary>
        IRecord IStaticEntity.CreateRecord(string name, IKey key)
        {
            return new CustomStaticRecord(this, AbstractObject.ToObjectKey(key), name);
        }

        IEnumerable<IRecordSignature> IStaticEntitySignature.Records
        {
            get { return StaticRecords.OfType<IRecordSignature>(); }
        }

        #region constructors

        /// <summary>
        /// Chains to the six-argument constructor with isStaticEntity true and isClientEntity
        /// false, then defaults translations off and query restriction on. A null descriptor fails
        /// at GetGuid with a NullReferenceException.
        /// </summary>
        protected CustomEntity(AbstractObject parent, ObjectKey key, [NotNull] string name, CustomObjectDescriptor customObjectDescriptor)
            : this((IParent<CustomEntity>)parent, key, name, customObjectDescriptor.GetGuid(), true, false)
        {
            UseTranslations = false;
            IsRestrictedInQueries = true;
        }

        #endregion constructors

        #region Attribute Overrides

        IEnumerable<ICustomEntityAttribute> ICustomEntity.Attributes { get { return Attributes.Cast<ICustomEntityAttribute>(); } }

        /// <summary>
        /// UseTranslations and the identifier attribute are always read-only on this entity,
        /// whatever the base class decides; every other property is left to the base.
        /// </summary>
        internal override bool PropertyIsReadOnly(PropertyDescriptors.PropertyDescriptor prop)
        {
            if (prop.IsOneOf(UseTranslationsPropertyDescriptor, IdentifierAttributePropertyDescriptor))
                return true;
            return base.PropertyIsReadOnly(prop);
        }

        /// <summary>
        /// Accepts only a non-null descriptor of type EntityAttribute whose parent is this entity's
        /// own descriptor; anything else throws ArgumentException. The shared Kind instance then
        /// creates the attribute inside this entity.
        /// </summary>
        ICustomEntityAttribute ICustomEntity.CreateEntityAttribute(string name, CustomObjectDescriptor entityDescriptor)
        {
            if (entityDescriptor == null || entityDescriptor.GetObjectType() != CustomObjectType.EntityAttribute
                                        || entityDescriptor.GetParent() != GetCustomObjectDescriptor())
            {
                throw new ArgumentException("Invalid entity attribute descriptor.");
            }

            return (ICustomEntityAttribute)((ICustomObjectKind) AbstractEntityAttributeKind<CustomEntityAttribute.Kind>.Instance).CreateInstanceInParent(this, name, entityDescriptor);
        }

        /// <summary>
        /// Same descriptor checks and creation as the overload above. The new attribute is then
        /// moved to the requested index with ChangeIndex, with false passed as the third argument.
        /// </summary>
        ICustomEntityAttribute ICustomEntity.CreateEntityAttribute(string name, int index, CustomObjectDescriptor entityDescriptor)
        {
            if (entityDescriptor == null || entityDescriptor.GetObjectType() != CustomObjectType.EntityAttribute
                                        || entityDescriptor.GetParent() != GetCustomObjectDescriptor())
            {
                throw new ArgumentException("Invalid entity attribute descriptor.");
            }

            var entityAttribute = 
                ((ICustomObjectKind) AbstractEntityAttributeKind<CustomEntityAttribute.Kind>.Instance).CreateInstanceInParent(this, name, entityDescriptor);
            Attributes.ChangeIndex(entityAttribute, index, false);

            return (ICustomEntityAttribute)entityAttribute;
        }

        #region Verification

        /// <summary>
        /// Runs the base verification first, then lets the plugin descriptor validate this entity.
        /// Messages from the descriptor reach addMessage through a ValidationMessageCreator bound
        /// to this entity.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            // When no implementation is registered for CustomObjectImplKey, descriptor validation
            // is skipped entirely. Note that the descriptor is looked up twice here, once for the
            // check and once for the call.
            if ((this as ICustomObject).GetCustomObjectDescriptor() != null)
            {
                ValidationMessageCreator validationMessageCreator = new ValidationMessageCreator(this, addMessage);
                (this as ICustomObject).GetCustomObjectDescriptor().Validate(this, validationMessageCreator);
            }
        }

        #endregion

        #region Explicit Interface Implementations

        string IModelObjectWithName.Name
        {
            set { SetName(value); }
            get { return Name; }
        }

        /// <summary>
        /// The name is always required for this entity.
        /// </summary>
        public bool NameIsOptional()
        {
            return false;
        }

        /// <summary>
        /// Keeps the grid of static records and attributes complete, but only when a child is
        /// created; other update reasons do nothing beyond the base. For example, with attributes A
        /// and B, adding record R2 gives R2 values for A and B. Adding attribute C then gives every
        /// existing record a value for C. Existing values are detected by attribute identity, so
        /// duplicates are not created.
        /// </summary>
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.InnerOnAfterCollectionUpdate(collection, reason);

            if (reason == UpdateReason.ChildCreated)
            {
                if (collection == StaticRecordsCollectionMetadata)
                {
                    foreach (CustomEntityAttribute attribute in Attributes)
                    {
                        StaticRecords.Apply(record =>
                        {
                            // The check scans the record's existing values, so the work grows with
                            // attributes × records × values per record.
                            if (!record.AttributeValues.Any(attrValue => (attribute == attrValue.Attribute)))
                                new CustomStaticRecordAttributeValue(record, attribute);
                        });
                    }
                }
                else if (collection == AttributesCollectionMetadata)
                {
                    foreach (CustomStaticRecord record in StaticRecords)
                    {
                        Attributes.Apply(attr =>
                        {
                            if (!record.AttributeValues.Any(attributeValue => attributeValue.Attribute == attr))
                                new CustomStaticRecordAttributeValue(record, attr);
                        });
                    }
                }
            }
        }

        // Abstract method implementations
        public override IEnumerable<AbstractEntityAttribute> EntityAttributes { get { return Attributes.Cast<AbstractEntityAttribute>(); } }

        /// <summary>
        /// A custom entity reports no indices and no sample record, and CreateSampleRecord further
        /// down does nothing.
        /// </summary>
        public override IEnumerable<AbstractEntityIndex> GetEntityIndices()
        {
            return Enumerable.Empty<AbstractEntityIndex>();
        }

        public override AbstractAttribute GetIdentifier()
        {
            return Identifier;
        }

        public void SetIdentifier(ICustomEntityAttribute identifier)
        {
            Identifier = (CustomEntityAttribute)identifier;
        }

        public override IEnumerable<AbstractStaticRecord> GetStaticRecords()
        {
            return StaticRecords;
        }

        public override AbstractSampleRecord GetSampleRecord()
        {
            return null;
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

        public override void CreateSampleRecord()
        {
        }

        /// <summary>
        /// This overload always throws NotImplementedException; attributes are created through the
        /// descriptor-checked CreateEntityAttribute methods instead.
        /// </summary>
        protected override AbstractEntityAttribute CreateAttribute(LocalKeyValue key, string name)
        {
            throw new NotImplementedException();
        }

        protected override CollectionMetadata GetAttributesCollectionMetadata()
        {
            return AttributesCollectionMetadata;
        }

        #endregion Explicit Interface Implementations

        /// <summary>
        /// Maps the base class's identifier descriptor onto this class's
        /// IdentifierPropertyDescriptor. This is the descriptor PropertyIsReadOnly treats as always
        /// read-only.
        /// </summary>
        public override PropertyDescriptors.PropertyDescriptor IdentifierAttributePropertyDescriptor
        {
            get { return IdentifierPropertyDescriptor; }
        }

        #endregion

        /// <summary>
        /// The ICustomObject hooks below do nothing: no reaction to custom property changes, no
        /// custom editor property, and no auto-open on drop.
        /// </summary>
        void ICustomObject.CustomPropertyChanged(ICustomProperty customProperty)
        {
        }

        PropertyDescriptors.PropertyDescriptor ICustomObject.PropertyForCustomEditor
        {
            get { return null; }
        }

        /// <summary>
        /// Returns null rather than an empty sequence, so callers must handle null.
        /// </summary>
        IEnumerable<Action> ICustomObject.OnBeforeExpressionTypeChange(ICustomProperty customProperty, AbstractType oldType,
            AbstractType newType)
        {
            return null;
        }

        bool ICustomObject.ShouldAutoOpenOnDrop
        {
            get { return false; }
        }

        IEnumerable<IStaticRecord> ICustomEntity.StaticRecords
        {
            get { return StaticRecords; }
        }

        /// <summary>
        /// Global keys are scoped to whatever the parent client uses, not to this entity.
        /// </summary>
        public override AbstractObject GetParentForGlobalKey()
        {
            return Parent.GetParentForGlobalKey();
        }

        /// <summary>
        /// Creates the record and adds it to StaticRecords in one step, then returns it.
        /// </summary>
        IStaticRecord ICustomEntity.CreateStaticRecord(string name)
        {
            CustomStaticRecord customStaticRecord = new CustomStaticRecord(this, name);
            StaticRecords.Add(customStaticRecord);

            return customStaticRecord;
        }

        public override PropertyMetadata GetNamePropertyMetadata()
        {
            return NamePropertyMetadata;
        }

        public override PropertyDescriptors.PropertyDescriptor GetNamePropertyDescriptor()
        {
            return NamePropertyDescriptor;
        }

        /// <summary>
        /// Casts ConcreteKind, so a derived class that overrides ConcreteKind must return an
        /// AbstractReferenceableEntityKind, or this getter throws InvalidCastException.
        /// </summary>
        public override AbstractReferenceableEntityKind AbstractReferenceableEntityKind
        {
            get { return (AbstractReferenceableEntityKind)ConcreteKind; }
        }

        protected virtual AbstractObjectKind ConcreteKind
        {
            get { return Model.AbstractReferenceableEntityKind<Kind>.Instance; }
        }

        /// <summary>
        /// Normalises the value first. Only a PropertyChanged reason runs NameClash against
        /// neighbouring names; other reasons keep the normalised value as given. If the final value
        /// equals the current name, nothing happens: no lock, no callback, no update event.
        /// </summary>
        private void SetName(string value, SetReason reason)
        {
            value = value.FixEmptyStringAndRemoveNewLines();

            if (reason == SetReason.PropertyChanged)
                value = NameClash(this, value);

            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // The before-change callback receives the old Name and the new value before
                    // the field changes; it is skipped when the owning eSpace sets
                    // SkipOnBeforeNameChange.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                        CallOnBeforeNameChange(Name, value, reason);
                    // Called before the assignment, so anything it reads through the getter still
                    // sees the old name.
                    Operations.CreateChangeField<CustomEntity, string>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    OnPropertyUpdate(NamePropertyMetadata);
                }
                finally
                {
                    // The finally releases the write lock even if the callback or the change
                    // recording throws.
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same lock, record, assign and notify sequence as SetName, with no normalisation or
        /// validation and an early exit when the Guid is unchanged.
        /// </summary>
        private void SetCustomObjectImplKey(System.Guid value, SetReason reason)
        {
            if (_customObjectImplKey != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<CustomEntity, System.Guid>(this, _customObjectImplKeyGetter, _customObjectImplKeySetter, CustomObjectImplKeyPropertyDescriptor.PropertyCSharpType);
                    _customObjectImplKey = value;
                    OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Compares by reference, so a different folder object counts as a change even if it is
        /// equal in value. Folder validation runs only for PropertyChanged and may replace the
        /// value through ref before anything is recorded or assigned.
        /// </summary>
        private void SetFolder(AbstractModelFolder value, SetReason reason)
        {
            if (!ReferenceEquals(_folder, value))
            {
                EnterWriteLock();
                try
                {
                    if (reason == SetReason.PropertyChanged)
                        ValidateFolderChange(ref value);

                    var oldValue = _folder;

                    Operations.CreateChangeField<CustomEntity, AbstractModelFolder>(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                    _folder = value;

                    // The new folder registers this entity as a referer before the old folder
                    // drops it, and a null folder on either side is skipped.
                    if (_folder != null)
                        _folder.AddReferer(this);
                    if (oldValue != null)
                        oldValue.RemoveReferer(this);
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <inheritdoc/>
        public sealed override string Name
        {
            // Read-only here; writes go through SetName, or through IEntitySignature.Name and
            // IModelObjectWithName.Name, which both call it.
            get
            {
                return _name;
            }
        }

        /// <summary>
        /// This setter automatically adds the 
        /// standard behavior of changing the 
        /// name of the element to fit the names
        /// of neighbours 
        /// </summary>
        public void SetName(string value)
        {
            // Uses PropertyChanged, so the name is normalised and clash-resolved against
            // neighbours.
            SetName(value, SetReason.PropertyChanged);
        }

        /// <summary>
        /// The setter is private, so outside code can read the implementation key but not replace
        /// it.
        /// </summary>
        public System.Guid CustomObjectImplKey
        {
            get { return _customObjectImplKey; }
            private set { SetCustomObjectImplKey(value, SetReason.PropertyChanged); }
        }
        public AbstractModelFolder Folder
        {
            get
            {
                return _folder;
            }
            set
            {
                SetFolder(value, SetReason.PropertyChanged);
            }
        }
        #region Capabilities

        /// <summary>
        /// Gets a value indicating whether this object is ReadOnly or not
        /// </summary>
        /// <value>True if it is ReadOnly</value>
        public override bool IsReadOnly
        {
            // Read-only when the implementation cannot be found, when the descriptor reports it
            // read-only, or when the base class does. For example, a missing plugin gives true no
            // matter what the base says.
            get
            {
                return GetCustomObjectDescriptor() == null || GetCustomObjectDescriptor().IsReadOnly(this) ||
                       base.IsReadOnly;
            }
        }

        #endregion

        #region Parent
 
        public override bool CanBeUserDeleted
        {
            get
            {
                // A missing descriptor makes the entity deletable even if the base forbids it;
                // when a descriptor exists, only the base decides.
                return GetCustomObjectDescriptor() == null || base.CanBeUserDeleted;
            }
        }

        /// <summary>
        /// Casts the generic parent to CustomClient, so it throws InvalidCastException if the
        /// entity is placed under any other parent type.
        /// </summary>
        public CustomClient Parent
        {
            get
            {
                return (CustomClient) GetParent();
            }
        }

        #endregion

        #region Visitor
 
        /// <summary>
        /// Passes the parent along with this entity, so the action receives both.
        /// </summary>
        public sealed override void Execute (ParentDependentAction action)
        {
            action.Execute<CustomEntity>(Parent, this);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        [System.Diagnostics.DebuggerNonUserCode()]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        #endregion

        /// <summary>
        /// Adds the name, implementation key and folder descriptors after the base list. ToArray
        /// freezes the result, so later changes in base.Properties are not picked up.
        /// </summary>
        public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                    properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[]{NamePropertyDescriptor, CustomObjectImplKeyPropertyDescriptor, FolderPropertyDescriptor}).ToArray();
                return properties;
            }
        }

        /// <summary>
        /// The three descriptors this class adds are matched by name first; any other name falls
        /// through to the base lookup.
        /// </summary>
        public override PropertyDescriptors.PropertyDescriptor GetPropertyByName (string name)
        {
            if (name == NamePropertyDescriptor.Name)
                return NamePropertyDescriptor;
            
            if (name == CustomObjectImplKeyPropertyDescriptor.Name)
                return CustomObjectImplKeyPropertyDescriptor;

            if (name == FolderPropertyDescriptor.Name)
                return FolderPropertyDescriptor;

            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }

        /// <summary>
        /// Protected constructor called by static and client entities.
        /// </summary>
        protected CustomEntity(AbstractObject parent, ObjectKey key, [NotNull] string name, CustomObjectDescriptor customObjectDescriptor, bool isStaticEntity, bool isClientEntity):this((IParent<CustomEntity>)parent, key, name, customObjectDescriptor.GetGuid(), isStaticEntity, isClientEntity)
        {}

        #region ICustomObject Properties
        /// <summary>
        /// Exposes the implementation key's metadata through the ICustomObject interface.
        /// </summary>
        PropertyMetadata ICustomObject.CustomObjectImplKeyPropertyMetadata
        {
            get { return CustomObjectImplKeyPropertyMetadata; }
        }

        /// <summary>
        /// Looks up the implementation on each call and returns null when none is registered for
        /// the key. IsReadOnly, CanBeUserDeleted, InnerVerify and CreateEntityAttribute all act on
        /// that null.
        /// </summary>
        public CustomObjectDescriptor GetCustomObjectDescriptor ()
        {
            return PluginAPI.PluginProvider.GetImplementation(CustomObjectImplKey);
        }

        /// <summary>
        /// Cast throws if any custom property does not implement ICustomProperty.
        /// </summary>
        public IEnumerable<ICustomProperty> GetCustomProperties()
        {
            return CustomProperties.Cast<ICustomProperty>();
        }
        #endregion

        #region CollectionMetadata implementations
        #endregion
    }

    
} //namespace ServiceStudio.Model

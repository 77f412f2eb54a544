/*
 * Models one attribute of an entity: its name, label, database data type, a by-name placeholder
 * for a lost type, auto-number mode, delete rule, and the original database name and type. Each of
 * the eight private Set methods follows the same steps: normalize the value, skip it if unchanged,
 * take the write lock, record a change field through Operations.CreateChangeField with a raw field
 * getter and setter, store the value and raise OnPropertyUpdate. RefreshState, OnTypeChanged and
 * RemoveInvalidProperties then bring auto-number, delete rule, length and decimals back into line
 * with the parent entity's kind and the new type. The type is held as a registered reference. When
 * it is replaced by nothing, its name is kept in PreviousTypeValue until Rebind or
 * InnerRefreshState can bind a type again. The same eight fields are read and written by the
 * binary serializer, the XML load and save methods, and merge.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using static ServiceStudio.Model.Flows;
using Newtonsoft.Json;
using static ServiceStudio.Model.Nodes;
using BridaNia.FrameworkExtensions;
using BridaNia.Model.Data;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Types;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CopyPaste;
using ServiceStudio.CrashAPI;
using ServiceStudio.Commands;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Hashes;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Presenter;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.WeakReferences;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;
using TypeKind = BridaNia.RuntimeCommon.TypeKind;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractEntityAttribute : AbstractAttribute, IAttributeSignature, IEntityAttributeSignature, IDataSourceAttribute, IReferedByName, IObjectWithTypeProperty, IObjectWithWritableName, IObjectWithPropertiesReferedByName, IReferer, IStructureField
    {
        /// <summary>
        /// Built in the static constructor. CustomizePropertiesOrder also uses it as the anchor
        /// that moves the name to the top of the property list.
        /// </summary>
        public static readonly NamePropertyDescriptor<AbstractEntityAttribute> NamePropertyDescriptor;
        /// <summary>
        /// When true, the attribute becomes read-only, is left out of the compatibility signature,
        /// skips name clashing and move checks, and gets a key icon.
        /// </summary>
        public abstract bool IsTenantIdAttribute { get; }
        private string _name;
        private string _label;
        /// <summary>
        /// Set through SetType, which also adds this attribute as a referer of the new type and
        /// removes it from the old one.
        /// </summary>
        private AbstractDatabaseType _type;
        /// <summary>
        /// Holds the name of a type that could not be bound. While it is set, SetPreviousTypeValue
        /// keeps it registered as a named reference with the owner.
        /// </summary>
        private PreviousValue _previousTypeValue;
        /// <summary>
        /// GetIsAutoNumber treats any non-zero underlying value as auto-number, so more than one
        /// enum value can count as on.
        /// </summary>
        private AutoNumber _isAutoNumber;
        private DeleteRule _deleteRule;
        /// <summary>
        /// Exposed through IEntityAttributeSignature.OriginalName, and shown in the editor as
        /// "Original Name".
        /// </summary>
        private string _databaseName;
        private string _originalType;
        /// <summary>
        /// Raw field accessors assigned in the static constructor. They touch only the backing
        /// field, never the Set logic, and each Set method passes its pair to
        /// Operations.CreateChangeField.
        /// </summary>
        private static readonly Func<AbstractEntityAttribute, string> _nameGetter;
        private static readonly Func<AbstractEntityAttribute, string> _labelGetter;
        private static readonly Func<AbstractEntityAttribute, AbstractDatabaseType> _typeGetter;
        private static readonly Func<AbstractEntityAttribute, PreviousValue> _previousTypeValueGetter;
        private static readonly Func<AbstractEntityAttribute, AutoNumber> _isAutoNumberGetter;
        private static readonly Func<AbstractEntityAttribute, DeleteRule> _deleteRuleGetter;
        private static readonly Func<AbstractEntityAttribute, string> _databaseNameGetter;
        private static readonly Func<AbstractEntityAttribute, string> _originalTypeGetter;
        /// <summary>
        /// Setter halves of the raw field accessors above. They assign the field directly, so no
        /// locks, events or referer bookkeeping run through them.
        /// </summary>
        private static readonly Action<AbstractEntityAttribute, string> _nameSetter;
        private static readonly Action<AbstractEntityAttribute, string> _labelSetter;
        private static readonly Action<AbstractEntityAttribute, AbstractDatabaseType> _typeSetter;
        private static readonly Action<AbstractEntityAttribute, PreviousValue> _previousTypeValueSetter;
        private static readonly Action<AbstractEntityAttribute, AutoNumber> _isAutoNumberSetter;
        private static readonly Action<AbstractEntityAttribute, DeleteRule> _deleteRuleSetter;
        private static readonly Action<AbstractEntityAttribute, string> _databaseNameSetter;
        private static readonly Action<AbstractEntityAttribute, string> _originalTypeSetter;
        /// <summary>
        /// Metadata keys for the eight properties. They are used by OnPropertyUpdate, by the wasSet
        /// checks in refresh and merge, and by both serializers when deciding what to write.
        /// </summary>
        public static readonly PropertyMetadata NamePropertyMetadata;
        public static readonly PropertyMetadata LabelPropertyMetadata;
        public static readonly PropertyMetadata TypePropertyMetadata;
        public static readonly PropertyMetadata PreviousTypeValuePropertyMetadata;
        public static readonly PropertyMetadata IsAutoNumberPropertyMetadata;
        public static readonly PropertyMetadata DeleteRulePropertyMetadata;
        public static readonly PropertyMetadata DatabaseNamePropertyMetadata;
        public static readonly PropertyMetadata OriginalTypePropertyMetadata;
        /// <summary>
        /// Editor descriptors built over the public accessors, so edits made through a descriptor
        /// still go through the Set methods and their side effects.
        /// </summary>
        public static readonly StringPropertyDescriptor<AbstractEntityAttribute> LabelPropertyDescriptor;
        public static readonly TypePropertyDescriptor<AbstractEntityAttribute, AbstractDatabaseType> TypePropertyDescriptor;
        public static readonly PreviousValuePropertyDescriptor<AbstractEntityAttribute> PreviousTypeValuePropertyDescriptor;
        public static readonly AutoNumberPropertyDescriptor<AbstractEntityAttribute> IsAutoNumberPropertyDescriptor;
        public static readonly EnumPropertyDescriptor<AbstractEntityAttribute, DeleteRule> DeleteRulePropertyDescriptor;
        public static readonly StringPropertyDescriptor<AbstractEntityAttribute> DatabaseNamePropertyDescriptor;
        public static readonly StringPropertyDescriptor<AbstractEntityAttribute> OriginalTypePropertyDescriptor;
        /// <summary>
        /// Per-instance cache filled on the first read of Properties. After that, base.Properties
        /// is not consulted again.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary>
        /// Shared by every instance and built once by SpecificPropertyCollection. The list also
        /// includes descriptors declared by the base class, such as Length and Decimals.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Created empty in PropertyCollection and copied in ahead of the specific descriptors.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Shared ordered list returned by PropertyCollection. It is built once under a lock on the
        /// type object.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;

        #region Protected Methods

        /// <summary>
        /// Creates a new named attribute. The name is set before the defaults, and one write lock
        /// is held across both steps.
        /// </summary>
        protected AbstractEntityAttribute(AbstractObject parent, String name)
            : base(parent)
        {
            // The lock is held for both steps, so the name and the default type are applied
            // together. The Set methods called inside take the same write lock again.
            EnterWriteLock();
            try
            {
                // Goes through SetName with PropertyChanged, so the name can be changed by
                // NameClash. InnerOnBeforeNameChange can also fill an empty label from the new
                // name.
                SetName(name);
                // Assigns the default text type when no type is set yet.
                InitializeDefaultValues();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Key-only constructor. It sets no name and applies no defaults, so the fields keep their
        /// language defaults until a loader fills them.
        /// </summary>
        protected AbstractEntityAttribute(ObjectKey key) : base(key) { }

        /// <summary>
        /// Same as the parent-and-name constructor, but with a caller-supplied key.
        /// </summary>
        protected internal AbstractEntityAttribute(AbstractObject parent, ObjectKey key, String name) : base(parent, key)
        {
            EnterWriteLock();
            try
            {
                SetName(name);
                InitializeDefaultValues();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        #endregion

        #region Public Properties

        ITypeSignature IAttributeSignature.DataType { get { return Type; } }

        string IAttributeSignature.Name { get { return Name; } }

        /// <summary>
        /// The direct cast throws an InvalidCastException when Type is a database type that is not
        /// an IBasicType. A null Type passes through as null.
        /// </summary>
        IBasicType IEntityAttributeSignature.DataType { get { return (IBasicType)Type; } }

        /// <summary>
        /// Converts between the two DeleteRule enums by underlying value, so the members of both
        /// enums must keep matching numbers.
        /// </summary>
        BridaNia.Model.Enumerations.DeleteRule IEntityAttributeSignature.DeleteRule { get { return (BridaNia.Model.Enumerations.DeleteRule)DeleteRule; } }

        /// <summary>
        /// Converts AutoNumber by underlying value in the same way, so both enums must number their
        /// members alike.
        /// </summary>
        BridaNia.Model.Enumerations.AutoNumber IEntityAttributeSignature.IsAutoNumber { get { return (BridaNia.Model.Enumerations.AutoNumber)IsAutoNumber; } }

        String IEntityAttributeSignature.Label { get { return Label; } }

        /// <summary>
        /// The signature's original name is the DatabaseName property.
        /// </summary>
        String IEntityAttributeSignature.OriginalName { get => DatabaseName; }

        String IEntityAttributeSignature.OriginalType { get => OriginalType; }

        public override PropertyMetadata GetNamePropertyMetadata()
        {
            return NamePropertyMetadata;
        }
        #endregion
        #region Protected Types

        /// <summary>
        /// Scope cache for entity attributes. AddEntries only calls the base, so it adds no entries
        /// of its own.
        /// </summary>
        protected class AbstractEntityAttributeScopeCache
        :
            AbstractAttribute.AbstractAttributeScopeCache
        {

            private AbstractEntityAttribute Owner { get { return ((AbstractEntityAttribute)owner); } }

            public AbstractEntityAttributeScopeCache(AbstractEntityAttribute owner)
            : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }

        }

        /// <summary>
        /// Scope entry for entity attributes. It adds nothing beyond typed access to its owner.
        /// </summary>
        protected class AbstractEntityAttributeScopeEntry
        :
            AbstractAttribute.AbstractAttributeScopeEntry
        {

            private AbstractEntityAttribute Owner { get { return ((AbstractEntityAttribute)OwnerObject); } }

            public AbstractEntityAttributeScopeEntry(ScopeEntry parent, AbstractObject context, AbstractEntityAttribute owner)
            : base(parent, context, owner)
            {
            }

        }

        #endregion
        #region Internal Methods

        /// <summary>
        /// Adds three kinds of verification message after the base checks: a bad identifier type, a
        /// foreign key to an entity that is restricted in queries, and an auto-number mode the
        /// parent entity does not support.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);
            // An identifier attribute whose type's UnderlyingType is any kind not listed in
            // ValidIdentifierTypes is reported, and the message names the parent entity. A null
            // type is skipped here because ValidateProperties reports it as mandatory.
            if (IsIdentifierAttribute && Type != null && !ValidIdentifierTypes.Contains(Type.UnderlyingType))
            {
                addMessage(new VerifyMessage(this, TypePropertyDescriptor, VerifyMessageId.InvalidPrimaryKey_BadType, new[] { GetParent().Name }));
            }

            if (Type != null)
            {
                // Only types whose parent is an AbstractEntity, such as an entity identifier type,
                // can trigger the restricted foreign key message.
                AbstractEntity associatedEntity = Type.GetParent() as AbstractEntity;
                if (associatedEntity != null && associatedEntity.IsRestrictedInQueries)
                {
                    addMessage(new VerifyMessage(this, TypePropertyDescriptor, VerifyMessageId.InvalidRestrictedForeignKey, new[] { associatedEntity.Name }));
                }
            }

            // Asks the parent entity whether the current IsAutoNumber value is allowed for it. The
            // message shows the attribute, the property's display name and the value's display
            // name.
            if (!GetParent().SupportsAutoNumberConfiguration(IsAutoNumber))
            {
                addMessage(new VerifyMessage(this, IsAutoNumberPropertyDescriptor, VerifyMessageId.InvalidAttribute_BadAutoNumber, new[] { DisplayName, IsAutoNumberPropertyDescriptor.GetDisplayName(this), BridaNia.Model.Implementation.Enumerations.DisplayNames.DisplayName(IsAutoNumber) }));
            }
        }

        #region Detect Views/Forms/Custom Widgets/Blocks references
        /// <remarks>Use this instead of Type to prevent being Zombie errors</remarks>
        internal bool IsReferenceToEntity()
        {
            // Only identifier types whose entity is a ReferenceEntity count, so a reference to a
            // local entity returns false here. A ReferenceEntityAttribute is excluded even when
            // its type qualifies.
            return GetAssociatedReference() != null && !(this is ReferenceEntityAttribute);
        }

        internal bool IsReferenceToExternalEntity(bool includeHiddenEntities)
        {
            // A type that is not an entity identifier, or whose entity is local, yields null and
            // so false.
            ReferenceEntity reference = GetAssociatedReference();
            if (reference == null)
            {
                return false;
            }

            // True when the referenced entity comes from a reference whose kind is Extension, or,
            // when includeHiddenEntities is set, when the reference entity is hidden.
            return (reference != null && reference.Parent.ReferenceKind == ReferenceKind.Extension)
                  || (includeHiddenEntities && reference.Hidden);
        }

        internal bool IsReferenceToRuntimeDefinitionsEntity()
        {
            // Like IsReferenceToExternalEntity, this first resolves the ReferenceEntity behind the
            // type and gives up when there is none.
            ReferenceEntity reference = GetAssociatedReference();
            if (reference == null)
            {
                return false;
            }

            // True only for attributes that are not ReferenceEntityAttribute and whose referenced
            // entity's reference key equals Constants.ServiceCenterESpaceKey.
            return (!(this is ReferenceEntityAttribute))
                    && (reference.Parent.ReferenceKey).Equals(Constants.ServiceCenterESpaceKey);
        }

        private ReferenceEntity GetAssociatedReference()
        {
            // Yields null when the type is not an EntityIdentifierType or when its entity is not a
            // ReferenceEntity.
            AbstractEntity parent = (Type as EntityIdentifierType)?.Parent;
            return (parent as ReferenceEntity);
        }

        #endregion

        #endregion
        #region Public Methods

        #region Internal Properties

        /// <summary>
        /// Maps the base class's generic attribute type onto the database type.
        /// </summary>
        public override AbstractType AttributeType
        {
            get
            {
                return Type;
            }
            set
            {
                // The direct cast throws an InvalidCastException when a type that is not a
                // database type is assigned. Null is allowed and clears the type through SetType.
                Type = (AbstractDatabaseType)value;
            }
        }

        protected override PropertyMetadata AttributeTypePropertyMetadata
        {
            get
            {
                return TypePropertyMetadata;
            }
        }

        protected override ITypePropertyDescriptor AttributeTypePropertyDescriptor
        {
            get
            {
                return TypePropertyDescriptor;
            }
        }

        /// <summary>
        /// Lets the base class read the previous-type placeholder without knowing this class's
        /// property name.
        /// </summary>
        public override PreviousValue AttributePreviousType
        {
            get
            {
                return PreviousTypeValue;
            }
        }

        /// <summary>
        /// The type used when resolving scope. An identifier attribute scopes as its entity's
        /// IdentifierType rather than as its stored type.
        /// </summary>
        public override AbstractType TypeForScope
        {
            get
            {
                if (IsIdentifierAttribute)
                {
                    return GetParent().IdentifierType;
                }
                return base.TypeForScope;
            }
        }

        #endregion


        /// <summary>
        /// The direct cast throws an InvalidCastException if the parent is not an AbstractEntity.
        /// Almost every rule in this class reads the entity through this method.
        /// </summary>
        public AbstractEntity GetParent()
        {
            return (AbstractEntity)base.GetParent();
        }

        public bool IsIdentifierAttribute
        {
            get
            {
                // Compares by reference with the entity's current identifier, and recomputes on
                // every read. Changing the entity's identifier therefore changes this value at
                // once.
                return this == GetParent().GetIdentifier();
            }
        }

        /// <summary>
        /// Picks one of four icons. For example, a tenant or identifier attribute typed as an
        /// entity identifier gets EntityRefKeyAttributeIcon, and a plain non-reference attribute
        /// falls back to the base icon.
        /// </summary>
        public override Icon Icon
        {
            get
            {
                bool isEntityRef = (Type is EntityIdentifierType);
                if (IsTenantIdAttribute || IsIdentifierAttribute)
                {
                    return isEntityRef ? EntityRefKeyAttributeIcon : EntityKeyAttributeIcon;
                }
                else //Must be checked after IsIdentifierAttribute, though it never happens
                {
                    return isEntityRef ? EntityRefAttributeIcon : base.Icon;
                }
            }
        }

        /// <remarks>
        /// Make sure if we update this function adding new properties which need properties refresh, 
        /// it is needed adding the same actions to the function <code>Entity.OnAttributeChanged()</code>.
        /// </remarks>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // Runs after properties change. The base refresh runs first, then reactions to
            // auto-number, type and delete rule changes, and finally every diagram entity that
            // refers to the parent entity is redrawn on any refresh.
            base.RefreshState(reason, wasSet, additionalDataGetter);

            if (wasSet(IsAutoNumberPropertyMetadata))
            {
                // Turning auto-number on forces the attribute to be mandatory. It also clears the
                // value of every static record attribute value that refers to it, since those
                // values are then generated.
                if (GetIsAutoNumber())
                {
                    IsMandatory = true;
                    this.ReferersOfType<AbstractStaticRecordAttributeValue>().Apply(attributeValue => attributeValue.SetValue(null));
                }

                // Static record values are revalidated whether auto-number was switched on or off.
                this.ReferersOfType<AbstractStaticRecordAttributeValue>().Apply(attributeValue => attributeValue.InvalidateSelfVerifyCache());
                // Only expressions inside Input widgets are revalidated here, because their
                // verification depends on this attribute's auto-number setting.
                this.ReferersOfType<ParsedExpression>().Where(expr => expr.GetParent() is global::ServiceStudio.Model.WebWidgets.Input).Apply(expr => expr.InvalidateSelfVerifyCache());
                // Record literal expressions that refer to the parent entity recompute their type.
                // The list is copied first with ToList, and any exception is handled silently
                // under the given label, so the refresh goes on.
                ExecutionExtensions.ExecuteWithSilentErrorHandling(Safe.Action(() => GetParent().ReferersOfType<RecordLiteralExpression>().ToList().Apply(x => x.UpdateExpressionType(true))), "AbstractEntityAttribute - RefreshState - UpdateExpressionType", default(ExceptionType), null, null);
            }

            if (wasSet(TypePropertyMetadata))
            {
                // A type change goes through OnTypeChanged, which may reset length, decimals and
                // the delete rule.
                OnTypeChanged(reason);
            }

            if (wasSet(DeleteRulePropertyMetadata))
            {
                // Relationships drawn from this attribute show the delete rule, so they are
                // redrawn.
                this.ReferersOfType<global::ServiceStudio.Model.Links.Relationship>().Apply(rel => rel.ForceViewRefresh());
            }

            GetParent().ReferersOfType<global::ServiceStudio.Model.Nodes.DiagramEntity>().Apply(de => de.ForceViewRefresh());
        }
        #endregion

        /// <summary>
        /// Resets auto-number and delete rule values that the parent entity's kind or the
        /// attribute's type cannot hold. The base cleanup runs first.
        /// </summary>
        internal override void RemoveInvalidProperties()
        {
            base.RemoveInvalidProperties();
            AbstractEntity entity = GetParent();
            // Taken before any auto-number change. Unknown when there is no type, which later
            // makes the delete rule fall back to Protect on entities that support delete rules.
            TypeKind kind = Type == null ? TypeKind.Unknown : Type.UnderlyingType;

            // To avoid missing code on next "if", only one return inside "if" (by using else)
            if (Type != null)
            {
                // Client entity rules: only the identifier may be auto-number, and it follows the
                // entity it refers to.
                if (entity.IsClientEntity)
                {
                    if (IsIdentifierAttribute)
                    {
                        // For example, on a client entity, an identifier typed as the identifier
                        // of an entity whose own identifier is auto-number, and which is not a
                        // client entity, becomes OfRelationship. If the related entity is a client
                        // entity, or its identifier is not auto-number, the attribute becomes No.
                        AbstractEntity relatedEntity = Type.GetParent() as AbstractEntity;
                        if (relatedEntity != null && relatedEntity.GetIdentifier() != null)
                        {
                            if (!((AbstractEntityAttribute)relatedEntity.GetIdentifier()).GetIsAutoNumber() || relatedEntity.IsClientEntity)
                            {
                                IsAutoNumber = AutoNumber.No;
                            }
                            else
                            {
                                IsAutoNumber = AutoNumber.OfRelationship;
                            }
                        }
                        else if (!Type.IsIntegerOrLong())
                        {
                            TrySetIsAutoNumber(false);
                        }
                    }
                    else
                    {
                        // Client entity Non-identifier can NEVER be autonumber
                        TrySetIsAutoNumber(false);
                    }
                }
                else
                {
                    // Non-client entities switch off auto-number for types other than Integer and
                    // Long Integer, unless the entity comes from an extension. Static entities
                    // also switch it off on every attribute except the identifier.
                    if ((!Type.IsIntegerOrLong() && !entity.IsFromExtension) //Only Integer and Long types supported as autonumbers (or external entities)
                    || (entity.IsStaticEntity && !IsIdentifierAttribute)) //Autonumber not allowed on static entity non-primary keys
                    {
                        TrySetIsAutoNumber(false);
                    }
                }
            }

            //In case of non Client Entities, only Autonumber and AutonumberOfRelationship are suported
            if (IsAutoNumber == AutoNumber.OfRelationship && !entity.IsClientEntity)
            {
                IsAutoNumber = AutoNumber.Yes;
            }

            // Synthetic entities are left out, so their delete rule is never reset here.
            if (!(entity is SyntheticEntity))
            {
                // Entities without delete rule support always end with Ignore.
                if (!entity.SupportsDeleteRule)
                {
                    DeleteRule = DeleteRule.Ignore;
                }
                else
                {
                    // A delete rule only means something on reference types; for every other kind
                    // it is reset to the enum's default, Protect.
                    if (kind != TypeKind.EntityReference
                        && kind != TypeKind.StructureReference
                        && kind != TypeKind.LegacyListReference)
                    {
                        DeleteRule = DeleteRule.Protect;
                    }
                }
            }
        }

        /// <summary>
        /// Adjusts an attribute that has just been imported. The auto-number setting and the length
        /// and decimals are reset when the parent entity or the kind conversion requires it.
        /// </summary>
        internal override void FixOnImport(Importer importer, IImportTarget target)
        {
            base.FixOnImport(importer, target);
            if (GetParent().IsRestrictedInQueries)
            {
                // The argument is always false inside this branch, so auto-number is switched off.
                TrySetIsAutoNumber(!GetParent().IsRestrictedInQueries);
            }

            // Check on subclass type, since different subclasses of Attribute allow different values
            // Reset Length/Decimals if AttributeKind changed.
            // Only works for non-Kind-aware importer. Kind-aware importers can take care of this without extra information.
            IKindConversion conversion = importer.GetConversionUsed(this);
            // Only when the importer converted from a kind that is not an entity attribute kind.
            // Length and decimals are then filled only where they are still unset.
            if (conversion != null && !(conversion.SourceKind is AbstractEntityAttributeKind))
            {
                SetDecimalsAndLength(false);
            }
        }

        /// <summary>
        /// Sets Lenght and/or Decimals according to the new type:
        /// - Applies to client compatible only
        /// - If a type doesn't support Length/Decimals, the values are reset
        /// - If it does support them and the values are unset, then it sets the new default values
        /// </summary>
        /// <param name="resetExistingValues">If false, works as described above. If true, replaces existing values by new ones (even if respective property wasn't valid before the type change)</param>
        private void SetDecimalsAndLength(bool resetExistingValues)
        {
            // No type means there are no rules to apply, so length and decimals are left as they
            // are.
            if (AttributeType == null)
            {
                return;
            }

            TypeKind typeKind = AttributeType.UnderlyingType;
            // Only Text and Decimal are handled. Every other kind leaves Length and Decimals
            // untouched.
            if (typeKind == TypeKind.Text)
            {
                // Text type Length must be set if type requires it
                if (resetExistingValues || Length == null)
                {
                    // For example, changing a Text attribute's type with reset set to true always
                    // writes "50". During import (reset false) the length is written only when it
                    // is null.
                    const string length = "50";
                    SetLength(length);
                }
            }
            else if (typeKind == TypeKind.Decimal)
            {
                // Decimal types Length/Decimals must be set if type requires them
                if (resetExistingValues || Length == null)
                {
                    // For a client entity this is 15 and the decimals are 5, through the overrides
                    // below. Other entities get the base class defaults.
                    SetLength(DefaultDecimalLength);
                }

                if (resetExistingValues || Decimals == null)
                {
                    SetDecimals(DefaultDecimalDecimals);
                }
            }
        }

        /// <summary>
        /// Reacts to a change of Type: resets length and decimals, recomputes the delete rule, and
        /// notifies the entity, the diagram and the identifier type.
        /// </summary>
        protected override void OnTypeChanged(RefreshReason reason)
        {
            base.OnTypeChanged(reason);

            // Only a user edit on an editable attribute overwrites existing length and decimals.
            // Other refresh reasons leave them alone here.
            if (!IsReadOnly && reason == RefreshReason.ChangedProperty)
            {
                SetDecimalsAndLength(true);
            }

            // An entity without delete-rule support always gets Ignore. Otherwise a change to
            // an external or hidden reference, or to a runtime definitions reference the server
            // cannot handle, forces Ignore.
            if (!GetParent().SupportsDeleteRule)
            {
                DeleteRule = DeleteRule.Ignore;
            }
            else
            {
                // Referencing other than Entities (e.g. the Runtime Definitions) uses only 'Do Nothing'
                if (reason == RefreshReason.ChangedProperty && IsReferenceToExternalEntity(true))
                    DeleteRule = DeleteRule.Ignore;
                else if (IsReferenceToRuntimeDefinitionsEntity() && !ModelFeatures.ModelFeatures.CanBeUsedInServer(ModelFeatures.ModelFeatures.DeleteRuleOnSystemReferences, OwnerESpace))
                    DeleteRule = DeleteRule.Ignore;
            }

            // Runs after the delete rule is settled, so the entity's events are rebuilt from the
            // final values.
            GetParent().SynchronizeEvents();
            EntityDiagram.OnEntityAttributeTypeChanged(this);

            // Changing the identifier's type changes the entity's identifier type, which must be
            // told.
            if (IsIdentifierAttribute)
            {
                GetParent().IdentifierType.OnIdentifierChanged();
            }
        }

        #region Descriptors Properties

        /// <summary>
        /// True only when the key equals the local identifier key derived from the parent entity's
        /// key.
        /// </summary>
        public bool IsHiddenIdentifier
        {
            get
            {
                return Key == FrameworkConstants.IdLocalKey.ToObjectKey(GetParent().Key);
            }
        }

        /// <summary>
        /// Whether the attribute may be picked for an aggregate's preview: neither a tenant
        /// identifier nor the identifier that Service Studio makes up for a reference entity.
        /// </summary>
        public bool CanBeUsed => !IsTenantIdAttribute && !IsHiddenIdentifier;

        /// <summary>
        /// Checks if this attribute can appear in an "Order By" clause of a query...
        /// </summary>
        public bool SupportsOrderBy
        {
            get
            {
                // Text attributes qualify unless their length is an integer literal above 2000.
                // For example, "2000" passes and "2001" fails. A length that does not read as an
                // integer literal gives null and also passes.
                if (Type.IsText())
                {
                    // WARNING: Instead of "Type.IsVariableLengthType", we must use a custom props (BridaNia.Model.CanBeUsedInOrderBy)
                    // to filter out specific values (eg, "Html"), but we have to wait for the RTC to properly handle that custom prop!

                    int? length = Length.AsIntegerLiteral();
                    return length == null || length <= 2000;
                }
                // Every non-text type is allowed.
                return true;
            }
        }

        public override string GetLabel()
        {
            return Label;
        }
        #endregion

        /// <summary>
        /// Runs before the name field changes, so FixListSortColumn still sees both names.
        /// </summary>
        protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason)
        {
            base.OnBeforeNameChange(oldName, newName, reason);
            FixListSortColumn(oldName, newName);
        }

        /// <summary>
        /// Renames this attribute inside dynamic list sort expressions, keeping the entity name and
        /// swapping oldName for newName.
        /// </summary>
        private void FixListSortColumn(string oldName, string newName)
        {
            // A null old name is what an import that does not replace existing objects produces.
            if (oldName == null)
            {
                return; //Ignore when importing without replacing
            }

            // When the owner does not track changes, as while loading, nothing is rewritten.
            if (!OwnerESpace.TrackChanges)
            {
                return;//Ignore in read only mode (when loading at step 2)
            }

            String entityName = GetParent().Name;
            IBaseAggregatorPresenter aggregator = Runtime.Instance.GetAggregator(OwnerESpace);
            // Without a provider the sort columns are not rewritten at all.
            ILegacyIntelliWarp intellow = this.GetIntelliWarpProvider();

            if (intellow != null)
            {
                // Every object the provider changes is highlighted and recorded as a change
                // operation for undo.
                intellow.FixListSortColumn(OwnerESpace, DynamicSortReplacementHelpers.GetReplacementsInDynamicSortFunc(entityName, entityName, new Dictionary<string, string>() { { oldName, newName } }), out _).Apply(obj =>
                {
                    aggregator.StartStarsAnimation(obj);
                    UndoManager.RegisterIntelliwarpOperation(aggregator, Pair.Create(LegacyIntelliWarpOperationType.Change, obj.AbstractObjectKind));
                });
            }
        }

        string IModelObjectWithName.Name { get => Name; set => SetName(value); }

        AbstractType IDataSourceAttribute.Type { get => Type; }

        global::ServiceStudio.PluginAPI.Model.IType IModelObjectWithType.Type { get => Type; }

        /// <summary>
        /// Converts to and from the string Length property. For example, setting 10 stores "10",
        /// and setting null clears it. Reading gives null when the text is not an integer literal.
        /// </summary>
        int? IStructureField.Length { get => Length.AsIntegerLiteral(); set => SetLength(value.HasValue ? value.Value.ToString() : null); }

        int? IStructureField.Decimals { get => Decimals.AsIntegerLiteral(); set => SetDecimals(value.HasValue ? value.Value.ToString() : null); }

        IStructureType IStructureField.ParentStructure { get => GetParent(); }

        /// <summary>
        /// Starts from the base order, then moves Name to the front and puts Description directly
        /// after it.
        /// </summary>
        protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
        {
            base.CustomizePropertiesOrder(properties);
            // Reorder this to be first
            properties.MoveToBeginning(NamePropertyDescriptor);
            properties.MoveAfter(DescriptionPropertyDescriptor, NamePropertyDescriptor);
        }

        bool IStructureField.IsAutoNumber => GetIsAutoNumber();

        /// <summary>
        /// For example, both Yes and OfRelationship return true, since only the underlying value 0
        /// is tested.
        /// </summary>
        public bool GetIsAutoNumber()
        {
            return (uint)IsAutoNumber != 0;
        }

        /// <summary>
        /// On a static entity whose server lacks the StaticEntityAutoNumber feature, the value is
        /// always forced to No, whatever is asked.
        /// </summary>
        public void TrySetIsAutoNumber(bool value)
        {
            if (!GetParent().IsStaticEntity || ModelFeatures.ModelFeatures.CanBeUsedInServer(ModelFeatures.ModelFeatures.StaticEntityAutoNumber, OwnerESpace))
            {
                if (!value)
                {
                    IsAutoNumber = AutoNumber.No;
                    return;
                }
                // Turning auto-number on means OfRelationship on client entities and Yes on every
                // other entity.
                IsAutoNumber = GetParent().IsClientEntity ? AutoNumber.OfRelationship : AutoNumber.Yes;
            }
            else
            {
                IsAutoNumber = AutoNumber.No;
            }
        }

        /// <summary>
        /// Decides which properties the editor shows for this attribute, depending on the type and
        /// the parent entity's kind.
        /// </summary>
        internal override bool PropertyIsVisibleInProperties(PropertyDescriptor prop)
        {
            if (prop == IsAutoNumberPropertyDescriptor)
            {
                AbstractEntity parent = GetParent();
                // Hides auto-number on a static entity's identifier that is not auto-number while
                // the server cannot support it. The user therefore cannot turn it on.
                if (parent.IsStaticEntity && IsAutoNumber == AutoNumber.No && this == parent.GetIdentifier() && !ModelFeatures.ModelFeatures.CanBeUsedInServer(ModelFeatures.ModelFeatures.StaticEntityAutoNumber, OwnerESpace))
                {
                    return false;
                }
                // On client entities only the identifier can be auto-number, and only when it is
                // an Integer, a Long Integer or an entity reference.
                if (parent.IsClientEntity)
                {
                    return (this == parent.GetIdentifier() && (Type.IsIntegerOrLong() || Type.IsEntityReference()));
                }
                else
                {
                    // Elsewhere, auto-number is shown for Integer and Long Integer types, or, on
                    // extension entities, for any type that is not an entity reference.
                    return Type.IsIntegerOrLong() || (GetParent().IsFromExtension && !Type.IsEntityReference());
                }
            }

            if (prop == DeleteRulePropertyDescriptor)
            {
                // The delete rule only has meaning for entity references.
                return Type.IsEntityReference();
            }

            if (prop == DefaultValuePropertyDescriptor)
            {
                // There is no default value for entity references or for the owner's binary data
                // type.
                return !Type.IsEntityReference() &&
                        !Type.IsOneOf(BasicTypes.GetBinaryDataType(OwnerESpace));
            }

            if (prop == OriginalTypePropertyDescriptor || prop == DatabaseNamePropertyDescriptor)
            {
                //If isn't external entity attribute, then it isn't visible
                if (!(this.GetParent() is ReferenceEntity && (this.GetParent() as ReferenceEntity).Parent.ReferenceKind == ReferenceKind.Extension))
                    return false;
            }

            return base.PropertyIsVisibleInProperties(prop);
        }

        bool IStructureField.IsAppropriateToBeDisplayed(global::ServiceStudio.PluginAPI.Model.UI.IContentNode owner)
        {
            return this.IsAppropriateToBeDisplayed(owner);
        }

        bool IStructureField.IsPictureField(global::ServiceStudio.PluginAPI.Model.UI.IContentNode owner)
        {
            return this.IsPictureField(owner);
        }

        /// <summary>
        /// Client entities default to 5 decimals. SetDecimalsAndLength uses this value.
        /// </summary>
        internal override int DefaultDecimalDecimals => GetParent().IsClientEntity ? 5 : base.DefaultDecimalDecimals;

        /// <summary>
        /// Client entities default to a decimal length of 15.
        /// </summary>
        internal override int DefaultDecimalLength => GetParent().IsClientEntity ? 15 : base.DefaultDecimalLength;

        /// <summary>
        /// Reports which model features this attribute needs, so a server without them can be
        /// detected.
        /// </summary>
        internal override void AddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            base.AddModelFeaturesUsages(addUsage);
            // An auto-number identifier on a static entity needs StaticEntityAutoNumber.
            if (GetParent().IsStaticEntity && IsAutoNumber == AutoNumber.Yes && this == GetParent().GetIdentifier())
            {
                addUsage(ModelFeatures.ModelFeatures.StaticEntityAutoNumber, IsAutoNumberPropertyDescriptor);
            }
            // A delete rule other than Ignore on a reference to the runtime definitions entity
            // needs DeleteRuleOnSystemReferences.
            if (IsReferenceToEntity() && DeleteRule != DeleteRule.Ignore && IsReferenceToRuntimeDefinitionsEntity())
            {
                addUsage(ModelFeatures.ModelFeatures.DeleteRuleOnSystemReferences, DeleteRulePropertyDescriptor);
            }
        }

        #region Change A Field

        public abstract AbstractEntityAttributeKind AbstractEntityAttributeKind { get; }

        /// <summary>
        /// Sealed so that the attribute kind can only come from the entity attribute kind
        /// subclasses supply.
        /// </summary>
        public override sealed AbstractAttributeKind AbstractAttributeKind { get { return AbstractEntityAttributeKind; } }

        #endregion



        #region Set Operations


        /// <summary>
        /// Name writer used by user edits and merge. Trimming of new lines and emptiness fixes
        /// apply to both, but only user edits are changed to avoid a clash.
        /// </summary>
        private void SetName(String value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // Merge keeps the incoming name as it is, even if it clashes.
            value = (reason == SetReason.PropertyChanged) ? NameClash(this, value) : value;
            // The comparison happens after normalization, so a value that only differs by a new
            // line does not trigger hooks or change records.
            if (_name != value)
            {
                EnterWriteLock();
                try
                {
                    // The before-change hooks run while Name still holds the old value. They can
                    // update the label, rewrite sort columns and infer a new type.
                    if (!OwnerESpace.SkipOnBeforeNameChange)
                        CallOnBeforeNameChange(Name, value, reason);
                    // The change is recorded before the field is assigned, using the raw name
                    // accessors.
                    Operations.CreateChangeField<AbstractEntityAttribute, String>(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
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
        /// Same pattern as SetName, without the clash resolution or the name-change hooks.
        /// </summary>
        private void SetLabel(String value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_label != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<AbstractEntityAttribute, String>(this, _labelGetter, _labelSetter, LabelPropertyDescriptor.PropertyCSharpType);
                    _label = value;
                    OnPropertyUpdate(LabelPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Replaces the type and keeps referer registrations, the previous-type placeholder and the
        /// type-change actions in step.
        /// </summary>
        private void SetType(AbstractDatabaseType value, SetReason reason)
        {
            if (_type != value)
            {
                EnterWriteLock();
                try
                {
                    // Computed while the field still holds the old type. The returned actions run
                    // only after the new type is stored and announced.
                    IEnumerable<Action> actions = AbstractType.HandleTypeChange(this, _type, value);
                    AbstractDatabaseType oldValue = _type;
                    Operations.CreateChangeField<AbstractEntityAttribute, AbstractDatabaseType>(this, _typeGetter, _typeSetter, TypePropertyDescriptor.PropertyCSharpType);
                    _type = value;
                    // Registers with the new type before leaving the old one.
                    if (_type != null) _type.AddReferer(this);
                    if (oldValue != null) oldValue.RemoveReferer(this);
                    // Setting null because of ReferenceReplaced on a live attribute stores the old
                    // type's name as a placeholder. A user or merge setting null leaves
                    // PreviousTypeValue as it was.
                    if (value == null)
                    {
                        if (reason == SetReason.ReferenceReplaced && !IsZombie)
                            PreviousTypeValue = new PreviousValue(this, (IReferedByName)oldValue);
                    }
                    else
                    {
                        // Any real type clears the placeholder.
                        PreviousTypeValue = null;
                    }
                    OnPropertyUpdate(TypePropertyMetadata);
                    // Type change actions run last, after OnPropertyUpdate, while the write lock
                    // is still held.
                    if (actions != null)
                        actions.Apply(a => a());
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Keeps the owner's named reference registry matching the placeholder. The old value is
        /// unregistered before the swap, and the new one is registered after it.
        /// </summary>
        private void SetPreviousTypeValue(PreviousValue value, SetReason reason)
        {
            if (_previousTypeValue != value)
            {
                EnterWriteLock();
                try
                {
                    if (_previousTypeValue != null)
                    {
                        OwnerESpace.UnregisterNamedReference(this, _previousTypeValue);
                    }
                    Operations.CreateChangeField<AbstractEntityAttribute, PreviousValue>(this, _previousTypeValueGetter, _previousTypeValueSetter, PreviousTypeValuePropertyDescriptor.PropertyCSharpType);
                    _previousTypeValue = value;
                    if (_previousTypeValue != null)
                    {
                        OwnerESpace.RegisterNamedReference(this, _previousTypeValue);
                    }
                    OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same write pattern with no normalization. Rules about which values are allowed live in
        /// TrySetIsAutoNumber and RemoveInvalidProperties, not here.
        /// </summary>
        private void SetIsAutoNumber(AutoNumber value, SetReason reason)
        {
            if (_isAutoNumber != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<AbstractEntityAttribute, AutoNumber>(this, _isAutoNumberGetter, _isAutoNumberSetter, IsAutoNumberPropertyDescriptor.PropertyCSharpType);
                    _isAutoNumber = value;
                    OnPropertyUpdate(IsAutoNumberPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same write pattern for the delete rule. Forced values come from OnTypeChanged and
        /// RemoveInvalidProperties.
        /// </summary>
        private void SetDeleteRule(DeleteRule value, SetReason reason)
        {
            if (_deleteRule != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<AbstractEntityAttribute, DeleteRule>(this, _deleteRuleGetter, _deleteRuleSetter, DeleteRulePropertyDescriptor.PropertyCSharpType);
                    _deleteRule = value;
                    OnPropertyUpdate(DeleteRulePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same write pattern, with the string normalized before the comparison.
        /// </summary>
        private void SetDatabaseName(String value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_databaseName != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<AbstractEntityAttribute, String>(this, _databaseNameGetter, _databaseNameSetter, DatabaseNamePropertyDescriptor.PropertyCSharpType);
                    _databaseName = value;
                    OnPropertyUpdate(DatabaseNamePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same write pattern as SetDatabaseName, for the original type text.
        /// </summary>
        private void SetOriginalType(String value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (_originalType != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<AbstractEntityAttribute, String>(this, _originalTypeGetter, _originalTypeSetter, OriginalTypePropertyDescriptor.PropertyCSharpType);
                    _originalType = value;
                    OnPropertyUpdate(OriginalTypePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Read-only here. Writes go through SetName, which runs clash resolution and the
        /// name-change hooks.
        /// </summary>
        public override sealed String Name
        {
            get
            {
                return _name;
            }
        }

        public void SetName(String value)
        {
            SetName(value, SetReason.PropertyChanged);
        }

        public String Label
        {
            get
            {
                return _label;
            }
            set
            {
                SetLabel(value, SetReason.PropertyChanged);
            }
        }

        public AbstractDatabaseType Type
        {
            get
            {
                return _type;
            }
            set
            {
                SetType(value, SetReason.PropertyChanged);
            }
        }

        public PreviousValue PreviousTypeValue
        {
            get
            {
                return _previousTypeValue;
            }
            // Protected so that only this class hierarchy, through Rebind, merge and refresh,
            // manages the placeholder. The descriptor reaches it through the static accessor
            // lambdas.
            protected set
            {
                SetPreviousTypeValue(value, SetReason.PropertyChanged);
            }
        }

        public AutoNumber IsAutoNumber
        {
            get
            {
                return _isAutoNumber;
            }
            set
            {
                SetIsAutoNumber(value, SetReason.PropertyChanged);
            }
        }

        public DeleteRule DeleteRule
        {
            get
            {
                return _deleteRule;
            }
            set
            {
                SetDeleteRule(value, SetReason.PropertyChanged);
            }
        }

        public String DatabaseName
        {
            get
            {
                return _databaseName;
            }
            set
            {
                SetDatabaseName(value, SetReason.PropertyChanged);
            }
        }

        public String OriginalType
        {
            get
            {
                return _originalType;
            }
            set
            {
                SetOriginalType(value, SetReason.PropertyChanged);
            }
        }

        /// <summary>
        /// Tenant identifier attributes are always read-only, whatever the base says.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return IsTenantIdAttribute || base.IsReadOnly;
            }
        }

        public override bool ExcludeFromCompatibilitySignature
        {
            get
            {
                return IsTenantIdAttribute;
            }
        }

        public override bool SkipNameClashing
        {
            get
            {
                return IsTenantIdAttribute;
            }
        }

        public override bool IgnoreCanMoveCheck
        {
            get
            {
                return IsTenantIdAttribute;
            }
        }

        /// <summary>
        /// Built once per instance from the base list plus the eight descriptors declared here.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                if (properties == null)
                {
                    properties = base.Properties.Concat(
                    NamePropertyDescriptor,
                    LabelPropertyDescriptor,
                    TypePropertyDescriptor,
                    PreviousTypeValuePropertyDescriptor,
                    IsAutoNumberPropertyDescriptor,
                    DeleteRulePropertyDescriptor,
                    DatabaseNamePropertyDescriptor,
                    OriginalTypePropertyDescriptor
                    ).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Matches the exact descriptor names in turn, then falls back to the base lookup.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(String name)
        {
            if (name == NamePropertyDescriptor.Name)
            {
                return NamePropertyDescriptor;
            }
            if (name == LabelPropertyDescriptor.Name)
            {
                return LabelPropertyDescriptor;
            }
            if (name == TypePropertyDescriptor.Name)
            {
                return TypePropertyDescriptor;
            }
            if (name == PreviousTypeValuePropertyDescriptor.Name)
            {
                return PreviousTypeValuePropertyDescriptor;
            }
            if (name == IsAutoNumberPropertyDescriptor.Name)
            {
                return IsAutoNumberPropertyDescriptor;
            }
            if (name == DeleteRulePropertyDescriptor.Name)
            {
                return DeleteRulePropertyDescriptor;
            }
            if (name == DatabaseNamePropertyDescriptor.Name)
            {
                return DatabaseNamePropertyDescriptor;
            }
            if (name == OriginalTypePropertyDescriptor.Name)
            {
                return OriginalTypePropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Adds property checks: the label may have at most 50 characters and the type is
        /// mandatory. The full type validation runs only when the attribute is visible to the user.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            LabelPropertyDescriptor.ValidateMaxLength(this, 50, addMessage);
            TypePropertyDescriptor.ValidateMandatory(this, addMessage);
            if (IsUserVisible)
            {
                TypePropertyDescriptor.Validate(this, addMessage, true);
            }
        }

        #endregion

        ITypePropertyDescriptor IObjectWithTypeProperty.TypePropertyDescriptor { get { return TypePropertyDescriptor; } }

        PropertyMetadata IObjectWithTypeProperty.TypePropertyMetadata { get { return TypePropertyMetadata; } }

        /// <summary>
        /// The cast throws an InvalidCastException for a type that is not a database type.
        /// </summary>
        AbstractType IObjectWithTypeProperty.Type { get { return Type; } set { Type = (AbstractDatabaseType)value; } }

        /// <summary>
        /// Any type that is not a database type becomes null. InnerOnBeforeNameChange relies on
        /// this to keep the current type.
        /// </summary>
        public AbstractType FilterValidType(AbstractType type)
        {
            return type as AbstractDatabaseType;
        }
        /// <summary>
        /// Default value for Type
        /// </summary>
        public AbstractDatabaseType TypeDefaultValue
        {
            // The owner's text type. InitializeDefaultValues and the Type descriptor's default
            // both use it.
            get
            {
                return BasicTypes.GetTextType(OwnerESpace);
            }
        }
        /// <summary>
        /// Default value for AutoNumber
        /// </summary>
        public AutoNumber IsAutoNumberDefaultValue
        {
            get
            {
                return AutoNumber.No;
            }
        }
        /// <summary>
        /// Default value for DeleteRule
        /// </summary>
        public DeleteRule DeleteRuleDefaultValue
        {
            get
            {
                return DeleteRule.Protect;
            }
        }


        #region Malformed Model

        /// <summary>
        /// Matching uses an ordinal comparison that ignores case, so "ROWID" matches too.
        /// </summary>
        internal static readonly HashSet<string> invalidOracleAttributeNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "timestamp",
            "number",
            "rowid"
        };

        /// <summary>
        /// The only kinds InnerVerify accepts for an entity's identifier attribute.
        /// </summary>
        protected internal static readonly HashSet<global::BridaNia.RuntimeCommon.TypeKind> ValidIdentifierTypes =
            new HashSet<TypeKind>
                                        {
                                            TypeKind.Integer,
                                            TypeKind.Text,
                                            TypeKind.LongInteger,
                                            TypeKind.EntityReference,
                                            TypeKind.LegacyListReference,
                                            TypeKind.StructureReference
                                        };

        #endregion


        #region Icon handling

        /// <summary>
        /// Icons are loaded once, when the type is initialized, from these resource paths.
        /// </summary>
        internal static readonly Icon EntityKeyAttributeIcon = "ServiceStudio.Framework/Images/EntityKeyAttribute.ico".ToIcon();
        public static readonly Icon EntityRefAttributeIcon = "ServiceStudio.Framework/Images/EntityRefAttribute.ico".ToIcon();
        internal static readonly Icon EntityRefKeyAttributeIcon = "ServiceStudio.Framework/Images/EntityRefKeyAttribute.ico".ToIcon();
        #endregion



        /// <summary>
        /// The raw field accessors are built first, then the metadata, then the accessor lambdas,
        /// then the descriptors. The previous-type descriptor takes TypePropertyDescriptor, so the
        /// type descriptor must already exist.
        /// </summary>
        static AbstractEntityAttribute()
        {
            // These lambdas assign fields directly. The accessor lambdas further down go through
            // the public properties instead.
            _nameGetter = obj => obj._name;
            _nameSetter = (obj, val) => obj._name = val;
            _labelGetter = obj => obj._label;
            _labelSetter = (obj, val) => obj._label = val;
            _typeGetter = obj => obj._type;
            _typeSetter = (obj, val) => obj._type = val;
            _previousTypeValueGetter = obj => obj._previousTypeValue;
            _previousTypeValueSetter = (obj, val) => obj._previousTypeValue = val;
            _isAutoNumberGetter = obj => obj._isAutoNumber;
            _isAutoNumberSetter = (obj, val) => obj._isAutoNumber = val;
            _deleteRuleGetter = obj => obj._deleteRule;
            _deleteRuleSetter = (obj, val) => obj._deleteRule = val;
            _databaseNameGetter = obj => obj._databaseName;
            _databaseNameSetter = (obj, val) => obj._databaseName = val;
            _originalTypeGetter = obj => obj._originalType;
            _originalTypeSetter = (obj, val) => obj._originalType = val;

            // Each metadata entry pairs the property name with its serialized name. The type's
            // default is written as an expression text, and the previous-type entry has an empty
            // serialized name.
            NamePropertyMetadata = new PropertyMetadata("Name", "Name", true, String.Empty, false, false, false, false, false, true, false, true, false, false, false, true, false, false, null);
            LabelPropertyMetadata = new PropertyMetadata("Label", "Label", false, String.Empty, true, false, false, false, true, false, false, false, false, false, false, false, false, false, null);
            TypePropertyMetadata = new PropertyMetadata("Type", "DataType", true, "OwnerESpace.GetTextType()", true, true, true, true, false, true, false, true, false, false, false, false, false, false, null);
            PreviousTypeValuePropertyMetadata = new PropertyMetadata("PreviousTypeValue", "", false, String.Empty, true, false, false, false, true, false, true, false, false, false, false, false, false, true, null);
            IsAutoNumberPropertyMetadata = new PropertyMetadata("IsAutoNumber", "IsAutoNumber", true, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            DeleteRulePropertyMetadata = new PropertyMetadata("DeleteRule", "DeleteRule", true, String.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, false, null);
            DatabaseNamePropertyMetadata = new PropertyMetadata("DatabaseName", "DatabaseName", true, String.Empty, true, false, false, false, false, true, false, false, false, false, false, false, false, false, null);
            OriginalTypePropertyMetadata = new PropertyMetadata("OriginalType", "OriginalType", true, String.Empty, true, false, false, false, false, true, false, false, false, false, false, false, false, false, null);

            // Unlike the raw accessors, these go through the Set methods, so edits made through
            // descriptors are locked, recorded and announced.
            Func<AbstractEntityAttribute, String> getName = obj => obj.Name;
            Action<AbstractEntityAttribute, String> setName = (obj, val) => obj.SetName(val);
            Func<AbstractEntityAttribute, String> getLabel = obj => obj.Label;
            Action<AbstractEntityAttribute, String> setLabel = (obj, val) => obj.Label = val;
            Func<AbstractEntityAttribute, AbstractDatabaseType> getType = obj => obj.Type;
            Action<AbstractEntityAttribute, AbstractDatabaseType> setType = (obj, val) => obj.Type = val;
            Func<AbstractEntityAttribute, PreviousValue> getOldType = obj => obj.PreviousTypeValue;
            Action<AbstractEntityAttribute, PreviousValue> setOldType = (obj, val) => obj.PreviousTypeValue = val;
            Func<AbstractEntityAttribute, AutoNumber> getIsAutoNumber = obj => obj.IsAutoNumber;
            Action<AbstractEntityAttribute, AutoNumber> setIsAutoNumber = (obj, val) => obj.IsAutoNumber = val;
            Func<AbstractEntityAttribute, DeleteRule> getDeleteRule = obj => obj.DeleteRule;
            Action<AbstractEntityAttribute, DeleteRule> setDeleteRule = (obj, val) => obj.DeleteRule = val;
            Func<AbstractEntityAttribute, String> getDatabaseName = obj => obj.DatabaseName;
            Action<AbstractEntityAttribute, String> setDatabaseName = (obj, val) => obj.DatabaseName = val;
            Func<AbstractEntityAttribute, String> getOriginalType = obj => obj.OriginalType;
            Action<AbstractEntityAttribute, String> setOriginalType = (obj, val) => obj.OriginalType = val;

            // The metadata lambdas read the static fields when called, so they see the values
            // assigned above.
            NamePropertyDescriptor = new NamePropertyDescriptor<AbstractEntityAttribute>(
                new PropertyDescriptorInfo(PropertyType.StringProperty, "Name", "Name", null, null, false, false, false, true, true, false, false, null), o => NamePropertyMetadata, getName, setName);
            LabelPropertyDescriptor = new StringPropertyDescriptor<AbstractEntityAttribute>(
                new PropertyDescriptorInfo(PropertyType.StringLocalizableProperty, "Label", "Label", null, null, false, false, false, true, true, true, false, obj => null, null), o => LabelPropertyMetadata, getLabel, setLabel, false);
            // Gets its default value from TypeDefaultValue on the instance, and the placeholder
            // accessors so that it can fall back on a stored name.
            TypePropertyDescriptor = new TypePropertyDescriptor<AbstractEntityAttribute, AbstractDatabaseType>(
                new PropertyDescriptorInfo(PropertyType.TypeSelectorProperty, "Type", "Data Type", null, null, false, false, false, true, true, false, false, obj => ((AbstractEntityAttribute)obj).TypeDefaultValue), o => TypePropertyMetadata, getType, setType, getOldType, setOldType);
            // Receives the type descriptor, which ties the placeholder to the Type property it
            // stands in for.
            PreviousTypeValuePropertyDescriptor = new PreviousValuePropertyDescriptor<AbstractEntityAttribute>(
                new PropertyDescriptorInfo(PropertyType.PreviousValue, "PreviousTypeValue", "PreviousTypeValue", null, null, true, false, false, false, false, false, false, obj => null, null), o => PreviousTypeValuePropertyMetadata, getOldType, TypePropertyDescriptor);
            IsAutoNumberPropertyDescriptor = new AutoNumberPropertyDescriptor<AbstractEntityAttribute>(
                new PropertyDescriptorInfo(PropertyType.EnumProperty, "IsAutoNumber", "Is AutoNumber", null, null, false, false, false, true, true, false, false, obj => ((AbstractEntityAttribute)obj).IsAutoNumberDefaultValue, null), o => IsAutoNumberPropertyMetadata, getIsAutoNumber, setIsAutoNumber);
            DeleteRulePropertyDescriptor = new EnumPropertyDescriptor<AbstractEntityAttribute, DeleteRule>(
                new PropertyDescriptorInfo(PropertyType.EnumProperty, "DeleteRule", "Delete Rule", null, null, false, false, false, true, true, false, false, obj => ((AbstractEntityAttribute)obj).DeleteRuleDefaultValue, null), o => DeleteRulePropertyMetadata, getDeleteRule, setDeleteRule);
            DatabaseNamePropertyDescriptor = new StringPropertyDescriptor<AbstractEntityAttribute>(
                new PropertyDescriptorInfo(PropertyType.StringProperty, "DatabaseName", "Original Name", null, "Advanced", false, false, false, true, true, true, false, obj => null, null), o => DatabaseNamePropertyMetadata, getDatabaseName, setDatabaseName, false);
            OriginalTypePropertyDescriptor = new StringPropertyDescriptor<AbstractEntityAttribute>(
                new PropertyDescriptorInfo(PropertyType.StringProperty, "OriginalType", "Original Type", null, "Advanced", false, false, false, true, true, true, false, obj => null, null), o => OriginalTypePropertyMetadata, getOriginalType, setOriginalType, false);
        }

        #region Private methods

        /// <summary>
        /// Fills in defaults for a new attribute.
        /// </summary>
        private void InitializeDefaultValues()
        {
            // A new attribute without a type gets the owner's text type through the Type setter,
            // so it is registered as a referer.
            if (Type == null)
            {
                Type = TypeDefaultValue;
            }
            if (IsAutoNumber == AutoNumber.No)
            {
                IsAutoNumber = IsAutoNumberDefaultValue;
            }
            if (DeleteRule == DeleteRule.Protect)
            {
                DeleteRule = DeleteRuleDefaultValue;
            }
        }

        #endregion

        #region Serialization - AbstractObject Actions

        /// <summary>
        /// Reads the eight fields in the same order that Serialize writes them, so adding a field
        /// means changing both methods. The fields are assigned directly, with no events and no
        /// referer registration.
        /// </summary>
        protected AbstractEntityAttribute(IUndoDeserializer reader) : base(reader)
        {

            reader.Read(out _name);

            reader.Read(out _label);

            reader.Read<AbstractDatabaseType>(out _type);

            reader.Read(out _previousTypeValue);

            reader.Read<AutoNumber>(out _isAutoNumber);

            reader.Read<DeleteRule>(out _deleteRule);

            reader.Read(out _databaseName);

            reader.Read(out _originalType);
        }

        /// <summary>
        /// Writes the eight fields in a fixed order. The writer decides for each one through its
        /// metadata whether to include it.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(NamePropertyMetadata))
            {
                writer.Write(_name);
            }

            if (writer.ShouldSerialize(LabelPropertyMetadata))
            {
                writer.Write(_label);
            }

            if (writer.ShouldSerialize(TypePropertyMetadata))
            {
                writer.Write(_type);
            }

            if (writer.ShouldSerialize(PreviousTypeValuePropertyMetadata))
            {
                writer.Write(_previousTypeValue);
            }

            if (writer.ShouldSerialize(IsAutoNumberPropertyMetadata))
            {
                writer.Write(_isAutoNumber);
            }

            if (writer.ShouldSerialize(DeleteRulePropertyMetadata))
            {
                writer.Write(_deleteRule);
            }

            if (writer.ShouldSerialize(DatabaseNamePropertyMetadata))
            {
                writer.Write(_databaseName);
            }

            if (writer.ShouldSerialize(OriginalTypePropertyMetadata))
            {
                writer.Write(_originalType);
            }

            // Only for the compilation interface hash: the type's hash is added, or Guid.Empty
            // when there is no type.
            if (writer.ForCompilationInterfaceHash)
            {
                writer.Write(Type == null ? Guid.Empty : Type.GetHash(HashType.CompilationInterface).Value);
            }
        }

        /// <summary>
        /// Loads the fields from XML attributes by direct assignment. No Set method runs, so no
        /// change records, hooks or OnPropertyUpdate events are produced.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            _name = loader.GetString(NamePropertyMetadata);

            _label = loader.GetString(LabelPropertyMetadata);

            // The type is loaded as a reference through the loader with this attribute as the
            // owner.
            _type = loader.LoadReference<AbstractDatabaseType>(this, TypePropertyMetadata);

            _previousTypeValue = loader.GetPreviousValue(PreviousTypeValuePropertyMetadata);

            _isAutoNumber = loader.GetEnum<AutoNumber>(IsAutoNumberPropertyMetadata);

            _deleteRule = loader.GetEnum<DeleteRule>(DeleteRulePropertyMetadata);

            _databaseName = loader.GetString(DatabaseNamePropertyMetadata);

            _originalType = loader.GetString(OriginalTypePropertyMetadata);
        }

        /// <summary>
        /// Saves the fields as XML attributes, each guarded by the saver's ShouldSave decision.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, NamePropertyMetadata))
            {
                saver.AddAttribute(NamePropertyMetadata, _name);
            }

            if (saver.ShouldSave(this, LabelPropertyMetadata))
            {
                saver.AddAttribute(LabelPropertyMetadata, _label);
            }

            if (saver.ShouldSave(this, TypePropertyMetadata))
            {
                // The saver is given the placeholder metadata together with the type.
                saver.SaveReference(this, TypePropertyMetadata, PreviousTypeValuePropertyMetadata, _type == null ? null : _type);
            }

            if (saver.ShouldSave(this, PreviousTypeValuePropertyMetadata))
            {
                // The placeholder is only saved when there is no type, so a bound type always wins
                // on reload.
                if (_previousTypeValue != null && _type == null)
                {
                    saver.AddAttribute(PreviousTypeValuePropertyMetadata, _previousTypeValue);
                }
            }

            if (saver.ShouldSave(this, IsAutoNumberPropertyMetadata))
            {
                saver.AddAttribute(IsAutoNumberPropertyMetadata, _isAutoNumber);
            }

            if (saver.ShouldSave(this, DeleteRulePropertyMetadata))
            {
                saver.AddAttribute(DeleteRulePropertyMetadata, _deleteRule);
            }

            if (saver.ShouldSave(this, DatabaseNamePropertyMetadata))
            {
                saver.AddAttribute(DatabaseNamePropertyMetadata, _databaseName);
            }

            if (saver.ShouldSave(this, OriginalTypePropertyMetadata))
            {
                saver.AddAttribute(OriginalTypePropertyMetadata, _originalType);
            }
        }

        /// <summary>
        /// When the current type object is replaced, the new object is bound with the
        /// ReferenceReplaced reason.
        /// </summary>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            if (_type != null && previousObject == _type)
            {
                // A replacement that is not a database type becomes null. SetType then stores the
                // old type's name as the placeholder.
                AbstractDatabaseType typedNewObject = (newObject as AbstractDatabaseType);
                SetType(typedNewObject, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Clears a reference to a removed object without any Set logic. It is only allowed while
        /// the owner does not track changes, as the assertion requires.
        /// </summary>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            DebugExtensions.MustBeFalse(OwnerESpace.TrackChanges);

            if (_type != null && previousObject == _type)
            {
                // Direct assignment: no referer removal, no change record and no placeholder.
                _type = null;
            }
        }

        /// <summary>
        /// Lazily yields the base's referred objects first and then the type, if there is one.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (AbstractObject result in base.ReferedObjects)
                {
                    yield return result;
                }
                if (_type != null) yield return _type;
            }
        }

        #endregion


        #region Rebind

        bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
        {
            return Rebind(renamedObj);
        }

        /// <summary>
        /// Called when an object that may match the placeholder is renamed. It returns true when
        /// there is nothing to do or the type was bound, and false when the name matches but
        /// binding is not possible.
        /// </summary>
        protected virtual bool Rebind(IReferedByName renamedObj)
        {
            bool result = true;
            String nameUsedInReference = ((IObject)renamedObj).AsAbstractObject.GetNameUsedInReference(this);
            String newName = ((IObject)renamedObj).AsAbstractObject.Name;
            // Names are compared ignoring case. For example, a placeholder "Customer" matches a
            // renamed object now called "customer".
            if (PreviousTypeValue != null && StringUtils.EqualsIgnoreCase(newName, PreviousTypeValue.PreviousName))
            {
                if (renamedObj is AbstractDatabaseType)
                {
                    // Binding also requires the same name used in the reference and a value the
                    // type descriptor and rebind rules accept.
                    if (StringUtils.EqualsIgnoreCase(nameUsedInReference, PreviousTypeValue.PreviousNameUsedInReference)
                        && TypePropertyDescriptor.IsValid(this, renamedObj)
                        && IsValidValueForPropertyRebind(TypePropertyDescriptor, renamedObj))
                    {
                        // Binding the type clears the placeholder, which also unregisters it as a
                        // named reference.
                        Type = (AbstractDatabaseType)renamedObj;
                        PreviousTypeValue = null;
                    }
                    else
                    {
                        result = false;
                    }
                }
                else
                {
                    // A same-named object that is not a database type cannot fill the placeholder.
                    result = false;
                }
            }
            return result;
        }

        IEnumerable<String> IObjectWithPropertiesReferedByName.UnboundReferencesNames { get { return UnboundReferencesNames; } }

        /// <summary>
        /// Yields the placeholder's name while one is held, and nothing otherwise.
        /// </summary>
        protected virtual IEnumerable<String> UnboundReferencesNames
        {
            get
            {
                if (PreviousTypeValue != null)
                {
                    yield return PreviousTypeValue.PreviousName;
                }
            }
        }

        #endregion

        #region Merge

        /// <summary>
        /// Raises OnPropertyUpdate for each of the eight properties that wasSet reports, in their
        /// declaration order.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata))
            {
                OnPropertyUpdate(NamePropertyMetadata);
            }
            if (wasSet(LabelPropertyMetadata))
            {
                OnPropertyUpdate(LabelPropertyMetadata);
            }
            if (wasSet(TypePropertyMetadata))
            {
                OnPropertyUpdate(TypePropertyMetadata);
            }
            if (wasSet(PreviousTypeValuePropertyMetadata))
            {
                OnPropertyUpdate(PreviousTypeValuePropertyMetadata);
            }
            if (wasSet(IsAutoNumberPropertyMetadata))
            {
                OnPropertyUpdate(IsAutoNumberPropertyMetadata);
            }
            if (wasSet(DeleteRulePropertyMetadata))
            {
                OnPropertyUpdate(DeleteRulePropertyMetadata);
            }
            if (wasSet(DatabaseNamePropertyMetadata))
            {
                OnPropertyUpdate(DatabaseNamePropertyMetadata);
            }
            if (wasSet(OriginalTypePropertyMetadata))
            {
                OnPropertyUpdate(OriginalTypePropertyMetadata);
            }
        }

        /// <summary>
        /// Copies the matched foreign attribute's values, through the Set methods with the Merge
        /// reason, for every property the match does not skip. Skipped ones are collected.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);
            AbstractEntityAttribute matchObject = (AbstractEntityAttribute)Match.ForeignObject;
            if (Match.SkipProperty(PreviousTypeValuePropertyMetadata))
            {
                skippedProperties.Add(PreviousTypeValuePropertyMetadata);
            }
            else
            {
                // The placeholder is merged before Type, because the type step below may replace
                // it with the foreign type's name.
                SetPreviousTypeValue((matchObject).PreviousTypeValue, SetReason.Merge);
            }
            if (Match.SkipProperty(NamePropertyMetadata))
            {
                skippedProperties.Add(NamePropertyMetadata);
            }
            else
            {
                SetName((matchObject).Name, SetReason.Merge);
            }
            if (Match.SkipProperty(LabelPropertyMetadata))
            {
                skippedProperties.Add(LabelPropertyMetadata);
            }
            else
            {
                SetLabel((matchObject).Label, SetReason.Merge);
            }
            if (Match.SkipProperty(TypePropertyMetadata))
            {
                skippedProperties.Add(TypePropertyMetadata);
            }
            else
            {
                AbstractDatabaseType foreignType = (matchObject).Type;
                // The foreign type is mapped to its local object. A zombie local type counts as
                // unresolved.
                AbstractDatabaseType localType = foreignType == null ? null : (AbstractDatabaseType)MatchTree.ForeignToLocal(foreignType);
                if (localType != null && localType.IsZombie)
                    localType = null;
                // For example, a foreign type with no live local match leaves Type null and stores
                // the foreign type's name as the placeholder. SetType with the Merge reason does
                // not touch the placeholder when the value is null.
                if (localType == null && foreignType != null)
                {
                    PreviousTypeValue = new PreviousValue(this, (IReferedByName)foreignType);
                }
                SetType(localType, SetReason.Merge);
            }
            if (Match.SkipProperty(IsAutoNumberPropertyMetadata))
            {
                skippedProperties.Add(IsAutoNumberPropertyMetadata);
            }
            else
            {
                SetIsAutoNumber((matchObject).IsAutoNumber, SetReason.Merge);
            }
            if (Match.SkipProperty(DeleteRulePropertyMetadata))
            {
                skippedProperties.Add(DeleteRulePropertyMetadata);
            }
            else
            {
                SetDeleteRule((matchObject).DeleteRule, SetReason.Merge);
            }
            if (Match.SkipProperty(DatabaseNamePropertyMetadata))
            {
                skippedProperties.Add(DatabaseNamePropertyMetadata);
            }
            else
            {
                SetDatabaseName((matchObject).DatabaseName, SetReason.Merge);
            }
            if (Match.SkipProperty(OriginalTypePropertyMetadata))
            {
                skippedProperties.Add(OriginalTypePropertyMetadata);
            }
            else
            {
                SetOriginalType((matchObject).OriginalType, SetReason.Merge);
            }
        }

        #endregion

        #region Refresh State

        /// <summary>
        /// After an import or merge, tries to bind the placeholder to a real type, then coerces the
        /// type through its descriptor.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // Zombie attributes are skipped. For live ones, a valid existing type just drops
                // the placeholder.
                if (PreviousTypeValue != null && !IsZombie)
                {
                    if (Type != null)
                    {
                        if (TypePropertyDescriptor.IsValid(this, Type))
                        {
                            PreviousTypeValue = null;
                        }
                        else
                        {
                            // An invalid type is swapped for the value found from the placeholder.
                            // If nothing is found, the type becomes null and the placeholder is
                            // registered again as a named reference so that a later rename can
                            // bind it.
                            Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                            if (Type == null)
                            {
                                OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                            }
                            else
                            {
                                PreviousTypeValue = null;
                            }
                        }
                    }
                    else
                    {
                        // Same lookup when there is no type at all: a found value clears the
                        // placeholder, and a missing one keeps it registered.
                        Type = TypePropertyDescriptor.GetValueByPreviousValue(this, PreviousTypeValue);
                        if (Type == null)
                        {
                            OwnerESpace.RegisterNamedReference(this, PreviousTypeValue);
                        }
                        else
                        {
                            PreviousTypeValue = null;
                        }
                    }
                }
            }
            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // Runs after the placeholder step for both reasons.
                TypePropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        bool IObjectWithWritableName.NameIsOptional { get { return false; } }

        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor { get { return NamePropertyDescriptor; } }

        /// <summary>
        /// Before a rename other than a merge, the label follows the name, and the type may be
        /// inferred from the new name.
        /// </summary>
        protected override void InnerOnBeforeNameChange(string oldName, string newName, SetReason reason)
        {
            base.InnerOnBeforeNameChange(oldName, newName, reason);
            if (reason != SetReason.Merge)
            {
                // For example, a first naming with an empty label sets Label to ToLabel(newName).
                // A later rename updates the label only when it is empty or still equals
                // ToLabel(oldName), so a label the user changed is kept.
                if (oldName.IsEmpty())
                {
                    if (Label.IsEmpty())
                    {
                        Label = BridaNia.RuntimeCommon.StringUtils.ToLabel(newName);
                    }
                }
                else if (Label.IsEmpty() || Label == BridaNia.RuntimeCommon.StringUtils.ToLabel(oldName))
                {
                    Label = BridaNia.RuntimeCommon.StringUtils.ToLabel(newName);
                }

                // Despite its name, this flag is true when work may go ahead. With the feature on,
                // it requires that the attribute is neither loading or importing nor importing.
                // Otherwise it only requires that it is not loading or importing.
                bool isLoadingOrImportingOrBecauseOfImporter = FeaturesProvider.Values.UseExecuteDuringLoadOrImportForAcknowledgeNewChildOnImporter ? !IsLoadingOrImporting && !IsImporting : !IsLoadingOrImporting;

                // Rename attribute type if type name doesn't exist
                if (reason == SetReason.PropertyChanged && !IsReadOnly && isLoadingOrImportingOrBecauseOfImporter && !PropertyIsReadOnly(TypePropertyDescriptor))
                    Type = (AbstractDatabaseType)FilterValidType(this.GetTypeBasedOnName<AbstractDatabaseType>(oldName, newName)) ?? Type;
            }
        }

        #endregion

        /// <summary>
        /// Built once and shared by all instances. This is the raw order, which PropertyCollection
        /// later reorders.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {

                    specificProperties = new List<IPropertyDescriptor>()
                    {
						NamePropertyDescriptor,
						DescriptionPropertyDescriptor,
						LabelPropertyDescriptor,
						TypePropertyDescriptor,
						LengthPropertyDescriptor,
						DecimalsPropertyDescriptor,
						IsAutoNumberPropertyDescriptor,
						IsMandatoryPropertyDescriptor,
						DeleteRulePropertyDescriptor,
						DefaultValuePropertyDescriptor,
						DatabaseNamePropertyDescriptor,
						OriginalTypePropertyDescriptor
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// The lock on the type object guards the first build of the shared lists. The order
        /// applied is that of the instance that reads this first.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                lock (typeof(AbstractEntityAttribute))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>();
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        // Inherited descriptors come first, then the specific ones, before
                        // CustomizePropertiesOrder moves Name and Description.
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }
    }
}

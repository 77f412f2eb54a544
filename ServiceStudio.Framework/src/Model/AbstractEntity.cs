/*
 * Holds the shared model logic for entities: the kind flags (static, client or regular), tenant,
 * translation, label and query settings, and three child slots for view data, entity actions and
 * the identifier type. The static constructor binds each property to a pair of raw field
 * delegates, a PropertyMetadata object and a property descriptor. The private setters use those
 * delegates to record undo and raise update events under the write lock. The same metadata objects
 * drive undo serialization, XML save and load, merge, events and cache invalidation, each walking
 * the properties in a fixed order. RefreshState reacts to changed properties by rebuilding the
 * identifier type, entity actions and tenant attribute, and import code converts server entities
 * into client entities.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using BridaNia.ObjectKeys;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Properties;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ModelFeatures;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Data;
using IFolder = ServiceStudio.Model.IFolder;
using IType = ServiceStudio.PluginAPI.Model.IType;
using BridaNia.Model.Types;
using ServiceStudio.Expressions;
using BridaNia.Model.Plugins;
using ServiceStudio.Framework;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.ExpressionParser;
using ServiceStudio.Merge;
using System.Runtime.CompilerServices;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.Framework.DependencyInjection;
using ServiceStudio.Framework.DependencyInjection.KnownServices;
using ServiceStudio.Presenter;
using ServiceStudio.Commands;
using BridaNia.MetaModel;
using ServiceStudio.Commands.LegacyIntelliWarp;
using PropertyType = BridaNia.MetaModel.Enumerations.PropertyType;

namespace ServiceStudio.Model
{
    public abstract partial class AbstractEntity :
        AbstractNamedRecord,
        IModelObjectWithName,
        ICustomizableDataSource,
        IDraggableModelObject<IStructureType>,
        IObjectWithWritableName,
        IObjectWithExtendedActions,
        IStructureType,
        IObjectWithInheritedIsMultitenant
    {
        /// <summary>
        /// Returned by GetShowTenantIdentifierPropertyMetadata unless a subclass overrides that
        /// method. Apart from the static constructor that builds it, this class reads it only
        /// through that accessor.
        /// </summary>
        public static readonly PropertyMetadata ShowTenantIdentifierPropertyMetadataDefault;
        /// <summary>
        /// Null when the entity has no identifier attribute. Many paths here branch on that: which
        /// entity actions must exist, whether an identifier type is created or deleted,
        /// duplicate-type verification and ServerEntity.
        /// </summary>
        public abstract global::ServiceStudio.Model.AbstractAttribute GetIdentifier();
        public abstract global::ServiceStudio.Model.AbstractEntityAttribute GetIsActive();
        public abstract global::ServiceStudio.Model.AbstractEntityAttribute GetLabel();
        public abstract global::ServiceStudio.Model.AbstractEntityAttribute GetOrderBy();

        /// <summary>
        /// Creates a new attribute of the entity's own attribute type with the given local key and name.
        /// </summary>
        protected abstract global::ServiceStudio.Model.AbstractEntityAttribute CreateAttribute(LocalKeyValue key, string name);
        public abstract global::ServiceStudio.Model.AbstractSampleRecord GetSampleRecord();
        /// <summary>
        /// RefreshState asks this descriptor for its metadata on this entity to tell, through
        /// wasSet, whether the identifier attribute was changed.
        /// </summary>
        public abstract global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor IdentifierAttributePropertyDescriptor { get; }
        /// <summary>
        /// Read by GetAttributes, the IStructureType fields, preview attributes, tenant attribute
        /// handling and client conversion. RefreshState checks it right after CreateAttribute, so a
        /// newly created attribute is expected to appear in it at once.
        /// </summary>
        public abstract global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.AbstractEntityAttribute> EntityAttributes { get; }
        public abstract global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.AbstractEntityIndex> GetEntityIndices();
        /// <summary>
        /// Called from OnAfterInit for every entity that is not static.
        /// </summary>
        public abstract void CreateSampleRecord();
        /// <summary>
        /// StripStaticRecords queries this again after each deletion, so it must reflect a deleted
        /// record at once or that loop would not end.
        /// </summary>
        public abstract global::System.Collections.Generic.IEnumerable<global::ServiceStudio.Model.AbstractStaticRecord> GetStaticRecords();
        /// <summary>
        /// Each getter and setter delegate reads or writes one backing field directly, bypassing
        /// the public property. Operations.CreateChangeField receives the pair so the undo record
        /// can read and restore the raw field.
        /// </summary>
        private static readonly Func<AbstractEntity, bool> _isStaticEntityGetter;
        private static readonly Func<AbstractEntity, UpdateEntityBehaviorType> _updateBehaviorGetter;
        private static readonly Func<AbstractEntity, bool> _exposeProcessEventsGetter;
        private static readonly Func<AbstractEntity, BooleanWithInheritance> _isMultitenantGetter;
        private static readonly Func<AbstractEntity, bool> _showTenantIdentifierGetter;
        private static readonly Func<AbstractEntity, bool> _useTranslationsGetter;
        private static readonly Func<AbstractEntity, bool> _exposeReadOnlyGetter;
        private static readonly Func<AbstractEntity, string> _prettyNameGetter;
        private static readonly Func<AbstractEntity, string> _prettyNamePluralGetter;
        private static readonly Func<AbstractEntity, bool> _isClientEntityGetter;
        private static readonly Func<AbstractEntity, bool> _isRestrictedInQueriesGetter;
        private static readonly Func<AbstractEntity, AbstractNode> _viewDataGetter;
        private static readonly Func<AbstractEntity, ISSCollection<AbstractEntityAction>> _entityActionsGetter;
        private static readonly Func<AbstractEntity, EntityIdentifierType> _identifierTypeGetter;
        private static readonly Action<AbstractEntity, bool> _isStaticEntitySetter;
        private static readonly Action<AbstractEntity, UpdateEntityBehaviorType> _updateBehaviorSetter;
        private static readonly Action<AbstractEntity, bool> _exposeProcessEventsSetter;
        private static readonly Action<AbstractEntity, BooleanWithInheritance> _isMultitenantSetter;
        private static readonly Action<AbstractEntity, bool> _showTenantIdentifierSetter;
        private static readonly Action<AbstractEntity, bool> _useTranslationsSetter;
        private static readonly Action<AbstractEntity, bool> _exposeReadOnlySetter;
        private static readonly Action<AbstractEntity, string> _prettyNameSetter;
        private static readonly Action<AbstractEntity, string> _prettyNamePluralSetter;
        private static readonly Action<AbstractEntity, bool> _isClientEntitySetter;
        private static readonly Action<AbstractEntity, bool> _isRestrictedInQueriesSetter;
        private static readonly Action<AbstractEntity, AbstractNode> _viewDataSetter;
        private static readonly Action<AbstractEntity, ISSCollection<AbstractEntityAction>> _entityActionsSetter;
        private static readonly Action<AbstractEntity, EntityIdentifierType> _identifierTypeSetter;
        /// <summary>
        /// These metadata objects serve as identity keys. Serialization, XML save and load, merge,
        /// events and invalidation all compare against these exact instances, for example metadata
        /// == ExposeProcessEventsPropertyMetadata.
        /// </summary>
        public static readonly PropertyMetadata IsStaticEntityPropertyMetadata;
        public static readonly PropertyMetadata UpdateBehaviorPropertyMetadata;
        public static readonly PropertyMetadata ExposeProcessEventsPropertyMetadata;
        public static readonly PropertyMetadata IsMultitenantPropertyMetadata;
        public static readonly PropertyMetadata UseTranslationsPropertyMetadata;
        public static readonly PropertyMetadata ExposeReadOnlyPropertyMetadata;
        public static readonly PropertyMetadata PrettyNamePropertyMetadata;
        public static readonly PropertyMetadata PrettyNamePluralPropertyMetadata;
        public static readonly PropertyMetadata IsClientEntityPropertyMetadata;
        public static readonly PropertyMetadata IsRestrictedInQueriesPropertyMetadata;
        /// <summary>
        /// Metadata for the three child slots. AcceptsKindInCollection,
        /// GetChildCollectionMetadataForKind, the IParent handlers and the save and load code all
        /// map child kinds to these objects.
        /// </summary>
        public static readonly CollectionMetadata ViewDataCollectionMetadata;
        public static readonly CollectionMetadata EntityActionsCollectionMetadata;
        public static readonly CollectionMetadata IdentifierTypeCollectionMetadata;
        /// <summary>
        /// Each descriptor's getter and setter go through the public property, so an edit made
        /// through a descriptor, as in the property grid or GetPropertyByName callers, still
        /// records undo and raises its update event.
        /// </summary>
        public static readonly BooleanPropertyDescriptor<AbstractEntity> IsStaticEntityPropertyDescriptor;
        public static readonly EnumPropertyDescriptor<AbstractEntity, UpdateEntityBehaviorType> UpdateBehaviorPropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<AbstractEntity> ExposeProcessEventsPropertyDescriptor;
        public static readonly EnumPropertyDescriptor<AbstractEntity, BooleanWithInheritance> IsMultitenantPropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<AbstractEntity> ShowTenantIdentifierPropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<AbstractEntity> UseTranslationsPropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<AbstractEntity> ExposeReadOnlyPropertyDescriptor;
        public static readonly StringPropertyDescriptor<AbstractEntity> PrettyNamePropertyDescriptor;
        public static readonly StringPropertyDescriptor<AbstractEntity> PrettyNamePluralPropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<AbstractEntity> IsClientEntityPropertyDescriptor;
        public static readonly BooleanPropertyDescriptor<AbstractEntity> IsRestrictedInQueriesPropertyDescriptor;
        /// <summary>
        /// Runs once before the type is first used, so every delegate, metadata object and
        /// descriptor exists before any instance is constructed or any static field is read.
        /// </summary>
        static AbstractEntity()
        {
            _isStaticEntityGetter = obj => obj._isStaticEntity;
            _isStaticEntitySetter = (obj, val) => obj._isStaticEntity = val;
            _updateBehaviorGetter = obj => obj._updateBehavior;
            _updateBehaviorSetter = (obj, val) => obj._updateBehavior = val;
            _exposeProcessEventsGetter = obj => obj._exposeProcessEvents;
            _exposeProcessEventsSetter = (obj, val) => obj._exposeProcessEvents = val;
            _isMultitenantGetter = obj => obj._isMultitenant;
            _isMultitenantSetter = (obj, val) => obj._isMultitenant = val;
            _showTenantIdentifierGetter = obj => obj._showTenantIdentifier;
            _showTenantIdentifierSetter = (obj, val) => obj._showTenantIdentifier = val;
            _useTranslationsGetter = obj => obj._useTranslations;
            _useTranslationsSetter = (obj, val) => obj._useTranslations = val;
            _exposeReadOnlyGetter = obj => obj._exposeReadOnly;
            _exposeReadOnlySetter = (obj, val) => obj._exposeReadOnly = val;
            _prettyNameGetter = obj => obj._prettyName;
            _prettyNameSetter = (obj, val) => obj._prettyName = val;
            _prettyNamePluralGetter = obj => obj._prettyNamePlural;
            _prettyNamePluralSetter = (obj, val) => obj._prettyNamePlural = val;
            _isClientEntityGetter = obj => obj._isClientEntity;
            _isClientEntitySetter = (obj, val) => obj._isClientEntity = val;
            _isRestrictedInQueriesGetter = obj => obj._isRestrictedInQueries;
            _isRestrictedInQueriesSetter = (obj, val) => obj._isRestrictedInQueries = val;

            IsStaticEntityPropertyMetadata = new PropertyMetadata(
                "IsStaticEntity",
                "IsStaticEntity",
                true,
                string.Empty,
                true, false, false,
                false,
                false, false,
                false, false,
                false, false,
                false, true, false, true, null
            );
            UpdateBehaviorPropertyMetadata = new PropertyMetadata(
                "UpdateBehavior",
                "UpdateBehavior",
                false,
                string.Empty,
                true, false, false,
                false,
                false, true,
                false, false,
                false, false,
                false, true, false, false, null
            );
            // Its default expression, false, agrees with ExposeProcessEventsDefaultValue and with
            // the zero value that InitializeDefaultValues tests for.
            ExposeProcessEventsPropertyMetadata = new PropertyMetadata(
                "ExposeProcessEvents",
                "ExposeProcessEvents",
                false,
                "false",
                true, false, false,
                false,
                false, true,
                false, true,
                false, false,
                false, true, false, false, null
            );
            // The default expression string mirrors IsMultitenantDefaultValue; keep the two in
            // step.
            IsMultitenantPropertyMetadata = new PropertyMetadata(
                "IsMultitenant",
                "IsMultitenant",
                true,
                "IsStaticEntity || IsClientEntity ? BooleanWithInheritance.No : BooleanWithInheritance.Inherited",
                true, false, false,
                false,
                false, false,
                false, true,
                false, false,
                false, true, false, false, null
            );
            UseTranslationsPropertyMetadata = new PropertyMetadata(
                    "UseTranslations",
                    "UseTranslations",
                    false,
                    string.Empty,
                    false, false, false,
                    false,
                    false, true,
                    false, false,
                    false, false,
                    false, true, false, false, null
            );
            // The default expression string mirrors ExposeReadOnlyDefaultValue; keep the two in
            // step.
            ExposeReadOnlyPropertyMetadata = new PropertyMetadata(
                "ExposeReadOnly",
                "ExposeReadOnly",
                true,
                "!IsStaticEntity",
                true, false, false,
                false,
                false, false,
                false, true,
                false, false,
                false, true, false, false, null
            );
            PrettyNamePropertyMetadata = new PropertyMetadata(
                "PrettyName",
                null,
                false,
                string.Empty,
                false, false, false,
                false,
                true, false,
                false, false,
                false, false,
                false, false, false, false, null
            );
            PrettyNamePluralPropertyMetadata = new PropertyMetadata(
                "PrettyNamePlural",
                null,
                false,
                string.Empty,
                false, false, false,
                false,
                true, false,
                false, false,
                false, false,
                false, false, false, false, null
            );
            IsClientEntityPropertyMetadata = new PropertyMetadata(
                "IsClientEntity",
                "IsClientEntity",
                true,
                string.Empty,
                true, false, false,
                false,
                false, false,
                false, false,
                false, false,
                false, false, false, true, null
            );
            // The default expression string mirrors IsRestrictedInQueriesDefaultValue; keep the
            // two in step.
            IsRestrictedInQueriesPropertyMetadata = new PropertyMetadata(
                nameof(IsRestrictedInQueries),
                null,
                false,
                "OwnerESpace.IsLibraryEspace",
                false, false, false,
                false,
                false, false,
                false, true,
                false, false,
                false, false, false, false, null
            );
            ShowTenantIdentifierPropertyMetadataDefault = new PropertyMetadata(
                "ShowTenantIdentifier",
                "ShowTenantIdentifier",
                true,
                string.Empty,
                true,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                true,
                false,
                false,
                null
            );

            // The child-slot fields get delegate pairs too, so the private ViewData, EntityActions
            // and IdentifierType setters can record undo when the slot's reference is swapped.
            _viewDataGetter = obj => obj._viewData;
            _viewDataSetter = (obj, val) => obj._viewData = val;
            _entityActionsGetter = obj => obj._entityActions;
            _entityActionsSetter = (obj, val) => obj._entityActions = val;
            _identifierTypeGetter = obj => obj._identifierType;
            _identifierTypeSetter = (obj, val) => obj._identifierType = val;

            // The collection index passed first is the one switched on in AcceptsKindInCollection,
            // TryGetChildCollection and ChildCollectionIsEmpty. The kind type given later,
            // AbstractNodeKind, matches the kind test those methods apply to view data children.
            ViewDataCollectionMetadata = new CollectionMetadata(
                collectionIndex: CollectionIndex.ViewData,
                null,
                false,
                false,
                true,
                true,
                false,
                true,
                false,
                null,
                "All",
                false,
                typeof(AbstractNodeKind),
                false,
                true,
                false,
                false,
                false,
                false,
                true,
                true,
                true,
                false
            );
            // Unlike the two single-child slots, entity actions are held in a real collection,
            // which SaveChildren writes ordered by key together with its count.
            EntityActionsCollectionMetadata = new CollectionMetadata(
                collectionIndex: CollectionIndex.EntityActions,
                nameof(EntityActions),
                false,
                false,
                false,
                false,
                true,
                true,
                false,
                null,
                "All",
                false,
                typeof(AbstractEntityActionKind),
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                true,
                false,
                false
            );
            // The kind type here is EntityIdentifierType.Kind, and the slot code elsewhere accepts
            // only the instance EntityIdentifierType.Kind.Instance, compared by reference.
            IdentifierTypeCollectionMetadata = new CollectionMetadata(
                collectionIndex: CollectionIndex.IdentifierType,
                "EntityIdentifierType",
                false,
                false,
                true,
                true,
                false,
                false,
                false,
                null,
                "Data",
                false,
                typeof(EntityIdentifierType.Kind),
                false,
                false,
                false,
                false,
                false,
                false,
                false,
                true,
                true,
                false
            );

            // The lambda just before the final null gives a value per object. For IsStaticEntity
            // it is a constant false, while descriptors for properties with computed defaults call
            // the matching DefaultValue member on the entity.
            IsStaticEntityPropertyDescriptor = new(
                new PropertyDescriptorInfo(
                    PropertyType.Boolean,
                    "IsStaticEntity",
                    "Is Static Entity",
                    null,
                    "Advanced",
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    o => false,
                    null
                ),
                o => AbstractEntity.IsStaticEntityPropertyMetadata, 
                obj => {
                    return obj.IsStaticEntity;
                }, (obj, val) => {
                    obj.IsStaticEntity = val;
                }
            );

            UpdateBehaviorPropertyDescriptor = new(
                new PropertyDescriptorInfo(
                    PropertyType.Enumeration,
                    "UpdateBehavior",
                    "Update Behavior",
                    null,
                    "Advanced",
                    false,
                    false,
                    false,
                    true,
                    false,
                    false,
                    false,
                    o => ((AbstractEntity)o).UpdateBehaviorDefaultValue,
                    null
                ),
                o => AbstractEntity.UpdateBehaviorPropertyMetadata, 
                obj => {
                    return obj.UpdateBehavior;
                }, (obj, val) => {
                    obj.UpdateBehavior = val;
                }
            );

            ExposeProcessEventsPropertyDescriptor = new(
                new PropertyDescriptorInfo(
                    PropertyType.Boolean,
                    "ExposeProcessEvents",
                    "Expose Process Events",
                    null,
                    "Advanced", 
                    false,
                    false,
                    false,
                    true,
                    false,
                    false,
                    false,
                    o => ((AbstractEntity)o).ExposeProcessEventsDefaultValue,
                    null
                ),
                o => AbstractEntity.ExposeProcessEventsPropertyMetadata, 
                obj => {
                    return obj.ExposeProcessEvents;
                }, (obj, val) => {
                    obj.ExposeProcessEvents = val;
                }
            );

            // Its default follows IsMultitenantDefaultValue, so a static or a client entity
            // reports No and any other entity reports Inherited.
            IsMultitenantPropertyDescriptor = new(
                new PropertyDescriptorInfo(
                    PropertyType.Enumeration,
                    "IsMultitenant",
                    "Is Multi-tenant",
                    null,
                    "Advanced",
                    false,
                    false,
                    false,
                    true,
                    false,
                    false,
                    false,
                    o => ((AbstractEntity)o).IsMultitenantDefaultValue,
                    null
                ),
                o => AbstractEntity.IsMultitenantPropertyMetadata, 
                obj => {
                    return obj.IsMultitenant;
                }, (obj, val) => {
                    obj.IsMultitenant = val;
                }
            );

            // Unlike the other descriptors, the metadata lambda here calls the virtual accessor on
            // the object, so a subclass's replacement metadata is what this descriptor reports.
            ShowTenantIdentifierPropertyDescriptor = new(
                new PropertyDescriptorInfo(
                    PropertyType.Boolean,
                    "ShowTenantIdentifier",
                    "Show Tenant Identifier",
                    null,
                    "Advanced",
                    false,
                    false,
                    false,
                    true,
                    false,
                    false,
                    false,
                    o => false,
                    null
                ),
                o => ((AbstractEntity)o).GetShowTenantIdentifierPropertyMetadata(),
                obj => {
                    return obj.ShowTenantIdentifier;
                }, (obj, val) => {
                    obj.ShowTenantIdentifier = val;
                }
            );

            UseTranslationsPropertyDescriptor = new(
                new PropertyDescriptorInfo(
                    PropertyType.Boolean,
                    "UseTranslations",
                    "Use Translations",
                    null,
                    "Advanced",
                    false,
                    false,
                    false,
                    true,
                    true,
                    false,
                    false,
                    o => false,
                    null
                ),
                o => AbstractEntity.UseTranslationsPropertyMetadata,
                obj => {
                    return obj.UseTranslations;
                }, (obj, val) => {
                    obj.UseTranslations = val;
                }
            );

            // The default follows ExposeReadOnlyDefaultValue: true for a non-static entity, false
            // for a static one.
            ExposeReadOnlyPropertyDescriptor = new(
                new PropertyDescriptorInfo(
                    PropertyType.Boolean,
                    "ExposeReadOnly",
                    "Expose Read Only",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    true,
                    false,
                    false,
                    o => ((AbstractEntity)o).ExposeReadOnlyDefaultValue,
                    null
                ),
                o => AbstractEntity.ExposeReadOnlyPropertyMetadata, 
                obj => {
                    return obj.ExposeReadOnly;
                }, (obj, val) => {
                    obj.ExposeReadOnly = val;
                }
            );

            PrettyNamePropertyDescriptor = new(
                new PropertyDescriptorInfo(
                    PropertyType.Text,
                    "PrettyName",
                    "Label",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    false,
                    true,
                    false,
                    o => null,
                    null
                ),
                o => AbstractEntity.PrettyNamePropertyMetadata, 
                obj => {
                    return obj.PrettyName;
                }, (obj, val) => {
                    obj.PrettyName = val;
                }, 
                false
            );

            PrettyNamePluralPropertyDescriptor = new(
                new PropertyDescriptorInfo(
                    PropertyType.Text,
                    "PrettyNamePlural",
                    "Label (plural)",
                    null,
                    null,
                    false,
                    false,
                    false,
                    true,
                    false,
                    true,
                    false,
                    o => null,
                    null
                ),
                o => AbstractEntity.PrettyNamePluralPropertyMetadata, 
                obj => {
                    return obj.PrettyNamePlural;
                }, (obj, val) => {
                    obj.PrettyNamePlural = val;
                }, 
                false
            );

            IsClientEntityPropertyDescriptor = new(
                new PropertyDescriptorInfo(
                    PropertyType.Boolean,
                    "IsClientEntity",
                    "IsClientEntity",
                    null,
                    null,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    false,
                    o => false,
                    null
                ),
                o => AbstractEntity.IsClientEntityPropertyMetadata, 
                obj => {
                    return obj.IsClientEntity;
                }, (obj, val) => {
                    obj.IsClientEntity = val;
                }
            );

            // The default comes from IsRestrictedInQueriesDefaultValue, so it is true for an
            // entity in a library module and false elsewhere. Because it reads OwnerESpace, the
            // entity must have an owning module when this default is asked for.
            IsRestrictedInQueriesPropertyDescriptor = new(
                new PropertyDescriptorInfo(
                    PropertyType.Boolean,
                    "IsRestrictedInQueries",
                    "Is Restricted In Queries",
                    null,
                    "Advanced",
                    false,
                    false,
                    false,
                    true,
                    false,
                    false,
                    false,
                    o => ((AbstractEntity)o).IsRestrictedInQueriesDefaultValue,
                    null
                ),
                o => AbstractEntity.IsRestrictedInQueriesPropertyMetadata, 
                obj => {
                    return obj.IsRestrictedInQueries;
                }, (obj, val) => {
                    obj.IsRestrictedInQueries = val;
                }
            );
        }

        void InitializeDefaultValues()
        {
            // Each property is replaced only while it still holds the type's zero value, so a
            // value set before this call is kept. The defaults depend on IsStaticEntity and
            // IsClientEntity, so this must run after both are set. For a static entity
            // ExposeReadOnly stays false and IsMultitenant becomes No.
            if (UpdateBehavior == UpdateEntityBehaviorType.Update)
                UpdateBehavior = UpdateBehaviorDefaultValue;
            // For a new regular entity ExposeProcessEvents starts false and its default is also
            // false, so this assignment changes nothing and the setter returns early without an
            // undo entry.
            if (!ExposeProcessEvents)
                ExposeProcessEvents = ExposeProcessEventsDefaultValue;
            // Example: a regular entity starts at Inherited and its default is Inherited, so
            // nothing changes. A client entity also starts at Inherited but its default is No, so
            // SetIsMultitenant records the change.
            if (IsMultitenant == BooleanWithInheritance.Inherited)
                IsMultitenant = IsMultitenantDefaultValue;
            // For a non-static entity the zero value false is replaced by true, and the setter
            // records an undo entry inside the constructor's write lock.
            if (!ExposeReadOnly)
                ExposeReadOnly = ExposeReadOnlyDefaultValue;
            // This reads OwnerESpace, so the module must already be reachable from the parent when
            // a constructor calls this method.
            if (!IsRestrictedInQueries)
                IsRestrictedInQueries = IsRestrictedInQueriesDefaultValue;
        }

        /// <summary>
        /// Used for new entities created under a parent. The kind flags and then the defaults are
        /// applied inside one write lock, in that order.
        /// </summary>
        protected AbstractEntity(AbstractObject parent, bool isStaticEntity, bool isClientEntity) : base(parent)
        {
            // Every constructor starts the action list at the shared empty collection, which
            // IParent AddChild or InitializeCollectionDuringLoad later swaps for a real
            // collection.
            _entityActions = Collections.EmptyCollection<AbstractEntityAction>();

            // The lock is taken before the setters, which enter it again themselves. The finally
            // block releases it even if a setter or a default throws.
            EnterWriteLock();
            try
            {
                // Set the entity kind before InitializeDefaultValues, because the IsMultitenant
                // and ExposeReadOnly defaults are computed from it.
                IsStaticEntity = isStaticEntity;
                IsClientEntity = isClientEntity;

                //Set the default values of the properties if they were not explicitly set
                InitializeDefaultValues();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Sets no kind flags and applies no defaults here. This class's fields keep their zero
        /// values until loading or some later code sets them.
        /// </summary>
        protected AbstractEntity(ObjectKey key) : base(key)
        {
            _entityActions = Collections.EmptyCollection<AbstractEntityAction>();
        }

        /// <summary>
        /// Same steps as the parent-only constructor, except that the caller supplies the key.
        /// </summary>
        protected internal AbstractEntity(AbstractObject parent, ObjectKey key, bool isStaticEntity, bool isClientEntity) : base(parent, key)
        {
            _entityActions = Collections.EmptyCollection<AbstractEntityAction>();

            EnterWriteLock();
            try
            {
                IsStaticEntity = isStaticEntity;
                IsClientEntity = isClientEntity;

                //Set the default values of the properties if they were not explicitly set
                InitializeDefaultValues();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        #region Serialization

        /// <summary>
        /// Rebuilds an entity from an undo stream. Unlike the parent constructors it computes no
        /// defaults, because every field value comes from the stream.
        /// </summary>
        protected AbstractEntity(IUndoDeserializer reader) : base(reader)
        {
            _entityActions = Collections.EmptyCollection<AbstractEntityAction>();

            // Fields are read in exactly the order Serialize writes them. Adding, removing or
            // reordering a field here needs the same change in Serialize, or every later field is
            // read from the wrong bytes.
            reader.Read(out _isStaticEntity);
            reader.Read(out _updateBehavior);
            reader.Read(out _exposeProcessEvents);
            reader.Read(out _isMultitenant);
            reader.Read(out _showTenantIdentifier);
            reader.Read(out _useTranslations);
            reader.Read(out _exposeReadOnly);
            reader.Read(out _prettyName);
            reader.Read(out _prettyNamePlural);
            reader.Read(out _isClientEntity);
            reader.Read(out _isRestrictedInQueries);
            // The child slots are read straight into their fields, so no undo record is made and
            // no AddChild handler or collection event runs for them.
            reader.Read(out _viewData);
            reader.Read(out _entityActions);
            // A null collection from the stream becomes the shared empty collection again, so
            // later code can enumerate EntityActions without a null check.
            if (_entityActions == null)
                _entityActions = Collections.EmptyCollection<AbstractEntityAction>();
            reader.Read(out _identifierType);
        }

        /// <summary>
        /// Writes this class's fields in the same order the IUndoDeserializer constructor reads
        /// them, each write gated by writer.ShouldSerialize on the property's or collection's
        /// metadata.
        /// </summary>
        public override void Serialize(IBinarySerializer writer)
        {
            // The base fields are written first, matching base(reader) running before this class's
            // reads in the deserializing constructor.
            base.Serialize(writer);

            if (writer.ShouldSerialize(IsStaticEntityPropertyMetadata))
				writer.Write(_isStaticEntity);
			if (writer.ShouldSerialize(UpdateBehaviorPropertyMetadata))
				writer.Write(_updateBehavior);
			if (writer.ShouldSerialize(ExposeProcessEventsPropertyMetadata))
				writer.Write(_exposeProcessEvents);
			if (writer.ShouldSerialize(IsMultitenantPropertyMetadata))
				writer.Write(_isMultitenant);
			if (writer.ShouldSerialize(GetShowTenantIdentifierPropertyMetadata()))
				writer.Write(_showTenantIdentifier);
			if (writer.ShouldSerialize(UseTranslationsPropertyMetadata))
				writer.Write(_useTranslations);
			if (writer.ShouldSerialize(ExposeReadOnlyPropertyMetadata))
				writer.Write(_exposeReadOnly);
			if (writer.ShouldSerialize(PrettyNamePropertyMetadata))
				writer.Write(_prettyName);
			if (writer.ShouldSerialize(PrettyNamePluralPropertyMetadata))
				writer.Write(_prettyNamePlural);
			if (writer.ShouldSerialize(IsClientEntityPropertyMetadata))
				writer.Write(_isClientEntity);
			if (writer.ShouldSerialize(IsRestrictedInQueriesPropertyMetadata))
				writer.Write(_isRestrictedInQueries);
			if (writer.ShouldSerialize(ViewDataCollectionMetadata))
				writer.Write(ViewData);
			// The action collection is written as it stands, which may be the shared empty
			// placeholder when no action was ever added.
			if (writer.ShouldSerialize(EntityActionsCollectionMetadata))
				writer.Write(this.EntityActions);
			if (writer.ShouldSerialize(IdentifierTypeCollectionMetadata))
				writer.Write(IdentifierType);
        }

        #endregion

        #region Load

        /// <summary>
        /// Reads the XML attributes of every property except the two kind flags, which
        /// LoadCriticalPropertyAttributes reads. The values go straight into the fields, so loading
        /// produces no undo record and no update event.
        /// </summary>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);
            _updateBehavior = loader.GetEnum<UpdateEntityBehaviorType>(UpdateBehaviorPropertyMetadata);
            _exposeProcessEvents = loader.GetBoolean(ExposeProcessEventsPropertyMetadata);
            _isMultitenant = loader.GetEnum<BooleanWithInheritance>(IsMultitenantPropertyMetadata);
            _showTenantIdentifier = loader.GetBoolean(GetShowTenantIdentifierPropertyMetadata());
            _useTranslations = loader.GetBoolean(UseTranslationsPropertyMetadata);
            _exposeReadOnly = loader.GetBoolean(ExposeReadOnlyPropertyMetadata);
            _prettyName = loader.GetString(PrettyNamePropertyMetadata);
            _prettyNamePlural = loader.GetString(PrettyNamePluralPropertyMetadata);
            _isRestrictedInQueries = loader.GetBoolean(IsRestrictedInQueriesPropertyMetadata);
        }

        /// <summary>
        /// Like the other load method, it writes the fields directly and bypasses the setters.
        /// </summary>
        public override void LoadCriticalPropertyAttributes(IObjectSimpleAttributeReader loader)
        {
            base.LoadCriticalPropertyAttributes(loader);
            // The kind flags are loaded as critical attributes, separately from the other
            // properties, because defaults and kind-dependent logic read them.
            _isStaticEntity = loader.GetBoolean(IsStaticEntityPropertyMetadata);
            _isClientEntity = loader.GetBoolean(IsClientEntityPropertyMetadata);
        }

        #endregion

        #region Save

        /// <summary>
        /// Writes each property as an XML attribute when saver.ShouldSave agrees for this object
        /// and that metadata. Unlike loading, the two kind flags are saved in the same pass as the
        /// other properties.
        /// </summary>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, IsStaticEntityPropertyMetadata))
                saver.AddAttribute(IsStaticEntityPropertyMetadata, _isStaticEntity);
            if (saver.ShouldSave(this, UpdateBehaviorPropertyMetadata))
                saver.AddAttribute(UpdateBehaviorPropertyMetadata, _updateBehavior);
            if (saver.ShouldSave(this, ExposeProcessEventsPropertyMetadata))
                saver.AddAttribute(ExposeProcessEventsPropertyMetadata, _exposeProcessEvents);
            if (saver.ShouldSave(this, IsMultitenantPropertyMetadata))
                saver.AddAttribute(IsMultitenantPropertyMetadata, _isMultitenant);
            if (saver.ShouldSave(this, GetShowTenantIdentifierPropertyMetadata()))
                saver.AddAttribute(GetShowTenantIdentifierPropertyMetadata(), _showTenantIdentifier);
            if (saver.ShouldSave(this, UseTranslationsPropertyMetadata))
                saver.AddAttribute(UseTranslationsPropertyMetadata, _useTranslations);
            if (saver.ShouldSave(this, ExposeReadOnlyPropertyMetadata))
                saver.AddAttribute(ExposeReadOnlyPropertyMetadata, _exposeReadOnly);
            if (saver.ShouldSave(this, PrettyNamePropertyMetadata))
                saver.AddAttribute(PrettyNamePropertyMetadata, _prettyName);
            if (saver.ShouldSave(this, PrettyNamePluralPropertyMetadata))
                saver.AddAttribute(PrettyNamePluralPropertyMetadata, _prettyNamePlural);
            if (saver.ShouldSave(this, IsClientEntityPropertyMetadata))
                saver.AddAttribute(IsClientEntityPropertyMetadata, _isClientEntity);
            if (saver.ShouldSave(this, IsRestrictedInQueriesPropertyMetadata))
                saver.AddAttribute(IsRestrictedInQueriesPropertyMetadata, _isRestrictedInQueries);
        }

        /// <summary>
        /// Loads the three child collections in the same order SaveChildren writes them, each gated
        /// by loader.ShouldLoad on its collection metadata.
        /// </summary>
        protected override void InnerLoadChildren(IXmlDeserializer loader)
        {
            base.InnerLoadChildren(loader);
            if (loader.ShouldLoad(ViewDataCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.ViewData);
            if (loader.ShouldLoad(EntityActionsCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.EntityActions);
            if (loader.ShouldLoad(IdentifierTypeCollectionMetadata))
                loader.LoadChildren(this, CollectionIndex.IdentifierType);
        }

        public override void SaveChildren(IXmlSerializer saver)
        {
            base.SaveChildren(saver);
            if (saver.ShouldSave(this, ViewDataCollectionMetadata))
                saver.SaveChild(this, ViewDataCollectionMetadata, ViewData);
            // Actions are saved ordered by key, so the saved order does not depend on the order in
            // which actions were added or refreshed.
            if (saver.ShouldSave(this, EntityActionsCollectionMetadata))
                saver.SaveChildren(this, EntityActionsCollectionMetadata, this.EntityActions.OrderBy(o => o.Key), this.EntityActions.Count);
            if (saver.ShouldSave(this, IdentifierTypeCollectionMetadata))
                saver.SaveChild(this, IdentifierTypeCollectionMetadata, IdentifierType);
        }

        #endregion

        #region Merge

        /// <summary>
        /// After a merge, raises one property update for each property the merge set, in
        /// declaration order; wasSet answers per metadata object.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(IsStaticEntityPropertyMetadata)) OnPropertyUpdate(IsStaticEntityPropertyMetadata);
			if (wasSet(UpdateBehaviorPropertyMetadata)) OnPropertyUpdate(UpdateBehaviorPropertyMetadata);
			if (wasSet(ExposeProcessEventsPropertyMetadata)) OnPropertyUpdate(ExposeProcessEventsPropertyMetadata);
			if (wasSet(IsMultitenantPropertyMetadata)) OnPropertyUpdate(IsMultitenantPropertyMetadata);
			if (wasSet(GetShowTenantIdentifierPropertyMetadata())) OnPropertyUpdate(GetShowTenantIdentifierPropertyMetadata());
			if (wasSet(UseTranslationsPropertyMetadata)) OnPropertyUpdate(UseTranslationsPropertyMetadata);
			if (wasSet(ExposeReadOnlyPropertyMetadata)) OnPropertyUpdate(ExposeReadOnlyPropertyMetadata);
			if (wasSet(PrettyNamePropertyMetadata)) OnPropertyUpdate(PrettyNamePropertyMetadata);
			if (wasSet(PrettyNamePluralPropertyMetadata)) OnPropertyUpdate(PrettyNamePluralPropertyMetadata);
			if (wasSet(IsClientEntityPropertyMetadata)) OnPropertyUpdate(IsClientEntityPropertyMetadata);
			if (wasSet(IsRestrictedInQueriesPropertyMetadata)) OnPropertyUpdate(IsRestrictedInQueriesPropertyMetadata);
        }

        /// <summary>
        /// Copies each property from the matched foreign entity through the SetX methods with
        /// SetReason.Merge. Each copied change records undo and raises its update event, while
        /// values equal to the current ones are skipped by the setters.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            // The cast throws InvalidCastException if the match pairs this entity with an object
            // that is not an AbstractEntity.
            AbstractEntity foreignObject = (AbstractEntity)Match.ForeignObject;

            // Properties skipped by the match are collected so the caller knows which ones were
            // not merged.
            if (Match.SkipProperty(IsStaticEntityPropertyMetadata))
                skippedProperties.Add(IsStaticEntityPropertyMetadata);
            else
                SetIsStaticEntity(foreignObject.IsStaticEntity, SetReason.Merge);

            // The kind flags are merged in the same pass as the other properties; the setters do
            // not react to one another, and the follow-up work keyed on the flags sits in
            // RefreshState.
            if (Match.SkipProperty(UpdateBehaviorPropertyMetadata))
                skippedProperties.Add(UpdateBehaviorPropertyMetadata);
            else
                SetUpdateBehavior(foreignObject.UpdateBehavior, SetReason.Merge);

            if (Match.SkipProperty(ExposeProcessEventsPropertyMetadata))
                skippedProperties.Add(ExposeProcessEventsPropertyMetadata);
            else
                SetExposeProcessEvents(foreignObject.ExposeProcessEvents, SetReason.Merge);

            if (Match.SkipProperty(IsMultitenantPropertyMetadata))
                skippedProperties.Add(IsMultitenantPropertyMetadata);
            else
                SetIsMultitenant(foreignObject.IsMultitenant, SetReason.Merge);

            if (Match.SkipProperty(GetShowTenantIdentifierPropertyMetadata()))
                skippedProperties.Add(GetShowTenantIdentifierPropertyMetadata());
            else
                SetShowTenantIdentifier(foreignObject.ShowTenantIdentifier, SetReason.Merge);

            if (Match.SkipProperty(UseTranslationsPropertyMetadata))
                skippedProperties.Add(UseTranslationsPropertyMetadata);
            else
                SetUseTranslations(foreignObject.UseTranslations, SetReason.Merge);

            if (Match.SkipProperty(ExposeReadOnlyPropertyMetadata))
                skippedProperties.Add(ExposeReadOnlyPropertyMetadata);
            else
                SetExposeReadOnly(foreignObject.ExposeReadOnly, SetReason.Merge);

            if (Match.SkipProperty(PrettyNamePropertyMetadata))
                skippedProperties.Add(PrettyNamePropertyMetadata);
            else
                SetPrettyName(foreignObject.PrettyName, SetReason.Merge);

            if (Match.SkipProperty(PrettyNamePluralPropertyMetadata))
                skippedProperties.Add(PrettyNamePluralPropertyMetadata);
            else
                SetPrettyNamePlural(foreignObject.PrettyNamePlural, SetReason.Merge);

            if (Match.SkipProperty(IsClientEntityPropertyMetadata))
                skippedProperties.Add(IsClientEntityPropertyMetadata);
            else
                SetIsClientEntity(foreignObject.IsClientEntity, SetReason.Merge);

            if (Match.SkipProperty(IsRestrictedInQueriesPropertyMetadata))
                skippedProperties.Add(IsRestrictedInQueriesPropertyMetadata);
            else
                SetIsRestrictedInQueries(foreignObject.IsRestrictedInQueries, SetReason.Merge);

        }

        #endregion

        #region Refresh

        /// <summary>
        /// Adds verification messages for an identifier whose type does not resolve, for indexes
        /// covering the same attributes, and for an explicit multi-tenant Yes in an isolated
        /// module.
        /// </summary>
        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);
            if (GetIdentifier() != null)
            {
                var attrType = GetIdentifier().AttributeType;
                // The identifier is flagged when it has a type that does not resolve to a final
                // type.
                if (attrType != null && AbstractType.GetFinalType(attrType) == null)
                    addMessage(new VerifyMessage(GetIdentifier(), VerifyMessageId.InvalidEntity_IdType, Name));
            }
            //If it has indexes, check to see if there are none repeated
            IEnumerable<AbstractEntityIndex> entityIndices = GetEntityIndices();
            // With zero or one index there is nothing to compare.
            if (!entityIndices.IsEmptyOrSingle())
            {
                // The sequence is copied to a list so it can be indexed by position and read more
                // than once.
                List<AbstractEntityIndex> indexList = new List<AbstractEntityIndex>(entityIndices);
                // Each pair of indexes is compared once, so the cost grows with the square of the
                // index count. Indexes without attributes are skipped. After the first duplicate
                // found for a given index, the inner loop stops, so three identical indexes A, B,
                // C give messages for (A,B) and (B,C).
                for (int i = 0; i < indexList.Count - 1; i++)
                {
                    AbstractEntityIndex first = indexList[i];
                    // Example: for indexes A on Name, B with no attributes and C on Name, A is
                    // compared with C and one message names A and C, while B is never compared.
                    if(!first.GetIndexAttributes().IsEmpty())
                    {
                        for (int j = i + 1; j < indexList.Count; j++)
                        {
                            AbstractEntityIndex second = indexList[j];
                            if(!second.GetIndexAttributes().IsEmpty())
                            {
                                // Compared as sets of attributes through HasSameElements.
                                IEnumerable<AbstractEntityAttribute> firstSet = first.GetIndexAttributes().Select(idx => idx.GetAttribute());
                                IEnumerable<AbstractEntityAttribute> secondSet = second.GetIndexAttributes().Select(idx => idx.GetAttribute());
                                if(firstSet.HasSameElements(secondSet))
                                {
                                    // The message is attached to the entity, not to either index,
                                    // and names the entity and both indexes.
                                    addMessage(new VerifyMessage(this, VerifyMessageId.InvalidEntityIndex_DupIndexes, Name, first.Name, second.Name));
                                    break;
                                }
                            }
                        }
                    }

                }
            }

            // Only an explicit Yes is reported; Inherited is not.
            if (!IsReadOnly &&
                OwnerESpace.IsInIsolated &&
                IsMultitenant == BooleanWithInheritance.Yes)
                addMessage(new VerifyMessage(this, IsMultitenantPropertyDescriptor, VerifyMessageId.IsolatedModuleCannotUseMultitenant, IsMultitenantPropertyDescriptor.DisplayName, IsMultitenantPropertyDescriptor.GetStringRepresentation(this, IsMultitenant, false)));
        }

        /// <summary>
        /// Static takes precedence over client: an entity with both flags set reports Static, and
        /// only an entity with neither flag is Regular.
        /// </summary>
        public EntityKind EntityKind
        {
            get
            {
                return IsStaticEntity ? EntityKind.Static :
                    IsClientEntity ? EntityKind.InMemory :
                    EntityKind.Regular;
            }
        }

        protected void CheckKind(params EntityKind[] kinds)
        {
            // Debug-only check that this entity has one of the given kinds.
            DebugExtensions.MustBeTrue(kinds.AsSpan().Contains(EntityKind),
                "Object is not a " + kinds.StrCat(" or ") + " entity"
            );
        }

        /// <summary>
        /// Uses the same precedence as EntityKind: static first, then client, and otherwise the
        /// server entity interface.
        /// </summary>
        protected override Type V1Interface
        {
            get
            {
                return (IsStaticEntity ? typeof(IStaticEntity) : (IsClientEntity ? typeof(IClientEntity) : typeof(IServerEntity)));
            }
        }

        #endregion

        #region Verify

        public bool IsFromLibrary => OwnerESpace.IsLibraryEspace;

        /// <summary>
        /// True only for a ReferenceEntity whose parent reference is a library reference; every
        /// other entity type gives false.
        /// </summary>
        public bool IsReferenceEntityFromLibrary
        {
            get
            {
                ReferenceEntity re = this as ReferenceEntity;
                return re != null && re.Parent.ReferenceType.IsLibrary();
            }
        }

        /// <summary>
        /// Decided by runtime type alone.
        /// </summary>
        public bool IsFromExternalIntegration => this is CustomEntity;

        #endregion

        #region Entity Actions

        /// <summary>
        /// Static entities expose no create or change actions. Subclasses may override this, and
        /// RefreshEntityActions reads it for every action except Get.
        /// </summary>
        public virtual bool ExposeCreateAndChangeActions => !IsStaticEntity;

        public virtual bool IsFromExtension => false;

        /// <summary>
        /// True for an explicit Yes, or for Inherited inside a multi-tenant module. A reference
        /// entity cannot inherit, so Inherited counts as not multi-tenant for it.
        /// </summary>
        public virtual bool EffectiveIsMultitenant => IsMultitenant == BooleanWithInheritance.Yes ||
            (IsMultitenant == BooleanWithInheritance.Inherited && !(this is ReferenceEntity) && OwnerESpace.IsMultitenant);

        /// <summary>
        /// Only regular entities allow event triggers; static and client entities do not.
        /// </summary>
        public virtual bool AllowEventTriggers => !IsStaticEntity && !IsClientEntity;

        /// <summary>
        /// A multi-tenant entity takes one of two fixed icons, chosen by ShowTenantIdentifier. Any
        /// other entity gets its icon from its kind through the client and static flags.
        /// </summary>
        public override Icon Icon
        {
            get
            {
                if (EffectiveIsMultitenant)
                {
                    if (ShowTenantIdentifier)
                        return ModelExtensions.ToIcon("ServiceStudio.Framework/Images/EntityMTShow.ico");
                    return ModelExtensions.ToIcon("ServiceStudio.Framework/Images/EntityMT.ico");
                }
                return AbstractEntityKind.GetIconForEntity(IsClientEntity, IsStaticEntity);
            }
        }

        protected virtual bool NeedsEntityActions => true;

        public ActionType GetEntityAction<ActionType>() where ActionType : AbstractEntityAction
        {
            // SingleOrDefault throws if two actions of the same type exist.
            return EntityActions.OfType<ActionType>().SingleOrDefault();
        }

        private void CreateEntityActionIfNeeded<ActionType>(Func<ActionType> constructor) where ActionType: AbstractEntityAction
        {
            // An existing action is reused and only its parameters are refreshed; a new one is
            // constructed only when missing.
            ActionType action = GetEntityAction<ActionType>() ?? constructor();
            // RefreshParameters runs for new and existing actions alike, so every refresh pass
            // updates the parameters of each action that must exist.
            action.RefreshParameters();
        }

        /// <summary>
        /// Deletes at most one action of the type, since GetEntityAction returns the single match
        /// or null; if none exists, nothing happens.
        /// </summary>
        private void DeleteEntityActionIfNeeded<ActionType>() where ActionType:AbstractEntityAction
        {
            ActionType action = GetEntityAction<ActionType>();
            if (action != null)
            {
                action.Delete();
            }
        }

        private void RefreshEntityAction<ActionType>(bool mustExist, Func<ActionType> constructor) where ActionType: AbstractEntityAction
        {
            // Subclasses that need no entity actions have them all deleted, whatever the
            // conditions.
            if (mustExist && this.NeedsEntityActions)
            {
                CreateEntityActionIfNeeded(constructor);
            }
            else
            {
                DeleteEntityActionIfNeeded<ActionType>();
            }
        }

        /// <summary>
        /// For each action type, decides from the identifier, ExposeCreateAndChangeActions and
        /// IsClientEntity whether the action must exist, then creates or refreshes it, or deletes
        /// it. Example, before the bulk block: a regular entity with an identifier keeps Create,
        /// Get, CreateOrUpdate, Update, GetForUpdate and Delete, and a static entity keeps only
        /// Get.
        /// </summary>
        public void RefreshEntityActions()
        {
            RefreshEntityAction(this.ExposeCreateAndChangeActions,
                                () => new EntityActions.CreateEntity(this));
            // Get needs only an identifier, so it also exists for static entities and for entities
            // whose create and change actions are not exposed.
            RefreshEntityAction(this.GetIdentifier() != null,
                                () => new EntityActions.GetEntity(this));
            RefreshEntityAction(this.GetIdentifier() != null &&  this.ExposeCreateAndChangeActions,
                                () => new EntityActions.CreateOrUpdateEntity(this));
            // Without the bulk-actions block below, only client entities with an identifier keep
            // this action.
            RefreshEntityAction(this.GetIdentifier() != null && this.ExposeCreateAndChangeActions && this.IsClientEntity,
                                () => new EntityActions.CreateOrUpdateAllEntity(this));
            RefreshEntityAction(this.GetIdentifier() != null && this.ExposeCreateAndChangeActions,
                                () => new EntityActions.UpdateEntity(this));
            // GetForUpdate is the only identifier-based action that client entities never get.
            RefreshEntityAction(this.GetIdentifier() != null && this.ExposeCreateAndChangeActions && !this.IsClientEntity,
                                () => new EntityActions.GetEntityForUpdate(this));
            RefreshEntityAction(this.GetIdentifier() != null && this.ExposeCreateAndChangeActions,
                                () => new EntityActions.DeleteEntity(this));
            // Like Create, DeleteAll needs no identifier, unlike the other update and delete
            // actions.
            RefreshEntityAction(this.ExposeCreateAndChangeActions && this.IsClientEntity,
                                () => new EntityActions.DeleteAllEntity(this));

            // This runs after the unconditional calls above and wins over them. For a non-client
            // entity the earlier calls delete CreateOrUpdateAll and DeleteAll, and these calls
            // re-create them when bulk actions are available. With the feature unavailable, both
            // stay deleted.
            if (!IsClientEntity && ModelFeatures.ModelFeatures.CanBeLoaded(ModelFeatures.ModelFeatures.BulkEntityActions))
            {
                RefreshEntityAction(this.GetIdentifier() != null && this.ExposeCreateAndChangeActions,
                    () => new EntityActions.CreateOrUpdateAllEntity(this));
                RefreshEntityAction(this.ExposeCreateAndChangeActions,
                    () => new EntityActions.DeleteAllEntity(this)); 
            }
        }

        #endregion

        internal override void RefreshTypes()
        {
            base.RefreshTypes();
            // The new identifier type is not kept here; it is expected to attach itself to this
            // entity as IdentifierType through AddChild. Expressions that refer to the identifier
            // are rebound so they pick up the new type.
            if (GetIdentifier() != null && IdentifierType == null)
            {
                new EntityIdentifierType(this);
                GetIdentifier().ReferersOfType<ParsedExpression>().Apply(exp => exp.Rebind(null));
            }
            else if (GetIdentifier() == null && IdentifierType != null)
                IdentifierType.Delete();
            // Actions are refreshed after the identifier type change because several of them
            // depend on the identifier.
            RefreshEntityActions();
        }

        internal override void AddModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor> addUsage)
        {
            // Counts as multi-tenant when it says Yes or inherits from a multi-tenant module. This
            // matches EffectiveIsMultitenant, except for a reference entity left at Inherited.
            if (IsMultitenant == BooleanWithInheritance.Yes ||
                (IsMultitenant == BooleanWithInheritance.Inherited && OwnerESpace.IsMultitenant))
            {
                addUsage(ModelFeatures.ModelFeatures.MultiTenant, IsMultitenantPropertyDescriptor);
            }

            // A client entity in a reactive module counts as using the offline feature, except in
            // library modules. That usage is reported with no property descriptor.
            if (IsClientEntity && OwnerESpace.IsReactiveEspace && !OwnerESpace.IsLibraryEspace)
            {
                addUsage(ModelFeatures.ModelFeatures.ReactiveOffline, null);
            }

            base.AddModelFeaturesUsages(addUsage);
        }

        #region IObjectWithWritableName impl

        /// <summary>
        /// Goes through the name descriptor rather than a field, so a rename from this interface
        /// takes the same path as an edit in the property grid.
        /// </summary>
        void IObjectWithWritableName.SetName(string value)
        {
            GetNamePropertyDescriptor().SetValue(this, value);
        }

        bool IObjectWithWritableName.NameIsOptional => false;
        PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => GetNamePropertyDescriptor();

        #endregion

        public override IEnumerable<AbstractAttribute> GetAttributes()
        {
            return EntityAttributes.Cast<AbstractAttribute>();
        }

        #region RefreshState

        /// <summary>
        /// Runs after properties change; wasSet tells which metadata were set and reason tells why.
        /// Each block reacts to one group of properties, and order matters: identifier and kind
        /// changes rebuild types and actions before the tenant attribute and identifier checks read
        /// them.
        /// </summary>
        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.RefreshState(reason, wasSet, additionalDataGetter);

            // Name changes during load, or in unregistered modules, do not invalidate expression
            // previews.
            if (!OwnerESpace.IsLoading && !ESpaceInstances.IsUnregisteredESpace(OwnerESpace) && wasSet(GetNamePropertyMetadata()))
                this.InvalidateDependentExpressionPreviews();

            // Deleted entities are not rebuilt.
            if (!IsZombie)
            {
                // A change to the identifier attribute, the static flag or the client flag can
                // change whether an identifier type should exist and which actions should exist,
                // so both are rebuilt, and each attribute then drops properties that no longer
                // apply and refreshes its view.
                if (wasSet(IdentifierAttributePropertyDescriptor.GetMetadata(this)) ||
                    wasSet(IsStaticEntityPropertyMetadata) ||
                    wasSet(IsClientEntityPropertyMetadata))
                {
                    RefreshTypes();
                    EntityAttributes.Apply(a =>
                    {
                        a.RemoveInvalidProperties();
                        a.ForceViewRefresh();
                    });
                    SynchronizeEvents();
                }
            }

            // Turning multi-tenancy off also clears ShowTenantIdentifier, which is read-only while
            // not multi-tenant.
            if (wasSet(IsMultitenantPropertyMetadata) && !EffectiveIsMultitenant)
            {
                // This assignment goes through the setter, so it records undo and raises its own
                // ShowTenantIdentifier update event.
                ShowTenantIdentifier = false;
            }

            // Merge re-checks the tenant attribute even when the flag itself was not set, because
            // the merged attributes may disagree with the flag.
            if (wasSet(GetShowTenantIdentifierPropertyMetadata()) || reason == RefreshReason.MergedObject)
            {
                if (ShowTenantIdentifier)
                {
                    if (!EntityAttributes.Any(attr => attr.IsTenantIdAttribute))
                    {
                        // The tenant attribute is created only when none exists yet, so re-running
                        // this on merge or on a repeated toggle never adds a second one.
                        AbstractEntityAttribute attribute = CreateAttribute((LocalKeyValue)363, "Tenant_Id");
                        attribute.Type = OwnerESpace.GetTenantIdentifierType();
                        attribute.DeleteRule = DeleteRule.Restrict;
                        // The tenant attribute goes first, unless it is the only attribute.
                        if (!EntityAttributes.IsSingle())
                        {
                            attribute.MoveToNewAbsoluteIndex(0);
                        }
                    }
                }
                else
                {
                    // Only the first tenant attribute found is deleted.
                    var tenantIdAttribute = EntityAttributes.FirstOrDefault(attr => attr.IsTenantIdAttribute);
                    if (tenantIdAttribute != null)
                        tenantIdAttribute.Delete();
                }
                // Event consumers are resynchronised after the attribute list may have changed,
                // whichever branch ran.
                SynchronizeEvents();
            }

            if (wasSet(IsMultitenantPropertyMetadata) && EffectiveIsMultitenant)
            {
                // Looks for a user attribute named Tenant_Id that is not the tenant identifier
                // attribute; Tenant_Id is also the name the tenant attribute created above
                // receives.
                var tenantIdAttr = EntityAttributes.FirstOrDefault(attr => attr.Name == "Tenant_Id" && !attr.IsTenantIdAttribute);
                if (tenantIdAttr != null)
                {
                    // Re-applying the current name is expected to give the attribute a different,
                    // non-clashing name. The check after it asserts that a user attribute called
                    // Tenant_Id no longer shares the name of the tenant identifier attribute once
                    // the entity is multi-tenant.
                    tenantIdAttr.SetName(tenantIdAttr.Name);
                    DebugExtensions.MustNotBeEqualTo(tenantIdAttr.Name, "Tenant_Id");
                }
            }

            // Entity actions are refreshed only when one of these two flags was set; other
            // property changes handled here do not trigger it.
            if (wasSet(ExposeReadOnlyPropertyMetadata) ||
                wasSet(ExposeProcessEventsPropertyMetadata))
            {
                RefreshEntityActions();
            }

            // Reacts to a change of the identifier attribute.
            if (wasSet(IdentifierAttributePropertyDescriptor.GetMetadata(this)))
            {
                // Identifier is always mandatory
                if (GetIdentifier() != null)
                {
                    GetIdentifier().IsMandatory = true;
                    // Static entities only have one autonumber attribute
                    if (IsStaticEntity)
                    {
                        // A static entity allows auto number only on its identifier, so it is
                        // cleared on the others.
                        EntityAttributes.Where(attr => !attr.IsIdentifierAttribute).Apply(attr => attr.TrySetIsAutoNumber(false));
                    }
                    // This relies on IdentifierType being set. For a live entity, the RefreshTypes
                    // call earlier in this same method creates it when an identifier exists.
                    IdentifierType.OnIdentifierChanged();
                }
            }

            // A rename resynchronises event consumers.
            if (wasSet(GetNamePropertyMetadata()))
            {
                SynchronizeEvents();
            }
            if (wasSet(IsStaticEntityPropertyMetadata))
            {
                // Static and meta entities are listed under different scope aggregators, so only
                // the matching one is invalidated.
                if (IsMetaObject)
                    OwnerESpace.InvalidateAggregatorScopeEntryChildrenGeneration("MetaEntities");
                else
                    OwnerESpace.InvalidateAggregatorScopeEntryChildrenGeneration("Entities");
            }
        }

        protected void StripStaticRecords()
        {
            // The static records are queried again on each pass, because Delete changes the
            // collection being read.
            while (!GetStaticRecords().IsEmpty())
                GetStaticRecords().First().Delete();
        }

        /// <summary>
        /// Hides kind-specific properties. Example: UseTranslations shows only on static entities,
        /// ExposeReadOnly only on non-static ones, and UpdateBehavior and ExposeProcessEvents only
        /// on regular entities.
        /// </summary>
        internal override bool PropertyIsUserVisible(PropertyDescriptor prop)
        {
            if (prop == IsMultitenantPropertyDescriptor ||
                prop == ShowTenantIdentifierPropertyDescriptor)
            {
                // Static and client entities are never shown as multi-tenant capable.
                bool mayBeMultitenant = !IsStaticEntity && !IsClientEntity;
                // Example: in a module where the multi-tenant feature can be used, a regular
                // entity shows both tenant properties even when IsMultitenant is No.
                if (ModelFeatures.ModelFeatures.CanBeUsedInServer(ModelFeatures.ModelFeatures.MultiTenant, OwnerESpace))
                {
                    return mayBeMultitenant;
                }
                else
                {
                    // Where the feature cannot be used, the properties still show while the entity
                    // is or inherits multi-tenant, so an existing setting stays visible.
                    if (IsMultitenant == BooleanWithInheritance.Yes ||
                        (IsMultitenant == BooleanWithInheritance.Inherited && OwnerESpace.IsMultitenant))
                        return mayBeMultitenant;
                    else
                        return false;
                }
            }

            if (prop == ExposeProcessEventsPropertyDescriptor ||
                prop == UpdateBehaviorPropertyDescriptor)
                return !IsStaticEntity && !IsClientEntity;
            if (prop == ExposeReadOnlyPropertyDescriptor)
                return !IsStaticEntity;
            if (prop == UseTranslationsPropertyDescriptor)
                return IsStaticEntity;

            return base.PropertyIsUserVisible(prop);
        }

        /// <summary>
        /// Anything the base marks read-only stays read-only; apart from that, ShowTenantIdentifier
        /// is the only property this class can make read-only.
        /// </summary>
        internal override bool PropertyIsReadOnly(PropertyDescriptor prop)
        {
            if (base.PropertyIsReadOnly(prop))
                return true;

            // ShowTenantIdentifier can be edited only while the entity is effectively
            // multi-tenant.
            if (prop == ShowTenantIdentifierPropertyDescriptor)
                return !EffectiveIsMultitenant;

            return false;
        }

        public override bool ExcludeFromScope(AbstractObject context, PropertyDescriptor propertyInEdition)
        {
            // Non-static entities are excluded from scope, so only static entities appear here.
            return !IsStaticEntity;
        }

        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);
            if (collection == this.GetAttributesCollectionMetadata())
            {
                // Event consumers and data set sources follow the attribute list only when
                // attributes are added or removed; a move only needs diagram links redrawn.
                if (reason == UpdateReason.ChildCreated || reason == UpdateReason.ChildDeleted)
                {
                    SynchronizeEvents();
                    // The referers are copied to an array before each source resynchronises, the
                    // same guard SynchronizeEvents uses against a changing referer list.
                    this.ReferersOfType<DataSetOperations.AddSource>().ToArray().Apply(sourceOp => sourceOp.SynchronizePreviewAttributesWithSource());
                }
                // ChildUpdated is not in this list, so editing an attribute in place does not
                // redraw diagram links.
                if (reason == UpdateReason.ChildCreated || reason == UpdateReason.ChildDeleted || reason == UpdateReason.ChildMoved)
                    this.ReferersOfType<Nodes.DiagramEntity>().SelectMany(de => de.Links).Apply(relationship => relationship.ForceViewRefresh());
            }
        }

        internal void SynchronizeEvents()
        {
            // The referers are copied to an array first, because the handlers may change the
            // referer list while it is being enumerated.
            this.ReferersOfType<IEventConsumer>().ToArray().Apply(obj => obj.OnSynchronizeEvent());
        }

        public override void OnAfterInit()
        {
            base.OnAfterInit();
            // Static entities get no sample record.
            if (!IsStaticEntity)
                CreateSampleRecord();
        }

        /// <summary>
        /// Regenerates the labels from the new name unless they were customised, then rewrites list
        /// sort expressions. The sort rewrite runs for every reason, merge included.
        /// </summary>
        protected override void OnBeforeNameChange(string oldName, string newName, SetReason reason)
        {
            base.OnBeforeNameChange(oldName, newName, reason);
            // Merge brings labels from the other side, so during merge they are not regenerated
            // from the name.
            if (reason != SetReason.Merge)
            {
                // Decide whether the plural still tracks the singular before PrettyName changes,
                // because the comparison uses the old label. For example, a plural that equals
                // ToPlural of the old label, or an empty plural, is regenerated from the new
                // label; a plural the user edited by hand is kept.
                bool prettyNameIsPlural = PrettyNamePlural.IsEmpty() ||
                    (!PrettyName.IsEmpty() && PrettyNamePlural == Pluralizer.ToPlural(PrettyName));
                // Example: naming a new entity Customer sets PrettyName only if it is still empty.
                // Renaming Customer to Client replaces PrettyName only while it is empty or still
                // equals the label computed from Customer.
                if (oldName.IsEmpty())
                {
                    if(PrettyName.IsEmpty())
                        PrettyName = newName.CalculatePrettyNameAllowingInvalidChars();
                }
                else if (PrettyName.IsEmpty() || PrettyName == oldName.CalculatePrettyNameAllowingInvalidChars())
                {
                    PrettyName = newName.CalculatePrettyNameAllowingInvalidChars();
                }
                // Uses the flag computed before PrettyName changed, while the new plural is
                // derived from PrettyName as it stands after the steps above.
                if (prettyNameIsPlural)
                {
                    PrettyNamePlural = Pluralizer.ToPlural(PrettyName);
                }
            }
            FixListSortColumn(oldName, newName);
        }

        /// <summary>
        /// Rewrites dynamic sort expressions in the module that refer to this entity's old name,
        /// through the IntelliWarp provider, and reports each affected object.
        /// </summary>
        private void FixListSortColumn(string oldName, string newName)
        {
            // A first-time naming has no old name to replace in sort expressions.
            if (oldName == null)
            {
                return;
            }

            // Nothing is rewritten in a module that does not track changes.
            if (!OwnerESpace.TrackChanges)
            {
                return;
            }

            AbstractEntity oldNameEntity = OwnerESpace.GetAllLoadedChildrenOfType<AbstractEntity>()
                .FirstOrDefault(ent=> ent != this && ent.Name == oldName);
            // Sort columns that still refer to the old name may belong to that other entity, so
            // they are left alone.
            if (oldNameEntity != null) return; //Don't do anything, another entity has the same name

            // Attribute names map to themselves because only the entity name changes here. A
            // duplicate attribute name would make ToDictionary throw.
            Dictionary<string, string> atributesMap = this.EntityAttributes.ToDictionary(attr => attr.Name, attr => attr.Name);

            // The aggregator is fetched before the provider call because the local function below
            // uses it for each affected object.
            IBaseAggregatorPresenter aggregator = Runtime.Instance.GetAggregator(OwnerESpace);

            ILegacyIntelliWarp legacyIntelliWarp = this.GetIntelliWarpProvider();
            
            // With no provider, nothing is rewritten and no objects are reported as affected.
            legacyIntelliWarp?.FixListSortColumn(
                OwnerESpace, 
                DynamicSortReplacementHelpers.GetReplacementsInDynamicSortFunc(oldName, newName, atributesMap), 
                out var affectedObjects).Apply(AddAffectedObject);
            return;

            // Each affected object gets the stars animation and is registered with the undo
            // manager as a change operation of its kind.
            void AddAffectedObject(AbstractObject obj)
            {
                aggregator.StartStarsAnimation(obj);
                UndoManager.RegisterIntelliwarpOperation(aggregator, Pair.Create(LegacyIntelliWarpOperationType.Change,
                        obj.AbstractObjectKind));
            }
        }

        #endregion

        #region IModelObjectWithName Members

        /// <summary>
        /// The setter goes through the name descriptor, the same path as
        /// IObjectWithWritableName.SetName.
        /// </summary>
        string IModelObjectWithName.Name
        {
            get { return Name; }
            set { GetNamePropertyDescriptor().SetValue(this, value); }
        }
        #endregion

        #region IStructureType Members
        /// <summary>
        /// The cast assumes every entity attribute also implements IStructureField; one that does
        /// not makes enumeration throw.
        /// </summary>
        IEnumerable<IStructureField> IStructureType.Fields
        {
            get { return EntityAttributes.Cast<IStructureField>(); }
        }

        bool IStructureType.IsAnonymous
        {
            get { return false; }
        }

        IStructureField IStructureType.Identifier
        {
            // Null when there is no identifier; an identifier that is not an IStructureField makes
            // the cast throw.
            get { return (IStructureField)GetIdentifier(); }
        }

        IStructureField IStructureType.LabelOrFirstAttribute
        {
            get { return this.GetLabelOrFirstSmallTextAttribute(); }
        }

        #region IDataSource members

        public override IEnumerable<IDataSourceAttribute> PreviewableAttributes => EntityAttributes.Cast<IDataSourceAttribute>();
        public override bool IsAllowedInJoins => true;

        #endregion

        bool IStructureType.IsStaticEntity
        {
            get { return IsStaticEntity; }
        }

        #endregion

        #region Convert Client-Service

        /// <summary>
        /// A client entity never has a linked client entity. For any other entity this reads
        /// ServerEntity of each entity in the module, so its cost grows with the number of
        /// entities.
        /// </summary>
        public AbstractEntity LinkedClientEntity
        {
            get
            {
                if (IsClientEntity)
                    return null;
                // Looks for a client entity whose ServerEntity resolves back to this one.
                return OwnerESpace.Entities.FirstIfSingleOrDefault((Entity ent) => ent.ServerEntity == this);
            }
        }

        public AbstractEntity ServerEntity {
            get
            {
                // Only a client entity whose identifier is typed with another, non-client entity's
                // identifier type has a server entity.
                if (!IsClientEntity || GetIdentifier() == null)
                    return null;

                // Example: client entity LocalOrder whose identifier is typed with Order's
                // identifier type returns Order; if that type belongs to another client entity,
                // the result is null.
                EntityIdentifierType EntityIdentifierType = GetIdentifier().AttributeType as EntityIdentifierType;
                if (EntityIdentifierType == null || EntityIdentifierType.Parent.IsClientEntity)
                    return null;

                var serverEntity = EntityIdentifierType.Parent;

                return serverEntity;
            }
        }

        /// <summary>
        /// Delete rules apply only to regular entities.
        /// </summary>
        internal bool SupportsDeleteRule
        {
            get { return !IsClientEntity && !IsStaticEntity; }
        }

        internal bool SupportsAutoNumberConfiguration(AutoNumber autoNumberValue)
        {
            if (IsClientEntity)
            {
                // Client entities allow UseExpression but not Yes; server entities the other way
                // round.
                return autoNumberValue.IsOneOf(AutoNumber.No, AutoNumber.UseExpression);
            }
            else
            {
                return autoNumberValue.IsOneOf(AutoNumber.No, AutoNumber.Yes);
            }
        }

        /// <summary>
        /// Example: an entity whose base text is Customer prints Customer (Server Entity). Static
        /// entities also print Server Entity, because only the client flag is tested.
        /// </summary>
        public override string ToString()
        {
            return base.ToString() + (IsClientEntity ? " (Client Entity)" : " (Server Entity)");
        }

        /// <summary>
        /// Offered only in mobile modules, for a server entity that has no client copy yet.
        /// </summary>
        public bool AllowToCopyToClientEntity =>
            OwnerESpace.IsMobileEspace && !IsClientEntity && LinkedClientEntity == null;

        #endregion

        #region IStructureType Members
        /// <summary>
        /// The icon file of the current Icon, which depends on multi-tenancy and on the entity
        /// kind.
        /// </summary>
        string IStructureType.Icon => Icon.ImageFile;
        #endregion

        #region Fix on import

        /// <summary>
        /// Adjusts the entity's kind to fit where it was imported or pasted: the target folder's
        /// name decides, and outside a folder the module type decides.
        /// </summary>
        internal override void FixOnImport(ServiceStudio.Import.Importer importer, IImportTarget target)
        {
            base.FixOnImport(importer, target);
            if (target is IFolder)
            {
                var folder = (target as IFolder);
                // Import into an Entities or Database folder forces a server entity; Local Storage
                // converts imported server entities into client ones.
                if (folder.Name == "Entities")
                {
                    IsClientEntity = false;
                }
                else if (folder.Name == "Database")
                {
                    IsClientEntity = false;
                }
                else if (folder.Name == "Local Storage")
                {
                    // If several imported entities reach this call, the first pass converts every
                    // root server entity, so later passes find none and return early.
                    FixClientEntities(importer);
                }
            }
            else
            {
                // Outside a folder, client entities are kept only in mobile modules.
                if (!OwnerESpace.IsMobileEspace)
                    IsClientEntity = false;
            }
        }


        /// <summary>
        /// The prefix of the name a client entity copied from a server entity gets (as the model names
        /// other local copies, "Local" plus the original name).
        /// </summary>
        public const string ClientEntityNamePrefix = "Local";

        /// <summary>
        /// Converts every imported root server entity into a client entity, keeping the attributes
        /// a registered selector picks or, when no selector service exists, all of them.
        /// </summary>
        private void FixClientEntities(ServiceStudio.Import.Importer importer)
        {
            // Only root imported objects are considered, so entities nested inside other imported
            // objects are not converted here.
            List<AbstractEntity> serverEntities = importer.RootImportedObjects.OfType<AbstractEntity>()
                                                    .Where(entity => !entity.IsClientEntity).ToList();
            if (serverEntities.IsEmpty())
                return;

            IEnumerable<IClientEntityCreationAttrSelector> optionsSelectors =
                AutoRegistryDependency.Get<IClientEntityCreationAttrSelector>();
            
            IDictionary<string, ICollection<string>> entityAttributesToKeep = null;
            if (optionsSelectors != null)
            {
                // An empty registration list gives a null selector and ends in
                // AbortCommandException below. More than one registered selector makes
                // SingleOrDefault throw.
                IClientEntityCreationAttrSelector selector = optionsSelectors.SingleOrDefault();
                if (selector != null)
                    entityAttributesToKeep =
                        selector.PickAttributesToKeep(serverEntities, importer.TargetPresenter, importer.IsPasteImporter);

                // A null result from the selector aborts the whole command, so no entity is
                // half-converted.
                if (entityAttributesToKeep == null)
                    throw new AbortCommandException();
            }
            else
            {
                // With no selector service at all, every attribute of every server entity is kept.
                entityAttributesToKeep = new Dictionary<string, ICollection<string>>();
                foreach (var serverEntity in serverEntities)
                    entityAttributesToKeep.Add(serverEntity.Name,
                        serverEntity.EntityAttributes.Select(attr => attr.Name).ToList());
            }
            
           
            foreach (AbstractEntity ent in serverEntities)
            {
                // The original key links the pasted copy to the server entity it came from, when
                // that entity is still in this module.
                var oldKey = importer.TryGetOriginalKey(ent.Key);
                // A client entity that happens to carry the original key is ignored; only a server
                // entity can match.
                var matchEnt = oldKey == null ? null :
                    OwnerESpace.GetAllChildrenOfType<AbstractEntity>().FirstOrDefault(e => e.Key == oldKey && !e.IsClientEntity);
                // Throws if the selector returned no entry for this entity's name.
                ent.ConvertToClientEntity(matchEnt, entityAttributesToKeep[ent.Name]);
            }
        }



        /// <summary>
        /// serverEntity may be null; then the name, identifier type and indexes are left as they
        /// are and only attributes and settings change. attrNames decides which non-identifier
        /// attributes survive.
        /// </summary>
        private void ConvertToClientEntity(AbstractEntity serverEntity, ICollection<string> attrNames)
        {
            // IsClientEntity is set before the other changes so that RefreshState and the defaults
            // see a client entity from here on.
            IsClientEntity = true;
            // Any view data child is deleted outright.
            if (ViewData != null)
                ViewData.Delete();
            IsStaticEntity = false;
            if (GetIdentifier() != null && serverEntity != null)
            {
                // Renamed only when the source server entity is found, so the client copy gets the
                // prefixed name of that entity.
                GetNamePropertyDescriptor().SetValue(this, string.Concat(AbstractEntity.ClientEntityNamePrefix, serverEntity.Name));
                if (serverEntity.IdentifierType != null)
                {
                    EntityAttribute identifier = (EntityAttribute)GetIdentifier();
                    // The client identifier takes the server entity's identifier type, which is
                    // how ServerEntity later finds the linked server entity.
                    identifier.Type = serverEntity.IdentifierType;
                    AbstractEntityAttribute attr = serverEntity.GetIdentifier() as AbstractEntityAttribute;
                    // Client entities accept only No or UseExpression for auto number (see
                    // SupportsAutoNumberConfiguration), so a server auto number becomes
                    // UseExpression.
                    if (attr != null && attr.GetIsAutoNumber()) identifier.IsAutoNumber = AutoNumber.UseExpression;
                    foreach (EntityAttribute refer in serverEntity.IdentifierType.ReferersOfType<EntityAttribute>().ToArray())
                    {
                        Entity referingEntity = refer.GetParent() as Entity;
                        // Other client entities whose foreign keys point at the server identifier
                        // are redirected to this client entity's type. Their own identifier is
                        // skipped, because that one defines their link to a server entity.
                        if (referingEntity != null && referingEntity.IsClientEntity && refer != referingEntity.Identifier)
                            refer.Type = this.IdentifierType;
                    }
                }
                // Indexes are removed when converting.
                foreach (var entityIndex in GetEntityIndices().ToArray())
                    entityIndex.Delete();
            }
            // Attributes are copied to an array first because Delete changes the attribute
            // collection during the loop. The identifier is kept whatever attrNames holds.
            foreach (AbstractEntityAttribute attr in GetAttributes().ToArray())
                if (attr != this.GetIdentifier())
                    if (!attrNames.Contains(attr.Name))
                        attr.Delete();
                    else
                    {
                        var attrType = attr.Type;
                        // Example: a kept attribute typed with Order's identifier, where
                        // LocalOrder exists, is retyped to LocalOrder's identifier type; without a
                        // client copy the same type is assigned again.
                        if (attrType is EntityIdentifierType)
                        {
                            AbstractEntity lookupEntity = attrType.GetParent() as AbstractEntity;
                            // A foreign key to a server entity that already has a client copy is
                            // retargeted to that copy; otherwise it keeps the server type.
                            if(lookupEntity!=null && lookupEntity.LinkedClientEntity!=null)
                                attrType = lookupEntity.LinkedClientEntity.IdentifierType;
                            attr.Type = attrType;
                        }
                    }
            // Reset settings that only server entities use to the values a new client entity would
            // get.
            UpdateBehavior = UpdateEntityBehaviorType.Update;
            ExposeProcessEvents = false;
            IsMultitenant = BooleanWithInheritance.No;
            ShowTenantIdentifier = false;
        }

        #endregion

        #region IStructureType Members

        /// <summary>
        /// After the base ordering runs, moves Name to the top and Description right after it.
        /// </summary>
        protected override void CustomizePropertiesOrder(List<IPropertyDescriptor> properties)
        {
            base.CustomizePropertiesOrder(properties);
            properties.MoveToBeginning(GetNamePropertyDescriptor());
            properties.MoveAfter(DescriptionPropertyDescriptor, GetNamePropertyDescriptor());
        }

        #endregion

        #region Abstract type
        /// <inheritdoc cref="AbstractType.AbstractTypeKind"/>
        public abstract AbstractEntityKind AbstractEntityKind { get; }

        /// <summary>
        /// Sealed so the named-record kind always comes from AbstractEntityKind.
        /// </summary>
        public sealed override AbstractNamedRecordKind AbstractNamedRecordKind => AbstractEntityKind;
        #endregion
    }

    partial class AbstractEntity : IParent<AbstractEntityAction>, IParent<AbstractNode>, IParent<EntityIdentifierType>
    {
        /// <summary>
        /// Static caches shared by every instance, built lazily by SpecificPropertyCollection and
        /// PropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        /// <summary>
        /// Starts as the shared empty placeholder; IParent AddChild or
        /// InitializeCollectionDuringLoad replaces it with a real collection.
        /// </summary>
        private ISSCollection<AbstractEntityAction> _entityActions = Collections.EmptyCollection<AbstractEntityAction>();
        private UpdateEntityBehaviorType _updateBehavior;
        private bool _exposeProcessEvents;
        private BooleanWithInheritance _isMultitenant;
        private bool _showTenantIdentifier;
        private bool _useTranslations;
        private bool _exposeReadOnly;
        private string _prettyName;
        private string _prettyNamePlural;
        private bool _isRestrictedInQueries;
        private bool _isStaticEntity;
        private bool _isClientEntity;
        private AbstractNode _viewData;
        private EntityIdentifierType _identifierType;
        /// <summary>
        /// Per-instance cache for Properties, built on first read.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Subclasses may return other metadata; every save, load, merge and event path uses this
        /// accessor, never the default field directly.
        /// </summary>
        public virtual PropertyMetadata GetShowTenantIdentifierPropertyMetadata() => ShowTenantIdentifierPropertyMetadataDefault;

        /// <summary>
        /// Every setter works the same way: an equal value returns early, so no undo entry and no
        /// update event are produced. Otherwise the undo record is created before the field
        /// changes, all inside the write lock. The reason argument is not used in the body.
        /// </summary>
        private void SetIsStaticEntity(bool value, SetReason reason) 
        {
            if (_isStaticEntity != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(
                        this,
                        _isStaticEntityGetter,
                        _isStaticEntitySetter,
                        IsStaticEntityPropertyDescriptor.PropertyCSharpType
                    );

                    _isStaticEntity = value;
                    this.OnPropertyUpdate(IsStaticEntityPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetUpdateBehavior(UpdateEntityBehaviorType value, SetReason reason) 
        {
            if (_updateBehavior != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(
                        this,
                        _updateBehaviorGetter,
                        _updateBehaviorSetter,
                        UpdateBehaviorPropertyDescriptor.PropertyCSharpType
                    );

                    _updateBehavior = value;
                    this.OnPropertyUpdate(UpdateBehaviorPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetExposeProcessEvents(bool value, SetReason reason) 
        {
            if (_exposeProcessEvents != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(
                        this,
                        _exposeProcessEventsGetter,
                        _exposeProcessEventsSetter,
                        ExposeProcessEventsPropertyDescriptor.PropertyCSharpType
                    );

                    _exposeProcessEvents = value;
                    this.OnPropertyUpdate(ExposeProcessEventsPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetIsMultitenant(BooleanWithInheritance value, SetReason reason) 
        {
            if (_isMultitenant != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(
                        this,
                        _isMultitenantGetter,
                        _isMultitenantSetter,
                        IsMultitenantPropertyDescriptor.PropertyCSharpType
                    );

                    _isMultitenant = value;
                    this.OnPropertyUpdate(IsMultitenantPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetShowTenantIdentifier(bool value, SetReason reason) 
        {
            if (_showTenantIdentifier != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(
                        this,
                        _showTenantIdentifierGetter,
                        _showTenantIdentifierSetter,
                        ShowTenantIdentifierPropertyDescriptor.PropertyCSharpType
                    );

                    _showTenantIdentifier = value;
                    // The virtual metadata accessor is used so that an override raises the event
                    // for its own metadata.
                    this.OnPropertyUpdate(GetShowTenantIdentifierPropertyMetadata());
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetUseTranslations(bool value, SetReason reason) 
        {
            if (_useTranslations != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(
                        this,
                        _useTranslationsGetter,
                        _useTranslationsSetter,
                        UseTranslationsPropertyDescriptor.PropertyCSharpType
                    );

                    _useTranslations = value;
                    this.OnPropertyUpdate(UseTranslationsPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetExposeReadOnly(bool value, SetReason reason) 
        {
            if (_exposeReadOnly != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(
                        this,
                        _exposeReadOnlyGetter,
                        _exposeReadOnlySetter,
                        ExposeReadOnlyPropertyDescriptor.PropertyCSharpType
                    );

                    _exposeReadOnly = value;
                    this.OnPropertyUpdate(ExposeReadOnlyPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetPrettyName(string value, SetReason reason) 
        {
            // The value is normalised before the comparison, so inputs that normalise to the
            // stored value count as no change.
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_prettyName != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(
                        this,
                        _prettyNameGetter,
                        _prettyNameSetter,
                        PrettyNamePropertyDescriptor.PropertyCSharpType
                    );

                    _prettyName = value;
                    this.OnPropertyUpdate(PrettyNamePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetPrettyNamePlural(string value, SetReason reason) 
        {
            // Same normalisation as PrettyName before comparing.
            value = value.FixEmptyStringAndRemoveNewLines();
            if (_prettyNamePlural != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(
                        this,
                        _prettyNamePluralGetter,
                        _prettyNamePluralSetter,
                        PrettyNamePluralPropertyDescriptor.PropertyCSharpType
                    );

                    _prettyNamePlural = value;
                    this.OnPropertyUpdate(PrettyNamePluralPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetIsClientEntity(bool value, SetReason reason) 
        {
            if (_isClientEntity != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(
                        this,
                        _isClientEntityGetter,
                        _isClientEntitySetter,
                        IsClientEntityPropertyDescriptor.PropertyCSharpType
                    );

                    _isClientEntity = value;
                    this.OnPropertyUpdate(IsClientEntityPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetIsRestrictedInQueries(bool value, SetReason reason) 
        {
            if (_isRestrictedInQueries != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField(
                        this,
                        _isRestrictedInQueriesGetter,
                        _isRestrictedInQueriesSetter,
                        IsRestrictedInQueriesPropertyDescriptor.PropertyCSharpType
                    );

                    _isRestrictedInQueries = value;
                    this.OnPropertyUpdate(IsRestrictedInQueriesPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        public bool IsStaticEntity
        {
            get => _isStaticEntity;
            set => SetIsStaticEntity(value, SetReason.PropertyChanged);
        }

        public UpdateEntityBehaviorType UpdateBehavior
        {
            get => _updateBehavior;
            set => SetUpdateBehavior(value, SetReason.PropertyChanged);
        }

        public bool ExposeProcessEvents
        {
            get => _exposeProcessEvents;
            set => SetExposeProcessEvents(value, SetReason.PropertyChanged);
        }

        public BooleanWithInheritance IsMultitenant
        {
            get => _isMultitenant;
            set => SetIsMultitenant(value, SetReason.PropertyChanged);
        }

        /// <summary>
        /// Virtual, unlike the other properties here, so a subclass can change how it is read or
        /// written; the setter in this class still goes through SetShowTenantIdentifier.
        /// </summary>
        public virtual bool ShowTenantIdentifier
        {
            get => _showTenantIdentifier;
            set => SetShowTenantIdentifier(value, SetReason.PropertyChanged);
        }

        public bool UseTranslations
        {
            get => _useTranslations;
            set => SetUseTranslations(value, SetReason.PropertyChanged);
        }

        public bool ExposeReadOnly
        {
            get => _exposeReadOnly;
            set => SetExposeReadOnly(value, SetReason.PropertyChanged);
        }

        public string PrettyName
        {
            get => _prettyName;
            set => SetPrettyName(value, SetReason.PropertyChanged);
        }

        public string PrettyNamePlural
        {
            get => _prettyNamePlural;
            set => SetPrettyNamePlural(value, SetReason.PropertyChanged);
        }

        public bool IsClientEntity
        {
            get => _isClientEntity;
            set => SetIsClientEntity(value, SetReason.PropertyChanged);
        }

        public bool IsRestrictedInQueries
        {
            get => _isRestrictedInQueries;
            set => SetIsRestrictedInQueries(value, SetReason.PropertyChanged);
        }

        /// <summary>
        /// Static entities are placed under the Entities aggregator, the one RefreshState
        /// invalidates when the static flag changes; other entities return null.
        /// </summary>
        public override string ParentAggregatorScopeEntry
        {
            get
            {
                if (!IsStaticEntity)
                    return null;
                else
                    return "Entities";
            }
        }

        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                // Built once on first use and cached.
                if (properties == null)
                {
                    // Appends this class's descriptors after the base descriptors and stores the
                    // result as an array.
                    properties = base.Properties.Concat(new PropertyDescriptor[] {
                        IsStaticEntityPropertyDescriptor,
                        UpdateBehaviorPropertyDescriptor,
                        ExposeProcessEventsPropertyDescriptor,
                        IsMultitenantPropertyDescriptor,
                        ShowTenantIdentifierPropertyDescriptor,
                        UseTranslationsPropertyDescriptor,
                        ExposeReadOnlyPropertyDescriptor,
                        PrettyNamePropertyDescriptor,
                        PrettyNamePluralPropertyDescriptor,
                        IsClientEntityPropertyDescriptor,
                        IsRestrictedInQueriesPropertyDescriptor
                            }).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Checks this class's descriptor names first, then falls back to the base; a name found
        /// nowhere gets whatever the base returns.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name) {
            if (name == IsStaticEntityPropertyDescriptor.Name)
                return IsStaticEntityPropertyDescriptor;
            if (name == UpdateBehaviorPropertyDescriptor.Name)
                return UpdateBehaviorPropertyDescriptor;
            if (name == ExposeProcessEventsPropertyDescriptor.Name)
                return ExposeProcessEventsPropertyDescriptor;
            if (name == IsMultitenantPropertyDescriptor.Name)
                return IsMultitenantPropertyDescriptor;
            if (name == ShowTenantIdentifierPropertyDescriptor.Name)
                return ShowTenantIdentifierPropertyDescriptor;
            if (name == UseTranslationsPropertyDescriptor.Name)
                return UseTranslationsPropertyDescriptor;
            if (name == ExposeReadOnlyPropertyDescriptor.Name)
                return ExposeReadOnlyPropertyDescriptor;
            if (name == PrettyNamePropertyDescriptor.Name)
                return PrettyNamePropertyDescriptor;
            if (name == PrettyNamePluralPropertyDescriptor.Name)
                return PrettyNamePluralPropertyDescriptor;
            if (name == IsClientEntityPropertyDescriptor.Name)
                return IsClientEntityPropertyDescriptor;
            if (name == IsRestrictedInQueriesPropertyDescriptor.Name)
                return IsRestrictedInQueriesPropertyDescriptor;
            return base.GetPropertyByName(name);
        }

        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
        }

        public AbstractNode ViewData
        {
            get { return _viewData; }
            // The view data setter records undo but raises no property event; collection events
            // come from the IParent handlers.
            private set
            {
                if (_viewData != value)
                {
                    Operations.CreateChangeField(
                        this,
                        _viewDataGetter,
                        _viewDataSetter
                    );

                    _viewData = value;
                }
            }
        }

        /// <summary>
        /// Swapped by AddChild to replace the placeholder with a real collection; the undo record
        /// lets the earlier collection reference be restored.
        /// </summary>
        public ISSCollection<AbstractEntityAction> EntityActions
        {
            get { return _entityActions; }
            private set
            {
                if (_entityActions != value)
                {
                    Operations.CreateChangeField(
                        this,
                        _entityActionsGetter,
                        _entityActionsSetter
                    );

                    _entityActions = value;
                }
            }
        }

        /// <summary>
        /// Set only through the IParent handlers for EntityIdentifierType, which check in debug
        /// builds that the slot is empty before adding.
        /// </summary>
        public EntityIdentifierType IdentifierType
        {
            get { return _identifierType; }
            private set
            {
                if (_identifierType != value)
                {
                    Operations.CreateChangeField(
                        this,
                        _identifierTypeGetter,
                        _identifierTypeSetter
                    );

                    _identifierType = value;
                }
            }
        }

        /// <summary>
        /// The default case sits in the middle, but C# matches case labels regardless of their
        /// order, so the two later cases still apply. Each slot takes only its kind, and the kind
        /// must also allow this entity as parent.
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.EntityActions:
                    return childKind is AbstractEntityActionKind && childKind.IsAllowedIn(this);
                default:
                    return base.AcceptsKindInCollection(collectionIndex, childKind);
                case CollectionIndex.IdentifierType:
                    return ReferenceEquals(childKind, EntityIdentifierType.Kind.Instance) && childKind.IsAllowedIn(this);
                case CollectionIndex.ViewData:
                    return childKind is AbstractNodeKind && childKind.IsAllowedIn(this);
            }
        }

        /// <summary>
        /// Returns the live action collection, but for each single-child slot a sequence of zero or
        /// one element built from the field.
        /// </summary>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.EntityActions:
                    return _entityActions;
                default:
                    return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
                case CollectionIndex.IdentifierType:
                    // The single child slot is exposed as a sequence of zero or one element.
                    return _identifierType.ToSSSequence();
                case CollectionIndex.ViewData:
                    return _viewData.ToSSSequence();
            }
        }

        internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.EntityActions:
                    // In debug builds, asserts that before loading the collection is still the
                    // read-only placeholder, or, with the feature on, a collection that may hold
                    // system objects.
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        DebugExtensions.MustBeTrue(_entityActions.IsReadOnly);
                    }
                    else
                    {
                        DebugExtensions.MustBeTrue(_entityActions.IsReadOnly || collectionIndex.MayContainSystemObjects());
                    }

                    if (_entityActions.IsEmpty())
                    {
                        // The empty placeholder is swapped for a real collection sized for the
                        // children about to load.
                        _entityActions = Collections.CreateSSCollection<AbstractEntityAction>(this, AbstractEntity.EntityActionsCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Actions that already exist before loading must come from the system
                        // structure; they are carried over into the new, larger collection.
                        DebugExtensions.MustBeTrue(_entityActions.All(x => x.FromSystemStructure));
                        var entityActions = _entityActions;
                        // Example: with two system actions present and a capacity of 5, the new
                        // collection is sized for 7 and starts with the two existing actions.
                        _entityActions = Collections.CreateSSCollection<AbstractEntityAction>(this, AbstractEntity.EntityActionsCollectionMetadata, capacity + entityActions.Count);
                        _entityActions.AddAll(entityActions);
                    }
                    break;
                default:
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                    break;
            }
        }

        /// <summary>
        /// For the single-child slots, empty means the field is null.
        /// </summary>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            switch (collectionIndex)
            {
                case CollectionIndex.EntityActions:
                    return Collections.IsEmpty(this.EntityActions);
                default:
                    return base.ChildCollectionIsEmpty(collectionIndex);
                case CollectionIndex.IdentifierType:
                    return IdentifierType == null;
                case CollectionIndex.ViewData:
                    return ViewData == null;
            }
        }
        #region SetChild/GetChildCollection - IParent

        /// <summary>
        /// Sets the slot inside DoModelChangeAffectingScopeCaches, then runs the after-add hook and
        /// raises ChildCreated, so handlers already see the new child in ViewData.
        /// </summary>
        void IParent<AbstractNode>.AddChild(AbstractNode child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                () =>
                {
                    // Only one view data child is allowed; a second AddChild fails the debug
                    // check.
                    DebugExtensions.MustNotBeSet(ViewData);
                    ViewData = child;
                });
            OnAfterChildAdded(child);
            OnCollectionUpdate(ViewDataCollectionMetadata, UpdateReason.ChildCreated, null);
        }

        void IParent<AbstractNode>.RemoveChild(AbstractNode child)
        {
            // The single-child slot has no position, so -1 is reported as the index.
            int index = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false,
                () =>
                {
                    DebugExtensions.MustBeSet(ViewData);
                    ViewData = null;
                });
            // On removal the collection event comes before OnAfterChildRemoved, the reverse of the
            // order AddChild uses.
            OnCollectionUpdate(ViewDataCollectionMetadata, UpdateReason.ChildDeleted, null);
            OnAfterChildRemoved(child, index);
        }

        /// <summary>
        /// A change inside the view data child is reported as an update of the view data
        /// collection, passing on where the original change came from.
        /// </summary>
        void IParent<AbstractNode>.OnChildUpdate(AbstractNode child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(ViewDataCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractNode>.GetChildCollectionMetadata(AbstractNode child)
        {
            return ViewDataCollectionMetadata;
        }

        ISSCollection<AbstractNode> IParent<AbstractNode>.GetChildCollection(AbstractNode child)
        {
            return _viewData.ToSSSequence();
        }

        void IParent<AbstractEntityAction>.AddChild(AbstractEntityAction child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                () => {
                    // Replaces the shared empty placeholder with a real collection on the first
                    // added action.
                    EntityActions = Collections.Initialize(EntityActions, this, EntityActionsCollectionMetadata);
                    EntityActions.Add(child).AndCheckResult();
                });
            OnAfterChildAdded(child);
            OnCollectionUpdate(EntityActionsCollectionMetadata, UpdateReason.ChildCreated, null);
        }

        void IParent<AbstractEntityAction>.RemoveChild(AbstractEntityAction child)
        {
            // No position is looked up for the removed action; -1 is reported as the index.
            int index = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false,
                () => this.EntityActions.Remove(child).AndCheckResult());
            OnCollectionUpdate(EntityActionsCollectionMetadata, UpdateReason.ChildDeleted, null);
            OnAfterChildRemoved(child, index);
        }

        void IParent<AbstractEntityAction>.OnChildUpdate(AbstractEntityAction child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(EntityActionsCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<AbstractEntityAction>.GetChildCollectionMetadata(AbstractEntityAction child)
        {
            return AbstractEntity.EntityActionsCollectionMetadata;
        }

        ISSCollection<AbstractEntityAction> IParent<AbstractEntityAction>.GetChildCollection(AbstractEntityAction child)
        {
            return this.EntityActions;
        }

        void IParent<EntityIdentifierType>.AddChild(EntityIdentifierType child, bool isLazyLoading)
        {
            OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                () =>
                {
                    // Only one identifier type is allowed; a second AddChild fails the debug
                    // check.
                    DebugExtensions.MustNotBeSet(IdentifierType);
                    IdentifierType = child;
                });
            OnAfterChildAdded(child);
            OnCollectionUpdate(IdentifierTypeCollectionMetadata, UpdateReason.ChildCreated, null);
        }

        void IParent<EntityIdentifierType>.RemoveChild(EntityIdentifierType child)
        {
            int index = -1;
            OwnerESpace.DoModelChangeAffectingScopeCaches(false,
                () =>
                {
                    DebugExtensions.MustBeSet(IdentifierType);
                    IdentifierType = null;
                });
            OnCollectionUpdate(IdentifierTypeCollectionMetadata, UpdateReason.ChildDeleted, null);
            OnAfterChildRemoved(child, index);
        }

        void IParent<EntityIdentifierType>.OnChildUpdate(EntityIdentifierType child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
        {
            OnCollectionUpdate(IdentifierTypeCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
            OnAfterChildUpdated(child);
        }

        CollectionMetadata IParent<EntityIdentifierType>.GetChildCollectionMetadata(EntityIdentifierType child)
        {
            return IdentifierTypeCollectionMetadata;
        }

        ISSCollection<EntityIdentifierType> IParent<EntityIdentifierType>.GetChildCollection(EntityIdentifierType child)
        {
            return _identifierType.ToSSSequence();
        }

        #endregion

        /// <summary>
        /// Maps a child kind to its collection with the same kind tests as AcceptsKindInCollection,
        /// but without the IsAllowedIn check.
        /// </summary>
        public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
        {
            if (kind is AbstractNodeKind)
            {
                return ViewDataCollectionMetadata;
            }
            else if(kind is AbstractEntityActionKind)
                return EntityActionsCollectionMetadata;
            else if (ReferenceEquals(kind, EntityIdentifierType.Kind.Instance))
            {
                return IdentifierTypeCollectionMetadata;
            }
            else
            {
                return base.GetChildCollectionMetadataForKind(kind);
            }
        }
        /// <summary>
        /// These values are what InitializeDefaultValues assigns and what the descriptors report as
        /// defaults.
        /// </summary>
        public UpdateEntityBehaviorType UpdateBehaviorDefaultValue => UpdateEntityBehaviorType.Update;
        public bool ExposeProcessEventsDefaultValue => false;
        /// <summary>
        /// Example: a static entity gives No, a client entity gives No, and a regular entity gives
        /// Inherited.
        /// </summary>
        public BooleanWithInheritance IsMultitenantDefaultValue => IsStaticEntity || IsClientEntity ? BooleanWithInheritance.No : BooleanWithInheritance.Inherited;
        public bool ExposeReadOnlyDefaultValue => !IsStaticEntity;
        /// <summary>
        /// Read from the owning module on each call, so it follows that module's library status.
        /// </summary>
        public bool IsRestrictedInQueriesDefaultValue => OwnerESpace.IsLibraryEspace;

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        /// <summary>
        /// Visits each entity action and the identifier type, then the base children. The empty
        /// check skips enumerating the shared placeholder.
        /// </summary>
        protected override void ForEachNameDependentChildren(Action<AbstractObject> action)
        {
            if (!Collections.IsEmpty(this.EntityActions))
            {
                foreach (AbstractEntityAction entityAction in this.EntityActions)
                    action(entityAction);
            }
            if (IdentifierType != null)
                action(IdentifierType);
            base.ForEachNameDependentChildren(action);
        }

        /// <summary>
        /// Built once into a static list shared by every AbstractEntity subclass. This getter takes
        /// no lock of its own; PropertyCollection calls it under the type lock.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor> {
                        IsStaticEntityPropertyDescriptor,
                        UpdateBehaviorPropertyDescriptor,
                        ExposeProcessEventsPropertyDescriptor,
                        IsMultitenantPropertyDescriptor,
                        ShowTenantIdentifierPropertyDescriptor,
                        UseTranslationsPropertyDescriptor,
                        ExposeReadOnlyPropertyDescriptor,
                        PrettyNamePropertyDescriptor,
                        PrettyNamePluralPropertyDescriptor,
                        IsClientEntityPropertyDescriptor,
                        IsRestrictedInQueriesPropertyDescriptor,
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.ViewData, "ViewData"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.EntityActions, "EntityActions"),
                        new ChildrenWrapperPropertyDescriptor(CollectionIndex.IdentifierType, "IdentifierType")
                    };
                }
                return specificProperties;
            }
        }

        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // Locks on the type, so building the property lists is serialised across all
                // instances and threads.
                lock (typeof(AbstractEntity))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor> {
                            AbstractNamedRecord.DescriptionPropertyDescriptor
                        };
                    }
                    // The combined list holds Description first, then this class's list, and
                    // CustomizePropertiesOrder then reorders it.
                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        // Order customisation runs once, when the cached list is first built.
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// Invalidates the verification caches of objects whose checks depend on these flags, after
        /// the base has handled its own invalidation.
        /// </summary>
        protected override void InvalidateDependentsOnPropertyOrCollectionChange(Metadata metadata)
        {
            base.InvalidateDependentsOnPropertyOrCollectionChange(metadata);
            if (metadata == ExposeProcessEventsPropertyMetadata)
            {
                // Processes and activities that use this entity as event provider must re-verify
                // when process events are exposed or hidden.
                this.ReferersOfType<Flows.Process>().Where(e => e.EventProvider == this).Apply(o => o.InvalidateSelfVerifyCache());
                this.ReferersOfType<ProcessNodes.HumanActivity>().Where(e => e.EventProvider == this).Apply(o => o.InvalidateSelfVerifyCache());
                this.ReferersOfType<ProcessNodes.WaitActivity>().Where(e => e.EventProvider == this).Apply(o => o.InvalidateSelfVerifyCache());
                this.ReferersOfType<ProcessNodes.ConditionalStart>().Where(e => e.EventProvider == this).Apply(o => o.InvalidateSelfVerifyCache());
            }
            else if (metadata == ExposeReadOnlyPropertyMetadata)
            {
                // A change of ExposeReadOnly invalidates every advanced query in the module, not
                // only those that use this entity.
                OwnerESpace.GetAllChildrenOfType<Nodes.AdvancedQuery>().Apply(o => o.InvalidateSelfVerifyCache());
            }
            else if (metadata == IsStaticEntityPropertyMetadata)
            {
                // A change of the static flag affects verification of every attribute and advanced
                // query in the module, not only this entity.
                OwnerESpace.GetAllChildrenOfType<EntityAttribute>().Apply(o => o.InvalidateSelfVerifyCache());
                OwnerESpace.GetAllChildrenOfType<Nodes.AdvancedQuery>().Apply(o => o.InvalidateSelfVerifyCache());
            }
        }

        /// <summary>
        /// Scope entry for an entity. Outside the entities aggregator the entry's type is the
        /// owning entity and the base children are kept.
        /// </summary>
        protected class AbstractEntityScopeEntry : AbstractNamedRecord.AbstractNamedRecordScopeEntry
        {
            protected override IEnumerable<ScopeEntry> GetExtraChildren()
            {
                // Under the entities aggregator, the entry is only a name: it has no type and no
                // extra children.
                if (Parent is EntitiesAggregatorScopeEntry)
                    return Enumerable.Empty<ScopeEntry>();
                return base.GetExtraChildren();
            }

            public override AbstractType Type
            {
                get
                {
                    if (Parent is EntitiesAggregatorScopeEntry)
                        return null;
                    return Owner;
                }
            }

            /// <summary>
            /// The cast assumes the entry was built for an AbstractEntity, which the constructor's
            /// owner parameter ensures.
            /// </summary>
            private AbstractEntity Owner => (AbstractEntity)OwnerObject;

            public AbstractEntityScopeEntry(ScopeEntry parent, AbstractObject context, AbstractEntity owner) : base(parent, context, owner)
            {
            }
        }

        /// <summary>
        /// Scope cache that adds each entity action as an entry after the base entries.
        /// </summary>
        protected class AbstractEntityScopeCache : AbstractNamedRecord.AbstractNamedRecordScopeCache
        {
            private AbstractEntity Owner => (AbstractEntity)owner;

            public AbstractEntityScopeCache(AbstractEntity owner) : base(owner)
            {
            }

            /// <summary>
            /// Each action is cast to IReferedInScope; an action that does not implement it makes
            /// the cast throw.
            /// </summary>
            protected override void AddEntries()
            {
                base.AddEntries();
                // Entity actions become scope entries unless the cache skips their collection.
                if (!AvoidEntry(AbstractEntity.EntityActionsCollectionMetadata))
                    Owner.EntityActions.Apply(obj => Add((IReferedInScope)obj));
            }
        }
    }
}

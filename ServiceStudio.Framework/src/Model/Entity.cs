using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Properties;

using static ServiceStudio.Undo.Operations;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Defines the model of an entity. An entity defines the persistent data that can be stored or retrieved from the database.
    /// It represents a table that once defined on the database can be queried, inserted, updated or deleted.
    /// </summary>
    public sealed partial class Entity : AbstractCoreEntity,
        BridaNia.Model.Data.IEntity,
        BridaNia.Model.Data.IServerEntity,
        BridaNia.Model.Data.IClientEntity,
        BridaNia.Model.Data.IStaticEntity,
        BridaNia.Model.Data.IEntitySignature,
        BridaNia.Model.Data.IServerEntitySignature,
        BridaNia.Model.Data.IClientEntitySignature,
        BridaNia.Model.Data.IStaticEntitySignature,
        IObjectWithModelFolder, BridaNia.Model.Types.IRecordType, ServiceStudio.Model.Interfaces.IReferer,
        BridaNia.Model.Logic.Aggregates.IDataSource
    {
        private long maxId;
        private bool maxIdInitialized;
        private IEnumerable<PropertyDescriptor> properties;
        private static List<IPropertyDescriptor> specificProperties;
        private static List<IPropertyDescriptor> inheritedProperties;
        private static List<IPropertyDescriptor> propertyCollection;
        private string _tableNameOverride;
        private string _viewNameOverride;
        private long _highestIdEverUsed;
        private AbstractModelFolder _folder;
        private static readonly Func<Entity, string> _tableNameOverrideGetter;
        private static readonly Func<Entity, string> _viewNameOverrideGetter;
        private static readonly Func<Entity, long> _highestIdEverUsedGetter;
        private static readonly Func<Entity, AbstractModelFolder> _folderGetter;
        private static readonly Action<Entity, string> _tableNameOverrideSetter;
        private static readonly Action<Entity, string> _viewNameOverrideSetter;
        private static readonly Action<Entity, long> _highestIdEverUsedSetter;
        private static readonly Action<Entity, AbstractModelFolder> _folderSetter;
        public static readonly PropertyMetadata TableNameOverridePropertyMetadata;
        public static readonly PropertyMetadata ViewNameOverridePropertyMetadata;
        public static readonly PropertyMetadata HighestIdEverUsedPropertyMetadata;
        public static readonly PropertyMetadata FolderPropertyMetadata;
        public static readonly StringPropertyDescriptor<Entity> TableNameOverridePropertyDescriptor;
        public static readonly StringPropertyDescriptor<Entity> ViewNameOverridePropertyDescriptor;
        public static readonly LongIntegerPropertyDescriptor<Entity> HighestIdEverUsedPropertyDescriptor;
        public static readonly ModelObjectPropertyDescriptor<Entity, AbstractModelFolder> FolderPropertyDescriptor;
        /// <summary>
        /// Defines whether the static entity should use translations.
        /// </summary>
        bool BridaNia.Model.Data.IStaticEntity.UseTranslations
        {
            get
            {
                // For static entities only
                CheckKind(BridaNia.Model.Data.EntityKind.Static);

                return UseTranslations;
            }
            set
            {
                // For static entities only
                CheckKind(BridaNia.Model.Data.EntityKind.Static);

                UseTranslations = value;
            }
        }
        
        /// <summary>
        /// Defines whether the server entity should be exposed as read-only. Currently only available for On-Demand entities.
        /// </summary>
        bool BridaNia.Model.Data.IServerEntity.ExposeReadOnly
        {
            get
            {
                // For common entities and In-Memory entities only
                CheckKind(BridaNia.Model.Data.EntityKind.Regular, BridaNia.Model.Data.EntityKind.InMemory);

                return ExposeReadOnly;
            }
            set
            {
                // For common entities and In-Memory entities only
                CheckKind(BridaNia.Model.Data.EntityKind.Regular, BridaNia.Model.Data.EntityKind.InMemory);

                ExposeReadOnly = value;
            }
        }

        /// <summary>
        /// Defines whether to expose the Before or After CUD Events of the entity outside e-space
        /// </summary>
        bool BridaNia.Model.Data.IServerEntity.ExposeProcessEvents
        {
            get
            {
                // For common entities only
                CheckKind(BridaNia.Model.Data.EntityKind.Regular);

                return ExposeProcessEvents;
            }
            set
            {
                // For common entities only
                CheckKind(BridaNia.Model.Data.EntityKind.Regular);

                ExposeProcessEvents = value;
            }
        }

        /// <summary>
        /// Returns the GetRecord entity action signature.
        /// </summary>
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IEntitySignature.GetAction
        {
            get
            {
                return GetEntityAction<EntityActions.GetEntity>();
            }
        }

        /// <summary>
        /// Returns the CreateOrUpdateEntityAction entity action signature.
        /// </summary>
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IServerEntitySignature.CreateOrUpdateAction
        {
            get
            {
                return GetEntityAction<EntityActions.CreateOrUpdateEntity>();
            }
        }

        /// <summary>
        /// Returns the DoUpdateEntityAction entity action signature.
        /// </summary>
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IServerEntitySignature.UpdateAction
        {
            get
            {
                return GetEntityAction<EntityActions.UpdateEntity>();
            }
        }

        /// <summary>
        /// Returns the GetForUpdateEntityAction entity action signature.
        /// </summary>
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IServerEntitySignature.GetForUpdateAction
        {
            get
            {
                return GetEntityAction<EntityActions.GetEntityForUpdate>();
            }
        }

        /// <summary>
        /// Returns the DeleteEntityAction entity action signature.
        /// </summary>
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IServerEntitySignature.DeleteAction
        {
            get
            {
                return GetEntityAction<EntityActions.DeleteEntity>();
            }
        }

        /// <summary>
        /// Returns the CreateEntityAction entity action signature.
        /// </summary>
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IServerEntitySignature.CreateAction
        {
            get
            {
                return GetEntityAction<EntityActions.CreateEntity>();
            }
        }

        /// <summary>
        /// Returns the CreateOrUpdateClientEntityAction entity action signature.
        /// </summary>
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IClientEntitySignature.CreateOrUpdateAction
        {
            get
            {
                return GetEntityAction<EntityActions.CreateOrUpdateEntity>();
            }
        }

        /// <summary>
        /// Returns the CreateAllEntity entity action signature.
        /// </summary>
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IClientEntitySignature.CreateOrUpdateAllAction
        {
            get
            {
                return GetEntityAction<EntityActions.CreateOrUpdateAllEntity>();
            }
        }

        /// <summary>
        /// Returns the UpdateClientEntityAction entity action signature.
        /// </summary>
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IClientEntitySignature.UpdateAction
        {
            get
            {
                return GetEntityAction<EntityActions.UpdateEntity>();
            }
        }

        /// <summary>
        /// Returns the DeleteClientEntityAction entity action signature.
        /// </summary>
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IClientEntitySignature.DeleteAction
        {
            get
            {
                return GetEntityAction<EntityActions.DeleteEntity>();
            }
        }

        /// <summary>
        /// Returns the DeleteAllEntity entity action signature.
        /// </summary>
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IClientEntitySignature.DeleteAllAction
        {
            get
            {
                return GetEntityAction<EntityActions.DeleteAllEntity>();
            }
        }

        /// <summary>
        /// Returns the CreateEntityAction entity action signature.
        /// </summary>
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IClientEntitySignature.CreateAction
        {
            get
            {
                return GetEntityAction<EntityActions.CreateEntity>();
            }
        }

        /// <summary>
        /// Returns the CreateOrUpdateAllEntityAction entity action signature.
        /// </summary>
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IServerEntitySignature.CreateOrUpdateAllAction
        {
            get
            {
                return GetEntityAction<EntityActions.CreateOrUpdateAllEntity>();
            }
        }

        /// <summary>
        /// Returns the DeleteAllEntityAction entity action signature.
        /// </summary>
        BridaNia.Model.Logic.IEntityActionSignature BridaNia.Model.Data.IServerEntitySignature.DeleteAllAction
        {
            get
            {
                return GetEntityAction<EntityActions.DeleteAllEntity>();
            }
        }

        /// <summary>
        /// Returns the folder where the model element belongs to.
        /// </summary>
        BridaNia.Model.IFolderSignature BridaNia.Model.Data.IEntitySignature.Folder
        {
            get
            {
                return Folder;
            }
        }

        /// <summary>
        /// The folder where the model element belongs to.
        /// </summary>
        BridaNia.Model.IFolder BridaNia.Model.Data.IEntity.Folder
        {
            get
            {
                return (BridaNia.Model.IFolder)Folder;
            }
            set
            {
                Folder = this.TryCast<AbstractModelFolder>(value, "Folder");
            }
        }

        /// <summary>
        /// Returns the metadata list of this type.
        /// </summary>
        BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.Types.IType.Metadata
        {
            get
            {
                return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
            }
        }

        /// <summary>
        /// Creates a new metadata object and adds it to the current type.
        /// </summary>
        /// <typeparam name="T">The type of the new metadata that should be instantiated.</typeparam>
        /// <param name="name">The name to be used for the new metadata.</param>
        /// <param name="managedBy">The name of the service studio plugin that is managing this metadata. If the current plugin doesn't have appropriate permissions over the newly created instance then it will be dropped. The name of the plugin should match the name of the plugin folder under the "plugins" directory.</param>
        /// <returns>The instance of the newly created metadata.</returns>
        T BridaNia.Model.Types.IType.CreateMetadata<T>(string name, string managedBy)
        {
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }

        /// <summary>
        /// The list of attributes that this structure contains.
        /// </summary>
        IEnumerable<BridaNia.Model.Types.IAttribute> BridaNia.Model.Types.IRecordType.Attributes
        {
            get
            {
                return Attributes.OfType<BridaNia.Model.Types.IAttribute>();
            }
        }

        /// <summary>
        /// The list of attributes that this structure contains.
        /// </summary>
        IEnumerable<BridaNia.Model.Types.IAttributeSignature> BridaNia.Model.Types.IRecordTypeSignature.Attributes
        {
            get
            {
                return Attributes.OfType<BridaNia.Model.Types.IAttributeSignature>();
            }
        }

        /// <summary>
        /// Defines the user who created the model element.
        /// </summary>
        string BridaNia.Model.Data.IEntity.CreatedBy
        {
            get
            {
                return CreatedBy;
            }
            set
            {
                CreatedBy = value;
            }
        }

        /// <summary>
        /// Describes the purpose of the model element.
        /// </summary>
        string BridaNia.Model.Data.IEntity.Description
        {
            get
            {
                return Description;
            }
            set
            {
                Description = value;
            }
        }

        /// <summary>
        /// Defines whether to expose the Before or After CUD Events of the entity outside e-space
        /// </summary>
        bool BridaNia.Model.Data.IEntity.ExposeProcessEvents
        {
            get
            {
                return ExposeProcessEvents;
            }
            set
            {
                ExposeProcessEvents = value;
            }
        }

        /// <summary>
        /// Defines whether the server entity should be exposed as read-only. Currently only available for On-Demand entities.
        /// </summary>
        bool BridaNia.Model.Data.IEntity.ExposeReadOnly
        {
            get
            {
                return ExposeReadOnly;
            }
            set
            {
                ExposeReadOnly = value;
            }
        }

        /// <summary>
        /// The identifier attribute of the entity.
        /// </summary>
        BridaNia.Model.Data.IEntityAttributeSignature BridaNia.Model.Data.IEntity.IdentifierAttribute
        {
            get
            {
                return Identifier;
            }
            set
            {
                Identifier = this.TryCast<AbstractEntityAttribute>(value, "IdentifierAttribute");
            }
        }

        /// <summary>
        /// The isActive attribute of the entity.
        /// </summary>
        BridaNia.Model.Data.IEntityAttributeSignature BridaNia.Model.Data.IEntity.IsActiveAttribute
        {
            get
            {
                return IsActive;
            }
            set
            {
                IsActive = this.TryCast<AbstractEntityAttribute>(value, "IsActiveAttribute");
            }
        }

        /// <summary>
        /// Defines how the physical table of the database should implement multi-tenancy.
        /// </summary>
        BridaNia.Model.Enumerations.BooleanWithInheritance BridaNia.Model.Data.IEntity.IsMultiTenant
        {
            get
            {
                return (BridaNia.Model.Enumerations.BooleanWithInheritance)IsMultitenant;
            }
            set
            {
                IsMultitenant = (BridaNia.Model.Implementation.Enumerations.BooleanWithInheritance)value;
            }
        }

        /// <summary>
        /// Defines whether this entity can be restricted for use in queries. Only for Library entities.
        /// </summary>
        bool BridaNia.Model.Data.IEntity.IsRestrictedInQueries
        {
            get
            {
                return IsRestrictedInQueries;
            }
            set
            {
                IsRestrictedInQueries = value;
            }
        }

        /// <summary>
        /// The label of the entity.
        /// </summary>
        string BridaNia.Model.Data.IEntity.Label
        {
            get
            {
                return PrettyName;
            }
            set
            {
                PrettyName = value;
            }
        }

        /// <summary>
        /// The Label attribute of the entity.
        /// </summary>
        BridaNia.Model.Data.IEntityAttributeSignature BridaNia.Model.Data.IEntity.LabelAttribute
        {
            get
            {
                return Label;
            }
            set
            {
                Label = this.TryCast<AbstractEntityAttribute>(value, "LabelAttribute");
            }
        }

        /// <summary>
        /// The plural label of the entity.
        /// </summary>
        string BridaNia.Model.Data.IEntity.LabelPlural
        {
            get
            {
                return PrettyNamePlural;
            }
            set
            {
                PrettyNamePlural = value;
            }
        }

        /// <summary>
        /// Identifies the user who performed the last merge of the model element.
        /// </summary>
        string BridaNia.Model.Data.IEntity.LastMergedBy
        {
            get
            {
                return LastMergedBy;
            }
            set
            {
                LastMergedBy = value;
            }
        }

        /// <summary>
        /// Identifies the moment when the last merge of the model element was performed.
        /// </summary>
        DateTime BridaNia.Model.Data.IEntity.LastMergedDate
        {
            get
            {
                return LastMergedDate;
            }
            set
            {
                LastMergedDate = value;
            }
        }

        /// <summary>
        /// Identifies the user who performed the last modification of the model element.
        /// </summary>
        string BridaNia.Model.Data.IEntity.LastModifiedBy
        {
            get
            {
                return LastModifiedBy;
            }
            set
            {
                LastModifiedBy = value;
            }
        }

        /// <summary>
        /// Identifies the moment when the last modification of the model element was performed.
        /// </summary>
        DateTime BridaNia.Model.Data.IEntity.LastModifiedDate
        {
            get
            {
                return LastModifiedDate;
            }
            set
            {
                LastModifiedDate = value;
            }
        }

        /// <summary>
        /// The default order attribute of the entity.
        /// </summary>
        BridaNia.Model.Data.IEntityAttributeSignature BridaNia.Model.Data.IEntity.OrderByAttribute
        {
            get
            {
                return OrderBy;
            }
            set
            {
                OrderBy = this.TryCast<AbstractEntityAttribute>(value, "OrderByAttribute");
            }
        }

        /// <summary>
        /// Identifies the creator of model element if it is of the public model. Private model elements always return false.
        /// </summary>
        bool BridaNia.Model.Data.IEntity.Public
        {
            get
            {
                return Public;
            }
            set
            {
                Public = value;
            }
        }

        /// <summary>
        /// Defines whether the entity should display the tenant identifier. Only for public and multitenant server entities from non-embedded eSpaces.
        /// </summary>
        bool BridaNia.Model.Data.IEntity.ShowTenantIdentifier
        {
            get
            {
                return ShowTenantIdentifier;
            }
            set
            {
                ShowTenantIdentifier = value;
            }
        }

        /// <summary>
        /// The list of translation ids used by this static entity.
        /// </summary>
        IEnumerable<string> BridaNia.Model.Data.IEntity.TextResourcesIds
        {
            get
            {
                return GetTextResourcesIds();
            }
        }

        /// <summary>
        /// Defines the behavior on the way updates are performed by mock database.
        /// </summary>
        BridaNia.Model.Enumerations.UpdateEntityBehaviorType BridaNia.Model.Data.IEntity.UpdateBehavior
        {
            get
            {
                return (BridaNia.Model.Enumerations.UpdateEntityBehaviorType)UpdateBehavior;
            }
            set
            {
                UpdateBehavior = (BridaNia.Model.Implementation.Enumerations.UpdateEntityBehaviorType)value;
            }
        }

        /// <summary>
        /// Defines whether this static entity should use the translation mechanism to display this static entity records.
        /// </summary>
        bool BridaNia.Model.Data.IEntity.UseTranslations
        {
            get
            {
                return UseTranslations;
            }
            set
            {
                UseTranslations = value;
            }
        }

        /// <summary>
        /// The list of attributes that this entity contains.
        /// </summary>
        BridaNia.Model.ISequence<BridaNia.Model.Data.IEntityAttribute> BridaNia.Model.Data.IEntity.Attributes
        {
            get
            {
                return new SequenceOfModelObjects<BridaNia.Model.Data.IEntityAttribute, EntityAttribute>(() => Attributes, c => c);
            }
        }

        /// <summary>
        /// The list of text resources of this entity. Only static entities support text resources, entities of other kinds will always return an empty list.
        /// </summary>
        IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.Data.IEntity.TextResources
        {
            get
            {
                return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            }
        }

        /// <summary>
        /// Creates a new model element attribute and adds it to the entity.
        /// </summary>
        /// <param name="name">The name to be used when the new element is created.</param>
        /// <param name="key">The key that should be used; if you don't want to use your own key then pass null.</param>
        /// <returns>The instance of the newly created element.</returns>
        BridaNia.Model.Data.IEntityAttribute BridaNia.Model.Data.IEntity.CreateAttribute(string name, BridaNia.Model.IKey key)
        {
            return new EntityAttribute(this, ToObjectKey(key), name);
        }

        /// <summary>
        /// Creates a new translation or updates an existing one for a static entity's text resource.
        /// </summary>
        /// <param name="culture">The culture of the translation to be created/updated.</param>
        /// <param name="id">The identifier of the translation to be created/updated.</param>
        /// <param name="value">The translated value to be used.</param>
        void BridaNia.Model.Data.IEntity.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
        {
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        /// <summary>
        /// Sets the behavior of a static entity's text resource when an empty (blank) translation exists for its culture.
        /// </summary>
        /// <param name="id">The identifier of the text resource.</param>
        /// <param name="behavior">The empty translation behavior to be used.</param>
        void BridaNia.Model.Data.IEntity.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
        {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        /// <summary>
        /// Defines the user who created the model element.
        /// </summary>
        string BridaNia.Model.Data.IEntitySignature.CreatedBy
        {
            get
            {
                return CreatedBy;
            }
        }

        /// <summary>
        /// Describes the purpose of the model element.
        /// </summary>
        string BridaNia.Model.Data.IEntitySignature.Description
        {
            get
            {
                return Description;
            }
        }

        /// <summary>
        /// Defines whether to expose the Before or After CUD Events of the entity outside e-space
        /// </summary>
        bool BridaNia.Model.Data.IEntitySignature.ExposeProcessEvents
        {
            get
            {
                return ExposeProcessEvents;
            }
        }

        /// <summary>
        /// Defines whether the server entity should be exposed as read-only. Currently only available for On-Demand entities.
        /// </summary>
        bool BridaNia.Model.Data.IEntitySignature.ExposeReadOnly
        {
            get
            {
                return ExposeReadOnly;
            }
        }

        /// <summary>
        /// The identifier attribute of the entity.
        /// </summary>
        BridaNia.Model.Data.IEntityAttributeSignature BridaNia.Model.Data.IEntitySignature.IdentifierAttribute
        {
            get
            {
                return Identifier;
            }
        }

        /// <summary>
        /// The isActive attribute of the entity.
        /// </summary>
        BridaNia.Model.Data.IEntityAttributeSignature BridaNia.Model.Data.IEntitySignature.IsActiveAttribute
        {
            get
            {
                return IsActive;
            }
        }

        /// <summary>
        /// Defines how the physical table of the database should implement multi-tenancy.
        /// </summary>
        BridaNia.Model.Enumerations.BooleanWithInheritance BridaNia.Model.Data.IEntitySignature.IsMultiTenant
        {
            get
            {
                return (BridaNia.Model.Enumerations.BooleanWithInheritance)IsMultitenant;
            }
        }

        /// <summary>
        /// Defines whether this entity can be restricted for use in queries. Only for Library entities.
        /// </summary>
        bool BridaNia.Model.Data.IEntitySignature.IsRestrictedInQueries
        {
            get
            {
                return IsRestrictedInQueries;
            }
        }

        /// <summary>
        /// The label of the entity.
        /// </summary>
        string BridaNia.Model.Data.IEntitySignature.Label
        {
            get
            {
                return PrettyName;
            }
        }

        /// <summary>
        /// The Label attribute of the entity.
        /// </summary>
        BridaNia.Model.Data.IEntityAttributeSignature BridaNia.Model.Data.IEntitySignature.LabelAttribute
        {
            get
            {
                return Label;
            }
        }

        /// <summary>
        /// The plural label of the entity.
        /// </summary>
        string BridaNia.Model.Data.IEntitySignature.LabelPlural
        {
            get
            {
                return PrettyNamePlural;
            }
        }

        /// <summary>
        /// Identifies the user who performed the last merge of the model element.
        /// </summary>
        string BridaNia.Model.Data.IEntitySignature.LastMergedBy
        {
            get
            {
                return LastMergedBy;
            }
        }

        /// <summary>
        /// Identifies the moment when the last merge of the model element was performed.
        /// </summary>
        DateTime BridaNia.Model.Data.IEntitySignature.LastMergedDate
        {
            get
            {
                return LastMergedDate;
            }
        }

        /// <summary>
        /// Identifies the user who performed the last modification of the model element.
        /// </summary>
        string BridaNia.Model.Data.IEntitySignature.LastModifiedBy
        {
            get
            {
                return LastModifiedBy;
            }
        }

        /// <summary>
        /// Identifies the moment when the last modification of the model element was performed.
        /// </summary>
        DateTime BridaNia.Model.Data.IEntitySignature.LastModifiedDate
        {
            get
            {
                return LastModifiedDate;
            }
        }

        /// <summary>
        /// Defines the name of the model element in the application code.
        /// </summary>
        string BridaNia.Model.Data.IEntitySignature.Name
        {
            get
            {
                return Name;
            }
            set
            {
                SetName(value);
            }
        }

        /// <summary>
        /// The default order attribute of the entity.
        /// </summary>
        BridaNia.Model.Data.IEntityAttributeSignature BridaNia.Model.Data.IEntitySignature.OrderByAttribute
        {
            get
            {
                return OrderBy;
            }
        }

        /// <summary>
        /// Defines whether the entity should display the tenant identifier. Only for public and multitenant server entities from non-embedded eSpaces.
        /// </summary>
        bool BridaNia.Model.Data.IEntitySignature.ShowTenantIdentifier
        {
            get
            {
                return ShowTenantIdentifier;
            }
        }

        /// <summary>
        /// Defines the behavior on the way updates are performed by mock database.
        /// </summary>
        BridaNia.Model.Enumerations.UpdateEntityBehaviorType BridaNia.Model.Data.IEntitySignature.UpdateBehavior
        {
            get
            {
                return (BridaNia.Model.Enumerations.UpdateEntityBehaviorType)UpdateBehavior;
            }
        }

        /// <summary>
        /// Defines whether this static entity should use the translation mechanism to display this static entity records.
        /// </summary>
        bool BridaNia.Model.Data.IEntitySignature.UseTranslations
        {
            get
            {
                return UseTranslations;
            }
        }

        /// <summary>
        /// The list of attributes that this entity contains.
        /// </summary>
        IEnumerable<BridaNia.Model.Data.IEntityAttributeSignature> BridaNia.Model.Data.IEntitySignature.Attributes
        {
            get
            {
                return Attributes.OfType<BridaNia.Model.Data.IEntityAttributeSignature>();
            }
        }

        /// <summary>
        /// Returns the value type of the identifier of this entity. If there's no identifier, will return null.
        /// </summary>
        BridaNia.Model.Types.IIdentifierType BridaNia.Model.Data.IEntitySignature.IdentifierType
        {
            get
            {
                return IdentifierType;
            }
        }

        /// <summary>
        /// Defines the name that will be assigned to the physical table of the database.
        /// </summary>
        string BridaNia.Model.Data.IServerEntity.TableNameOverride
        {
            get
            {
                return TableNameOverride;
            }
            set
            {
                TableNameOverride = value;
            }
        }

        /// <summary>
        /// Defines the name that will be assigned to the physical view of the database.
        /// </summary>
        string BridaNia.Model.Data.IServerEntity.ViewNameOverride
        {
            get
            {
                return ViewNameOverride;
            }
            set
            {
                ViewNameOverride = value;
            }
        }

        /// <summary>
        /// Defines the name that will be assigned to the mock "physical" table of the database.
        /// </summary>
        string BridaNia.Model.Data.IClientEntity.TableNameOverride
        {
            get
            {
                return TableNameOverride;
            }
            set
            {
                TableNameOverride = value;
            }
        }

        /// <summary>
        /// Defines the name that will be assigned to the mock "physical" view of the database.
        /// </summary>
        string BridaNia.Model.Data.IClientEntity.ViewNameOverride
        {
            get
            {
                return ViewNameOverride;
            }
            set
            {
                ViewNameOverride = value;
            }
        }

        /// <summary>
        /// The list of records that this entity contains. Only available for static entities.
        /// </summary>
        IEnumerable<BridaNia.Model.Data.IRecord> BridaNia.Model.Data.IStaticEntity.Records
        {
            get
            {
                return StaticRecords.OfType<BridaNia.Model.Data.IRecord>();
            }
        }

        /// <summary>
        /// Creates a new model element record and adds it to the static entity.
        /// </summary>
        /// <param name="name">The name to be used when the new element is created.</param>
        /// <param name="key">The key that should be used; if you don't want to use your own key then pass null.</param>
        /// <returns>The instance of the newly created record.</returns>
        BridaNia.Model.Data.IRecord BridaNia.Model.Data.IStaticEntity.CreateRecord(string name, BridaNia.Model.IKey key)
        {
            return new StaticRecord(this, ToObjectKey(key), name);
        }

        /// <summary>
        /// The list of records that this entity contains. Only available for static entities.
        /// </summary>
        IEnumerable<BridaNia.Model.Data.IRecordSignature> BridaNia.Model.Data.IStaticEntitySignature.Records
        {
            get
            {
                return StaticRecords.OfType<BridaNia.Model.Data.IRecordSignature>();
            }
        }

        /// <summary>
        /// Creates a new instance of the Entity class.
        /// </summary>
        /// <param name="eSpace">The owner of the new entity.</param>
        /// <param name="name">The name that will be assigned to the entity.</param>
        public Entity(ESpace eSpace, string name) : this(eSpace, name, false)
        {
            // Nothing to do here
        }

        /// <summary>
        /// Creates a new instance of the Entity class.
        /// </summary>
        /// <param name="eSpace">The owner of the new entity.</param>
        /// <param name="name">The name that will be assigned to the new object.</param>
        /// <param name="isStaticEntity">Defines whether this entity will be a static entity.</param>
        public Entity(ESpace eSpace, string name, bool isStaticEntity) : this(eSpace, name, 0, isStaticEntity, false) { }

        /// <summary>
        /// Longest text length that is still stored and ordered as plain text (AbstractEntityAttribute
        /// lets text up to 2000 be ordered).
        /// </summary>
        private const int MaxNonWarningTextLength = 2000; // chosen: the tree holds no value for this

        /// <summary>
        /// This returns true when any attribute matches the length condition below. It feeds the
        /// partial-update suggestion in InnerVerify.
        /// </summary>
        bool IsTextInefficient()
        {
            foreach (var attr in Attributes)
            {
                // The condition compares against TypeKind.Integer even though the method name and
                // the suggestion id refer to text. The length must be an integer literal greater
                // than MaxNonWarningTextLength.
                if (attr.Type != null && attr.Type.UnderlyingType == TypeKind.Integer && attr.Length.AsIntegerLiteral() > MaxNonWarningTextLength)
                    return true;
            }

            return false;
        }

        internal override void InnerVerify(Action<VerifyMessage> addMessage)
        {
            base.InnerVerify(addMessage);

            if (Attributes != null)
            {
                int numberOfBin = 0;
                int numberOfAutoNumber = 0;
                int numberOfIdentifierType = 0;

                foreach (var attr in Attributes)
                {
                    if (attr.GetIsAutoNumber())
                        numberOfAutoNumber++;
                    if (attr.Type != null && attr.Type.UnderlyingType == TypeKind.Binary)
                        numberOfBin++;
                    if (attr.Type is EntityIdentifierType)
                        numberOfIdentifierType++;
                }

                // Only a count above one is an error here. Exactly one binary attribute feeds the
                // update-behavior hint below.
                if (numberOfBin > 1)
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.InvalidEntity_OneBin, Name));
                }

                if (numberOfAutoNumber > 1)
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.InvalidEntity_OneAuto, Name));
                }
                else if (numberOfAutoNumber == 1 && Attributes.Count == 1)
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.InvalidEntity_OnlyAuto, Name));
                }

                //We do it only if we have 1 bin. If we have more, the entity is invalid.
                if (!OwnerESpace.IsServiceCenter && IsStaticEntity == false && UpdateBehavior == UpdateEntityBehaviorType.AllAttributes && IsClientEntity == false)
                {
                    if (numberOfBin == 1)
                    {
                        // The identifier attribute and any attributes typed as entity identifiers
                        // count as "basic" attributes, so they do not trigger the partial-update
                        // suggestion. Example: Id plus one foreign key gives 2 basic attributes,
                        // so the hint appears only when there are more than 3 attributes in total,
                        // the binary one included.
                        int numberOfBasicAttributes = ((Identifier != null) ? 1 : 0) + numberOfIdentifierType;
                        if (Attributes.Count > 1 + numberOfBasicAttributes)
                        {
                            addMessage(new VerifyMessage(this, UpdateBehaviorPropertyDescriptor, VerifyMessageId.Entity_SuggestPartialUpdateBehavior));
                        }
                    }
                    else if (IsTextInefficient())
                    {
                        addMessage(new VerifyMessage(this, UpdateBehaviorPropertyDescriptor, VerifyMessageId.Entity_SuggestPartialUpdateBehavior_Text));
                    }
                    else if (Attributes.Count > 8)
                    {
                        addMessage(new VerifyMessage(this, UpdateBehaviorPropertyDescriptor, VerifyMessageId.Entity_SuggestPartialUpdateBehavior_Many));
                    }
                }
            }

            // A multitenant entity needs an identifier. This is skipped in Service Center, as the
            // update-behavior checks are.
            if (!OwnerESpace.IsServiceCenter && EffectiveIsMultitenant && Identifier == null)
            {
                addMessage(new VerifyMessage(this, VerifyMessageId.InvalidEntity_MultiID, Name));
            }

            if (ExposeProcessEvents && Identifier == null)
            {
                addMessage(new VerifyMessage(this, VerifyMessageId.InvalidEntity_ProcessEventsWithNoId, Name));
            }

            if(IsStaticEntity)
            {
                if(Identifier == null)
                {
                    addMessage(new VerifyMessage(this, VerifyMessageId.InvalidEntity_StaticId, Name));
                }
            }
            else if (Attributes.IsEmpty())
            {
                addMessage(new VerifyMessage(this, VerifyMessageId.InvalidEntity_OneAttr, Name));
            }

            if (IsActive != null && IsActive.Type != BasicTypes.GetBooleanType(OwnerESpace))
            {
                addMessage(new VerifyMessage(this, IsActivePropertyDescriptor, VerifyMessageId.InvalidEntity_IsActive));
            }

            if (Label != null)
            {
                var textType = BasicTypes.GetTextType(OwnerESpace);
                // When the label is the identifier, its type is checked as the entity's identifier
                // type rather than the attribute's own type. The same rule applies to OrderBy
                // below.
                var labelType = Label == Identifier ? IdentifierType : Label.Type;
                if (AbstractType.ImplicitCasting(textType, labelType) == TypeCastResult.CastError)
                {
                    addMessage(new VerifyMessage(this, LabelPropertyDescriptor, VerifyMessageId.InvalidEntity_Label));
                }
            }

            if (OrderBy != null)
            {
                var textType = BasicTypes.GetTextType(OwnerESpace);
                var orderByType = OrderBy == Identifier ? IdentifierType : OrderBy.Type;
                if (AbstractType.ImplicitCasting(textType, orderByType) == TypeCastResult.CastError)
                {
                    addMessage(new VerifyMessage(this, OrderByPropertyDescriptor, VerifyMessageId.InvalidEntity_OrderBy));
                }
            }

            if (IdentifierType != null)
            {
                // This only applies when some referer of the identifier type lives inside a web
                // reference. Such entities must be static, with an Integer identifier. Both
                // messages can be raised together.
                if (IdentifierType.Referers.Any(r => r.IsInside<WebReference>()))
                {
                    if (!IsStaticEntity)
                    {
                        addMessage(new VerifyMessage(this, VerifyMessageId.StaticEntityInWebReference, Name));
                    }
                    // The null check comes first, so Identifier.Type is only read when an
                    // identifier exists.
                    if (Identifier == null || Identifier.Type.UnderlyingType != TypeKind.Integer)
                    {
                        addMessage(new VerifyMessage(this, VerifyMessageId.InvalidEntityIdentifierInWebReference, Name));
                    }
                }
            }
        }

        internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            // When the public property of a client entity changes, invalidate the verify caches of its attributes
            if (IsClientEntity && wasSet(AbstractReferenceableEntity.PublicPropertyMetadata))
            {
                Attributes.Apply(attr => attr.InvalidateSelfVerifyCache());
            }

            base.RefreshState(reason, wasSet, additionalDataGetter);
        }

        protected override void OnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason)
        {
            base.OnAfterCollectionUpdate(collection, reason);
            if (collection == StaticRecordsCollectionMetadata)
            {
                // required for enum duplicate verification
                if (reason == UpdateReason.ChildUpdated || reason == UpdateReason.ChildDeleted)
                {
                    GetStaticRecords()?.Apply(r => r.InvalidateSelfVerifyCache());
                }
            }
        }

        /// <summary>
        /// Defines whether this entity should have multi-tenancy characteristics.
        /// </summary>
        public sealed override bool EffectiveIsMultitenant
        {
            get
            {
                // Static entities are never multitenant, whatever the IsMultitenant setting or the
                // eSpace setting says.
                if (IsStaticEntity)
                {
                    return false;
                }

                // Inherit defers to the owning eSpace. Yes and No override it.
                return IsMultitenant != BooleanWithInheritance.Inherited ? IsMultitenant == BooleanWithInheritance.Yes : OwnerESpace.IsMultitenant;
            }
        }

        public override SoftwareUnitClass SoftwareUnitClass
        {
            get
            {
                if (IsStaticEntity)
                {
                    return SoftwareUnitClass.StaticEntity;
                }

                //For move all: the entity should be compiled regardless of the targets it was deployed to the first time (regardless of the moment of the move operation)
                //Currently, in the infrastructure, the SU sortIdx is the same for multiTenant and non multiTenant entities
                return EffectiveIsMultitenant ? SoftwareUnitClass.MultitenantEntity : AbstractObjectKind.SoftwareUnitClass;
            }
        }

        internal override void FixOnImport(Importer importer, IImportTarget target)
        {
            base.FixOnImport(importer, target);

            // This is re-evaluated against the importing target's eSpace, so the imported value is
            // not kept.
            IsRestrictedInQueries = target.Object.OwnerESpace.IsLibraryEspace;
        }

        public override void OnAfterMerge()
        {
            base.OnAfterMerge();

            if (IsStaticEntity)
            {
                Entity mainModuleEntity = Match?.LocalObject as Entity;
                if (mainModuleEntity != null)
                {
                    Entity libraryEntity = Match?.ForeignObject as Entity;
                    // This is skipped when the StaticEntitiesHighestId feature cannot be loaded,
                    // so the merged value from MergeRegularProperties is left as it is.
                    if (libraryEntity != null && ServiceStudio.ModelFeatures.ModelFeatures.CanBeLoaded(ServiceStudio.ModelFeatures.ModelFeatures.StaticEntitiesHighestId))
                    {
                        // After a merge, HighestIdEverUsed takes the larger value of the two
                        // sides. This keeps an id used in either module from being issued again.
                        // Example: local 12 and foreign 9 give 12.
                        HighestIdEverUsed = Math.Max(mainModuleEntity.HighestIdEverUsed, libraryEntity.HighestIdEverUsed);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if this entity should have ids filled in if missing.
        /// </summary>
        /// <returns>True if entity is a static entity with an IsAutonumber value to Yes, that exists on server, that exists on database</returns>
        internal bool ShouldAutoFillIds()
        {
            // This adds one condition to ShouldSetHighestIdEverUsed: ids are filled in here only
            // when the server cannot use the StaticEntityAutoNumber feature for this eSpace.
            return ShouldSetHighestIdEverUsed() && !ServiceStudio.ModelFeatures.ModelFeatures.CanBeUsedInServer(ServiceStudio.ModelFeatures.ModelFeatures.StaticEntityAutoNumber, OwnerESpace);
        }

        /// <summary>
        /// Checks whether the highest id ever used correct setting should be used.
        /// </summary>
        /// <returns>True if entity is a static entity with an IsAutonumber value to Yes,that does not exist on server, that exists on database</returns>
        internal bool ShouldSetHighestIdEverUsed()
        {
            // All of these conditions must hold: the entity is static, its identifier is an
            // Integer or Long AutoNumber, and the StaticEntitiesHighestId model feature can be
            // loaded. Otherwise HighestIdEverUsed is not maintained.
            return IsStaticEntity && Identifier != null && Identifier.Type.IsIntegerOrLong() && Identifier.IsAutoNumber == AutoNumber.Yes && ServiceStudio.ModelFeatures.ModelFeatures.CanBeLoaded(ServiceStudio.ModelFeatures.ModelFeatures.StaticEntitiesHighestId);
        }

        /// <summary>
        /// Gets the Entity's current maximum record id.
        /// </summary>
        /// <returns>The maximum value id among all of the entity's records.</returns>
        internal long GetCurrentMaxId()
        {
            return maxId;
        }

        /// <summary>
        /// Sets this entity's max id for records if the value is bigger, or if the entity has no records.
        /// </summary>
        /// <param name="value">The id value to test against.</param>
        internal void SetMaxIdValueForRecords(long value, bool isOnRecordDelete = false)
        {
            // maxId is initialized lazily from the existing records before any comparison below.
            if (!maxIdInitialized)
            {
                InitializeMaxId();
            }

            // The order of these branches matters. A delete that removes the record holding the
            // current maximum, while HighestIdEverUsed is still 0, promotes that id into
            // HighestIdEverUsed. From then on the id is never handed out again, because
            // CalculateNextIdForRecord counts up from HighestIdEverUsed instead of from maxId.
            // Example: records 1, 2 and 5, maxId = 5; deleting 5 sets HighestIdEverUsed = 5, so
            // the next record gets 6, not 5.
            if(isOnRecordDelete && this.HighestIdEverUsed == 0 && value == maxId)
            {
                this.HighestIdEverUsed = value;
            }
            else if (this.HighestIdEverUsed != 0 && this.HighestIdEverUsed < value)
            {
                this.HighestIdEverUsed = value;
            }
            else if (this.HighestIdEverUsed == 0 && maxId < value)
            {
                maxId = value;
            }
        }

        /// <summary>
        /// Assign an id to the new record of the entity.
        /// </summary>
        /// <returns>The new id.</returns>
        internal long CalculateNextIdForRecord()
        {
            // Without this, the first new record would be numbered from 0 rather than from the
            // largest existing id.
            if (!maxIdInitialized)
            {
                InitializeMaxId();
            }

            // A non-zero HighestIdEverUsed takes precedence over maxId. The new id is one past the
            // high-water mark and is stored at once, so two calls in a row return consecutive ids.
            // Example: HighestIdEverUsed = 7 gives 8, then 9.
            if (this.HighestIdEverUsed != 0)
            {
                long value = this.HighestIdEverUsed + 1;
                this.HighestIdEverUsed = value;
                return value;
            }

            // This is the fallback when no high-water mark is stored. maxId is incremented before
            // it is returned, so with no records, maxId = 0 and the first id is 1.
            return ++maxId;
        }

        /// <summary>
        /// Initializes the entity's max id value.
        /// </summary>
        private void InitializeMaxId()
        {
            // With no records, maxIdInitialized stays false, so every later call retries the scan.
            // This lets the first records added afterwards be taken into account.
            if (!this.StaticRecords.IsEmpty())
            {
                // Records whose identifier value does not parse as a long are skipped. If none
                // parse, Max over the empty nullable sequence gives null, and maxId falls back to
                // 0.
                long? maxValue = (from r in this.StaticRecords
                                  select r.GetValueForAttribute(GetIdentifier()).AsLongLiteral() into v
                                  where v.HasValue
                                  select v).Max();

                maxId = maxValue.HasValue ? maxValue.Value : 0;
                maxIdInitialized = true;
            }
        }

        /// <summary>
        /// Returns the concrete kind of the Core Entity.
        /// </summary>
        public sealed override AbstractCoreEntityKind AbstractCoreEntityKind
        {
            get { return Kind.Instance; }
        }

        private void SetTableNameOverride(string value, SetReason reason)
        {
            // Fix the value
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            // Only update the value if it's different
            if (_tableNameOverride != value)
            {
                EnterWriteLock();

                try
                {
                    // Process setting the new value
                    Operations.CreateChangeField<Entity, string>(this, _tableNameOverrideGetter, _tableNameOverrideSetter, TableNameOverridePropertyDescriptor.PropertyCSharpType);
                    _tableNameOverride = value;

                    // Update the property
                    OnPropertyUpdate(TableNameOverridePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        private void SetViewNameOverride(string value, SetReason reason)
        {
            // Fix the value
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);

            // Only update the value if it's different
            if (_viewNameOverride != value)
            {
                EnterWriteLock();

                try
                {
                    // Process setting the new value
                    Operations.CreateChangeField<Entity, string>(this, _viewNameOverrideGetter, _viewNameOverrideSetter, ViewNameOverridePropertyDescriptor.PropertyCSharpType);
                    _viewNameOverride = value;

                    // Update the property
                    OnPropertyUpdate(ViewNameOverridePropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        private void SetHighestIdEverUsed(long value, SetReason reason)
        {
            // Only update the value if it's different
            if (_highestIdEverUsed != value)
            {
                EnterWriteLock();

                try
                {
                    // Process setting the new value
                    Operations.CreateChangeField<Entity, long>(this, _highestIdEverUsedGetter, _highestIdEverUsedSetter, HighestIdEverUsedPropertyDescriptor.PropertyCSharpType);
                    _highestIdEverUsed = value;

                    // Update the property
                    OnPropertyUpdate(HighestIdEverUsedPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        private void SetFolder(AbstractModelFolder value, SetReason reason)
        {
            // Only update the value if it's different
            if (_folder != value)
            {
                EnterWriteLock();

                try
                {
                    // Check if we can set the new value
                    if (reason == SetReason.PropertyChanged)
                    {
                        ValidateFolderChange(ref value);
                    }

                    var oldValue = _folder;

                    // Process setting the new value
                    Operations.CreateChangeField<Entity, AbstractModelFolder>(this, _folderGetter, _folderSetter, FolderPropertyDescriptor.PropertyCSharpType);
                    _folder = value;

                    // Update the references
                    if (_folder != null)
                    {
                        _folder.AddReferer(this);
                    }
                    if (oldValue != null)
                    {
                        oldValue.RemoveReferer(this);
                    }

                    // Update the property
                    OnPropertyUpdate(FolderPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Defines the name that will be assigned to the physical table of the database.
        /// </summary>
        public string TableNameOverride
        {
            get { return _tableNameOverride; }
            set { SetTableNameOverride(value, SetReason.PropertyChanged); }
        }
        /// <summary>
        /// Defines the name that will be assigned to the physical view of the database.
        /// </summary>
        public string ViewNameOverride
        {
            get { return _viewNameOverride; }
            set { SetViewNameOverride(value, SetReason.PropertyChanged); }
        }
        /// <summary>
        /// Defines the highest id ever used by the static entity.
        /// </summary>
        public long HighestIdEverUsed
        {
            get { return _highestIdEverUsed; }
            private set { SetHighestIdEverUsed(value, SetReason.PropertyChanged); }
        }
        /// <summary>
        /// Defines the folder to place the model element.
        /// </summary>
        public AbstractModelFolder Folder
        {
            get { return _folder; }
            set { SetFolder(value, SetReason.PropertyChanged); }
        }

        public sealed override bool Requires1CP
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the parent of the current type instance.
        /// </summary>
        public ESpace Parent
        {
            get { return (ESpace)GetParent(); }
        }

        /// <summary>
        /// Executes the parent dependent action.
        /// </summary>
        /// <param name="action">The action to execute that needs the parent.</param>
        public sealed override void Execute(ParentDependentAction action)
        {
            action.Execute(Parent, this);
        }

        /// <summary>
        /// Runs the visitor for the current node.
        /// </summary>
        /// <param name="visitor">The visitor that will process the node.</param>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Calls the recursive visitor method OnEnter for this node
        /// </summary>
        /// <param name="visitor">The visitor to call the method in</param>
        /// <returns>The result that determines the visitor behavior</returns>
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        /// <summary>
        /// Calls the recursive visitor method OnExit for this node
        /// </summary>
        /// <param name="visitor">The visitor to call the method in</param>
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <summary>
        /// Gets the properties list for this instance.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // This is built once and then cached. The four descriptors specific to this class
                // are appended after the inherited ones.
                if (properties == null)
                {
                    properties = base.Properties.Concat(
                        TableNameOverridePropertyDescriptor,
                        ViewNameOverridePropertyDescriptor,
                        HighestIdEverUsedPropertyDescriptor,
                        FolderPropertyDescriptor
                    ).ToArray();
                }
                return properties;
            }
        }

        /// <summary>
        /// Gets the property of the given name.
        /// </summary>
        /// <param name="name">The name of the property to get.</param>
        /// <returns>The descriptor with the given name.</returns>
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            if (name == TableNameOverridePropertyDescriptor.Name)
            {
                return TableNameOverridePropertyDescriptor;
            }
            if (name == ViewNameOverridePropertyDescriptor.Name)
            {
                return ViewNameOverridePropertyDescriptor;
            }
            if (name == HighestIdEverUsedPropertyDescriptor.Name)
            {
                return HighestIdEverUsedPropertyDescriptor;
            }
            if (name == FolderPropertyDescriptor.Name)
            {
                return FolderPropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }

        /// <summary>
        /// Validate a property based on the type of the object.
        /// </summary>
        /// <param name="addMessage">The function to call when adding a message.</param>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
        }

        /// <summary>
        /// Returns the collections of the current object that may have children of a given type.
        /// </summary>
        /// <typeparam name="Type">The type of the child</typeparam>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractConstantDBType))
            {
                yield return IdentifierTypeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractDatabaseType))
            {
                yield return IdentifierTypeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractEntityAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractEntityIndex))
            {
                yield return EntityIndicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractEntityIndexAttribute))
            {
                yield return EntityIndicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractNode))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractSerializableType))
            {
                yield return IdentifierTypeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractType))
            {
                yield return IdentifierTypeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractURLSerializableType))
            {
                yield return IdentifierTypeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractVariable))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AttributeReference))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AttributeSort))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(DataSetOperations.AddSource))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(DataSource))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(EntityAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(EntityIdentifierType))
            {
                yield return IdentifierTypeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Filter))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IAction))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IDataSourceAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IDestination))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IExecuteActionTarget))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IExecuteScriptActionTarget))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInputOrOutputParameter))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInputParameter))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInputParametersProvider))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield return IdentifierTypeCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return SampleRecordCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithCalculatedName))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return AttributesCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithLicensedCache))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield return IdentifierTypeCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return SampleRecordCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ViewDataCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return AttributesCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IParameter))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferedByName))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield return IdentifierTypeCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return EntityIndicesCollectionMetadata;
                yield return SampleRecordCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IRefreshQueryTarget))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ITableOperation))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ITestableObject))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ITypeSuggestionsProvider))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWatchable))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(JoinCondition))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractContentNode))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractDataSet))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractGoToDestinationNode))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractQuery))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractSMSContentNode))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractWebContentNode))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractWebInteractiveContentNode))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(Variables.AbstractOutputParameter))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// Returns the collections of the current object that contains children of the given type.
        /// </summary>
        /// <typeparam name="Type">The type of the child</typeparam>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(AbstractActionSignature))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractConstantDBType))
            {
                yield return IdentifierTypeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractDatabaseType))
            {
                yield return IdentifierTypeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractElementActionSignature))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractEntityAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractEntityIndex))
            {
                yield return EntityIndicesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractNode))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractSerializableType))
            {
                yield return IdentifierTypeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractType))
            {
                yield return IdentifierTypeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractURLSerializableType))
            {
                yield return IdentifierTypeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(EntityAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(EntityIdentifierType))
            {
                yield return IdentifierTypeCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IAction))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IDataSourceAttribute))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IDestination))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IExecuteActionTarget))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IExecuteScriptActionTarget))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IGlobalExecuteActionTarget))
            {
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IInputParametersProvider))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IIntermediateObject))
            {
                yield return MetadataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(INodeWithFlowInNameUsedInReference))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithChangeTracking))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithDefaultValue))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithLicensedCache))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithMetadata))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield return IdentifierTypeCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return SampleRecordCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
            {
                yield return ViewDataCollectionMetadata;
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithTypeProperty))
            {
                yield return AttributesCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IObjectWithWritableName))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferedByName))
            {
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield return IdentifierTypeCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IReferenceableElement))
            {
                yield return EntityIndicesCollectionMetadata;
                yield return SampleRecordCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IRefreshQueryTarget))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ITestableObject))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(ITypeSuggestionsProvider))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(IWatchable))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractContentNode))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractDataSet))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractGoToDestinationNode))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractQuery))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractSMSContentNode))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractWebContentNode))
            {
                yield return ViewDataCollectionMetadata;
            }
            else if (typeof(Type) == typeof(AbstractWebInteractiveContentNode))
            {
                yield return ViewDataCollectionMetadata;
            }
            else
            {
                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }
        }

        /// <summary>
        /// Iterates the children of the node
        /// </summary>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                yield return TextResourcesCollectionMetadata;
                yield return AttributesCollectionMetadata;
                yield return StaticRecordsCollectionMetadata;
                yield return EntityIndicesCollectionMetadata;
                yield return SampleRecordCollectionMetadata;
                yield return MetadataCollectionMetadata;
                yield return ViewDataCollectionMetadata;
                yield return EntityActionsCollectionMetadata;
                yield return IdentifierTypeCollectionMetadata;
            }
        }

        static Entity()
        {
            _tableNameOverrideGetter = obj => obj._tableNameOverride;
            _tableNameOverrideSetter = (obj, val) => obj._tableNameOverride = val;
            _viewNameOverrideGetter = obj => obj._viewNameOverride;
            _viewNameOverrideSetter = (obj, val) => obj._viewNameOverride = val;
            _highestIdEverUsedGetter = obj => obj._highestIdEverUsed;
            _highestIdEverUsedSetter = (obj, val) => obj._highestIdEverUsed = val;
            _folderGetter = obj => obj._folder;
            _folderSetter = (obj, val) => obj._folder = val;

            TableNameOverridePropertyMetadata = new PropertyMetadata("TableNameOverride", "TableNameOverride", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, true, false, true, null);
            ViewNameOverridePropertyMetadata = new PropertyMetadata("ViewNameOverride", "ViewNameOverride", false, string.Empty, false, false, false, false, false, false, true, false, false, false, false, true, false, true, null);
            // The HighestIdEverUsed descriptor has no setter, and the property's own setter is
            // private. It only changes through record id assignment, merge or load.
            HighestIdEverUsedPropertyMetadata = new PropertyMetadata("HighestIdEverUsed", null, false, string.Empty, true, false, false, false, false, false, true, false, false, false, false, false, false, true, null);
            FolderPropertyMetadata = new PropertyMetadata("Folder", "Folder", true, string.Empty, true, false, false, false, false, false, false, false, false, false, false, false, false, true, null);

            TableNameOverridePropertyDescriptor = new StringPropertyDescriptor<Entity>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "TableNameOverride", "TableNameOverride", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => TableNameOverridePropertyMetadata,
                obj => obj.TableNameOverride,
                (obj, val) => obj.TableNameOverride = val,
                false);
            ViewNameOverridePropertyDescriptor = new StringPropertyDescriptor<Entity>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.Text, "ViewNameOverride", "ViewNameOverride", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => ViewNameOverridePropertyMetadata,
                obj => obj.ViewNameOverride,
                (obj, val) => obj.ViewNameOverride = val,
                false);
            HighestIdEverUsedPropertyDescriptor = new LongIntegerPropertyDescriptor<Entity>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.LongInteger, "HighestIdEverUsed", "HighestIdEverUsed", null, null, true, false, false, false, false, false, false, obj => 0L, ServiceStudio.ModelFeatures.ModelFeatures.StaticEntitiesHighestId),
                o => HighestIdEverUsedPropertyMetadata,
                obj => obj.HighestIdEverUsed,
                null);
            FolderPropertyDescriptor = new ModelObjectPropertyDescriptor<Entity, AbstractModelFolder>(
                new PropertyDescriptorInfo(BridaNia.MetaModel.Enumerations.PropertyType.ModelFolder, "Folder", "Folder", null, null, false, false, false, false, false, true, false, obj => null, null),
                o => FolderPropertyMetadata,
                obj => obj.Folder,
                (obj, val) => obj.Folder = val);
        }

        /// <summary>
        /// Creates a new instance of the Entity class.
        /// </summary>
        /// <param name="parent">The parent that will be assigned to the new object.</param>
        /// <param name="name">The name that will be assigned to the new object.</param>
        /// <param name="highestIdEverUsed">The highest id ever used by this entity (has to be 0 for non static entities).</param>
        /// <param name="isStaticEntity">Defines whether this entity will be a static entity.</param>
        /// <param name="isClientEntity">Defines whether this entity will be a client in-memory entity.</param>
        public Entity(ESpace parent, string name, long highestIdEverUsed, bool isStaticEntity, bool isClientEntity)
            : this((IParent<Entity>)parent, name, highestIdEverUsed, isStaticEntity, isClientEntity)
        {
        }

        /// <summary>
        /// Creates a new instance of the Entity class.
        /// </summary>
        /// <param name="parent">The parent that will be assigned to the new object.</param>
        /// <param name="name">The name that will be assigned to the new object.</param>
        /// <param name="highestIdEverUsed">The highest id ever used by this entity (has to be 0 for non static entities).</param>
        /// <param name="isStaticEntity">Defines whether this entity will be a static entity.</param>
        /// <param name="isClientEntity">Defines whether this entity will be a client in-memory entity.</param>
        public Entity(IParent<Entity> parent, string name, long highestIdEverUsed, bool isStaticEntity, bool isClientEntity)
            : base(((IObject)parent).AsAbstractObject, name, isStaticEntity, isClientEntity)
        {
            // HighestIdEverUsed is set under the write lock, before OnAfterInit, so initialization
            // sees the starting value.
            EnterWriteLock();

            try
            {
                HighestIdEverUsed = highestIdEverUsed;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        private Entity(ObjectKey key) : base(key)
        {
        }

        [ModelAPIConstructor]
        internal Entity(IParent<Entity> parent, ObjectKey key, string name, long highestIdEverUsed, bool isStaticEntity, bool isClientEntity)
            : base(((IObject)parent).AsAbstractObject, key, name, isStaticEntity, isClientEntity)
        {
            EnterWriteLock();

            try
            {
                HighestIdEverUsed = highestIdEverUsed;
                OnAfterInit();
            }
            finally
            {
                ExitWriteLock();
            }
        }

        /// <summary>
        /// Creates a new instance of the Entity class from the undo data.
        /// </summary>
        /// <param name="reader">The reader holding the serialized data.</param>
        public Entity(IUndoDeserializer reader) : base(reader)
        {
            ((IBinaryDeserializer)reader).Read(out _tableNameOverride);
            ((IBinaryDeserializer)reader).Read(out _viewNameOverride);
            ((IBinaryDeserializer)reader).Read(out _highestIdEverUsed);
            ((IBinaryDeserializer)reader).Read<AbstractModelFolder>(out _folder);
        }

        /// <summary>
        /// Serializes the properties of this object.
        /// </summary>
        /// <param name="writer">The writer that receives the data.</param>
        public override void Serialize(IBinarySerializer writer)
        {
            base.Serialize(writer);

            if (writer.ShouldSerialize(TableNameOverridePropertyMetadata))
            {
                writer.Write(_tableNameOverride);
            }
            if (writer.ShouldSerialize(ViewNameOverridePropertyMetadata))
            {
                writer.Write(_viewNameOverride);
            }
            if (writer.ShouldSerialize(HighestIdEverUsedPropertyMetadata))
            {
                writer.Write(_highestIdEverUsed);
            }
            if (writer.ShouldSerialize(FolderPropertyMetadata))
            {
                writer.Write((ISSSerializable)_folder);
            }
        }

        /// <summary>
        /// Loads the property values of this object.
        /// </summary>
        /// <param name="loader">The loader that provides the values.</param>
        public override void LoadPropertyAttributes(IObjectAttributeReader loader)
        {
            base.LoadPropertyAttributes(loader);

            _tableNameOverride = loader.GetString(TableNameOverridePropertyMetadata);
            _viewNameOverride = loader.GetString(ViewNameOverridePropertyMetadata);
            _highestIdEverUsed = loader.GetLongInteger(HighestIdEverUsedPropertyMetadata);
            _folder = loader.LoadReference<AbstractModelFolder>(this, FolderPropertyMetadata);
        }

        /// <summary>
        /// Saves the property values of this object.
        /// </summary>
        /// <param name="saver">The serializer that receives the values.</param>
        public override void SavePropertyAttributes(IXmlSerializer saver)
        {
            base.SavePropertyAttributes(saver);

            if (saver.ShouldSave(this, TableNameOverridePropertyMetadata))
            {
                saver.AddAttribute(TableNameOverridePropertyMetadata, _tableNameOverride);
            }
            if (saver.ShouldSave(this, ViewNameOverridePropertyMetadata))
            {
                saver.AddAttribute(ViewNameOverridePropertyMetadata, _viewNameOverride);
            }
            if (saver.ShouldSave(this, HighestIdEverUsedPropertyMetadata))
            {
                saver.AddAttribute(HighestIdEverUsedPropertyMetadata, _highestIdEverUsed);
            }
            if (saver.ShouldSave(this, FolderPropertyMetadata))
            {
                saver.SaveReference(this, FolderPropertyMetadata, null, _folder);
            }
        }

        /// <summary>
        /// Replaces the references to a previous object with a new one.
        /// </summary>
        /// <param name="previousObject">The object currently referenced.</param>
        /// <param name="newObject">The object to reference instead.</param>
        public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
        {
            base.ReplaceReferences(previousObject, newObject);

            if (_folder != null && previousObject == _folder)
            {
                // Going through SetFolder with ReferenceReplaced skips the validation but still
                // updates the referers and raises the change.
                SetFolder(newObject as AbstractModelFolder, SetReason.ReferenceReplaced);
            }
        }

        /// <summary>
        /// Clears the references to the given object.
        /// </summary>
        /// <param name="previousObject">The object no longer to be referenced.</param>
        public override void CleanupReferences(AbstractObject previousObject)
        {
            base.CleanupReferences(previousObject);

            if (_folder != null && previousObject == _folder)
            {
                // This clears the field directly, without going through SetFolder. No undo entry,
                // referer update or property event is produced.
                _folder = null;
            }
        }

        /// <summary>
        /// The objects referenced by this object.
        /// </summary>
        public override IEnumerable<AbstractObject> ReferedObjects
        {
            get
            {
                foreach (var referedObject in base.ReferedObjects)
                {
                    yield return referedObject;
                }
                if (_folder != null)
                {
                    yield return _folder;
                }
            }
        }

        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
        {
            base.CallEventsForMergedProperties(wasSet);

            if (wasSet(TableNameOverridePropertyMetadata))
            {
                OnPropertyUpdate(TableNameOverridePropertyMetadata);
            }
            if (wasSet(ViewNameOverridePropertyMetadata))
            {
                OnPropertyUpdate(ViewNameOverridePropertyMetadata);
            }
            if (wasSet(HighestIdEverUsedPropertyMetadata))
            {
                OnPropertyUpdate(HighestIdEverUsedPropertyMetadata);
            }
            if (wasSet(FolderPropertyMetadata))
            {
                OnPropertyUpdate(FolderPropertyMetadata);
            }
        }

        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
        {
            base.MergeRegularProperties(skippedProperties);

            var foreignEntity = (Entity)Match.ForeignObject;

            // Each skipped property is recorded in skippedProperties instead of being copied from
            // the foreign entity. Copied values go through the Set* methods with SetReason.Merge,
            // so folder validation does not run for them.
            if (Match.SkipProperty(TableNameOverridePropertyMetadata))
            {
                skippedProperties.Add(TableNameOverridePropertyMetadata);
            }
            else
            {
                SetTableNameOverride(foreignEntity.TableNameOverride, SetReason.Merge);
            }

            if (Match.SkipProperty(ViewNameOverridePropertyMetadata))
            {
                skippedProperties.Add(ViewNameOverridePropertyMetadata);
            }
            else
            {
                SetViewNameOverride(foreignEntity.ViewNameOverride, SetReason.Merge);
            }

            if (Match.SkipProperty(HighestIdEverUsedPropertyMetadata))
            {
                skippedProperties.Add(HighestIdEverUsedPropertyMetadata);
            }
            else
            {
                SetHighestIdEverUsed(foreignEntity.HighestIdEverUsed, SetReason.Merge);
            }

            if (Match.SkipProperty(FolderPropertyMetadata))
            {
                skippedProperties.Add(FolderPropertyMetadata);
            }
            else
            {
                var foreignFolder = foreignEntity.Folder;
                // The foreign folder is mapped to its local counterpart. If there is no match, or
                // the match is a zombie, the entity ends up without a folder.
                var localFolder = foreignFolder == null ? null : (AbstractModelFolder)MatchTree.ForeignToLocal(foreignFolder);
                if (localFolder != null && localFolder.IsZombie)
                {
                    localFolder = null;
                }
                SetFolder(localFolder, SetReason.Merge);
            }
        }

        public sealed override ScopeEntry AsScopeEntry(ScopeEntry parent, AbstractObject context)
        {
            return new EntityScopeEntry(parent, context, this);
        }

        protected override ScopeCache CreateTopLevelScopeEntriesCache()
        {
            return new EntityScopeCache(this);
        }

        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
        {
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);

            // When the public property changes, invalidate the verify caches of the objects that use this entity
            if (wasSet(AbstractReferenceableEntity.PublicPropertyMetadata))
            {
                // Anonymous structures and list types that use this entity are referred to
                // indirectly. Their own referers have to be invalidated as well, because changing
                // Public can change whether those uses verify.
                foreach (var anonymousStructure in this.ReferersOfType<AnonymousStructureAttribute>().Select(attr => attr.Parent).Distinct())
                {
                    anonymousStructure.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                    if (anonymousStructure.ListType != null)
                    {
                        anonymousStructure.ListType.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                    }
                }

                foreach (var listType in this.ReferersOfType<ListType>())
                {
                    listType.Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
                }

                Referers.Apply(referer => referer.InvalidateSelfVerifyCache());
            }

            if (reason == RefreshReason.ImportedObject || reason == RefreshReason.MergedObject)
            {
                // After an import or a merge, the folder is coerced to a valid value, because the
                // folder was set without ValidateFolderChange.
                FolderPropertyDescriptor.CoerceValueAndKeepPrevious(this);
            }
        }

        #region Kind

        /// <summary>
        /// Defines the model of an entity. An entity defines the persistent data that can be stored or retrieved from the database. It represents a table that once defined on the database can be queried, inserted, updated or deleted in the backend.
        /// </summary>
        public sealed class Kind : AbstractCoreEntityKind<Kind>
        {
            public override string TagName
            {
                get { return "Entity"; }
            }

            public override string DisplayName
            {
                get { return "Entity"; }
            }

            protected override AbstractObject CreateInstanceFromLoader(ObjectKey key)
            {
                return new Entity(key);
            }

            protected override AbstractObject CreateInstanceOnMerge(ObjectKey key)
            {
                return new Entity(key);
            }

            protected override string ESpaceTreeFolder
            {
                get
                {
                    return "Entities";
                }
            }

            public override string ESpaceTreeTab
            {
                get
                {
                    return "Data";
                }
            }

            public override string GetESpaceTreeTabForObject(AbstractObject obj)
            {
                return ESpaceTreeTab;
            }

            public override bool IsAllowedInKind(AbstractObjectKind parentKind)
            {
                // Entities may only be placed directly under an eSpace.
                return BaseIsAllowedInKind(parentKind) && parentKind == ESpace.Kind.Instance;
            }

            public override AbstractObject CreateReferenceOnImport(CreateReferenceOnImportArgs args)
            {
                return base.CreateReferenceOnImport(args) ?? args.Referer.GetTopLevelReferenceOrReferenceElementOnImport(args.OriginallyReferedObjectIdentifier, args.Importer);
            }

            protected override void SetAdditionalData(AbstractObject self, System.Action<IImportAdditionalData> additionalDataSetter, bool forReference)
            {
                base.SetAdditionalData(self, additionalDataSetter, forReference);

                ((ITopLevelReferenceableElement)self).SetAdditionalData(additionalDataSetter, forReference);
            }

            public override bool IsSoftwareUnit
            {
                get
                {
                    return true;
                }
            }

            public override bool DocSummary
            {
                get
                {
                    return true;
                }
            }

            public override SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    return SoftwareUnitClass.ExportableEntity;
                }
            }

            public override IEnumerable<Pair<PropertyDescriptor, PropertyMetadata>> Properties
            {
                get
                {
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.UniqueIdPropertyDescriptor, AbstractType.UniqueIdPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractType.IsDisabledPropertyDescriptor, AbstractType.IsDisabledPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractNamedRecord.DescriptionPropertyDescriptor, AbstractNamedRecord.DescriptionPropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.IsStaticEntityPropertyDescriptor, AbstractEntity.IsStaticEntityPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.UpdateBehaviorPropertyDescriptor, AbstractEntity.UpdateBehaviorPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.ExposeProcessEventsPropertyDescriptor, AbstractEntity.ExposeProcessEventsPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.IsMultitenantPropertyDescriptor, AbstractEntity.IsMultitenantPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.ShowTenantIdentifierPropertyDescriptor, AbstractEntity.ShowTenantIdentifierPropertyMetadataDefault);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.UseTranslationsPropertyDescriptor, AbstractEntity.UseTranslationsPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.PrettyNamePropertyDescriptor, AbstractEntity.PrettyNamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.PrettyNamePluralPropertyDescriptor, AbstractEntity.PrettyNamePluralPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.IsClientEntityPropertyDescriptor, AbstractEntity.IsClientEntityPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.IsRestrictedInQueriesPropertyDescriptor, AbstractEntity.IsRestrictedInQueriesPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.PublicPropertyDescriptor, AbstractReferenceableEntity.PublicPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractEntity.ExposeReadOnlyPropertyDescriptor, AbstractEntity.ExposeReadOnlyPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.IdentifierPropertyDescriptor, AbstractReferenceableEntity.IdentifierPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.LabelPropertyDescriptor, AbstractReferenceableEntity.LabelPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.OrderByPropertyDescriptor, AbstractReferenceableEntity.OrderByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.IsActivePropertyDescriptor, AbstractReferenceableEntity.IsActivePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.CreatedByPropertyDescriptor, AbstractReferenceableEntity.CreatedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.LastModifiedByPropertyDescriptor, AbstractReferenceableEntity.LastModifiedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.LastModifiedDatePropertyDescriptor, AbstractReferenceableEntity.LastModifiedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.LastMergedByPropertyDescriptor, AbstractReferenceableEntity.LastMergedByPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractReferenceableEntity.LastMergedDatePropertyDescriptor, AbstractReferenceableEntity.LastMergedDatePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(AbstractCoreEntity.NamePropertyDescriptor, AbstractCoreEntity.NamePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(TableNameOverridePropertyDescriptor, TableNameOverridePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(ViewNameOverridePropertyDescriptor, ViewNameOverridePropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(HighestIdEverUsedPropertyDescriptor, HighestIdEverUsedPropertyMetadata);
                    yield return Pair.Create<PropertyDescriptor, PropertyMetadata>(FolderPropertyDescriptor, FolderPropertyMetadata);
                }
            }

            public override IEnumerable<Triplet<string, bool, string>> RuntimeProperties
            {
                get
                {
                    return Enumerable.Empty<Triplet<string, bool, string>>();
                }
            }

            public override IEnumerable<CollectionMetadata> Children
            {
                get
                {
                    yield return ViewDataCollectionMetadata;
                    yield return EntityActionsCollectionMetadata;
                    yield return IdentifierTypeCollectionMetadata;
                    yield return EntityIndicesCollectionMetadata;
                    yield return SampleRecordCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return AttributesCollectionMetadata;
                    yield return StaticRecordsCollectionMetadata;
                }
            }
        }
        #endregion

        /// <summary>
        /// Conversion of top level reference <see cref="ReferenceEntity"/>.
        /// </summary>
        public sealed class FromEntityToReferenceEntityConversion : FromTopLevelReferenceableElementToTopLevelReferenceElementConversion<FromEntityToReferenceEntityConversion>
        {
            public override AbstractObjectKind SourceKind => Kind.Instance;

            public override AbstractObjectKind TargetKind => ReferenceEntity.Kind.Instance;

            private void ExtraConvert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
            {
                var importData = ReferenceOriginAdditionalData.Get(sourceAdditionalData);
                var reference = (ReferenceEntity)obj;
                // Entities may inherit multitenancy, but references cannot. Inherit is therefore
                // resolved to Yes or No from the source eSpace. If the source eSpace is unknown,
                // the value stays Inherit.
                if (reference.IsMultitenant == BooleanWithInheritance.Inherited)
                {
                    // Entity is inheriting, but references can't inherit. We need to fix that now based on the original ESpace.
                    var sourceESpace = importData.GetSourceESpace();
                    if (sourceESpace != null)
                    {
                        reference.IsMultitenant = sourceESpace.IsMultitenant ? BooleanWithInheritance.Yes : BooleanWithInheritance.No;
                    }
                }
            }

            public override void Convert(AbstractObject obj, IObjectConverter converter, Func<string, IImportAdditionalData> sourceAdditionalData, ICollection<string> warnings)
            {
                // The original ShowTenantIdentifier is mapped before the base conversion runs.
                converter.MapProperty(ReferenceEntity.OriginalShowTenantIdentifierPropertyMetadata, ((ReferenceEntity)obj).GetShowTenantIdentifierPropertyMetadata());

                base.Convert(obj, converter, sourceAdditionalData, warnings);
                ExtraConvert(obj, converter, sourceAdditionalData, warnings);
            }
        }

        public sealed class FromEntityToReferenceConversion : FromTopLevelReferenceableElementToReferenceConversion<FromEntityToReferenceConversion>
        {
            public override AbstractObjectKind SourceKind => Kind.Instance;

            public override AbstractObjectKind TargetKind => Reference.Kind.Instance;

            public override AbstractObjectKind PerceivedTargetKind => ReferenceEntity.Kind.Instance;
        }

        #region EntityScopeCache

        private class EntityScopeCache : AbstractCoreEntityScopeCache
        {
            private Entity Owner
            {
                get
                {
                    return (Entity)owner;
                }
            }

            public EntityScopeCache(Entity owner)
                : base(owner)
            {
            }

            protected override void AddEntries()
            {
                base.AddEntries();
            }
        }
        #endregion

        #region EntityScopeEntry

        private class EntityScopeEntry : AbstractCoreEntityScopeEntry
        {
            private Entity Owner
            {
                get
                {
                    return (Entity)OwnerObject;
                }
            }

            public EntityScopeEntry(ScopeEntry parent, AbstractObject context, Entity owner)
                : base(parent, context, owner)
            {
            }
        }
        #endregion

        // To expose the protected methods
        BridaNia.MetaModel.IPropertyMetadata IObjectWithModelFolder.FolderPropertyMetadata
        {
            get
            {
                return FolderPropertyMetadata;
            }
        }

        /// <summary>
        /// The object that will be displayed as the view parent in the view model.
        /// </summary>
        public override AbstractObject CustomViewParent
        {
            get
            {
                return Folder;
            }
        }

        /// <summary>
        /// Returns the name used to display the object on referers.
        /// </summary>
        /// <param name="referer">The referer that should be used to determine the name.</param>
        /// <returns>The string to use as the display name.</returns>
        public override string GetDisplayNameUsedInReference(AbstractObject referer)
        {
            if (Folder != null)
            {
                // Entities in a folder are shown as the folder name and the entity name joined
                // with a backslash.
                return Folder.DisplayName + "\\" + base.GetDisplayNameUsedInReference(referer);
            }
            else
            {
                return base.GetDisplayNameUsedInReference(referer);
            }
        }

        /// <summary>
        /// Gets the current specific property collection list.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection
        {
            get
            {
                if (specificProperties == null)
                {
                    specificProperties = new List<IPropertyDescriptor>
                    {
                        TableNameOverridePropertyDescriptor,
                        ViewNameOverridePropertyDescriptor,
                        HighestIdEverUsedPropertyDescriptor,
                        FolderPropertyDescriptor,
                    };
                }
                return specificProperties;
            }
        }

        /// <summary>
        /// Gets the current joined property collection list.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection
        {
            get
            {
                // The shared descriptor lists are built lazily under a lock on the type, so
                // concurrent first reads build them only once.
                lock (typeof(Entity))
                {
                    if (inheritedProperties == null)
                    {
                        inheritedProperties = new List<IPropertyDescriptor>() {
                        DescriptionPropertyDescriptor,
                        UpdateBehaviorPropertyDescriptor,
                        ExposeProcessEventsPropertyDescriptor,
                        IsMultitenantPropertyDescriptor,
                        ShowTenantIdentifierPropertyDescriptor,
                        UseTranslationsPropertyDescriptor,
                        PrettyNamePropertyDescriptor,
                        PrettyNamePluralPropertyDescriptor,
                        IsRestrictedInQueriesPropertyDescriptor,
                        PublicPropertyDescriptor,
                        ExposeReadOnlyPropertyDescriptor,
                        IdentifierPropertyDescriptor,
                        LabelPropertyDescriptor,
                        OrderByPropertyDescriptor,
                        IsActivePropertyDescriptor,
                        NamePropertyDescriptor
                    };
                    }

                    if (propertyCollection == null)
                    {
                        propertyCollection = new List<IPropertyDescriptor>();
                        propertyCollection.AddRange(inheritedProperties);
                        propertyCollection.AddRange(SpecificPropertyCollection);
                        CustomizePropertiesOrder(propertyCollection);
                    }

                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// Gets the model features that the current instance is now using.
        /// The model features used is only updated when the object is refresh and the modelfeatures need to be up-to-date otherwise the values is invalid.
        /// </summary>
        /// <param name="addUsage">The action that must be called for each model feature usage</param>
        protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage)
        {
            base.InnerAddModelFeaturesUsages(addUsage);

            // The StaticEntitiesHighestId feature is reported only when the highest id would
            // actually be written to the saved file.
            if (ServiceStudio.Serialization.BaseXmlSerializer.ValueIsSavedInOml(_highestIdEverUsed))
            {
                addUsage(ServiceStudio.ModelFeatures.ModelFeatures.StaticEntitiesHighestId, HighestIdEverUsedPropertyDescriptor);
            }
        }
    }
}

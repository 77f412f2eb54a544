// The model API: interfaces that the model implementation (ServiceStudio.Framework and the BridaNia.Model.Implementation.*
// parts) implements explicitly. Members as the implementations spell them out.
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Applications;
using BridaNia.Model.CompoundKeys;
using BridaNia.Model.Events;
using BridaNia.Model.Expressions;
using BridaNia.Model.Logic;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model.Logic.Aggregates.Full;
using BridaNia.Model.Logic.Integrations;
using BridaNia.Model.Logic.Nodes;
using BridaNia.Model.ModelFeatures;
using BridaNia.Model.Processes;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.Types;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Enumerations;

namespace BridaNia.Model.Data {
    public partial interface IClientEntity : IClientEntitySignature, IEntity {
        /// <summary>
        /// The table and view name overrides are declared on IClientEntity and again on
        /// IServerEntity, but not on IEntity, so a reference typed only as IEntity cannot reach
        /// them.
        /// </summary>
        string TableNameOverride { get; set; }
        string ViewNameOverride { get; set; }
    }

    public partial interface IClientEntitySignature : IEntitySignature {
        /// <summary>
        /// Client entities expose create, create-or-update, delete and update actions plus their
        /// bulk forms. GetForUpdateAction appears only on the server signature, and GetAction comes
        /// from IEntitySignature.
        /// </summary>
        IEntityActionSignature CreateAction { get; }
        IEntityActionSignature CreateOrUpdateAction { get; }
        IEntityActionSignature CreateOrUpdateAllAction { get; }
        IEntityActionSignature DeleteAction { get; }
        IEntityActionSignature DeleteAllAction { get; }
        IEntityActionSignature UpdateAction { get; }
    }

    public partial interface IClientVariable : IObject {
        /// <summary>
        /// The caller picks the returned type through T, which must implement IMetadata, and passes
        /// name and managedBy as plain strings.
        /// </summary>
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        /// <summary>
        /// Translations are written per culture and id, while SetTranslationBehavior takes the same
        /// id but no culture.
        /// </summary>
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        string CreatedBy { get; set; }
        ITypeSignature DataType { get; set; }
        /// <summary>
        /// The default value is read as an IExpression but has no setter, so it is written only
        /// through SetDefaultValue, which takes a string.
        /// </summary>
        IExpression DefaultValue { get; }
        string Description { get; set; }
        IFolder Folder { get; set; }
        string LastMergedBy { get; set; }
        /// <summary>
        /// Audit dates are plain DateTime, not nullable, so an unset date cannot be represented as
        /// null.
        /// </summary>
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        ISequence<IMetadata> Metadata { get; }
        string Name { get; set; }
        void SetDefaultValue(string value);
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        /// <summary>
        /// TextResources and TextResourcesIds are exposed side by side, one as resource objects and
        /// one as string ids.
        /// </summary>
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IEntity : IEntitySignature {
        /// <summary>
        /// This is redeclared with new, so through IEntity the attributes come as an ISequence of
        /// editable IEntityAttribute. Through IEntitySignature the same name gives an IEnumerable
        /// of read-only signatures.
        /// </summary>
        new ISequence<IEntityAttribute> Attributes { get; }
        /// <summary>
        /// Both arguments are optional and default to null, and IStructure.CreateAttribute and
        /// IStaticEntity.CreateRecord use the same shape.
        /// </summary>
        IEntityAttribute CreateAttribute(string name = null, IKey key = null);
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        /// <summary>
        /// Each member marked new from here on hides the getter of the same name on
        /// IEntitySignature and adds a setter, so whether a value can be assigned depends on which
        /// interface the reference is typed as.
        /// </summary>
        new string CreatedBy { get; set; }
        new string Description { get; set; }
        new bool ExposeProcessEvents { get; set; }
        new bool ExposeReadOnly { get; set; }
        new IFolder Folder { get; set; }
        new IEntityAttributeSignature IdentifierAttribute { get; set; }
        new IEntityAttributeSignature IsActiveAttribute { get; set; }
        /// <summary>
        /// IsMultiTenant is a BooleanWithInheritance, not a bool, here and on ISiteProperty.
        /// </summary>
        new BooleanWithInheritance IsMultiTenant { get; set; }
        new bool IsRestrictedInQueries { get; set; }
        new string Label { get; set; }
        new IEntityAttributeSignature LabelAttribute { get; set; }
        new string LabelPlural { get; set; }
        new string LastMergedBy { get; set; }
        new DateTime LastMergedDate { get; set; }
        new string LastModifiedBy { get; set; }
        new DateTime LastModifiedDate { get; set; }
        new IEntityAttributeSignature OrderByAttribute { get; set; }
        /// <summary>
        /// Public has no counterpart on the signature, so it can be read and written only through
        /// IEntity.
        /// </summary>
        bool Public { get; set; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        new bool ShowTenantIdentifier { get; set; }
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
        new UpdateEntityBehaviorType UpdateBehavior { get; set; }
        new bool UseTranslations { get; set; }
    }

    public partial interface IEntityAttribute : IEntityAttributeSignature {
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        /// <summary>
        /// IsMandatory is declared only on the editable attribute, and IEntityAttributeSignature
        /// has no such member.
        /// </summary>
        bool IsMandatory { get; set; }
        /// <summary>
        /// The signature already returns IBasicType, and this member keeps the type and adds a
        /// setter.
        /// </summary>
        new IBasicType DataType { get; set; }
        new DeleteRule DeleteRule { get; set; }
        new AutoNumber IsAutoNumber { get; set; }
        new string Label { get; set; }
        new string OriginalName { get; set; }
        new string OriginalType { get; set; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IEntityAttributeSignature : IObjectSignature {
        /// <summary>
        /// These signature members are get-only, and IEntityAttribute redeclares each of them
        /// except Name with a setter.
        /// </summary>
        IBasicType DataType { get; }
        DeleteRule DeleteRule { get; }
        AutoNumber IsAutoNumber { get; }
        string Label { get; }
        string Name { get; }
        string OriginalName { get; }
        string OriginalType { get; }
    }

    public partial interface IEntitySignature : IObjectSignature {
        IEnumerable<IEntityAttributeSignature> Attributes { get; }
        string CreatedBy { get; }
        string Description { get; }
        bool ExposeProcessEvents { get; }
        bool ExposeReadOnly { get; }
        IFolderSignature Folder { get; }
        /// <summary>
        /// GetAction and IdentifierType are declared only on the signature, and no editable
        /// interface redeclares them.
        /// </summary>
        IEntityActionSignature GetAction { get; }
        IEntityAttributeSignature IdentifierAttribute { get; }
        IIdentifierType IdentifierType { get; }
        IEntityAttributeSignature IsActiveAttribute { get; }
        BooleanWithInheritance IsMultiTenant { get; }
        bool IsRestrictedInQueries { get; }
        string Label { get; }
        IEntityAttributeSignature LabelAttribute { get; }
        string LabelPlural { get; }
        string LastMergedBy { get; }
        DateTime LastMergedDate { get; }
        string LastModifiedBy { get; }
        DateTime LastModifiedDate { get; }
        /// <summary>
        /// Name is the one settable member of IEntitySignature, and IEntity does not redeclare it,
        /// so entity names are set through this signature interface.
        /// </summary>
        string Name { get; set; }
        IEntityAttributeSignature OrderByAttribute { get; }
        bool ShowTenantIdentifier { get; }
        UpdateEntityBehaviorType UpdateBehavior { get; }
        bool UseTranslations { get; }
    }

    public partial interface ILocale : IObject {
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        /// <summary>
        /// A locale exposes its Culture read-only, and ILocale offers no member that changes it.
        /// </summary>
        Culture Culture { get; }
        ISequence<IMetadata> Metadata { get; }
    }

    public partial interface IRecord : IRecordSignature {
        /// <summary>
        /// Through IRecord the values are editable IRecordAttributeValue objects, while through
        /// IRecordSignature the same name yields their signatures.
        /// </summary>
        new IEnumerable<IRecordAttributeValue> AttributeValues { get; }
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        string CreatedBy { get; set; }
        /// <summary>
        /// Icon is raw bytes and gains a setter here, as does Identifier.
        /// </summary>
        new byte[] Icon { get; set; }
        new string Identifier { get; set; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        ISequence<IMetadata> Metadata { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IRecordAttributeValue : IRecordAttributeValueSignature {
        /// <summary>
        /// Attribute is narrowed to the editable IEntityAttribute, so a value gives direct access
        /// to its attribute's setters.
        /// </summary>
        new IEntityAttribute Attribute { get; }
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        ISequence<IMetadata> Metadata { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        /// <summary>
        /// As with SetDefaultValue on variables, the value is written as a string and read back
        /// through Value as an IExpression, and Value keeps no setter.
        /// </summary>
        void SetValue(string value);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
        new IExpression Value { get; }
    }

    public partial interface IRecordAttributeValueSignature : IObjectSignature {
        IEntityAttributeSignature Attribute { get; }
        IExpression Value { get; }
    }

    public partial interface IRecordSignature : IObjectSignature {
        IEnumerable<IRecordAttributeValueSignature> AttributeValues { get; }
        byte[] Icon { get; }
        string Identifier { get; }
    }

    public partial interface IResource : IResourceSignature {
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        new string CreatedBy { get; set; }
        /// <summary>
        /// The deploy action, description, folder, CreatedBy, merge and modify fields and target
        /// directory gain setters here. ResourceContent and RuntimePath stay get-only because
        /// IResource does not redeclare them.
        /// </summary>
        new DeployAction DeployAction { get; set; }
        new string Description { get; set; }
        new IFolder Folder { get; set; }
        new string LastMergedBy { get; set; }
        new DateTime LastMergedDate { get; set; }
        new string LastModifiedBy { get; set; }
        new DateTime LastModifiedDate { get; set; }
        ISequence<IMetadata> Metadata { get; }
        bool Public { get; set; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        new string TargetDirectory { get; set; }
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IResourceSignature : IObjectSignature {
        string CreatedBy { get; }
        DeployAction DeployAction { get; }
        string Description { get; }
        IFolderSignature Folder { get; }
        string LastMergedBy { get; }
        DateTime LastMergedDate { get; }
        string LastModifiedBy { get; }
        DateTime LastModifiedDate { get; }
        string Name { get; set; }
        byte[] ResourceContent { get; }
        string RuntimePath { get; }
        string TargetDirectory { get; }
    }

    public partial interface IServerEntity : IEntity, IServerEntitySignature {
        /// <summary>
        /// ExposeProcessEvents and ExposeReadOnly are redeclared once more, so through
        /// IServerEntity they resolve to members declared on this interface, each with a setter.
        /// </summary>
        new bool ExposeProcessEvents { get; set; }
        new bool ExposeReadOnly { get; set; }
        string TableNameOverride { get; set; }
        string ViewNameOverride { get; set; }
    }

    public partial interface IServerEntitySignature : IEntitySignature {
        IEntityActionSignature CreateAction { get; }
        IEntityActionSignature CreateOrUpdateAction { get; }
        IEntityActionSignature CreateOrUpdateAllAction { get; }
        IEntityActionSignature DeleteAction { get; }
        IEntityActionSignature DeleteAllAction { get; }
        /// <summary>
        /// GetForUpdateAction is the one action that the server signature adds over the client
        /// signature.
        /// </summary>
        IEntityActionSignature GetForUpdateAction { get; }
        IEntityActionSignature UpdateAction { get; }
    }

    public partial interface ISessionVariable : IObject {
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        string CreatedBy { get; set; }
        ITypeSignature DataType { get; set; }
        IExpression DefaultValue { get; }
        string Description { get; set; }
        IFolder Folder { get; set; }
        /// <summary>
        /// IsReadOnly has no setter, here or on ISiteProperty.
        /// </summary>
        bool IsReadOnly { get; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        ISequence<IMetadata> Metadata { get; }
        string Name { get; set; }
        void SetDefaultValue(string value);
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface ISiteProperty : IObject {
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        string CreatedBy { get; set; }
        IBasicType DataType { get; set; }
        IExpression DefaultValue { get; }
        string Description { get; set; }
        IFolder Folder { get; set; }
        BooleanWithInheritance IsMultiTenant { get; set; }
        bool IsReadOnly { get; }
        /// <summary>
        /// IsSecret is settable, unlike IsReadOnly above it.
        /// </summary>
        bool IsSecret { get; set; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        ISequence<IMetadata> Metadata { get; }
        string Name { get; set; }
        void SetDefaultValue(string value);
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IStaticEntity : IEntity, IStaticEntitySignature {
        IRecord CreateRecord(string name = null, IKey key = null);
        /// <summary>
        /// Records is narrowed to editable IRecord objects, hiding the IRecordSignature sequence of
        /// IStaticEntitySignature.
        /// </summary>
        new IEnumerable<IRecord> Records { get; }
        /// <summary>
        /// UseTranslations is hidden a second time, since IEntity already declares it settable and
        /// IStaticEntity declares it again.
        /// </summary>
        new bool UseTranslations { get; set; }
    }

    public partial interface IStaticEntitySignature : IEntitySignature {
        IEnumerable<IRecordSignature> Records { get; }
    }

    public partial interface IStructure : IStructureSignature, IRecordType {
        /// <summary>
        /// IStructure extends IRecordType alongside its signature and narrows Attributes to an
        /// ISequence of editable IStructureAttribute.
        /// </summary>
        new ISequence<IStructureAttribute> Attributes { get; }
        IStructureAttribute CreateAttribute(string name = null, IKey key = null);
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        new string CreatedBy { get; set; }
        new string Description { get; set; }
        new IFolder Folder { get; set; }
        new string LastMergedBy { get; set; }
        new DateTime LastMergedDate { get; set; }
        new string LastModifiedBy { get; set; }
        new DateTime LastModifiedDate { get; set; }
        /// <summary>
        /// Public exists only on the editable interfaces IEntity, IResource and IStructure, never
        /// on their signatures.
        /// </summary>
        bool Public { get; set; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IStructureAttribute : IStructureAttributeSignature {
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        /// <summary>
        /// CreatedBy and the merge and modify fields are declared plainly, not with new, because
        /// IStructureAttributeSignature has no such members.
        /// </summary>
        string CreatedBy { get; set; }
        new string Label { get; set; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        /// <summary>
        /// Label and NameInJSON are the only signature members hidden here with a setter.
        /// </summary>
        new string NameInJSON { get; set; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IStructureAttributeSignature : IObjectSignature {
        string Label { get; }
        string NameInJSON { get; }
    }

    public partial interface IStructureSignature : IRecordTypeSignature {
        /// <summary>
        /// Name on this signature is settable, so a structure can be renamed even through
        /// IStructureSignature.
        /// </summary>
        IEnumerable<IStructureAttributeSignature> Attributes { get; }
        string CreatedBy { get; }
        string Description { get; }
        IFolderSignature Folder { get; }
        string LastMergedBy { get; }
        DateTime LastMergedDate { get; }
        string LastModifiedBy { get; }
        DateTime LastModifiedDate { get; }
        string Name { get; set; }
    }
}

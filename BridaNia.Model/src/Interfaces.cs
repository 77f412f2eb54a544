// The model API: interfaces that the model implementation (ServiceStudio.Framework and the BridaNia.Model.Implementation.*
// parts) implements explicitly. Members as the implementations spell them out.
using System;
using System.Collections.Generic;
using BridaNia.Model.Applications;
using BridaNia.Model.CompoundKeys;
using BridaNia.Model.Data;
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

namespace BridaNia.Model {
    public partial interface IArgument : IArgumentSignature, IObject {
        ITypeSignature ConcreteParameterType { get; }
        /// <summary>
        /// T picks the metadata kind from IMetadata's subtypes declared below. The same generic
        /// CreateMetadata recurs on IConnector, IESpace, IExtendedProperty, IFlow, IFlowNode,
        /// IFolder, ILocalVariable, IParameter and IRecordLiteralField.
        /// </summary>
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        ISequence<IMetadata> Metadata { get; }
        /// <summary>
        /// SetValue takes the value as text, while Value exposes it as an IExpression.
        /// </summary>
        void SetValue(string value);
        /// <summary>
        /// The `new` modifier re-declares IArgumentSignature.Value with the same IExpression type.
        /// </summary>
        new IExpression Value { get; }
    }

    public partial interface IArgumentSignature : IObjectSignature {
        /// <summary>
        /// A translation is addressed by a Culture and a text resource id. CultureExtensions
        /// converts between Culture and .NET CultureInfo by name.
        /// </summary>
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        IInputParameterSignature Parameter { get; }
        /// <summary>
        /// The behavior is set per text resource id. TextResources and TextResourcesIds list those
        /// resources and their ids.
        /// </summary>
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
        IExpression Value { get; }
    }

    public partial interface IBooleanMetadata : IMetadata {
        /// <summary>
        /// Each metadata subtype differs only in the type of its Value: bool here, DateTime,
        /// string, byte[] and int? in the others.
        /// </summary>
        bool Value { get; set; }
    }

    public partial interface IDateTimeMetadata : IMetadata {
        DateTime Value { get; set; }
    }

    public partial interface IConnector : IObject {
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        ISequence<IMetadata> Metadata { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        /// <summary>
        /// Source has no setter but Target does, so through this interface a connector can be
        /// redirected but not re-rooted.
        /// </summary>
        IFlowNode Source { get; }
        IFlowNode Target { get; set; }
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IESpace : IModule, IObject {
        ISystemException AbortActivityChangeException { get; }
        /// <summary>
        /// Taking an extension action yields an IActionSignature: the eSpace gets a signature-typed
        /// handle to the dependency.
        /// </summary>
        IActionSignature AddDependency(BridaNia.Model.Extensions.IAction sourceAction);
        /// <summary>
        /// ConcreteT must derive from SignatureT, and the result is typed SignatureT. For example,
        /// passing an IShareable&lt;X, XSignature&gt; returns an XSignature.
        /// </summary>
        SignatureT AddDependency<ConcreteT, SignatureT>(IShareable<ConcreteT, SignatureT> sourceObj)
            where ConcreteT : SignatureT
            where SignatureT : IObjectSignature;
        ISystemException AllExceptions { get; }
        IRoleSignature AnonymousRole { get; }
        IEnumerable<IAnonymousStructure> AnonymousStructures { get; }
        IBasicType BinaryDataType { get; }
        IBasicType BooleanType { get; }
        IEnumerable<IClientAction> ClientActions { get; }
        IEnumerable<IClientVariable> ClientVariables { get; }
        /// <summary>
        /// The clone is made under a new IKey. It also takes an activationCode and a secretKey.
        /// </summary>
        IESpace Clone(string activationCode, string secretKey, IKey eSpaceKey);
        void Close();
        ISystemException CommunicationException { get; }
        Guid ContentHash { get; }
        string Description { get; set; }
        /// <summary>
        /// In every Create method, name and key default to null. A call such as
        /// CreateClientAction() with no arguments is therefore valid C#.
        /// </summary>
        IClientAction CreateClientAction(string name = null, IKey key = null);
        IClientEntity CreateClientEntity(string name = null, IKey key = null);
        IClientVariable CreateClientVariable(string name = null, IKey key = null);
        /// <summary>
        /// A folder must name its parent ESpaceTreeFolder on creation.
        /// IFolderSignature.ParentFolder has no setter.
        /// </summary>
        IFolder CreateFolder(ESpaceTreeFolder parentFolder, string name = null, IKey key = null);
        IImage CreateImage(byte[] binary, string originalPath, ImageFormat format, int width, int height, string name = null, IKey key = null);
        /// <summary>
        /// This CreateImage overload omits the format, width and height that the overload above
        /// takes explicitly.
        /// </summary>
        IImage CreateImage(byte[] binary, string originalPath, string name = null, IKey key = null);
        /// <summary>
        /// Both type parameters are unconstrained. GetInitialMetadataFor&lt;T&gt; below is the
        /// matching read by object type.
        /// </summary>
        MetadataType CreateInitialMetadata<MetadataType, ObjectType>(string name, string managedBy);
        T CreateIntegration<T>(string name = null, IKey key = null) where T : IObjectSignature;
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateMissingMetadata();
        IMobileFlow CreateMobileFlow(string name = null, IKey key = null);
        IMobileTheme CreateMobileTheme(string name = null, IKey key = null);
        /// <summary>
        /// These system-event creators take no arguments. Each matches a get-only property further
        /// down: OnApplicationReady, OnApplicationResume, OnBeginWebRequest and OnSessionStart.
        /// </summary>
        ISystemEvent CreateOnApplicationReady();
        ISystemEvent CreateOnApplicationResume();
        ISystemEvent CreateOnBeginWebRequest();
        ISystemEvent CreateOnSessionStart();
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        IProcess CreateProcess(string name = null, IKey key = null);
        IResource CreateResource(byte[] binary, string name = null, IKey key = null);
        IRole CreateRole(string name = null, IKey key = null);
        IScript CreateScript(string name = null, IKey key = null);
        IServerAction CreateServerAction(string name = null, IKey key = null);
        IServerEntity CreateServerEntity(string name = null, IKey key = null);
        IServiceAction CreateServiceAction(string name = null, IKey key = null);
        /// <summary>
        /// isReadOnly comes first and has no default, so unlike name and key it cannot be left out.
        /// CreateSiteProperty has the same shape.
        /// </summary>
        ISessionVariable CreateSessionVariable(bool isReadOnly, string name = null, IKey key = null);
        ISiteProperty CreateSiteProperty(bool isReadOnly, string name = null, IKey key = null);
        IStaticEntity CreateStaticEntity(string name = null, IKey key = null);
        IStructure CreateStructure(string name = null, IKey key = null);
        ITimer CreateTimer(string name = null, IKey key = null);
        IUIFlow CreateUIFlow(string name = null, IKey key = null);
        IUserException CreateUserException(string name = null, IKey key = null);
        IWebFlow CreateWebFlow(string name = null, IKey key = null);
        IWebTheme CreateWebTheme(string name = null, IKey key = null);
        CreatedByTool CreatedByTool { get; set; }
        IBasicType CurrencyType { get; }
        /// <summary>
        /// Fully qualified as the DBMSType of the BridaNia.MetaModel.Enumerations namespace, which
        /// this file does not import.
        /// </summary>
        BridaNia.MetaModel.Enumerations.DBMSType DBMS { get; set; }
        ISystemException DatabaseException { get; }
        IBasicType DateTimeType { get; }
        IBasicType DateType { get; }
        IBasicType DecimalType { get; }
        SMSDeliveryReport DefaultDeliveryReport { get; set; }
        IMobileThemeSignature DefaultMobileTheme { get; set; }
        SMSEncoding DefaultSMSEncoding { get; set; }
        SMSSlot DefaultSMSSlot { get; set; }
        IUIFlowNodeSignature DefaultScreen { get; set; }
        TransitionType DefaultTransition { get; set; }
        IWebThemeSignature DefaultWebTheme { get; set; }
        /// <summary>
        /// Takes bytes plus a target object and returns signatures. Serialize, further down, turns
        /// a set of signatures into such a byte array.
        /// </summary>
        IEnumerable<IObjectSignature> DeserializeInto(byte[] objects, IObjectSignature target);
        IBasicType EmailType { get; }
        IEnumerable<IEntity> Entities { get; }
        string ExtensibilityConfigurations { get; set; }
        IEnumerable<IFolder> Folders { get; }
        IEnumerable<IMetadata> GetInitialMetadataFor<T>();
        /// <summary>
        /// This eSpace version takes ITypeSignature in its tuples, where IExtension's version takes
        /// IType.
        /// </summary>
        IAnonymousStructure GetOrCreateAnonymousStructure(IEnumerable<Tuple<string, ITypeSignature>> attributes);
        IAnonymousStructure GetOrCreateAnonymousStructure(params Tuple<string, ITypeSignature>[] attributes);
        IListType GetOrCreateListType(ITypeSignature elementType);
        /// <summary>
        /// A locale is looked up by Culture. IObject.DeleteTranslations takes an ILocale.
        /// </summary>
        ILocale GetOrCreateLocale(Culture culture);
        IOnExceptionAction GlobalExceptionHandler { get; set; }
        byte[] Icon { get; set; }
        IEnumerable<IImage> Images { get; }
        IBasicType IntegerIdentifierType { get; }
        IBasicType IntegerType { get; }
        IEnumerable<IIntegration> Integrations { get; }
        string InvalidCurrency { get; set; }
        string InvalidDate { get; set; }
        string InvalidDateTime { get; set; }
        string InvalidDecimal { get; set; }
        string InvalidEmail { get; set; }
        string InvalidInteger { get; set; }
        ISystemException InvalidLoginException { get; }
        string InvalidNumericPassword { get; set; }
        string InvalidPhone { get; set; }
        string InvalidText { get; set; }
        string InvalidTime { get; set; }
        /// <summary>
        /// IsAllowed, Lock and Unlock all take a secretKey. Lock also takes the ModuleOperations to
        /// forbid, and IsAllowed checks operations against it.
        /// </summary>
        bool IsAllowed(BridaNia.MetaModel.Enumerations.ModuleOperations operations, string secretKey);
        bool IsInIsolated { get; set; }
        bool IsMultiTenant { get; set; }
        bool IsTemplateBundle { get; set; }
        bool IsUserProvider { get; set; }
        JQueryVersion JQueryVersion { get; set; }
        string JavaScript { get; set; }
        SegmentationKind Kind { get; }
        IEnumerable<IListType> ListTypes { get; }
        /// <summary>
        /// Loads text resources from a path. SaveTextResources writes them to an output folder in a
        /// TextResourcesFileFormat.
        /// </summary>
        void LoadTextResources(string path);
        IEnumerable<ILocale> Locales { get; }
        void Lock(string secretKey, BridaNia.MetaModel.Enumerations.ModuleOperations forbiddenOperations);
        IBasicType LongIntegerIdentifierType { get; }
        IBasicType LongIntegerType { get; }
        string MandatoryInput { get; set; }
        /// <summary>
        /// options maps each object to a MergeOption (Add, Ignore or Replace). pairings is a
        /// sequence of value tuples, each holding two object signatures.
        /// </summary>
        IEnumerable<IObjectSignature> Merge(IEnumerable<IObjectSignature> objects, Dictionary<IObjectSignature, MergeOption> options, IEnumerable<(IObjectSignature, IObjectSignature)> pairings);
        ISequence<IMetadata> Metadata { get; }
        IEnumerable<IMobileFlow> MobileFlows { get; }
        IEnumerable<IMobileTheme> MobileThemes { get; }
        ISystemException NotRegisteredException { get; }
        /// <summary>
        /// Spelled as BridaNia.Model.Types.IType. The basic-type properties around it are
        /// unqualified.
        /// </summary>
        BridaNia.Model.Types.IType ObjectType { get; }
        ISystemEvent OnApplicationReady { get; }
        ISystemEvent OnApplicationResume { get; }
        ISystemEvent OnBeginWebRequest { get; }
        ISystemEvent OnSessionStart { get; }
        IBasicType PhoneNumberType { get; }
        IPreviousScreen PreviousScreen { get; }
        IEnumerable<IProcess> Processes { get; }
        IEnumerable<IReference> References { get; }
        /// <summary>
        /// Four overloads: an IEnumerable and a params form each for eSpaces and for shareable
        /// elements. The params forms allow calls like RefreshDependencies(a, b).
        /// </summary>
        void RefreshDependencies(IEnumerable<IESpace> sourceESpaces);
        void RefreshDependencies(IEnumerable<IShareable> sourceElements);
        void RefreshDependencies(params IESpace[] sourceESpaces);
        void RefreshDependencies(params IShareable[] sourceElements);
        /// <summary>
        /// Returns a bool, taking producer module signatures, an owner application key and an owner
        /// database name.
        /// </summary>
        bool RefreshReferences(IEnumerable<IModuleSignature> producerModuleSignatures, IKey ownerApplicationKey, string ownerDatabaseName);
        IRoleSignature RegisteredRole { get; }
        void RemoveUnusedDependencies();
        ICollection<IScriptSignature> RequiredScripts { get; }
        IEnumerable<IResource> Resources { get; }
        IEnumerable<IRoleException> RoleExceptions { get; }
        IEnumerable<IRole> Roles { get; }
        void SaveTextResources(string outputFolder, TextResourcesFileFormat format);
        IEnumerable<IScript> Scripts { get; }
        ISystemException SecurityException { get; }
        byte[] Serialize(IEnumerable<IObjectSignature> objects);
        IEnumerable<IServerAction> ServerActions { get; }
        /// <summary>
        /// A nullable int, so no timeout value may be set.
        /// </summary>
        int? ServerRequestTimeout { get; set; }
        IEnumerable<IServiceAction> ServiceActions { get; }
        IEnumerable<ISessionVariable> SessionVariables { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ISiteProperty> SiteProperties { get; }
        IUIFlowNodeSignature SplashScreen { get; set; }
        IEnumerable<IStructure> Structures { get; }
        IBasicType TextIdentifierType { get; }
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
        IBasicType TextType { get; }
        IBasicType TimeType { get; }
        IEnumerable<ITimer> Timers { get; }
        void Unlock(string secretKey);
        string UpgradeComplete { get; set; }
        string UpgradeFailed { get; set; }
        string UpgradeFailedOnDataModel { get; set; }
        string UpgradeFailedOnResources { get; set; }
        string UpgradeRequired { get; set; }
        string UpgradeRequiredWithDataLoss { get; set; }
        bool UseCookies { get; set; }
        bool UseDefaultThemeExceptionHandler { get; set; }
        ISystemException UserException { get; }
        IEnumerable<IUserException> UserExceptions { get; }
        /// <summary>
        /// UsesCache has no setter here.
        /// </summary>
        bool UsesCache { get; }
        IEnumerable<IWebFlow> WebFlows { get; }
        WebScreenRenderingMode WebScreenRenderingMode { get; set; }
        string WebServicesNamespace { get; set; }
        IEnumerable<IWebTheme> WebThemes { get; }
    }

    public partial interface IExpression : IObject {
        IExpressionElement Root { get; }
        /// <summary>
        /// Keys of substitutions are model object signatures, and values are typed object, so the
        /// dictionary does not fix the type of a value.
        /// </summary>
        void SubstituteAndSimplify(Dictionary<IObjectSignature, object> substitutions);
        /// <summary>
        /// Text has a setter while Root and Type are get-only, so through this interface an
        /// expression changes via its text.
        /// </summary>
        string Text { get; set; }
        ITypeSignature Type { get; }
    }

    public partial interface IExtendedProperty : IExtendedPropertySignature {
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        ISequence<IMetadata> Metadata { get; }
        /// <summary>
        /// The `new` modifier re-declares the signature's read-only Property with a setter.
        /// </summary>
        new string Property { get; set; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        void SetValue(string value);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
        /// <summary>
        /// Re-declares the signature's Value with the same IExpression type. New values go in as
        /// text through SetValue.
        /// </summary>
        new IExpression Value { get; }
    }

    public partial interface IExtendedPropertySignature : IObjectSignature {
        string Property { get; }
        IExpression Value { get; }
    }

    public partial interface IFlow : IFlowSignature {
        /// <summary>
        /// managedBy defaults to null here, while the other CreateMetadata methods in this file
        /// require it.
        /// </summary>
        T CreateMetadata<T>(string name, string managedBy = null) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        string CreatedBy { get; set; }
        string Description { get; set; }
        string LastMergedBy { get; set; }
        /// <summary>
        /// The merge and modification dates are plain DateTime, not nullable, so every one of them
        /// holds some value.
        /// </summary>
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        ISequence<IMetadata> Metadata { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IFlowNode : IFlowNodeSignature {
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        /// <summary>
        /// FlowNodeExtensions writes these positions. With its 1773 row spacing, Below on a
        /// reference at (100, 200) puts a node at (100, 1973), and Above puts it at (100, -1573).
        /// </summary>
        int HorizontalPosition { get; set; }
        bool IsDisabled { get; set; }
        ISequence<IMetadata> Metadata { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
        int VerticalPosition { get; set; }
    }

    public partial interface IFlowNodeSignature : IObjectSignature {
    }

    public partial interface IFlowSignature : IObjectSignature {
        /// <summary>
        /// Name is settable on the signature interface itself.
        /// </summary>
        string Name { get; set; }
    }

    public partial interface IFolder : IFolderSignature {
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        /// <summary>
        /// IFolder re-declares IFolderSignature's read-only members with `new` to add setters, and
        /// narrows Entries from IObjectSignature to IObject.
        /// </summary>
        new string CreatedBy { get; set; }
        new string Description { get; set; }
        new IEnumerable<IObject> Entries { get; }
        new string LastMergedBy { get; set; }
        new DateTime LastMergedDate { get; set; }
        new string LastModifiedBy { get; set; }
        new DateTime LastModifiedDate { get; set; }
        ISequence<IMetadata> Metadata { get; }
    }

    public partial interface IFolderSignature : IObjectSignature {
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        string CreatedBy { get; }
        string Description { get; }
        IEnumerable<IObjectSignature> Entries { get; }
        string LastMergedBy { get; }
        DateTime LastMergedDate { get; }
        string LastModifiedBy { get; }
        DateTime LastModifiedDate { get; }
        /// <summary>
        /// Unlike its other members, the folder signature's Name has a setter.
        /// </summary>
        string Name { get; set; }
        ESpaceTreeFolder ParentFolder { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
    }

    public partial interface IInputParameter : IInputParameterSignature, BridaNia.Model.IParameter {
        /// <summary>
        /// The `new` modifier adds setters to the signature's read-only Description and
        /// IsMandatory.
        /// </summary>
        new string Description { get; set; }
        new bool IsMandatory { get; set; }
        /// <summary>
        /// The default value goes in as text. IInputParameterSignature.DefaultValue exposes it as
        /// an IExpression.
        /// </summary>
        void SetDefaultValue(string value);
    }

    public partial interface IInputParameterSignature : IObjectSignature {
        IExpression DefaultValue { get; }
        string Description { get; }
        bool IsMandatory { get; }
    }

    public partial interface ILocalVariable : IObject {
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        string CreatedBy { get; set; }
        ITypeSignature DataType { get; set; }
        /// <summary>
        /// DefaultValue is get-only, and SetDefaultValue takes a string.
        /// </summary>
        IExpression DefaultValue { get; }
        string Description { get; set; }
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

    public partial interface IMetadata : IObject {
        string Name { get; set; }
        /// <summary>
        /// ManagedBy has no setter. In this API it is passed only as the managedBy argument of
        /// CreateMetadata or CreateInitialMetadata.
        /// </summary>
        string ManagedBy { get; }
        bool Mandatory { get; set; }
        bool Hidden { get; set; }
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        IEnumerable<ITextResource> TextResources { get; }
    }

    public partial interface IObject : IObjectSignature {
        /// <summary>
        /// Translations are removed per ILocale, as obtained from IESpace.GetOrCreateLocale.
        /// </summary>
        void DeleteTranslations(ILocale locale);
        /// <summary>
        /// Two overloads: the sequence form returns a sequence of signatures, and the single form
        /// returns one.
        /// </summary>
        IEnumerable<IObjectSignature> Duplicate(IEnumerable<IObjectSignature> objects);
        IObjectSignature Duplicate(IObjectSignature obj);
    }

    public partial interface IObjectSignature {
        IEnumerable<IObjectSignature> Children { get; }
        void Delete();
        string Digest { get; }
        IEnumerable<T> GetAllDescendantsOfType<T>();
        IESpace GetESpace();
        /// <summary>
        /// GetInterface returns a System.Type.
        /// </summary>
        Type GetInterface();
        /// <summary>
        /// The flag decides whether messages of descendant objects are included as well as the
        /// object's own messages.
        /// </summary>
        IEnumerable<IValidationMessage> GetValidationMessages(bool includeMessagesFromDescendants);
        /// <summary>
        /// Two kinds of key per object: GlobalKey is an IGlobalKey and ObjectKey is an IKey.
        /// </summary>
        IGlobalKey GlobalKey { get; }
        bool IsValid { get; }
        IKey ObjectKey { get; }
        IObjectSignature Parent { get; }
        bool WasDeleted { get; }
    }

    public partial interface IOutputParameter : IOutputParameterSignature {
        /// <summary>
        /// Re-declares the signature's DefaultValue with the same IExpression type. Values are set
        /// as text through SetDefaultValue.
        /// </summary>
        new IExpression DefaultValue { get; }
        new string Description { get; set; }
        void SetDefaultValue(string value);
    }

    public partial interface IOutputParameterSignature : IObjectSignature {
        IExpression DefaultValue { get; }
        string Description { get; }
    }

    public partial interface IParameter : IParameterSignature {
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        /// <summary>
        /// The `new` modifier adds setters to IParameterSignature's read-only DataType and Name.
        /// </summary>
        new ITypeSignature DataType { get; set; }
        ISequence<IMetadata> Metadata { get; }
        new string Name { get; set; }
    }

    public partial interface IParameterSignature : IObjectSignature {
        ITypeSignature DataType { get; }
        string Name { get; }
    }

    /// <summary>
    /// A property descriptor as the model API hands it around (not a model object).
    /// </summary>
    public partial interface IProperty {
    }

    public partial interface IRecordLiteralField : IObject {
        /// <summary>
        /// Settable. It names which attribute of the record this field fills.
        /// </summary>
        IAttributeSignature Attribute { get; set; }
        T CreateMetadata<T>(string name, string managedBy) where T : IMetadata;
        void CreateOrUpdateTranslation(Culture culture, string id, string value);
        ISequence<IMetadata> Metadata { get; }
        void SetTranslationBehavior(string id, TranslationBehavior behavior);
        void SetValue(string value);
        IEnumerable<ITextResource> TextResources { get; }
        IEnumerable<string> TextResourcesIds { get; }
        IExpression Value { get; }
    }

    public partial interface IReference : IObject {
        /// <summary>
        /// A reference exposes its contents only as signature types, such as IClientActionSignature
        /// and IEntitySignature.
        /// </summary>
        IEnumerable<IClientActionSignature> ClientActions { get; }
        string CreatedBy { get; set; }
        CreatedByTool CreatedByTool { get; set; }
        string Description { get; set; }
        /// <summary>
        /// ESpaceType and ModuleType are both SegmentationKind values, and both can be set.
        /// </summary>
        SegmentationKind ESpaceType { get; set; }
        IEnumerable<IEntitySignature> Entities { get; }
        IEnumerable<IFolderSignature> Folders { get; }
        /// <summary>
        /// A Guid, the same type as IESpace.ContentHash.
        /// </summary>
        Guid Hash { get; set; }
        byte[] Icon { get; set; }
        IEnumerable<IImageSignature> Images { get; }
        bool IsMobilePlugin { get; set; }
        JQueryVersion JQueryVersion { get; set; }
        ReferenceKind Kind { get; set; }
        string LastMergedBy { get; set; }
        DateTime LastMergedDate { get; set; }
        string LastModifiedBy { get; set; }
        DateTime LastModifiedDate { get; set; }
        IEnumerable<IMobileFlowSignature> MobileFlows { get; }
        IEnumerable<IMobileThemeSignature> MobileThemes { get; }
        /// <summary>
        /// ModuleKey has no setter, while most of the other scalar properties here have one.
        /// </summary>
        IKey ModuleKey { get; }
        SegmentationKind ModuleType { get; set; }
        string Name { get; set; }
        IEnumerable<IProcessSignature> Processes { get; }
        IEnumerable<IResourceSignature> Resources { get; }
        IEnumerable<IRoleSignature> Roles { get; }
        IEnumerable<IScriptSignature> Scripts { get; }
        IEnumerable<IServerActionSignature> ServerActions { get; }
        IEnumerable<IServiceActionSignature> ServiceActions { get; }
        IEnumerable<IStructureSignature> Structures { get; }
        IEnumerable<IWebFlowSignature> WebFlows { get; }
        IEnumerable<IWebThemeSignature> WebThemes { get; }
    }

    public partial interface ISSCollection : IObject {
    }

    public partial interface ITextMetadata : IMetadata {
        string Value { get; set; }
    }

    public partial interface IBinaryMetadata : IMetadata {
        byte[] Value { get; set; }
    }

    public partial interface INumericMetadata : IMetadata {
        /// <summary>
        /// A nullable int, so numeric metadata may hold no value.
        /// </summary>
        int? Value { get; set; }
    }

    public partial interface ITextResource {
        void Delete();
        string Id { get; }
        /// <summary>
        /// Read-only here. It is set through SetTranslationBehavior on the owning object, by
        /// resource id.
        /// </summary>
        TranslationBehavior TranslationBehavior { get; }
        IEnumerable<ITranslation> Translations { get; }
    }

    public partial interface ITranslation {
        Culture Culture { get; }
        void Delete();
        /// <summary>
        /// Links a translation back to its text resource. Culture is fixed, and only Value is
        /// settable.
        /// </summary>
        ITextResource Parent { get; }
        string Value { get; set; }
    }

    public partial interface IValidationMessage {
        string Detail { get; }
        /// <summary>
        /// Hidden is the only settable member, so a message's content cannot be changed through
        /// this interface.
        /// </summary>
        bool Hidden { get; set; }
        string Id { get; }
        string InContextDetail { get; }
        string Message { get; }
        IObjectSignature Owner { get; }
        ValidationMessageType Type { get; }
    }
}

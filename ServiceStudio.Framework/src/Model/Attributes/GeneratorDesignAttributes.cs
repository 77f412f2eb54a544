/*
 * Declares the marker attributes that model classes, fields, properties and methods carry, along
 * with the small enums their arguments take. Each attribute has no behaviour: it only keeps its
 * constructor arguments, or values set by name, in properties. Every AttributeUsage here sets
 * Inherited = false, so a class derived from a marked class is not reported as marked when its
 * attributes are queried with inheritance. Most of the enums have a single member with value 0,
 * which is also their default. AllModelFeatureBitmask and the nested XmlSerialization.CodeGenData
 * are the enums to check before assuming that.
 */
using System;

namespace ServiceStudio.Model
{
    // Markers another model generator design left on the classes it wrote (Model/NRWebWidgets.ReferenceCustomWidgetAndReferenceIf.cs,
    // Model/NRWebWidgets.ReferencePlaceholder.cs, Model/NRWebWidgets.CustomWidget.AggregateCollectionMetadata.cs, Model/WebBlock.ChildCollections.cs, Model/WebFlow.NRCollectionsMetadataGetter.cs,
    // Model/ReferenceCustomWidget.WebWidgetsProperties.cs). They only carry the values written at the use site; nothing reads them at
    // run time.

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class StableNativeExportAttribute : Attribute
    {
    }

    /// <summary>
    /// The group is stored exactly as written. Null or an empty string is accepted, because no
    /// constructor here checks its arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ModelGroupAttribute : Attribute
    {
        public ModelGroupAttribute(string group)
        {
            Group = group;
        }

        public string Group { get; }
    }

    /// <summary>
    /// The icon resource path of a model class (written as [Icon("...")]).
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class IconAttribute : Attribute
    {
        /// <summary>
        /// The path is kept as the raw string from the use site. It is not resolved or checked
        /// against any resource here, so a mistyped path still compiles.
        /// </summary>
        public IconAttribute(string path)
        {
            Path = path;
        }

        public string Path { get; }
    }

    /// <summary>
    /// This attribute and the other field-less markers carry no data. Whether the attribute is
    /// present on a class is the only thing they record.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class SmartCastAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class GenerateComponentAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class StableIdentifierAttribute : Attribute
    {
        /// <summary>
        /// The identifier is an arbitrary string. Nothing here enforces uniqueness across classes,
        /// so duplicate values are possible.
        /// </summary>
        public StableIdentifierAttribute(string identifier)
        {
            Identifier = identifier;
        }

        public string Identifier { get; }
    }

    /// <summary>
    /// Never is the only member and equals 0, so an unset or default CollectionImplOptions value is
    /// also Never.
    /// </summary>
    public enum CollectionImplOptions
    {
        Never
    }

    /// <summary>
    /// Binds a collection interface type to the implementation type the generator writes for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public sealed class BindingWithImplementationComponentAttribute : Attribute
    {
        /// <summary>
        /// AllowMultiple = true lets one class carry several bindings, one per interface. Both type
        /// names are plain strings, not Type objects, so the compiler neither checks them nor
        /// updates them when a type is renamed.
        /// </summary>
        public BindingWithImplementationComponentAttribute(CollectionImplOptions options, string interfaceType, string implementationType, bool isCollection, bool isPublic)
        {
            Options = options;
            InterfaceType = interfaceType;
            ImplementationType = implementationType;
            IsCollection = isCollection;
            IsPublic = isPublic;
        }

        public CollectionImplOptions Options { get; }
        public string InterfaceType { get; }
        public string ImplementationType { get; }
        public bool IsCollection { get; }
        public bool IsPublic { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class AllowUndoChangesComponentAttribute : Attribute
    {
        /// <summary>
        /// Allow is an explicit flag, so [AllowUndoChangesComponent(false)] records a value that is
        /// different from leaving the attribute off.
        /// </summary>
        public AllowUndoChangesComponentAttribute(bool allow)
        {
            Allow = allow;
        }

        public bool Allow { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DuplicatableComponentAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DuplicationOriginKeyComponentAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class XmlSerializableComponentAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class GenerateRawUIMetadataAttribute : Attribute
    {
    }

    /// <summary>
    /// AttributeTargets.All lets this marker go on any element, including fields, parameters and
    /// enums, unlike the class-only markers above.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class HiddenAttribute : Attribute
    {
    }

    // [CheckInvariants] on Model/WebWidgets_Abstracts.cs (AbstractWebBlockInstance).
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class CheckInvariantsAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class CollectionMetadataGetterAttribute : Attribute
    {
    }

    public enum NullabilityInvocationsUsage
    {
        /// <summary>
        /// This is the only member, so it is also the value a default NullabilityInvocationsUsage
        /// holds.
        /// </summary>
        MustContainOnlyObjectsFromNonNullableCollections
    }

    /// <summary>
    /// This attribute is limited to methods and properties. Placing it on a class or field is a
    /// compile error.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = false)]
    public sealed class NullabilityMethodsAttribute : Attribute
    {
        public NullabilityMethodsAttribute(NullabilityInvocationsUsage usage)
        {
            Usage = usage;
        }

        public NullabilityInvocationsUsage Usage { get; }
    }

    // Member attributes that NRWebWidgets.CustomWidget declares it handles ([ModelAttributeHandler(typeof(...))]).

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class ForcePropertiesSerializationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class ForceAllBindingsSerializationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class ForceValidationAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class StringCommandTargetAttribute : Attribute
    {
        /// <summary>
        /// The command is stored as a free-form string with no link to any declared command, so a
        /// typo only shows up where the value is used.
        /// </summary>
        public StringCommandTargetAttribute(string command)
        {
            Command = command;
        }

        public string Command { get; }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class SideEffectMembersAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class HelpKeywordAttribute : Attribute
    {
        /// <summary>
        /// The keyword is kept verbatim. Case and spacing are preserved as written.
        /// </summary>
        public HelpKeywordAttribute(string keyword)
        {
            Keyword = keyword;
        }

        public string Keyword { get; }
    }

    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class CustomFormattingPropertiesAttribute : Attribute
    {
    }

    // Named without the Attribute suffix at its only use ([ModelAttributeHandler(typeof(HasJavaScriptIdentifier))]).
    [AttributeUsage(AttributeTargets.All, Inherited = false)]
    public sealed class HasJavaScriptIdentifier : Attribute
    {
    }

    // Markers on the classes of Model/ToolTipContainer.cs, Assign.cs, DetailsAttribute.cs, OnInitialize.cs,
    // OnParametersChanged.cs, OnReady.cs, OnSkip.cs, Switch.cs, InteractionScript.cs, PlaceholderArgument.Kind.cs,
    // LocalVariable.cs, ProcessInput.cs, SerializableInputParameter.cs, ScriptTaskOutputParameter.cs, EmailScreen.ModelCollectionsThatMayContain.cs,
    // IfBranch.cs and OnBeginWebRequest.GetSpecificCollectionMetadata.cs. They only carry the values written at the use site.

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ThemedIconResourceKeyAttribute : Attribute
    {
        /// <summary>
        /// The key is stored as given. Resolving it to a themed icon happens outside this
        /// attribute.
        /// </summary>
        public ThemedIconResourceKeyAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class BackwardsCompatibleAliasAttribute : Attribute
    {
        /// <summary>
        /// There is no constructor argument, so AliasName is set only through a named argument such
        /// as [BackwardsCompatibleAlias(AliasName = "...")]. It stays null when the argument is
        /// omitted.
        /// </summary>
        public string AliasName { get; set; }
    }

    /// <summary>
    /// The object kind a model class conforms to, and the model API interface that stands for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ConformsToAttribute : Attribute
    {
        /// <summary>
        /// The API interface is a Type written as typeof(...), so the compiler checks it and
        /// renames follow it. The object kind, by contrast, stays an unchecked string.
        /// </summary>
        public ConformsToAttribute(string objectKind, Type apiInterface)
        {
            ObjectKind = objectKind;
            ApiInterface = apiInterface;
        }

        public string ObjectKind { get; }
        public Type ApiInterface { get; }
    }

    /// <summary>
    /// This marker and the Getter, Setter and ProtectWithGetter attributes below target fields
    /// only, unlike the class-level markers.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = false)]
    public sealed class CollectionGetterAndSetterAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = false)]
    public sealed class GetterAttribute : Attribute
    {
        /// <summary>
        /// Because it is an attribute constructor argument, the collection index must be a
        /// compile-time constant at each use site.
        /// </summary>
        public GetterAttribute(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
        {
            CollectionIndex = collectionIndex;
        }

        public BridaNia.Model.Implementation.CollectionIndex CollectionIndex { get; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = false)]
    public sealed class SetterAttribute : Attribute
    {
        /// <summary>
        /// The same shape as GetterAttribute. A field may carry both, each naming its own
        /// collection index.
        /// </summary>
        public SetterAttribute(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
        {
            CollectionIndex = collectionIndex;
        }

        public BridaNia.Model.Implementation.CollectionIndex CollectionIndex { get; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = false)]
    public sealed class ProtectWithGetterAttribute : Attribute
    {
        /// <summary>
        /// This attribute keeps only the index. Which getter that index refers to is not recorded
        /// here.
        /// </summary>
        public ProtectWithGetterAttribute(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
        {
            CollectionIndex = collectionIndex;
        }

        public BridaNia.Model.Implementation.CollectionIndex CollectionIndex { get; }
    }

    /// <summary>
    /// This is a property-only marker with no arguments.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = false)]
    public sealed class DependenciesAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class LoadObjectsAttribute : Attribute
    {
    }

    /// <summary>
    /// The name of the model API kind a class stands for.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ModelAPIKindAttribute : Attribute
    {
        /// <summary>
        /// The kind name is a plain string with no link to a Type, unlike ConformsToAttribute's
        /// interface.
        /// </summary>
        public ModelAPIKindAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    [AttributeUsage(AttributeTargets.Field, Inherited = false)]
    public sealed class PropertyMetadataMappingAttribute : Attribute
    {
        /// <summary>
        /// The owner is a checked Type, but the metadata field is named by string, so renaming that
        /// field does not update this attribute. nameof(...) at the use site would keep them in
        /// step.
        /// </summary>
        public PropertyMetadataMappingAttribute(Type ownerType, string metadataFieldName)
        {
            OwnerType = ownerType;
            MetadataFieldName = metadataFieldName;
        }

        public Type OwnerType { get; }
        public string MetadataFieldName { get; }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, Inherited = false)]
    public sealed class ScopeElementAttribute : Attribute
    {
        /// <summary>
        /// Tag and category are two independent strings, stored in that order. Swapping them at a
        /// use site still compiles.
        /// </summary>
        public ScopeElementAttribute(string tag, string category)
        {
            Tag = tag;
            Category = category;
        }

        public string Tag { get; }
        public string Category { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class SkyeAttribute : Attribute
    {
        /// <summary>
        /// When this attribute is applied without naming InstantiatedInCode, the flag keeps its
        /// default of false.
        /// </summary>
        public bool InstantiatedInCode { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class SoftwareUnitClassSerializationAttribute : Attribute
    {
        /// <summary>
        /// This attribute stores a value of SoftwareUnitClass as given, so it must be a constant at
        /// the use site.
        /// </summary>
        public SoftwareUnitClassSerializationAttribute(BridaNia.Model.Implementation.SoftwareUnitClass softwareUnitClass)
        {
            SoftwareUnitClass = softwareUnitClass;
        }

        public BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class XmlExtendedTypeAttribute : Attribute
    {
        /// <summary>
        /// The type name is a string, so the named type is not checked to exist.
        /// </summary>
        public XmlExtendedTypeAttribute(string typeName)
        {
            TypeName = typeName;
        }

        public string TypeName { get; }
    }

    /// <summary>
    /// This is the only attribute in the group that may also be placed on interfaces.
    /// </summary>
    [AttributeUsage(AttributeTargets.Interface | AttributeTargets.Class, Inherited = false)]
    public sealed class ForESpaceElementSelectorAttribute : Attribute
    {
        public ForESpaceElementSelectorAttribute(string displayName, string group)
        {
            DisplayName = displayName;
            Group = group;
        }

        public string DisplayName { get; }
        public string Group { get; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class MetaClassAttribute : Attribute
    {
        /// <summary>
        /// Description has no constructor argument and stays null unless it is set by name.
        /// </summary>
        public string Description { get; set; }
    }

    // Kind markers (Model/SerializableInputParameter.cs, Model/ScriptTaskOutputParameter.cs): [Kind] on a model class
    // or its Kind class, [Kind("InputParameter")] with the tag name it serializes as.
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class KindAttribute : Attribute
    {
        /// <summary>
        /// The parameterless form, written as plain [Kind], leaves TagName null. Code reading
        /// TagName must therefore allow for null.
        /// </summary>
        public KindAttribute()
        {
        }

        /// <summary>
        /// This form records the tag name, as in [Kind("InputParameter")].
        /// </summary>
        public KindAttribute(string tagName)
        {
            TagName = tagName;
        }

        public string TagName { get; }
    }

    // Documentation markers (Model/SerializableInputParameter.cs).
    public enum DocMode
    {
        /// <summary>
        /// This is the only member and equals 0, so it is also the default DocMode.
        /// </summary>
        ForModelWithDoc
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, Inherited = false)]
    public sealed class DocVisibilityAttribute : Attribute
    {
        public DocVisibilityAttribute(DocMode mode)
        {
            Mode = mode;
        }

        public DocMode Mode { get; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property, Inherited = false)]
    public sealed class DocPropertyOrderAttribute : Attribute
    {
        /// <summary>
        /// The order is any int. Nothing here rejects negatives or duplicate orders on different
        /// properties.
        /// </summary>
        public DocPropertyOrderAttribute(int order, DocMode mode)
        {
            Order = order;
            Mode = mode;
        }

        public int Order { get; }
        public DocMode Mode { get; }
    }

    // SDK text markers (Model/QueueBulkSMS.Declaration.cs): the key of a node's SDK name or description and where it is looked up.
    public enum LocalizationScope
    {
        /// <summary>
        /// This is the only member and equals 0, so SDKDescriptionAttribute.LocalizationScope is
        /// Variable unless set otherwise.
        /// </summary>
        Variable
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class SDKNameAttribute : Attribute
    {
        public SDKNameAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
        /// <summary>
        /// In this attribute LocalizationScope is a string, not the LocalizationScope enum, so it
        /// is set with a string value. SDKDescriptionAttribute, by contrast, takes the enum.
        /// </summary>
        public string LocalizationScope { get; set; }
        /// <summary>
        /// SkipPhraseExtraction defaults to false when it is not named at the use site.
        /// </summary>
        public bool SkipPhraseExtraction { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class SDKDescriptionAttribute : Attribute
    {
        public SDKDescriptionAttribute(string key)
        {
            Key = key;
        }

        public string Key { get; }
        /// <summary>
        /// Here the property has the enum type, and it defaults to LocalizationScope.Variable when
        /// omitted.
        /// </summary>
        public LocalizationScope LocalizationScope { get; set; }
    }

    // Description of a model class for the generated documentation (Model/NRWebWidgets.ReferencePlaceholder.cs), with
    // whether its text goes to localization, as SDKDescription's phrase extraction.
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class DescriptionAttribute : Attribute
    {
        /// <summary>
        /// Both arguments are required. A file that also imports System.ComponentModel sees two
        /// DescriptionAttribute types and must qualify the name.
        /// </summary>
        public DescriptionAttribute(string text, bool localizable)
        {
            Text = text;
            Localizable = localizable;
        }

        public string Text { get; }
        public bool Localizable { get; }
    }

    // Model feature markers (Model/ToolTipContainer.cs): the features a widget class depends on.
    public enum ModelFeatureDependencyType
    {
        AllInList
    }

    /// <summary>
    /// Because of [Flags], values combine bitwise. For example, ToolTip | Tutorials is 3, and
    /// testing (value &amp; AllModelFeatureBitmask.Tutorials) != 0 finds Tutorials within it.
    /// </summary>
    [Flags]
    public enum AllModelFeatureBitmask
    {
        ToolTip = 1,
        Tutorials = 2
    }

    /// <summary>
    /// AllowMultiple = true lets a class list several dependencies, one attribute each, besides
    /// combining flags within one attribute.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false, AllowMultiple = true)]
    public sealed class ModelFeatureDependencyAttribute : Attribute
    {
        public ModelFeatureDependencyAttribute(ModelFeatureDependencyType type, AllModelFeatureBitmask features)
        {
            Type = type;
            Features = features;
        }

        public ModelFeatureDependencyType Type { get; }
        public AllModelFeatureBitmask Features { get; }
    }

    // Written on ESpace (Model/ESpace.UpgradeHelpersAndPropertySetters.cs) as [ChangeTrackingInfo(ChangeTracking.Both, NameChangeTracking.Both, true, false)].
    public enum ChangeTracking
    {
        /// <summary>
        /// ChangeTracking and NameChangeTracking each have only Both, which equals 0 and is
        /// therefore also the default.
        /// </summary>
        Both
    }

    public enum NameChangeTracking
    {
        Both
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ChangeTrackingInfoAttribute : Attribute
    {
        /// <summary>
        /// Only the two tracking enums are kept in properties.
        /// </summary>
        public ChangeTrackingInfoAttribute(ChangeTracking changeTracking, NameChangeTracking nameChangeTracking, bool first, bool second)
        {
            ChangeTracking = changeTracking;
            NameChangeTracking = nameChangeTracking;
        }

        public ChangeTracking ChangeTracking { get; }
        public NameChangeTracking NameChangeTracking { get; }
    }

    // Written on WebWidgets.TableRecordsDataCell (Model/TableRecordsDataCell.cs) as
    // [XmlSerialization(codeGenData = XmlSerialization.CodeGenData.ExcludedElement)].
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class XmlSerialization : Attribute
    {
        /// <summary>
        /// The nested enum is named through its owner, as
        /// XmlSerialization.CodeGenData.ExcludedElement. Its only member equals 0.
        /// </summary>
        public enum CodeGenData
        {
            ExcludedElement
        }

        /// <summary>
        /// This is a public field rather than a property, which an attribute named argument can
        /// also set. Left unset, it holds 0, which is ExcludedElement.
        /// </summary>
        public CodeGenData codeGenData;
    }

    // Written on WebWidgets.AbstractTable.EffectiveMarginLeft (Model/AbstractTable.ScopeCacheAndScopeEntry.cs) as
    // [EffectiveValueDefinition(DefaultValue = -1, DefaultEnumValue = ...)].
    [AttributeUsage(AttributeTargets.Property, Inherited = false)]
    public sealed class EffectiveValueDefinitionAttribute : Attribute
    {
        /// <summary>
        /// Both values default to 0 when not named. A use such as DefaultValue = -1 therefore
        /// records a value different from omitting it.
        /// </summary>
        public int DefaultValue { get; set; }
        public int DefaultEnumValue { get; set; }
    }

    // Written on Nodes.ForEach (Model/ForEach.cs) as [ModelFactory(typeof(IForEachNode), true)]; the model API
    // factory (API/ModelFactory.cs) finds its constructors through [ModelAPIConstructor] instead.
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ModelFactoryAttribute : Attribute
    {
        /// <summary>
        /// The interface is a checked Type, and IsDefault must be given explicitly, as in
        /// [ModelFactory(typeof(IForEachNode), true)].
        /// </summary>
        public ModelFactoryAttribute(Type apiInterface, bool isDefault)
        {
            ApiInterface = apiInterface;
            IsDefault = isDefault;
        }

        public Type ApiInterface { get; }
        public bool IsDefault { get; }
    }
}

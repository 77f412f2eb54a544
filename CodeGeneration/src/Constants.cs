/*
 * Holds only string constants for the code generator, grouped by the kind of name they stand for;
 * in every group but XmlAttributes each value is spelled exactly like its identifier. Within each
 * group the entries are in ordinal, case-sensitive order, e.g. IWidget sorts before IsUserVisible
 * because 'W' comes before 's'. Editing a value changes the string every reader of the constant
 * gets, while renaming an identifier alone leaves that string as it is.
 */
namespace CodeGeneration
{
    /// <summary>
    /// Names used by the generator: the elements and attributes of the XML model definitions
    /// (Definitions/*.xml) and names of the generated code.
    /// </summary>
    internal static class Constants
    {
        /// <summary>Enumerations of Enumerations.xml that object definitions refer to.</summary>
        internal static class Enumerations
        {
            /// <summary>
            /// Same identifier as XmlAttributes.ESpaceTreeFolder, but this value starts with a
            /// capital E, not e; XML names are case-sensitive, so the two strings cannot stand in
            /// for each other.
            /// </summary>
            internal const string ESpaceTreeFolder = "ESpaceTreeFolder";
            /// <summary>
            /// Likewise differs from XmlAttributes.ESpaceTreeTab only in the case of its first
            /// letter.
            /// </summary>
            internal const string ESpaceTreeTab = "ESpaceTreeTab";
        }

        /// <summary>Names of members and interfaces of the generated model API.</summary>
        internal static class Name
        {
            internal const string CanBeUserDeleted = "CanBeUserDeleted";
            internal const string IObjectWithExtendedProperties = "IObjectWithExtendedProperties";
            internal const string IObjectWithTypeConversions = "IObjectWithTypeConversions";
            internal const string IReferenceableElement = "IReferenceableElement";
            internal const string ITopLevelWidgetParent = "ITopLevelWidgetParent";
            internal const string IUserVisibleReferenceableElement = "IUserVisibleReferenceableElement";
            internal const string IWidget = "IWidget";
            internal const string IsUserVisible = "IsUserVisible";
            internal const string ThisOrAncestorIsAjaxRefreshed = "ThisOrAncestorIsAjaxRefreshed";
            internal const string TypeConversion = "TypeConversion";
            internal const string WidgetInterfaces = "WidgetInterfaces";
            internal const string Widgets = "Widgets";
        }

        /// <summary>Prefixes of generated type names.</summary>
        internal static class Prefix
        {
            /// <summary>
            /// "Abstract" is also the start of "AbstractReference", so a name beginning with
            /// AbstractReference passes a starts-with test for both; only testing the longer prefix
            /// first, or comparing whole names, tells them apart.
            /// </summary>
            internal const string Abstract = "Abstract";
            internal const string AbstractReference = "AbstractReference";
            /// <summary>
            /// The same overlap holds here: "Referenceable" begins with "Reference".
            /// </summary>
            internal const string Reference = "Reference";
            internal const string Referenceable = "Referenceable";
        }

        /// <summary>Element types of generated collections.</summary>
        internal static class TypeElement
        {
            /// <summary>
            /// Both values begin with the text of Prefix.Reference, "Reference", followed by a
            /// further name.
            /// </summary>
            internal const string ReferenceExtendedProperty = "ReferenceExtendedProperty";
            internal const string ReferenceSpecialListEntry = "ReferenceSpecialListEntry";
        }

        /// <summary>Attributes of the definition elements (camel case, like the attributes read by name, e.g. "localizationScope").</summary>
        internal static class XmlAttributes
        {
            internal const string AdvancedKind = "advancedKind";
            internal const string CreateValueForDefaultPropertyOnDoubleClick = "createValueForDefaultPropertyOnDoubleClick";
            internal const string DescriptionType = "descriptionType";
            internal const string DisplayName = "displayName";
            internal const string DontObfuscate = "dontObfuscate";
            internal const string ESpaceTreeFolder = "eSpaceTreeFolder";
            internal const string ESpaceTreeTab = "eSpaceTreeTab";
            internal const string ExcludeFromAutoDoc = "excludeFromAutoDoc";
            internal const string ExcludeFromCompiler = "excludeFromCompiler";
            internal const string ExcludeFromModelAPI = "excludeFromModelAPI";
            internal const string Factory = "factory";
            internal const string HtmlTag = "htmlTag";
            internal const string Icon = "icon";
            internal const string IsAbstract = "isAbstract";
            internal const string IsWriteableScopeEntry = "isWriteableScopeEntry";
            internal const string ManualInputParametersProviderImplementation = "manualInputParametersProviderImplementation";
            /// <summary>
            /// "name" is a prefix of nameProvider, nameType and namespace, so only a whole-string
            /// comparison singles out this attribute.
            /// </summary>
            internal const string Name = "name";
            internal const string NameProvider = "nameProvider";
            internal const string NameType = "nameType";
            internal const string Namespace = "namespace";
            internal const string NeedsSystemConstructor = "needsSystemConstructor";
            internal const string OmitKeyFromCreateMethod = "omitKeyFromCreateMethod";
            internal const string ProviderPropertyOverride = "providerPropertyOverride";
            internal const string ReferenceObject = "referenceObject";
            internal const string ScopeEntryType = "scopeEntryType";
            internal const string ScopeTreeFolder = "scopeTreeFolder";
            internal const string SoftwareUnitClass = "softwareUnitClass";
        }

        /// <summary>Root elements of the definition files.</summary>
        internal static class XmlElements
        {
            /// <summary>
            /// The only root element name held here; ordinary string equality is case-sensitive, so
            /// "objectDefinitions" would not equal it.
            /// </summary>
            internal const string ObjectDefinitions = "ObjectDefinitions";
        }

        /// <summary>Child elements of an object definition.</summary>
        internal static class XmlNames
        {
            /// <summary>
            /// AlsoAllowedIn, NotAllowedIn and OnlyAllowedIn share the ending "AllowedIn", so an
            /// ends-with test cannot tell them apart.
            /// </summary>
            internal const string AlsoAllowedIn = "AlsoAllowedIn";
            /// <summary>
            /// "Child" starts both ChildPlaceholder and Children; the two differ from the sixth
            /// character on ('P' against 'r').
            /// </summary>
            internal const string ChildPlaceholder = "ChildPlaceholder";
            internal const string Children = "Children";
            internal const string CompilationDependencies = "CompilationDependencies";
            internal const string CompilationInterfaceDependencies = "CompilationInterfaceDependencies";
            internal const string DifferentialCompilationProperties = "DifferentialCompilationProperties";
            internal const string DisallowImportOf = "DisallowImportOf";
            internal const string Implements = "Implements";
            internal const string KindProperties = "KindProperties";
            internal const string NotAllowedIn = "NotAllowedIn";
            internal const string OnlyAllowedIn = "OnlyAllowedIn";
            /// <summary>
            /// "Properties" is the ending of DifferentialCompilationProperties, KindProperties,
            /// RuntimeProperties and SharedProperties, and PropertyPlaceholder shares its first
            /// seven letters.
            /// </summary>
            internal const string Properties = "Properties";
            internal const string PropertyPlaceholder = "PropertyPlaceholder";
            internal const string RuntimeProperties = "RuntimeProperties";
            /// <summary>
            /// SharedChildren and SharedProperties are Children and Properties with "Shared" in
            /// front; SystemChildren is a third name ending in "Children".
            /// </summary>
            internal const string SharedChildren = "SharedChildren";
            internal const string SharedProperties = "SharedProperties";
            internal const string SystemChildren = "SystemChildren";
            internal const string VerifyDependencies = "VerifyDependencies";
        }
    }
}

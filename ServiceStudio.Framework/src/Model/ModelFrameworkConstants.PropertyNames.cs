/*
 * Names the model framework's property keys as compile-time string constants, reached as
 * ModelFrameworkConstants.PropertyNames.Name instead of repeating the literal "Name" at each use.
 * Almost every value spells its own identifier exactly, so the text a caller compares is the name
 * it reads in code; the few entries where the two differ are flagged where they are declared.
 * Several families share a shape: a key X often has a companion "Previous" + X + "Value", and a
 * type-like key X often comes with X + "DataType" and X + "RecordDefinition". Being const, each
 * value is copied into every compiled caller, so editing a value reaches only callers that are
 * rebuilt.
 */
using ServiceStudio.Common;

namespace ServiceStudio.Model
{
    public static partial class ModelFrameworkConstants
    {
        /// <summary>
        /// Holds nothing but public const string fields: no methods, no instance members and no
        /// mutable state, so nothing in it changes at run time and no call order matters. Because
        /// the fields are constants rather than static readonly fields, they can serve as switch
        /// case labels, attribute arguments and optional-parameter defaults. String == in C# is
        /// ordinal and case-sensitive, so two keys are the same only when their text matches
        /// character for character; keys that differ only in case stay distinct unless a caller
        /// picks a case-insensitive comparer.
        /// </summary>
        public static class PropertyNames
        {
			/// <summary>
			/// Every key in this opening group has the Previous + X + Value shape, and each X is
			/// declared later in the class: ParentEditRecord, Type, SourceAttributeParent,
			/// SourceAttribute, SourceAttributeRecord, SourceIdentifierAttributeRecord,
			/// SourceIdentifierAttribute, SelectionAttribute, ActualImage, Attribute, Placeholder
			/// and SourceWebBlock. For this first entry, "Previous" + "ParentEditRecord" + "Value"
			/// gives exactly "PreviousParentEditRecordValue". Because the prefix and suffix are
			/// fixed, stripping them from any key in this group gives its base.
			/// </summary>
			public const string PreviousParentEditRecordValue                               = "PreviousParentEditRecordValue";
			/// <summary>
			/// Type has three keys (Type, TypeDataType and TypeRecordDefinition) but only one
			/// Previous key, built on the bare base: "Previous" + "Type" + "Value". The same holds
			/// for every Previous key whose base has DataType and RecordDefinition siblings, such
			/// as PreviousLambdaParameterTypeValue or PreviousResultingTypeValue. No constant reads
			/// PreviousTypeDataTypeValue or PreviousTypeRecordDefinitionValue.
			/// </summary>
			public const string PreviousTypeValue                                           = "PreviousTypeValue";
			/// <summary>
			/// Five keys end in AttributeParent: SourceAttributeParent,
			/// SourceIdentifierAttributeParent, SelectionAttributeParent, MSISDNAttributeParent and
			/// plain AttributeParent. SourceAttributeParent is the only one with a Previous key of
			/// its own. For the other four, the Previous key belongs to the Attribute partner
			/// instead: PreviousSourceIdentifierAttributeValue, PreviousSelectionAttributeValue,
			/// PreviousMSISDNAttributeValue and PreviousAttributeValue.
			/// </summary>
			public const string PreviousSourceAttributeParentValue                          = "PreviousSourceAttributeParentValue";
			public const string PreviousSourceAttributeValue                                = "PreviousSourceAttributeValue";
			public const string PreviousSourceAttributeRecordValue                          = "PreviousSourceAttributeRecordValue";
			/// <summary>
			/// PreviousSourceIdentifierAttributeRecordValue and
			/// PreviousSourceIdentifierAttributeValue differ only by the word Record.
			/// StartsWith("PreviousSourceIdentifierAttribute") therefore matches both, and only an
			/// exact comparison tells them apart. The same holds for the SourceAttribute pair just
			/// above.
			/// </summary>
			public const string PreviousSourceIdentifierAttributeRecordValue                = "PreviousSourceIdentifierAttributeRecordValue";
			public const string PreviousSourceIdentifierAttributeValue                      = "PreviousSourceIdentifierAttributeValue";
			public const string PreviousSelectionAttributeValue                             = "PreviousSelectionAttributeValue";
            /// <summary>
            /// PreviousActualImageValue belongs to ActualImage, not to Image. Image has no Previous
            /// key at all. TrueImage, FalseImage and InfoBalloonImage each get one in the theme
            /// group near the end of the class.
            /// </summary>
            public const string PreviousActualImageValue                                    = "PreviousActualImageValue";
            public const string PreviousAttributeValue                                      = "PreviousAttributeValue";
			public const string PreviousPlaceholderValue									= "PreviousPlaceholderValue";
			public const string PreviousSourceWebBlockValue									= "PreviousSourceWebBlockValue";

            /// <summary>
            /// Value is also the base of PreviousValueValue, which is why that key repeats the
            /// word: "Previous" + "Value" + "Value". Value is a separate string from UserValue,
            /// GeneratedValue, DefaultValue, TestValue, SelectedValue, NullValue, PropertyValue and
            /// MetadataValue. EndsWith("Value") would match all of those and nearly every Previous
            /// key as well, missing only PreviousJoinType, PreviousLeftTable and
            /// PreviousRightTable.
            /// </summary>
            public const string Value                                                       = "Value";
            public const string CreatedBy                                                   = "CreatedBy";
            public const string LastModifiedBy                                              = "LastModifiedBy";
            /// <summary>
            /// LastModifiedDate and LastMergedDate are different strings from LastModified and
            /// LastMerged, which are declared near the end of the class. An exact lookup for one
            /// never finds the other. StartsWith("LastModified"), however, matches LastModified,
            /// LastModifiedBy and LastModifiedDate alike, so any prefix test on these names has to
            /// use the full key.
            /// </summary>
            public const string LastModifiedDate                                            = "LastModifiedDate";
            public const string LastMergedBy                                                = "LastMergedBy";
            public const string LastMergedDate                                              = "LastMergedDate";
            public const string HasSyntaxErrors                                             = "HasSyntaxErrors";
            public const string ComesFromElsewhere                                          = "ComesFromElsewhere";
			/// <summary>
			/// Four CSS keys sit together: CssSource, FinalCssSource, UserCssSource and
			/// GeneratedCssSource. The User and Generated prefixes recur on UserValue and
			/// GeneratedValue just below, giving two parallel pairs. In both pairs the bare key
			/// (CssSource, Value) is a separate string from either prefixed form.
			/// </summary>
			public const string CssSource                                                   = "CssSource";
			public const string FinalCssSource												= "FinalCssSource";
            public const string UserCssSource                                               = "UserCssSource";
            public const string GeneratedCssSource                                          = "GeneratedCssSource";
            public const string UserValue                                                   = "UserValue";
            public const string GeneratedValue                                              = "GeneratedValue";
            public const string Image                                                       = "Image";
            public const string Resource                                                    = "Resource";
            public const string DBMS                                                        = "DBMS";
            public const string IsUserProvider                                              = "IsUserProvider";
            /// <summary>
            /// ESpace is written with a capital S here, in ESpaceTreeFolder, in
            /// UsesMultipleESpaces, in the Baseline ESpace keys and in the
            /// "ESpace_IsTemplatesBundle" value. EspaceType is written with a lowercase s. Ordinal
            /// comparison treats Espace and ESpace as different text, so a case-sensitive search
            /// for one spelling misses keys written with the other.
            /// </summary>
            public const string UserProviderESpaceName                                      = "UserProviderESpaceName";
            public const string UserProviderESpaceKey                                       = "UserProviderESpaceKey";
            public const string UsesLicensedCache                                           = "UsesLicensedCache";
            /// <summary>
            /// DefaultTheme and DefaultThemeNewRuntime differ only by a suffix, so
            /// StartsWith("DefaultTheme") matches both. Each has its own Previous key:
            /// PreviousDefaultThemeValue and PreviousDefaultThemeNewRuntimeValue, both in the group
            /// declared after Name.
            /// </summary>
            public const string DefaultTheme                                                = "DefaultTheme";
            public const string DefaultThemeNewRuntime                                      = "DefaultThemeNewRuntime";
            public const string JQueryVersion                                               = "JQueryVersion";
            public const string DefaultScreen                                               = "DefaultScreen";
            public const string SplashScreen                                                = "SplashScreen";
            public const string GlobalErrorHandler                                          = "GlobalErrorHandler";
            public const string UseThemeErrorHandler                                        = "UseThemeErrorHandler";
            public const string DefaultTransition                                           = "DefaultTransition";
            public const string Timeout                                                     = "Timeout";
            /// <summary>
            /// Each of the eleven validator keys from here through EmailValidatorMsg ends in
            /// ValidatorMsg, preceded by a kind name, and the whole text is the key. "Mandatory"
            /// and "Text" on their own are different constants in this class, and "Email" on its
            /// own matches nothing. EndsWith("TimeValidatorMsg") matches both TimeValidatorMsg and
            /// DateTimeValidatorMsg, so only an equality test separates them.
            /// </summary>
            public const string MandatoryValidatorMsg                                       = "MandatoryValidatorMsg";
            public const string IntegerValidatorMsg                                         = "IntegerValidatorMsg";
            public const string DecimalValidatorMsg                                         = "DecimalValidatorMsg";
            public const string CurrencyValidatorMsg                                        = "CurrencyValidatorMsg";
            public const string DateValidatorMsg                                            = "DateValidatorMsg";
            public const string TimeValidatorMsg                                            = "TimeValidatorMsg";
            public const string DateTimeValidatorMsg                                        = "DateTimeValidatorMsg";
            public const string TextValidatorMsg                                            = "TextValidatorMsg";
            public const string PhoneNumberValidatorMsg                                     = "PhoneNumberValidatorMsg";
            public const string NumericPasswordValidatorMsg                                 = "NumericPasswordValidatorMsg";
            public const string EmailValidatorMsg                                           = "EmailValidatorMsg";
            /// <summary>
            /// Six upgrade message keys follow. Three share the prefix "UpgradeFailed" and two
            /// share "UpgradeRequired". The extra words are inserted before Msg, so
            /// UpgradeFailedMsg is not a prefix of UpgradeFailedOnResourcesMsg, and
            /// UpgradeRequiredMsg is not a prefix of UpgradeRequiredDataLossMsg.
            /// </summary>
            public const string UpgradeCompleteMsg                                          = "UpgradeCompleteMsg";
            public const string UpgradeFailedMsg                                            = "UpgradeFailedMsg";
            public const string UpgradeFailedOnResourcesMsg                                 = "UpgradeFailedOnResourcesMsg";
            public const string UpgradeFailedOnDataModelMsg                                 = "UpgradeFailedOnDataModelMsg";
            public const string UpgradeRequiredMsg                                          = "UpgradeRequiredMsg";
            public const string UpgradeRequiredDataLossMsg                                  = "UpgradeRequiredDataLossMsg";
            /// <summary>
            /// Removing Default from DefaultDeliveryReport leaves DeliveryReport, which is also
            /// declared here. Removing it from DefaultSMSEncoding or DefaultSMSSlot leaves
            /// SMSEncoding or SMSSlot, and no constant holds either text; the nearest keys are
            /// Encoding and PhoneSlot. Mapping these defaults onto their counterparts by trimming
            /// Default therefore works for only one of the three.
            /// </summary>
            public const string DefaultSMSEncoding                                          = "DefaultSMSEncoding";
            public const string DefaultSMSSlot                                              = "DefaultSMSSlot";
            public const string DefaultDeliveryReport                                       = "DefaultDeliveryReport";
            public const string UseCookies                                                  = "UseCookies";
            public const string IsMultitenant                                               = "IsMultitenant";
            public const string WebScreenRenderingMode                                      = "WebScreenRenderingMode";
            public const string WebServicesNamespace                                        = "WebServicesNamespace";
            public const string IsInIsolated                                                = "IsInIsolated";
            public const string IsSUFree                                                    = "IsSUFree";
            /// <summary>
            /// CreatedByTool begins with the full text of CreatedBy. StartsWith("CreatedBy")
            /// matches both keys, while an equality test matches only one.
            /// </summary>
            public const string CreatedByTool                                               = "CreatedByTool";
            public const string Description                                                 = "Description";
            public const string Name                                                        = "Name";
            /// <summary>
            /// These five Previous keys sit after Name rather than beside their bases,
            /// DefaultTheme, DefaultThemeNewRuntime, DefaultScreen, SplashScreen and
            /// GlobalErrorHandler. JQueryVersion, UseThemeErrorHandler, DefaultTransition and
            /// Timeout are declared in the same run as those bases but have no Previous
            /// counterpart.
            /// </summary>
            public const string PreviousDefaultThemeValue                                   = "PreviousDefaultThemeValue";
            public const string PreviousDefaultThemeNewRuntimeValue                         = "PreviousDefaultThemeNewRuntimeValue";
            public const string PreviousDefaultScreenValue                                  = "PreviousDefaultScreenValue";
            public const string PreviousSplashScreenValue                                   = "PreviousSplashScreenValue";
            public const string PreviousGlobalErrorHandlerValue                             = "PreviousGlobalErrorHandlerValue";
            /// <summary>
            /// TypeName and Type are distinct keys, and TypeName is not part of the Type,
            /// TypeDataType and TypeRecordDefinition family. Its text starts with "Type", so
            /// StartsWith("Type") matches all four.
            /// </summary>
            public const string TypeName                                                    = "TypeName";
            public const string ESpaceTreeFolder                                            = "ESpaceTreeFolder";
            /// <summary>
            /// Original keys put the word in front of the base and add no Value suffix: "Original"
            /// + "Name" gives OriginalName. OriginalDefaultValue, OriginalShowTenantIdentifier,
            /// OriginalType, OriginalAttribute, OriginalDescription and OriginalFilename follow the
            /// same rule for bases declared in this class. OriginalKey, OriginalWSDLName,
            /// OriginalFormat, OriginalNameSpace and OriginalNamespace have no bare counterpart
            /// here.
            /// </summary>
            public const string OriginalKey                                                 = "OriginalKey";
            public const string OriginalName                                                = "OriginalName";
            /// <summary>
            /// FullSignatureHash and CompatibilitySignatureHash both end in SignatureHash.
            /// ReferenceHash and TransitiveClosureCompilationHash, declared further down, also end
            /// in Hash. Each is matched as a whole string.
            /// </summary>
            public const string FullSignatureHash                                           = "FullSignatureHash";
            public const string CompatibilitySignatureHash                                  = "CompatibilitySignatureHash";
            public const string IsMandatory                                                 = "IsMandatory";
            public const string DefaultValue                                                = "DefaultValue";
            public const string Type                                                        = "Type";
            /// <summary>
            /// Worked example of the triplet shape: "Type" + "DataType" gives "TypeDataType" and
            /// "Type" + "RecordDefinition" gives "TypeRecordDefinition". The same shape appears for
            /// LambdaParameterType, Record, ResultingType, EventProvider, ExpressionType,
            /// ConcreteParameterType, ConcreteLambdaParameterType, SourceElementType,
            /// TargetElementType, SourceAttributeRecord, SourceIdentifierAttributeRecord,
            /// MasterEntity, ElementType, Entity and RecordDefinition.
            /// </summary>
            public const string TypeDataType                                                = "TypeDataType";
            public const string TypeRecordDefinition                                        = "TypeRecordDefinition";
            public const string Variable                                                    = "Variable";
            /// <summary>
            /// ConcreteLambdaParameterType, declared with the concrete parameter keys, puts
            /// Concrete in front of this whole name and forms a second, separate triplet with its
            /// own Previous key. The Concrete and plain forms never compare equal.
            /// StartsWith("LambdaParameterType") matches only the plain family, because the
            /// Concrete family begins with "Concrete".
            /// </summary>
            public const string LambdaParameterType                                         = "LambdaParameterType";
            public const string LambdaParameterTypeDataType                                 = "LambdaParameterTypeDataType";
            public const string LambdaParameterTypeRecordDefinition                         = "LambdaParameterTypeRecordDefinition";
            public const string PreviousLambdaParameterTypeValue                            = "PreviousLambdaParameterTypeValue";
            public const string ConcreteInputParameter                                      = "ConcreteInputParameter";
            /// <summary>
            /// TestValue and TestMaxRecords put Test in front of existing keys, Value and
            /// MaxRecords. Each is a separate string from its base.
            /// </summary>
            public const string TestValue                                                   = "TestValue";
            public const string IsReadOnlySiteProperty                                      = "IsReadOnlySiteProperty";
            public const string IsSecret                                                    = "IsSecret";
            public const string IsReadOnlySessionVariable                                   = "IsReadOnlySessionVariable";
            public const string Index                                                       = "Index";
            public const string DefaultValueBehavior                                        = "DefaultValueBehavior";
            public const string OriginalDefaultValue                                        = "OriginalDefaultValue";
            public const string MinOccurs                                                   = "MinOccurs";
            public const string MaxOccurs                                                   = "MaxOccurs";
            public const string Nillable                                                    = "Nillable";
            /// <summary>
            /// OriginalNameSpace here and OriginalNamespace further down differ only in the case of
            /// one letter. Both compile because C# identifiers are case-sensitive, and under
            /// ordinal comparison they are different keys. In a dictionary built with
            /// StringComparer.OrdinalIgnoreCase they collide: Add of the second throws
            /// ArgumentException, and indexer assignment overwrites the first.
            /// </summary>
            public const string OriginalNameSpace                                           = "OriginalNameSpace";
            public const string OriginalDescription                                         = "OriginalDescription";
            public const string CustomObjectImplKey                                         = "CustomObjectImplKey";
            public const string Hidden                                                      = "Hidden";
			public const string ActivityInput												= "ActivityInput";
			public const string IsSearchParam												= "IsSearchParam";
			public const string ExpandInline												= "ExpandInline";
			public const string InferredName												= "InferredName";
			public const string Length														= "Length";
			public const string Decimals													= "Decimals";
			public const string Label														= "Label";
			public const string IsAutoNumber												= "IsAutoNumber";
			public const string DeleteRule													= "DeleteRule";
            public const string DatabaseName                                                = "DatabaseName";
            public const string OriginalType                                                = "OriginalType";
            public const string NameInJSON                                                  = "NameInJSON";
            public const string CustomName                                                  = "CustomName";
            public const string CustomNameIsSuffix                                          = "CustomNameIsSuffix";
            public const string IsStaticEntity                                              = "IsStaticEntity";
            public const string UpdateBehavior                                              = "UpdateBehavior";
            public const string ExposeProcessEvents                                         = "ExposeProcessEvents";
            /// <summary>
            /// ShowTenantIdentifier is the base of OriginalShowTenantIdentifier, declared a little
            /// further down, which follows the Original + X shape with no suffix. There is no
            /// PreviousShowTenantIdentifierValue.
            /// </summary>
            public const string ShowTenantIdentifier                                        = "ShowTenantIdentifier";
            public const string UseTranslations                                             = "UseTranslations";
            public const string ExposeReadOnly                                              = "ExposeReadOnly";
            public const string PrettyName                                                  = "PrettyName";
            public const string PrettyNamePlural                                            = "PrettyNamePlural";
            public const string IsClientEntity                                              = "IsClientEntity";
            public const string IsRestrictedInQueries                                       = "IsRestrictedInQueries";
            public const string Identifier                                                  = "Identifier";
			public const string OrderBy                                                     = "OrderBy";
			public const string IsActive													= "IsActive";
            public const string Public                                                      = "Public";
            public const string TableNameOverride                                           = "TableNameOverride";
            public const string ViewNameOverride                                            = "ViewNameOverride";
            public const string HighestIdEverUsed                                           = "HighestIdEverUsed";
            public const string SkipCompoundTypes                                           = "SkipCompoundTypes";
            public const string SkipEntityActions                                           = "SkipEntityActions";
            public const string OriginalShowTenantIdentifier                                = "OriginalShowTenantIdentifier";
            public const string LogicalDatabase                                             = "LogicalDatabase";
            public const string SupportsNulls                                               = "SupportsNulls";
            public const string SourceCodeExcluded                                          = "SourceCodeExcluded";
            /// <summary>
            /// Attribute is the base of PreviousAttributeValue, OriginalAttribute and
            /// AttributeName. It is also the ending of every key such as SourceAttribute,
            /// SelectionAttribute or MSISDNAttribute, so an EndsWith("Attribute") test collects
            /// them all, and only an exact comparison picks out this key.
            /// </summary>
            public const string Attribute                                                   = "Attribute";
            public const string OriginalWSDLName                                            = "OriginalWSDLName";
            /// <summary>
            /// This is the lower-case counterpart of OriginalNameSpace above. Choose between the
            /// two by exact capitalisation, because any case-insensitive match treats them as one
            /// key.
            /// </summary>
            public const string OriginalNamespace                                           = "OriginalNamespace";
            public const string ChoiceIdentifierName                                        = "ChoiceIdentifierName";
            public const string Unique                                                      = "Unique";
            public const string AutoGenerated                                               = "AutoGenerated";
            public const string ReferenceKey                                                = "ReferenceKey";
            public const string ReferenceKind                                               = "ReferenceKind";
            public const string ReferenceHash                                               = "ReferenceHash";
            /// <summary>
            /// EspaceType is spelled with a lowercase s, unlike the ESpace keys. A case-sensitive
            /// search for "ESpace" does not find it, and a search for "Espace" finds only this key.
            /// </summary>
            public const string EspaceType                                                  = "EspaceType";
            public const string ReferenceType                                               = "ReferenceType";
			public const string IsMobilePlugin                                              = "IsMobilePlugin";
			/// <summary>
			/// URL is matched only as these three capitals. FixedURL, CustomURL and URLStructure
			/// contain it, and the value of URLPattern is written "URL_Pattern", so Contains("URL")
			/// picks up all five keys while equality picks up one.
			/// </summary>
			public const string URL                                                         = "URL";
            public const string UsesOldStyleEnums                                           = "UsesOldStyleEnums";
            public const string UsesOldStyleChoice                                          = "UsesOldStyleChoice";
            public const string Prefix                                                      = "Prefix";
            public const string IntegratedAuthentication                                    = "IntegratedAuthentication";
            public const string WSDL                                                        = "WSDL";
            public const string Endpoint                                                    = "Endpoint";
            public const string Data                                                        = "Data";
            public const string HTTPSecurity                                                = "HTTPSecurity";
            public const string InternalAccess                                              = "InternalAccess";
            public const string PropertyName                                                = "PropertyName";
            public const string ValueExpression                                             = "ValueExpression";
			public const string PreviousValueValue											= "PreviousValueValue";
            public const string Cache                                                       = "Cache";
            public const string Action                                                      = "Action";
            public const string Schedule                                                    = "Schedule";
            public const string Priority                                                    = "Priority";
            /// <summary>
            /// PreviousActionValue belongs to Action only. ScriptAction, whose text also ends in
            /// Action, has its own PreviousScriptActionValue among the tutorial keys.
            /// </summary>
            public const string PreviousActionValue                                         = "PreviousActionValue";
            public const string IsPersistent                                                = "IsPersistent";
            public const string Role                                                        = "Role";
            /// <summary>
            /// Record, RecordDataType and RecordRecordDefinition form a triplet whose last member
            /// repeats the word: "Record" + "RecordDefinition". QueryRecord, SourceRecord,
            /// RecordList and SourceRecordList reuse the word without belonging to this triplet.
            /// RecordDefinition heads its own triplet near the end of the class.
            /// </summary>
            public const string Record                                                      = "Record";
            public const string RecordDataType                                              = "RecordDataType";
            public const string RecordRecordDefinition                                      = "RecordRecordDefinition";
            public const string PreviousRecordValue                                         = "PreviousRecordValue";
            public const string Condition                                                   = "Condition";
            public const string JoinType                                                    = "JoinType";
            /// <summary>
            /// PreviousJoinType, PreviousLeftTable and PreviousRightTable drop the trailing Value
            /// that every other Previous key carries, so "Previous" + "JoinType" is the whole
            /// string. Building the name as "Previous" + X + "Value" would give
            /// "PreviousJoinTypeValue", which no constant here holds.
            /// </summary>
            public const string PreviousJoinType                                            = "PreviousJoinType";
            public const string LeftTable                                                   = "LeftTable";
            public const string PreviousLeftTable                                           = "PreviousLeftTable";
            public const string RightTable                                                  = "RightTable";
            public const string PreviousRightTable                                          = "PreviousRightTable";
			public const string Sort                                                        = "Sort";
            public const string QueryRecord                                                 = "QueryRecord";
            public const string Parameter                                                   = "Parameter";
            public const string RootOperation                                               = "RootOperation";
            public const string MasterSource                                                = "MasterSource";
            public const string PreviousMasterSourceValue                                   = "PreviousMasterSourceValue";
			public const string DisplayOrder                                                = "DisplayOrder";
			public const string IsVisible                                                   = "IsVisible";
			public const string ResultingType                                               = "ResultingType";
			public const string ResultingTypeDataType                                       = "ResultingTypeDataType";
			public const string ResultingTypeRecordDefinition                               = "ResultingTypeRecordDefinition";
			public const string PreviousResultingTypeValue                                  = "PreviousResultingTypeValue";
			public const string Source                                                      = "Source";
            public const string PreviousSourceValue                                         = "PreviousSourceValue";
            public const string SourceOperation                                             = "SourceOperation";
            /// <summary>
            /// Unlike the Table pair above, LeftSource and RightSource take Previous keys with the
            /// Value suffix: PreviousLeftSourceValue and PreviousRightSourceValue. The two naming
            /// shapes sit a few declarations apart and must each be matched as written.
            /// </summary>
            public const string LeftSource                                                  = "LeftSource";
            public const string RightSource                                                 = "RightSource";
            public const string PreviousLeftSourceValue                                     = "PreviousLeftSourceValue";
            public const string PreviousRightSourceValue                                    = "PreviousRightSourceValue";
            public const string OriginalAttribute                                           = "OriginalAttribute";
            public const string IsDynamic                                                   = "IsDynamic";
            public const string AggregationType                                             = "AggregationType";
            public const string Width                                                       = "Width";
            public const string Height                                                      = "Height";
            public const string RuntimePath                                                 = "RuntimePath";
            public const string OriginalFilename                                            = "OriginalFilename";
            public const string OriginalFormat                                              = "OriginalFormat";
            public const string Binary                                                      = "Binary";
            public const string Culture                                                     = "Culture";
            public const string Locale                                                      = "Locale";
            public const string DeployAction                                                = "DeployAction";
            public const string Path                                                        = "Path";
            public const string Dependency                                                  = "Dependency";
            public const string PreviousDependencyValue                                     = "PreviousDependencyValue";
            /// <summary>
            /// Pattern, PatternType and URLPattern are three keys. The value of URLPattern is
            /// "URL_Pattern", with an underscore, so it does not end in the text "Pattern" preceded
            /// by URL and never equals Pattern or PatternType.
            /// </summary>
            public const string Pattern                                                     = "Pattern";
			public const string Destination                                                 = "Destination";
			public const string PreviousDestinationValue                                    = "PreviousDestinationValue";
			public const string PatternType                                                 = "PatternType";
			public const string HasSpaceBefore												= "HasSpaceBefore";
			public const string UserReadOnlySessionsInScreens                               = "UserReadOnlySessionsInScreens";
			public const string IsCalledByAjax												= "IsCalledByAjax";
			public const string IsFunction                                                  = "IsFunction";
			public const string Theme                                                       = "Theme";
			public const string PreviousThemeValue                                          = "PreviousThemeValue";
			public const string InboxDetail													= "InboxDetail";
			public const string EventTrigger                                                = "EventTrigger";
			public const string EventProvider                                               = "EventProvider";
			/// <summary>
			/// The EventProvider triplet and its Previous key are built on the full word
			/// EventProvider. Event has a separate PreviousEventValue further down, so
			/// "PreviousEvent" is a prefix of both PreviousEventValue and
			/// PreviousEventProviderValue. EventTrigger and EventName have no Previous key.
			/// </summary>
			public const string EventProviderDataType                                       = "EventProviderDataType";
			public const string EventProviderRecordDefinition                               = "EventProviderRecordDefinition";
			public const string ExposeEntity												= "ExposeEntity";
			public const string PreviousEventProviderValue                                  = "PreviousEventProviderValue";
			/// <summary>
			/// IsAsync, IsAsyncOverride and IsAsyncJS, declared with the script keys, are three
			/// distinct strings. StartsWith("IsAsync") matches all three, so a check for the plain
			/// flag needs an exact comparison.
			/// </summary>
			public const string IsAsync														= "IsAsync";
			public const string IsAsyncOverride												= "IsAsyncOverride";
			public const string Fetch														= "Fetch";
			public const string ExpressionType                                              = "ExpressionType";
			public const string ExpressionTypeDataType                                      = "ExpressionTypeDataType";
			public const string ExpressionTypeRecordDefinition                              = "ExpressionTypeRecordDefinition";
			public const string PreviousExpressionTypeValue                                 = "PreviousExpressionTypeValue";
			public const string Text                                                        = "Text";
            public const string ConcreteParameterType                                       = "ConcreteParameterType";
            public const string ConcreteParameterTypeDataType                               = "ConcreteParameterTypeDataType";
            public const string ConcreteParameterTypeRecordDefinition                       = "ConcreteParameterTypeRecordDefinition";
            public const string ConcreteLambdaParameterType                                 = "ConcreteLambdaParameterType";
            public const string ConcreteLambdaParameterTypeDataType                         = "ConcreteLambdaParameterTypeDataType";
            public const string ConcreteLambdaParameterTypeRecordDefinition                 = "ConcreteLambdaParameterTypeRecordDefinition";
			/// <summary>
			/// PreviousParameterValue is keyed on Parameter, which is declared with the query keys.
			/// ConcreteInputParameter, ReferenceParameter and ParameterName also contain the word,
			/// but of these only ReferenceParameter has a Previous key of its own.
			/// </summary>
			public const string PreviousParameterValue                                      = "PreviousParameterValue";
			public const string PreviousConcreteParameterTypeValue                          = "PreviousConcreteParameterTypeValue";
			public const string PreviousConcreteLambdaParameterTypeValue                    = "PreviousConcreteLambdaParameterTypeValue";
			public const string IsListConversion                                            = "IsListConversion";
			public const string UseImplicitConversion                                       = "UseImplicitConversion";
			/// <summary>
			/// SourceElementType and TargetElementType put Source and Target in front of
			/// ElementType, which is declared later. Each carries the full triplet plus a Previous
			/// key, as ElementType does, giving three parallel families of four keys that never
			/// compare equal to one another.
			/// </summary>
			public const string SourceElementType                                           = "SourceElementType";
			public const string SourceElementTypeDataType                                   = "SourceElementTypeDataType";
			public const string SourceElementTypeRecordDefinition                           = "SourceElementTypeRecordDefinition";
			public const string TargetElementType                                           = "TargetElementType";
			public const string TargetElementTypeDataType                                   = "TargetElementTypeDataType";
			public const string TargetElementTypeRecordDefinition                           = "TargetElementTypeRecordDefinition";
			public const string PreviousSourceElementTypeValue                              = "PreviousSourceElementTypeValue";
			public const string PreviousTargetElementTypeValue                              = "PreviousTargetElementTypeValue";
			public const string SerializedMergeId                                           = "SerializedMergeId";
			public const string ParameterName                                               = "ParameterName";
			public const string ReferenceParameter                                          = "ReferenceParameter";
			public const string PreviousReferenceParameterValue                             = "PreviousReferenceParameterValue";
			public const string Event                                                       = "Event";
			public const string Handler                                                     = "Handler";
			public const string PreviousEventValue											= "PreviousEventValue";
			public const string PreviousHandlerValue										= "PreviousHandlerValue";
			public const string Link                                                        = "Link";
			public const string AttributeName                                               = "AttributeName";
			public const string EventName                                                   = "EventName";
			public const string TargetNode                                                  = "TargetNode";
			public const string Status                                                      = "Status";
			public const string X                                                           = "X";
			public const string Y                                                           = "Y";
			public const string IsDisabled                                                  = "IsDisabled";
            public const string Encoding                                                    = "Encoding";
            public const string PhoneSlot                                                   = "PhoneSlot";
            public const string BillingDescription                                          = "BillingDescription";
            public const string BillingCode                                                 = "BillingCode";
            public const string MaxLength                                                   = "MaxLength";
            public const string LargeAccount                                                = "LargeAccount";
            public const string PreviousLargeAccountValue                                   = "PreviousLargeAccountValue";
            public const string MaxRecords                                                  = "MaxRecords";
            public const string TestMaxRecords                                              = "TestMaxRecords";
            /// <summary>
            /// SQL and ExecutedSQL are separate keys. ExecutedSQL ends with the text of SQL, so
            /// EndsWith("SQL") matches both.
            /// </summary>
            public const string SQL                                                         = "SQL";
            public const string IsClientSide                                                = "IsClientSide";
			public const string StartIndex                                                  = "StartIndex";
            public const string IsDefault                                                   = "IsDefault";
			/// <summary>
			/// Transition and DefaultTransition are different keys. DefaultTransition has no
			/// Previous form, unlike DefaultScreen and DefaultTheme in the same run of application
			/// keys.
			/// </summary>
			public const string Transition                                                  = "Transition";
			public const string Content														= "Content";
            public const string Filename                                                    = "Filename";
            public const string MimeType                                                    = "MimeType";
            public const string SaveToDisk                                                  = "SaveToDisk";
            public const string FixedURL                                                    = "FixedURL";
            public const string IsFrequentDestination                                       = "IsFrequentDestination";
            /// <summary>
            /// LinkOutcome has a Previous key, PreviousLinkOutcomeValue, but Link has none.
            /// StartsWith("Link") matches both Link and LinkOutcome.
            /// </summary>
            public const string LinkOutcome                                                 = "LinkOutcome";
            public const string PreviousLinkOutcomeValue                                    = "PreviousLinkOutcomeValue";
			public const string AnimationEffect                                             = "AnimationEffect";
			public const string From                                                        = "From";
			public const string To                                                          = "To";
			public const string CC                                                          = "CC";
			public const string BCC                                                         = "BCC";
			public const string StoreContent                                                = "StoreContent";
			public const string EmailScreen                                                 = "EmailScreen";
			public const string PreviousEmailScreenValue                                    = "PreviousEmailScreenValue";
			public const string RecordList                                                  = "RecordList";
            public const string Maximum                                                     = "Maximum";
            public const string MSISDN                                                      = "MSISDN";
			public const string InteractiveSMS                                              = "InteractiveSMS";
			public const string PreviousInteractiveSMSValue                                 = "PreviousInteractiveSMSValue";
			public const string Message                                                     = "Message";
			public const string Exception                                                   = "Exception";
			public const string AbortTransaction                                            = "AbortTransaction";
			public const string LogError                                                    = "LogError";
			/// <summary>
			/// WidgetOrWebBlock pairs with PreviousWidgetOrWebBlockValue two declarations later;
			/// RowNumber sits between them. Target and PreviousTargetValue follow as a second pair.
			/// </summary>
			public const string WidgetOrWebBlock											= "WidgetOrWebBlock";
			public const string RowNumber													= "RowNumber";
			public const string PreviousWidgetOrWebBlockValue								= "PreviousWidgetOrWebBlockValue";
			public const string Target														= "Target";
			public const string PreviousTargetValue											= "PreviousTargetValue";
			public const string File                                                        = "File";
			public const string SheetName                                                   = "SheetName";
			public const string SendDefaultValue											= "SendDefaultValue";
			public const string DateFormat                                                  = "DateFormat";
			public const string JSON                                                        = "JSON";
			public const string IsReminder                                                  = "IsReminder";
			public const string Title                                                       = "Title";
			public const string Subject                                                     = "Subject";
			public const string IsNotAjaxSelfRefreshable                                    = "IsNotAjaxSelfRefreshable";
			public const string IncludeRuntimeJavascript                                    = "IncludeRuntimeJavascript";
			public const string HasValidationBehavior                                       = "HasValidationBehavior";
			public const string CallsNotifyWidget                                           = "CallsNotifyWidget";
			public const string ContainsInvalidEmailWidgets                                 = "ContainsInvalidEmailWidgets";
			public const string DeliveryReport                                              = "DeliveryReport";
			public const string MSISDNList                                                  = "MSISDNList";
			public const string MSISDNAttributeParent                                       = "MSISDNAttributeParent";
            public const string MSISDNAttribute                                             = "MSISDNAttribute";
            public const string PreviousMSISDNAttributeValue                                = "PreviousMSISDNAttributeValue";
			/// <summary>
			/// JavascriptSource and JsSource are two different keys declared next to each other,
			/// and a lookup under one never returns the other. IsAsyncJS shares the JS stem only in
			/// the identifier casing and is a third, unrelated key.
			/// </summary>
			public const string JavascriptSource                                            = "JavascriptSource";
            public const string JsSource                                                    = "JsSource";
            public const string IsAsyncJS                                                   = "IsAsyncJS";
			/// <summary>
			/// TitleExpression is distinct from Title. ValueExpression, declared earlier, has the
			/// same Expression ending, so EndsWith("Expression") matches both.
			/// </summary>
			public const string TitleExpression                                             = "TitleExpression";
			public const string CustomURL													= "CustomURL";
			public const string PageName													= "PageName";
			public const string URLStructure												= "URLStructure";
			public const string HasScreenDestination										= "HasScreenDestination";
			public const string Attachments													= "Attachments";
			public const string AttributeParent												= "AttributeParent";
			public const string TerminateProcess                                            = "TerminateProcess";
			/// <summary>
			/// ActivationInstant and ActivationCode, declared near the end, share only the prefix
			/// Activation. Neither has a Previous key.
			/// </summary>
			public const string ActivationInstant											= "ActivationInstant";
			public const string User                                                        = "User";
			public const string ActivityScreen                                              = "ActivityScreen";
			public const string InboxLabel                                                  = "InboxLabel";
			public const string InboxInstructions                                           = "InboxInstructions";
			public const string DueDate                                                     = "DueDate";
			public const string Skippable                                                   = "Skippable";
			public const string PreviousActivityScreenValue                                 = "PreviousActivityScreenValue";
			public const string Process                                                     = "Process";
			public const string PreviousProcessValue                                        = "PreviousProcessValue";
			public const string HandlesAllErrors                                            = "HandlesAllErrors";
			public const string Method                                                      = "Method";
			public const string Validation                                                  = "Validation";
			public const string ConfirmationMessage                                         = "ConfirmationMessage";
			public const string ScalabilityWarning                                          = "ScalabilityWarning";
			public const string CustomStyle                                                 = "CustomStyle";
			public const string TemplateName                                                = "TemplateName";
			/// <summary>
			/// The Effective prefix pairs with four layout keys: Width and EffectiveWidth,
			/// MarginLeft and EffectiveMarginLeft, CaptionWidth and EffectiveCaptionWidth, and
			/// ValueWidth and EffectiveValueWidth. MarginTop has no Effective partner in this
			/// class.
			/// </summary>
			public const string MarginLeft                                                  = "MarginLeft";
			public const string MarginTop                                                   = "MarginTop";
			public const string EffectiveWidth                                              = "EffectiveWidth";
			public const string EffectiveMarginLeft                                         = "EffectiveMarginLeft";
			/// <summary>
			/// ParentEditRecord is the base of PreviousParentEditRecordValue, the very first key in
			/// the class, declared far from it.
			/// </summary>
			public const string ParentEditRecord                                            = "ParentEditRecord";
			public const string Style                                                       = "Style";
			/// <summary>
			/// Visible and Mandatory are separate strings from IsVisible and IsMandatory, declared
			/// earlier, and Enabled is separate from IsDisabled. A lookup under one form never
			/// finds the other.
			/// </summary>
			public const string Visible                                                     = "Visible";
			public const string Enabled                                                     = "Enabled";
			public const string Mandatory                                                   = "Mandatory";
			public const string CellHeight                                                  = "CellHeight";
			public const string CellSpacing                                                 = "CellSpacing";
			public const string DisplayColumns                                              = "DisplayColumns";
			public const string CaptionWidth                                                = "CaptionWidth";
			public const string EffectiveCaptionWidth                                       = "EffectiveCaptionWidth";
			public const string ValueWidth                                                  = "ValueWidth";
			public const string EffectiveValueWidth                                         = "EffectiveValueWidth";
			public const string VerticalAlignment                                           = "VerticalAlignment";
			public const string ColumnSpan                                                  = "ColumnSpan";
			public const string RowSpan                                                     = "RowSpan";
			public const string DesignMode													= "DesignMode";
			public const string Align                                                       = "Align";
			public const string Display                                                     = "Display";
			public const string Example                                                     = "Example";
			public const string EscapeContent                                               = "EscapeContent";
			/// <summary>
			/// SourceRecord and SourceRecordList share the prefix SourceRecord, so
			/// StartsWith("SourceRecord") matches both. RecordList, declared with the message keys,
			/// is the plain form of the second.
			/// </summary>
			public const string SourceRecord                                                = "SourceRecord";
			/// <summary>
			/// MasterEntity has the triplet shape but no Previous key. MasterSource, declared with
			/// the query keys, does have one (PreviousMasterSourceValue), though the two names
			/// share the Master prefix.
			/// </summary>
			public const string MasterEntity                                                = "MasterEntity";
			public const string MasterEntityDataType                                        = "MasterEntityDataType";
			public const string MasterEntityRecordDefinition                                = "MasterEntityRecordDefinition";
			public const string DefaultCaptionStyle                                         = "DefaultCaptionStyle";
			public const string DefaultValueStyle                                           = "DefaultValueStyle";
			public const string SourceRecordList                                			= "SourceRecordList";
			public const string EmptyMessage                                                = "EmptyMessage";
			public const string LineCount                                                   = "LineCount";
			public const string ShowHeader                                                  = "ShowHeader";
			public const string HeaderStyle                                                 = "HeaderStyle";
			public const string OddLineStyle                                                = "OddLineStyle";
			public const string EvenLineStyle                                               = "EvenLineStyle";
			public const string LineSeparator                                               = "LineSeparator";
			public const string EmptyMessageStyle                                           = "EmptyMessageStyle";
			public const string NullValue                                                   = "NullValue";
			public const string Prompt                                                      = "Prompt";
			public const string PasswordType                                                = "PasswordType";
			public const string SelectedValue                                               = "SelectedValue";
			public const string SourceAttributeParent										= "SourceAttributeParent";
			public const string SourceAttribute												= "SourceAttribute";
			public const string SourceAttributeRecord										= "SourceAttributeRecord";
			/// <summary>
			/// SourceAttributeRecordDataType and SourceAttributeRecordRecordDefinition complete the
			/// triplet begun by SourceAttributeRecord. The Previous key for the family is built on
			/// the base alone, as PreviousSourceAttributeRecordValue at the top of the class.
			/// </summary>
			public const string SourceAttributeRecordDataType                               = "SourceAttributeRecordDataType";
			public const string SourceAttributeRecordRecordDefinition                       = "SourceAttributeRecordRecordDefinition";
			public const string SourceIdentifierAttributeRecord								= "SourceIdentifierAttributeRecord";
			public const string SourceIdentifierAttributeRecordDataType                     = "SourceIdentifierAttributeRecordDataType";
			public const string SourceIdentifierAttributeRecordRecordDefinition             = "SourceIdentifierAttributeRecordRecordDefinition";
			public const string SourceIdentifierAttributeParent								= "SourceIdentifierAttributeParent";
			public const string SourceIdentifierAttribute									= "SourceIdentifierAttribute";
			public const string SpecialVariable												= "SpecialVariable";
			public const string SelectionMode												= "SelectionMode";
			public const string SelectionAttributeParent									= "SelectionAttributeParent";
			public const string SelectionAttribute											= "SelectionAttribute";
			public const string ActualImage													= "ActualImage";
			/// <summary>
			/// EntityIdentifier is distinct from Identifier and from the Entity triplet below, and
			/// it has no Previous key.
			/// </summary>
			public const string EntityIdentifier											= "EntityIdentifier";
			public const string ThisOrAncestorIsAjaxRefreshed								= "ThisOrAncestorIsAjaxRefreshed";
			public const string Placeholder													= "Placeholder";
			public const string SourceWebBlock												= "SourceWebBlock";
			public const string Animate														= "Animate";
			/// <summary>
			/// UniqueId and Unique are different keys. UniqueId begins with the full text of
			/// Unique, so only an exact comparison separates them.
			/// </summary>
			public const string UniqueId                                                    = "UniqueId";
			public const string ElementType                                                 = "ElementType";
			public const string ElementTypeDataType                                         = "ElementTypeDataType";
			public const string ElementTypeRecordDefinition                                 = "ElementTypeRecordDefinition";
			public const string PreviousElementTypeValue                                    = "PreviousElementTypeValue";
			public const string GenericIndex                                                = "GenericIndex";
			/// <summary>
			/// Entity, EntityDataType and EntityRecordDefinition form a triplet with no Previous
			/// key. IsClientEntity, IsStaticEntity and ExposeEntity only contain the word and are
			/// not part of this family.
			/// </summary>
			public const string Entity                                                      = "Entity";
			public const string EntityDataType                                              = "EntityDataType";
			public const string EntityRecordDefinition                                      = "EntityRecordDefinition";
			public const string HasValidations                                              = "HasValidations";
			public const string TutorialWindowPosition                                      = "TutorialWindowPosition";
			public const string UsesMultipleESpaces                                         = "UsesMultipleESpaces";
			public const string WindowTitle                                                 = "WindowTitle";
			public const string TutorialType                                                = "TutorialType";
			public const string OpenInBrowser                                               = "OpenInBrowser";
			public const string TutorialColumn                                              = "TutorialColumn";
			public const string Category                                                    = "Category";
			public const string Keywords                                                    = "Keywords";
			public const string IsReadOnlyTutorial                                          = "IsReadOnlyTutorial";
			public const string PDFResourceName                                             = "PDFResourceName";
			public const string ForumTopic                                                  = "ForumTopic";
			public const string ComponentId                                                 = "ComponentId";
			public const string HelpTopicId                                                 = "HelpTopicId";
			/// <summary>
			/// Six keys share the Baseline prefix. BaselineResourceName and
			/// BaselineSolutionResourceName both end in ResourceName, but neither is a prefix of
			/// the other.
			/// </summary>
			public const string BaselineType                                                = "BaselineType";
			public const string BaselineResourceName                                        = "BaselineResourceName";
			public const string BaselineESpaceName                                          = "BaselineESpaceName";
			public const string BaselineESpaceInitialObject                                 = "BaselineESpaceInitialObject";
			public const string BaselineSolutionName                                        = "BaselineSolutionName";
			public const string BaselineSolutionResourceName                                = "BaselineSolutionResourceName";
			public const string ScriptAction                                                = "ScriptAction";
			public const string PreviousScriptActionValue                                   = "PreviousScriptActionValue";
			public const string Location                                                    = "Location";
			public const string TextPosition                                                = "TextPosition";
			public const string FolderName                                                  = "FolderName";
			/// <summary>
			/// TargetX and TargetY are suffixes of DropTargetX and DropTargetY. EndsWith("TargetX")
			/// therefore matches both keys of that pair, and only equality separates them.
			/// </summary>
			public const string TargetX                                                     = "TargetX";
			public const string TargetY                                                     = "TargetY";
			public const string CustomObjectKindName                                        = "CustomObjectKindName";
			public const string PropertyValue                                               = "PropertyValue";
			public const string ShowAt                                                      = "ShowAt";
			public const string HideAt                                                      = "HideAt";
			/// <summary>
			/// DragSource and DropTarget are prefixed onto base keys declared in this class.
			/// Location, TextPosition and FolderName appear under both prefixes as well as bare;
			/// CustomObjectKindName appears only under DragSource, and X and Y only under
			/// DropTarget. The base Target yields "DragSource" + "Target" = "DragSourceTarget" and
			/// "DropTarget" + "Target" = "DropTargetTarget", which is why that word repeats.
			/// </summary>
			public const string DragSourceTarget                                            = "DragSourceTarget";
			public const string DragSourceLocation                                          = "DragSourceLocation";
			public const string DragSourceTextPosition                                      = "DragSourceTextPosition";
			public const string DragSourceCustomObjectKindName                              = "DragSourceCustomObjectKindName";
			public const string DragSourceFolderName                                        = "DragSourceFolderName";
			public const string DropTargetTarget                                            = "DropTargetTarget";
			public const string DropTargetLocation                                          = "DropTargetLocation";
			public const string DropTargetTextPosition                                      = "DropTargetTextPosition";
			public const string DropTargetFolderName                                        = "DropTargetFolderName";
			public const string DropTargetX                                                 = "DropTargetX";
			public const string DropTargetY                                                 = "DropTargetY";
			public const string AutoAdvance                                                 = "AutoAdvance";
			public const string ShowInTaskList                                              = "ShowInTaskList";
			public const string ShowAsInfoTask                                              = "ShowAsInfoTask";
			public const string TutorialBlock                                               = "TutorialBlock";
			public const string PreviousTutorialBlockValue                                  = "PreviousTutorialBlockValue";
			public const string IsPointer                                                   = "IsPointer";
			public const string CallbackPredicateName                                       = "CallbackPredicateName";
			public const string CallbackPredicateInputName                                  = "CallbackPredicateInputName";
			public const string CallbackPredicateOutputName                                 = "CallbackPredicateOutputName";
			public const string ToolTip                                                     = "ToolTip";
			public const string CustomLabel													= "CustomLabel";
            /// <summary>
            /// ResourceName ends the text of PDFResourceName, BaselineResourceName and
            /// BaselineSolutionResourceName, so EndsWith("ResourceName") matches four keys.
            /// Resource itself and ResourceSize, whose value is "Resource_Size", are separate keys
            /// again.
            /// </summary>
            public const string ResourceName                                                = "ResourceName";
            public const string Tutorial                                                    = "Tutorial";
            public const string PropertyDisplayName                                         = "PropertyDisplayName";
			public const string Mobile                                                      = "Mobile";
			/// <summary>
			/// Each of the eleven keys BaseTheme, NormalPageLayout, InfoBalloonPageLayout,
			/// PopupEditorPageLayout, EmailLayout, HeaderWebBlock, MenuWebBlock, FooterWebBlock,
			/// TrueImage, FalseImage and InfoBalloonImage has a Previous key in the block that
			/// follows them. The grid sizing keys from UseGrid through MaxWidth have none.
			/// </summary>
			public const string BaseTheme                                                   = "BaseTheme";
			public const string UseGrid														= "UseGrid";
			public const string GridColumns                                                 = "GridColumns";
			public const string ColumnWidth                                                 = "ColumnWidth";
			public const string GutterWidth                                                 = "GutterWidth";
			public const string GridWidth                                                   = "GridWidth";
			public const string GutterPercentage                                            = "GutterPercentage";
			public const string MinWidth                                                    = "MinWidth";
			public const string MaxWidth                                                    = "MaxWidth";
            public const string NormalPageLayout                                            = "NormalPageLayout";
            public const string InfoBalloonPageLayout                                       = "InfoBalloonPageLayout";
			public const string PopupEditorPageLayout										= "PopupEditorPageLayout";
			public const string EmailLayout													= "EmailLayout";
			public const string HeaderWebBlock												= "HeaderWebBlock";
			public const string MenuWebBlock												= "MenuWebBlock";
			public const string FooterWebBlock												= "FooterWebBlock";
			public const string TrueImage													= "TrueImage";
			public const string FalseImage													= "FalseImage";
			public const string InfoBalloonImage											= "InfoBalloonImage";
			/// <summary>
			/// These eleven Previous keys list their bases in the same order as the theme keys
			/// above. When a theme key is added or removed, keeping the two lists in step keeps
			/// each pair easy to check side by side.
			/// </summary>
			public const string PreviousBaseThemeValue										= "PreviousBaseThemeValue";
			public const string PreviousNormalPageLayoutValue								= "PreviousNormalPageLayoutValue";
			public const string PreviousInfoBalloonPageLayoutValue							= "PreviousInfoBalloonPageLayoutValue";
			public const string PreviousPopupEditorPageLayoutValue							= "PreviousPopupEditorPageLayoutValue";
			public const string PreviousEmailLayoutValue									= "PreviousEmailLayoutValue";
			public const string PreviousHeaderWebBlockValue									= "PreviousHeaderWebBlockValue";
			public const string PreviousMenuWebBlockValue									= "PreviousMenuWebBlockValue";
			public const string PreviousFooterWebBlockValue									= "PreviousFooterWebBlockValue";
			public const string PreviousTrueImageValue										= "PreviousTrueImageValue";
			public const string PreviousFalseImageValue										= "PreviousFalseImageValue";
			public const string PreviousInfoBalloonImageValue								= "PreviousInfoBalloonImageValue";
            /// <summary>
            /// ErrorHandlingFlow and OnExceptionHandler each have a Previous key, declared straight
            /// after them. HasErrorHandling has none.
            /// </summary>
            public const string ErrorHandlingFlow                                           = "ErrorHandlingFlow";
            public const string OnExceptionHandler                                          = "OnExceptionHandler";
            public const string PreviousErrorHandlingFlowValue                              = "PreviousErrorHandlingFlowValue";
            public const string PreviousOnExceptionHandlerValue                             = "PreviousOnExceptionHandlerValue";
            public const string HasErrorHandling                                            = "HasErrorHandling";
            public const string TransitiveClosureCompilationHash                            = "TransitiveClosureCompilationHash";			
			public const string Obtained													= "Obtained";
			/// <summary>
			/// RecordDefinition is the base of a triplet whose last member repeats the whole word:
			/// "RecordDefinition" + "RecordDefinition" gives "RecordDefinitionRecordDefinition".
			/// The same doubling happens for Record and RecordRecordDefinition earlier.
			/// </summary>
			public const string RecordDefinition											= "RecordDefinition";
			public const string RecordDefinitionDataType									= "RecordDefinitionDataType";
			public const string RecordDefinitionRecordDefinition							= "RecordDefinitionRecordDefinition";
			public const string IgnoreExtraRecords											= "IgnoreExtraRecords";
			public const string Query														= "Query";
			/// <summary>
			/// ReadOnly is matched whole. IsReadOnlySiteProperty, IsReadOnlySessionVariable,
			/// IsReadOnlyTutorial, ExposeReadOnly and UserReadOnlySessionsInScreens all contain it
			/// as a substring, so Contains("ReadOnly") finds six keys.
			/// </summary>
			public const string MetadataName                                                = "MetadataName";
			public const string ManagedBy                                                   = "ManagedBy";
			public const string ReadOnly                                                    = "ReadOnly";
			public const string MetadataValue                                               = "MetadataValue";
            /// <summary>
            /// Folder is distinct from FolderName and from ESpaceTreeFolder. Each of the three is
            /// matched only by its full text.
            /// </summary>
            public const string Folder                                                      = "Folder";
            /// <summary>
            /// LastRun is a prefix of LastRunDuration, so StartsWith("LastRun") matches both.
            /// Equality matches only the one asked for.
            /// </summary>
            public const string LastRun                                                     = "LastRun";
            public const string LastRunDuration                                             = "LastRunDuration";
            /// <summary>
            /// LastModified and LastMerged are the shorter forms beside LastModifiedBy,
            /// LastModifiedDate, LastMergedBy and LastMergedDate near the top of the class. Each of
            /// these keys is a separate string.
            /// </summary>
            public const string LastModified                                                = "LastModified";
            public const string LastMerged                                                  = "LastMerged";
            public const string ActivationCode                                              = "ActivationCode";
            public const string Product                                                     = "Product";
            /// <summary>
            /// Here the identifier and the value differ: code writes IsOpenSource, but the string
            /// compared is "OpenSource". Searching for the literal "IsOpenSource" finds no key
            /// text, and renaming the field leaves the string itself unchanged.
            /// </summary>
            public const string IsOpenSource                                                = "OpenSource";
            public const string IconPicker                                                  = "IconPicker";
            public const string ExecutedSQL                                                 = "ExecutedSQL";
            /// <summary>
            /// AbstractEntityAction_IsFunction keeps the underscore in both identifier and value,
            /// so the two match. Its text ends in "_IsFunction" and is a separate key from
            /// IsFunction; an equality test never confuses the two.
            /// </summary>
            public const string AbstractEntityAction_IsFunction                             = "AbstractEntityAction_IsFunction";
            /// <summary>
            /// ImageSize, ResourceSize, TemplatesBundleESpace and URLPattern hold values with an
            /// underscore that their identifiers lack, and for TemplatesBundleESpace the word order
            /// also differs: the value is "ESpace_IsTemplatesBundle". Looking up "Image_Size" works
            /// only through this constant's text, while the string "ImageSize" matches nothing
            /// declared here. The underscore also keeps these values apart from Image, Resource and
            /// URL.
            /// </summary>
            public const string ImageSize                                                   = "Image_Size";
            public const string ResourceSize                                                = "Resource_Size";
            public const string TemplatesBundleESpace                                       = "ESpace_IsTemplatesBundle";
            public const string URLPattern                                                  = "URL_Pattern";
            /// <summary>
            /// RunsOn follows the usual rule: its value spells its identifier, with no prefix,
            /// suffix or underscore.
            /// </summary>
            public const string RunsOn                                                      = "RunsOn";
        }
    }
}

/*
 * Defines attribute names as public string constants on a static class, which cannot be
 * instantiated and holds no state, so code can refer to an attribute through a member here instead
 * of repeating a literal. Each value spells its own identifier, except TranslationValue, whose
 * value "Value" is the same as Value's. Because they are const, the compiler copies each value
 * into every assembly that uses it, so a changed value reaches a dependent assembly only when that
 * assembly is rebuilt. Const strings can also be switch case labels and attribute arguments, which
 * static readonly fields cannot.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BridaNia.Model.Implementation
{
    /// <summary>
    /// List of attribute names
    /// </summary>
    public static class ModelAttributeNames
    {
        /// <summary>
        /// The text "CompoundKey" also ends DefaultEntryPointCompoundKey,
        /// PreviousDefaultThemeCompoundKey, PreviousDefaultThemeNewRuntimeCompoundKey,
        /// PreviousThemeCompoundKey and PreviousBaseThemeCompoundKey. A suffix test such as
        /// EndsWith(CompoundKey) accepts all six values, while an equality test accepts only this
        /// one.
        /// </summary>
        public const string CompoundKey = "CompoundKey";
        public const string TranslationKey = "TranslationKey";
        public const string TranslationBehavior = "TranslationBehavior";
        /// <summary>
        /// The value is "Value", not "TranslationValue", so TranslationValue and Value are equal
        /// strings. An equality test cannot tell which of the two constants produced a string, and
        /// using both as case labels in one switch fails to compile as a duplicate label. Changing
        /// this value leaves Value untouched, because the two are separate constants.
        /// </summary>
        public const string TranslationValue = "Value";
        public const string ElementsOrderVersion = "ElementsOrderVersion";
        public const string HashAlgorithmVersion = "HashAlgorithmVersion";
        public const string SoftwareUnitName = "SoftwareUnitName";
        public const string SoftwareUnitCount = "SoftwareUnitCount";
        public const string LicensedFeatureName = "LicensedFeatureName";
        public const string LicensedFeatureUsageCount = "LicensedFeatureUsageCount";
        public const string Placeholders = "Placeholders";
        /// <summary>
        /// Many values end in "Key", such as ReferenceKey, OriginalKey, UserProviderESpaceKey,
        /// CustomObjectImplKey and MergeId's neighbours with Key in them. A suffix or substring
        /// test against this short value therefore matches far more than Key itself; only an
        /// equality test singles it out.
        /// </summary>
        public const string Key = "Key";
        public const string HasChildren = "HasChildren";
        public const string Count = "Count";
        public const string GeneralHash = "GeneralHash";
        public const string CompilationHash = "CompilationHash";
        public const string CompilationInterfaceHash = "CompilationInterfaceHash";
        public const string DebuggerHash = "DebuggerHash";
        public const string IsUnused = "IsUnused";
        public const string Name = "Name";
        public const string Requires1CP = "Requires1CP";
        public const string MergeId = "MergeId";
        public const string DefaultEntryPointCompoundKey = "DefaultEntryPointCompoundKey";
        /// <summary>
        /// From here, many values begin with "Previous". For some of them, such as this one, the
        /// text after the prefix is itself a constant in this class (UseCookies,
        /// WebServicesNamespace, UseThemeErrorHandler). For others, such as
        /// PreviousDefaultThemeCompoundKey, no constant holds the rest of the text, so a prefixed
        /// name cannot always be traced back to an unprefixed one.
        /// </summary>
        public const string PreviousUseCookies = "PreviousUseCookies";
        public const string PreviousAbortDeployOnBrokenReferencesSetting = "PreviousAbortDeployOnBrokenReferencesSetting";
        public const string PreviousUserProviderEspaceKey = "PreviousUserProviderEspaceKey";
        public const string PreviousCacheInvalidationSuffixSetting = "PreviousCacheInvalidationSuffixSetting";
        /// <summary>
        /// Six values start with "PreviousDefaultTheme": the four in this run plus
        /// PreviousDefaultThemeValue and PreviousDefaultThemeNewRuntimeValue further down.
        /// StartsWith("PreviousDefaultTheme") matches all six. Narrowing the prefix to
        /// "PreviousDefaultThemeNewRuntime" still matches three of them, which are the CompoundKey,
        /// Name and Value forms.
        /// </summary>
        public const string PreviousDefaultThemeCompoundKey = "PreviousDefaultThemeCompoundKey";
        public const string PreviousDefaultThemeName = "PreviousDefaultThemeName";
        public const string PreviousDefaultThemeNewRuntimeCompoundKey = "PreviousDefaultThemeNewRuntimeCompoundKey";
        public const string PreviousDefaultThemeNewRuntimeName = "PreviousDefaultThemeNewRuntimeName";
        public const string HadLicenseForCache = "HadLicenseForCache";
        public const string PreviousCompilingSolution = "PreviousCompilingSolution";
        public const string PreviousTranslationsOverrideTranslateAllResourcesSetting = "PreviousTranslationsOverrideTranslateAllResourcesSetting";
        public const string PreviousXUACompatibleSetting = "PreviousXUACompatibleSetting";
        public const string PreviousWebServicesNamespace = "PreviousWebServicesNamespace";
        public const string PreviousLocales = "PreviousLocales";
        public const string PreviousCssCompilationStrategy = "PreviousCssCompilationStrategy";
        public const string PreviousEnablePrecaching = "PreviousEnablePrecaching";
        public const string PreviousEnablePreloader = "PreviousEnablePreloader";
        public const string PreviousEnableNotifyServerSide = "PreviousEnableNotifyServerSide";
        public const string PreviousEnableLightProcessExecution = "PreviousEnableLightProcessExecution";
        public const string ViewRendererSharedDependencies = "ViewRendererSharedDependencies";
        public const string PreviousHasClientEntities = "PreviousHasClientEntities";
        public const string PreviousGlobalErrorHandlerKey = "PreviousGlobalErrorHandlerKey";
        public const string PreviousGlobalErrorHandlerName = "PreviousGlobalErrorHandlerName";
        public const string PreviousUseThemeErrorHandler = "PreviousUseThemeErrorHandler";
        public const string PreviousEnableAuditTrail = "PreviousEnableAuditTrail";
        public const string PreviousHasClientVariables = "PreviousHasClientVariables";
        public const string PreviousClientRuntimeVersion = "PreviousClientRuntimeVersion";
        public const string PreviousRuntimeTarget = "PreviousRuntimeTarget";
        public const string PreviousClientSideOptimizerDisabled = "PreviousClientSideOptimizerDisabled";
        /// <summary>
        /// PreviousTableName differs from TableName only by the "Previous" prefix and has no
        /// "Value" ending. TableNameOverride begins with the text of TableName, so
        /// StartsWith(TableName) matches both TableName and TableNameOverride.
        /// </summary>
        public const string PreviousTableName = "PreviousTableName";
        public const string TableName = "TableName";
        public const string SourceCodeExcluded = "SourceCodeExcluded";
        public const string BaseViewName = "BaseViewName";
        public const string Missing = "Missing";
        public const string PreviousDBCatalogName = "PreviousDBCatalogName";
        public const string IsComplete = "IsComplete";
        public const string PreviousDBConnectionName = "PreviousDBConnectionName";
        public const string PreviousDBConnectionProviderKey = "PreviousDBConnectionProviderKey";
        /// <summary>
        /// "Previous" followed by OriginalName gives this value. PreviousOriginalSignatureHash,
        /// next, has no unprefixed OriginalSignatureHash counterpart in this class.
        /// </summary>
        public const string PreviousOriginalName = "PreviousOriginalName";
        public const string PreviousOriginalSignatureHash = "PreviousOriginalSignatureHash";
        public const string ProducerMissing = "ProducerMissing";
        public const string ProducerIncompatible = "ProducerIncompatible";
        public const string PublishedReferenceHash = "PublishedReferenceHash";
        public const string PreviousName = "PreviousName";
        public const string ServiceName = "ServiceName";
        public const string TypeName = "TypeName";
        public const string DefaultUrl = "DefaultUrl";
        public const string PreviousDependencies = "PreviousDependencies";
        public const string PreviousIntegratedAuthentication = "PreviousIntegratedAuthentication";
        public const string PreviousInternalAccess = "PreviousInternalAccess";
        public const string PreviousHTTPSecurity = "PreviousHTTPSecurity";
        public const string PreviousThemeCompoundKey = "PreviousThemeCompoundKey";
        public const string PreviousThemeName = "PreviousThemeName";
        public const string PreviousOnExceptionKey = "PreviousOnExceptionKey";
        public const string Dummy = "Dummy";
        public const string PreviousIsNotAjaxSelfRefreshable = "PreviousIsNotAjaxSelfRefreshable";
        public const string PreviousFlowOriginalName = "PreviousFlowOriginalName";
        public const string PreviousBlockOriginalName = "PreviousBlockOriginalName";
        /// <summary>
        /// PreviousBaseThemeCompoundKey and PreviousBaseThemeValue further down are different
        /// strings, even though both carry the "PreviousBaseTheme" prefix.
        /// </summary>
        public const string PreviousBaseThemeCompoundKey = "PreviousBaseThemeCompoundKey";
        public const string PreviousMobile = "PreviousMobile";
        public const string PreviousUseGrid = "PreviousUseGrid";
        /// <summary>
        /// Every value in this run is built as "Previous" + name + "Value", and every middle part
        /// is itself a constant in this class. For example, "Previous" + Type + "Value" gives
        /// "PreviousTypeValue", "Previous" + Attribute + "Value" gives "PreviousAttributeValue",
        /// and "Previous" + SourceWebBlock + "Value" gives the last entry of the run.
        /// </summary>
        public const string PreviousParentEditRecordValue = "PreviousParentEditRecordValue";
        public const string PreviousTypeValue = "PreviousTypeValue";
        public const string PreviousSourceAttributeParentValue = "PreviousSourceAttributeParentValue";
        public const string PreviousSourceAttributeValue = "PreviousSourceAttributeValue";
        public const string PreviousSourceAttributeRecordValue = "PreviousSourceAttributeRecordValue";
        public const string PreviousSourceIdentifierAttributeRecordValue = "PreviousSourceIdentifierAttributeRecordValue";
        public const string PreviousSourceIdentifierAttributeValue = "PreviousSourceIdentifierAttributeValue";
        public const string PreviousSelectionAttributeValue = "PreviousSelectionAttributeValue";
        public const string PreviousActualImageValue = "PreviousActualImageValue";
        public const string PreviousAttributeValue = "PreviousAttributeValue";
        public const string PreviousPlaceholderValue = "PreviousPlaceholderValue";
        public const string PreviousSourceWebBlockValue = "PreviousSourceWebBlockValue";
        /// <summary>
        /// This is the same string as TranslationValue. String literals are interned by the
        /// runtime, so the two constants also share one string instance, and even a reference
        /// comparison finds them equal. PreviousValueValue further down is "Previous" + Value +
        /// "Value".
        /// </summary>
        public const string Value = "Value";
        public const string CreatedBy = "CreatedBy";
        public const string LastModifiedBy = "LastModifiedBy";
        public const string LastModifiedDate = "LastModifiedDate";
        public const string LastMergedBy = "LastMergedBy";
        public const string LastMergedDate = "LastMergedDate";
        public const string HasSyntaxErrors = "HasSyntaxErrors";
        public const string ComesFromElsewhere = "ComesFromElsewhere";
        public const string CssSource = "CssSource";
        public const string FinalCssSource = "FinalCssSource";
        public const string UserCssSource = "UserCssSource";
        public const string GeneratedCssSource = "GeneratedCssSource";
        public const string UserValue = "UserValue";
        public const string GeneratedValue = "GeneratedValue";
        public const string Image = "Image";
        public const string Resource = "Resource";
        public const string DBMS = "DBMS";
        public const string IsUserProvider = "IsUserProvider";
        public const string UserProviderESpaceName = "UserProviderESpaceName";
        public const string UserProviderESpaceKey = "UserProviderESpaceKey";
        public const string UsesLicensedCache = "UsesLicensedCache";
        /// <summary>
        /// DefaultTheme is the opening text of DefaultThemeNewRuntime, so a
        /// StartsWith(DefaultTheme) test accepts both values.
        /// </summary>
        public const string DefaultTheme = "DefaultTheme";
        public const string DefaultThemeNewRuntime = "DefaultThemeNewRuntime";
        public const string JQueryVersion = "JQueryVersion";
        public const string DefaultScreen = "DefaultScreen";
        public const string SplashScreen = "SplashScreen";
        public const string GlobalErrorHandler = "GlobalErrorHandler";
        public const string UseThemeErrorHandler = "UseThemeErrorHandler";        
        public const string DefaultTransition = "DefaultTransition";
        public const string Timeout = "Timeout";
        /// <summary>
        /// All eleven values from MandatoryValidatorMsg to EmailValidatorMsg end in "ValidatorMsg".
        /// </summary>
        public const string MandatoryValidatorMsg = "MandatoryValidatorMsg";
        public const string IntegerValidatorMsg = "IntegerValidatorMsg";
        public const string DecimalValidatorMsg = "DecimalValidatorMsg";
        public const string CurrencyValidatorMsg = "CurrencyValidatorMsg";
        public const string DateValidatorMsg = "DateValidatorMsg";
        /// <summary>
        /// DateTimeValidatorMsg ends with this text. EndsWith(TimeValidatorMsg) therefore matches
        /// both TimeValidatorMsg and DateTimeValidatorMsg, while EndsWith(DateValidatorMsg) matches
        /// only DateValidatorMsg.
        /// </summary>
        public const string TimeValidatorMsg = "TimeValidatorMsg";
        public const string DateTimeValidatorMsg = "DateTimeValidatorMsg";
        public const string TextValidatorMsg = "TextValidatorMsg";
        public const string PhoneNumberValidatorMsg = "PhoneNumberValidatorMsg";
        public const string NumericPasswordValidatorMsg = "NumericPasswordValidatorMsg";
        public const string EmailValidatorMsg = "EmailValidatorMsg";
        public const string UpgradeCompleteMsg = "UpgradeCompleteMsg";
        /// <summary>
        /// Three values begin with "UpgradeFailed": this one, UpgradeFailedOnResourcesMsg and
        /// UpgradeFailedOnDataModelMsg. UpgradeRequiredMsg and UpgradeRequiredDataLossMsg likewise
        /// share "UpgradeRequired".
        /// </summary>
        public const string UpgradeFailedMsg = "UpgradeFailedMsg";
        public const string UpgradeFailedOnResourcesMsg = "UpgradeFailedOnResourcesMsg";
        public const string UpgradeFailedOnDataModelMsg = "UpgradeFailedOnDataModelMsg";
        public const string UpgradeRequiredMsg = "UpgradeRequiredMsg";
        public const string UpgradeRequiredDataLossMsg = "UpgradeRequiredDataLossMsg";
        public const string DefaultSMSEncoding = "DefaultSMSEncoding";
        public const string DefaultSMSSlot = "DefaultSMSSlot";
        public const string DefaultDeliveryReport = "DefaultDeliveryReport";
        public const string UseCookies = "UseCookies";
        public const string IsMultitenant = "IsMultitenant";
        public const string WebScreenRenderingMode = "WebScreenRenderingMode";
        public const string WebServicesNamespace = "WebServicesNamespace";
        public const string IsInIsolated = "IsInIsolated";
        public const string IsSUFree = "IsSUFree";
        public const string CreatedByTool = "CreatedByTool";
        public const string Description = "Description";
        /// <summary>
        /// "Previous" + DefaultTheme + "Value" gives this value. The next four values follow the
        /// same rule with DefaultThemeNewRuntime, DefaultScreen, SplashScreen and
        /// GlobalErrorHandler, all of which are constants here. PreviousGlobalErrorHandlerKey and
        /// PreviousGlobalErrorHandlerName above are separate strings from
        /// PreviousGlobalErrorHandlerValue.
        /// </summary>
        public const string PreviousDefaultThemeValue = "PreviousDefaultThemeValue";
        public const string PreviousDefaultThemeNewRuntimeValue = "PreviousDefaultThemeNewRuntimeValue";
        public const string PreviousDefaultScreenValue = "PreviousDefaultScreenValue";
        public const string PreviousSplashScreenValue = "PreviousSplashScreenValue";
        public const string PreviousGlobalErrorHandlerValue = "PreviousGlobalErrorHandlerValue";
        public const string ESpaceTreeFolder = "ESpaceTreeFolder";
        public const string OriginalKey = "OriginalKey";
        /// <summary>
        /// Both OriginalNameSpace and OriginalNamespace begin with this text, so
        /// StartsWith(OriginalName) accepts all three values.
        /// </summary>
        public const string OriginalName = "OriginalName";
        public const string FullSignatureHash = "FullSignatureHash";
        public const string CompatibilitySignatureHash = "CompatibilitySignatureHash";
        public const string IsMandatory = "IsMandatory";
        /// <summary>
        /// DefaultValue ends OriginalDefaultValue and SendDefaultValue, and it begins
        /// DefaultValueBehavior. Only an equality test picks out this value alone.
        /// </summary>
        public const string DefaultValue = "DefaultValue";
        /// <summary>
        /// In expressions inside this class, the simple name Type binds to this string constant
        /// before System.Type, because class members are searched before using directives. A call
        /// such as Type.GetType(...) written here would therefore target the string. Where a type
        /// is expected, as in typeof(Type) or a declaration, the name still means System.Type.
        /// Attribute, Action and Exception behave the same way.
        /// </summary>
        public const string Type = "Type";
        public const string Variable = "Variable";
        /// <summary>
        /// "Previous" + LambdaParameterType + "Value" gives the next value.
        /// </summary>
        public const string LambdaParameterType = "LambdaParameterType";
        public const string PreviousLambdaParameterTypeValue = "PreviousLambdaParameterTypeValue";
        public const string ConcreteInputParameter = "ConcreteInputParameter";
        public const string TestValue = "TestValue";
        public const string IsReadOnlySiteProperty = "IsReadOnlySiteProperty";
        public const string IsSecret = "IsSecret";
        public const string IsReadOnlySessionVariable = "IsReadOnlySessionVariable";
        public const string Index = "Index";
        public const string DefaultValueBehavior = "DefaultValueBehavior";
        public const string OriginalDefaultValue = "OriginalDefaultValue";
        public const string MinOccurs = "MinOccurs";
        public const string MaxOccurs = "MaxOccurs";
        public const string Nillable = "Nillable";
        /// <summary>
        /// OriginalNameSpace and OriginalNamespace further down differ only in the case of the S.
        /// Ordinal, case-sensitive comparison keeps them distinct. A case-insensitive comparer such
        /// as StringComparer.OrdinalIgnoreCase sees them as one key, so a Dictionary built with it
        /// would throw when both are added.
        /// </summary>
        public const string OriginalNameSpace = "OriginalNameSpace";
        public const string OriginalDescription = "OriginalDescription";
        public const string CustomObjectImplKey = "CustomObjectImplKey";
        public const string Hidden = "Hidden";
        public const string ActivityInput = "ActivityInput";
        public const string IsSearchParam = "IsSearchParam";
        public const string ExpandInline = "ExpandInline";
        public const string InferredName = "InferredName";
        public const string Length = "Length";
        public const string Decimals = "Decimals";
        public const string Label = "Label";
        public const string IsAutoNumber = "IsAutoNumber";
        public const string DeleteRule = "DeleteRule";
        public const string DatabaseName = "DatabaseName";
        public const string OriginalType = "OriginalType";
        public const string NameInJSON = "NameInJSON";
        public const string CustomName = "CustomName";
        public const string CustomNameIsSuffix = "CustomNameIsSuffix";
        public const string IsStaticEntity = "IsStaticEntity";
        public const string UpdateBehavior = "UpdateBehavior";
        public const string ExposeProcessEvents = "ExposeProcessEvents";        
        public const string ShowTenantIdentifier = "ShowTenantIdentifier";
        public const string UseTranslations = "UseTranslations";
        public const string ExposeReadOnly = "ExposeReadOnly";
        public const string PrettyName = "PrettyName";
        public const string PrettyNamePlural = "PrettyNamePlural";
        public const string IsClientEntity = "IsClientEntity";
        public const string IsRestrictedInQueries = "IsRestrictedInQueries";
        public const string Identifier = "Identifier";
        public const string OrderBy = "OrderBy";
        public const string IsActive = "IsActive";
        public const string Public = "Public";
        public const string TableNameOverride = "TableNameOverride";
        public const string ViewNameOverride = "ViewNameOverride";
        public const string HighestIdEverUsed = "HighestIdEverUsed";
        public const string SkipCompoundTypes = "SkipCompoundTypes";
        public const string SkipEntityActions = "SkipEntityActions";
        public const string OriginalShowTenantIdentifier = "OriginalShowTenantIdentifier";
        public const string LogicalDatabase = "LogicalDatabase";
        public const string SupportsNulls = "SupportsNulls";
        public const string Attribute = "Attribute";
        public const string OriginalWSDLName = "OriginalWSDLName";
        /// <summary>
        /// This value differs from OriginalNameSpace only in letter case.
        /// </summary>
        public const string OriginalNamespace = "OriginalNamespace";
        public const string ChoiceIdentifierName = "ChoiceIdentifierName";
        public const string Unique = "Unique";
        public const string AutoGenerated = "AutoGenerated";
        public const string ReferenceKey = "ReferenceKey";
        public const string ReferenceKind = "ReferenceKind";
        public const string ReferenceHash = "ReferenceHash";
        public const string EspaceType = "EspaceType";
        public const string ReferenceType = "ReferenceType";
        public const string IsMobilePlugin = "IsMobilePlugin";
        public const string URL = "URL";
        public const string UsesOldStyleEnums = "UsesOldStyleEnums";
        public const string UsesOldStyleChoice = "UsesOldStyleChoice";
        public const string Prefix = "Prefix";
        public const string IntegratedAuthentication = "IntegratedAuthentication";
        public const string WSDL = "WSDL";
        public const string Endpoint = "Endpoint";
        public const string Data = "Data";
        public const string HTTPSecurity = "HTTPSecurity";
        public const string InternalAccess = "InternalAccess";
        public const string PropertyName = "PropertyName";
        public const string ValueExpression = "ValueExpression";
        /// <summary>
        /// This value is "Previous" + Value + "Value". Since TranslationValue holds the same text
        /// as Value, it is also "Previous" + TranslationValue + "Value".
        /// </summary>
        public const string PreviousValueValue = "PreviousValueValue";
        public const string Cache = "Cache"; 
        public const string Action = "Action";
        public const string Schedule = "Schedule";
        public const string Priority = "Priority";
        /// <summary>
        /// "Previous" + Action + "Value" gives this value, and the same rule with Record gives
        /// PreviousRecordValue.
        /// </summary>
        public const string PreviousActionValue = "PreviousActionValue";
        public const string IsPersistent = "IsPersistent";
        public const string Role = "Role";
        public const string Record = "Record";
        public const string PreviousRecordValue = "PreviousRecordValue";
        public const string Condition = "Condition";
        public const string JoinType = "JoinType";
        /// <summary>
        /// PreviousJoinType, PreviousLeftTable and PreviousRightTable carry the prefix without the
        /// "Value" ending used by PreviousRecordValue. They come from "Previous" + JoinType,
        /// LeftTable or RightTable, not from "Previous" + name + "Value".
        /// </summary>
        public const string PreviousJoinType = "PreviousJoinType";
        public const string LeftTable = "LeftTable";
        public const string PreviousLeftTable = "PreviousLeftTable";
        public const string RightTable = "RightTable";
        public const string PreviousRightTable = "PreviousRightTable";
        public const string Sort = "Sort";
        public const string QueryRecord = "QueryRecord";
        public const string Parameter = "Parameter";
        public const string RootOperation = "RootOperation";
        public const string MasterSource = "MasterSource";
        /// <summary>
        /// "Previous" + MasterSource + "Value" gives this value.
        /// </summary>
        public const string PreviousMasterSourceValue = "PreviousMasterSourceValue"; 
        public const string DisplayOrder = "DisplayOrder";
        public const string IsVisible = "IsVisible";
        public const string ResultingType = "ResultingType";
        public const string PreviousResultingTypeValue= "PreviousResultingTypeValue";
        public const string Source = "Source";
        /// <summary>
        /// "Previous" + Source + "Value" gives this value. LeftSource and RightSource follow the
        /// same rule for the two values after them.
        /// </summary>
        public const string PreviousSourceValue = "PreviousSourceValue";
        public const string SourceOperation = "SourceOperation";
        public const string LeftSource = "LeftSource";
        public const string RightSource = "RightSource";
        public const string PreviousLeftSourceValue = "PreviousLeftSourceValue";
        public const string PreviousRightSourceValue = "PreviousRightSourceValue";
        public const string OriginalAttribute = "OriginalAttribute";
        public const string IsDynamic = "IsDynamic";
        public const string AggregationType = "AggregationType";
        /// <summary>
        /// Width ends many values, such as EffectiveWidth, CaptionWidth, ValueWidth, ColumnWidth,
        /// GutterWidth, GridWidth, MinWidth and MaxWidth. EndsWith(Width) accepts all of them.
        /// </summary>
        public const string Width = "Width";
        public const string Height = "Height";
        public const string RuntimePath = "RuntimePath";
        public const string OriginalFilename = "OriginalFilename";
        public const string OriginalFormat = "OriginalFormat";
        public const string Binary = "Binary";
        public const string Culture = "Culture";
        public const string Locale = "Locale";
        public const string DeployAction = "DeployAction";
        public const string Path = "Path";
        public const string Dependency = "Dependency";
        /// <summary>
        /// "Previous" + Dependency + "Value" gives this value. PreviousDependencies, above, is a
        /// different string and does not begin with "PreviousDependency".
        /// </summary>
        public const string PreviousDependencyValue = "PreviousDependencyValue";
        public const string Pattern = "Pattern";
        public const string Destination = "Destination";
        /// <summary>
        /// "Previous" + Destination + "Value" gives this value, and the same rule with Theme gives
        /// PreviousThemeValue.
        /// </summary>
        public const string PreviousDestinationValue = "PreviousDestinationValue";
        public const string PatternType = "PatternType";
        public const string HasSpaceBefore = "HasSpaceBefore";
        public const string UserReadOnlySessionsInScreens = "UserReadOnlySessionsInScreens";
        public const string IsCalledByAjax = "IsCalledByAjax";
        public const string IsFunction = "IsFunction";
        public const string Theme = "Theme";
        public const string PreviousThemeValue = "PreviousThemeValue";
        public const string InboxDetail = "InboxDetail";
        public const string EventTrigger = "EventTrigger";
        public const string EventProvider = "EventProvider";
        public const string ExposeEntity = "ExposeEntity";
        public const string PreviousEventProviderValue = "PreviousEventProviderValue";
        /// <summary>
        /// IsAsync is the opening text of IsAsyncOverride and IsAsyncJS, so StartsWith(IsAsync)
        /// accepts all three values.
        /// </summary>
        public const string IsAsync = "IsAsync";
        public const string IsAsyncOverride = "IsAsyncOverride";
        public const string Fetch = "Fetch";
        public const string ExpressionType = "ExpressionType";
        public const string PreviousExpressionTypeValue = "PreviousExpressionTypeValue";
        /// <summary>
        /// In expressions inside this class, the simple name Text binds to this constant rather
        /// than to the System.Text namespace. An expression starting with Text. here therefore
        /// resolves against the string.
        /// </summary>
        public const string Text = "Text";
        public const string ConcreteParameterType = "ConcreteParameterType";
        public const string ConcreteLambdaParameterType = "ConcreteLambdaParameterType";
        /// <summary>
        /// The three values from here are "Previous" + name + "Value" for Parameter,
        /// ConcreteParameterType and ConcreteLambdaParameterType. Each of these names is also a
        /// constant here.
        /// </summary>
        public const string PreviousParameterValue = "PreviousParameterValue";
        public const string PreviousConcreteParameterTypeValue = "PreviousConcreteParameterTypeValue";
        public const string PreviousConcreteLambdaParameterTypeValue = "PreviousConcreteLambdaParameterTypeValue";
        public const string IsListConversion = "IsListConversion";
        public const string UseImplicitConversion = "UseImplicitConversion";
        public const string SourceElementType = "SourceElementType";
        public const string TargetElementType = "TargetElementType";
        /// <summary>
        /// "Previous" + SourceElementType + "Value" and "Previous" + TargetElementType + "Value"
        /// give these two values.
        /// </summary>
        public const string PreviousSourceElementTypeValue = "PreviousSourceElementTypeValue";
        public const string PreviousTargetElementTypeValue = "PreviousTargetElementTypeValue";
        /// <summary>
        /// This value ends with the text of MergeId. EndsWith(MergeId) accepts both values, while
        /// equality separates them.
        /// </summary>
        public const string SerializedMergeId = "SerializedMergeId";
        public const string ParameterName = "ParameterName";
        public const string ReferenceParameter = "ReferenceParameter";
        /// <summary>
        /// "Previous" + ReferenceParameter + "Value" gives this value. Event and Handler follow the
        /// same rule for the two values after it.
        /// </summary>
        public const string PreviousReferenceParameterValue = "PreviousReferenceParameterValue";
        public const string Event = "Event";
        public const string Handler = "Handler";
        public const string PreviousEventValue = "PreviousEventValue";
        public const string PreviousHandlerValue = "PreviousHandlerValue";
        public const string Link = "Link";
        public const string AttributeName = "AttributeName";
        public const string EventName = "EventName";
        public const string TargetNode = "TargetNode";
        public const string Status = "Status";
        public const string X = "X";
        public const string Y = "Y";
        public const string IsDisabled = "IsDisabled";
        /// <summary>
        /// Inside this class, an expression such as Encoding.UTF8 binds Encoding to this string
        /// constant rather than to System.Text.Encoding, which the file imports. Such code needs
        /// the qualified System.Text.Encoding. DefaultSMSEncoding also ends with this text.
        /// </summary>
        public const string Encoding = "Encoding";
        public const string PhoneSlot = "PhoneSlot";
        public const string BillingDescription = "BillingDescription";
        public const string BillingCode = "BillingCode";
        public const string MaxLength = "MaxLength";
        public const string LargeAccount = "LargeAccount";
        /// <summary>
        /// "Previous" + LargeAccount + "Value" gives this value.
        /// </summary>
        public const string PreviousLargeAccountValue = "PreviousLargeAccountValue";
        public const string MaxRecords = "MaxRecords";
        public const string TestMaxRecords = "TestMaxRecords";
        public const string SQL = "SQL";
        public const string IsClientSide = "IsClientSide";
        public const string StartIndex = "StartIndex";
        public const string IsDefault = "IsDefault";
        public const string Transition = "Transition";
        public const string Content = "Content";
        public const string Filename = "Filename";
        public const string MimeType = "MimeType";
        public const string SaveToDisk = "SaveToDisk";
        public const string FixedURL = "FixedURL";
        public const string IsFrequentDestination = "IsFrequentDestination";
        public const string LinkOutcome = "LinkOutcome";
        /// <summary>
        /// "Previous" + LinkOutcome + "Value" gives this value. EmailScreen and InteractiveSMS
        /// follow the same rule further down.
        /// </summary>
        public const string PreviousLinkOutcomeValue = "PreviousLinkOutcomeValue";
        public const string AnimationEffect = "AnimationEffect";
        public const string From = "From";
        public const string To = "To";
        public const string CC = "CC";
        public const string BCC = "BCC";
        public const string StoreContent = "StoreContent";
        public const string EmailScreen = "EmailScreen";
        public const string PreviousEmailScreenValue = "PreviousEmailScreenValue";
        public const string RecordList = "RecordList";
        public const string Maximum = "Maximum";
        public const string MSISDN = "MSISDN";
        public const string InteractiveSMS = "InteractiveSMS";
        public const string PreviousInteractiveSMSValue = "PreviousInteractiveSMSValue";
        public const string Message = "Message";
        public const string Exception = "Exception";
        public const string AbortTransaction = "AbortTransaction";
        public const string LogError = "LogError";
        public const string WidgetOrWebBlock = "WidgetOrWebBlock";
        public const string RowNumber = "RowNumber";
        /// <summary>
        /// "Previous" + WidgetOrWebBlock + "Value" gives this value.
        /// </summary>
        public const string PreviousWidgetOrWebBlockValue = "PreviousWidgetOrWebBlockValue";
        public const string Target = "Target";
        /// <summary>
        /// "Previous" + Target + "Value" gives this value. Target also begins TargetNode,
        /// TargetElementType, TargetX and TargetY, so StartsWith(Target) accepts those as well.
        /// </summary>
        public const string PreviousTargetValue = "PreviousTargetValue";
        public const string File = "File";
        public const string SheetName = "SheetName";
        public const string SendDefaultValue = "SendDefaultValue";
        public const string DateFormat = "DateFormat";
        public const string JSON = "JSON";
        public const string IsReminder = "IsReminder";
        public const string Title = "Title";
        public const string Subject = "Subject";
        public const string IsNotAjaxSelfRefreshable = "IsNotAjaxSelfRefreshable";
        public const string IncludeRuntimeJavascript = "IncludeRuntimeJavascript";
        public const string HasValidationBehavior = "HasValidationBehavior";
        public const string CallsNotifyWidget = "CallsNotifyWidget";
        public const string ContainsInvalidEmailWidgets = "ContainsInvalidEmailWidgets";
        public const string DeliveryReport = "DeliveryReport";
        public const string MSISDNList = "MSISDNList";
        public const string MSISDNAttributeParent = "MSISDNAttributeParent";
        public const string MSISDNAttribute = "MSISDNAttribute";
        /// <summary>
        /// "Previous" + MSISDNAttribute + "Value" gives this value. MSISDNAttribute is also the
        /// opening text of MSISDNAttributeParent.
        /// </summary>
        public const string PreviousMSISDNAttributeValue = "PreviousMSISDNAttributeValue";
        /// <summary>
        /// JavascriptSource and JsSource are distinct strings, and neither begins with the other.
        /// </summary>
        public const string JavascriptSource = "JavascriptSource";
        public const string JsSource = "JsSource";
        public const string IsAsyncJS = "IsAsyncJS";
        public const string TitleExpression = "TitleExpression";
        public const string CustomURL = "CustomURL";
        public const string PageName = "PageName";
        public const string URLStructure = "URLStructure";
        public const string HasScreenDestination = "HasScreenDestination";
        public const string Attachments = "Attachments";
        public const string AttributeParent = "AttributeParent";
        public const string TerminateProcess = "TerminateProcess";
        public const string ActivationInstant = "ActivationInstant";
        public const string User = "User";
        public const string ActivityScreen = "ActivityScreen";
        public const string InboxLabel = "InboxLabel";
        public const string InboxInstructions = "InboxInstructions";
        public const string DueDate = "DueDate"; 
        public const string Skippable = "Skippable";
        /// <summary>
        /// "Previous" + ActivityScreen + "Value" and "Previous" + Process + "Value" give this value
        /// and PreviousProcessValue.
        /// </summary>
        public const string PreviousActivityScreenValue = "PreviousActivityScreenValue";
        public const string Process = "Process";
        public const string PreviousProcessValue = "PreviousProcessValue";
        public const string HandlesAllErrors = "HandlesAllErrors";
        public const string Method = "Method";
        public const string Validation = "Validation";
        public const string ConfirmationMessage = "ConfirmationMessage";
        public const string ScalabilityWarning = "ScalabilityWarning";
        public const string CustomStyle = "CustomStyle";
        public const string TemplateName = "TemplateName";
        public const string MarginLeft = "MarginLeft"; 
        public const string MarginTop = "MarginTop"; 
        public const string EffectiveWidth = "EffectiveWidth"; 
        public const string EffectiveMarginLeft = "EffectiveMarginLeft";
        public const string ParentEditRecord = "ParentEditRecord";
        public const string Style = "Style";
        public const string Visible = "Visible";
        public const string Enabled = "Enabled";
        public const string Mandatory = "Mandatory";
        public const string CellHeight = "CellHeight";
        public const string CellSpacing = "CellSpacing";
        public const string DisplayColumns = "DisplayColumns";
        public const string CaptionWidth = "CaptionWidth";
        public const string EffectiveCaptionWidth = "EffectiveCaptionWidth";
        public const string ValueWidth = "ValueWidth";
        public const string EffectiveValueWidth = "EffectiveValueWidth";
        public const string VerticalAlignment = "VerticalAlignment";
        public const string ColumnSpan = "ColumnSpan";
        public const string RowSpan = "RowSpan";
        public const string DesignMode = "DesignMode";
        public const string Align = "Align";
        public const string Display = "Display";
        public const string Example = "Example";
        public const string EscapeContent = "EscapeContent";
        public const string SourceRecord = "SourceRecord";
        public const string MasterEntity = "MasterEntity";
        public const string DefaultCaptionStyle = "DefaultCaptionStyle"; 
        public const string DefaultValueStyle = "DefaultValueStyle"; 
        public const string SourceRecordList = "SourceRecordList";
        public const string EmptyMessage = "EmptyMessage";
        public const string LineCount = "LineCount";
        public const string ShowHeader = "ShowHeader";
        public const string HeaderStyle = "HeaderStyle";
        public const string OddLineStyle = "OddLineStyle"; 
        public const string EvenLineStyle = "EvenLineStyle"; 
        public const string LineSeparator = "LineSeparator";
        public const string EmptyMessageStyle = "EmptyMessageStyle";
        public const string NullValue = "NullValue";
        public const string Prompt = "Prompt";
        public const string PasswordType = "PasswordType";
        public const string SelectedValue = "SelectedValue";
        public const string SourceAttributeParent = "SourceAttributeParent";
        public const string SourceAttribute = "SourceAttribute";
        public const string SourceAttributeRecord = "SourceAttributeRecord";
        public const string SourceIdentifierAttributeRecord = "SourceIdentifierAttributeRecord";
        public const string SourceIdentifierAttributeParent = "SourceIdentifierAttributeParent";
        public const string SourceIdentifierAttribute = "SourceIdentifierAttribute";
        public const string SpecialVariable = "SpecialVariable";
        public const string SelectionMode = "SelectionMode";
        public const string SelectionAttributeParent = "SelectionAttributeParent";
        public const string SelectionAttribute = "SelectionAttribute";
        public const string ActualImage = "ActualImage";
        public const string EntityIdentifier = "EntityIdentifier";
        public const string ThisOrAncestorIsAjaxRefreshed = "ThisOrAncestorIsAjaxRefreshed";
        public const string Placeholder = "Placeholder";
        public const string SourceWebBlock = "SourceWebBlock";
        public const string Animate = "Animate";
        public const string UniqueId = "UniqueId";
        public const string ElementType = "ElementType";
        /// <summary>
        /// "Previous" + ElementType + "Value" gives this value. ElementType also ends
        /// SourceElementType and TargetElementType.
        /// </summary>
        public const string PreviousElementTypeValue = "PreviousElementTypeValue";
        /// <summary>
        /// GenericIndex and StartIndex both end with the text of Index, so EndsWith(Index) accepts
        /// all three values.
        /// </summary>
        public const string GenericIndex = "GenericIndex";
        public const string Entity = "Entity";   
        public const string HasValidations = "HasValidations";     
        public const string TutorialWindowPosition = "TutorialWindowPosition";
        public const string UsesMultipleESpaces = "UsesMultipleESpaces";
        public const string WindowTitle = "WindowTitle";
        public const string TutorialType = "TutorialType";
        public const string OpenInBrowser = "OpenInBrowser";        
        public const string TutorialColumn = "TutorialColumn";        
        public const string Category = "Category";        
        public const string Keywords = "Keywords";        
        public const string IsReadOnlyTutorial = "IsReadOnlyTutorial";        
        public const string PDFResourceName = "PDFResourceName";
        public const string ForumTopic = "ForumTopic";
        public const string ComponentId = "ComponentId";
        public const string HelpTopicId = "HelpTopicId";
        public const string BaselineType = "BaselineType";
        public const string BaselineResourceName = "BaselineResourceName";
        public const string BaselineESpaceName = "BaselineESpaceName";
        public const string BaselineESpaceInitialObject = "BaselineESpaceInitialObject";
        public const string BaselineSolutionName = "BaselineSolutionName";
        public const string BaselineSolutionResourceName = "BaselineSolutionResourceName";
        public const string ScriptAction = "ScriptAction";
        /// <summary>
        /// "Previous" + ScriptAction + "Value" gives this value.
        /// </summary>
        public const string PreviousScriptActionValue = "PreviousScriptActionValue";
        public const string Location = "Location";
        public const string TextPosition = "TextPosition";
        public const string FolderName = "FolderName";
        public const string TargetX = "TargetX";
        public const string TargetY = "TargetY";
        public const string CustomObjectKindName = "CustomObjectKindName";
        public const string PropertyValue = "PropertyValue";
        public const string ShowAt = "ShowAt";
        public const string HideAt = "HideAt";
        /// <summary>
        /// Each DragSource value is "DragSource" followed by an existing constant: Target,
        /// Location, TextPosition, CustomObjectKindName or FolderName. StartsWith("DragSource")
        /// matches these five values.
        /// </summary>
        public const string DragSourceTarget = "DragSourceTarget";
        public const string DragSourceLocation = "DragSourceLocation";
        public const string DragSourceTextPosition = "DragSourceTextPosition";
        public const string DragSourceCustomObjectKindName = "DragSourceCustomObjectKindName";
        public const string DragSourceFolderName = "DragSourceFolderName";
        /// <summary>
        /// Each DropTarget value is "DropTarget" followed by an existing constant: Target,
        /// Location, TextPosition or FolderName, and the last two use the remaining one-letter
        /// constants. StartsWith("DropTarget") matches these six values.
        /// </summary>
        public const string DropTargetTarget = "DropTargetTarget";
        public const string DropTargetLocation = "DropTargetLocation";
        public const string DropTargetTextPosition = "DropTargetTextPosition";
        public const string DropTargetFolderName = "DropTargetFolderName";
        public const string DropTargetX = "DropTargetX";
        public const string DropTargetY = "DropTargetY";
        public const string AutoAdvance = "AutoAdvance";
        public const string ShowInTaskList = "ShowInTaskList";
        public const string ShowAsInfoTask = "ShowAsInfoTask";        
        public const string TutorialBlock = "TutorialBlock";   
        /// <summary>
        /// "Previous" + TutorialBlock + "Value" gives this value.
        /// </summary>
        public const string PreviousTutorialBlockValue = "PreviousTutorialBlockValue";
        public const string IsPointer = "IsPointer";
        public const string CallbackPredicateName = "CallbackPredicateName";
        public const string CallbackPredicateInputName = "CallbackPredicateInputName";
        public const string CallbackPredicateOutputName = "CallbackPredicateOutputName";
        public const string ToolTip = "ToolTip";
        public const string CustomLabel = "CustomLabel";
        public const string ResourceName = "ResourceName";
        public const string Tutorial = "Tutorial";        
        public const string PropertyDisplayName = "PropertyDisplayName";
        public const string Mobile = "Mobile";        
        public const string BaseTheme = "BaseTheme";
        public const string UseGrid = "UseGrid";
        public const string GridColumns = "GridColumns";
        public const string ColumnWidth = "ColumnWidth";
        public const string GutterWidth = "GutterWidth";
        public const string GridWidth = "GridWidth";
        public const string GutterPercentage = "GutterPercentage";
        public const string MinWidth = "MinWidth";
        public const string MaxWidth = "MaxWidth";
        public const string NormalPageLayout = "NormalPageLayout";
        public const string InfoBalloonPageLayout = "InfoBalloonPageLayout";
        public const string PopupEditorPageLayout = "PopupEditorPageLayout";
        public const string EmailLayout = "EmailLayout";
        public const string HeaderWebBlock = "HeaderWebBlock";
        public const string MenuWebBlock = "MenuWebBlock";
        public const string FooterWebBlock = "FooterWebBlock";
        public const string TrueImage = "TrueImage";
        public const string FalseImage = "FalseImage";
        public const string InfoBalloonImage = "InfoBalloonImage";
        /// <summary>
        /// Every value from here through PreviousInfoBalloonImageValue is "Previous" + name +
        /// "Value", and each name is a constant above. The names are BaseTheme, NormalPageLayout,
        /// InfoBalloonPageLayout, PopupEditorPageLayout, EmailLayout, HeaderWebBlock, MenuWebBlock,
        /// FooterWebBlock, TrueImage, FalseImage and InfoBalloonImage.
        /// </summary>
        public const string PreviousBaseThemeValue = "PreviousBaseThemeValue";
        public const string PreviousNormalPageLayoutValue = "PreviousNormalPageLayoutValue";
        public const string PreviousInfoBalloonPageLayoutValue = "PreviousInfoBalloonPageLayoutValue";
        public const string PreviousPopupEditorPageLayoutValue = "PreviousPopupEditorPageLayoutValue";
        public const string PreviousEmailLayoutValue = "PreviousEmailLayoutValue";
        public const string PreviousHeaderWebBlockValue = "PreviousHeaderWebBlockValue";
        public const string PreviousMenuWebBlockValue = "PreviousMenuWebBlockValue";
        public const string PreviousFooterWebBlockValue = "PreviousFooterWebBlockValue";
        public const string PreviousTrueImageValue = "PreviousTrueImageValue";
        public const string PreviousFalseImageValue = "PreviousFalseImageValue";
        public const string PreviousInfoBalloonImageValue = "PreviousInfoBalloonImageValue";
        public const string ErrorHandlingFlow = "ErrorHandlingFlow";
        public const string OnExceptionHandler = "OnExceptionHandler";                     
        /// <summary>
        /// "Previous" + ErrorHandlingFlow + "Value" and "Previous" + OnExceptionHandler + "Value"
        /// give these two values. PreviousOnExceptionKey, far above, is a separate string.
        /// </summary>
        public const string PreviousErrorHandlingFlowValue = "PreviousErrorHandlingFlowValue";
        public const string PreviousOnExceptionHandlerValue = "PreviousOnExceptionHandlerValue";
        public const string HasErrorHandling = "HasErrorHandling";     
        /// <summary>
        /// This value contains CompilationHash, so Contains(CompilationHash) accepts both that
        /// value and this one. CompilationInterfaceHash does not contain that text, so the same
        /// test rejects it.
        /// </summary>
        public const string TransitiveClosureCompilationHash = "TransitiveClosureCompilationHash";     
        public const string Obtained = "Obtained";    
        public const string RecordDefinition = "RecordDefinition";
        public const string IgnoreExtraRecords = "IgnoreExtraRecords";
        public const string Query = "Query";     
        public const string MetadataName = "MetadataName";
        public const string ManagedBy = "ManagedBy";
        public const string ReadOnly = "ReadOnly";
        public const string MetadataValue = "MetadataValue";
        /// <summary>
        /// Folder appears inside ESpaceTreeFolder, FolderName, DragSourceFolderName and
        /// DropTargetFolderName, so Contains(Folder) accepts all five values. EndsWith(Folder)
        /// accepts only this one and ESpaceTreeFolder.
        /// </summary>
        public const string Folder = "Folder";
    }
}

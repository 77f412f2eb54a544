/*
 * Defines a fixed set of verification message identifiers as shared static instances, each
 * wrapping one id string that also serves as its resource key. Identity rests entirely on that
 * string: Equals, GetHashCode, Id, ToString and the MessageId interface all read it, so an
 * instance returned by Parse matches the static field it names. Parse turns a stored id string
 * back into the shared instance and returns null for any string it has no case for. RequiresLUV
 * reports whether an instance belongs to a fixed subset kept in LuvlyMessages. That subset is
 * built from the fields above it, so the declaration order matters.
 */
using BridaNia.RuntimeCommon;
using System.Collections.Generic;

namespace ServiceStudio.Verify {

/// <summary>
/// The class is sealed and its constructor is private, so the instances declared below are the only
/// ones that can exist. Code elsewhere cannot build an instance for an arbitrary string. It has to
/// go through Parse, which yields null for ids that have no case.
/// </summary>
public sealed class VerifyMessageId :
    MessageId
{
  /// <summary>
  /// Holds the id fixed at construction, and every identity operation reads it. Every constructor
  /// call below passes a string literal, so it is never null, which GetHashCode depends on.
  /// </summary>
  private readonly string messageId;

  /// <summary>
  /// Each field passes a literal spelled like the field's own name, and Parse has a case with that
  /// same literal. Renaming the field alone changes nothing at run time. Editing the literal
  /// changes Id, ToString, hashing, equality, the resource key and the string Parse accepts, so the
  /// field and its Parse case must change together.
  /// </summary>
  public static readonly VerifyMessageId Verify_OK = new VerifyMessageId("Verify_OK");
    public static readonly VerifyMessageId Verify_Warnings = new VerifyMessageId("Verify_Warnings");
    public static readonly VerifyMessageId Verify_Errors = new VerifyMessageId("Verify_Errors");
    public static readonly VerifyMessageId Verify_ErrorsAndWarnings = new VerifyMessageId("Verify_ErrorsAndWarnings");
    /// <summary>
    /// An ordinary instance like the others. Parse returns null, not this instance, for a string it
    /// does not recognise.
    /// </summary>
    public static readonly VerifyMessageId UnknownMessage = new VerifyMessageId("UnknownMessage");
    public static readonly VerifyMessageId HiddenWarnings = new VerifyMessageId("HiddenWarnings");
    public static readonly VerifyMessageId Reminder = new VerifyMessageId("Reminder");
    /// <summary>
    /// The double underscore is part of the id, so Parse accepts the literal only with both
    /// underscores.
    /// </summary>
    public static readonly VerifyMessageId notImplementedInAS__property = new VerifyMessageId("notImplementedInAS__property");
    public static readonly VerifyMessageId UnusedCustomStructure = new VerifyMessageId("UnusedCustomStructure");
    public static readonly VerifyMessageId UnusedElement = new VerifyMessageId("UnusedElement");
    public static readonly VerifyMessageId UnusedArgument = new VerifyMessageId("UnusedArgument");
    public static readonly VerifyMessageId UnusedReferenceParameterArgument = new VerifyMessageId("UnusedReferenceParameterArgument");
    public static readonly VerifyMessageId UnusedEventHandler = new VerifyMessageId("UnusedEventHandler");
    public static readonly VerifyMessageId UnusedPlaceholderArgument = new VerifyMessageId("UnusedPlaceholderArgument");
    public static readonly VerifyMessageId UnusedOnNotify = new VerifyMessageId("UnusedOnNotify");
    public static readonly VerifyMessageId UnusedLink = new VerifyMessageId("UnusedLink");
    public static readonly VerifyMessageId UnusedOutcomeLink = new VerifyMessageId("UnusedOutcomeLink");
    public static readonly VerifyMessageId UnusedOnSkip = new VerifyMessageId("UnusedOnSkip");
    public static readonly VerifyMessageId UnusedScreenData = new VerifyMessageId("UnusedScreenData");
    public static readonly VerifyMessageId UnusedAction = new VerifyMessageId("UnusedAction");
    public static readonly VerifyMessageId UnusedRecordLiteralField = new VerifyMessageId("UnusedRecordLiteralField");
    public static readonly VerifyMessageId UnusedUserAction = new VerifyMessageId("UnusedUserAction");
    public static readonly VerifyMessageId UnusedResource = new VerifyMessageId("UnusedResource");
    public static readonly VerifyMessageId InvalidErrorHandler_AbortTrans = new VerifyMessageId("InvalidErrorHandler_AbortTrans");
    public static readonly VerifyMessageId InvalidErrorHandler_Log = new VerifyMessageId("InvalidErrorHandler_Log");
    public static readonly VerifyMessageId InvalidFlow_BadErrHandlerPermission = new VerifyMessageId("InvalidFlow_BadErrHandlerPermission");
    public static readonly VerifyMessageId InvalidFlow_BadErrHandlerScreen = new VerifyMessageId("InvalidFlow_BadErrHandlerScreen");
    public static readonly VerifyMessageId InvalidFlow_BadErrHandlerPath = new VerifyMessageId("InvalidFlow_BadErrHandlerPath");
    public static readonly VerifyMessageId InvalidProperty_URLQuotes = new VerifyMessageId("InvalidProperty_URLQuotes");
    public static readonly VerifyMessageId WebBlock_CustomEventNotTriggered = new VerifyMessageId("WebBlock_CustomEventNotTriggered");
    public static readonly VerifyMessageId InvalidFlow_MalformedAction = new VerifyMessageId("InvalidFlow_MalformedAction");
    public static readonly VerifyMessageId InvalidFlow_NoStart = new VerifyMessageId("InvalidFlow_NoStart");
    public static readonly VerifyMessageId InvalidFlow_UnreachableNode = new VerifyMessageId("InvalidFlow_UnreachableNode");
    public static readonly VerifyMessageId InvalidFlow_TooManyNodes = new VerifyMessageId("InvalidFlow_TooManyNodes");
    public static readonly VerifyMessageId RequiredConnector_In = new VerifyMessageId("RequiredConnector_In");
    public static readonly VerifyMessageId RequiredConnector_Out = new VerifyMessageId("RequiredConnector_Out");
    public static readonly VerifyMessageId InvalidFlow_BadForEach = new VerifyMessageId("InvalidFlow_BadForEach");
    public static readonly VerifyMessageId InvalidFlow_NoOtherwise = new VerifyMessageId("InvalidFlow_NoOtherwise");
    public static readonly VerifyMessageId InvalidErrorHandler_MultiHandler = new VerifyMessageId("InvalidErrorHandler_MultiHandler");
    public static readonly VerifyMessageId InvalidFlow_BadLinkCondition = new VerifyMessageId("InvalidFlow_BadLinkCondition");
    public static readonly VerifyMessageId Entity_SuggestPartialUpdateBehavior = new VerifyMessageId("Entity_SuggestPartialUpdateBehavior");
    public static readonly VerifyMessageId Entity_SuggestPartialUpdateBehavior_Many = new VerifyMessageId("Entity_SuggestPartialUpdateBehavior_Many");
    public static readonly VerifyMessageId Entity_SuggestPartialUpdateBehavior_Text = new VerifyMessageId("Entity_SuggestPartialUpdateBehavior_Text");
    public static readonly VerifyMessageId RecordListParameter = new VerifyMessageId("RecordListParameter");
    public static readonly VerifyMessageId BinaryDataParameter = new VerifyMessageId("BinaryDataParameter");
    public static readonly VerifyMessageId NonBasicRecordParameter = new VerifyMessageId("NonBasicRecordParameter");
    public static readonly VerifyMessageId RecordListSessionVariable = new VerifyMessageId("RecordListSessionVariable");
    public static readonly VerifyMessageId BinaryDataSessionVariable = new VerifyMessageId("BinaryDataSessionVariable");
    public static readonly VerifyMessageId NonBasicRecordSessionVariable = new VerifyMessageId("NonBasicRecordSessionVariable");
    public static readonly VerifyMessageId UnallowedTypeForClientVariable = new VerifyMessageId("UnallowedTypeForClientVariable");
    public static readonly VerifyMessageId ClientSystemAction_NotExecutable = new VerifyMessageId("ClientSystemAction_NotExecutable");
    public static readonly VerifyMessageId SplashScreen_ServerInteraction = new VerifyMessageId("SplashScreen_ServerInteraction");
    public static readonly VerifyMessageId ConsecutiveServerInteractions = new VerifyMessageId("ConsecutiveServerInteractions");
    public static readonly VerifyMessageId IteratedServerInteraction = new VerifyMessageId("IteratedServerInteraction");
    public static readonly VerifyMessageId ClientActionWithServerRequestsOnLifecycleEvent = new VerifyMessageId("ClientActionWithServerRequestsOnLifecycleEvent");
    public static readonly VerifyMessageId Block_ClientActionWithServerRequestsOnLifecycleEvent = new VerifyMessageId("Block_ClientActionWithServerRequestsOnLifecycleEvent");
    public static readonly VerifyMessageId JSNodeTooLarge = new VerifyMessageId("JSNodeTooLarge");
    public static readonly VerifyMessageId ImageTooBig = new VerifyMessageId("ImageTooBig");
    public static readonly VerifyMessageId ImplicitSelfUserProvider = new VerifyMessageId("ImplicitSelfUserProvider");
    public static readonly VerifyMessageId EntityActionInsideLoop = new VerifyMessageId("EntityActionInsideLoop");
    /// <summary>
    /// Listed in LuvlyMessages, so RequiresLUV returns true for this instance.
    /// </summary>
    public static readonly VerifyMessageId EntityActionClientSide = new VerifyMessageId("EntityActionClientSide");
    /// <summary>
    /// Also listed in LuvlyMessages; RequiresLUV is true for it.
    /// </summary>
    public static readonly VerifyMessageId ServerActionInAnonymousScreen = new VerifyMessageId("ServerActionInAnonymousScreen");
    public static readonly VerifyMessageId ClientActionWithVariablesUsedInScreenDataOnLifecycleEvent = new VerifyMessageId("ClientActionWithVariablesUsedInScreenDataOnLifecycleEvent");
    public static readonly VerifyMessageId ClientActionWithScreenDataAccessesOnLifecycleEvent = new VerifyMessageId("ClientActionWithScreenDataAccessesOnLifecycleEvent");
    public static readonly VerifyMessageId ClientActionWithModelAssignmentOnLifecycleEvent = new VerifyMessageId("ClientActionWithModelAssignmentOnLifecycleEvent");
    public static readonly VerifyMessageId SelfRefreshingAggregate = new VerifyMessageId("SelfRefreshingAggregate");
    public static readonly VerifyMessageId InvalidEntity_OneBin = new VerifyMessageId("InvalidEntity_OneBin");
    public static readonly VerifyMessageId InvalidEntity_OneAuto = new VerifyMessageId("InvalidEntity_OneAuto");
    public static readonly VerifyMessageId InvalidEntity_OnlyAuto = new VerifyMessageId("InvalidEntity_OnlyAuto");
    public static readonly VerifyMessageId InvalidEntity_MultiID = new VerifyMessageId("InvalidEntity_MultiID");
    public static readonly VerifyMessageId InvalidEntity_OneAttr = new VerifyMessageId("InvalidEntity_OneAttr");
    public static readonly VerifyMessageId InvalidEntity_DifferentTenantIds = new VerifyMessageId("InvalidEntity_DifferentTenantIds");
    public static readonly VerifyMessageId InvalidEntity_IdType = new VerifyMessageId("InvalidEntity_IdType");
    public static readonly VerifyMessageId ErrorExtensionActionParameterRecordType = new VerifyMessageId("ErrorExtensionActionParameterRecordType");
    public static readonly VerifyMessageId InvalidEntity_StaticId = new VerifyMessageId("InvalidEntity_StaticId");
    public static readonly VerifyMessageId InvalidEntity_ProcessEventsWithNoId = new VerifyMessageId("InvalidEntity_ProcessEventsWithNoId");
    public static readonly VerifyMessageId InvalidEntity_StaticAttrType = new VerifyMessageId("InvalidEntity_StaticAttrType");
    public static readonly VerifyMessageId InvalidEntity_IsActive = new VerifyMessageId("InvalidEntity_IsActive");
    public static readonly VerifyMessageId InvalidEntity_OrderBy = new VerifyMessageId("InvalidEntity_OrderBy");
    public static readonly VerifyMessageId InvalidEntity_Label = new VerifyMessageId("InvalidEntity_Label");
    public static readonly VerifyMessageId StaticEntityInWebReference = new VerifyMessageId("StaticEntityInWebReference");
    public static readonly VerifyMessageId InvalidEntityIdentifierInWebReference = new VerifyMessageId("InvalidEntityIdentifierInWebReference");
    public static readonly VerifyMessageId InvalidAttribute_BadDeleteRule = new VerifyMessageId("InvalidAttribute_BadDeleteRule");
    public static readonly VerifyMessageId InvalidAttribute_BadExternalRule = new VerifyMessageId("InvalidAttribute_BadExternalRule");
    public static readonly VerifyMessageId InvalidPrimaryKey_BadType = new VerifyMessageId("InvalidPrimaryKey_BadType");
    public static readonly VerifyMessageId InvalidRestrictedForeignKey = new VerifyMessageId("InvalidRestrictedForeignKey");
    public static readonly VerifyMessageId InvalidAttribute_EntRefWithoutIdx = new VerifyMessageId("InvalidAttribute_EntRefWithoutIdx");
    public static readonly VerifyMessageId InvalidAttribute_BadExternalEntIDRule = new VerifyMessageId("InvalidAttribute_BadExternalEntIDRule");
    public static readonly VerifyMessageId InvalidAttribute_DatabaseUsingLocalStorageIdentifier = new VerifyMessageId("InvalidAttribute_DatabaseUsingLocalStorageIdentifier");
    public static readonly VerifyMessageId InvalidAttribute_NameReservedInLocalStorage = new VerifyMessageId("InvalidAttribute_NameReservedInLocalStorage");
    public static readonly VerifyMessageId InvalidAttribute_BadAutoNumber = new VerifyMessageId("InvalidAttribute_BadAutoNumber");
    public static readonly VerifyMessageId InvalidAttribute_BadReferenceToSyntheticEntity = new VerifyMessageId("InvalidAttribute_BadReferenceToSyntheticEntity");
    public static readonly VerifyMessageId InvalidStructure_NoAttr = new VerifyMessageId("InvalidStructure_NoAttr");
    public static readonly VerifyMessageId InvalidAttribute_RefCycle = new VerifyMessageId("InvalidAttribute_RefCycle");
    public static readonly VerifyMessageId InvalidAttribute_ObjectRecord = new VerifyMessageId("InvalidAttribute_ObjectRecord");
    public static readonly VerifyMessageId InvalidAnonymousStructure_NoAttr = new VerifyMessageId("InvalidAnonymousStructure_NoAttr");
    public static readonly VerifyMessageId InvalidAttribute_SameNameInJSON = new VerifyMessageId("InvalidAttribute_SameNameInJSON");
    public static readonly VerifyMessageId notImplementedInAS__Type = new VerifyMessageId("notImplementedInAS__Type");
    public static readonly VerifyMessageId RequiredCookiesProperty = new VerifyMessageId("RequiredCookiesProperty");
    public static readonly VerifyMessageId InvalidPropertyValue_PropNoMore = new VerifyMessageId("InvalidPropertyValue_PropNoMore");
    public static readonly VerifyMessageId InvalidPropertyValue_PropAtLeast = new VerifyMessageId("InvalidPropertyValue_PropAtLeast");
    public static readonly VerifyMessageId InvalidPropertyValue_DefaultValue = new VerifyMessageId("InvalidPropertyValue_DefaultValue");
    public static readonly VerifyMessageId InvalidPropertyValue_Units = new VerifyMessageId("InvalidPropertyValue_Units");
    public static readonly VerifyMessageId InvalidGridUnitsOutsideGrid = new VerifyMessageId("InvalidGridUnitsOutsideGrid");
    public static readonly VerifyMessageId GridSingleDimensionOverflow = new VerifyMessageId("GridSingleDimensionOverflow");
    public static readonly VerifyMessageId GridDimensionsOverflow = new VerifyMessageId("GridDimensionsOverflow");
    public static readonly VerifyMessageId GridMismatch = new VerifyMessageId("GridMismatch");
    public static readonly VerifyMessageId ExpressionRequiredExpression = new VerifyMessageId("ExpressionRequiredExpression");
    public static readonly VerifyMessageId ArgumentRequiredExpression = new VerifyMessageId("ArgumentRequiredExpression");
    public static readonly VerifyMessageId AttributeMappingRequiredExpression = new VerifyMessageId("AttributeMappingRequiredExpression");
    public static readonly VerifyMessageId RecordLiteralFieldRequiredExpression = new VerifyMessageId("RecordLiteralFieldRequiredExpression");
    public static readonly VerifyMessageId ReferenceParameterArgumentRequiredExpression = new VerifyMessageId("ReferenceParameterArgumentRequiredExpression");
    public static readonly VerifyMessageId EventHandlerRequiredAction = new VerifyMessageId("EventHandlerRequiredAction");
    public static readonly VerifyMessageId EventHandlerMissingParam = new VerifyMessageId("EventHandlerMissingParam");
    public static readonly VerifyMessageId EventHandlerNotRequiredParam = new VerifyMessageId("EventHandlerNotRequiredParam");
    public static readonly VerifyMessageId RequiredPropertyValue_Property = new VerifyMessageId("RequiredPropertyValue_Property");
    public static readonly VerifyMessageId RequiredPropertyValue_PropertyIn = new VerifyMessageId("RequiredPropertyValue_PropertyIn");
    public static readonly VerifyMessageId RequiredPropertyValue_PropertyIn_WithPrevious = new VerifyMessageId("RequiredPropertyValue_PropertyIn_WithPrevious");
    public static readonly VerifyMessageId InvalidOptionalPropertyValue_PropertyIn_WithPrevious = new VerifyMessageId("InvalidOptionalPropertyValue_PropertyIn_WithPrevious");
    public static readonly VerifyMessageId InvalidPropertyValue_PropBigger = new VerifyMessageId("InvalidPropertyValue_PropBigger");
    public static readonly VerifyMessageId InvalidPropertyValue_PropBiggerThan = new VerifyMessageId("InvalidPropertyValue_PropBiggerThan");
    public static readonly VerifyMessageId InvalidPropertyValue_PropSmaller = new VerifyMessageId("InvalidPropertyValue_PropSmaller");
    public static readonly VerifyMessageId InvalidPropertyValue_PropRange = new VerifyMessageId("InvalidPropertyValue_PropRange");
    public static readonly VerifyMessageId InvalidPropertyValue_PropNumeric = new VerifyMessageId("InvalidPropertyValue_PropNumeric");
    public static readonly VerifyMessageId InvalidPropertyValue_PropNumericIn = new VerifyMessageId("InvalidPropertyValue_PropNumericIn");
    public static readonly VerifyMessageId InvalidVariable_UnknownVar = new VerifyMessageId("InvalidVariable_UnknownVar");
    public static readonly VerifyMessageId InvalidVariable_UnknownVarIn = new VerifyMessageId("InvalidVariable_UnknownVarIn");
    public static readonly VerifyMessageId InvalidVariable_UnknownObjInVar = new VerifyMessageId("InvalidVariable_UnknownObjInVar");
    /// <summary>
    /// One of the sixteen members of LuvlyMessages, so RequiresLUV returns true for it.
    /// </summary>
    public static readonly VerifyMessageId InvalidVariable_SitePropertyInLib = new VerifyMessageId("InvalidVariable_SitePropertyInLib");
    public static readonly VerifyMessageId InvalidTransition_Property = new VerifyMessageId("InvalidTransition_Property");
    public static readonly VerifyMessageId InvalidDefaultScreen_Property = new VerifyMessageId("InvalidDefaultScreen_Property");
    public static readonly VerifyMessageId ExpressionInvalidExpressionType = new VerifyMessageId("ExpressionInvalidExpressionType");
    public static readonly VerifyMessageId ExpressionInvalidExpressionTypeWithTypeConversion = new VerifyMessageId("ExpressionInvalidExpressionTypeWithTypeConversion");
    public static readonly VerifyMessageId ParserExpressionOverflow = new VerifyMessageId("ParserExpressionOverflow");
    public static readonly VerifyMessageId ParserOutputOverflow = new VerifyMessageId("ParserOutputOverflow");
    public static readonly VerifyMessageId ParserOverflow = new VerifyMessageId("ParserOverflow");
    public static readonly VerifyMessageId ParserUnexpectedElement = new VerifyMessageId("ParserUnexpectedElement");
    public static readonly VerifyMessageId ExpressionComparingDifferentIdentifiers = new VerifyMessageId("ExpressionComparingDifferentIdentifiers");
    public static readonly VerifyMessageId ExpressionDateOverflow = new VerifyMessageId("ExpressionDateOverflow");
    public static readonly VerifyMessageId ExpressionDecimalOverflow = new VerifyMessageId("ExpressionDecimalOverflow");
    public static readonly VerifyMessageId ExpressionDivisionByZero = new VerifyMessageId("ExpressionDivisionByZero");
    public static readonly VerifyMessageId OperatorIncompatibleTypes = new VerifyMessageId("OperatorIncompatibleTypes");
    public static readonly VerifyMessageId OperatorInvalidBinaryComparison = new VerifyMessageId("OperatorInvalidBinaryComparison");
    public static readonly VerifyMessageId ExpressionBinaryComparisonInDatabase = new VerifyMessageId("ExpressionBinaryComparisonInDatabase");
    public static readonly VerifyMessageId UnaryOperatorIncompatibleType = new VerifyMessageId("UnaryOperatorIncompatibleType");
    public static readonly VerifyMessageId ExpressionIndexNotInteger = new VerifyMessageId("ExpressionIndexNotInteger");
    public static readonly VerifyMessageId ExpressionIntegerOverflow = new VerifyMessageId("ExpressionIntegerOverflow");
    public static readonly VerifyMessageId ExpressionLongIntegerOverflow = new VerifyMessageId("ExpressionLongIntegerOverflow");
    public static readonly VerifyMessageId ExpressionInvalidRecordType = new VerifyMessageId("ExpressionInvalidRecordType");
    public static readonly VerifyMessageId ExpressionInvalidIndex = new VerifyMessageId("ExpressionInvalidIndex");
    public static readonly VerifyMessageId ExpressionInvalidVariableType = new VerifyMessageId("ExpressionInvalidVariableType");
    public static readonly VerifyMessageId ExpressionNotBooleanQueryCondition = new VerifyMessageId("ExpressionNotBooleanQueryCondition");
    public static readonly VerifyMessageId ExpressionTimeOverflow = new VerifyMessageId("ExpressionTimeOverflow");
    public static readonly VerifyMessageId ExpressionUnknownObject = new VerifyMessageId("ExpressionUnknownObject");
    public static readonly VerifyMessageId ExpressionUnknownFunction = new VerifyMessageId("ExpressionUnknownFunction");
    public static readonly VerifyMessageId ExpressionWrongNumberArguments = new VerifyMessageId("ExpressionWrongNumberArguments");
    public static readonly VerifyMessageId ExpressionInvalidParameter = new VerifyMessageId("ExpressionInvalidParameter");
    public static readonly VerifyMessageId ExpressionInvalidOptionalParameter = new VerifyMessageId("ExpressionInvalidOptionalParameter");
    public static readonly VerifyMessageId ExpressionDuplicateParameter = new VerifyMessageId("ExpressionDuplicateParameter");
    public static readonly VerifyMessageId ExpressionDuplicateAttribute = new VerifyMessageId("ExpressionDuplicateAttribute");
    public static readonly VerifyMessageId InvalidPropertyValue_WrongWidgetUse = new VerifyMessageId("InvalidPropertyValue_WrongWidgetUse");
    public static readonly VerifyMessageId InvalidPropertyValue_InvalidNull = new VerifyMessageId("InvalidPropertyValue_InvalidNull");
    public static readonly VerifyMessageId InvalidPropertyValue_Length = new VerifyMessageId("InvalidPropertyValue_Length");
    public static readonly VerifyMessageId InvalidPropertyValue_Decimals = new VerifyMessageId("InvalidPropertyValue_Decimals");
    public static readonly VerifyMessageId InvalidPropertyValue_NotLiteral = new VerifyMessageId("InvalidPropertyValue_NotLiteral");
    public static readonly VerifyMessageId InvalidPropertyValue_NotInteger = new VerifyMessageId("InvalidPropertyValue_NotInteger");
    public static readonly VerifyMessageId InvalidAttributePropertyValue_PropBigger = new VerifyMessageId("InvalidAttributePropertyValue_PropBigger");
    public static readonly VerifyMessageId InvalidAttributePropertyValue_PropSmaller = new VerifyMessageId("InvalidAttributePropertyValue_PropSmaller");
    public static readonly VerifyMessageId InvalidAttributePropertyValue_InvalidDecimals = new VerifyMessageId("InvalidAttributePropertyValue_InvalidDecimals");
    public static readonly VerifyMessageId ExpressionUnexpectedExpresssionType = new VerifyMessageId("ExpressionUnexpectedExpresssionType");
    public static readonly VerifyMessageId ExpressionShouldBeEscaped = new VerifyMessageId("ExpressionShouldBeEscaped");
    public static readonly VerifyMessageId InvalidCSSStyle = new VerifyMessageId("InvalidCSSStyle");
    public static readonly VerifyMessageId InvalidSpecialVariableType = new VerifyMessageId("InvalidSpecialVariableType");
    public static readonly VerifyMessageId ExpressionMissingTypeConversion = new VerifyMessageId("ExpressionMissingTypeConversion");
    public static readonly VerifyMessageId OutdatedTypeConversionMapping = new VerifyMessageId("OutdatedTypeConversionMapping");
    public static readonly VerifyMessageId InvalidPropertyValue_UnsupportedInputVariableType = new VerifyMessageId("InvalidPropertyValue_UnsupportedInputVariableType");
    public static readonly VerifyMessageId InvalidPropertyValue_UnsupportedJSNodeInputVariableType = new VerifyMessageId("InvalidPropertyValue_UnsupportedJSNodeInputVariableType");
    public static readonly VerifyMessageId InvalidPropertyValue_UnsupportedJSNodeOutputVariableType = new VerifyMessageId("InvalidPropertyValue_UnsupportedJSNodeOutputVariableType");
    public static readonly VerifyMessageId DeprecatedSessionExceptionMessage = new VerifyMessageId("DeprecatedSessionExceptionMessage");
    public static readonly VerifyMessageId DeprecatedThemeErrorHandler = new VerifyMessageId("DeprecatedThemeErrorHandler");
    public static readonly VerifyMessageId InvalidPropertyValue_UnsupportedOutputVariableType = new VerifyMessageId("InvalidPropertyValue_UnsupportedOutputVariableType");
    public static readonly VerifyMessageId InvalidPropertyValue_AttachmentNotAllowedInPublicElement = new VerifyMessageId("InvalidPropertyValue_AttachmentNotAllowedInPublicElement");
    public static readonly VerifyMessageId InvalidRestrictedDataSourceAggregate = new VerifyMessageId("InvalidRestrictedDataSourceAggregate");
    public static readonly VerifyMessageId InvalidRestrictedDataSourceCombobox = new VerifyMessageId("InvalidRestrictedDataSourceCombobox");
    /// <summary>
    /// A LuvlyMessages member: RequiresLUV(ExpressionUnknownAttribute) is true.
    /// </summary>
    public static readonly VerifyMessageId ExpressionUnknownAttribute = new VerifyMessageId("ExpressionUnknownAttribute");
    /// <summary>
    /// A LuvlyMessages member as well, so RequiresLUV is true for it.
    /// </summary>
    public static readonly VerifyMessageId InvalidFormat = new VerifyMessageId("InvalidFormat");
    public static readonly VerifyMessageId OtherScreenDataSourceListUseNotAllowed = new VerifyMessageId("OtherScreenDataSourceListUseNotAllowed");
    public static readonly VerifyMessageId SitePropertyDefaultValueTooLarge = new VerifyMessageId("SitePropertyDefaultValueTooLarge");
    public static readonly VerifyMessageId InvalidPropertyValue_UseCookies = new VerifyMessageId("InvalidPropertyValue_UseCookies");
    public static readonly VerifyMessageId InvalidParameter_Phone = new VerifyMessageId("InvalidParameter_Phone");
    public static readonly VerifyMessageId MaxLengthWarn = new VerifyMessageId("MaxLengthWarn");
    public static readonly VerifyMessageId InvalidSMSComPat_BadComPatSentence = new VerifyMessageId("InvalidSMSComPat_BadComPatSentence");
    public static readonly VerifyMessageId InvalidSMSComPat_BadPipe = new VerifyMessageId("InvalidSMSComPat_BadPipe");
    public static readonly VerifyMessageId InvalidSMSComPat_BadPatSentence = new VerifyMessageId("InvalidSMSComPat_BadPatSentence");
    public static readonly VerifyMessageId InvalidSMSComPat_BadText = new VerifyMessageId("InvalidSMSComPat_BadText");
    public static readonly VerifyMessageId InvalidSMSComPat_BadSyntax = new VerifyMessageId("InvalidSMSComPat_BadSyntax");
    public static readonly VerifyMessageId InvalidSMSComPat_BadRegExp = new VerifyMessageId("InvalidSMSComPat_BadRegExp");
    public static readonly VerifyMessageId InvalidFunction_WrongOutputParameters = new VerifyMessageId("InvalidFunction_WrongOutputParameters");
    public static readonly VerifyMessageId UserActionWontBeCached_NonSerializableParameters = new VerifyMessageId("UserActionWontBeCached_NonSerializableParameters");
    public static readonly VerifyMessageId InvalidInputsInActionFlow_Cache = new VerifyMessageId("InvalidInputsInActionFlow_Cache");
    public static readonly VerifyMessageId InvalidOutputsInActionFlow_Cache = new VerifyMessageId("InvalidOutputsInActionFlow_Cache");
    public static readonly VerifyMessageId InvalidEntityActionInActionFlow_Cache = new VerifyMessageId("InvalidEntityActionInActionFlow_Cache");
    public static readonly VerifyMessageId InvalidFunction_UnsupportedLocalStorage = new VerifyMessageId("InvalidFunction_UnsupportedLocalStorage");
    public static readonly VerifyMessageId InvalidFunction_UnsupportedAsyncJSNode = new VerifyMessageId("InvalidFunction_UnsupportedAsyncJSNode");
    public static readonly VerifyMessageId InvalidFunction_UnsupportedExecuteAction = new VerifyMessageId("InvalidFunction_UnsupportedExecuteAction");
    public static readonly VerifyMessageId InvalidFunction_UnsupportedSystemAction = new VerifyMessageId("InvalidFunction_UnsupportedSystemAction");
    public static readonly VerifyMessageId InvalidFunction_UnsupportedServerAction = new VerifyMessageId("InvalidFunction_UnsupportedServerAction");
    public static readonly VerifyMessageId InvalidClientAction_UnsupportedParameterType = new VerifyMessageId("InvalidClientAction_UnsupportedParameterType");
    public static readonly VerifyMessageId SQL_ColumnsMismatch = new VerifyMessageId("SQL_ColumnsMismatch");
    public static readonly VerifyMessageId SQL_Enumeration = new VerifyMessageId("SQL_Enumeration");
    public static readonly VerifyMessageId SQL_ExpandInlineNotValidated = new VerifyMessageId("SQL_ExpandInlineNotValidated");
    public static readonly VerifyMessageId SQL_WildcardNotValidated = new VerifyMessageId("SQL_WildcardNotValidated");
    public static readonly VerifyMessageId SQL_WrongMapping = new VerifyMessageId("SQL_WrongMapping");
    public static readonly VerifyMessageId InvalidSQL_NoSpaces = new VerifyMessageId("InvalidSQL_NoSpaces");
    public static readonly VerifyMessageId InvalidSQL_ReservedPrefix = new VerifyMessageId("InvalidSQL_ReservedPrefix");
    public static readonly VerifyMessageId InvalidSQL_NotIsolatedParameter = new VerifyMessageId("InvalidSQL_NotIsolatedParameter");
    public static readonly VerifyMessageId InvalidSQL_NotIsolatedParameterError = new VerifyMessageId("InvalidSQL_NotIsolatedParameterError");
    public static readonly VerifyMessageId InvalidSQL_UnknownAttribute = new VerifyMessageId("InvalidSQL_UnknownAttribute");
    public static readonly VerifyMessageId SQL_TenantId_wo_show_tenant_id = new VerifyMessageId("SQL_TenantId_wo_show_tenant_id");
    public static readonly VerifyMessageId InvalidSQL_UnknownEntity = new VerifyMessageId("InvalidSQL_UnknownEntity");
    public static readonly VerifyMessageId InvalidSQL_ClientEntity = new VerifyMessageId("InvalidSQL_ClientEntity");
    public static readonly VerifyMessageId InvalidSQL_UnknownParam = new VerifyMessageId("InvalidSQL_UnknownParam");
    public static readonly VerifyMessageId InvalidQueryParam_InlineNotText = new VerifyMessageId("InvalidQueryParam_InlineNotText");
    public static readonly VerifyMessageId SQL_Unrecognized = new VerifyMessageId("SQL_Unrecognized");
    public static readonly VerifyMessageId SQL_InvalidUpdateReadOnly = new VerifyMessageId("SQL_InvalidUpdateReadOnly");
    public static readonly VerifyMessageId SQL_InvalidQueryForCount = new VerifyMessageId("SQL_InvalidQueryForCount");
    public static readonly VerifyMessageId InvalidRestrictedEntityInSQL = new VerifyMessageId("InvalidRestrictedEntityInSQL");
    /// <summary>
    /// Listed in LuvlyMessages, so RequiresLUV returns true. The other SQL ids around it are not
    /// listed, so RequiresLUV is false for them.
    /// </summary>
    public static readonly VerifyMessageId SQL_InputParameterPropagation = new VerifyMessageId("SQL_InputParameterPropagation");
    public static readonly VerifyMessageId InvalidSQL_NoOutputStructure = new VerifyMessageId("InvalidSQL_NoOutputStructure");
    public static readonly VerifyMessageId MaxRecordsMismatch = new VerifyMessageId("MaxRecordsMismatch");
    public static readonly VerifyMessageId InputMandatoryMismatch = new VerifyMessageId("InputMandatoryMismatch");
    public static readonly VerifyMessageId InputMaxLengthMismatch_Input = new VerifyMessageId("InputMaxLengthMismatch_Input");
    public static readonly VerifyMessageId InputMaxLengthMismatch_InputPass = new VerifyMessageId("InputMaxLengthMismatch_InputPass");
    public static readonly VerifyMessageId InvalidPropertySelection_SpecialSpecified = new VerifyMessageId("InvalidPropertySelection_SpecialSpecified");
    public static readonly VerifyMessageId RedundantWithWithout = new VerifyMessageId("RedundantWithWithout");
    public static readonly VerifyMessageId ForEachMismatch = new VerifyMessageId("ForEachMismatch");
    /// <summary>
    /// Listed in LuvlyMessages; RequiresLUV returns true for it.
    /// </summary>
    public static readonly VerifyMessageId AdvancedQuery_AuroraLikeWarning = new VerifyMessageId("AdvancedQuery_AuroraLikeWarning");
    public static readonly VerifyMessageId AmbiguousRelationsQuery = new VerifyMessageId("AmbiguousRelationsQuery");
    public static readonly VerifyMessageId CrossJoinQuery = new VerifyMessageId("CrossJoinQuery");
    public static readonly VerifyMessageId QueryEntitiesFromMixedConnectionsError = new VerifyMessageId("QueryEntitiesFromMixedConnectionsError");
    public static readonly VerifyMessageId InvalidQuery_BadCondition = new VerifyMessageId("InvalidQuery_BadCondition");
    public static readonly VerifyMessageId InvalidQuery_NoEntity = new VerifyMessageId("InvalidQuery_NoEntity");
    public static readonly VerifyMessageId InvalidOrderBy_OrderByParam = new VerifyMessageId("InvalidOrderBy_OrderByParam");
    public static readonly VerifyMessageId RequiredPropertyValue_Attribute = new VerifyMessageId("RequiredPropertyValue_Attribute");
    public static readonly VerifyMessageId InvalidPropertyValue_IDProperty = new VerifyMessageId("InvalidPropertyValue_IDProperty");
    public static readonly VerifyMessageId InvalidPropertyValue_AttrBinary = new VerifyMessageId("InvalidPropertyValue_AttrBinary");
    public static readonly VerifyMessageId InvalidPropertyValue_AutoResizeAndSizes = new VerifyMessageId("InvalidPropertyValue_AutoResizeAndSizes");
    public static readonly VerifyMessageId RequiredPropertyValue_Filename = new VerifyMessageId("RequiredPropertyValue_Filename");
    public static readonly VerifyMessageId RequiredPropertyValue_ID = new VerifyMessageId("RequiredPropertyValue_ID");
    public static readonly VerifyMessageId RequiredPropertyValue_URL = new VerifyMessageId("RequiredPropertyValue_URL");
    public static readonly VerifyMessageId InvalidVariable_MultiWidgetWarning = new VerifyMessageId("InvalidVariable_MultiWidgetWarning");
    public static readonly VerifyMessageId InvalidVariable_MultiWidget = new VerifyMessageId("InvalidVariable_MultiWidget");
    public static readonly VerifyMessageId InvalidPropertyValue_NoCache = new VerifyMessageId("InvalidPropertyValue_NoCache");
    public static readonly VerifyMessageId UnsubmitableInputs_NoLinks = new VerifyMessageId("UnsubmitableInputs_NoLinks");
    public static readonly VerifyMessageId InvalidRecursiveContent = new VerifyMessageId("InvalidRecursiveContent");
    public static readonly VerifyMessageId InvalidDestination_Link = new VerifyMessageId("InvalidDestination_Link");
    public static readonly VerifyMessageId NamedWidgetRequired = new VerifyMessageId("NamedWidgetRequired");
    public static readonly VerifyMessageId MissingWidgetContent = new VerifyMessageId("MissingWidgetContent");
    public static readonly VerifyMessageId MissingContent = new VerifyMessageId("MissingContent");
    public static readonly VerifyMessageId InputIteratedWrongVariable = new VerifyMessageId("InputIteratedWrongVariable");
    public static readonly VerifyMessageId ReferenceParameterArgumentIteratedWrongVariable = new VerifyMessageId("ReferenceParameterArgumentIteratedWrongVariable");
    public static readonly VerifyMessageId ScreenActionOutputsIgnored = new VerifyMessageId("ScreenActionOutputsIgnored");
    public static readonly VerifyMessageId NoWidgetContent = new VerifyMessageId("NoWidgetContent");
    public static readonly VerifyMessageId InvalidWebBlockInEmail_Widgets = new VerifyMessageId("InvalidWebBlockInEmail_Widgets");
    public static readonly VerifyMessageId InvalidWebBlockInEmail_OnNotify = new VerifyMessageId("InvalidWebBlockInEmail_OnNotify");
    public static readonly VerifyMessageId InvalidProperty_SourceEntity = new VerifyMessageId("InvalidProperty_SourceEntity");
    public static readonly VerifyMessageId InvalidProperty_SourceAttribute = new VerifyMessageId("InvalidProperty_SourceAttribute");
    public static readonly VerifyMessageId InvalidPropertySelection_SelRequires = new VerifyMessageId("InvalidPropertySelection_SelRequires");
    public static readonly VerifyMessageId InvalidPropertySelection_CustomRequires = new VerifyMessageId("InvalidPropertySelection_CustomRequires");
    public static readonly VerifyMessageId InvalidPropertySelection_VarFilled = new VerifyMessageId("InvalidPropertySelection_VarFilled");
    public static readonly VerifyMessageId RequiredVariable_Attribute = new VerifyMessageId("RequiredVariable_Attribute");
    public static readonly VerifyMessageId InvalidPropertySelection_EntityNoPrimKey = new VerifyMessageId("InvalidPropertySelection_EntityNoPrimKey");
    public static readonly VerifyMessageId InvalidPropertySelection_ListBox_SourceAttr = new VerifyMessageId("InvalidPropertySelection_ListBox_SourceAttr");
    public static readonly VerifyMessageId InvalidPropertySelection_ListBox_ActiveAttr = new VerifyMessageId("InvalidPropertySelection_ListBox_ActiveAttr");
    public static readonly VerifyMessageId InvalidPublic_ActionParameterNotPublic = new VerifyMessageId("InvalidPublic_ActionParameterNotPublic");
    public static readonly VerifyMessageId InvalidPublic_WebBlockParameterNotPublic = new VerifyMessageId("InvalidPublic_WebBlockParameterNotPublic");
    public static readonly VerifyMessageId InvalidPublic_WebBlockEventParameterNotPublic = new VerifyMessageId("InvalidPublic_WebBlockEventParameterNotPublic");
    public static readonly VerifyMessageId InvalidPublic_AttributeNotPublic = new VerifyMessageId("InvalidPublic_AttributeNotPublic");
    public static readonly VerifyMessageId InvalidPublic_ScreenInputRecordList = new VerifyMessageId("InvalidPublic_ScreenInputRecordList");
    public static readonly VerifyMessageId InvalidPublic_ScreenInputRecord = new VerifyMessageId("InvalidPublic_ScreenInputRecord");
    public static readonly VerifyMessageId InvalidPublic_ThemeImageNotPublic = new VerifyMessageId("InvalidPublic_ThemeImageNotPublic");
    public static readonly VerifyMessageId InvalidPublic_ThemeWebBlockNotPublic = new VerifyMessageId("InvalidPublic_ThemeWebBlockNotPublic");
    public static readonly VerifyMessageId InvalidPublic_ThemeOnExceptionNotPublic = new VerifyMessageId("InvalidPublic_ThemeOnExceptionNotPublic");
    public static readonly VerifyMessageId InvalidPublic_ThemeBaseThemeNotPublic = new VerifyMessageId("InvalidPublic_ThemeBaseThemeNotPublic");
    public static readonly VerifyMessageId InvalidRefecenceInSystemESpace = new VerifyMessageId("InvalidRefecenceInSystemESpace");
    /// <summary>
    /// Not in LuvlyMessages, unlike the three entries that follow it, so RequiresLUV returns false
    /// here.
    /// </summary>
    public static readonly VerifyMessageId InvalidPublicNRBlock = new VerifyMessageId("InvalidPublicNRBlock");
    /// <summary>
    /// Listed in LuvlyMessages, so RequiresLUV returns true.
    /// </summary>
    public static readonly VerifyMessageId InvalidNRBlockWithNavigations = new VerifyMessageId("InvalidNRBlockWithNavigations");
    /// <summary>
    /// Listed in LuvlyMessages, so RequiresLUV returns true.
    /// </summary>
    public static readonly VerifyMessageId InvalidPublicScreenInMobileType = new VerifyMessageId("InvalidPublicScreenInMobileType");
    /// <summary>
    /// Listed in LuvlyMessages, so RequiresLUV returns true.
    /// </summary>
    public static readonly VerifyMessageId InvalidMobileNRBlockWithNavigations = new VerifyMessageId("InvalidMobileNRBlockWithNavigations");
    public static readonly VerifyMessageId BridaNiaJavascriptNamespaceUsage = new VerifyMessageId("BridaNiaJavascriptNamespaceUsage");
    public static readonly VerifyMessageId BridaNiaJQueryUsage = new VerifyMessageId("BridaNiaJQueryUsage");
    public static readonly VerifyMessageId JQueryVersion_ProducerUsingNewer = new VerifyMessageId("JQueryVersion_ProducerUsingNewer");
    public static readonly VerifyMessageId JQueryVersion_ProducerUsingOlder = new VerifyMessageId("JQueryVersion_ProducerUsingOlder");
    public static readonly VerifyMessageId JQueryVersion_ProducerNotApplicable = new VerifyMessageId("JQueryVersion_ProducerNotApplicable");
    public static readonly VerifyMessageId JQueryVersion_DeprecatedVersion = new VerifyMessageId("JQueryVersion_DeprecatedVersion");
    public static readonly VerifyMessageId ParserExpectedElement = new VerifyMessageId("ParserExpectedElement");
    public static readonly VerifyMessageId ParserUnterminatedStringLiteral = new VerifyMessageId("ParserUnterminatedStringLiteral");
    public static readonly VerifyMessageId ParserFunctionsOverflow = new VerifyMessageId("ParserFunctionsOverflow");
    public static readonly VerifyMessageId InvalidIdentifier = new VerifyMessageId("InvalidIdentifier");
    public static readonly VerifyMessageId UnlinkedOutcome = new VerifyMessageId("UnlinkedOutcome");
    public static readonly VerifyMessageId InvalidProcessEntity = new VerifyMessageId("InvalidProcessEntity");
    public static readonly VerifyMessageId MissingEntityFilter = new VerifyMessageId("MissingEntityFilter");
    public static readonly VerifyMessageId OnlyImplicitCanBeMandatoryProcess = new VerifyMessageId("OnlyImplicitCanBeMandatoryProcess");
    public static readonly VerifyMessageId OnlyImplicitCanBeMandatoryActivity = new VerifyMessageId("OnlyImplicitCanBeMandatoryActivity");
    public static readonly VerifyMessageId InvalidActivityEntity = new VerifyMessageId("InvalidActivityEntity");
    public static readonly VerifyMessageId ProcessMissingInboxDetail = new VerifyMessageId("ProcessMissingInboxDetail");
    public static readonly VerifyMessageId ParentOfPublicActivityMustBePublic = new VerifyMessageId("ParentOfPublicActivityMustBePublic");
    public static readonly VerifyMessageId InvalidEntityIndex_NoAttr = new VerifyMessageId("InvalidEntityIndex_NoAttr");
    public static readonly VerifyMessageId InvalidEntityIndex_DupIndexes = new VerifyMessageId("InvalidEntityIndex_DupIndexes");
    public static readonly VerifyMessageId InvalidEntityIndex_LongText = new VerifyMessageId("InvalidEntityIndex_LongText");
    public static readonly VerifyMessageId InvalidEntityIndex_NoBinary = new VerifyMessageId("InvalidEntityIndex_NoBinary");
    public static readonly VerifyMessageId RepeatedLocale = new VerifyMessageId("RepeatedLocale");
    public static readonly VerifyMessageId InvalidParameter_Attr = new VerifyMessageId("InvalidParameter_Attr");
    public static readonly VerifyMessageId InvalidParameter_NoBinary = new VerifyMessageId("InvalidParameter_NoBinary");
    public static readonly VerifyMessageId InvalidParameter_NoBinaryEnt = new VerifyMessageId("InvalidParameter_NoBinaryEnt");
    public static readonly VerifyMessageId InvalidParameter_NoNestedRecord = new VerifyMessageId("InvalidParameter_NoNestedRecord");
    public static readonly VerifyMessageId InvalidParameter_NoRecord = new VerifyMessageId("InvalidParameter_NoRecord");
    public static readonly VerifyMessageId DisconnectedDestination = new VerifyMessageId("DisconnectedDestination");
    public static readonly VerifyMessageId InvalidParameter_InLink = new VerifyMessageId("InvalidParameter_InLink");
    public static readonly VerifyMessageId InvalidParameter_InButton = new VerifyMessageId("InvalidParameter_InButton");
    public static readonly VerifyMessageId InvalidPublic_BlockLinkParameterType = new VerifyMessageId("InvalidPublic_BlockLinkParameterType");
    public static readonly VerifyMessageId InvalidParameter_InEmailLink = new VerifyMessageId("InvalidParameter_InEmailLink");
    public static readonly VerifyMessageId VerticalSlideWithCurrentRow = new VerifyMessageId("VerticalSlideWithCurrentRow");
    public static readonly VerifyMessageId IgnoredAjaxRefresh = new VerifyMessageId("IgnoredAjaxRefresh");
    public static readonly VerifyMessageId IgnoredAjaxRefreshInEventHandler = new VerifyMessageId("IgnoredAjaxRefreshInEventHandler");
    public static readonly VerifyMessageId IgnoredInputFilenameContent = new VerifyMessageId("IgnoredInputFilenameContent");
    public static readonly VerifyMessageId InvalidHTMLAttribute_Replicated = new VerifyMessageId("InvalidHTMLAttribute_Replicated");
    public static readonly VerifyMessageId InvalidHTMLAttribute_Id = new VerifyMessageId("InvalidHTMLAttribute_Id");
    public static readonly VerifyMessageId InvalidHTMLAttribute_MustBeAnEvent = new VerifyMessageId("InvalidHTMLAttribute_MustBeAnEvent");
    public static readonly VerifyMessageId InvalidHTMLEvent_Replicated = new VerifyMessageId("InvalidHTMLEvent_Replicated");
    public static readonly VerifyMessageId InvalidHTMLEvent_MatchingAttribute = new VerifyMessageId("InvalidHTMLEvent_MatchingAttribute");
    public static readonly VerifyMessageId InvalidWebService_NoWebMethod = new VerifyMessageId("InvalidWebService_NoWebMethod");
    public static readonly VerifyMessageId AssertFailure_WebReference = new VerifyMessageId("AssertFailure_WebReference");
    /// <summary>
    /// The only Assert id in LuvlyMessages. The neighbouring AssertFailure and AssertWarning ids
    /// give false from RequiresLUV.
    /// </summary>
    public static readonly VerifyMessageId AssertFailure_CustomClient = new VerifyMessageId("AssertFailure_CustomClient");
    public static readonly VerifyMessageId AssertWarning_WebReference = new VerifyMessageId("AssertWarning_WebReference");
    public static readonly VerifyMessageId AssertFailure_WebService = new VerifyMessageId("AssertFailure_WebService");
    public static readonly VerifyMessageId AssertWarning_WebService = new VerifyMessageId("AssertWarning_WebService");
    public static readonly VerifyMessageId UsesOldStyleChoice = new VerifyMessageId("UsesOldStyleChoice");
    public static readonly VerifyMessageId CallbackMissingInput = new VerifyMessageId("CallbackMissingInput");
    public static readonly VerifyMessageId CallbackWrongInputType = new VerifyMessageId("CallbackWrongInputType");
    public static readonly VerifyMessageId CallbackMissingOutput = new VerifyMessageId("CallbackMissingOutput");
    public static readonly VerifyMessageId CallbackWrongOutputType = new VerifyMessageId("CallbackWrongOutputType");
    public static readonly VerifyMessageId ValidationsNotSupported = new VerifyMessageId("ValidationsNotSupported");
    public static readonly VerifyMessageId ValidationsRequired = new VerifyMessageId("ValidationsRequired");
    public static readonly VerifyMessageId TasksWithSubTaskCanNotHaveValidations = new VerifyMessageId("TasksWithSubTaskCanNotHaveValidations");
    public static readonly VerifyMessageId ActionsWithValidationsCanNotBeUDFs = new VerifyMessageId("ActionsWithValidationsCanNotBeUDFs");
    public static readonly VerifyMessageId EmptySubTask = new VerifyMessageId("EmptySubTask");
    public static readonly VerifyMessageId EmptyListItem = new VerifyMessageId("EmptyListItem");
    public static readonly VerifyMessageId EmptyTask = new VerifyMessageId("EmptyTask");
    public static readonly VerifyMessageId DescriptionMissing = new VerifyMessageId("DescriptionMissing");
    public static readonly VerifyMessageId InfoTasksShouldOnlyHaveOnHoverPointer = new VerifyMessageId("InfoTasksShouldOnlyHaveOnHoverPointer");
    public static readonly VerifyMessageId AutoAdvanceTasksShouldNotLookAsInfoTasks = new VerifyMessageId("AutoAdvanceTasksShouldNotLookAsInfoTasks");
    public static readonly VerifyMessageId PointersNotAllowedInTasksThatLookAsInfoTasks = new VerifyMessageId("PointersNotAllowedInTasksThatLookAsInfoTasks");
    public static readonly VerifyMessageId RecursiveTutorialBlocks = new VerifyMessageId("RecursiveTutorialBlocks");
    public static readonly VerifyMessageId InvalidTutorialType = new VerifyMessageId("InvalidTutorialType");
    public static readonly VerifyMessageId EmptyDataAssert = new VerifyMessageId("EmptyDataAssert");
    public static readonly VerifyMessageId RecursiveThemeHierarchy = new VerifyMessageId("RecursiveThemeHierarchy");
    public static readonly VerifyMessageId InvalidLayoutMissingPlacholdersListShowEdit = new VerifyMessageId("InvalidLayoutMissingPlacholdersListShowEdit");
    public static readonly VerifyMessageId InvalidLayoutMissingPlacholdersPopupsAndNormal = new VerifyMessageId("InvalidLayoutMissingPlacholdersPopupsAndNormal");
    public static readonly VerifyMessageId InvalidMenu = new VerifyMessageId("InvalidMenu");
    public static readonly VerifyMessageId NoErrorHandlingInTheme = new VerifyMessageId("NoErrorHandlingInTheme");
    public static readonly VerifyMessageId NoErrorHandlingInFlow = new VerifyMessageId("NoErrorHandlingInFlow");
    public static readonly VerifyMessageId NoErrorHandlingForAllExceptions = new VerifyMessageId("NoErrorHandlingForAllExceptions");
    public static readonly VerifyMessageId AllExceptionsInNonGlobalFlow = new VerifyMessageId("AllExceptionsInNonGlobalFlow");
    public static readonly VerifyMessageId EmptyOnExceptionHandler = new VerifyMessageId("EmptyOnExceptionHandler");
    public static readonly VerifyMessageId InvalidPropertyValue_DefaultValueBehavior = new VerifyMessageId("InvalidPropertyValue_DefaultValueBehavior");
    public static readonly VerifyMessageId InvalidValidationParent = new VerifyMessageId("InvalidValidationParent");
    public static readonly VerifyMessageId RequiresValidationParent = new VerifyMessageId("RequiresValidationParent");
    public static readonly VerifyMessageId InvalidJoinCondition_DuplicatedSource = new VerifyMessageId("InvalidJoinCondition_DuplicatedSource");
    public static readonly VerifyMessageId InvalidJoinCondition_InvalidSource = new VerifyMessageId("InvalidJoinCondition_InvalidSource");
    public static readonly VerifyMessageId InvalidAttribute_CircularDependency = new VerifyMessageId("InvalidAttribute_CircularDependency");
    public static readonly VerifyMessageId InvalidAttribute_SortConstantExpression = new VerifyMessageId("InvalidAttribute_SortConstantExpression");
    public static readonly VerifyMessageId InvalidAttribute_SortDuplicatedExpression = new VerifyMessageId("InvalidAttribute_SortDuplicatedExpression");
    public static readonly VerifyMessageId InvalidGroup_NoAttributeReference = new VerifyMessageId("InvalidGroup_NoAttributeReference");
    public static readonly VerifyMessageId InvalidGroup_NoAttributeReference_SameName = new VerifyMessageId("InvalidGroup_NoAttributeReference_SameName");
    public static readonly VerifyMessageId InvalidDataSet_AmbiguousRelations = new VerifyMessageId("InvalidDataSet_AmbiguousRelations");
    public static readonly VerifyMessageId InvalidDataSet_EntitiesFromMixedConnections = new VerifyMessageId("InvalidDataSet_EntitiesFromMixedConnections");
    public static readonly VerifyMessageId InvalidDataSet_NoEntity = new VerifyMessageId("InvalidDataSet_NoEntity");
    public static readonly VerifyMessageId InvalidDataSet_InvalidExecutionContext = new VerifyMessageId("InvalidDataSet_InvalidExecutionContext");
    public static readonly VerifyMessageId CrossJoinDataSet = new VerifyMessageId("CrossJoinDataSet");
    public static readonly VerifyMessageId InvalidArgumentForExternalFunction = new VerifyMessageId("InvalidArgumentForExternalFunction");
    /// <summary>
    /// Listed in LuvlyMessages, so RequiresLUV returns true for it.
    /// </summary>
    public static readonly VerifyMessageId InvalidDatabaseType = new VerifyMessageId("InvalidDatabaseType");
    public static readonly VerifyMessageId InvalidDataTypeInAggregation = new VerifyMessageId("InvalidDataTypeInAggregation");
    public static readonly VerifyMessageId InvalidDataSet_LocalEntitiesInServerAggregate = new VerifyMessageId("InvalidDataSet_LocalEntitiesInServerAggregate");
    public static readonly VerifyMessageId InvalidDataSet_ServerEntitiesInLocalAggregate = new VerifyMessageId("InvalidDataSet_ServerEntitiesInLocalAggregate");
    public static readonly VerifyMessageId DataSetMustBeRefreshed = new VerifyMessageId("DataSetMustBeRefreshed");
    public static readonly VerifyMessageId InvalidDataSet_InconsistentDependency = new VerifyMessageId("InvalidDataSet_InconsistentDependency");
    public static readonly VerifyMessageId InvalidDataSet_MultipleDependecy = new VerifyMessageId("InvalidDataSet_MultipleDependecy");
    public static readonly VerifyMessageId InvalidDataSet_LoopDependecy = new VerifyMessageId("InvalidDataSet_LoopDependecy");
    public static readonly VerifyMessageId OnDemandDataSetMustBeRefreshed = new VerifyMessageId("OnDemandDataSetMustBeRefreshed");
    public static readonly VerifyMessageId InvalidAggregateError = new VerifyMessageId("InvalidAggregateError");
    public static readonly VerifyMessageId InvalidScreenDataSet_ServerEntitiesNotAllowdInClient = new VerifyMessageId("InvalidScreenDataSet_ServerEntitiesNotAllowdInClient");
    public static readonly VerifyMessageId InvalidDataAction_NoOutputs = new VerifyMessageId("InvalidDataAction_NoOutputs");
    public static readonly VerifyMessageId InvalidDataAction_OutputMustBeSet = new VerifyMessageId("InvalidDataAction_OutputMustBeSet");
    public static readonly VerifyMessageId DataActionMustBeRefreshed = new VerifyMessageId("DataActionMustBeRefreshed");
    public static readonly VerifyMessageId InvalidQueryOutput_NestedRecordOutput = new VerifyMessageId("InvalidQueryOutput_NestedRecordOutput");
    public static readonly VerifyMessageId InvalidSimpleQueryOutput_NestedRecordOutput = new VerifyMessageId("InvalidSimpleQueryOutput_NestedRecordOutput");
    public static readonly VerifyMessageId InvalidCustomObjectRecordDefinition = new VerifyMessageId("InvalidCustomObjectRecordDefinition");
    public static readonly VerifyMessageId InvalidCustomObjectRecordInDefinition = new VerifyMessageId("InvalidCustomObjectRecordInDefinition");
    public static readonly VerifyMessageId InvalidCustomObjectRecordListInDefinition = new VerifyMessageId("InvalidCustomObjectRecordListInDefinition");
    public static readonly VerifyMessageId InvalidCustomObjectTypeEntityIdentifier = new VerifyMessageId("InvalidCustomObjectTypeEntityIdentifier");
    public static readonly VerifyMessageId CustomObjectError = new VerifyMessageId("CustomObjectError");
    public static readonly VerifyMessageId CustomObjectWarning = new VerifyMessageId("CustomObjectWarning");
    public static readonly VerifyMessageId JavascriptNode_UnknownParam = new VerifyMessageId("JavascriptNode_UnknownParam");
    public static readonly VerifyMessageId JavascriptNode_EmptyJs = new VerifyMessageId("JavascriptNode_EmptyJs");
    public static readonly VerifyMessageId JavascriptNode_SyntaxErrors = new VerifyMessageId("JavascriptNode_SyntaxErrors");
    public static readonly VerifyMessageId LightweightExpression_UnknownObj = new VerifyMessageId("LightweightExpression_UnknownObj");
    public static readonly VerifyMessageId LightweightExpression_ResourceNotDeployed = new VerifyMessageId("LightweightExpression_ResourceNotDeployed");
    public static readonly VerifyMessageId ESpaceConfiguration_SyntaxErrors = new VerifyMessageId("ESpaceConfiguration_SyntaxErrors");
    public static readonly VerifyMessageId ExecuteAction_ScreenServerAction = new VerifyMessageId("ExecuteAction_ScreenServerAction");
    public static readonly VerifyMessageId ExecuteActionClientSide_CallingEntityActionNotAllowedInClient = new VerifyMessageId("ExecuteActionClientSide_CallingEntityActionNotAllowedInClient");
    public static readonly VerifyMessageId ExecuteActionClientSide_CallingActionNotAllowedInClient = new VerifyMessageId("ExecuteActionClientSide_CallingActionNotAllowedInClient");
    public static readonly VerifyMessageId InvalidParameter_NoBasicTypes = new VerifyMessageId("InvalidParameter_NoBasicTypes");
    public static readonly VerifyMessageId InvalidRecursiveScript = new VerifyMessageId("InvalidRecursiveScript");
    public static readonly VerifyMessageId InvalidDuplicatedScript = new VerifyMessageId("InvalidDuplicatedScript");
    public static readonly VerifyMessageId InvalidPublic_RequiredScriptNotPublic = new VerifyMessageId("InvalidPublic_RequiredScriptNotPublic");
    public static readonly VerifyMessageId Script_SyntaxErrors = new VerifyMessageId("Script_SyntaxErrors");
    /// <summary>
    /// Listed in LuvlyMessages along with the next id, so RequiresLUV returns true for both.
    /// </summary>
    public static readonly VerifyMessageId SQLInjectionInvalidReplace = new VerifyMessageId("SQLInjectionInvalidReplace");
    /// <summary>
    /// Listed in LuvlyMessages; RequiresLUV returns true.
    /// </summary>
    public static readonly VerifyMessageId SQLInjectionInvalidEncodeSQL = new VerifyMessageId("SQLInjectionInvalidEncodeSQL");
    /// <summary>
    /// Not in LuvlyMessages, and neither are the ids through OpenRedirectNR. RequiresLUV is false
    /// for them even though the two entries just above are members.
    /// </summary>
    public static readonly VerifyMessageId SQLInjection = new VerifyMessageId("SQLInjection");
    public static readonly VerifyMessageId HTMLInjection = new VerifyMessageId("HTMLInjection");
    public static readonly VerifyMessageId JavascriptInjection = new VerifyMessageId("JavascriptInjection");
    public static readonly VerifyMessageId LdapFilterInjection = new VerifyMessageId("LdapFilterInjection");
    public static readonly VerifyMessageId OpenRedirect = new VerifyMessageId("OpenRedirect");
    public static readonly VerifyMessageId OpenRedirectNR = new VerifyMessageId("OpenRedirectNR");
    /// <summary>
    /// Listed in LuvlyMessages; RequiresLUV returns true.
    /// </summary>
    public static readonly VerifyMessageId DeprecatedVerifySqlLiteral = new VerifyMessageId("DeprecatedVerifySqlLiteral");
    /// <summary>
    /// The last of the sixteen LuvlyMessages members; RequiresLUV returns true.
    /// </summary>
    public static readonly VerifyMessageId DeprecatedVerifyJavascriptLiteral = new VerifyMessageId("DeprecatedVerifyJavascriptLiteral");
    public static readonly VerifyMessageId InvalidResourceURL_Offline = new VerifyMessageId("InvalidResourceURL_Offline");
    public static readonly VerifyMessageId InvalidServerActionInFlow = new VerifyMessageId("InvalidServerActionInFlow");
    public static readonly VerifyMessageId LoginSecurity = new VerifyMessageId("LoginSecurity");
    public static readonly VerifyMessageId ReferenceRole_IsPersistent = new VerifyMessageId("ReferenceRole_IsPersistent");
    public static readonly VerifyMessageId ModelFeature_NotLoggedIn = new VerifyMessageId("ModelFeature_NotLoggedIn");
    public static readonly VerifyMessageId ModelFeature_InDevelopmentFeature = new VerifyMessageId("ModelFeature_InDevelopmentFeature");
    public static readonly VerifyMessageId ModelFeature_TechnicalPreview = new VerifyMessageId("ModelFeature_TechnicalPreview");
    public static readonly VerifyMessageId ModelFeature_TechnicalPreviewIsNowStable = new VerifyMessageId("ModelFeature_TechnicalPreviewIsNowStable");
    public static readonly VerifyMessageId ModelFeature_NotAvailableInSomeEnvironments = new VerifyMessageId("ModelFeature_NotAvailableInSomeEnvironments");
    public static readonly VerifyMessageId ModelFeature_TechnicalPreview_NotAvailableInSomeEnvironments = new VerifyMessageId("ModelFeature_TechnicalPreview_NotAvailableInSomeEnvironments");
    public static readonly VerifyMessageId ModelFeature_NotKnownInServer = new VerifyMessageId("ModelFeature_NotKnownInServer");
    public static readonly VerifyMessageId ModelFeature_NotEnabledInServer = new VerifyMessageId("ModelFeature_NotEnabledInServer");
    public static readonly VerifyMessageId ModelFeature_RemovedFeature = new VerifyMessageId("ModelFeature_RemovedFeature");
    /// <summary>
    /// This id and ModelFeature_TraditionalWeb_Removed further down are separate instances with
    /// different strings. Equals treats them as unequal, and Parse returns each only for its own
    /// literal.
    /// </summary>
    public static readonly VerifyMessageId ModelFeature_RemovedFeature_ModelFeature_TraditionalWeb = new VerifyMessageId("ModelFeature_RemovedFeature_ModelFeature_TraditionalWeb");
    /// <summary>
    /// Likewise distinct from ModelFeature_DeleteRuleOnSystemReferences_Removed below. The two
    /// strings differ, so the instances never compare equal.
    /// </summary>
    public static readonly VerifyMessageId ModelFeature_RemovedFeature_ModelFeature_DeleteRuleOnSystemReferences = new VerifyMessageId("ModelFeature_RemovedFeature_ModelFeature_DeleteRuleOnSystemReferences");
    public static readonly VerifyMessageId ModelFeature_RemovedFeature_ModelFeature_WriteableSiteProperties = new VerifyMessageId("ModelFeature_RemovedFeature_ModelFeature_WriteableSiteProperties");
    public static readonly VerifyMessageId TestModelFeatureVerifyMessage = new VerifyMessageId("TestModelFeatureVerifyMessage");
    public static readonly VerifyMessageId InvalidReferenceInReactiveType = new VerifyMessageId("InvalidReferenceInReactiveType");
    public static readonly VerifyMessageId InvalidReferenceInWebType = new VerifyMessageId("InvalidReferenceInWebType");
    public static readonly VerifyMessageId InvalidReferenceInMobileType = new VerifyMessageId("InvalidReferenceInMobileType");
    public static readonly VerifyMessageId LibraryCanOnlyReferencesLibrariesAndExtensions = new VerifyMessageId("LibraryCanOnlyReferencesLibrariesAndExtensions");
    public static readonly VerifyMessageId LibraryCannotReferenceEntities = new VerifyMessageId("LibraryCannotReferenceEntities");
    public static readonly VerifyMessageId CannotUseCheckRoleBuiltInFunction = new VerifyMessageId("CannotUseCheckRoleBuiltInFunction");
    public static readonly VerifyMessageId IsolatedModuleCannotBeUserProvider = new VerifyMessageId("IsolatedModuleCannotBeUserProvider");
    public static readonly VerifyMessageId IsolatedModuleUserProviderMustBeUsers = new VerifyMessageId("IsolatedModuleUserProviderMustBeUsers");
    public static readonly VerifyMessageId IsolatedModuleCannotUseMultitenant = new VerifyMessageId("IsolatedModuleCannotUseMultitenant");
    public static readonly VerifyMessageId RepeatedMetadata = new VerifyMessageId("RepeatedMetadata");
    public static readonly VerifyMessageId SEOInvalidPageNameChars = new VerifyMessageId("SEOInvalidPageNameChars");
    public static readonly VerifyMessageId SEODuplicatedPageName = new VerifyMessageId("SEODuplicatedPageName");
    public static readonly VerifyMessageId SEOInvalidParamsOrder = new VerifyMessageId("SEOInvalidParamsOrder");
    public static readonly VerifyMessageId SEOInvalidPageNamePattern = new VerifyMessageId("SEOInvalidPageNamePattern");
    public static readonly VerifyMessageId SEOInvalidPageNameDoubleSlash = new VerifyMessageId("SEOInvalidPageNameDoubleSlash");
    public static readonly VerifyMessageId SEODefaultScreenPageRule = new VerifyMessageId("SEODefaultScreenPageRule");
    public static readonly VerifyMessageId SEOReservedNamePageRule = new VerifyMessageId("SEOReservedNamePageRule");
    public static readonly VerifyMessageId FlowThemeTooBigForEmails = new VerifyMessageId("FlowThemeTooBigForEmails");
    public static readonly VerifyMessageId EmailScreen_UnsupportedLocalVariableType = new VerifyMessageId("EmailScreen_UnsupportedLocalVariableType");
    public static readonly VerifyMessageId StaticEntityDuplicatedRecord = new VerifyMessageId("StaticEntityDuplicatedRecord");
    public static readonly VerifyMessageId StaticEntityAmbiguousRecord = new VerifyMessageId("StaticEntityAmbiguousRecord");
    /// <summary>
    /// The five MultiTenant ids from here down are separate instances. Parse maps each only from
    /// its own exact literal.
    /// </summary>
    public static readonly VerifyMessageId ModelFeature_MultiTenant_Removed_ESpace = new VerifyMessageId("ModelFeature_MultiTenant_Removed_ESpace");
    public static readonly VerifyMessageId ModelFeature_MultiTenant_Removed_Entity = new VerifyMessageId("ModelFeature_MultiTenant_Removed_Entity");
    public static readonly VerifyMessageId ModelFeature_MultiTenant_Removed_SiteProperty = new VerifyMessageId("ModelFeature_MultiTenant_Removed_SiteProperty");
    public static readonly VerifyMessageId ModelFeature_MultiTenant_Removed_Timer = new VerifyMessageId("ModelFeature_MultiTenant_Removed_Timer");
    public static readonly VerifyMessageId ModelFeature_MultiTenant_Removed = new VerifyMessageId("ModelFeature_MultiTenant_Removed");
    public static readonly VerifyMessageId ModelFeature_TraditionalWeb_Removed = new VerifyMessageId("ModelFeature_TraditionalWeb_Removed");
    /// <summary>
    /// The last declared instance. An id added after it needs its own case in Parse, or Parse
    /// returns null for the new string. It must also stay above LuvlyMessages if the set is to
    /// contain it.
    /// </summary>
    public static readonly VerifyMessageId ModelFeature_DeleteRuleOnSystemReferences_Removed = new VerifyMessageId("ModelFeature_DeleteRuleOnSystemReferences_Removed");

  /// <summary>
  /// Static field initializers run in textual order, so all sixteen instances listed here already
  /// exist when this set is built. If this declaration moved above them, the set would hold nulls
  /// and RequiresLUV would return false for those ids. The set uses the overridden GetHashCode and
  /// Equals, so lookups match by id string.
  /// </summary>
  private static readonly HashSet<VerifyMessageId> LuvlyMessages = new HashSet<VerifyMessageId>(new VerifyMessageId[] {
      EntityActionClientSide,
      ServerActionInAnonymousScreen,
      InvalidVariable_SitePropertyInLib,
      ExpressionUnknownAttribute,
      InvalidFormat,
      SQL_InputParameterPropagation,
      AdvancedQuery_AuroraLikeWarning,
      InvalidNRBlockWithNavigations,
      InvalidPublicScreenInMobileType,
      InvalidMobileNRBlockWithNavigations,
      AssertFailure_CustomClient,
      InvalidDatabaseType,
      SQLInjectionInvalidReplace,
      SQLInjectionInvalidEncodeSQL,
      DeprecatedVerifySqlLiteral,
      DeprecatedVerifyJavascriptLiteral
  });
   
  /// <summary>
  /// Returns the raw id without the prefix ToString adds. For example, Verify_OK.Id is "Verify_OK",
  /// and Parse(x.Id) gives back x for every instance.
  /// </summary>
  public string Id => messageId;

  /// <summary>
  /// Private, so only the field initializers above call it, each with a non-null literal. No other
  /// path creates an instance.
  /// </summary>
  private VerifyMessageId(string messageId) {
    this.messageId = messageId;
  }

  /// <summary>
  /// Prefixes the type name, so Verify_Errors prints as "VerifyMessageId.Verify_Errors". Pass Id
  /// rather than this string to Parse, because Parse returns null for the prefixed form.
  /// </summary>
  public override string ToString() {
    return "VerifyMessageId." + messageId;
  }

  /// <summary>
  /// Hashes only the id string, which keeps it consistent with Equals. The HashSet in LuvlyMessages
  /// depends on that pairing to find members.
  /// </summary>
  public override int GetHashCode() {
    return messageId.GetHashCode();
  }

  /// <summary>
  /// The as-cast yields null for a null argument or an object of any other type. Such arguments
  /// compare unequal instead of throwing.
  /// </summary>
  public override bool Equals(object obj) {
    VerifyMessageId other = obj as VerifyMessageId;
    // The string == operator compares ordinally and case-sensitively, so "Verify_OK" and
    // "verify_ok" would not match.
    return other != null
        && messageId == other.messageId;
  }

  /// <summary>
  /// An explicit interface member, reachable only through a MessageId reference. It supplies the
  /// per-instance key, which is simply the id itself.
  /// </summary>
  string MessageId.IdInResourceBaseName {
    get { return messageId; }
  }

  /// <summary>
  /// Every instance reports this same base name, so instances differ only in the key returned by
  /// IdInResourceBaseName.
  /// </summary>
  string MessageId.ResourcesBaseName {
    get {
      return "ServiceStudio.Framework.Verify.Generated.VerifyMessageIdResources.Generated";
    }
  }

  /// <summary>
  /// Returns true for the sixteen instances in LuvlyMessages and false for every other one. A null
  /// argument also gives false, because the set holds no null entry.
  /// </summary>
  public static bool RequiresLUV(VerifyMessageId msgId)
  {
    return LuvlyMessages.Contains(msgId);
  }
  
  /// <summary>
  /// Maps an id string back to its shared instance, so the result can be compared to the static
  /// fields by reference as well as with Equals. Matching is exact and case-sensitive. A prefixed
  /// string from ToString, a differently cased id, or any unlisted text returns null, so callers
  /// must check for null.
  /// </summary>
  public static VerifyMessageId Parse(string messageId)
  {
    // A switch on a null string matches no case label and falls through to the final return.
    // Parse(null) therefore returns null rather than throwing.
    switch (messageId)
    {
        // The cases follow the field declarations one for one and in the same order, so
        // Parse(x.Id) returns x for every instance above.
        case "Verify_OK":
            return Verify_OK;
        case "Verify_Warnings":
            return Verify_Warnings;
        case "Verify_Errors":
            return Verify_Errors;
        case "Verify_ErrorsAndWarnings":
            return Verify_ErrorsAndWarnings;
        // Parsing "UnknownMessage" yields that named instance. This is not the null returned for
        // strings with no case.
        case "UnknownMessage":
            return UnknownMessage;
        case "HiddenWarnings":
            return HiddenWarnings;
        case "Reminder":
            return Reminder;
        // The literal must keep both underscores to match.
        case "notImplementedInAS__property":
            return notImplementedInAS__property;
        case "UnusedCustomStructure":
            return UnusedCustomStructure;
        case "UnusedElement":
            return UnusedElement;
        case "UnusedArgument":
            return UnusedArgument;
        case "UnusedReferenceParameterArgument":
            return UnusedReferenceParameterArgument;
        case "UnusedEventHandler":
            return UnusedEventHandler;
        case "UnusedPlaceholderArgument":
            return UnusedPlaceholderArgument;
        case "UnusedOnNotify":
            return UnusedOnNotify;
        case "UnusedLink":
            return UnusedLink;
        case "UnusedOutcomeLink":
            return UnusedOutcomeLink;
        case "UnusedOnSkip":
            return UnusedOnSkip;
        case "UnusedScreenData":
            return UnusedScreenData;
        case "UnusedAction":
            return UnusedAction;
        case "UnusedRecordLiteralField":
            return UnusedRecordLiteralField;
        case "UnusedUserAction":
            return UnusedUserAction;
        case "UnusedResource":
            return UnusedResource;
        case "InvalidErrorHandler_AbortTrans":
            return InvalidErrorHandler_AbortTrans;
        case "InvalidErrorHandler_Log":
            return InvalidErrorHandler_Log;
        case "InvalidFlow_BadErrHandlerPermission":
            return InvalidFlow_BadErrHandlerPermission;
        case "InvalidFlow_BadErrHandlerScreen":
            return InvalidFlow_BadErrHandlerScreen;
        case "InvalidFlow_BadErrHandlerPath":
            return InvalidFlow_BadErrHandlerPath;
        case "InvalidProperty_URLQuotes":
            return InvalidProperty_URLQuotes;
        case "WebBlock_CustomEventNotTriggered":
            return WebBlock_CustomEventNotTriggered;
        case "InvalidFlow_MalformedAction":
            return InvalidFlow_MalformedAction;
        case "InvalidFlow_NoStart":
            return InvalidFlow_NoStart;
        case "InvalidFlow_UnreachableNode":
            return InvalidFlow_UnreachableNode;
        case "InvalidFlow_TooManyNodes":
            return InvalidFlow_TooManyNodes;
        case "RequiredConnector_In":
            return RequiredConnector_In;
        case "RequiredConnector_Out":
            return RequiredConnector_Out;
        case "InvalidFlow_BadForEach":
            return InvalidFlow_BadForEach;
        case "InvalidFlow_NoOtherwise":
            return InvalidFlow_NoOtherwise;
        case "InvalidErrorHandler_MultiHandler":
            return InvalidErrorHandler_MultiHandler;
        case "InvalidFlow_BadLinkCondition":
            return InvalidFlow_BadLinkCondition;
        case "Entity_SuggestPartialUpdateBehavior":
            return Entity_SuggestPartialUpdateBehavior;
        case "Entity_SuggestPartialUpdateBehavior_Many":
            return Entity_SuggestPartialUpdateBehavior_Many;
        case "Entity_SuggestPartialUpdateBehavior_Text":
            return Entity_SuggestPartialUpdateBehavior_Text;
        case "RecordListParameter":
            return RecordListParameter;
        case "BinaryDataParameter":
            return BinaryDataParameter;
        case "NonBasicRecordParameter":
            return NonBasicRecordParameter;
        case "RecordListSessionVariable":
            return RecordListSessionVariable;
        case "BinaryDataSessionVariable":
            return BinaryDataSessionVariable;
        case "NonBasicRecordSessionVariable":
            return NonBasicRecordSessionVariable;
        case "UnallowedTypeForClientVariable":
            return UnallowedTypeForClientVariable;
        case "ClientSystemAction_NotExecutable":
            return ClientSystemAction_NotExecutable;
        case "SplashScreen_ServerInteraction":
            return SplashScreen_ServerInteraction;
        case "ConsecutiveServerInteractions":
            return ConsecutiveServerInteractions;
        case "IteratedServerInteraction":
            return IteratedServerInteraction;
        case "ClientActionWithServerRequestsOnLifecycleEvent":
            return ClientActionWithServerRequestsOnLifecycleEvent;
        case "Block_ClientActionWithServerRequestsOnLifecycleEvent":
            return Block_ClientActionWithServerRequestsOnLifecycleEvent;
        case "JSNodeTooLarge":
            return JSNodeTooLarge;
        case "ImageTooBig":
            return ImageTooBig;
        case "ImplicitSelfUserProvider":
            return ImplicitSelfUserProvider;
        case "EntityActionInsideLoop":
            return EntityActionInsideLoop;
        // Returns the instance held in LuvlyMessages, so RequiresLUV on the result is true.
        case "EntityActionClientSide":
            return EntityActionClientSide;
        // Returns a LuvlyMessages member, so RequiresLUV on the result is true.
        case "ServerActionInAnonymousScreen":
            return ServerActionInAnonymousScreen;
        case "ClientActionWithVariablesUsedInScreenDataOnLifecycleEvent":
            return ClientActionWithVariablesUsedInScreenDataOnLifecycleEvent;
        case "ClientActionWithScreenDataAccessesOnLifecycleEvent":
            return ClientActionWithScreenDataAccessesOnLifecycleEvent;
        case "ClientActionWithModelAssignmentOnLifecycleEvent":
            return ClientActionWithModelAssignmentOnLifecycleEvent;
        case "SelfRefreshingAggregate":
            return SelfRefreshingAggregate;
        case "InvalidEntity_OneBin":
            return InvalidEntity_OneBin;
        case "InvalidEntity_OneAuto":
            return InvalidEntity_OneAuto;
        case "InvalidEntity_OnlyAuto":
            return InvalidEntity_OnlyAuto;
        case "InvalidEntity_MultiID":
            return InvalidEntity_MultiID;
        case "InvalidEntity_OneAttr":
            return InvalidEntity_OneAttr;
        case "InvalidEntity_DifferentTenantIds":
            return InvalidEntity_DifferentTenantIds;
        case "InvalidEntity_IdType":
            return InvalidEntity_IdType;
        case "ErrorExtensionActionParameterRecordType":
            return ErrorExtensionActionParameterRecordType;
        case "InvalidEntity_StaticId":
            return InvalidEntity_StaticId;
        case "InvalidEntity_ProcessEventsWithNoId":
            return InvalidEntity_ProcessEventsWithNoId;
        case "InvalidEntity_StaticAttrType":
            return InvalidEntity_StaticAttrType;
        case "InvalidEntity_IsActive":
            return InvalidEntity_IsActive;
        case "InvalidEntity_OrderBy":
            return InvalidEntity_OrderBy;
        case "InvalidEntity_Label":
            return InvalidEntity_Label;
        case "StaticEntityInWebReference":
            return StaticEntityInWebReference;
        case "InvalidEntityIdentifierInWebReference":
            return InvalidEntityIdentifierInWebReference;
        case "InvalidAttribute_BadDeleteRule":
            return InvalidAttribute_BadDeleteRule;
        case "InvalidAttribute_BadExternalRule":
            return InvalidAttribute_BadExternalRule;
        case "InvalidPrimaryKey_BadType":
            return InvalidPrimaryKey_BadType;
        case "InvalidRestrictedForeignKey":
            return InvalidRestrictedForeignKey;
        case "InvalidAttribute_EntRefWithoutIdx":
            return InvalidAttribute_EntRefWithoutIdx;
        case "InvalidAttribute_BadExternalEntIDRule":
            return InvalidAttribute_BadExternalEntIDRule;
        case "InvalidAttribute_DatabaseUsingLocalStorageIdentifier":
            return InvalidAttribute_DatabaseUsingLocalStorageIdentifier;
        case "InvalidAttribute_NameReservedInLocalStorage":
            return InvalidAttribute_NameReservedInLocalStorage;
        case "InvalidAttribute_BadAutoNumber":
            return InvalidAttribute_BadAutoNumber;
        case "InvalidAttribute_BadReferenceToSyntheticEntity":
            return InvalidAttribute_BadReferenceToSyntheticEntity;
        case "InvalidStructure_NoAttr":
            return InvalidStructure_NoAttr;
        case "InvalidAttribute_RefCycle":
            return InvalidAttribute_RefCycle;
        case "InvalidAttribute_ObjectRecord":
            return InvalidAttribute_ObjectRecord;
        case "InvalidAnonymousStructure_NoAttr":
            return InvalidAnonymousStructure_NoAttr;
        case "InvalidAttribute_SameNameInJSON":
            return InvalidAttribute_SameNameInJSON;
        case "notImplementedInAS__Type":
            return notImplementedInAS__Type;
        case "RequiredCookiesProperty":
            return RequiredCookiesProperty;
        case "InvalidPropertyValue_PropNoMore":
            return InvalidPropertyValue_PropNoMore;
        case "InvalidPropertyValue_PropAtLeast":
            return InvalidPropertyValue_PropAtLeast;
        case "InvalidPropertyValue_DefaultValue":
            return InvalidPropertyValue_DefaultValue;
        case "InvalidPropertyValue_Units":
            return InvalidPropertyValue_Units;
        case "InvalidGridUnitsOutsideGrid":
            return InvalidGridUnitsOutsideGrid;
        case "GridSingleDimensionOverflow":
            return GridSingleDimensionOverflow;
        case "GridDimensionsOverflow":
            return GridDimensionsOverflow;
        case "GridMismatch":
            return GridMismatch;
        case "ExpressionRequiredExpression":
            return ExpressionRequiredExpression;
        case "ArgumentRequiredExpression":
            return ArgumentRequiredExpression;
        case "AttributeMappingRequiredExpression":
            return AttributeMappingRequiredExpression;
        case "RecordLiteralFieldRequiredExpression":
            return RecordLiteralFieldRequiredExpression;
        case "ReferenceParameterArgumentRequiredExpression":
            return ReferenceParameterArgumentRequiredExpression;
        case "EventHandlerRequiredAction":
            return EventHandlerRequiredAction;
        case "EventHandlerMissingParam":
            return EventHandlerMissingParam;
        case "EventHandlerNotRequiredParam":
            return EventHandlerNotRequiredParam;
        case "RequiredPropertyValue_Property":
            return RequiredPropertyValue_Property;
        case "RequiredPropertyValue_PropertyIn":
            return RequiredPropertyValue_PropertyIn;
        case "RequiredPropertyValue_PropertyIn_WithPrevious":
            return RequiredPropertyValue_PropertyIn_WithPrevious;
        case "InvalidOptionalPropertyValue_PropertyIn_WithPrevious":
            return InvalidOptionalPropertyValue_PropertyIn_WithPrevious;
        case "InvalidPropertyValue_PropBigger":
            return InvalidPropertyValue_PropBigger;
        case "InvalidPropertyValue_PropBiggerThan":
            return InvalidPropertyValue_PropBiggerThan;
        case "InvalidPropertyValue_PropSmaller":
            return InvalidPropertyValue_PropSmaller;
        case "InvalidPropertyValue_PropRange":
            return InvalidPropertyValue_PropRange;
        case "InvalidPropertyValue_PropNumeric":
            return InvalidPropertyValue_PropNumeric;
        case "InvalidPropertyValue_PropNumericIn":
            return InvalidPropertyValue_PropNumericIn;
        case "InvalidVariable_UnknownVar":
            return InvalidVariable_UnknownVar;
        case "InvalidVariable_UnknownVarIn":
            return InvalidVariable_UnknownVarIn;
        case "InvalidVariable_UnknownObjInVar":
            return InvalidVariable_UnknownObjInVar;
        // The parsed result is a LuvlyMessages member.
        case "InvalidVariable_SitePropertyInLib":
            return InvalidVariable_SitePropertyInLib;
        case "InvalidTransition_Property":
            return InvalidTransition_Property;
        case "InvalidDefaultScreen_Property":
            return InvalidDefaultScreen_Property;
        case "ExpressionInvalidExpressionType":
            return ExpressionInvalidExpressionType;
        case "ExpressionInvalidExpressionTypeWithTypeConversion":
            return ExpressionInvalidExpressionTypeWithTypeConversion;
        case "ParserExpressionOverflow":
            return ParserExpressionOverflow;
        case "ParserOutputOverflow":
            return ParserOutputOverflow;
        case "ParserOverflow":
            return ParserOverflow;
        case "ParserUnexpectedElement":
            return ParserUnexpectedElement;
        case "ExpressionComparingDifferentIdentifiers":
            return ExpressionComparingDifferentIdentifiers;
        case "ExpressionDateOverflow":
            return ExpressionDateOverflow;
        case "ExpressionDecimalOverflow":
            return ExpressionDecimalOverflow;
        case "ExpressionDivisionByZero":
            return ExpressionDivisionByZero;
        case "OperatorIncompatibleTypes":
            return OperatorIncompatibleTypes;
        case "OperatorInvalidBinaryComparison":
            return OperatorInvalidBinaryComparison;
        case "ExpressionBinaryComparisonInDatabase":
            return ExpressionBinaryComparisonInDatabase;
        case "UnaryOperatorIncompatibleType":
            return UnaryOperatorIncompatibleType;
        case "ExpressionIndexNotInteger":
            return ExpressionIndexNotInteger;
        case "ExpressionIntegerOverflow":
            return ExpressionIntegerOverflow;
        case "ExpressionLongIntegerOverflow":
            return ExpressionLongIntegerOverflow;
        case "ExpressionInvalidRecordType":
            return ExpressionInvalidRecordType;
        case "ExpressionInvalidIndex":
            return ExpressionInvalidIndex;
        case "ExpressionInvalidVariableType":
            return ExpressionInvalidVariableType;
        case "ExpressionNotBooleanQueryCondition":
            return ExpressionNotBooleanQueryCondition;
        case "ExpressionTimeOverflow":
            return ExpressionTimeOverflow;
        case "ExpressionUnknownObject":
            return ExpressionUnknownObject;
        case "ExpressionUnknownFunction":
            return ExpressionUnknownFunction;
        case "ExpressionWrongNumberArguments":
            return ExpressionWrongNumberArguments;
        case "ExpressionInvalidParameter":
            return ExpressionInvalidParameter;
        case "ExpressionInvalidOptionalParameter":
            return ExpressionInvalidOptionalParameter;
        case "ExpressionDuplicateParameter":
            return ExpressionDuplicateParameter;
        case "ExpressionDuplicateAttribute":
            return ExpressionDuplicateAttribute;
        case "InvalidPropertyValue_WrongWidgetUse":
            return InvalidPropertyValue_WrongWidgetUse;
        case "InvalidPropertyValue_InvalidNull":
            return InvalidPropertyValue_InvalidNull;
        case "InvalidPropertyValue_Length":
            return InvalidPropertyValue_Length;
        case "InvalidPropertyValue_Decimals":
            return InvalidPropertyValue_Decimals;
        case "InvalidPropertyValue_NotLiteral":
            return InvalidPropertyValue_NotLiteral;
        case "InvalidPropertyValue_NotInteger":
            return InvalidPropertyValue_NotInteger;
        case "InvalidAttributePropertyValue_PropBigger":
            return InvalidAttributePropertyValue_PropBigger;
        case "InvalidAttributePropertyValue_PropSmaller":
            return InvalidAttributePropertyValue_PropSmaller;
        case "InvalidAttributePropertyValue_InvalidDecimals":
            return InvalidAttributePropertyValue_InvalidDecimals;
        case "ExpressionUnexpectedExpresssionType":
            return ExpressionUnexpectedExpresssionType;
        case "ExpressionShouldBeEscaped":
            return ExpressionShouldBeEscaped;
        case "InvalidCSSStyle":
            return InvalidCSSStyle;
        case "InvalidSpecialVariableType":
            return InvalidSpecialVariableType;
        case "ExpressionMissingTypeConversion":
            return ExpressionMissingTypeConversion;
        case "OutdatedTypeConversionMapping":
            return OutdatedTypeConversionMapping;
        case "InvalidPropertyValue_UnsupportedInputVariableType":
            return InvalidPropertyValue_UnsupportedInputVariableType;
        case "InvalidPropertyValue_UnsupportedJSNodeInputVariableType":
            return InvalidPropertyValue_UnsupportedJSNodeInputVariableType;
        case "InvalidPropertyValue_UnsupportedJSNodeOutputVariableType":
            return InvalidPropertyValue_UnsupportedJSNodeOutputVariableType;
        case "DeprecatedSessionExceptionMessage":
            return DeprecatedSessionExceptionMessage;
        case "DeprecatedThemeErrorHandler":
            return DeprecatedThemeErrorHandler;
        case "InvalidPropertyValue_UnsupportedOutputVariableType":
            return InvalidPropertyValue_UnsupportedOutputVariableType;
        case "InvalidPropertyValue_AttachmentNotAllowedInPublicElement":
            return InvalidPropertyValue_AttachmentNotAllowedInPublicElement;
        case "InvalidRestrictedDataSourceAggregate":
            return InvalidRestrictedDataSourceAggregate;
        case "InvalidRestrictedDataSourceCombobox":
            return InvalidRestrictedDataSourceCombobox;
        // The parsed result is a LuvlyMessages member, so RequiresLUV is true for it.
        case "ExpressionUnknownAttribute":
            return ExpressionUnknownAttribute;
        // Returns a LuvlyMessages member as well.
        case "InvalidFormat":
            return InvalidFormat;
        case "OtherScreenDataSourceListUseNotAllowed":
            return OtherScreenDataSourceListUseNotAllowed;
        case "SitePropertyDefaultValueTooLarge":
            return SitePropertyDefaultValueTooLarge;
        case "InvalidPropertyValue_UseCookies":
            return InvalidPropertyValue_UseCookies;
        case "InvalidParameter_Phone":
            return InvalidParameter_Phone;
        case "MaxLengthWarn":
            return MaxLengthWarn;
        case "InvalidSMSComPat_BadComPatSentence":
            return InvalidSMSComPat_BadComPatSentence;
        case "InvalidSMSComPat_BadPipe":
            return InvalidSMSComPat_BadPipe;
        case "InvalidSMSComPat_BadPatSentence":
            return InvalidSMSComPat_BadPatSentence;
        case "InvalidSMSComPat_BadText":
            return InvalidSMSComPat_BadText;
        case "InvalidSMSComPat_BadSyntax":
            return InvalidSMSComPat_BadSyntax;
        case "InvalidSMSComPat_BadRegExp":
            return InvalidSMSComPat_BadRegExp;
        case "InvalidFunction_WrongOutputParameters":
            return InvalidFunction_WrongOutputParameters;
        case "UserActionWontBeCached_NonSerializableParameters":
            return UserActionWontBeCached_NonSerializableParameters;
        case "InvalidInputsInActionFlow_Cache":
            return InvalidInputsInActionFlow_Cache;
        case "InvalidOutputsInActionFlow_Cache":
            return InvalidOutputsInActionFlow_Cache;
        case "InvalidEntityActionInActionFlow_Cache":
            return InvalidEntityActionInActionFlow_Cache;
        case "InvalidFunction_UnsupportedLocalStorage":
            return InvalidFunction_UnsupportedLocalStorage;
        case "InvalidFunction_UnsupportedAsyncJSNode":
            return InvalidFunction_UnsupportedAsyncJSNode;
        case "InvalidFunction_UnsupportedExecuteAction":
            return InvalidFunction_UnsupportedExecuteAction;
        case "InvalidFunction_UnsupportedSystemAction":
            return InvalidFunction_UnsupportedSystemAction;
        case "InvalidFunction_UnsupportedServerAction":
            return InvalidFunction_UnsupportedServerAction;
        case "InvalidClientAction_UnsupportedParameterType":
            return InvalidClientAction_UnsupportedParameterType;
        case "SQL_ColumnsMismatch":
            return SQL_ColumnsMismatch;
        case "SQL_Enumeration":
            return SQL_Enumeration;
        case "SQL_ExpandInlineNotValidated":
            return SQL_ExpandInlineNotValidated;
        case "SQL_WildcardNotValidated":
            return SQL_WildcardNotValidated;
        case "SQL_WrongMapping":
            return SQL_WrongMapping;
        case "InvalidSQL_NoSpaces":
            return InvalidSQL_NoSpaces;
        case "InvalidSQL_ReservedPrefix":
            return InvalidSQL_ReservedPrefix;
        case "InvalidSQL_NotIsolatedParameter":
            return InvalidSQL_NotIsolatedParameter;
        case "InvalidSQL_NotIsolatedParameterError":
            return InvalidSQL_NotIsolatedParameterError;
        case "InvalidSQL_UnknownAttribute":
            return InvalidSQL_UnknownAttribute;
        case "SQL_TenantId_wo_show_tenant_id":
            return SQL_TenantId_wo_show_tenant_id;
        case "InvalidSQL_UnknownEntity":
            return InvalidSQL_UnknownEntity;
        case "InvalidSQL_ClientEntity":
            return InvalidSQL_ClientEntity;
        case "InvalidSQL_UnknownParam":
            return InvalidSQL_UnknownParam;
        case "InvalidQueryParam_InlineNotText":
            return InvalidQueryParam_InlineNotText;
        case "SQL_Unrecognized":
            return SQL_Unrecognized;
        case "SQL_InvalidUpdateReadOnly":
            return SQL_InvalidUpdateReadOnly;
        case "SQL_InvalidQueryForCount":
            return SQL_InvalidQueryForCount;
        case "InvalidRestrictedEntityInSQL":
            return InvalidRestrictedEntityInSQL;
        // Returns a LuvlyMessages member.
        case "SQL_InputParameterPropagation":
            return SQL_InputParameterPropagation;
        case "InvalidSQL_NoOutputStructure":
            return InvalidSQL_NoOutputStructure;
        case "MaxRecordsMismatch":
            return MaxRecordsMismatch;
        case "InputMandatoryMismatch":
            return InputMandatoryMismatch;
        case "InputMaxLengthMismatch_Input":
            return InputMaxLengthMismatch_Input;
        case "InputMaxLengthMismatch_InputPass":
            return InputMaxLengthMismatch_InputPass;
        case "InvalidPropertySelection_SpecialSpecified":
            return InvalidPropertySelection_SpecialSpecified;
        case "RedundantWithWithout":
            return RedundantWithWithout;
        case "ForEachMismatch":
            return ForEachMismatch;
        // Returns a LuvlyMessages member.
        case "AdvancedQuery_AuroraLikeWarning":
            return AdvancedQuery_AuroraLikeWarning;
        case "AmbiguousRelationsQuery":
            return AmbiguousRelationsQuery;
        case "CrossJoinQuery":
            return CrossJoinQuery;
        case "QueryEntitiesFromMixedConnectionsError":
            return QueryEntitiesFromMixedConnectionsError;
        case "InvalidQuery_BadCondition":
            return InvalidQuery_BadCondition;
        case "InvalidQuery_NoEntity":
            return InvalidQuery_NoEntity;
        case "InvalidOrderBy_OrderByParam":
            return InvalidOrderBy_OrderByParam;
        case "RequiredPropertyValue_Attribute":
            return RequiredPropertyValue_Attribute;
        case "InvalidPropertyValue_IDProperty":
            return InvalidPropertyValue_IDProperty;
        case "InvalidPropertyValue_AttrBinary":
            return InvalidPropertyValue_AttrBinary;
        case "InvalidPropertyValue_AutoResizeAndSizes":
            return InvalidPropertyValue_AutoResizeAndSizes;
        case "RequiredPropertyValue_Filename":
            return RequiredPropertyValue_Filename;
        case "RequiredPropertyValue_ID":
            return RequiredPropertyValue_ID;
        case "RequiredPropertyValue_URL":
            return RequiredPropertyValue_URL;
        case "InvalidVariable_MultiWidgetWarning":
            return InvalidVariable_MultiWidgetWarning;
        case "InvalidVariable_MultiWidget":
            return InvalidVariable_MultiWidget;
        case "InvalidPropertyValue_NoCache":
            return InvalidPropertyValue_NoCache;
        case "UnsubmitableInputs_NoLinks":
            return UnsubmitableInputs_NoLinks;
        case "InvalidRecursiveContent":
            return InvalidRecursiveContent;
        case "InvalidDestination_Link":
            return InvalidDestination_Link;
        case "NamedWidgetRequired":
            return NamedWidgetRequired;
        case "MissingWidgetContent":
            return MissingWidgetContent;
        case "MissingContent":
            return MissingContent;
        case "InputIteratedWrongVariable":
            return InputIteratedWrongVariable;
        case "ReferenceParameterArgumentIteratedWrongVariable":
            return ReferenceParameterArgumentIteratedWrongVariable;
        case "ScreenActionOutputsIgnored":
            return ScreenActionOutputsIgnored;
        case "NoWidgetContent":
            return NoWidgetContent;
        case "InvalidWebBlockInEmail_Widgets":
            return InvalidWebBlockInEmail_Widgets;
        case "InvalidWebBlockInEmail_OnNotify":
            return InvalidWebBlockInEmail_OnNotify;
        case "InvalidProperty_SourceEntity":
            return InvalidProperty_SourceEntity;
        case "InvalidProperty_SourceAttribute":
            return InvalidProperty_SourceAttribute;
        case "InvalidPropertySelection_SelRequires":
            return InvalidPropertySelection_SelRequires;
        case "InvalidPropertySelection_CustomRequires":
            return InvalidPropertySelection_CustomRequires;
        case "InvalidPropertySelection_VarFilled":
            return InvalidPropertySelection_VarFilled;
        case "RequiredVariable_Attribute":
            return RequiredVariable_Attribute;
        case "InvalidPropertySelection_EntityNoPrimKey":
            return InvalidPropertySelection_EntityNoPrimKey;
        case "InvalidPropertySelection_ListBox_SourceAttr":
            return InvalidPropertySelection_ListBox_SourceAttr;
        case "InvalidPropertySelection_ListBox_ActiveAttr":
            return InvalidPropertySelection_ListBox_ActiveAttr;
        case "InvalidPublic_ActionParameterNotPublic":
            return InvalidPublic_ActionParameterNotPublic;
        case "InvalidPublic_WebBlockParameterNotPublic":
            return InvalidPublic_WebBlockParameterNotPublic;
        case "InvalidPublic_WebBlockEventParameterNotPublic":
            return InvalidPublic_WebBlockEventParameterNotPublic;
        case "InvalidPublic_AttributeNotPublic":
            return InvalidPublic_AttributeNotPublic;
        case "InvalidPublic_ScreenInputRecordList":
            return InvalidPublic_ScreenInputRecordList;
        case "InvalidPublic_ScreenInputRecord":
            return InvalidPublic_ScreenInputRecord;
        case "InvalidPublic_ThemeImageNotPublic":
            return InvalidPublic_ThemeImageNotPublic;
        case "InvalidPublic_ThemeWebBlockNotPublic":
            return InvalidPublic_ThemeWebBlockNotPublic;
        case "InvalidPublic_ThemeOnExceptionNotPublic":
            return InvalidPublic_ThemeOnExceptionNotPublic;
        case "InvalidPublic_ThemeBaseThemeNotPublic":
            return InvalidPublic_ThemeBaseThemeNotPublic;
        case "InvalidRefecenceInSystemESpace":
            return InvalidRefecenceInSystemESpace;
        case "InvalidPublicNRBlock":
            return InvalidPublicNRBlock;
        // This case and the next two return LuvlyMessages members. The case just above, for
        // InvalidPublicNRBlock, does not.
        case "InvalidNRBlockWithNavigations":
            return InvalidNRBlockWithNavigations;
        case "InvalidPublicScreenInMobileType":
            return InvalidPublicScreenInMobileType;
        case "InvalidMobileNRBlockWithNavigations":
            return InvalidMobileNRBlockWithNavigations;
        case "BridaNiaJavascriptNamespaceUsage":
            return BridaNiaJavascriptNamespaceUsage;
        case "BridaNiaJQueryUsage":
            return BridaNiaJQueryUsage;
        case "JQueryVersion_ProducerUsingNewer":
            return JQueryVersion_ProducerUsingNewer;
        case "JQueryVersion_ProducerUsingOlder":
            return JQueryVersion_ProducerUsingOlder;
        case "JQueryVersion_ProducerNotApplicable":
            return JQueryVersion_ProducerNotApplicable;
        case "JQueryVersion_DeprecatedVersion":
            return JQueryVersion_DeprecatedVersion;
        case "ParserExpectedElement":
            return ParserExpectedElement;
        case "ParserUnterminatedStringLiteral":
            return ParserUnterminatedStringLiteral;
        case "ParserFunctionsOverflow":
            return ParserFunctionsOverflow;
        case "InvalidIdentifier":
            return InvalidIdentifier;
        case "UnlinkedOutcome":
            return UnlinkedOutcome;
        case "InvalidProcessEntity":
            return InvalidProcessEntity;
        case "MissingEntityFilter":
            return MissingEntityFilter;
        case "OnlyImplicitCanBeMandatoryProcess":
            return OnlyImplicitCanBeMandatoryProcess;
        case "OnlyImplicitCanBeMandatoryActivity":
            return OnlyImplicitCanBeMandatoryActivity;
        case "InvalidActivityEntity":
            return InvalidActivityEntity;
        case "ProcessMissingInboxDetail":
            return ProcessMissingInboxDetail;
        case "ParentOfPublicActivityMustBePublic":
            return ParentOfPublicActivityMustBePublic;
        case "InvalidEntityIndex_NoAttr":
            return InvalidEntityIndex_NoAttr;
        case "InvalidEntityIndex_DupIndexes":
            return InvalidEntityIndex_DupIndexes;
        case "InvalidEntityIndex_LongText":
            return InvalidEntityIndex_LongText;
        case "InvalidEntityIndex_NoBinary":
            return InvalidEntityIndex_NoBinary;
        case "RepeatedLocale":
            return RepeatedLocale;
        case "InvalidParameter_Attr":
            return InvalidParameter_Attr;
        case "InvalidParameter_NoBinary":
            return InvalidParameter_NoBinary;
        case "InvalidParameter_NoBinaryEnt":
            return InvalidParameter_NoBinaryEnt;
        case "InvalidParameter_NoNestedRecord":
            return InvalidParameter_NoNestedRecord;
        case "InvalidParameter_NoRecord":
            return InvalidParameter_NoRecord;
        case "DisconnectedDestination":
            return DisconnectedDestination;
        case "InvalidParameter_InLink":
            return InvalidParameter_InLink;
        case "InvalidParameter_InButton":
            return InvalidParameter_InButton;
        case "InvalidPublic_BlockLinkParameterType":
            return InvalidPublic_BlockLinkParameterType;
        case "InvalidParameter_InEmailLink":
            return InvalidParameter_InEmailLink;
        case "VerticalSlideWithCurrentRow":
            return VerticalSlideWithCurrentRow;
        case "IgnoredAjaxRefresh":
            return IgnoredAjaxRefresh;
        case "IgnoredAjaxRefreshInEventHandler":
            return IgnoredAjaxRefreshInEventHandler;
        case "IgnoredInputFilenameContent":
            return IgnoredInputFilenameContent;
        case "InvalidHTMLAttribute_Replicated":
            return InvalidHTMLAttribute_Replicated;
        case "InvalidHTMLAttribute_Id":
            return InvalidHTMLAttribute_Id;
        case "InvalidHTMLAttribute_MustBeAnEvent":
            return InvalidHTMLAttribute_MustBeAnEvent;
        case "InvalidHTMLEvent_Replicated":
            return InvalidHTMLEvent_Replicated;
        case "InvalidHTMLEvent_MatchingAttribute":
            return InvalidHTMLEvent_MatchingAttribute;
        case "InvalidWebService_NoWebMethod":
            return InvalidWebService_NoWebMethod;
        case "AssertFailure_WebReference":
            return AssertFailure_WebReference;
        // Returns the one Assert id that RequiresLUV accepts.
        case "AssertFailure_CustomClient":
            return AssertFailure_CustomClient;
        case "AssertWarning_WebReference":
            return AssertWarning_WebReference;
        case "AssertFailure_WebService":
            return AssertFailure_WebService;
        case "AssertWarning_WebService":
            return AssertWarning_WebService;
        case "UsesOldStyleChoice":
            return UsesOldStyleChoice;
        case "CallbackMissingInput":
            return CallbackMissingInput;
        case "CallbackWrongInputType":
            return CallbackWrongInputType;
        case "CallbackMissingOutput":
            return CallbackMissingOutput;
        case "CallbackWrongOutputType":
            return CallbackWrongOutputType;
        case "ValidationsNotSupported":
            return ValidationsNotSupported;
        case "ValidationsRequired":
            return ValidationsRequired;
        case "TasksWithSubTaskCanNotHaveValidations":
            return TasksWithSubTaskCanNotHaveValidations;
        case "ActionsWithValidationsCanNotBeUDFs":
            return ActionsWithValidationsCanNotBeUDFs;
        case "EmptySubTask":
            return EmptySubTask;
        case "EmptyListItem":
            return EmptyListItem;
        case "EmptyTask":
            return EmptyTask;
        case "DescriptionMissing":
            return DescriptionMissing;
        case "InfoTasksShouldOnlyHaveOnHoverPointer":
            return InfoTasksShouldOnlyHaveOnHoverPointer;
        case "AutoAdvanceTasksShouldNotLookAsInfoTasks":
            return AutoAdvanceTasksShouldNotLookAsInfoTasks;
        case "PointersNotAllowedInTasksThatLookAsInfoTasks":
            return PointersNotAllowedInTasksThatLookAsInfoTasks;
        case "RecursiveTutorialBlocks":
            return RecursiveTutorialBlocks;
        case "InvalidTutorialType":
            return InvalidTutorialType;
        case "EmptyDataAssert":
            return EmptyDataAssert;
        case "RecursiveThemeHierarchy":
            return RecursiveThemeHierarchy;
        case "InvalidLayoutMissingPlacholdersListShowEdit":
            return InvalidLayoutMissingPlacholdersListShowEdit;
        case "InvalidLayoutMissingPlacholdersPopupsAndNormal":
            return InvalidLayoutMissingPlacholdersPopupsAndNormal;
        case "InvalidMenu":
            return InvalidMenu;
        case "NoErrorHandlingInTheme":
            return NoErrorHandlingInTheme;
        case "NoErrorHandlingInFlow":
            return NoErrorHandlingInFlow;
        case "NoErrorHandlingForAllExceptions":
            return NoErrorHandlingForAllExceptions;
        case "AllExceptionsInNonGlobalFlow":
            return AllExceptionsInNonGlobalFlow;
        case "EmptyOnExceptionHandler":
            return EmptyOnExceptionHandler;
        case "InvalidPropertyValue_DefaultValueBehavior":
            return InvalidPropertyValue_DefaultValueBehavior;
        case "InvalidValidationParent":
            return InvalidValidationParent;
        case "RequiresValidationParent":
            return RequiresValidationParent;
        case "InvalidJoinCondition_DuplicatedSource":
            return InvalidJoinCondition_DuplicatedSource;
        case "InvalidJoinCondition_InvalidSource":
            return InvalidJoinCondition_InvalidSource;
        case "InvalidAttribute_CircularDependency":
            return InvalidAttribute_CircularDependency;
        case "InvalidAttribute_SortConstantExpression":
            return InvalidAttribute_SortConstantExpression;
        case "InvalidAttribute_SortDuplicatedExpression":
            return InvalidAttribute_SortDuplicatedExpression;
        case "InvalidGroup_NoAttributeReference":
            return InvalidGroup_NoAttributeReference;
        case "InvalidGroup_NoAttributeReference_SameName":
            return InvalidGroup_NoAttributeReference_SameName;
        case "InvalidDataSet_AmbiguousRelations":
            return InvalidDataSet_AmbiguousRelations;
        case "InvalidDataSet_EntitiesFromMixedConnections":
            return InvalidDataSet_EntitiesFromMixedConnections;
        case "InvalidDataSet_NoEntity":
            return InvalidDataSet_NoEntity;
        case "InvalidDataSet_InvalidExecutionContext":
            return InvalidDataSet_InvalidExecutionContext;
        case "CrossJoinDataSet":
            return CrossJoinDataSet;
        case "InvalidArgumentForExternalFunction":
            return InvalidArgumentForExternalFunction;
        // Returns a LuvlyMessages member.
        case "InvalidDatabaseType":
            return InvalidDatabaseType;
        case "InvalidDataTypeInAggregation":
            return InvalidDataTypeInAggregation;
        case "InvalidDataSet_LocalEntitiesInServerAggregate":
            return InvalidDataSet_LocalEntitiesInServerAggregate;
        case "InvalidDataSet_ServerEntitiesInLocalAggregate":
            return InvalidDataSet_ServerEntitiesInLocalAggregate;
        case "DataSetMustBeRefreshed":
            return DataSetMustBeRefreshed;
        case "InvalidDataSet_InconsistentDependency":
            return InvalidDataSet_InconsistentDependency;
        case "InvalidDataSet_MultipleDependecy":
            return InvalidDataSet_MultipleDependecy;
        case "InvalidDataSet_LoopDependecy":
            return InvalidDataSet_LoopDependecy;
        case "OnDemandDataSetMustBeRefreshed":
            return OnDemandDataSetMustBeRefreshed;
        case "InvalidAggregateError":
            return InvalidAggregateError;
        case "InvalidScreenDataSet_ServerEntitiesNotAllowdInClient":
            return InvalidScreenDataSet_ServerEntitiesNotAllowdInClient;
        case "InvalidDataAction_NoOutputs":
            return InvalidDataAction_NoOutputs;
        case "InvalidDataAction_OutputMustBeSet":
            return InvalidDataAction_OutputMustBeSet;
        case "DataActionMustBeRefreshed":
            return DataActionMustBeRefreshed;
        case "InvalidQueryOutput_NestedRecordOutput":
            return InvalidQueryOutput_NestedRecordOutput;
        case "InvalidSimpleQueryOutput_NestedRecordOutput":
            return InvalidSimpleQueryOutput_NestedRecordOutput;
        case "InvalidCustomObjectRecordDefinition":
            return InvalidCustomObjectRecordDefinition;
        case "InvalidCustomObjectRecordInDefinition":
            return InvalidCustomObjectRecordInDefinition;
        case "InvalidCustomObjectRecordListInDefinition":
            return InvalidCustomObjectRecordListInDefinition;
        case "InvalidCustomObjectTypeEntityIdentifier":
            return InvalidCustomObjectTypeEntityIdentifier;
        case "CustomObjectError":
            return CustomObjectError;
        case "CustomObjectWarning":
            return CustomObjectWarning;
        case "JavascriptNode_UnknownParam":
            return JavascriptNode_UnknownParam;
        case "JavascriptNode_EmptyJs":
            return JavascriptNode_EmptyJs;
        case "JavascriptNode_SyntaxErrors":
            return JavascriptNode_SyntaxErrors;
        case "LightweightExpression_UnknownObj":
            return LightweightExpression_UnknownObj;
        case "LightweightExpression_ResourceNotDeployed":
            return LightweightExpression_ResourceNotDeployed;
        case "ESpaceConfiguration_SyntaxErrors":
            return ESpaceConfiguration_SyntaxErrors;
        case "ExecuteAction_ScreenServerAction":
            return ExecuteAction_ScreenServerAction;
        case "ExecuteActionClientSide_CallingEntityActionNotAllowedInClient":
            return ExecuteActionClientSide_CallingEntityActionNotAllowedInClient;
        case "ExecuteActionClientSide_CallingActionNotAllowedInClient":
            return ExecuteActionClientSide_CallingActionNotAllowedInClient;
        case "InvalidParameter_NoBasicTypes":
            return InvalidParameter_NoBasicTypes;
        case "InvalidRecursiveScript":
            return InvalidRecursiveScript;
        case "InvalidDuplicatedScript":
            return InvalidDuplicatedScript;
        case "InvalidPublic_RequiredScriptNotPublic":
            return InvalidPublic_RequiredScriptNotPublic;
        case "Script_SyntaxErrors":
            return Script_SyntaxErrors;
        // This case and the next return LuvlyMessages members. SQLInjection and the ids after it
        // do not.
        case "SQLInjectionInvalidReplace":
            return SQLInjectionInvalidReplace;
        case "SQLInjectionInvalidEncodeSQL":
            return SQLInjectionInvalidEncodeSQL;
        case "SQLInjection":
            return SQLInjection;
        case "HTMLInjection":
            return HTMLInjection;
        case "JavascriptInjection":
            return JavascriptInjection;
        case "LdapFilterInjection":
            return LdapFilterInjection;
        case "OpenRedirect":
            return OpenRedirect;
        case "OpenRedirectNR":
            return OpenRedirectNR;
        // This case and the next return the last two LuvlyMessages members.
        case "DeprecatedVerifySqlLiteral":
            return DeprecatedVerifySqlLiteral;
        case "DeprecatedVerifyJavascriptLiteral":
            return DeprecatedVerifyJavascriptLiteral;
        case "InvalidResourceURL_Offline":
            return InvalidResourceURL_Offline;
        case "InvalidServerActionInFlow":
            return InvalidServerActionInFlow;
        case "LoginSecurity":
            return LoginSecurity;
        case "ReferenceRole_IsPersistent":
            return ReferenceRole_IsPersistent;
        case "ModelFeature_NotLoggedIn":
            return ModelFeature_NotLoggedIn;
        case "ModelFeature_InDevelopmentFeature":
            return ModelFeature_InDevelopmentFeature;
        case "ModelFeature_TechnicalPreview":
            return ModelFeature_TechnicalPreview;
        case "ModelFeature_TechnicalPreviewIsNowStable":
            return ModelFeature_TechnicalPreviewIsNowStable;
        case "ModelFeature_NotAvailableInSomeEnvironments":
            return ModelFeature_NotAvailableInSomeEnvironments;
        case "ModelFeature_TechnicalPreview_NotAvailableInSomeEnvironments":
            return ModelFeature_TechnicalPreview_NotAvailableInSomeEnvironments;
        case "ModelFeature_NotKnownInServer":
            return ModelFeature_NotKnownInServer;
        case "ModelFeature_NotEnabledInServer":
            return ModelFeature_NotEnabledInServer;
        case "ModelFeature_RemovedFeature":
            return ModelFeature_RemovedFeature;
        // Distinct from the ModelFeature_TraditionalWeb_Removed case further down. Each literal
        // maps only to its own instance.
        case "ModelFeature_RemovedFeature_ModelFeature_TraditionalWeb":
            return ModelFeature_RemovedFeature_ModelFeature_TraditionalWeb;
        case "ModelFeature_RemovedFeature_ModelFeature_DeleteRuleOnSystemReferences":
            return ModelFeature_RemovedFeature_ModelFeature_DeleteRuleOnSystemReferences;
        case "ModelFeature_RemovedFeature_ModelFeature_WriteableSiteProperties":
            return ModelFeature_RemovedFeature_ModelFeature_WriteableSiteProperties;
        case "TestModelFeatureVerifyMessage":
            return TestModelFeatureVerifyMessage;
        case "InvalidReferenceInReactiveType":
            return InvalidReferenceInReactiveType;
        case "InvalidReferenceInWebType":
            return InvalidReferenceInWebType;
        case "InvalidReferenceInMobileType":
            return InvalidReferenceInMobileType;
        case "LibraryCanOnlyReferencesLibrariesAndExtensions":
            return LibraryCanOnlyReferencesLibrariesAndExtensions;
        case "LibraryCannotReferenceEntities":
            return LibraryCannotReferenceEntities;
        case "CannotUseCheckRoleBuiltInFunction":
            return CannotUseCheckRoleBuiltInFunction;
        case "IsolatedModuleCannotBeUserProvider":
            return IsolatedModuleCannotBeUserProvider;
        case "IsolatedModuleUserProviderMustBeUsers":
            return IsolatedModuleUserProviderMustBeUsers;
        case "IsolatedModuleCannotUseMultitenant":
            return IsolatedModuleCannotUseMultitenant;
        case "RepeatedMetadata":
            return RepeatedMetadata;
        case "SEOInvalidPageNameChars":
            return SEOInvalidPageNameChars;
        case "SEODuplicatedPageName":
            return SEODuplicatedPageName;
        case "SEOInvalidParamsOrder":
            return SEOInvalidParamsOrder;
        case "SEOInvalidPageNamePattern":
            return SEOInvalidPageNamePattern;
        case "SEOInvalidPageNameDoubleSlash":
            return SEOInvalidPageNameDoubleSlash;
        case "SEODefaultScreenPageRule":
            return SEODefaultScreenPageRule;
        case "SEOReservedNamePageRule":
            return SEOReservedNamePageRule;
        case "FlowThemeTooBigForEmails":
            return FlowThemeTooBigForEmails;
        case "EmailScreen_UnsupportedLocalVariableType":
            return EmailScreen_UnsupportedLocalVariableType;
        case "StaticEntityDuplicatedRecord":
            return StaticEntityDuplicatedRecord;
        case "StaticEntityAmbiguousRecord":
            return StaticEntityAmbiguousRecord;
        case "ModelFeature_MultiTenant_Removed_ESpace":
            return ModelFeature_MultiTenant_Removed_ESpace;
        case "ModelFeature_MultiTenant_Removed_Entity":
            return ModelFeature_MultiTenant_Removed_Entity;
        case "ModelFeature_MultiTenant_Removed_SiteProperty":
            return ModelFeature_MultiTenant_Removed_SiteProperty;
        case "ModelFeature_MultiTenant_Removed_Timer":
            return ModelFeature_MultiTenant_Removed_Timer;
        case "ModelFeature_MultiTenant_Removed":
            return ModelFeature_MultiTenant_Removed;
        case "ModelFeature_TraditionalWeb_Removed":
            return ModelFeature_TraditionalWeb_Removed;
        // The final case, matching the last declared field. A newly added field gets no case
        // automatically.
        case "ModelFeature_DeleteRuleOnSystemReferences_Removed":
            return ModelFeature_DeleteRuleOnSystemReferences_Removed;
    }
    // Reached for null and for every string without a case. Unknown input never raises an
    // exception, so a null result is the only sign of failure.
    return null;
  }
 }
 
 
}

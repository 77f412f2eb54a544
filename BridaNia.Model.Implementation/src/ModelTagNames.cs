/*
 * Defines the fixed tag strings for model element kinds as const fields. Most are grouped by a
 * dotted prefix such as Flows., Nodes. or WebWidgets., and the member name swaps that dot for an
 * underscore. Three nested classes hold further element names. The only logic is
 * TagNameToLocalKey, which looks a tag up in localKeysByTagName. That table is built once when the
 * class is first used and maps 40 of the tags to LocalKeyValue values converted from integers. The
 * constants and the table share no mutable state, and no call has to come first.
 */
using BridaNia.ObjectKeys;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace BridaNia.Model.Implementation {
        /// <summary>
        /// Apart from the three nested classes, the lookup method and its table, every member is a
        /// const string. Consuming assemblies copy const values in when they compile, so changing a
        /// value here reaches them only after they are rebuilt. Wherever two constants hold equal
        /// text, code that matches on the text cannot tell them apart.
        /// </summary>
        public static class ModelTagNames

	{
		/// <summary>
		/// These names carry no dotted prefix. For most constants here the text equals the member
		/// name, but not for all of them, so compare against the constant instead of retyping a
		/// name by hand.
		/// </summary>
		public const string Versions = "Versions";
		public const string TextResource = "TextResource";
		public const string Referers = "Referers";

		/// <summary>
		/// The plural and singular forms differ only by a trailing s. Dropping the s by mistake
		/// still produces a valid tag, just a different one, so the slip is not caught by a simple
		/// membership check.
		/// </summary>
		public const string CompoundKeyParts = "CompoundKeyParts";
		public const string CompoundKeyPart = "CompoundKeyPart";

		/// <summary>
		/// The stored text is TypesIndices, not the member name TypeIndices. Anything written or
		/// matched through this constant uses TypesIndices, so a hand-typed TypeIndices string will
		/// not be equal to it.
		/// </summary>
		public const string TypeIndices = "TypesIndices";
		/// <summary>
		/// Type is a bare word with no prefix. It is the singular partner of the TypesIndices
		/// collection tag above, even though the collection text reads Types rather than Type.
		/// </summary>
		public const string Type = "Type";

		/// <summary>
		/// This follows the same plural and singular pattern as the pairs above, with the singular
		/// text naming one entry inside the plural collection tag.
		/// </summary>
		public const string CollectionIndices = "CollectionIndices";
		public const string CollectionIndex = "CollectionIndex";

		/// <summary>
		/// This is the shared variant of the Referers tag at the top. It has both a plural and a
		/// singular form, while plain Referers has only the plural.
		/// </summary>
		public const string SharedReferers = "SharedReferers";
		public const string SharedReferer = "SharedReferer";

		/// <summary>
		/// This is another plural and singular pair. The two texts differ only in the trailing s,
		/// so keep them distinct when adding similar tags.
		/// </summary>
		public const string CompilationUnits = "CompilationUnits";
		public const string CompilationUnit = "CompilationUnit";

		/// <summary>
		/// Binary has no prefix. Its text is different from BasicTypes.BinaryData and
		/// BinaryMetadata further down, so none of those three compares equal to another.
		/// </summary>
		public const string Binary = "Binary";

		/// <summary>
		/// This pair follows the plural and singular rule. ChildCache below has no plural partner
		/// in this class.
		/// </summary>
		public const string VerifyCaches = "VerifyCaches";
		public const string VerifyCache = "VerifyCache";

		public const string ChildCache = "ChildCache";

		/// <summary>
		/// There are three verification message tags. The textual one stands apart from the
		/// singular form, so code testing only for VerifyMessage will not match
		/// TextualVerifyMessage.
		/// </summary>
		public const string VerifyMessages = "VerifyMessages";
		public const string VerifyMessage = "VerifyMessage";
		public const string TextualVerifyMessage = "TextualVerifyMessage";

		/// <summary>
		/// RebindData is a standalone tag with no singular or plural counterpart in this class.
		/// </summary>
		public const string RebindData = "RebindData";

		/// <summary>
		/// Version is singular and separate from Versions at the top. The two differ by one letter
		/// and are distinct keys.
		/// </summary>
		public const string Version = "Version";

		// ESpace Internationalization
		public const string TranslatedResource = "TranslatedResource";
		/// <summary>
		/// This is the plural and singular pair beside TranslatedResource. TranslatedResource
		/// itself has no plural form here.
		/// </summary>
		public const string Translations = "Translations";
		public const string Translation = "Translation";

		// Licensing
		public const string SoftwareUnits = "SoftwareUnits";
		/// <summary>
		/// Besides the plural and singular pair for licensed features, there is a third form,
		/// LicensedFeatureObject. Its text differs from both, so it does not match either.
		/// </summary>
		public const string SoftwareUnit = "SoftwareUnit";
		public const string LicensedFeatures = "LicensedFeatures";
		public const string LicensedFeature = "LicensedFeature";
		public const string LicensedFeatureObject = "LicensedFeatureObject";

		/// <summary>
		/// Key is a single bare word. Being short and unprefixed, it is easy to collide with if a
		/// new unprefixed constant is added, so check existing values first.
		/// </summary>
		public const string Key = "Key";

		/// <summary>
		/// This is the plural of TextResource near the top. The two differ only by the trailing s.
		/// </summary>
		public const string TextResources = "TextResources";

		/// <summary>
		/// JavaScript here has a capital S, while the expression tag further down spells Javascript
		/// with a lower-case s. Any exact, case-sensitive comparison treats these as unrelated
		/// spellings.
		/// </summary>
		public const string JavaScript = "JavaScript";
		public const string InteractionScript = "InteractionScript";
		public const string RichJavaScript = "RichJavaScript";

		/// <summary>
		/// Espace here is written with a lower-case s, while the ESpace tag below uses a capital S.
		/// A case-sensitive match on one will not find the other.
		/// </summary>
		public const string EspaceConfigurations = "EspaceConfigurations";

		/// <summary>
		/// These are four style sheet tags: the visible and invisible forms plus a
		/// Reference-prefixed copy of each. The Reference prefix is a plain part of the text, not a
		/// separator.
		/// </summary>
		public const string WebStyleSheet = "WebStyleSheet";
		public const string InvisibleWebStyleSheet = "InvisibleWebStyleSheet";
		public const string ReferenceWebStyleSheet = "ReferenceWebStyleSheet";
		public const string ReferenceInvisibleWebStyleSheet = "ReferenceInvisibleWebStyleSheet";
		/// <summary>
		/// These two Reference-prefixed tags have no unprefixed counterpart in this class, unlike
		/// the style sheet tags just above.
		/// </summary>
		public const string ReferenceStyleSheetImage = "ReferenceStyleSheetImage";
		public const string ReferenceStyleSheetResource = "ReferenceStyleSheetResource";

		/// <summary>
		/// ESpace is unprefixed and differs by case from Espace in EspaceConfigurations and
		/// ESpaceSentinel. ESpaceSentinel begins with the same text but is a separate, longer
		/// value.
		/// </summary>
		public const string ESpace = "ESpace";
		public const string InitialMetadata = "InitialMetadata";
		public const string ModelFolder = "ModelFolder";
		public const string ReferenceModelFolder = "ReferenceModelFolder";
		public const string TestCaseFolder = "TestCaseFolder";
		/// <summary>
		/// The custom event tag and its Reference copy follow the same pairing used throughout the
		/// class.
		/// </summary>
		public const string WebBlockCustomEvent = "WebBlockCustomEvent";
		public const string ReferenceWebBlockCustomEvent = "ReferenceWebBlockCustomEvent";

		#region Variables
		/// <summary>
		/// In this region every value starts with Variables. except DataSetImplicitParameter at its
		/// end. The dot is part of the text, so Variables_LocalVariable compares equal only to
		/// Variables.LocalVariable and never to LocalVariable alone.
		/// </summary>
		public const string Variables_ReferenceParameter = "Variables.ReferenceParameter";
		public const string Variables_ReferenceReferenceParameter = "Variables.ReferenceReferenceParameter";
		public const string Variables_CustomRuntimeProperty = "Variables.CustomRuntimeProperty";
		public const string Variables_ReferenceCustomRuntimeProperty = "Variables.ReferenceCustomRuntimeProperty";
		public const string Variables_ValidRuntimeProperty = "Variables.ValidRuntimeProperty";
		public const string Variables_ReferenceValidRuntimeProperty = "Variables.ReferenceValidRuntimeProperty";
		public const string Variables_SyntheticInputParameter = "Variables.SyntheticInputParameter";
		public const string Variables_JSInputParameter = "Variables.JSInputParameter";
		public const string Variables_JSOutputParameter = "Variables.JSOutputParameter";
		public const string Variables_SiteProperty = "Variables.SiteProperty";
		public const string Variables_SessionVariable = "Variables.SessionVariable";
		public const string Variables_ClientVariable = "Variables.ClientVariable";
		public const string Variables_GenericInputParameter = "Variables.GenericInputParameter";
		public const string Variables_ReferenceGenericInputParameter = "Variables.ReferenceGenericInputParameter";
		/// <summary>
		/// The generic parameters come in three flavours: plain, Reference and WebReference.
		/// CustomActionInput and CustomActionOutput sit alongside them without that pattern.
		/// </summary>
		public const string Variables_WebReferenceGenericInputParameter = "Variables.WebReferenceGenericInputParameter";
		public const string Variables_CustomActionInput = "Variables.CustomActionInput";
		public const string Variables_GenericOutputParameter = "Variables.GenericOutputParameter";
		public const string Variables_ReferenceGenericOutputParameter = "Variables.ReferenceGenericOutputParameter";
		public const string Variables_WebReferenceGenericOutputParameter = "Variables.WebReferenceGenericOutputParameter";
		public const string Variables_CustomActionOutput = "Variables.CustomActionOutput";
		/// <summary>
		/// The serializable input parameter has plain, Reference and URL variants. The output side
		/// below has only plain and Reference.
		/// </summary>
		public const string Variables_SerializableInputParameter = "Variables.SerializableInputParameter";
		public const string Variables_ReferenceSerializableInputParameter = "Variables.ReferenceSerializableInputParameter";
		public const string Variables_URLSerializableInputParameter = "Variables.URLSerializableInputParameter";
		public const string Variables_ConstantDBInputParameter = "Variables.ConstantDBInputParameter";
		/// <summary>
		/// Activity output and process input/output each pair a plain form with a Reference form
		/// inside the same Variables. prefix.
		/// </summary>
		public const string Variables_ActivityOutput = "Variables.ActivityOutput";
		public const string Variables_ReferenceActivityOutput = "Variables.ReferenceActivityOutput";
		public const string Variables_ProcessInput = "Variables.ProcessInput";
		public const string Variables_ReferenceProcessInput = "Variables.ReferenceProcessInput";
		public const string Variables_ProcessOutput = "Variables.ProcessOutput";
		public const string Variables_ReferenceProcessOutput = "Variables.ReferenceProcessOutput";
		public const string Variables_SerializableOutputParameter = "Variables.SerializableOutputParameter";
		public const string Variables_ReferenceSerializableOutputParameter = "Variables.ReferenceSerializableOutputParameter";
		/// <summary>
		/// These three variable tags have no Reference counterpart in this region.
		/// </summary>
		public const string Variables_LocalVariable = "Variables.LocalVariable";
		public const string Variables_SimpleQueryParameter = "Variables.SimpleQueryParameter";
		public const string Variables_AdvancedQueryParameter = "Variables.AdvancedQueryParameter";
		/// <summary>
		/// Although this constant sits among the variables, its value has no Variables. prefix. A
		/// check that tests for that prefix will not match it.
		/// </summary>
		public const string DataSetImplicitParameter = "DataSetImplicitParameter";

		#endregion
		#region DATA Types

		/// <summary>
		/// Attribute tags follow four variants: plain, Meta, Custom and Reference. The structure
		/// attributes below add SystemAction and WebReference forms.
		/// </summary>
		public const string EntityAttribute = "EntityAttribute";
		public const string MetaEntityAttribute = "MetaEntityAttribute";
		public const string CustomEntityAttribute = "CustomEntityAttribute";
		public const string ReferenceEntityAttribute = "ReferenceEntityAttribute";
		public const string SystemActionStructureAttribute = "SystemActionStructureAttribute";
		public const string StructureAttribute = "StructureAttribute";
		public const string WebReferenceStructureAttribute = "WebReferenceStructureAttribute";
		public const string CustomStructureAttribute = "CustomStructureAttribute";
		public const string ReferenceStructureAttribute = "ReferenceStructureAttribute";
		/// <summary>
		/// AnonymousStructure and its attribute have no Reference or Custom variants here.
		/// </summary>
		public const string AnonymousStructure = "AnonymousStructure";
		public const string AnonymousStructureAttribute = "AnonymousStructureAttribute";
		/// <summary>
		/// The entity tags mirror the attribute variants above and add SyntheticEntity, which has
		/// no attribute tag of its own.
		/// </summary>
		public const string CustomEntity = "CustomEntity";
		public const string Entity = "Entity";
		public const string SyntheticEntity = "SyntheticEntity";
		public const string MetaEntity = "MetaEntity";
		public const string ReferenceEntity = "ReferenceEntity";
		/// <summary>
		/// The static record tags repeat the plain, Custom, Meta and Reference set. Sample records
		/// have only plain and Reference forms.
		/// </summary>
		public const string StaticRecord = "StaticRecord";
		public const string CustomStaticRecord = "CustomStaticRecord";
		public const string MetaStaticRecord = "MetaStaticRecord";
		public const string ReferenceStaticRecord = "ReferenceStaticRecord";
		public const string SampleRecord = "SampleRecord";
		public const string ReferenceSampleRecord = "ReferenceSampleRecord";
		/// <summary>
		/// EventFilter stands alone within the data types region.
		/// </summary>
		public const string EventFilter = "EventFilter";

		// Static records Attribute values
		public const string StaticRecordAttributeValue = "StaticRecordAttributeValue";
		/// <summary>
		/// The attribute value tags track their record tags one for one. StaticRecordAttributeValue
		/// has the Custom, Meta and Reference copies that follow it.
		/// </summary>
		public const string CustomStaticRecordAttributeValue = "CustomStaticRecordAttributeValue";
		public const string MetaStaticRecordAttributeValue = "MetaStaticRecordAttributeValue";
		public const string ReferenceStaticRecordAttributeValue = "ReferenceStaticRecordAttributeValue";

		public const string SampleRecordAttributeValue = "SampleRecordAttributeValue";
		public const string ReferenceSampleRecordAttributeValue = "ReferenceSampleRecordAttributeValue";

		/// <summary>
		/// The view tag uses DataSetView, while its Reference form uses the different word
		/// DatabaseView. The two do not share a common stem for prefix-based matching.
		/// </summary>
		public const string DataSetView = "DataSetView";
		public const string ReferenceDatabaseView = "ReferenceDatabaseView";
		/// <summary>
		/// SystemStructure has no attribute tag, whereas SystemActionStructure does, through
		/// SystemActionStructureAttribute above.
		/// </summary>
		public const string SystemStructure = "SystemStructure";
		public const string SystemActionStructure = "SystemActionStructure";
		public const string Structure = "Structure";
		public const string WebReferenceStructure = "WebReferenceStructure";
		public const string CustomStructure = "CustomStructure";
		public const string ReferenceStructure = "ReferenceStructure";
		/// <summary>
		/// The index and index attribute tags each have a Reference copy.
		/// </summary>
		public const string EntityIndex = "EntityIndex";
		public const string ReferenceEntityIndex = "ReferenceEntityIndex";
		public const string EntityIndexAttribute = "EntityIndexAttribute";
		public const string ReferenceEntityIndexAttribute = "ReferenceEntityIndexAttribute";


		/// <summary>
		/// ReferenceExtensionContent has no unprefixed form here.
		/// </summary>
		public const string ReferenceExtensionContent = "ReferenceExtensionContent";
		/// <summary>
		/// The text Reference is also the value of JavascriptElements.ReferenceElement. Any
		/// comparison on text alone cannot tell the two apart.
		/// </summary>
		public const string Reference = "Reference";
		/// <summary>
		/// The web reference tags all share the WebReference start but are separate full values. A
		/// starts-with test for WebReference would also catch WebReferenceStructure and the
		/// variable tags that begin that way.
		/// </summary>
		public const string WebReference = "WebReference";
		public const string WebReferenceImport = "WebReferenceImport";
		public const string WebReferenceExternalSchema = "WebReferenceExternalSchema";
		public const string WebService = "WebService";
		/// <summary>
		/// CustomProperty pairs with a Reference form. CustomClient, CustomService and CustomAction
		/// have none.
		/// </summary>
		public const string CustomProperty = "CustomProperty";
		public const string ReferenceCustomProperty = "ReferenceCustomProperty";
		public const string CustomClient = "CustomClient";
		public const string CustomService = "CustomService";
		public const string CustomAction = "CustomAction";
		/// <summary>
		/// Timer is the only tag here whose name matches the TimerActions.WakeTimer flow group;
		/// that flow tag carries its own prefix.
		/// </summary>
		public const string Timer = "Timer";
		/// <summary>
		/// There are three role tags. RoleException further down is a separate value.
		/// </summary>
		public const string Role = "Role";
		public const string SystemRole = "SystemRole";
		public const string ReferenceRole = "ReferenceRole";
		/// <summary>
		/// The sentinel tags: the plain one is ESpaceSentinel, and the Reference form drops the
		/// ESpace part.
		/// </summary>
		public const string ESpaceSentinel = "ESpaceSentinel";
		public const string ReferenceSentinel = "ReferenceSentinel";
		/// <summary>
		/// PreviousScreen has no prefix and no Reference form.
		/// </summary>
		public const string PreviousScreen = "PreviousScreen";
		/// <summary>
		/// The four exception tags. SystemException here is only a string value in this class and
		/// is unrelated to any exception type of the same name.
		/// </summary>
		public const string SystemException = "SystemException";
		public const string UserRaisableSystemException = "UserRaisableSystemException";
		public const string UserException = "UserException";
		public const string RoleException = "RoleException";

		// Database queries
		public const string SimpleQueryRecord = "SimpleQueryRecord";
		/// <summary>
		/// The query record tags pair with the Variables.SimpleQueryParameter and
		/// Variables.AdvancedQueryParameter tags and the Nodes.SimpleQuery and Nodes.AdvancedQuery
		/// tags by name.
		/// </summary>
		public const string AdvancedQueryRecord = "AdvancedQueryRecord";
		public const string QueryCondition = "QueryCondition";
		public const string QueryOrderByAttribute = "QueryOrderByAttribute";
		public const string QueryOrderByParameter = "QueryOrderByParameter";
		/// <summary>
		/// DataTable and AttributeReference sit among the query tags without a prefix.
		/// </summary>
		public const string DataTable = "DataTable";
		public const string AttributeReference = "AttributeReference";
		/// <summary>
		/// These three carry the DataSetOperations. prefix. The remaining data set tags in this
		/// group are unprefixed.
		/// </summary>
		public const string DataSetOperations_AddSource = "DataSetOperations.AddSource";
		public const string DataSetOperations_CombineSources = "DataSetOperations.CombineSources";
		public const string DataSetOperations_GroupBy = "DataSetOperations.GroupBy";
		/// <summary>
		/// These data set tags have no prefix, so their text is just the word. Filter and
		/// DataSource are short enough to collide easily with new unprefixed constants.
		/// </summary>
		public const string DataSource = "DataSource";
		public const string JoinCondition = "JoinCondition";
		public const string Filter = "Filter";
		public const string AttributeSort = "AttributeSort";
		public const string CalculatedAttribute = "CalculatedAttribute";
		public const string GroupByAttribute = "GroupByAttribute";
		public const string AggregateAttribute = "AggregateAttribute";
		public const string DetailsAttribute = "DetailsAttribute";

		/// <summary>
		/// The bare Image tag differs from WebWidgets.Image and TutorialWidgets.Image because those
		/// include their prefix.
		/// </summary>
		public const string Image = "Image";
		public const string ReferenceImage = "ReferenceImage";
		/// <summary>
		/// There is a single locale tag. Localized images have plain and Reference forms.
		/// </summary>
		public const string Locale = "Locale";
		public const string LocalizedImage = "LocalizedImage";
		public const string ReferenceLocalizedImage = "ReferenceLocalizedImage";
		/// <summary>
		/// Each of Resource, ScriptDependency and Script has a plain form and a Reference form.
		/// </summary>
		public const string Resource = "Resource";
		public const string ReferenceResource = "ReferenceResource";
		public const string ScriptDependency = "ScriptDependency";
		public const string ReferenceScriptDependency = "ReferenceScriptDependency";
		public const string Script = "Script";
		public const string ReferenceScript = "ReferenceScript";
		/// <summary>
		/// These two SMS tags have no prefix, unlike the SMSWidgets. group.
		/// </summary>
		public const string SMSPattern = "SMSPattern";
		public const string SMSPatternToken = "SMSPatternToken";
		#endregion

		#region Flows
		/// <summary>
		/// Every tag in this Flows region, from OnSubmitAction through Decision, has an entry in
		/// localKeysByTagName. Flows_EntityDiagram further down has the same prefix but no entry.
		/// For example, TagNameToLocalKey("Flows.OnSubmitAction") yields 308.
		/// </summary>
		public const string Flows_OnSubmitAction = "Flows.OnSubmitAction";
		public const string Flows_ServerFlowExceptionHandlingFlow = "Flows.ServerFlowExceptionHandlingFlow";
		public const string Flows_NonQueueSMSPreparation = "Flows.NonQueueSMSPreparation";
		public const string Flows_QueueSMSPreparation = "Flows.QueueSMSPreparation";
		public const string Flows_EmailPreparation = "Flows.EmailPreparation";
		public const string Flows_WebPreparation = "Flows.WebPreparation";
		public const string Flows_WebScreenAction = "Flows.WebScreenAction";
		public const string Flows_SMSScreenAction = "Flows.SMSScreenAction";
		public const string Flows_UserAction = "Flows.UserAction";
		public const string Flows_WebServiceMethod = "Flows.WebServiceMethod";
		public const string Flows_ServiceAPIMethod = "Flows.ServiceAPIMethod";
		public const string Flows_CustomActionFlow = "Flows.CustomActionFlow";
		public const string Flows_CustomCallbackFlow = "Flows.CustomCallbackFlow";
		/// <summary>
		/// Flows.WebFlow and NRFlows.WebFlow are different texts with different table entries.
		/// Looking up the first gives 344 and the second gives 110.
		/// </summary>
		public const string Flows_WebFlow = "Flows.WebFlow";
		public const string Flows_SMSFlow = "Flows.SMSFlow";
		public const string Flows_Process = "Flows.Process";
		public const string Flows_OnProcessStart = "Flows.OnProcessStart";
		public const string Flows_OnActivityOpen = "Flows.OnActivityOpen";
		public const string Flows_OnActivityReady = "Flows.OnActivityReady";
		public const string Flows_OnActivityStart = "Flows.OnActivityStart";
		public const string Flows_OnActivityClose = "Flows.OnActivityClose";
		public const string Flows_OnActivitySkip = "Flows.OnActivitySkip";
		/// <summary>
		/// OnOpen through OnSkip are separate values from the OnActivity ones above, so OnOpen and
		/// OnActivityOpen look up to 282 and 346 respectively.
		/// </summary>
		public const string Flows_OnOpen = "Flows.OnOpen";
		public const string Flows_OnReady = "Flows.OnReady";
		public const string Flows_OnStart = "Flows.OnStart";
		public const string Flows_OnClose = "Flows.OnClose";
		public const string Flows_OnSkip = "Flows.OnSkip";
		public const string Flows_Activity = "Flows.Activity";
		public const string Flows_Decision = "Flows.Decision";

		#region New Runtime Flows
		/// <summary>
		/// All five NRFlows tags are in the lookup table, with values 286, 296, 297, 298 and 110.
		/// </summary>
		public const string NRFlows_ClientActionFlow = "NRFlows.ClientActionFlow";
		public const string NRFlows_ClientScreenActionFlow = "NRFlows.ClientScreenActionFlow";
		public const string NRFlows_DataScreenActionFlow = "NRFlows.DataScreenActionFlow";
		public const string NRFlows_FlowExceptionHandlingFlow = "NRFlows.FlowExceptionHandlingFlow";
		public const string NRFlows_WebFlow = "NRFlows.WebFlow";
		#endregion

		/// <summary>
		/// These two have no prefix yet are in the lookup table. ReferenceProcess maps to 113, the
		/// same value as three SystemActions tags, so a key taken from the table cannot lead back
		/// to a single tag.
		/// </summary>
		public const string ReferenceProcess = "ReferenceProcess";
		public const string ReferenceWebFlow = "ReferenceWebFlow";

		#region SystemActions Flows
		/// <summary>
		/// Only the first three SystemActions tags are in the lookup table, each mapping to 113.
		/// The two mobile message tags have no entry.
		/// </summary>
		public const string SystemActions_OnDeliveryReport = "SystemActions.OnDeliveryReport";
		public const string SystemActions_OnSessionStart = "SystemActions.OnSessionStart";
		public const string SystemActions_OnBeginWebRequest = "SystemActions.OnBeginWebRequest";
		public const string SystemActions_OnMobileOriginatedMessage = "SystemActions.OnMobileOriginatedMessage";
		public const string SystemActions_OnMobileTerminatedMessage = "SystemActions.OnMobileTerminatedMessage";
		#endregion

		#region SystemClientActions
		/// <summary>
		/// OnApplicationReady is in the table with 149. OnApplicationResume has no entry, so
		/// looking it up takes the default path.
		/// </summary>
		public const string SystemClientActions_OnApplicationReady = "SystemClientActions.OnApplicationReady";
		public const string SystemClientActions_OnApplicationResume = "SystemClientActions.OnApplicationResume";
		#endregion

		#region RoleActions Flows
		/// <summary>
		/// None of the RoleActions, TimerActions, EntityActions, ProcessActions or
		/// ActivityElementActions tags appears in the lookup table.
		/// </summary>
		public const string RoleActions_RevokeRole = "RoleActions.RevokeRole";
		public const string RoleActions_GrantRole = "RoleActions.GrantRole";
		public const string RoleActions_CheckRole = "RoleActions.CheckRole";
		#endregion

		#region TimerActions Flows
		public const string TimerActions_WakeTimer = "TimerActions.WakeTimer";
		#endregion

		#region EntityActions Flows
		/// <summary>
		/// The entity action tags include All variants for CreateOrUpdate and Delete. Each is a
		/// separate full value, so CreateOrUpdateEntity and CreateOrUpdateAllEntity do not match
		/// each other.
		/// </summary>
		public const string EntityActions_CreateEntity = "EntityActions.CreateEntity";
		public const string EntityActions_CreateOrUpdateEntity = "EntityActions.CreateOrUpdateEntity";
		public const string EntityActions_CreateOrUpdateAllEntity = "EntityActions.CreateOrUpdateAllEntity";
		public const string EntityActions_UpdateEntity = "EntityActions.UpdateEntity";
		public const string EntityActions_GetEntity = "EntityActions.GetEntity";
		public const string EntityActions_GetEntityForUpdate = "EntityActions.GetEntityForUpdate";
		public const string EntityActions_DeleteEntity = "EntityActions.DeleteEntity";
		public const string EntityActions_DeleteAllEntity = "EntityActions.DeleteAllEntity";
		#endregion

		#region ProcessActions Flows
		public const string ProcessActions_LaunchProcess = "ProcessActions.LaunchProcess";
		#endregion

		#region ActivityElementActions Flows
		public const string ActivityElementActions_StartActivity = "ActivityElementActions.StartActivity";
		public const string ActivityElementActions_CloseActivity = "ActivityElementActions.CloseActivity";
		#endregion

		#endregion Flows

		#region ReferencesToFlows

		/// <summary>
		/// None of the flow reference tags here is in the lookup table, unlike ReferenceProcess and
		/// ReferenceWebFlow in the flows region.
		/// </summary>
		public const string ReferenceServiceAPIMethod = "ReferenceServiceAPIMethod";
		public const string ReferenceAction = "ReferenceAction";
		public const string ReferenceClientAction = "ReferenceClientAction";
		public const string WebReferenceMethod = "WebReferenceMethod";
		#endregion ReferencesToFlows


		#region Expressions
		/// <summary>
		/// The expression tags are unprefixed. Parsed and NotParsed forms, together with the SQL
		/// NotFullyParsed form, are three distinct values rather than flags on one tag.
		/// </summary>
		public const string ParsedExpression = "ParsedExpression";
		public const string NotParsedExpression = "NotParsedExpression";
		public const string RecordLiteralExpression = "RecordLiteralExpression";
		/// <summary>
		/// The literal expression tags come in pairs: an expression tag and a tag for its field or
		/// item.
		/// </summary>
		public const string RecordLiteralField = "RecordLiteralField";
		public const string ListLiteralExpression = "ListLiteralExpression";
		public const string ListLiteralItem = "ListLiteralItem";
		public const string ReferenceExpression = "ReferenceExpression";
		public const string ParsedSQLExpression = "ParsedSQLExpression";
		public const string NotFullyParsedSQLExpression = "NotFullyParsedSQLExpression";
		/// <summary>
		/// Javascript is spelled with a lower-case s here, unlike the JavaScript tag near the top.
		/// </summary>
		public const string JavascriptExpression = "JavascriptExpression";
		public const string LightweightExpression = "LightweightExpression";
		/// <summary>
		/// The nested element classes reuse short words. The text Text appears in all three, so the
		/// tag alone does not say which kind of expression it belongs to. RolesReferenceElement
		/// holds the singular RoleReference.
		/// </summary>
		public static class JavascriptElements
		{
			public const string TextElement = "Text";
			public const string ReferenceElement = "Reference";
			public const string ActionReferenceElement = "ActionReference";
			public const string RolesReferenceElement = "RoleReference";
		}
		/// <summary>
		/// Both reference tags here start with LightweightReference. A starts-with test on that
		/// text would also match LightweightCompoundReference.
		/// </summary>
		public static class LightweightElements
		{
			public const string TextElement = "Text";
			public const string LightweightReferenceElement = "LightweightReference";
			public const string LightweightCompoundReferenceElement = "LightweightCompoundReference";
		}
		/// <summary>
		/// EntityElement holds Entity, the same text as the top-level Entity constant, and
		/// UnboundElement has no counterpart elsewhere in the class.
		/// </summary>
		public static class SQLElements
		{
			public const string TextElement = "Text";
			public const string EntityElement = "Entity";
			public const string ParameterElement = "Parameter";
			public const string AttributeElement = "Attribute";
			public const string UnboundElement = "Unbound";
		}
		#endregion

		#region Widgets
		/// <summary>
		/// The widget tags in this region are unprefixed. The AttributeMapping family has separate
		/// Target and Source values, and ReferenceParameterArgument is distinct from
		/// ReferenceArgument.
		/// </summary>
		public const string Assignment = "Assignment";
		public const string Argument = "Argument";
		public const string TypeConversion = "TypeConversion";
		public const string AttributeMapping = "AttributeMapping";
		public const string AttributeMappingTarget = "AttributeMappingTarget";
		public const string AttributeMappingSource = "AttributeMappingSource";
		public const string ReferenceArgument = "ReferenceArgument";
		public const string ReferenceParameterArgument = "ReferenceParameterArgument";
		public const string CustomEventHandler = "CustomEventHandler";
		public const string SwitchCondition = "SwitchCondition";
		/// <summary>
		/// ExtendedProperty has a Reference form, ExtendedEvent has none, and Permission stands
		/// alone.
		/// </summary>
		public const string ExtendedProperty = "ExtendedProperty";
		public const string ReferenceExtendedProperty = "ReferenceExtendedProperty";
		public const string ExtendedEvent = "ExtendedEvent";
		public const string Permission = "Permission";
		#endregion Widgets

		#region ViewDataSourceDependency
		/// <summary>
		/// This is a single unprefixed tag in its own region.
		/// </summary>
		public const string ViewDataSourceDependency = "ViewDataSourceDependency";
		#endregion

		#region Flow links

		/// <summary>
		/// Link tags carry the Links. prefix. Links.Comment and Nodes.Comment differ only in that
		/// prefix.
		/// </summary>
		public const string Links_Sequence = "Links.Sequence";
		public const string Links_Navigation = "Links.Navigation";
		public const string Links_Named = "Links.Named";
		public const string Links_Comment = "Links.Comment";

		/// <summary>
		/// These five Links. values sit apart from the four above only by grouping; they share the
		/// same prefix and are all distinct texts.
		/// </summary>
		public const string Links_True = "Links.True";
		public const string Links_False = "Links.False";
		public const string Links_Cycle = "Links.Cycle";
		public const string Links_Otherwise = "Links.Otherwise";
		public const string Links_Condition = "Links.Condition";
		#endregion Flow links

		#region Flow nodes
		// Server Flows
		public const string Nodes_SimpleQuery = "Nodes.SimpleQuery";
		/// <summary>
		/// Server flow node tags use Nodes. and the new runtime copies use NRNodes., so
		/// Nodes.WebScreen and NRNodes.WebScreen are different values.
		/// </summary>
		public const string Nodes_AdvancedQuery = "Nodes.AdvancedQuery";
		public const string Nodes_DataSet = "Nodes.DataSet";
		public const string Nodes_ViewEntityDataDataSet = "Nodes.ViewEntityDataDataSet";
		public const string Nodes_ApplicationPhone = "Nodes.ApplicationPhone";
		public const string Nodes_WebEntry = "Nodes.WebEntry";
		public const string Nodes_GoToWebDestination = "Nodes.GoToWebDestination";
		public const string Nodes_GoToSMSDestination = "Nodes.GoToSMSDestination";
		public const string Nodes_WebDestination = "Nodes.WebDestination";
		public const string Nodes_SMSDestination = "Nodes.SMSDestination";
		public const string Nodes_Download = "Nodes.Download";
		public const string Nodes_WebExternalSite = "Nodes.WebExternalSite";
		/// <summary>
		/// Nodes.Start and Nodes.End differ from ProcessNodes.Start and ProcessNodes.End only by
		/// prefix.
		/// </summary>
		public const string Nodes_Start = "Nodes.Start";
		public const string Nodes_End = "Nodes.End";
		public const string Nodes_Outcome = "Nodes.Outcome";
		public const string Nodes_UpdateScreen = "Nodes.UpdateScreen";
		public const string Nodes_ExecuteAction = "Nodes.ExecuteAction";
		public const string Nodes_SendEmail = "Nodes.SendEmail";
		public const string Nodes_AttachEmailContent = "Nodes.AttachEmailContent";
		/// <summary>
		/// Nodes.If is a flow node value. The WebWidgets, NRWebWidgets, SMSWidgets and
		/// TutorialWidgets If tags are four further distinct values.
		/// </summary>
		public const string Nodes_If = "Nodes.If";
		public const string Nodes_Switch = "Nodes.Switch";
		public const string Nodes_ForEach = "Nodes.ForEach";
		public const string Nodes_Assign = "Nodes.Assign";
		public const string Nodes_QueueInteractiveSMS = "Nodes.QueueInteractiveSMS";
		public const string Nodes_RaiseError = "Nodes.RaiseError";
		public const string Nodes_ErrorHandler = "Nodes.ErrorHandler";
		public const string Nodes_AjaxRefresh = "Nodes.AjaxRefresh";
		public const string Nodes_RefreshQuery = "Nodes.RefreshQuery";
		public const string Nodes_RecordListToExcel = "Nodes.RecordListToExcel";
		public const string Nodes_ExcelToRecordList = "Nodes.ExcelToRecordList";
		public const string Nodes_JSONSerialize = "Nodes.JSONSerialize";
		public const string Nodes_JSONDeserialize = "Nodes.JSONDeserialize";
		public const string Nodes_Comment = "Nodes.Comment";
		public const string Nodes_WaitForMessage = "Nodes.WaitForMessage";
		/// <summary>
		/// These node tags name screens and blocks. The new runtime has matching NRNodes values,
		/// but there is no NRNodes tag for SMS screens.
		/// </summary>
		public const string Nodes_WebScreen = "Nodes.WebScreen";
		public const string Nodes_EmailScreen = "Nodes.EmailScreen";
		public const string Nodes_WebBlock = "Nodes.WebBlock";
		public const string Nodes_SMSScreen = "Nodes.SMSScreen";
		public const string Nodes_InteractiveSMS = "Nodes.InteractiveSMS";
		public const string Nodes_QueueSMS = "Nodes.QueueSMS";
		public const string Nodes_QueueBulkSMS = "Nodes.QueueBulkSMS";

		#region New Runtime Flow nodes
		/// <summary>
		/// New runtime node tags use the NRNodes. prefix, and none of them is in the lookup table.
		/// </summary>
		public const string NRNodes_ExecuteClientAction = "NRNodes.ExecuteClientAction";
		public const string NRNodes_JavascriptNode = "NRNodes.JavascriptNode";
		public const string NRNodes_FeedbackMessage = "NRNodes.FeedbackMessage";
		public const string NRNodes_TriggerEvent = "NRNodes.TriggerEvent";
		public const string NRNodes_WebScreen = "NRNodes.WebScreen";
		public const string NRNodes_WebBlock = "NRNodes.WebBlock";
		public const string NRNodes_EmailScreen = "NRNodes.EmailScreen";
		public const string NRNodes_SendEmail = "NRNodes.SendEmail";
		public const string NRNodes_WebExternalSite = "NRNodes.WebExternalSite";
		public const string NRNodes_WebScreenDataSet = "NRNodes.WebScreenDataSet";
		public const string NRNodes_Download = "NRNodes.Download";
		/// <summary>
		/// This constant sits inside the new runtime node group but has no NRNodes. prefix, so a
		/// prefix test will not include it.
		/// </summary>
		public const string RecordListToExcelAttribute = "RecordListToExcelAttribute";
		#endregion

		// Business Process Flows

		public const string ProcessNodes_Start = "ProcessNodes.Start";
		/// <summary>
		/// ProcessNodes.Activity and ProcessNodes.Decision are not in the lookup table, while
		/// Flows.Activity and Flows.Decision are, with 289 and 285.
		/// </summary>
		public const string ProcessNodes_End = "ProcessNodes.End";
		public const string ProcessNodes_Activity = "ProcessNodes.Activity";
		public const string ProcessNodes_Decision = "ProcessNodes.Decision";
		public const string ProcessNodes_HumanActivity = "ProcessNodes.HumanActivity";
		public const string ProcessNodes_WaitActivity = "ProcessNodes.WaitActivity";
		public const string ProcessNodes_ExecuteProcess = "ProcessNodes.ExecuteProcess";
		public const string ProcessNodes_ConditionalStart = "ProcessNodes.ConditionalStart";
		public const string ProcessNodes_SendEmailActivity = "ProcessNodes.SendEmailActivity";
		/// <summary>
		/// These Reference tags are unprefixed. Each new runtime copy starts with NewRuntime.
		/// instead, for example NewRuntime.ReferenceWebScreen beside ReferenceWebScreen.
		/// </summary>
		public const string ReferenceHumanActivity = "ReferenceHumanActivity";
		public const string ReferenceWaitActivity = "ReferenceWaitActivity";
		public const string ReferenceConditionalStart = "ReferenceConditionalStart";
		public const string ReferenceWebScreen = "ReferenceWebScreen";
		public const string NewRuntime_ReferenceWebScreen = "NewRuntime.ReferenceWebScreen";
		public const string ReferenceFlowExceptionHandlingFlow = "ReferenceFlowExceptionHandlingFlow";
		public const string NewRuntime_ReferenceFlowExceptionHandlingFlow = "NewRuntime.ReferenceFlowExceptionHandlingFlow";
		public const string ReferenceWebBlock = "ReferenceWebBlock";
		public const string NewRuntime_ReferenceWebBlock = "NewRuntime.ReferenceWebBlock";


		// Web Widget Events
		public const string WebWidgetEvents_OnChange = "WebWidgetEvents.OnChange";
		/// <summary>
		/// Widget event tags use WebWidgetEvents.; the new runtime event handler below uses
		/// NRWebWidgetEvents. and does not match.
		/// </summary>
		public const string WebWidgetEvents_ContainerOnClick = "WebWidgetEvents.ContainerOnClick";
		public const string WebWidgetEvents_OnNotify = "WebWidgetEvents.OnNotify";
		public const string WebWidgetEvents_EventHandler = "WebWidgetEvents.EventHandler";
		public const string WebWidgetEvents_LinkOnClick = "WebWidgetEvents.LinkOnClick";
		public const string WebWidgetEvents_EmailLinkOnClick = "WebWidgetEvents.EmailLinkOnClick";
		public const string WebWidgetEvents_ButtonOnClick = "WebWidgetEvents.ButtonOnClick";

		// New Runtime Events
		public const string NREvents_OnAfterFetch = "NREvents.OnAfterFetch";
		/// <summary>
		/// The NREvents. lifecycle tags have no counterpart under the older prefixes in this class.
		/// </summary>
		public const string NREvents_OnInitialize = "NREvents.OnInitialize";
		public const string NREvents_OnReady = "NREvents.OnReady";
		public const string NREvents_OnRender = "NREvents.OnRender";
		public const string NREvents_OnParametersChanged = "NREvents.OnParametersChanged";
		public const string NREvents_OnDestroy = "NREvents.OnDestroy";

		// NR Web Widget Events
		public const string NRWebWidgetEvents_EventHandler = "NRWebWidgetEvents.EventHandler";

		// Web Widgets
		public const string WebWidgets_CustomPlaceholderWidget = "WebWidgets.CustomPlaceholderWidget";
		/// <summary>
		/// The web widget tags. Each has a Reference copy in the region near the end, built by
		/// inserting Reference after the dot.
		/// </summary>
		public const string WebWidgets_CustomWidget = "WebWidgets.CustomWidget";
		public const string WebWidgets_Text = "WebWidgets.Text";
		public const string WebWidgets_Comment = "WebWidgets.Comment";
		public const string WebWidgets_Container = "WebWidgets.Container";
		public const string WebWidgets_EmailContainer = "WebWidgets.EmailContainer";
		public const string WebWidgets_InlineExpression = "WebWidgets.InlineExpression";
		public const string WebWidgets_If = "WebWidgets.If";
		/// <summary>
		/// IfBranch pairs with If in each widget family. The branch text contains If, so a
		/// starts-with test for If would also match it.
		/// </summary>
		public const string WebWidgets_IfBranch = "WebWidgets.IfBranch";
		public const string WebWidgets_EditRecord = "WebWidgets.EditRecord";
		public const string WebWidgets_EditRecordRow = "WebWidgets.EditRecordRow";
		public const string WebWidgets_EditRecordCell = "WebWidgets.EditRecordCell";
		public const string WebWidgets_ShowRecord = "WebWidgets.ShowRecord";
		public const string WebWidgets_ShowRecordRow = "WebWidgets.ShowRecordRow";
		public const string WebWidgets_ShowRecordCell = "WebWidgets.ShowRecordCell";
		/// <summary>
		/// The TableRecords family has separate header and data values for rows and cells, and none
		/// of them shares a value with the plain Table tags at the end of this list.
		/// </summary>
		public const string WebWidgets_TableRecords = "WebWidgets.TableRecords";
		public const string WebWidgets_TableRecordsHeaderRow = "WebWidgets.TableRecordsHeaderRow";
		public const string WebWidgets_TableRecordsDataRow = "WebWidgets.TableRecordsDataRow";
		public const string WebWidgets_TableRecordsHeaderCell = "WebWidgets.TableRecordsHeaderCell";
		public const string WebWidgets_TableRecordsDataCell = "WebWidgets.TableRecordsDataCell";
		public const string WebWidgets_ListRecords = "WebWidgets.ListRecords";
		public const string WebWidgets_Input = "WebWidgets.Input";
		public const string WebWidgets_InputPassword = "WebWidgets.InputPassword";
		public const string WebWidgets_CheckBox = "WebWidgets.CheckBox";
		public const string WebWidgets_RadioButton = "WebWidgets.RadioButton";
		public const string WebWidgets_ComboBox = "WebWidgets.ComboBox";
		public const string WebWidgets_ListBox = "WebWidgets.ListBox";
		public const string WebWidgets_InputFilename = "WebWidgets.InputFilename";
		public const string WebWidgets_Button = "WebWidgets.Button";
		public const string WebWidgets_Link = "WebWidgets.Link";
		public const string WebWidgets_EmailLink = "WebWidgets.EmailLink";
		public const string WebWidgets_Image = "WebWidgets.Image";
		public const string WebWidgets_Placeholder = "WebWidgets.Placeholder";
		public const string WebWidgets_PlaceholderArgument = "WebWidgets.PlaceholderArgument";
		public const string WebWidgets_EmailWebBlockInstance = "WebWidgets.EmailWebBlockInstance";
		public const string WebWidgets_WebBlockInstance = "WebWidgets.WebBlockInstance";
		public const string WebWidgets_Table = "WebWidgets.Table";
		public const string WebWidgets_TableRow = "WebWidgets.TableRow";
		public const string WebWidgets_TableCell = "WebWidgets.TableCell";

		// NR Web Widgets
		public const string NRWebWidgets_CustomPlaceholderWidget = "NRWebWidgets.CustomPlaceholderWidget";
		/// <summary>
		/// The new runtime widget set is smaller than WebWidgets. and uses the NRWebWidgets.
		/// prefix, so NRWebWidgets.Text and WebWidgets.Text are different texts.
		/// </summary>
		public const string NRWebWidgets_Placeholder = "NRWebWidgets.Placeholder";
		public const string NRWebWidgets_PlaceholderArgument = "NRWebWidgets.PlaceholderArgument";
		public const string NRWebWidgets_CustomWidget = "NRWebWidgets.CustomWidget";
		public const string NRWebWidgets_Text = "NRWebWidgets.Text";
		public const string NRWebWidgets_WebBlockInstance = "NRWebWidgets.WebBlockInstance";
		public const string NRWebWidgets_If = "NRWebWidgets.If";
		public const string NRWebWidgets_IfBranch = "NRWebWidgets.IfBranch";

		// SMS Widgets
		public const string SMSWidgets_Text = "SMSWidgets.Text";
		/// <summary>
		/// SMS widget tags add a Paragraph form with no counterpart among the web widgets.
		/// </summary>
		public const string SMSWidgets_Paragraph = "SMSWidgets.Paragraph";
		public const string SMSWidgets_InlineExpression = "SMSWidgets.InlineExpression";
		public const string SMSWidgets_If = "SMSWidgets.If";
		public const string SMSWidgets_IfBranch = "SMSWidgets.IfBranch";
		public const string SMSWidgets_ShowRecord = "SMSWidgets.ShowRecord";
		public const string SMSWidgets_ListRecords = "SMSWidgets.ListRecords";

		#endregion

		#region Data types

		/// <summary>
		/// The special list entry and list type tags are unprefixed. The basic type tags that
		/// follow all use BasicTypes.
		/// </summary>
		public const string SpecialListEntry = "SpecialListEntry";
		public const string ReferenceSpecialListEntry = "ReferenceSpecialListEntry";
		public const string ListType = "ListType";
		public const string BasicTypes_Text = "BasicTypes.Text";
		public const string BasicTypes_Integer = "BasicTypes.Integer";
		public const string BasicTypes_Decimal = "BasicTypes.Decimal";
		public const string BasicTypes_LongInteger = "BasicTypes.LongInteger";
		public const string BasicTypes_Boolean = "BasicTypes.Boolean";
		public const string BasicTypes_DateTime = "BasicTypes.DateTime";
		public const string BasicTypes_Date = "BasicTypes.Date";
		public const string BasicTypes_Time = "BasicTypes.Time";
		public const string BasicTypes_PhoneNumber = "BasicTypes.PhoneNumber";
		public const string BasicTypes_Email = "BasicTypes.Email";
		public const string BasicTypes_BinaryData = "BasicTypes.BinaryData";
		public const string BasicTypes_Object = "BasicTypes.Object";
		public const string BasicTypes_Currency = "BasicTypes.Currency";
		/// <summary>
		/// There are three entity identifier types under BasicTypes. The unprefixed
		/// EntityIdentifierType below is a separate value from all three.
		/// </summary>
		public const string BasicTypes_LongIntegerEntityIdentifier = "BasicTypes.LongIntegerEntityIdentifier";
		public const string BasicTypes_EntityIdentifier = "BasicTypes.EntityIdentifier";
		public const string BasicTypes_TextEntityIdentifier = "BasicTypes.TextEntityIdentifier";
		/// <summary>
		/// The three Unknown types are distinct values. UnknownRecordList does not match
		/// UnknownList or UnknownRecord.
		/// </summary>
		public const string BasicTypes_UnknownRecord = "BasicTypes.UnknownRecord";
		public const string BasicTypes_UnknownList = "BasicTypes.UnknownList";
		public const string BasicTypes_UnknownRecordList = "BasicTypes.UnknownRecordList";
		public const string EntityIdentifierType = "EntityIdentifierType";
		/// <summary>
		/// The generic type tags mirror the BasicTypes identifier and record forms under the
		/// GenericTypes. prefix.
		/// </summary>
		public const string GenericTypes_GenericType = "GenericTypes.GenericType";
		public const string GenericTypes_RecordGenericType = "GenericTypes.RecordGenericType";
		public const string GenericTypes_RecordListGenericType = "GenericTypes.RecordListGenericType";
		public const string GenericTypes_LongIntegerEntityIdentifierGenericType = "GenericTypes.LongIntegerEntityIdentifierGenericType";
		public const string GenericTypes_EntityIdentifierGenericType = "GenericTypes.EntityIdentifierGenericType";
		public const string GenericTypes_TextEntityIdentifierGenericType = "GenericTypes.TextEntityIdentifierGenericType";
		#endregion Data types

		#region Diagram Flows
		/// <summary>
		/// Flows.EntityDiagram shares the Flows. prefix with the flows region but has no entry in
		/// the lookup table, so TagNameToLocalKey takes the default path for it.
		/// </summary>
		public const string Flows_EntityDiagram = "Flows.EntityDiagram";
		public const string Nodes_DiagramEntity = "Nodes.DiagramEntity";
		public const string Links_Relationship = "Links.Relationship";
		#endregion Diagram Flows

		#region Script Blocks
		/// <summary>
		/// This variable tag uses the Variables. prefix even though it is declared outside the
		/// Variables region.
		/// </summary>
		public const string Variables_ScriptTaskOutputParameter = "Variables.ScriptTaskOutputParameter";

		/// <summary>
		/// Script flow tags use ScriptFlows. and none is in the lookup table. Tutorial,
		/// TutorialBlock and ContextualTutorial are three distinct values.
		/// </summary>
		public const string ScriptFlows_UserScriptAction = "ScriptFlows.UserScriptAction";
		public const string ScriptFlows_TaskPreparation = "ScriptFlows.TaskPreparation";
		public const string ScriptFlows_TutorialBlock = "ScriptFlows.TutorialBlock";
		public const string ScriptFlows_Tutorial = "ScriptFlows.Tutorial";
		public const string ScriptFlows_ContextualTutorial = "ScriptFlows.ContextualTutorial";
		public const string ScriptFlows_TaskValidations = "ScriptFlows.TaskValidations";
		public const string ScriptFlows_AppliesTo = "ScriptFlows.AppliesTo";

		// Callbacks
		public const string ScriptActionCallback = "ScriptActionCallback";

		// Script nodes
		public const string ScriptNodes_ExecuteScriptAction = "ScriptNodes.ExecuteScriptAction";
		/// <summary>
		/// Script node tags use ScriptNodes. and have no link to Nodes. or NRNodes. values with
		/// similar words.
		/// </summary>
		public const string ScriptNodes_Validate = "ScriptNodes.Validate";
		public const string ScriptNodes_Pointer = "ScriptNodes.Pointer";
		public const string ScriptNodes_DragDropPointer = "ScriptNodes.DragDropPointer";
		public const string ScriptNodes_ClearPointers = "ScriptNodes.ClearPointers";
		public const string ScriptNodes_Task = "ScriptNodes.Task";
		public const string ScriptNodes_ExecuteTutorialBlock = "ScriptNodes.ExecuteTutorialBlock";

		// Script actions
		public const string BuiltinScriptAction = "BuiltinScriptAction";

		// Tutorial widgets
		public const string TutorialWidgets_Text = "TutorialWidgets.Text";
		/// <summary>
		/// Tutorial widget tags use TutorialWidgets.; Link, PDFLink and TutorialLink are three
		/// separate values.
		/// </summary>
		public const string TutorialWidgets_InlineExpression = "TutorialWidgets.InlineExpression";
		public const string TutorialWidgets_If = "TutorialWidgets.If";
		public const string TutorialWidgets_IfBranch = "TutorialWidgets.IfBranch";
		public const string TutorialWidgets_SubTasksContainer = "TutorialWidgets.SubTasksContainer";
		public const string TutorialWidgets_SubTask = "TutorialWidgets.SubTask";
		public const string TutorialWidgets_List = "TutorialWidgets.List";
		public const string TutorialWidgets_ListItem = "TutorialWidgets.ListItem";
		public const string TutorialWidgets_ToolTipContainer = "TutorialWidgets.ToolTipContainer";
		public const string TutorialWidgets_HighlightContainer = "TutorialWidgets.HighlightContainer";
		public const string TutorialWidgets_Icon = "TutorialWidgets.Icon";
		public const string TutorialWidgets_Comment = "TutorialWidgets.Comment";
		public const string TutorialWidgets_PDFLink = "TutorialWidgets.PDFLink";
		public const string TutorialWidgets_Link = "TutorialWidgets.Link";
		public const string TutorialWidgets_TutorialLink = "TutorialWidgets.TutorialLink";
		public const string TutorialWidgets_Image = "TutorialWidgets.Image";
		#endregion

		#region Theming
		/// <summary>
		/// ThemeValues pairs with a Reference form, as does Theme below.
		/// </summary>
		public const string ThemeValues = "ThemeValues";
		public const string ReferenceThemeValues = "ReferenceThemeValues";
		#endregion

		#region Platform Themes
		/// <summary>
		/// Theme and NewRuntime.Theme are different texts, and likewise ReferenceTheme and
		/// NewRuntime.ReferenceTheme.
		/// </summary>
		public const string Theme = "Theme";
		public const string ReferenceTheme = "ReferenceTheme";
		#endregion

		#region Tests
		/// <summary>
		/// The test data tags are unprefixed. The test flow and test node tags below use TestFlows.
		/// and TestNodes.
		/// </summary>
		public const string TestAttributeValue = "TestAttributeValue";
		public const string ExpectedRecord = "ExpectedRecord";
		public const string ExpectedRecordAttributeValue = "ExpectedRecordAttributeValue";

		// Test control flow
		public const string TestFlows_TestCase = "TestFlows.TestCase";
		/// <summary>
		/// TestCase and TestCaseInsideFolder are separate values; neither is in the lookup table.
		/// </summary>
		public const string TestFlows_TestCaseInsideFolder = "TestFlows.TestCaseInsideFolder";
		public const string TestFlows_Setup = "TestFlows.Setup";
		public const string TestFlows_TearDown = "TestFlows.TearDown";
		public const string TestFlows_TestStub = "TestFlows.TestStub";

		// Test control nodes
		public const string TestNodes_Assert = "TestNodes.Assert";
		/// <summary>
		/// The assert node tags are distinct from each other. TestNodes.ExecuteQuery does not match
		/// any Nodes. query tag.
		/// </summary>
		public const string TestNodes_DataAssert = "TestNodes.DataAssert";
		public const string TestNodes_ExecuteQuery = "TestNodes.ExecuteQuery";
		#endregion Tests

        #region New Runtime Interface Elements
        /// <summary>
        /// NewRuntime.ReferenceWebFlow has no lookup entry, while the unprefixed ReferenceWebFlow
        /// maps to 119.
        /// </summary>
        public const string NewRuntime_Theme = "NewRuntime.Theme";
        public const string NewRuntime_ReferenceTheme = "NewRuntime.ReferenceTheme";
        public const string NewRuntime_ReferenceWebFlow = "NewRuntime.ReferenceWebFlow";
        #endregion New Runtime Interface Elements

        #region MetadataProperties
        /// <summary>
        /// The metadata tags name one value kind each. BinaryMetadata differs from Binary and from
        /// BasicTypes.BinaryData.
        /// </summary>
        public const string BinaryMetadata = "BinaryMetadata";
		public const string TextMetadata = "TextMetadata";
		public const string BooleanMetadata = "BooleanMetadata";
		public const string NumericMetadata = "NumericMetadata";
		public const string DateTimeMetadata = "DateTimeMetadata";
		#endregion MetadataProperties

		#region References to elements of interface elements
		/// <summary>
		/// Each value here is a WebWidgets tag with Reference inserted after the dot. When adding a
		/// widget tag above, add its reference form here to keep the two lists aligned.
		/// </summary>
		public const string WebWidgets_ReferenceCustomPlaceholderWidget = "WebWidgets.ReferenceCustomPlaceholderWidget";
		public const string WebWidgets_ReferenceCustomWidget = "WebWidgets.ReferenceCustomWidget";
		public const string WebWidgets_ReferenceText = "WebWidgets.ReferenceText";
		public const string WebWidgets_ReferenceContainer = "WebWidgets.ReferenceContainer";
		public const string WebWidgets_ReferenceEmailContainer = "WebWidgets.ReferenceEmailContainer";
		public const string WebWidgets_ReferenceInlineExpression = "WebWidgets.ReferenceInlineExpression";
		public const string WebWidgets_ReferenceIf = "WebWidgets.ReferenceIf";
		public const string WebWidgets_ReferenceIfBranch = "WebWidgets.ReferenceIfBranch";
		public const string WebWidgets_ReferenceEditRecord = "WebWidgets.ReferenceEditRecord";
		public const string WebWidgets_ReferenceEditRecordRow = "WebWidgets.ReferenceEditRecordRow";
		public const string WebWidgets_ReferenceEditRecordCell = "WebWidgets.ReferenceEditRecordCell";
		public const string WebWidgets_ReferenceShowRecord = "WebWidgets.ReferenceShowRecord";
		public const string WebWidgets_ReferenceShowRecordRow = "WebWidgets.ReferenceShowRecordRow";
		public const string WebWidgets_ReferenceShowRecordCell = "WebWidgets.ReferenceShowRecordCell";
		public const string WebWidgets_ReferenceTableRecords = "WebWidgets.ReferenceTableRecords";
		public const string WebWidgets_ReferenceTableRecordsHeaderRow = "WebWidgets.ReferenceTableRecordsHeaderRow";
		public const string WebWidgets_ReferenceTableRecordsDataRow = "WebWidgets.ReferenceTableRecordsDataRow";
		public const string WebWidgets_ReferenceTableRecordsHeaderCell = "WebWidgets.ReferenceTableRecordsHeaderCell";
		public const string WebWidgets_ReferenceTableRecordsDataCell = "WebWidgets.ReferenceTableRecordsDataCell";
		public const string WebWidgets_ReferenceListRecords = "WebWidgets.ReferenceListRecords";
		public const string WebWidgets_ReferenceInput = "WebWidgets.ReferenceInput";
		public const string WebWidgets_ReferenceInputPassword = "WebWidgets.ReferenceInputPassword";
		public const string WebWidgets_ReferenceCheckBox = "WebWidgets.ReferenceCheckBox";
		public const string WebWidgets_ReferenceRadioButton = "WebWidgets.ReferenceRadioButton";
		public const string WebWidgets_ReferenceComboBox = "WebWidgets.ReferenceComboBox";
		public const string WebWidgets_ReferenceListBox = "WebWidgets.ReferenceListBox";
		public const string WebWidgets_ReferenceInputFilename = "WebWidgets.ReferenceInputFilename";
		public const string WebWidgets_ReferenceButton = "WebWidgets.ReferenceButton";
		public const string WebWidgets_ReferenceLink = "WebWidgets.ReferenceLink";
		public const string WebWidgets_ReferenceEmailLink = "WebWidgets.ReferenceEmailLink";
		public const string WebWidgets_ReferenceImage = "WebWidgets.ReferenceImage";
		public const string WebWidgets_ReferencePlaceholder = "WebWidgets.ReferencePlaceholder";
		public const string WebWidgets_ReferencePlaceholderArgument = "WebWidgets.ReferencePlaceholderArgument";
		public const string WebWidgets_ReferenceEmailWebBlockInstance = "WebWidgets.ReferenceEmailWebBlockInstance";
		public const string WebWidgets_ReferenceWebBlockInstance = "WebWidgets.ReferenceWebBlockInstance";
		public const string WebWidgets_ReferenceTable = "WebWidgets.ReferenceTable";
		public const string WebWidgets_ReferenceTableRow = "WebWidgets.ReferenceTableRow";
		public const string WebWidgets_ReferenceTableCell = "WebWidgets.ReferenceTableCell";

		/// <summary>
		/// These are the reference forms of the NRWebWidgets tags, built in the same way, and they
		/// cover each of the eight new runtime widget tags.
		/// </summary>
		public const string NRWebWidgets_ReferenceCustomPlaceholderWidget = "NRWebWidgets.ReferenceCustomPlaceholderWidget";
		public const string NRWebWidgets_ReferencePlaceholder = "NRWebWidgets.ReferencePlaceholder";
		public const string NRWebWidgets_ReferencePlaceholderArgument = "NRWebWidgets.ReferencePlaceholderArgument";
		public const string NRWebWidgets_ReferenceCustomWidget = "NRWebWidgets.ReferenceCustomWidget";
		public const string NRWebWidgets_ReferenceText = "NRWebWidgets.ReferenceText";
		public const string NRWebWidgets_ReferenceWebBlockInstance = "NRWebWidgets.ReferenceWebBlockInstance";
		public const string NRWebWidgets_ReferenceIf = "NRWebWidgets.ReferenceIf";
		public const string NRWebWidgets_ReferenceIfBranch = "NRWebWidgets.ReferenceIfBranch";
		#endregion References to elements of interface elements

		/// <summary>
		/// Returns the LocalKeyValue listed for a tag in localKeysByTagName. Only the 40 tags in
		/// that table have a mapping, so callers should not assume every constant in this class
		/// maps to a key.
		/// </summary>
		public static LocalKeyValue TagNameToLocalKey(string key)
		{
			// For a tag with no entry, the call takes GetValueOrDefault's default path instead of
			// a match. For example, TimerActions.WakeTimer and Flows.EntityDiagram both land
			// there, while Flows.Decision yields 285.
			return localKeysByTagName.GetValueOrDefault(key);
		}

		/// <summary>
		/// The table is built once by the type initializer, and its reference cannot be reassigned;
		/// it is private, and nothing here changes it after construction. Keys use the default
		/// string comparer, which is ordinal and case-sensitive, so flows.webflow misses
		/// Flows.WebFlow. The initializer calls Add for each pair, so a repeated tag would throw
		/// and make TagNameToLocalKey unusable. Values may repeat, and 113 does four times.
		/// </summary>
		static readonly Dictionary<string, LocalKeyValue> localKeysByTagName = new Dictionary<string, LocalKeyValue> {
			{ Flows_OnSubmitAction, (LocalKeyValue)308 },
			{ Flows_ServerFlowExceptionHandlingFlow, (LocalKeyValue)310 },
			{ Flows_NonQueueSMSPreparation, (LocalKeyValue)309 },
			{ Flows_QueueSMSPreparation, (LocalKeyValue)311 },
			{ Flows_EmailPreparation, (LocalKeyValue)312 },
			{ Flows_WebPreparation, (LocalKeyValue)313 },
			{ Flows_WebScreenAction, (LocalKeyValue)304 },
			{ Flows_SMSScreenAction, (LocalKeyValue)300 },
			{ Flows_UserAction, (LocalKeyValue)305 },
			{ Flows_WebServiceMethod, (LocalKeyValue)306 },
			{ Flows_ServiceAPIMethod, (LocalKeyValue)307 },
			{ Flows_CustomActionFlow, (LocalKeyValue)340 },
			{ Flows_CustomCallbackFlow, (LocalKeyValue)343 },
			{ Flows_WebFlow, (LocalKeyValue)344 },
			{ Flows_SMSFlow, (LocalKeyValue)341 },
			{ Flows_Process, (LocalKeyValue)342 },
			{ Flows_OnProcessStart, (LocalKeyValue)345 },
			{ Flows_OnActivityOpen, (LocalKeyValue)346 },
			{ Flows_OnActivityReady, (LocalKeyValue)294 },
			{ Flows_OnActivityStart, (LocalKeyValue)293 },
			{ Flows_OnActivityClose, (LocalKeyValue)292 },
			{ Flows_OnActivitySkip, (LocalKeyValue)295 },
			{ Flows_OnOpen, (LocalKeyValue)282 },
			{ Flows_OnReady, (LocalKeyValue)283 },
			{ Flows_OnStart, (LocalKeyValue)284 },
			{ Flows_OnClose, (LocalKeyValue)290 },
			{ Flows_OnSkip, (LocalKeyValue)288 },
			{ Flows_Activity, (LocalKeyValue)289 },
			{ Flows_Decision, (LocalKeyValue)285 },
			{ NRFlows_ClientActionFlow, (LocalKeyValue)286 },
			{ NRFlows_ClientScreenActionFlow, (LocalKeyValue)296 },
			{ NRFlows_DataScreenActionFlow, (LocalKeyValue)297 },
			{ NRFlows_FlowExceptionHandlingFlow, (LocalKeyValue)298 },
			{ NRFlows_WebFlow, (LocalKeyValue)110 },
			{ ReferenceProcess, (LocalKeyValue)113 },
			{ ReferenceWebFlow, (LocalKeyValue)119 },
			{ SystemActions_OnDeliveryReport, (LocalKeyValue)113 },
			{ SystemActions_OnSessionStart, (LocalKeyValue)113 },
			{ SystemActions_OnBeginWebRequest, (LocalKeyValue)113 },
			{ SystemClientActions_OnApplicationReady, (LocalKeyValue)149 }
		};

	} // ModelTagNames

} // namespace BridaNia.Model.Implementation

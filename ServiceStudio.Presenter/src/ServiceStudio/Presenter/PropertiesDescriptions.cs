/*
 * Maps property names to the resource ids of their tooltip descriptions, so a property editor can
 * find the help text for a property. Each public field is initialized by calling Add, which
 * records a key-to-id pair in one shared private dictionary and hands the id back, so every field
 * holds a resource id, not the key it was registered under. Keys are either bare property names
 * such as "Timeout" or owner-qualified names such as "Timer.Timeout". Callers can read a field
 * directly or look up an id by string through either GetDescription overload. The two-argument
 * overload tries the owner-qualified key first and falls back to the bare name.
 */
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;

namespace ServiceStudio.Presenter {

    /// <summary>
    /// Class containing resource Ids used to display the property tooltip descriptions in Service Studio Property Editor
    /// </summary>
    public static class PropertiesDescriptions {
#pragma warning disable LAMA8283
        /// <summary>
        /// Lookup table filled only by Add while the class's static fields are being initialized,
        /// and only read after that. Static field initializers run in the order they appear in the
        /// source, so this declaration must stay above every field that calls Add. If it moved
        /// below them, Add would write into a null reference, and the first use of the class would
        /// fail with a TypeInitializationException. The default comparer is ordinal and
        /// case-sensitive, so "OriginalNamespace" and "OriginalNameSpace" are two separate keys
        /// that happen to hold the same id.
        /// </summary>
        private static readonly Dictionary<string, string> PropertyDescriptions = new Dictionary<string, string>();

        /// <summary>
        /// Bare keys like this one are the fallback for any owner that has no qualified entry of
        /// its own. For example, GetDescription("Entity", "Name") finds no "Entity.Name" key, falls
        /// back to "Name" and returns "PropertiesDescriptions_Name".
        /// </summary>
        public static readonly string Name = Add("Name", "PropertiesDescriptions_Name");
        /// <summary>
        /// Bare key with its own id. It can be matched only by the one-argument lookup or by the
        /// fallback step of the two-argument lookup when the property name is exactly "ESpaceName".
        /// </summary>
        public static readonly string ESpaceName = Add("ESpaceName", "PropertiesDescriptions_ESpaceName");
        public static readonly string EntityName = Add("EntityName", "PropertiesDescriptions_EntityName");
        /// <summary>
        /// Bare fallback for OriginalName. The two qualified entries that follow register the same
        /// id, so their owners get the same text as the fallback would give them.
        /// </summary>
        public static readonly string OriginalName = Add("OriginalName", "PropertiesDescriptions_OriginalName");
        /// <summary>
        /// A qualified key is the owner tag, a '.', then the property name. This entry is found
        /// when the two-argument lookup is called with owner "WebReferenceStructure" and name
        /// "OriginalName".
        /// </summary>
        public static readonly string WebReferenceStructureOriginalName = Add("WebReferenceStructure.OriginalName", "PropertiesDescriptions_OriginalName");
        public static readonly string WebReferenceStructureAttributeOriginalName = Add("WebReferenceStructureAttribute.OriginalName", "PropertiesDescriptions_OriginalName");
        /// <summary>
        /// Unlike the structure entries above, this owner-qualified key maps to a dedicated id
        /// rather than the bare OriginalName id. Owner "Variable.WebReferenceGenericInputParameter"
        /// plus name "OriginalName" therefore shows different text from every other owner of that
        /// property.
        /// </summary>
        public static readonly string Variables_WebReferenceGenericInputParameterOriginalName = Add("Variable.WebReferenceGenericInputParameter.OriginalName", "PropertiesDescriptions_Variables_WebReferenceGenericInputParameterOriginalName");
        /// <summary>
        /// Output counterpart of the previous entry, with its own id, so input and output generic
        /// parameters can show different OriginalName texts.
        /// </summary>
        public static readonly string Variables_WebReferenceGenericOutputParameterOriginalName = Add("Variable.WebReferenceGenericOutputParameter.OriginalName", "PropertiesDescriptions_Variables_WebReferenceGenericOutputParameterOriginalName");
        public static readonly string Description = Add("Description", "PropertiesDescriptions_Description");
        /// <summary>
        /// Registers the same id as the bare Description key. Because the qualified key is checked
        /// first, the send-email activity owner resolves here, but with the same text the fallback
        /// would have given.
        /// </summary>
        public static readonly string ProcessNodes_SendEmailActivityDescription = Add("Node!Process.ProcessNodes.SendEmailActivity.Description", "PropertiesDescriptions_Description");
        /// <summary>
        /// The native placeholder key here and the web placeholder key on the next line share one
        /// id, so both placeholder kinds show the same Description text.
        /// </summary>
        public static readonly string NRWebWidgets_PlaceholderDescription = Add("BridaNiaUINative.Widgets.Placeholder.Description", "PropertiesDescriptions_NRWebWidgets_PlaceholderDescription");
        public static readonly string WebWidgets_PlaceholderDescription = Add("Widget.BridaNiaUI.Placeholder.Description", "PropertiesDescriptions_NRWebWidgets_PlaceholderDescription");
        public static readonly string Label = Add("Label", "PropertiesDescriptions_Label");
        /// <summary>
        /// The Button widget's Label key reuses the bare Label id. Other widget owners without
        /// their own entry also reach that id through the fallback.
        /// </summary>
        public static readonly string WebWidgets_ButtonLabel = Add("Widget.BridaNia.UserInterface.Button.Label", "PropertiesDescriptions_Label");
        /// <summary>
        /// EntityAttribute and ReferenceEntityAttribute (next line) share one Label id, which
        /// differs from the bare Label id, so attribute labels get their own wording.
        /// </summary>
        public static readonly string EntityAttributeLabel = Add("EntityAttribute.Label", "PropertiesDescriptions_EntityAttributeLabel");
        public static readonly string ReferenceEntityAttributeLabel = Add("ReferenceEntityAttribute.Label", "PropertiesDescriptions_EntityAttributeLabel");
        /// <summary>
        /// Same arrangement as the entity attribute pair above: the structure attribute and
        /// reference structure attribute owners share one dedicated id.
        /// </summary>
        public static readonly string StructureAttributeLabel = Add("StructureAttribute.Label", "PropertiesDescriptions_StructureAttributeLabel");
        public static readonly string ReferenceStructureAttributeLabel = Add("ReferenceStructureAttribute.Label", "PropertiesDescriptions_StructureAttributeLabel");
        /// <summary>
        /// Here the resource id is the very same string as the key. Add stores whatever value it is
        /// given and adds no prefix, so the resource lookup later uses this exact string as the id.
        /// </summary>
        public static readonly string ProcessNodes_ConditionalStartLabel = Add("Node!Process.ProcessNodes.ConditionalStart.Label", "Node!Process.ProcessNodes.ConditionalStart.Label");
        /// <summary>
        /// Human, process, wait and send-email activities each have their own Label entry. The
        /// conditional start and send-email entries store their key string as the id.
        /// </summary>
        public static readonly string ProcessNodes_HumanActivityLabel = Add("Node!Process.ProcessNodes.HumanActivity.Label", "PropertiesDescriptions_ProcessNodes_HumanActivityLabel");
        public static readonly string ProcessNodes_ActivityLabel = Add("Node!Process.ProcessNodes.ProcessActivity.Label", "PropertiesDescriptions_ProcessNodes_ActivityLabel");
        /// <summary>
        /// Like the conditional start entry, the stored id equals the key.
        /// GetDescription("Node!Process.ProcessNodes.SendEmailActivity", "Label") therefore returns
        /// the string "Node!Process.ProcessNodes.SendEmailActivity.Label".
        /// </summary>
        public static readonly string ProcessNodes_SendEmailActivityLabel = Add("Node!Process.ProcessNodes.SendEmailActivity.Label", "Node!Process.ProcessNodes.SendEmailActivity.Label");
        public static readonly string ProcessNodes_ExecuteProcessLabel = Add("Node!Process.ProcessNodes.ExecuteProcess.Label", "PropertiesDescriptions_ProcessNodes_ExecuteProcessLabel");
        /// <summary>
        /// Key for the ExecuteProcess node's Process property. The same key string is passed to Add
        /// again further down. Because Add overwrites, the table keeps whichever value was added
        /// last, while this field keeps the value returned here.
        /// </summary>
        public static readonly string ProcessNodes_ExecuteProcessProcess = Add("Node!Process.ProcessNodes.ExecuteProcess.Process", "PropertiesDescriptions_ProcessNodes_ExecuteProcessProcess");
        public static readonly string ProcessNodes_WaitActivityLabel = Add("Node!Process.ProcessNodes.WaitActivity.Label", "PropertiesDescriptions_ProcessNodes_WaitActivityLabel");
        /// <summary>
        /// Start of several owner-qualified Public entries that all store the same id as the bare
        /// "Public" key registered further down. Fields may appear in any order relative to each
        /// other because they use different keys.
        /// </summary>
        public static readonly string ResourcePublic = Add("Resource.Public", "PropertiesDescriptions_Public");
        public static readonly string ProcessNodes_WaitActivityPublic = Add("Node!Process.ProcessNodes.WaitActivity.Public", "PropertiesDescriptions_Public");
        public static readonly string ProcessNodes_ConditionalStartPublic = Add("Node!Process.ProcessNodes.ConditionalStart.Public", "PropertiesDescriptions_Public");
        public static readonly string ProcessNodes_HumanActivityPublic = Add("Node!Process.ProcessNodes.HumanActivity.Public", "PropertiesDescriptions_Public");
        public static readonly string Flows_ProcessPublic = Add("Flow!Process.Public", "PropertiesDescriptions_Public");
        /// <summary>
        /// Process-side destination labels (Decision node and Process flow) share one id, which
        /// differs from the id shared by the flow nodes on the following lines.
        /// </summary>
        public static readonly string ProcessNodes_DecisionLabel = Add("Node!Process.ProcessNodes.Decision.Label", "PropertiesDescriptions_ProcessDestinationLabel");
        public static readonly string Flows_ProcessLabel = Add("Flow!Process.Label", "PropertiesDescriptions_ProcessDestinationLabel");
        /// <summary>
        /// If, Switch, ForEach, Assign and FeedbackMessage nodes all map their Label to one
        /// destination-label id. For example, owner "Node!Flow.Nodes.ForEach" with name "Label"
        /// returns "PropertiesDescriptions_DestinationLabel" instead of the bare Label id.
        /// </summary>
        public static readonly string Nodes_IfLabel = Add("Node!Flow.Nodes.If.Label", "PropertiesDescriptions_DestinationLabel");
        public static readonly string Nodes_SwitchLabel = Add("Node!Flow.Nodes.Switch.Label", "PropertiesDescriptions_DestinationLabel");
        public static readonly string Nodes_ForEachLabel = Add("Node!Flow.Nodes.ForEach.Label", "PropertiesDescriptions_DestinationLabel");
        public static readonly string Nodes_AssignLabel = Add("Node!Flow.Nodes.Assign.Label", "PropertiesDescriptions_DestinationLabel");
        public static readonly string NRNodes_FeedbackMessageLabel = Add("Node!Flow.Nodes.FeedbackMessage.Label", "PropertiesDescriptions_DestinationLabel");
        /// <summary>
        /// MSISDN, MSISDNList and MSISDNAttribute are three separate bare keys that all resolve to
        /// one id.
        /// </summary>
        public static readonly string MSISDN = Add("MSISDN", "PropertiesDescriptions_MSISDN");
        public static readonly string MSISDNList = Add("MSISDNList", "PropertiesDescriptions_MSISDN");
        public static readonly string MSISDNAttribute = Add("MSISDNAttribute", "PropertiesDescriptions_MSISDN");
        public static readonly string Length = Add("Length", "PropertiesDescriptions_Length");
        /// <summary>
        /// The field name, the key "Decimals" and the id suffix do not match exactly. Lookups match
        /// only the key string, so callers must pass "Decimals", not the field or id name.
        /// </summary>
        public static readonly string Decimals = Add("Decimals", "PropertiesDescriptions_Decimal");
        public static readonly string IsAutoNumber = Add("IsAutoNumber", "PropertiesDescriptions_Property_IsAutoNumber");
        public static readonly string ActivityInput = Add("ActivityInput", "PropertiesDescriptions_ActivityInput");
        public static readonly string IsMandatory = Add("IsMandatory", "PropertiesDescriptions_IsMandatory");
        /// <summary>
        /// Only the custom-event owner gets this id for IsMandatory.
        /// GetDescription("Node!WebBlock.Events.CustomEvent", "IsMandatory") returns
        /// "PropertiesDescriptions_CustomEventIsMandatory", while any other owner falls back to
        /// "PropertiesDescriptions_IsMandatory".
        /// </summary>
        public static readonly string WebBlockCustomEventIsMandatory = Add("Node!WebBlock.Events.CustomEvent.IsMandatory", "PropertiesDescriptions_CustomEventIsMandatory");
        public static readonly string DeleteRule = Add("DeleteRule", "PropertiesDescriptions_DeleteRule");
        public static readonly string DefaultValue = Add("DefaultValue", "PropertiesDescriptions_DefaultValue");
        /// <summary>
        /// The session and client variable owners (this line and the next) register the same id as
        /// the bare DefaultValue key.
        /// </summary>
        public static readonly string Variables_SessionVariableDefaultValue = Add("Variable.Session.DefaultValue", "PropertiesDescriptions_DefaultValue");
        public static readonly string Variables_ClientVariableDefaultValue = Add("Variable.Client.DefaultValue", "PropertiesDescriptions_DefaultValue");
        public static readonly string DefaultValueBehavior = Add("DefaultValueBehavior", "PropertiesDescriptions_DefaultValueBehavior");
        /// <summary>
        /// The Inbox.Label, Inbox.Detail and process-flow Inbox.Detail keys share one id, while
        /// Inbox.Instructions has a different one.
        /// </summary>
        public static readonly string InboxLabel = Add("Inbox.Label", "PropertiesDescriptions_Inbox");
        public static readonly string InboxDetail = Add("Inbox.Detail", "PropertiesDescriptions_Inbox");
        public static readonly string Flows_ProcessInboxDetail = Add("Flow!Process.Inbox.Detail", "PropertiesDescriptions_Inbox");
        public static readonly string InboxInstructions = Add("Inbox.Instructions", "PropertiesDescriptions_Inbox_Instructions");
        public static readonly string Subject = Add("Subject", "PropertiesDescriptions_Subject");
        public static readonly string Flows_WebFlowTheme = Add("Flow!WebFlow.Theme", "PropertiesDescriptions_Theme");
        public static readonly string PrettyName = Add("PrettyName", "PropertiesDescriptions_PrettyName");
        public static readonly string PrettyNamePlural = Add("PrettyNamePlural", "PropertiesDescriptions_PrettyNamePlural");
        /// <summary>
        /// Bare Public fallback. It stores the same id as the qualified Public entries registered
        /// above it.
        /// </summary>
        public static readonly string Public = Add("Public", "PropertiesDescriptions_Public");
        public static readonly string ExposeReadOnly = Add("ExposeReadOnly", "PropertiesDescriptions_ExposeReadOnly");
        /// <summary>
        /// The user action, client action and entity action keys for the Function property all
        /// share the IsFunction id. The key suffix is "Function" even though the field names end in
        /// IsFunction.
        /// </summary>
        public static readonly string Flows_UserActionIsFunction = Add("Flow!UserAction.Function", "PropertiesDescriptions_IsFunction");
        public static readonly string NRFlows_ClientActionFlowIsFunction = Add("Flow!ClientAction.Flow.Function", "PropertiesDescriptions_IsFunction");
        public static readonly string AbstractEntityAction_IsFunction = Add("AbstractEntityAction.Function", "PropertiesDescriptions_IsFunction");
        /// <summary>
        /// The extended property attribute's Name resolves to the same id as the bare Name key.
        /// </summary>
        public static readonly string ExtendedPropertyAttributeName = Add("ExtendedPropertyAttribute.Name", "PropertiesDescriptions_Name");
        public static readonly string ExtendedPropertyValue = Add("ExtendedProperty.Value", "PropertiesDescriptions_Value");
        public static readonly string Message = Add("Message", "PropertiesDescriptions_Message");
        public static readonly string Exception = Add("Exception", "PropertiesDescriptions_Exception");
        /// <summary>
        /// The stored id equals the key string, as with the process node labels above. The bare
        /// Exception key on the previous line has a conventional id instead.
        /// </summary>
        public static readonly string Nodes_RaiseErrorException = Add("Node!Flow.Nodes.RaiseError.Exception", "Node!Flow.Nodes.RaiseError.Exception");
        public static readonly string AbortTransaction = Add("AbortTransaction", "PropertiesDescriptions_AbortTransaction");
        public static readonly string LogError = Add("LogError", "PropertiesDescriptions_LogError");
        /// <summary>
        /// Keys and ids here contain '!' and '.' characters. The table treats them as opaque
        /// strings, so a lookup must reproduce them exactly.
        /// </summary>
        public static readonly string SplashScreen = Add("Screen!UserInterface.SplashScreen", "PropertiesDescriptions_Screen!UserInterface.SplashScreen");
        public static readonly string DefaultScreen = Add("Screen!UserInterface.DefaultScreen", "PropertiesDescriptions_Screen!UserInterface.DefaultScreen");
        /// <summary>
        /// The field is named DefaultTransition, but the key is the bare "Transition". Only the key
        /// matters for GetDescription, and it serves as the fallback for the two qualified
        /// Transition entries below.
        /// </summary>
        public static readonly string DefaultTransition = Add("Transition", "PropertiesDescriptions_DestinationTransition");
        public static readonly string NRWebWidgetEvents_EventHandlerTransition = Add("Event.Handler.Transition", "PropertiesDescriptions_DestinationTransition");
        public static readonly string Nodes_WebDestinationTransition = Add("Node!WebFlow.Nodes.Web.Destination.Transition", "PropertiesDescriptions_DestinationTransition");
        public static readonly string ESpaceOnExceptionHandler = Add("ESpace.OnExceptionHandler", "PropertiesDescriptions_ESpaceOnExceptionHandler");
        public static readonly string DBMS = Add("DBMS", "PropertiesDescriptions_DBMS");
        public static readonly string IsMultitenant = Add("IsMultitenant", "PropertiesDescriptions_IsMultitenant");
        /// <summary>
        /// The site property owner gets a dedicated IsMultitenant id. Timers and eSpaces,
        /// registered further down, reuse the bare IsMultitenant id.
        /// </summary>
        public static readonly string Variables_SitePropertyIsMultitenant = Add("Variable.SiteProperty.IsMultitenant", "PropertiesDescriptions_Variables_SitePropertyIsMultitenant");
        /// <summary>
        /// The site property's Type maps to a VariableType id, which is separate from the shared
        /// Type id used by the variable and attribute owners near the end of the table.
        /// </summary>
        public static readonly string Variables_SitePropertyType = Add("Variable.SiteProperty.Type", "PropertiesDescriptions_VariableType");
        /// <summary>
        /// The ShowTenantIdentifier keys for the screen and for the original screen share one id.
        /// </summary>
        public static readonly string ShowTenantIdentifier = Add("Screen.UserInterface.ShowTenantIdentifier", "PropertiesDescriptions_ShowTenantIdentifier");
        public static readonly string OriginalShowTenantIdentifier = Add("OriginalScreen.UserInterface.ShowTenantIdentifier", "PropertiesDescriptions_ShowTenantIdentifier");
        public static readonly string IsUserProvider = Add("IsUserProvider", "PropertiesDescriptions_IsUserProvider");
        public static readonly string UserProviderESpaceName = Add("UserProviderESpaceName", "PropertiesDescriptions_UserProviderESpaceName");
        public static readonly string Image = Add("Image", "PropertiesDescriptions_Image");
        /// <summary>
        /// The ESpace, UserAction and ClientAction Image keys repeat the bare Image id. ActualImage
        /// and the image widget's Type and URL keys have ids of their own.
        /// </summary>
        public static readonly string ESpaceImage = Add("ESpace.Image", "PropertiesDescriptions_Image");
        public static readonly string Flows_UserActionImage = Add("Flow!UserAction.Image", "PropertiesDescriptions_Image");
        public static readonly string NRFlows_ClientActionFlowImage = Add("Flow!ClientAction.Flow.Image", "PropertiesDescriptions_Image");
        public static readonly string ActualImage = Add("ActualImage", "PropertiesDescriptions_ActualImage");
        public static readonly string WebWidgets_ImageType = Add("Widget.BridaNia.UserInterface.Image.Type", "PropertiesDescriptions_Widget.BridaNia.UserInterface.Image.Type");
        public static readonly string WebWidgets_ImageURL = Add("Widget.BridaNia.UserInterface.Image.URL", "PropertiesDescriptions_Widget.BridaNia.UserInterface.Image.URL");
        /// <summary>
        /// WebReference.URL has its own id, separate from the image widget URL entry above.
        /// </summary>
        public static readonly string WebReferenceURL = Add("WebReference.URL", "PropertiesDescriptions_WebReferenceURL");
        public static readonly string Filename = Add("Filename", "PropertiesDescriptions_Filename");
        /// <summary>
        /// The image widget's Filename reuses the bare Filename id. OriginalFilename, further down,
        /// has its own id.
        /// </summary>
        public static readonly string WebWidgets_ImageFilename = Add("Widget.BridaNia.UserInterface.Image.Filename", "PropertiesDescriptions_Filename");
        public static readonly string OriginalNamespace = Add("OriginalNamespace", "PropertiesDescriptions_OriginalNamespace");
        /// <summary>
        /// The web screen, web service and web flow owners share the HTTPSecurity id. This
        /// bare-style id has no bare key of its own, so an owner without an entry here gets null
        /// for "HTTPSecurity".
        /// </summary>
        public static readonly string Nodes_WebScreenHTTPSecurity = Add("Node!WebFlow.Nodes.WebScreen.HTTPSecurity", "PropertiesDescriptions_HTTPSecurity");
        public static readonly string WebServiceHTTPSecurity = Add("WebService.HTTPSecurity", "PropertiesDescriptions_HTTPSecurity");
        public static readonly string Flows_WebFlowHTTPSecurity = Add("Flow!WebFlow.HTTPSecurity", "PropertiesDescriptions_HTTPSecurity");
        public static readonly string IntegratedAuthentication = Add("IntegratedAuthentication", "PropertiesDescriptions_IntegratedAuthentication");
        public static readonly string Nodes_WebScreenIntegratedAuthentication = Add("Node!WebFlow.Nodes.WebScreen.IntegratedAuthentication", "PropertiesDescriptions_IntegratedAuthentication");
        public static readonly string Flows_WebFlowIntegratedAuthentication = Add("Flow!WebFlow.IntegratedAuthentication", "PropertiesDescriptions_IntegratedAuthentication");
        /// <summary>
        /// Timeout ids vary by owner. Bare, Timer and AdvancedQuery share the generic id; aggregate
        /// nodes, ExecuteAction and DataScreenAction, web reference methods, eSpaces and wait
        /// activities each get a dedicated one. For example, owner "Timer" resolves to
        /// "PropertiesDescriptions_Timeout", while owner "Node!Flow.Nodes.ExecuteAction" resolves
        /// to "PropertiesDescriptions_Nodes_ExecuteAction_Timeout".
        /// </summary>
        public static readonly string Timeout = Add("Timeout", "PropertiesDescriptions_Timeout");
        public static readonly string TimerTimeout = Add("Timer.Timeout", "PropertiesDescriptions_Timeout");
        public static readonly string Nodes_DataSetTimeout = Add("Node!Flow.Nodes.Aggregate.Timeout", "PropertiesDescriptions_Nodes_Aggregate_Timeout");
        /// <summary>
        /// This key starts with "NRNode!" instead of "Node!" but maps to the same aggregate timeout
        /// id as the previous line, so both owner prefixes give the same text.
        /// </summary>
        public static readonly string NRNodes_WebScreenDataSetTimeout = Add("NRNode!Flow.Nodes.Aggregate.Timeout", "PropertiesDescriptions_Nodes_Aggregate_Timeout");
        public static readonly string Nodes_AdvancedQueryTimeout = Add("Node!Flow.Nodes.AdvancedQuery.Timeout", "PropertiesDescriptions_Timeout");
        public static readonly string WebReferenceMethodTimeout = Add("WebReference.Method.Timeout", "PropertiesDescriptions_WebReferenceMethodTimeout");
        public static readonly string ESpaceTimeout = Add("ESpace.Timeout", "PropertiesDescriptions_ESpaceTimeout");
        public static readonly string Nodes_ExecuteActionTimeout = Add("Node!Flow.Nodes.ExecuteAction.Timeout", "PropertiesDescriptions_Nodes_ExecuteAction_Timeout");
        /// <summary>
        /// The data screen action flow reuses the ExecuteAction timeout id rather than a dedicated
        /// one.
        /// </summary>
        public static readonly string NRFlows_DataScreenActionFlowTimeout = Add("Flow!DataScreenAction.Flow.Timeout", "PropertiesDescriptions_Nodes_ExecuteAction_Timeout");
        public static readonly string ProcessNodes_WaitActivityTimeout = Add("Node!Process.ProcessNodes.WaitActivity.Timeout", "PropertiesDescriptions_ProcessNodes_WaitActivity_Timeout");
        /// <summary>
        /// The bare Cache key plus the aggregate-node and image-widget owners all resolve to one
        /// Cache id.
        /// </summary>
        public static readonly string Cache = Add("Cache", "PropertiesDescriptions_Cache");
        public static readonly string Nodes_DataSetCache = Add("Node!Flow.Nodes.Aggregate.Cache", "PropertiesDescriptions_Cache");
        public static readonly string WebWidgets_ImageCache = Add("Widget.BridaNia.UserInterface.Image.Cache", "PropertiesDescriptions_Cache");
        /// <summary>
        /// The bare key and the external-site destination key share one IsFrequentDestination id.
        /// </summary>
        public static readonly string IsFrequentDestination = Add("IsFrequentDestination", "PropertiesDescriptions_IsFrequentDestination");
        public static readonly string Nodes_WebExternalSiteIsFrequentDestination = Add("Node!WebFlow.Nodes.Web.ExternalSite.IsFrequentDestination", "PropertiesDescriptions_IsFrequentDestination");
        public static readonly string WSDL = Add("WSDL", "PropertiesDescriptions_WSDL");
        public static readonly string Endpoint = Add("Endpoint", "PropertiesDescriptions_Endpoint");
        public static readonly string OriginalDescription = Add("OriginalDescription", "PropertiesDescriptions_OriginalDescription");
        /// <summary>
        /// Input and output generic parameters get separate OriginalDescription ids, mirroring
        /// their OriginalName entries.
        /// </summary>
        public static readonly string Variables_WebReferenceGenericInputParameterOriginalDescription = Add("Variable.WebReferenceGenericInputParameter.OriginalDescription", "PropertiesDescriptions_Variables_WebReferenceGenericInputParameterOriginalDescription");
        public static readonly string Variables_WebReferenceGenericOutputParameterOriginalDescription = Add("Variable.WebReferenceGenericOutputParameter.OriginalDescription", "PropertiesDescriptions_Variables_WebReferenceGenericOutputParameterOriginalDescription");
        /// <summary>
        /// Differs from the OriginalNamespace key only by letter case. Because the dictionary
        /// compares keys ordinally, both spellings need their own entry to be found. Both map to
        /// the same id.
        /// </summary>
        public static readonly string OriginalNameSpace = Add("OriginalNameSpace", "PropertiesDescriptions_OriginalNamespace");
        public static readonly string OriginalDefaultValue = Add("OriginalDefaultValue", "PropertiesDescriptions_OriginalDefaultValue");
        public static readonly string HasValidationBehavior = Add("HasValidationBehavior", "PropertiesDescriptions_HasValidationBehavior");
        /// <summary>
        /// The web flow and web service owners share one InternalAccess id, and there is no bare
        /// InternalAccess key to fall back on.
        /// </summary>
        public static readonly string Flows_WebFlowInternalAccess = Add("Flow!WebFlow.InternalAccess", "PropertiesDescriptions_InternalAccess");
        public static readonly string WebServiceInternalAccess = Add("WebService.InternalAccess", "PropertiesDescriptions_InternalAccess");
        public static readonly string Variable = Add("Variable", "PropertiesDescriptions_Variable");
        /// <summary>
        /// The InputPassword and ComboBox widgets reuse the bare Variable id. Assignment.Variable
        /// on a later line has a distinct id.
        /// </summary>
        public static readonly string WebWidgets_InputPasswordVariable = Add("Widget.BridaNia.UserInterface.InputPassword.Variable", "PropertiesDescriptions_Variable");
        public static readonly string WebWidgets_ComboBoxVariable = Add("Widget.BridaNia.UserInterface.ComboBox.Variable", "PropertiesDescriptions_Variable");
        public static readonly string AssignmentVariable = Add("Assignment.Variable", "PropertiesDescriptions_AssignmentVariable");
        /// <summary>
        /// The link widget, the web screen node and the NRNode screen share one Title id.
        /// TitleExpression and the other NRNode screen properties have individual ids.
        /// </summary>
        public static readonly string WebWidgets_LinkTitle = Add("Widget.BridaNia.UserInterface.Link.Title", "PropertiesDescriptions_Title");
        public static readonly string Nodes_WebScreenTitle = Add("Node!WebFlow.Nodes.WebScreen.Title", "PropertiesDescriptions_Title");
        public static readonly string NRNodes_WebScreenTitle = Add("NRNode!WebScreen.Screen.Title", "PropertiesDescriptions_Title");
        public static readonly string NRNodes_WebScreenTitleExpression = Add("NRNode!WebScreen.Screen.TitleExpression", "PropertiesDescriptions_TitleExpression");
        public static readonly string NRNodes_WebScreenCustomURL = Add("NRNode!WebScreen.Screen.CustomURL", "PropertiesDescriptions_CustomURL");
        public static readonly string NRNodes_WebScreenPageName = Add("NRNode!WebScreen.Screen.PageName", "PropertiesDescriptions_PageName");
        public static readonly string NRNodes_WebScreenURLStructure = Add("NRNode!WebScreen.Screen.URLStructure", "PropertiesDescriptions_URLStructure");
        public static readonly string NRNodes_WebScreenURLPattern = Add("NRNode!WebScreen.Screen.URLPattern", "PropertiesDescriptions_URLPattern");
        public static readonly string ParentEditRecord = Add("ParentEditRecord", "PropertiesDescriptions_ParentEditRecord");
        /// <summary>
        /// Assignment.Value and the inline expression widget's Value share an id whose name ends in
        /// "Values". The ExtendedProperty.Value key above uses a different id.
        /// </summary>
        public static readonly string AssignmentValue = Add("Assignment.Value", "PropertiesDescriptions_Values");
        public static readonly string WebWidgets_InlineExpressionValue = Add("Widget.BridaNia.UserInterface.InlineExpression.Value", "PropertiesDescriptions_Values");
        public static readonly string Example = Add("Example", "PropertiesDescriptions_Example");
        public static readonly string SelectedValue = Add("SelectedValue", "PropertiesDescriptions_SelectedValue");
        public static readonly string Mandatory = Add("Mandatory", "PropertiesDescriptions_Mandatory");
        public static readonly string PasswordType = Add("PasswordType", "PropertiesDescriptions_PasswordType");
        public static readonly string NullValue = Add("NullValue", "PropertiesDescriptions_NullValue");
        public static readonly string MaxLength = Add("MaxLength", "PropertiesDescriptions_MaxLength");
        public static readonly string SourceRecordList = Add("SourceRecordList", "PropertiesDescriptions_SourceRecordList");
        /// <summary>
        /// The ListRecords and TableRecords widgets reuse the bare SourceRecordList id.
        /// </summary>
        public static readonly string WebWidgets_ListRecordsSourceRecordList = Add("Widget.BridaNia.UserInterface.ListRecords.SourceRecordList", "PropertiesDescriptions_SourceRecordList");
        public static readonly string WebWidgets_TableRecordsSourceRecordList = Add("Widget.BridaNia.UserInterface.TableRecords.SourceRecordList", "PropertiesDescriptions_SourceRecordList");
        public static readonly string WebWidgets_EditRecordSourceRecord = Add("Widget.BridaNia.UserInterface.EditRecord.SourceRecord", "PropertiesDescriptions_SourceRecord");
        public static readonly string SourceRecord = Add("SourceRecord", "PropertiesDescriptions_SourceRecord");
        /// <summary>
        /// The combo box's SourceAttributeParent maps to the SourceRecord id, not to the bare
        /// SourceAttributeParent id on the next line. Because the qualified key is checked first,
        /// owner "Widget.BridaNia.UserInterface.ComboBox" gets the SourceRecord text.
        /// </summary>
        public static readonly string WebWidgets_ComboBoxSourceAttributeParent = Add("Widget.BridaNia.UserInterface.ComboBox.SourceAttributeParent", "PropertiesDescriptions_SourceRecord");
        public static readonly string SourceAttributeParent = Add("SourceAttributeParent", "PropertiesDescriptions_SourceAttributeParent");
        public static readonly string SourceAttribute = Add("SourceAttribute", "PropertiesDescriptions_SourceAttribute");
        public static readonly string SourceIdentifierAttribute = Add("SourceIdentifierAttribute", "PropertiesDescriptions_SourceIdentifierAttribute");
        public static readonly string SpecialVariable = Add("SpecialVariable", "PropertiesDescriptions_SpecialVariable");
        public static readonly string SelectionMode = Add("SelectionMode", "PropertiesDescriptions_SelectionMode");
        public static readonly string SelectionAttribute = Add("SelectionAttribute", "PropertiesDescriptions_SelectionAttribute");
        /// <summary>
        /// The EditRecord widget and the ExcelToRecordList node each register both a Type key and a
        /// Type_RecordDefinition key. The underscore form is a separate property name, so the
        /// two-argument lookup finds it only when name is "Type_RecordDefinition".
        /// </summary>
        public static readonly string WebWidgets_EditRecordType = Add("Widget.BridaNia.UserInterface.EditRecord.Type", "PropertiesDescriptions_Type");
        public static readonly string WebWidgets_EditRecordTypeRecordDefinition = Add("Widget.BridaNia.UserInterface.EditRecord.Type_RecordDefinition", "PropertiesDescriptions_Type_RecordDefinition");
        public static readonly string Nodes_ExcelToRecordListType = Add("Node!Flow.Nodes.ExcelToRecordList.Type", "PropertiesDescriptions_Type");
        public static readonly string Nodes_ExcelToRecordListTypeRecordDefinition = Add("Node!Flow.Nodes.ExcelToRecordList.Type_RecordDefinition", "PropertiesDescriptions_Type_RecordDefinition");
        public static readonly string EmptyMessage = Add("EmptyMessage", "PropertiesDescriptions_EmptyMessage");
        public static readonly string LineSeparator = Add("LineSeparator", "PropertiesDescriptions_LineSeparator");
        public static readonly string LineCount = Add("LineCount", "PropertiesDescriptions_LineCount");
        public static readonly string RecordList = Add("RecordList", "PropertiesDescriptions_RecordList");
        public static readonly string Nodes_RecordListToExcelRecordList = Add("Node!Flow.Nodes.RecordListToExcel.RecordList", "PropertiesDescriptions_RecordList");
        /// <summary>
        /// The ForEach node's StartIndex and the bare StartIndex key share one id.
        /// </summary>
        public static readonly string Nodes_ForEachStartIndex = Add("Node!Flow.Nodes.ForEach.StartIndex", "PropertiesDescriptions_Nodes_ForEach_StartIndex");
        public static readonly string StartIndex = Add("StartIndex", "PropertiesDescriptions_Nodes_ForEach_StartIndex");
        public static readonly string Maximum = Add("Maximum", "PropertiesDescriptions_Maximum");
        public static readonly string Text = Add("Text", "PropertiesDescriptions_Text");
        /// <summary>
        /// The web Text widget, the native Text widget and the bare Text key all resolve to one id.
        /// </summary>
        public static readonly string WebWidgets_TextText = Add("Widget.BridaNia.UserInterface.Text.Text", "PropertiesDescriptions_Text");
        public static readonly string NRWebWidgets_TextText = Add("BridaNiaUINative.Widgets.Text.Text", "PropertiesDescriptions_Text");
        public static readonly string SpecialListEntryValue = Add("SpecialListEntryValue", "PropertiesDescriptions_SpecialListEntryValue");
        public static readonly string SpecialListEntryLabel = Add("SpecialListEntryLabel", "PropertiesDescriptions_SpecialListEntryLabel");
        /// <summary>
        /// The image widget and the record-list-to-Excel attribute share one Attribute id. There is
        /// no bare Attribute key, so other owners get null for "Attribute".
        /// </summary>
        public static readonly string WebWidgets_ImageAttribute = Add("Widget.BridaNia.UserInterface.Image.Attribute", "PropertiesDescriptions_Attribute");
        public static readonly string RecordListToExcelAttributeAttribute = Add("RecordListToExcelAttribute.Attribute", "PropertiesDescriptions_Attribute");
        public static readonly string EntityIdentifier = Add("EntityIdentifier", "PropertiesDescriptions_EntityIdentifier");
        public static readonly string Width = Add("Width", "PropertiesDescriptions_Width");
        /// <summary>
        /// The image widget's Width maps to the generic Width id, not to the ImageWidth id
        /// registered next under the bare key "ImageWidth".
        /// </summary>
        public static readonly string WebWidgets_ImageWidth = Add("Widget.BridaNia.UserInterface.Image.Width", "PropertiesDescriptions_Width");
        public static readonly string ImageWidth = Add("ImageWidth", "PropertiesDescriptions_ImageWidth");
        public static readonly string Height = Add("Height", "PropertiesDescriptions_Height");
        /// <summary>
        /// The Input, Container, web Placeholder and native Placeholder widgets all reuse the bare
        /// Height id.
        /// </summary>
        public static readonly string WebWidgets_InputHeight = Add("Widget.BridaNia.UserInterface.Input.Height", "PropertiesDescriptions_Height");
        public static readonly string WebWidgets_ContainerHeight = Add("Widget.BridaNia.UserInterface.Container.Height", "PropertiesDescriptions_Height");
        public static readonly string WebWidgets_PlaceholderHeight = Add("Widget.BridaNia.UserInterface.Placeholder.Height", "PropertiesDescriptions_Height");
        public static readonly string NRWebWidgets_PlaceholderHeight = Add("BridaNiaUINative.Widgets.Placeholder.Height", "PropertiesDescriptions_Height");
        public static readonly string ImageHeight = Add("ImageHeight", "PropertiesDescriptions_ImageHeight");
        public static readonly string MarginLeft = Add("MarginLeft", "PropertiesDescriptions_MarginLeft");
        public static readonly string MarginTop = Add("MarginTop", "PropertiesDescriptions_MarginTop");
        public static readonly string Align = Add("Align", "PropertiesDescriptions_Align");
        /// <summary>
        /// The table widget's Align repeats the bare Align id.
        /// </summary>
        public static readonly string WebWidgets_TableAlign = Add("Widget.BridaNia.UserInterface.Table.Align", "PropertiesDescriptions_Align");
        public static readonly string VerticalAlignment = Add("VerticalAlignment", "PropertiesDescriptions_VerticalAlignment");
        /// <summary>
        /// These five VerticalAlignment owners use an id with a different prefix from the bare
        /// VerticalAlignment id. Add places no rule on the shape of ids, so any string is stored as
        /// given.
        /// </summary>
        public static readonly string WebWidgets_EditRecordCellVerticalAlignment = Add("EditRecordCell.VerticalAlignment", "Property_VerticalAlignment_Description");
        public static readonly string WebWidgets_ShowRecordCellVerticalAlignment = Add("ShowRecordCell.VerticalAlignment", "Property_VerticalAlignment_Description");
        public static readonly string WebWidgets_TableCellVerticalAlignment = Add("Widget.BridaNia.UserInterface.TableCell.VerticalAlignment", "Property_VerticalAlignment_Description");
        public static readonly string WebWidgets_TableRecordsDataCellVerticalAlignment = Add("Widget.BridaNia.UserInterface.TableRecordsDataCell.VerticalAlignment", "Property_VerticalAlignment_Description");
        public static readonly string WebWidgets_TableRecordsHeaderCellVerticalAlignment = Add("Widget.BridaNia.UserInterface.TableRecordsHeaderCell.VerticalAlignment", "Property_VerticalAlignment_Description");
        public static readonly string Style = Add("Style", "PropertiesDescriptions_Style");
        public static readonly string EscapeContent = Add("EscapeContent", "PropertiesDescriptions_EscapeContent");
        public static readonly string Visible = Add("Visible", "PropertiesDescriptions_Visible");
        public static readonly string Enabled = Add("Enabled", "PropertiesDescriptions_Enabled");
        /// <summary>
        /// The Display key maps to the Visible id, so the two properties show the same text.
        /// </summary>
        public static readonly string Display = Add("Display", "PropertiesDescriptions_Visible");
        public static readonly string Condition = Add("Condition", "PropertiesDescriptions_Condition");
        /// <summary>
        /// The If node's Condition and the Switch node's Condition have separate ids, and both
        /// differ from the bare Condition id.
        /// </summary>
        public static readonly string Nodes_IfCondition = Add("Node!Flow.Nodes.If.Condition", "PropertiesDescriptions_IfCondition");
        public static readonly string SwitchConditionValue = Add("Node!Flow.Nodes.Switch.Condition", "PropertiesDescriptions_SwitchConditionValue");
        public static readonly string Animate = Add("Animate", "PropertiesDescriptions_Animate");
        public static readonly string DisplayColumns = Add("DisplayColumns", "PropertiesDescriptions_DisplayColumns");
        public static readonly string CaptionWidth = Add("CaptionWidth", "PropertiesDescriptions_CaptionWidth");
        public static readonly string CellHeight = Add("CellHeight", "PropertiesDescriptions_CellHeight");
        public static readonly string CellSpacing = Add("CellSpacing", "PropertiesDescriptions_CellSpacing");
        public static readonly string ShowHeader = Add("ShowHeader", "PropertiesDescriptions_ShowHeader");
        public static readonly string DefaultCaptionStyle = Add("DefaultCaptionStyle", "PropertiesDescriptions_DefaultCaptionStyle");
        public static readonly string DefaultValueStyle = Add("DefaultValueStyle", "PropertiesDescriptions_DefaultValueStyle");
        public static readonly string HeaderStyle = Add("HeaderStyle", "PropertiesDescriptions_HeaderStyle");
        public static readonly string OddLineStyle = Add("OddLineStyle", "PropertiesDescriptions_OddLineStyle");
        public static readonly string EvenLineStyle = Add("EvenLineStyle", "PropertiesDescriptions_EvenLineStyle");
        public static readonly string EmptyMessageStyle = Add("EmptyMessageStyle", "PropertiesDescriptions_EmptyMessageStyle");
        public static readonly string RuntimePath = Add("RuntimePath", "PropertiesDescriptions_RuntimePath");
        /// <summary>
        /// The ResourceRuntimePath key is a separate bare name that reuses the RuntimePath id.
        /// </summary>
        public static readonly string ResourceRuntimePath = Add("ResourceRuntimePath", "PropertiesDescriptions_RuntimePath");
        /// <summary>
        /// The Button and Link widgets both map IsDefault to the same id as the bare IsDefault key.
        /// </summary>
        public static readonly string WebWidgets_ButtonIsDefault = Add("Widget.BridaNia.UserInterface.Button.IsDefault", "PropertiesDescriptions_IsDefault");
        public static readonly string WebWidgets_LinkIsDefault = Add("Widget.BridaNia.UserInterface.Link.IsDefault", "PropertiesDescriptions_IsDefault");
        public static readonly string IsDefault = Add("IsDefault", "PropertiesDescriptions_IsDefault");
        public static readonly string WebWidgets_InputType = Add("Widget.BridaNia.UserInterface.Input.Type", "PropertiesDescriptions_Input_Type");
        public static readonly string Prompt = Add("Prompt", "PropertiesDescriptions_Prompt");
        public static readonly string Method = Add("Method", "PropertiesDescriptions_Method");
        public static readonly string Validation = Add("Validation", "PropertiesDescriptions_Validation");
        /// <summary>
        /// The event handler's Validation reuses the bare Validation id.
        /// </summary>
        public static readonly string NRWebWidgetEvents_EventHandlerValidation = Add("Event.Handler.Validation", "PropertiesDescriptions_Validation");
        public static readonly string ConfirmationMessage = Add("ConfirmationMessage", "PropertiesDescriptions_ConfirmationMessage");
        public static readonly string Skippable = Add("Skippable", "PropertiesDescriptions_Skippable");
        /// <summary>
        /// The human activity's Skippable key stores the same id as the bare Skippable key.
        /// </summary>
        public static readonly string ProcessNodes_HumanActivitySkippable = Add("Node!Process.ProcessNodes.HumanActivity.Skippable", "PropertiesDescriptions_Skippable");
        public static readonly string MaxRecords = Add("MaxRecords", "PropertiesDescriptions_MaxRecords");
        /// <summary>
        /// The advanced query node gets a dedicated MaxRecords id. Every other owner falls back to
        /// the bare MaxRecords id.
        /// </summary>
        public static readonly string Nodes_AdvancedQueryMaxRecords = Add("Node!Flow.Nodes.AdvancedQuery.MaxRecords", "PropertiesDescriptions_Nodes_AdvancedQueryMaxRecords");
        public static readonly string Priority = Add("Priority", "PropertiesDescriptions_Priority");
        /// <summary>
        /// Timers reuse the generic IsMultitenant id, as eSpaces do further down.
        /// </summary>
        public static readonly string TimerIsMultitenant = Add("Timer.IsMultitenant", "PropertiesDescriptions_IsMultitenant");
        /// <summary>
        /// Bare Destination key plus ten owner-qualified Destination keys, from the link and button
        /// widgets through the NRNode lifecycle events, all store one id.
        /// </summary>
        public static readonly string Destination = Add("Destination", "PropertiesDescriptions_Destination");
        public static readonly string WebWidgets_LinkDestination = Add("Widget.BridaNia.UserInterface.Link.Destination", "PropertiesDescriptions_Destination");
        public static readonly string WebWidgets_ButtonDestination = Add("Widget.BridaNia.UserInterface.Button.Destination", "PropertiesDescriptions_Destination");
        public static readonly string WebWidgetEvents_OnChangeDestination = Add("Widget.Event.OnChange.Destination", "PropertiesDescriptions_Destination");
        public static readonly string WebWidgetEvents_OnNotifyDestination = Add("Widget.OnNotifyEvents.Destination", "PropertiesDescriptions_Destination");
        public static readonly string NREvents_OnAfterFetchDestination = Add("NRNode!BridaNiaUI.OnAfterFetchEvent.Destination", "PropertiesDescriptions_Destination");
        public static readonly string NREvents_OnInitializeDestination = Add("NRNode!BridaNiaUI.OnInitializeEvent.Destination", "PropertiesDescriptions_Destination");
        public static readonly string NREvents_OnReadyDestination = Add("NRNode!BridaNiaUI.OnReadyEvent.Destination", "PropertiesDescriptions_Destination");
        public static readonly string NREvents_OnRenderDestination = Add("NRNode!BridaNiaUI.OnRenderEvent.Destination", "PropertiesDescriptions_Destination");
        public static readonly string NREvents_OnParametersChangedDestination = Add("NRNode!BridaNiaUI.OnParametersChangedEvent.Destination", "PropertiesDescriptions_Destination");
        public static readonly string NREvents_OnDestroyDestination = Add("NRNode!BridaNiaUI.OnDestroyEvent.Destination", "PropertiesDescriptions_Destination");
        public static readonly string Handler = Add("Handler", "PropertiesDescriptions_Handler");
        /// <summary>
        /// ExtendedEvent.Handler reuses the bare Handler id. ExtendedEvent.EventName has its own.
        /// </summary>
        public static readonly string ExtendedEventHandler = Add("ExtendedEvent.Handler", "PropertiesDescriptions_Handler");
        public static readonly string ExtendedEventEventName = Add("ExtendedEvent.EventName", "PropertiesDescriptions_EventName");
        public static readonly string TestMaxRecords = Add("TestMaxRecords", "PropertiesDescriptions_TestMaxRecords");
        public static readonly string SQL = Add("SQL", "PropertiesDescriptions_SQL");
        /// <summary>
        /// The refresh query node's Target reuses the id that the bare Target key registers further
        /// down.
        /// </summary>
        public static readonly string Nodes_RefreshQueryTarget = Add("Node!Flow.Nodes.RefreshQuery.Target", "PropertiesDescriptions_Target");
        public static readonly string ExecutedSQL = Add("ExecutedSQL", "PropertiesDescriptions_ExecutedSQL");
        public static readonly string WidgetOrWebBlock = Add("WidgetOrWebBlock", "PropertiesDescriptions_WidgetOrWebBlock");
        public static readonly string RowNumber = Add("RowNumber", "PropertiesDescriptions_RowNumber");
        public static readonly string AnimationEffect = Add("AnimationEffect", "PropertiesDescriptions_AnimationEffect");
        /// <summary>
        /// The client action node, the server action node and the timer share one Action id, with
        /// no bare Action key to fall back on.
        /// </summary>
        public static readonly string NRNodes_ExecuteClientActionAction = Add("NRNode!Flow.Nodes.ExecuteClientAction.Action", "PropertiesDescriptions_Action");
        public static readonly string Nodes_ExecuteActionAction = Add("Node!Flow.Nodes.ExecuteAction.Action", "PropertiesDescriptions_Action");
        public static readonly string TimerAction = Add("Timer.Action", "PropertiesDescriptions_Action");
        public static readonly string Schedule = Add("Schedule", "PropertiesDescriptions_Schedule");
        public static readonly string Identifier = Add("Identifier", "PropertiesDescriptions_Identifier");
        /// <summary>
        /// Entity.Label and ReferenceEntity.Label share one id. This id differs from the one shared
        /// by EntityAttribute.Label and ReferenceEntityAttribute.Label.
        /// </summary>
        public static readonly string EntityLabel = Add("Entity.Label", "PropertiesDescriptions_EntityLabel");
        public static readonly string ReferenceEntityLabel = Add("ReferenceEntity.Label", "PropertiesDescriptions_EntityLabel");
        public static readonly string IsActive = Add("IsActive", "PropertiesDescriptions_IsActive");
        public static readonly string OrderBy = Add("OrderBy", "PropertiesDescriptions_OrderBy");
        public static readonly string UseTranslations = Add("UseTranslations", "PropertiesDescriptions_UseTranslations");
        public static readonly string ExposeProcessEvents = Add("ExposeProcessEvents", "PropertiesDescriptions_ExposeProcessEvents");
        public static readonly string UpdateBehavior = Add("UpdateBehavior", "PropertiesDescriptions_UpdateBehavior");
        public static readonly string LogicalDatabase = Add("LogicalDatabase", "PropertiesDescriptions_LogicalDatabase");
        public static readonly string IsPersistent = Add("IsPersistent", "PropertiesDescriptions_IsPersistent");
        public static readonly string OriginalFilename = Add("OriginalFilename", "PropertiesDescriptions_OriginalFilename");
        public static readonly string OriginalFormat = Add("OriginalFormat", "PropertiesDescriptions_OriginalFormat");
        public static readonly string ImageSize = Add("ImageSize", "PropertiesDescriptions_ImageSize");
        /// <summary>
        /// The ResourceSize key maps to the ImageSize id.
        /// </summary>
        public static readonly string ResourceSize = Add("ResourceSize", "PropertiesDescriptions_ImageSize");
        public static readonly string QueryRecord = Add("QueryRecord", "PropertiesDescriptions_QueryRecord");
        public static readonly string QueryOrderByAttributeAttribute = Add("QueryOrderByAttribute.Attribute", "PropertiesDescriptions_QueryOrderByAttributeAttribute");
        public static readonly string Sort = Add("Sort", "PropertiesDescriptions_Sort");
        public static readonly string DeployAction = Add("DeployAction", "PropertiesDescriptions_DeployAction");
        public static readonly string Path = Add("Path", "PropertiesDescriptions_Path");
        public static readonly string Locale = Add("Locale", "PropertiesDescriptions_Locale");
        public static readonly string Binary = Add("Binary", "PropertiesDescriptions_Binary");
        public static readonly string IsSearchParam = Add("IsSearchParam", "PropertiesDescriptions_IsSearchParam");
        public static readonly string ExpandInline = Add("ExpandInline", "PropertiesDescriptions_ExpandInline");
        public static readonly string Target = Add("Target", "PropertiesDescriptions_Target");
        /// <summary>
        /// Property.Value has a responsive-property id. ShowAt and HideAt on the next lines share a
        /// screen-size id.
        /// </summary>
        public static readonly string PropertyValue = Add("Property.Value", "PropertiesDescriptions_ResponsiveProperty_Value");
        public static readonly string ShowAt = Add("ShowAt", "PropertiesDescriptions_ScreenSize");
        public static readonly string HideAt = Add("HideAt", "PropertiesDescriptions_ScreenSize");
        public static readonly string DragSourceTarget = Add("DragSourceTarget", "PropertiesDescriptions_DragSourceTarget");
        public static readonly string DropTargetTarget = Add("DropTargetTarget", "PropertiesDescriptions_DropTargetTarget");
        public static readonly string DefaultTheme = Add("DefaultTheme", "PropertiesDescriptions_DefaultTheme");
        public static readonly string Mobile = Add("Mobile", "PropertiesDescriptions_Mobile");
        public static readonly string BaseTheme = Add("BaseTheme", "PropertiesDescriptions_BaseTheme");
        public static readonly string Nodes_EmailScreenStyle = Add("Node!Flow.Nodes.EmailScreen.Style", "PropertiesDescriptions_EmailScreenStyle");
        public static readonly string WebStyleSheetCssSource = Add("WebStyleSheet.CssSource", "PropertiesDescriptions_WebStyleSheetCssSource");
        public static readonly string JQueryVersion = Add("JQueryVersion", "PropertiesDescriptions_JQueryVersion");
        /// <summary>
        /// ReferenceJQueryVersion reuses the JQueryVersion id.
        /// </summary>
        public static readonly string ReferenceJQueryVersion = Add("ReferenceJQueryVersion", "PropertiesDescriptions_JQueryVersion");
        public static readonly string JavaScriptValue = Add("JavaScript.Value", "PropertiesDescriptions_ScriptValue");
        public static readonly string ScriptDependencyDependency = Add("ScriptDependency.Dependency", "PropertiesDescriptions_ScriptDependency_Dependency");
        public static readonly string GlobalErrorHandler = Add("GlobalErrorHandler", "PropertiesDescriptions_GlobalErrorHandler");
        /// <summary>
        /// The bare OnExceptionHandler key shares its id with the ESpace-qualified
        /// OnExceptionHandler key above.
        /// </summary>
        public static readonly string OnExceptionHandler = Add("OnExceptionHandler", "PropertiesDescriptions_ESpaceOnExceptionHandler");
        public static readonly string HasErrorHandling = Add("HasErrorHandling", "PropertiesDescriptions_HasErrorHandling");
        /// <summary>
        /// From here the responsiveness keys each have their own id. Owner "Screen.Responsiveness"
        /// plus a name such as "GridColumns" forms the stored key.
        /// </summary>
        public static readonly string UseGrid = Add("Widgets.Responsive.UseGrid", "PropertiesDescriptions_UseGrid");
        public static readonly string GridColumns = Add("Screen.Responsiveness.GridColumns", "PropertiesDescriptions_GridColumns");
        public static readonly string ColumnWidth = Add("Screen.Responsiveness.ColumnWidth", "PropertiesDescriptions_ColumnWidth");
        public static readonly string GutterWidth = Add("Screen.Responsiveness.GutterWidth", "PropertiesDescriptions_GutterWidth");
        public static readonly string GridWidth = Add("Screen.Responsiveness.GridWidth", "PropertiesDescriptions_GridWidth");
        public static readonly string GutterPercentage = Add("Screen.Responsiveness.GutterPercentage", "PropertiesDescriptions_GutterPercentage");
        public static readonly string MinWidth = Add("Screen.Responsiveness.MinWidth", "PropertiesDescriptions_MinWidth");
        public static readonly string MaxWidth = Add("Screen.Responsiveness.MaxWidth", "PropertiesDescriptions_MaxWidth");
        /// <summary>
        /// The normal, info-balloon and popup-editor page layouts and the email layout all share
        /// one PageLayout id.
        /// </summary>
        public static readonly string NormalPageLayout = Add("Screen.UserInterface.NormalPageLayout", "PropertiesDescriptions_PageLayout");
        public static readonly string InfoBalloonPageLayout = Add("Screen.UserInterface.InfoBalloonPageLayout", "PropertiesDescriptions_PageLayout");
        public static readonly string PopupEditorPageLayout = Add("Screen.UserInterface.PopupEditorPageLayout", "PropertiesDescriptions_PageLayout");
        public static readonly string EmailLayout = Add("EmailScreen.UserInterface.EmailLayout", "PropertiesDescriptions_PageLayout");
        public static readonly string HeaderWebBlock = Add("Screen.UserInterface.HeaderWebBlock", "PropertiesDescriptions_HeaderWebBlock");
        public static readonly string MenuWebBlock = Add("Screen.UserInterface.MenuWebBlock", "PropertiesDescriptions_MenuWebBlock");
        public static readonly string FooterWebBlock = Add("Screen.UserInterface.FooterWebBlock", "PropertiesDescriptions_FooterWebBlock");
        /// <summary>
        /// The True, False and InfoBalloon image keys share one Images id.
        /// </summary>
        public static readonly string TrueImage = Add("Screen.UserInterface.TrueImage", "PropertiesDescriptions_Images");
        public static readonly string FalseImage = Add("Screen.UserInterface.FalseImage", "PropertiesDescriptions_Images");
        public static readonly string InfoBalloonImage = Add("Screen.UserInterface.InfoBalloonImage", "PropertiesDescriptions_Images");
        /// <summary>
        /// Eleven validator-message keys, from Mandatory through Email, all store the same id.
        /// </summary>
        public static readonly string MandatoryValidatorMsg = Add("Screen.Responsiveness.MandatoryValidatorMsg", "PropertiesDescriptions_Responsiveness_ValidatorMessages");
        public static readonly string IntegerValidatorMsg = Add("Screen.Responsiveness.IntegerValidatorMsg", "PropertiesDescriptions_Responsiveness_ValidatorMessages");
        public static readonly string DecimalValidatorMsg = Add("Screen.Responsiveness.DecimalValidatorMsg", "PropertiesDescriptions_Responsiveness_ValidatorMessages");
        public static readonly string CurrencyValidatorMsg = Add("Screen.Responsiveness.CurrencyValidatorMsg", "PropertiesDescriptions_Responsiveness_ValidatorMessages");
        public static readonly string DateValidatorMsg = Add("Screen.Responsiveness.DateValidatorMsg", "PropertiesDescriptions_Responsiveness_ValidatorMessages");
        public static readonly string TimeValidatorMsg = Add("Screen.Responsiveness.TimeValidatorMsg", "PropertiesDescriptions_Responsiveness_ValidatorMessages");
        public static readonly string DateTimeValidatorMsg = Add("Screen.Responsiveness.DateTimeValidatorMsg", "PropertiesDescriptions_Responsiveness_ValidatorMessages");
        public static readonly string TextValidatorMsg = Add("Screen.Responsiveness.TextValidatorMsg", "PropertiesDescriptions_Responsiveness_ValidatorMessages");
        public static readonly string PhoneNumberValidatorMsg = Add("Screen.Responsiveness.PhoneNumberValidatorMsg", "PropertiesDescriptions_Responsiveness_ValidatorMessages");
        public static readonly string NumericPasswordValidatorMsg = Add("Screen.Responsiveness.NumericPasswordValidatorMsg", "PropertiesDescriptions_Responsiveness_ValidatorMessages");
        public static readonly string EmailValidatorMsg = Add("Screen.Responsiveness.EmailValidatorMsg", "PropertiesDescriptions_Responsiveness_ValidatorMessages");
        public static readonly string UseCookies = Add("ESpace.Security.UseCookies", "PropertiesDescriptions_UseCookies");
        public static readonly string ESpaceIsMultitenant = Add("ESpace.IsMultitenant", "PropertiesDescriptions_IsMultitenant");
        public static readonly string WebScreenRenderingMode = Add("Screen.UserInterface.WebScreenRenderingMode", "PropertiesDescriptions_WebScreenRenderingMode");
        public static readonly string WebServicesNamespace = Add("WebService.Namespace", "PropertiesDescriptions_WebService_Namespace");
        public static readonly string SupportsNulls = Add("SupportsNulls", "PropertiesDescriptions_WebService_SupportsNulls");
        public static readonly string Unique = Add("Unique", "PropertiesDescriptions_Unique");
        public static readonly string JoinType = Add("JoinType", "PropertiesDescriptions_JoinType");
        public static readonly string FixedURL = Add("FixedURL", "PropertiesDescriptions_FixedURL");
        public static readonly string Content = Add("Content", "PropertiesDescriptions_Content");
        public static readonly string MimeType = Add("MimeType", "PropertiesDescriptions_MimeType");
        public static readonly string SaveToDisk = Add("SaveToDisk", "PropertiesDescriptions_SaveToDisk");
        public static readonly string LinkOutcome = Add("Node!Flow.Nodes.StaticLink.Outcome", "PropertiesDescriptions_Node_Flow_Nodes_StaticLink_Outcome");
        /// <summary>
        /// Ids beginning "Property_", as on this line and the next, are stored without change.
        /// GetDescription("File") returns "Property_Name_File".
        /// </summary>
        public static readonly string File = Add("File", "Property_Name_File");
        public static readonly string SheetName = Add("SheetName", "Property_Description_SheetName");
        public static readonly string IsReminder = Add("Node!Flow.Nodes.ExecuteAction.IsReminder", "PropertiesDescriptions_IsReminder");
        public static readonly string CallsNotifyWidget = Add("CallsNotifyWidget", "PropertiesDescriptions_CallsNotifyWidget");
        public static readonly string ContainsInvalidEmailWidgets = Add("ContainsInvalidEmailWidgets", "PropertiesDescriptions_ContainsInvalidEmailWidgets");
        public static readonly string ThisOrAncestorIsAjaxRefreshed = Add("ThisOrAncestorIsAjaxRefreshed", "PropertiesDescriptions_ThisOrAncestorIsAjaxRefreshed");
        /// <summary>
        /// Process node properties from here on are keyed with their full owner tag and have no
        /// bare fallback key. For example, owner "Node!Process.ProcessNodes.HumanActivity" with
        /// name "DueDate" resolves to "PropertiesDescriptions_DueDate".
        /// </summary>
        public static readonly string TerminateProcess = Add("Node!Process.ProcessNodes.TerminateActivity.Terminate", "PropertiesDescriptions_TerminateProcess");
        public static readonly string ActivationInstant = Add("Node!Process.ProcessNodes.WaitActivity.ActivationInstant", "PropertiesDescriptions_ActivationInstant");
        public static readonly string DueDate = Add("Node!Process.ProcessNodes.HumanActivity.DueDate", "PropertiesDescriptions_DueDate");
        public static readonly string User = Add("Node!Process.ProcessNodes.HumanActivity.User", "PropertiesDescriptions_User");
        /// <summary>
        /// This key is matched by any owner and name whose joined form equals
        /// "NRNode!Flow.Nodes.TriggerEvent", or by the one-argument lookup with that full string.
        /// </summary>
        public static readonly string NRNodes_TriggerEventEvent = Add("NRNode!Flow.Nodes.TriggerEvent", "PropertiesDescriptions_Event");
        /// <summary>
        /// The same WaitActivity EventProvider key is registered here and again two lines down with
        /// the same id. The second indexer assignment leaves the table unchanged, and both fields
        /// hold the same string.
        /// </summary>
        public static readonly string EventProvider = Add("Node!Process.ProcessNodes.WaitActivity.EventProvider", "PropertiesDescriptions_EventProvider");
        public static readonly string ProcessNodes_HumanActivityEventProvider = Add("Node!Process.ProcessNodes.HumanActivity.EventProvider", "PropertiesDescriptions_EventProvider");
        public static readonly string ProcessNodes_WaitActivityEventProvider = Add("Node!Process.ProcessNodes.WaitActivity.EventProvider", "PropertiesDescriptions_EventProvider");
        public static readonly string ProcessNodes_ConditionalStartEventProvider = Add("Node!Process.ProcessNodes.ConditionalStart.EventProvider", "PropertiesDescriptions_EventProvider");
        public static readonly string Flows_ProcessEventProvider = Add("Flow!Process.EventProvider", "PropertiesDescriptions_EventProvider");
        public static readonly string ActivityScreen = Add("Node!Process.ProcessNodes.HumanActivity.ActivityScreen", "PropertiesDescriptions_ActivityScreen");
        public static readonly string Process = Add("Node!Process.ProcessNodes.ExecuteProcess.Process", "PropertiesDescriptions_Process");
        /// <summary>
        /// The web block and the native web block instance share one SourceWebBlock id.
        /// </summary>
        public static readonly string SourceWebBlock = Add("WebBlock.SourceWebBlock", "PropertiesDescriptions_SourceWebBlock");
        public static readonly string NRWebWidgets_WebBlockInstanceSourceWebBlock = Add("BridaNiaUINative.Widgets.WebBlockInstance.SourceWebBlock", "PropertiesDescriptions_SourceWebBlock");
        /// <summary>
        /// The send-email activity's From, To, CC, BCC, StoreContent and EmailScreen keys each have
        /// their own id.
        /// </summary>
        public static readonly string From = Add("Node!Process.ProcessNodes.SendEmailActivity.From", "PropertiesDescriptions_From");
        public static readonly string To = Add("Node!Process.ProcessNodes.SendEmailActivity.To", "PropertiesDescriptions_To");
        public static readonly string CC = Add("Node!Process.ProcessNodes.SendEmailActivity.CC", "PropertiesDescriptions_CC");
        public static readonly string BCC = Add("Node!Process.ProcessNodes.SendEmailActivity.BCC", "PropertiesDescriptions_BCC");
        public static readonly string StoreContent = Add("Node!Process.ProcessNodes.SendEmailActivity.StoreContent", "PropertiesDescriptions_StoreContent");
        public static readonly string EmailScreen = Add("Node!Process.ProcessNodes.SendEmailActivity.EmailScreen", "PropertiesDescriptions_EmailScreen");
        public static readonly string ExposeEntity = Add("ExposeEntity", "PropertiesDescriptions_ExposeEntity");
        /// <summary>
        /// ColumnSpan and RowSpan share one span id.
        /// </summary>
        public static readonly string ColumnSpan = Add("ColumnSpan", "PropertiesDescriptions_WidthHeightSpan");
        public static readonly string RowSpan = Add("RowSpan", "PropertiesDescriptions_WidthHeightSpan");
        public static readonly string MinOccurs = Add("MinOccurs", "MinOccures");
        public static readonly string MaxOccurs = Add("MaxOccurs", "MaxOccures");
        public static readonly string Nillable = Add("Nillable", "PropertiesDescriptions_Nillable");
        /// <summary>
        /// Eight Type keys, covering the advanced query parameter, entity and structure attributes
        /// and several variable kinds, all store one id.
        /// </summary>
        public static readonly string Variables_AdvancedQueryParameterType = Add("Variable.AdvancedQueryParameter.Type", "PropertiesDescriptions_Variables_AdvancedQueryParameterType");
        public static readonly string EntityAttributeType = Add("EntityAttribute.Type", "PropertiesDescriptions_Variables_AdvancedQueryParameterType");
        public static readonly string StructureAttributeType = Add("StructureAttribute.Type", "PropertiesDescriptions_Variables_AdvancedQueryParameterType");
        public static readonly string CustomStructureAttributeType = Add("CustomStructureAttribute.Type", "PropertiesDescriptions_Variables_AdvancedQueryParameterType");
        public static readonly string Variables_SessionVariableType = Add("Variable.Session.Type", "PropertiesDescriptions_Variables_AdvancedQueryParameterType");
        public static readonly string Variables_ClientVariableType = Add("Variable.Client.Type", "PropertiesDescriptions_Variables_AdvancedQueryParameterType");
        public static readonly string Variables_LocalVariableType = Add("Variable.Local.Type", "PropertiesDescriptions_Variables_AdvancedQueryParameterType");
        public static readonly string Variables_ActivityOutputType = Add("Variable.ActivityOutput.Type", "PropertiesDescriptions_Variables_AdvancedQueryParameterType");
        /// <summary>
        /// RichJavaScript.Value has its own id, separate from the JavaScript.Value script id above.
        /// </summary>
        public static readonly string RichJavaScriptValue = Add("RichJavaScript.Value", "PropertiesDescriptions_RichJavaScriptValue");
        public static readonly string EspaceConfigurationsValue = Add("ESpaceConfigurations.Value", "PropertiesDescriptions_EspaceConfigurationsValue");
        public static readonly string JavascriptSource = Add("JavaScript.Source", "PropertiesDescriptions_JavaScript_Source");
        public static readonly string NRNodes_FeedbackMessageType = Add("Node!Flow.Nodes.FeedbackMessage.Type", "PropertiesDescriptions_NRNodes_FeedbackMessageType");
        /// <summary>
        /// NameInJSON is a bare key. The JSON node keys that follow are owner-qualified and have no
        /// bare fallback.
        /// </summary>
        public static readonly string NameInJSON = Add("NameInJSON", "PropertiesDescriptions_NameInJSON");
        /// <summary>
        /// The JSON deserialize node's JSON and Type properties map to generic input and output
        /// ids.
        /// </summary>
        public static readonly string Nodes_JSONDeserializeJSON = Add("Node!Flow.Nodes.JSONDeserialize.JSON", "PropertiesDescriptions_InputJSON");
        public static readonly string Nodes_JSONDeserializeType = Add("Node!Flow.Nodes.JSONDeserialize.Type", "PropertiesDescriptions_OutputType");
        public static readonly string Nodes_JSONDeserializeDateFormat = Add("Node!Flow.Nodes.JSONSerialize.DateFormat", "PropertiesDescriptions_DateFormat");
        public static readonly string Nodes_JSONSerializeRecord = Add("Node!Flow.Nodes.JSONSerialize.Record", "PropertiesDescriptions_InputRecord");
        public static readonly string Nodes_JSONSerializeSendDefaultValue = Add("Node!Flow.Nodes.JSONSerialize.SendDefaultValue", "PropertiesDescriptions_SendDefaultValue");
        public static readonly string Nodes_JSONSerializeDateFormat = Add("Node!Flow.Nodes.JSONSerialize.DateFormat", "PropertiesDescriptions_DateFormat");
        /// <summary>
        /// The entity attribute's DatabaseName and OriginalType each have a dedicated id and no
        /// bare fallback.
        /// </summary>
        public static readonly string EntityAttributeDatabaseName = Add("EntityAttribute.DatabaseName", "PropertiesDescriptions_EntityAttributeDatabaseName");
        public static readonly string EntityAttributeOriginalType = Add("EntityAttribute.OriginalType", "PropertiesDescriptions_EntityAttributeOriginalType");

        /// <summary>
        /// Writes through the indexer rather than Dictionary.Add, so registering a key a second
        /// time replaces the stored value instead of throwing. A throw here would abort the type
        /// initializer and make the whole class unusable. The method returns the value, not the
        /// key, so each field initialized through it holds a resource id. A null name would make
        /// the dictionary throw ArgumentNullException; every caller here passes a string literal.
        /// </summary>
        private static string Add(string name, string value)
        {
            PropertyDescriptions[name] = value;
            return value;
        }

        /// <summary>
        /// Exact-key lookup with no owner qualification and no fallback. It returns null when the
        /// key is absent, because GetValueOrDefault yields default(string). For example,
        /// "Timer.Timeout" and "Timeout" both return "PropertiesDescriptions_Timeout", while an
        /// unregistered name such as "Foo" returns null. A null name throws ArgumentNullException
        /// from the dictionary lookup.
        /// </summary>
        public static string GetDescription(string name)
        {
            return PropertyDescriptions.GetValueOrDefault(name);
        }

        /// <summary>
        /// Resolves an owner's property by trying "owner.name" first and then the bare name. A
        /// qualified entry therefore always beats a bare one for the same name, and null comes back
        /// only when both keys are absent.
        /// </summary>
        public static string GetDescription(string ownerTagName, string name)
        {
            string tagName, tagWithPrefix;
            // When IsConcreteCustomObjectTag returns true, the tag it hands back through its first
            // out parameter replaces ownerTagName for the qualified lookup. Otherwise ownerTagName
            // is used as given.
            if (ownerTagName.IsConcreteCustomObjectTag(out tagName, out tagWithPrefix)) ownerTagName = tagName;
            // The owner and name are joined with a single '.' character, and the ?? runs the bare
            // lookup only when the qualified one returns null. Traces: owner "Node!Flow.Nodes.If"
            // and name "Label" give "PropertiesDescriptions_DestinationLabel"; owner "Screen" and
            // name "Label" find no "Screen.Label" and fall back to "PropertiesDescriptions_Label";
            // owner "Screen" and name "HTTPSecurity" miss both keys and return null.
            return PropertyDescriptions.GetValueOrDefault(ownerTagName + '.' + name) ?? PropertyDescriptions.GetValueOrDefault(name);
        }
#pragma warning restore LAMA8283
    }
}

/*
 * Maps element kinds, node types, widgets and states to image resource paths, held as compile-time
 * string constants on the nested Icons class. Apart from the private Namespace prefix itself and
 * the OSIconSet_ entries, which hold a semicolon-separated font descriptor, every value is that
 * prefix followed by a file name. There are no methods, no mutable state and no call order:
 * callers only read the constants. Many distinct constants resolve to the same file, so replacing
 * an image file changes every element that points at it, while repointing one constant changes
 * only that one element. Because the values are const, C# copies them into each compiled caller,
 * so another assembly sees a changed path only after it is rebuilt.
 */
namespace ServiceStudio.Model
{
    public static partial class ModelFrameworkConstants
    {
        /// <summary>
        /// Holds only constants and is not itself partial, so every icon path it exposes is
        /// declared here; callers reach a value as ModelFrameworkConstants.Icons followed by the
        /// member name.
        /// </summary>
        public static class Icons
        {
            /// <summary>
            /// One of the few .png entries; JavaScript, RichJavaScript, AbstractScript and
            /// Javascript all resolve to the same JavaScript.png, so a caller that handles only
            /// .ico files would not cover them.
            /// </summary>
            public const string JavaScript = $"{Namespace}JavaScript.png";
            /// <summary>
            /// Resolves to ServiceStudio.Framework/Images/InteractionScript.ico once the Namespace
            /// prefix is substituted at compile time.
            /// </summary>
            public const string InteractionScript = $"{Namespace}InteractionScript.ico";
            public const string RichJavaScript = $"{Namespace}JavaScript.png";
            /// <summary>
            /// Shares CSS.ico with the CSS constant further down, so both names show the same
            /// image.
            /// </summary>
            public const string AbstractStyleSheet = $"{Namespace}CSS.ico";
            /// <summary>
            /// ESpace and Reference both resolve to BridaNia.ico.
            /// </summary>
            public const string ESpace = $"{Namespace}BridaNia.ico";
            /// <summary>
            /// Members with the Variables_ prefix form one group of parameter and variable kinds;
            /// each maps to its own file except the query parameter below.
            /// </summary>
            public const string Variables_AbstractReferenceParameter = $"{Namespace}ReferenceParameter.ico";
            public const string Variables_AbstractNonBuiltinRuntimeProperty = $"{Namespace}RuntimeProperty.ico";
            public const string Variables_AbstractInputParameter = $"{Namespace}InputParameter.ico";
            public const string Variables_AbstractOutputParameter = $"{Namespace}OutputParameter.ico";
            /// <summary>
            /// Reuses InputParameter.ico, so query parameters and input parameters cannot be told
            /// apart by icon alone.
            /// </summary>
            public const string Variables_AbstractQueryParameter = $"{Namespace}InputParameter.ico";
            public const string Variables_SiteProperty = $"{Namespace}SiteProperty.ico";
            public const string Variables_SessionVariable = $"{Namespace}SessionVariable.ico";
            public const string Variables_ClientVariable = $"{Namespace}ClientVariable.ico";
            public const string Variables_LocalVariable = $"{Namespace}LocalVariable.ico";
            /// <summary>
            /// EntityAttribute.ico is also the value of MetaEntityAttribute and of the plain
            /// EntityAttribute constant further down; the key and reference variants use separate
            /// files.
            /// </summary>
            public const string AbstractEntityAttribute = $"{Namespace}EntityAttribute.ico";
            public const string MetaEntityAttribute = $"{Namespace}EntityAttribute.ico";
            public const string AbstractStructureAttribute = $"{Namespace}StructureAttribute.ico";
            /// <summary>
            /// Entity.ico is shared by AbstractEntity, AbstractDatabaseView, AbstractQueryRecord
            /// and Nodes_DiagramEntity; StaticEntity, ClientEntity and EntityMT each point to their
            /// own file.
            /// </summary>
            public const string AbstractEntity = $"{Namespace}Entity.ico";
            public const string AbstractPredefinedRecord = $"{Namespace}Record.ico";
            public const string AbstractDatabaseView = $"{Namespace}Entity.ico";
            public const string AbstractStructure = $"{Namespace}Structure.ico";
            public const string AbstractEntityIndex = $"{Namespace}EntityIndex.ico";
            /// <summary>
            /// Same file as the Extension constant in the general section below.
            /// </summary>
            public const string ReferenceExtensionContent = $"{Namespace}Extension.ico";
            public const string Reference = $"{Namespace}BridaNia.ico";
            /// <summary>
            /// WebReference.ico also serves CustomClient, and WebService.ico also serves
            /// CustomService, so each pair changes together when its file is replaced.
            /// </summary>
            public const string WebReference = $"{Namespace}WebReference.ico";
            public const string WebService = $"{Namespace}WebService.ico";
            public const string CustomClient = $"{Namespace}WebReference.ico";
            public const string CustomService = $"{Namespace}WebService.ico";
            /// <summary>
            /// Action.ico is the most reused file here, shared by many action, flow, node,
            /// callback, setup and teardown kinds; repointing one of those constants to a new file
            /// is the only way to give that kind a distinct look.
            /// </summary>
            public const string CustomAction = $"{Namespace}Action.ico";
            public const string Timer = $"{Namespace}Timer.ico";
            public const string AbstractRole = $"{Namespace}Role.ico";
            /// <summary>
            /// Screen_Mobile.ico is also used by NRNodes_WebScreen, NewRuntime_ReferenceWebScreen,
            /// WebScreen_Mobile and ScreenESpaceSplash, so all of these render alike.
            /// </summary>
            public const string PreviousScreen = $"{Namespace}Screen_Mobile.ico";
            public const string AbstractException = $"{Namespace}Exception.ico";
            public const string AbstractQueryRecord = $"{Namespace}Entity.ico";
            public const string QueryCondition = $"{Namespace}QueryCondition.ico";
            /// <summary>
            /// SortAscending.ico is shared with AttributeSort; the dynamic order-by kind uses
            /// DynamicOrderBy.ico instead.
            /// </summary>
            public const string QueryOrderByAttribute = $"{Namespace}SortAscending.ico";
            public const string QueryOrderByParameter = $"{Namespace}DynamicOrderBy.ico";
            /// <summary>
            /// The only .jpg path in the class, so image loading must accept that format for this
            /// entry.
            /// </summary>
            public const string AbstractDataTable = $"{Namespace}DataTable.jpg";
            public const string JoinCondition = $"{Namespace}QueryConditionJoin.ico";
            /// <summary>
            /// A .png entry among mostly .ico files; the OSIconSet_ font filter further down is a
            /// separate font glyph, not this file.
            /// </summary>
            public const string Filter = $"{Namespace}Filter.png";
            public const string AttributeSort = $"{Namespace}SortAscending.ico";
            /// <summary>
            /// StructureAttribute.ico is reused by the calculated, group-by, aggregate and details
            /// attribute kinds as well as by AbstractStructureAttribute and StructureAttribute.
            /// </summary>
            public const string CalculatedAttribute = $"{Namespace}StructureAttribute.ico";
            public const string GroupByAttribute = $"{Namespace}StructureAttribute.ico";
            public const string AggregateAttribute = $"{Namespace}StructureAttribute.ico";
            public const string DetailsAttribute = $"{Namespace}StructureAttribute.ico";
            public const string AbstractImage = $"{Namespace}Image.ico";
            public const string Locale = $"{Namespace}Locale.ico";
            public const string AbstractLocalizedImage = $"{Namespace}LocalizedImage.ico";
            public const string AbstractResource = $"{Namespace}Resource.ico";
            public const string AbstractScript = $"{Namespace}JavaScript.png";
            /// <summary>
            /// Members with the Flows_ prefix map flow kinds; Preparation.ico is also used by
            /// ScriptFlows_TaskPreparation.
            /// </summary>
            public const string Flows_AbstractPreparationFlow = $"{Namespace}Preparation.ico";
            /// <summary>
            /// SystemEvent.ico covers the submit action, the server exception-handling flow, the
            /// system server action and ReferenceFlowExceptionHandlingFlow.
            /// </summary>
            public const string Flows_OnSubmitAction = $"{Namespace}SystemEvent.ico";
            public const string Flows_AbstractServerExceptionHandlingFlow = $"{Namespace}SystemEvent.ico";
            public const string Flows_WebScreenAction = $"{Namespace}Action.ico";
            public const string Flows_SMSScreenAction = $"{Namespace}Action.ico";
            public const string Flows_AbstractUserAction = $"{Namespace}Action.ico";
            public const string Flows_WebServiceMethod = $"{Namespace}Action.ico";
            public const string Flows_AbstractServiceAPIMethod = $"{Namespace}ServiceAPIMethod.ico";
            public const string Flows_CustomActionFlow = $"{Namespace}Action.ico";
            public const string Flows_CustomCallbackFlow = $"{Namespace}Action.ico";
            public const string Flows_WebFlow = $"{Namespace}WebFlow.ico";
            public const string Flows_SMSFlow = $"{Namespace}SMSFlow.ico";
            public const string Flows_Process = $"{Namespace}Process.ico";
            public const string Flows_AbstractProcessCallback = $"{Namespace}Action.ico";
            public const string Flows_AbstractActivityAction = $"{Namespace}Action.ico";
            public const string Flows_AbstractSystemServerAction = $"{Namespace}SystemEvent.ico";
            /// <summary>
            /// The NRFlows_ group points to ClientAction.ico, DataAction.ico and ClientEvent.ico
            /// rather than the Action.ico and SystemEvent.ico used by the matching Flows_ members.
            /// </summary>
            public const string NRFlows_AbstractClientActionFlow = $"{Namespace}ClientAction.ico";
            public const string NRFlows_ClientScreenActionFlow = $"{Namespace}ClientAction.ico";
            public const string NRFlows_DataScreenActionFlow = $"{Namespace}DataAction.ico";
            public const string NRFlows_AbstractClientExceptionHandlingFlow = $"{Namespace}ClientEvent.ico";
            /// <summary>
            /// Flow_Mobile.ico is shared with NewRuntime_ReferenceWebFlow and WebFlow_Mobile,
            /// whereas Flows_WebFlow and ReferenceWebFlow use WebFlow.ico.
            /// </summary>
            public const string NRFlows_WebFlow = $"{Namespace}Flow_Mobile.ico";
            public const string NRFlows_AbstractSystemClientAction = $"{Namespace}ClientEvent.ico";
            /// <summary>
            /// The Reference prefix gives referenced elements the same file as their local
            /// counterpart: ReferenceProcess matches Flows_Process and ReferenceWebFlow matches
            /// Flows_WebFlow.
            /// </summary>
            public const string ReferenceProcess = $"{Namespace}Process.ico";
            public const string ReferenceWebFlow = $"{Namespace}WebFlow.ico";
            public const string AbstractRoleAction = $"{Namespace}RoleAction.ico";
            public const string AbstractTimerAction = $"{Namespace}TimerAction.ico";
            public const string AbstractEntityAction = $"{Namespace}EntityAction.ico";
            public const string AbstractProcessAction = $"{Namespace}ProcessAction.ico";
            /// <summary>
            /// ProcessAction.ico is shared between process actions and activity element actions.
            /// </summary>
            public const string AbstractActivityElementAction = $"{Namespace}ProcessAction.ico";
            public const string ReferenceServiceAPIMethod = $"{Namespace}ServiceAPIMethod.ico";
            public const string AbstractReferenceServerAction = $"{Namespace}Action.ico";
            public const string AbstractReferenceClientAction = $"{Namespace}ClientAction.ico";
            public const string WebReferenceMethod = $"{Namespace}Action.ico";
            /// <summary>
            /// Expression.ico is reused by inline-expression widgets in the web, SMS and tutorial
            /// groups and by their reference variants.
            /// </summary>
            public const string AttributeMappingSource = $"{Namespace}Expression.ico";
            /// <summary>
            /// Members with the Nodes_ prefix map flow node kinds; the two query kinds each have
            /// their own file.
            /// </summary>
            public const string Nodes_SimpleQuery = $"{Namespace}SimpleQuery.ico";
            public const string Nodes_AdvancedQuery = $"{Namespace}AdvancedQuery.ico";
            public const string Nodes_AbstractDataSet = $"{Namespace}DataSet.ico";
            /// <summary>
            /// Entry.ico serves both Nodes_ApplicationPhone and Nodes_WebEntry.
            /// </summary>
            public const string Nodes_ApplicationPhone = $"{Namespace}Entry.ico";
            public const string Nodes_WebEntry = $"{Namespace}Entry.ico";
            /// <summary>
            /// WebLink.ico and SMSLink.ico are each shared between a go-to node and its destination
            /// node, so a go-to and its target look the same.
            /// </summary>
            public const string Nodes_GoToWebDestination = $"{Namespace}WebLink.ico";
            public const string Nodes_GoToSMSDestination = $"{Namespace}SMSLink.ico";
            public const string Nodes_WebDestination = $"{Namespace}WebLink.ico";
            public const string Nodes_SMSDestination = $"{Namespace}SMSLink.ico";
            public const string Nodes_Download = $"{Namespace}DownloadWidget.ico";
            public const string Nodes_WebExternalSite = $"{Namespace}ExternalSite.ico";
            public const string Nodes_Start = $"{Namespace}Start.ico";
            /// <summary>
            /// End.ico is also used by Nodes_UpdateScreen and ProcessNodes_End; client flows use
            /// the separate EndClient.ico.
            /// </summary>
            public const string Nodes_End = $"{Namespace}End.ico";
            public const string Nodes_Outcome = $"{Namespace}ProcessDecisionOutcome.ico";
            public const string Nodes_UpdateScreen = $"{Namespace}End.ico";
            public const string Nodes_ExecuteAction = $"{Namespace}Action.ico";
            public const string Nodes_SendEmail = $"{Namespace}SendEmail.ico";
            public const string Nodes_AttachEmailContent = $"{Namespace}AttachEmailContent.ico";
            /// <summary>
            /// If.ico is shared by the node, the process decision and every If and IfBranch widget
            /// across the web, NR, SMS, tutorial and reference groups; IfClient.ico is the client
            /// variant.
            /// </summary>
            public const string Nodes_If = $"{Namespace}If.ico";
            public const string Nodes_Switch = $"{Namespace}Switch.ico";
            public const string Nodes_ForEach = $"{Namespace}ForEach.ico";
            public const string Nodes_Assign = $"{Namespace}Assign.ico";
            /// <summary>
            /// Points to InteractiveSMSLink.ico, a different file from the InteractiveSMS.ico used
            /// by Nodes_InteractiveSMS.
            /// </summary>
            public const string Nodes_QueueInteractiveSMS = $"{Namespace}InteractiveSMSLink.ico";
            public const string Nodes_RaiseError = $"{Namespace}RaiseException.ico";
            public const string Nodes_ErrorHandler = $"{Namespace}ExceptionHandler.ico";
            public const string Nodes_AjaxRefresh = $"{Namespace}AjaxRefresh.ico";
            public const string Nodes_RefreshQuery = $"{Namespace}DataSetRefresh.ico";
            public const string Nodes_RecordListToExcel = $"{Namespace}RecordListToExcel.ico";
            public const string Nodes_ExcelToRecordList = $"{Namespace}ExcelToRecordList.ico";
            public const string Nodes_JSONSerialize = $"{Namespace}SerializeJSON.ico";
            public const string Nodes_JSONDeserialize = $"{Namespace}DeserializeJSON.ico";
            public const string Nodes_Comment = $"{Namespace}Comment.ico";
            public const string Nodes_WaitForMessage = $"{Namespace}WaitForMessage.ico";
            public const string Nodes_WebScreen = $"{Namespace}WebScreen.ico";
            public const string Nodes_EmailScreen = $"{Namespace}EmailScreen.ico";
            public const string Nodes_WebBlock = $"{Namespace}WebBlock.ico";
            public const string Nodes_SMSScreen = $"{Namespace}SMSScreen.ico";
            public const string Nodes_InteractiveSMS = $"{Namespace}InteractiveSMS.ico";
            /// <summary>
            /// Queued SMS reuses SMSScreen.ico, while bulk SMS has its own BulkSMS.ico.
            /// </summary>
            public const string Nodes_QueueSMS = $"{Namespace}SMSScreen.ico";
            public const string Nodes_QueueBulkSMS = $"{Namespace}BulkSMS.ico";
            /// <summary>
            /// Members with the NRNodes_ prefix map nodes of the NR group; several reuse
            /// server-side files, but the download node uses a separate DownloadWidgetNR.ico.
            /// </summary>
            public const string NRNodes_ExecuteClientAction = $"{Namespace}ClientAction.ico";
            public const string NRNodes_JavascriptNode = $"{Namespace}JavascriptNode.ico";
            /// <summary>
            /// The feedback node uses MessageInfo.ico; the success, warning and error message files
            /// are declared near the end of the class.
            /// </summary>
            public const string NRNodes_FeedbackMessage = $"{Namespace}MessageInfo.ico";
            public const string NRNodes_WebScreen = $"{Namespace}Screen_Mobile.ico";
            public const string NRNodes_WebBlock = $"{Namespace}WebBlock.ico";
            public const string NRNodes_EmailScreen = $"{Namespace}EmailScreen.ico";
            public const string NRNodes_SendEmail = $"{Namespace}SendEmail.ico";
            public const string NRNodes_WebExternalSite = $"{Namespace}ExternalSite.ico";
            public const string NRNodes_Download = $"{Namespace}DownloadWidgetNR.ico";
            /// <summary>
            /// Members with the ProcessNodes_ prefix reuse the Start.ico and End.ico files of
            /// ordinary flow nodes.
            /// </summary>
            public const string ProcessNodes_Start = $"{Namespace}Start.ico";
            public const string ProcessNodes_End = $"{Namespace}End.ico";
            /// <summary>
            /// Automatic, human and wait activities and the conditional start each have a dedicated
            /// Process*.ico file; the Reference* entries below reuse the same three files.
            /// </summary>
            public const string ProcessNodes_Activity = $"{Namespace}ProcessAutomaticActivity.ico";
            public const string ProcessNodes_Decision = $"{Namespace}If.ico";
            public const string ProcessNodes_HumanActivity = $"{Namespace}ProcessHumanActivity.ico";
            public const string ProcessNodes_WaitActivity = $"{Namespace}ProcessWait.ico";
            /// <summary>
            /// Executing a process uses the same Process.ico as Flows_Process and ReferenceProcess.
            /// </summary>
            public const string ProcessNodes_ExecuteProcess = $"{Namespace}Process.ico";
            public const string ProcessNodes_ConditionalStart = $"{Namespace}ProcessConditionalStart.ico";
            public const string ProcessNodes_SendEmailActivity = $"{Namespace}SendEmail.ico";
            public const string ReferenceHumanActivity = $"{Namespace}ProcessHumanActivity.ico";
            public const string ReferenceWaitActivity = $"{Namespace}ProcessWait.ico";
            public const string ReferenceConditionalStart = $"{Namespace}ProcessConditionalStart.ico";
            public const string ReferenceWebScreen = $"{Namespace}WebScreen.ico";
            /// <summary>
            /// NewRuntime_ entries differ from their plain Reference counterpart only where a
            /// mobile or client file exists: screens use Screen_Mobile.ico and exception handling
            /// uses ClientEvent.ico, while the web block stays WebBlock.ico.
            /// </summary>
            public const string NewRuntime_ReferenceWebScreen = $"{Namespace}Screen_Mobile.ico";
            public const string ReferenceFlowExceptionHandlingFlow = $"{Namespace}SystemEvent.ico";
            public const string NewRuntime_ReferenceFlowExceptionHandlingFlow = $"{Namespace}ClientEvent.ico";
            public const string ReferenceWebBlock = $"{Namespace}WebBlock.ico";
            public const string NewRuntime_ReferenceWebBlock = $"{Namespace}WebBlock.ico";
            /// <summary>
            /// WebWidgetEvents_ members map widget events; link and email-link clicks share
            /// Link.ico and button clicks share Button.ico with the widgets themselves.
            /// </summary>
            public const string WebWidgetEvents_AbstractAjaxEvent = $"{Namespace}Action.ico";
            public const string WebWidgetEvents_LinkOnClick = $"{Namespace}Link.ico";
            public const string WebWidgetEvents_EmailLinkOnClick = $"{Namespace}Link.ico";
            public const string WebWidgetEvents_ButtonOnClick = $"{Namespace}Button.ico";
            /// <summary>
            /// Members with the WebWidgets_ prefix map web widget kinds to one file per kind,
            /// except where named pairs share a file below.
            /// </summary>
            public const string WebWidgets_CustomPlaceholderWidget = $"{Namespace}PlaceholderArgument.ico";
            public const string WebWidgets_AbstractRow = $"{Namespace}Row.ico";
            public const string WebWidgets_AbstractCell = $"{Namespace}Cell.ico";
            public const string WebWidgets_Text = $"{Namespace}Text.ico";
            public const string WebWidgets_Comment = $"{Namespace}Comment.ico";
            public const string WebWidgets_AbstractContainer = $"{Namespace}Container.ico";
            public const string WebWidgets_InlineExpression = $"{Namespace}Expression.ico";
            public const string WebWidgets_If = $"{Namespace}If.ico";
            /// <summary>
            /// A branch and its If widget share If.ico, so the two are told apart only by position,
            /// not by icon.
            /// </summary>
            public const string WebWidgets_IfBranch = $"{Namespace}If.ico";
            public const string WebWidgets_EditRecord = $"{Namespace}EditRecord.ico";
            public const string WebWidgets_ShowRecord = $"{Namespace}ShowRecord.ico";
            public const string WebWidgets_TableRecords = $"{Namespace}TableRecords.ico";
            public const string WebWidgets_ListRecords = $"{Namespace}ListRecords.ico";
            public const string WebWidgets_Input = $"{Namespace}Input.ico";
            public const string WebWidgets_InputPassword = $"{Namespace}InputPassword.ico";
            public const string WebWidgets_CheckBox = $"{Namespace}CheckBox.ico";
            public const string WebWidgets_RadioButton = $"{Namespace}RadioButton.ico";
            public const string WebWidgets_ComboBox = $"{Namespace}ComboBox.ico";
            public const string WebWidgets_ListBox = $"{Namespace}ListBox.ico";
            public const string WebWidgets_InputFilename = $"{Namespace}InputFilename.ico";
            public const string WebWidgets_Button = $"{Namespace}Button.ico";
            public const string WebWidgets_Link = $"{Namespace}Link.ico";
            /// <summary>
            /// Email links reuse Link.ico, the same as ordinary links.
            /// </summary>
            public const string WebWidgets_EmailLink = $"{Namespace}Link.ico";
            public const string WebWidgets_Image = $"{Namespace}Image.ico";
            public const string WebWidgets_Placeholder = $"{Namespace}Placeholder.ico";
            public const string WebWidgets_PlaceholderArgument = $"{Namespace}PlaceholderArgument.ico";
            /// <summary>
            /// WebBlock.ico is used by block instances, block nodes and block references in both
            /// the WebWidgets_ and NRWebWidgets_ groups.
            /// </summary>
            public const string WebWidgets_AbstractWebBlockInstance = $"{Namespace}WebBlock.ico";
            public const string WebWidgets_Table = $"{Namespace}Table.ico";
            /// <summary>
            /// The NRWebWidgets_ group is a smaller set covering placeholders, text, block
            /// instances and If; each reuses the file of the matching WebWidgets_ member.
            /// </summary>
            public const string NRWebWidgets_CustomPlaceholderWidget = $"{Namespace}PlaceholderArgument.ico";
            public const string NRWebWidgets_Placeholder = $"{Namespace}Placeholder.ico";
            public const string NRWebWidgets_PlaceholderArgument = $"{Namespace}PlaceholderArgument.ico";
            public const string NRWebWidgets_Text = $"{Namespace}Text.ico";
            public const string NRWebWidgets_WebBlockInstance = $"{Namespace}WebBlock.ico";
            public const string NRWebWidgets_If = $"{Namespace}If.ico";
            public const string NRWebWidgets_IfBranch = $"{Namespace}If.ico";
            /// <summary>
            /// SMSWidgets_ members reuse the web widget files except SMSWidgets_Paragraph, which
            /// has its own Paragraph.ico.
            /// </summary>
            public const string SMSWidgets_Text = $"{Namespace}Text.ico";
            public const string SMSWidgets_Paragraph = $"{Namespace}Paragraph.ico";
            public const string SMSWidgets_InlineExpression = $"{Namespace}Expression.ico";
            public const string SMSWidgets_If = $"{Namespace}If.ico";
            public const string SMSWidgets_IfBranch = $"{Namespace}If.ico";
            public const string SMSWidgets_ShowRecord = $"{Namespace}ShowRecord.ico";
            public const string SMSWidgets_ListRecords = $"{Namespace}ListRecords.ico";
            /// <summary>
            /// The entity diagram flow has EntityDiagram.ico, while entities placed on it use
            /// Nodes_DiagramEntity, which resolves to Entity.ico.
            /// </summary>
            public const string Flows_EntityDiagram = $"{Namespace}EntityDiagram.ico";
            public const string Nodes_DiagramEntity = $"{Namespace}Entity.ico";
            /// <summary>
            /// Members with the ScriptFlows_ prefix map script and tutorial flows; the user script
            /// action falls back to Action.ico.
            /// </summary>
            public const string ScriptFlows_UserScriptAction = $"{Namespace}Action.ico";
            public const string ScriptFlows_TaskPreparation = $"{Namespace}Preparation.ico";
            public const string ScriptFlows_AbstractTutorial = $"{Namespace}Tutorial.ico";
            public const string ScriptFlows_TutorialBlock = $"{Namespace}TutorialBlock.ico";
            public const string ScriptFlows_AbstractTaskValidations = $"{Namespace}Validate.ico";
            public const string ScriptActionCallback = $"{Namespace}Action.ico";
            /// <summary>
            /// ScriptNodes_ members: the validate node shares Validate.ico with
            /// ScriptFlows_AbstractTaskValidations, and executing a tutorial block shares
            /// TutorialBlock.ico with the block itself.
            /// </summary>
            public const string ScriptNodes_ExecuteScriptAction = $"{Namespace}Action.ico";
            public const string ScriptNodes_Validate = $"{Namespace}Validate.ico";
            public const string ScriptNodes_Pointer = $"{Namespace}Pointer.ico";
            /// <summary>
            /// The drag-and-drop pointer has no file of its own and reuses Pointer.ico, also
            /// returned by the general Pointer constant.
            /// </summary>
            public const string ScriptNodes_DragDropPointer = $"{Namespace}Pointer.ico";
            public const string ScriptNodes_ClearPointers = $"{Namespace}ClearPointers.ico";
            public const string ScriptNodes_Task = $"{Namespace}Task.ico";
            public const string ScriptNodes_ExecuteTutorialBlock = $"{Namespace}TutorialBlock.ico";
            public const string BuiltinScriptAction = $"{Namespace}Action.ico";
            /// <summary>
            /// TutorialWidgets_ members mostly reuse web widget files; container, list, sub-task
            /// and PDF link kinds have dedicated files.
            /// </summary>
            public const string TutorialWidgets_Text = $"{Namespace}Text.ico";
            public const string TutorialWidgets_InlineExpression = $"{Namespace}Expression.ico";
            public const string TutorialWidgets_If = $"{Namespace}If.ico";
            public const string TutorialWidgets_IfBranch = $"{Namespace}If.ico";
            public const string TutorialWidgets_SubTasksContainer = $"{Namespace}SubTasksContainer.ico";
            public const string TutorialWidgets_SubTask = $"{Namespace}SubTask.ico";
            public const string TutorialWidgets_List = $"{Namespace}List.ico";
            public const string TutorialWidgets_ListItem = $"{Namespace}ListItem.ico";
            public const string TutorialWidgets_ToolTipContainer = $"{Namespace}ToolTipContainer.ico";
            public const string TutorialWidgets_HighlightContainer = $"{Namespace}HighlightContainer.ico";
            /// <summary>
            /// The tutorial Icon widget reuses Image.ico, the same file as the tutorial Image
            /// widget.
            /// </summary>
            public const string TutorialWidgets_Icon = $"{Namespace}Image.ico";
            public const string TutorialWidgets_Comment = $"{Namespace}Comment.ico";
            public const string TutorialWidgets_PDFLink = $"{Namespace}PDFLink.ico";
            public const string TutorialWidgets_Link = $"{Namespace}Link.ico";
            /// <summary>
            /// Tutorial links reuse Tutorial.ico, the same file as ScriptFlows_AbstractTutorial.
            /// </summary>
            public const string TutorialWidgets_TutorialLink = $"{Namespace}Tutorial.ico";
            public const string TutorialWidgets_Image = $"{Namespace}Image.ico";
            public const string AbstractTheme = $"{Namespace}Theme.ico";
            /// <summary>
            /// TestFlows_ members: a test case has Test.ico, while setup and teardown fall back to
            /// Action.ico.
            /// </summary>
            public const string TestFlows_AbstractTestCase = $"{Namespace}Test.ico";
            public const string TestFlows_Setup = $"{Namespace}Action.ico";
            public const string TestFlows_TearDown = $"{Namespace}Action.ico";
            public const string TestNodes_Assert = $"{Namespace}Assert.ico";
            public const string TestNodes_DataAssert = $"{Namespace}DataAssert.ico";
            /// <summary>
            /// Points to ExecuteSimpleQuery.ico, not the SimpleQuery.ico used by Nodes_SimpleQuery.
            /// </summary>
            public const string TestNodes_ExecuteQuery = $"{Namespace}ExecuteSimpleQuery.ico";
            /// <summary>
            /// Both AbstractTheme and this entry resolve to Theme.ico, while Theme_Mobile further
            /// down is a separate file.
            /// </summary>
            public const string NewRuntime_AbstractTheme = $"{Namespace}Theme.ico";
            public const string NewRuntime_ReferenceWebFlow = $"{Namespace}Flow_Mobile.ico";
            /// <summary>
            /// The WebWidgets_Reference* entries mirror the WebWidgets_ group member for member,
            /// each resolving to the same file as its local counterpart; for example
            /// WebWidgets_ReferenceButton and WebWidgets_Button both give Button.ico.
            /// </summary>
            public const string WebWidgets_ReferenceCustomPlaceholderWidget = $"{Namespace}PlaceholderArgument.ico";
            public const string WebWidgets_AbstractReferenceRow = $"{Namespace}Row.ico";
            public const string WebWidgets_AbstractReferenceCell = $"{Namespace}Cell.ico";
            public const string WebWidgets_ReferenceText = $"{Namespace}Text.ico";
            public const string WebWidgets_AbstractReferenceContainer = $"{Namespace}Container.ico";
            public const string WebWidgets_ReferenceInlineExpression = $"{Namespace}Expression.ico";
            public const string WebWidgets_ReferenceIf = $"{Namespace}If.ico";
            public const string WebWidgets_ReferenceIfBranch = $"{Namespace}If.ico";
            public const string WebWidgets_ReferenceEditRecord = $"{Namespace}EditRecord.ico";
            public const string WebWidgets_ReferenceShowRecord = $"{Namespace}ShowRecord.ico";
            public const string WebWidgets_ReferenceTableRecords = $"{Namespace}TableRecords.ico";
            public const string WebWidgets_ReferenceListRecords = $"{Namespace}ListRecords.ico";
            public const string WebWidgets_ReferenceInput = $"{Namespace}Input.ico";
            public const string WebWidgets_ReferenceInputPassword = $"{Namespace}InputPassword.ico";
            public const string WebWidgets_ReferenceCheckBox = $"{Namespace}CheckBox.ico";
            public const string WebWidgets_ReferenceRadioButton = $"{Namespace}RadioButton.ico";
            public const string WebWidgets_ReferenceComboBox = $"{Namespace}ComboBox.ico";
            public const string WebWidgets_ReferenceListBox = $"{Namespace}ListBox.ico";
            public const string WebWidgets_ReferenceInputFilename = $"{Namespace}InputFilename.ico";
            public const string WebWidgets_ReferenceButton = $"{Namespace}Button.ico";
            public const string WebWidgets_ReferenceLink = $"{Namespace}Link.ico";
            public const string WebWidgets_ReferenceEmailLink = $"{Namespace}Link.ico";
            public const string WebWidgets_ReferenceImage = $"{Namespace}Image.ico";
            public const string WebWidgets_ReferencePlaceholder = $"{Namespace}Placeholder.ico";
            public const string WebWidgets_ReferencePlaceholderArgument = $"{Namespace}PlaceholderArgument.ico";
            public const string WebWidgets_AbstractReferenceWebBlockInstance = $"{Namespace}WebBlock.ico";
            public const string WebWidgets_ReferenceTable = $"{Namespace}Table.ico";
            /// <summary>
            /// The NRWebWidgets_Reference* entries mirror the NRWebWidgets_ group in the same way.
            /// </summary>
            public const string NRWebWidgets_ReferenceCustomPlaceholderWidget = $"{Namespace}PlaceholderArgument.ico";
            public const string NRWebWidgets_ReferencePlaceholder = $"{Namespace}Placeholder.ico";
            public const string NRWebWidgets_ReferencePlaceholderArgument = $"{Namespace}PlaceholderArgument.ico";
            public const string NRWebWidgets_ReferenceText = $"{Namespace}Text.ico";
            public const string NRWebWidgets_ReferenceWebBlockInstance = $"{Namespace}WebBlock.ico";
            public const string NRWebWidgets_ReferenceIf = $"{Namespace}If.ico";
            public const string NRWebWidgets_ReferenceIfBranch = $"{Namespace}If.ico";

            /// <summary>
            /// Declared after the constants that use it, which C# allows because constant order
            /// within a class does not matter. Each path is this prefix with the file name
            /// appended: Nodes_If becomes ServiceStudio.Framework/Images/If.ico. Changing the
            /// prefix changes every path at once, and because it is private, callers see only the
            /// resolved strings.
            /// </summary>
            private const string Namespace = "ServiceStudio.Framework/Images/"; // This should match the BuildAction properties in the .csproj

            /// <summary>
            /// The members from here on carry no group prefix and name general-purpose images,
            /// states and overlays rather than a single model kind.
            /// </summary>
            public const string ActionWithAjaxRefresh = $"{Namespace}ActionWithAjaxRefresh.ico";
            public const string Function = $"{Namespace}Function.ico";
            public const string RuntimeProperty = $"{Namespace}RuntimeProperty.ico";
            public const string ClientDataSet = $"{Namespace}ClientDataSet.ico";
            public const string ClientDataSetRefresh = $"{Namespace}ClientDataSetRefresh.ico";
            public const string ClientEntityAction = $"{Namespace}ClientEntityAction.ico";
            public const string DataActionRefresh = $"{Namespace}DataActionRefresh.ico";
            /// <summary>
            /// The file names here are lower case (database.ico, localstorage.ico), unlike most
            /// others; the strings must keep the exact spelling of the stored files.
            /// </summary>
            public const string ServerEntitiesFolder = $"{Namespace}database.ico";
            public const string ClientEntitiesFolder = $"{Namespace}localstorage.ico";
            public const string ClientEntity = $"{Namespace}ClientEntity.ico";
            public const string StaticEntity = $"{Namespace}StaticEntity.ico";
            public const string EntityMT = $"{Namespace}EntityMT.ico";
            public const string EntityMTShow = $"{Namespace}EntityMTShow.ico";
            public const string Record = $"{Namespace}Record.ico";
            public const string StarsOverlay = $"{Namespace}StarsOverlay.ico";
            /// <summary>
            /// Shares EntityAttribute.ico with AbstractEntityAttribute and MetaEntityAttribute; the
            /// key, reference and reference-key variants that follow each point to a distinct file.
            /// </summary>
            public const string EntityAttribute = $"{Namespace}EntityAttribute.ico";
            public const string EntityKeyAttribute = $"{Namespace}EntityKeyAttribute.ico";
            public const string EntityRefAttribute = $"{Namespace}EntityRefAttribute.ico";
            public const string EntityRefKeyAttribute = $"{Namespace}EntityRefKeyAttribute.ico";
            public const string EntityInJoin = $"{Namespace}EntityInJoin.ico";
            public const string StaticEntityInJoin = $"{Namespace}StaticEntityInJoin.ico";
            public const string EntityEdit = $"{Namespace}EditEntity.ico";
            public const string Structure = $"{Namespace}Structure.ico";
            public const string StructureAttribute = $"{Namespace}StructureAttribute.ico";
            public const string StructureRefAttribute = $"{Namespace}StructureRefAttribute.ico";
            public const string StructureRecordAttribute = $"{Namespace}StructureRecordAttribute.ico";
            public const string QueryConditionJoin = $"{Namespace}QueryConditionJoin.ico";
            public const string SearchCondition = $"{Namespace}SearchCondition.ico";
            public const string SearchParameter = $"{Namespace}SearchParameter.ico";
            /// <summary>
            /// A separate member from JavaScript at the top, differing only in letter case; C#
            /// treats the two names as distinct, and both hold the same JavaScript.png path.
            /// </summary>
            public const string Javascript = $"{Namespace}JavaScript.png";
            public const string Extension = $"{Namespace}Extension.ico";
            public const string ActionOverlay = $"{Namespace}ActionOverlay.ico";
            public const string DestinationOverlay = $"{Namespace}DestinationOverlay.ico";
            public const string WebBlockOverlay = $"{Namespace}WebBlockOverlay.ico";
            public const string Pointer = $"{Namespace}Pointer.ico";
            public const string InfoTask = $"{Namespace}InfoTask.ico";
            public const string MultiTask = $"{Namespace}MultiTask.ico";
            /// <summary>
            /// The five Verify* members each point to their own file, one per result level.
            /// </summary>
            public const string VerifyOk = $"{Namespace}VerifyOk.ico";
            public const string VerifyError = $"{Namespace}VerifyError.ico";
            public const string VerifyInfo = $"{Namespace}VerifyInfo.ico";
            public const string VerifyReminder = $"{Namespace}VerifyReminder.ico";
            public const string VerifyWarning = $"{Namespace}VerifyWarning.ico";
            public const string RefreshAdvancedQuery = $"{Namespace}RefreshAdvancedQuery.ico";
            public const string ExecuteAdvancedQuery = $"{Namespace}ExecuteAdvancedQuery.ico";
            public const string TableRecordsHeaderRow = $"{Namespace}HeaderRow.ico";
            /// <summary>
            /// The only .gif path in the class; the other test states use .ico files.
            /// </summary>
            public const string TestRunning = $"{Namespace}TestRunning.gif";
            public const string TestPassed = $"{Namespace}TestPassed.ico";
            public const string TestFailed = $"{Namespace}TestFailed.ico";
            public const string TestNeverProcessed = $"{Namespace}TestNeverProcessed.ico";
            public const string TestPassedNeedsReprocessing = $"{Namespace}TestPassedNeedsReprocessing.ico";
            public const string TestFailedNeedsReprocessing = $"{Namespace}TestFailedNeedsReprocessing.ico";
            public const string TestStubOverlay = $"{Namespace}TestStubOverlay.ico";
            public const string True = $"{Namespace}True.ico";
            public const string False = $"{Namespace}False.ico";
            public const string Theme_Mobile = $"{Namespace}Theme_Mobile.ico";
            /// <summary>
            /// Member names and file names differ here: WebScreen_Mobile resolves to
            /// Screen_Mobile.ico and WebFlow_Mobile to Flow_Mobile.ico.
            /// </summary>
            public const string WebScreen_Mobile = $"{Namespace}Screen_Mobile.ico";
            public const string WebFlow_Mobile = $"{Namespace}Flow_Mobile.ico";
            public const string WebScreen_MobileTemplate = $"{Namespace}WebScreen_Mobile_Template.ico";
            public const string WebScreen_WebTemplate = $"{Namespace}WebScreen_Template.ico";
            /// <summary>
            /// The Scaffolding_ entries use ListScreen.ico and EditScreen.ico, which no other
            /// constant here references.
            /// </summary>
            public const string Scaffolding_ListScreen = $"{Namespace}ListScreen.ico";
            public const string Scaffolding_EditScreen = $"{Namespace}EditScreen.ico";
            /// <summary>
            /// OSIconSet_ values are not file paths and are not built from Namespace: each is three
            /// semicolon-separated fields, the word font, one glyph character and a #rrggbb colour.
            /// Here the glyph is a single space and the colour is #000000, so anything that splits
            /// on the semicolons sees three fields.
            /// </summary>
            public const string OSIconSet_NoIcon = "font; ;#000000";        // Icon group: general / Icon name: NoIcon
            /// <summary>
            /// This source glyph uses its own colour, #2c2c9d, while the join, filter and sort
            /// glyphs below all use #444444.
            /// </summary>
            public const string OSIconSet_Dataset_Source = "font;\uE673;#2c2c9d";  // Icon group: data_action / Icon name: Query_Source
            public const string OSIconSet_Dataset_JoinOnlyWith = "font;\uE677;#444444";     // Icon group: data_action / Icon name: Query_Join_Only_With
            public const string OSIconSet_Dataset_JoinWithOrWithout = "font;\uE678;#444444";     // Icon group: data_action / Icon name: Query_Join_With_Or_Without
            public const string OSIconSet_Dataset_JoinWith = "font;\uE676;#444444";     // Icon group: data_action / Icon name: Query_Join_With
            public const string OSIconSet_Dataset_Filter = "font;\uE675;#444444"; // Icon group: data_action / Icon name: Query_Filter
            public const string OSIconSet_Dataset_SortAsc = "font;\uE6B2;#444444";   // Icon group: general / Icon name: sort_ascending
            public const string OSIconSet_Dataset_SortDesc = "font;\uE6B3;#444444";  // Icon group: general / Icon name: sort_descending
            /// <summary>
            /// The user glyph uses #384142, a colour no other OSIconSet_ entry uses.
            /// </summary>
            public const string OSIconSet_User = "font;\uE603;#384142";  // Icon group: user / Icon name: user
            // default icons used in flows
            public const string Action = $"{Namespace}Action.ico";
            /// <summary>
            /// Points to ServerActionIcon.ico, a different file from the Action.ico used by the
            /// Action constant above and by most action kinds.
            /// </summary>
            public const string ServerSideAction = $"{Namespace}ServerActionIcon.ico";
            /// <summary>
            /// Same file as NRFlows_AbstractClientActionFlow and the other client action kinds.
            /// </summary>
            public const string ClientSideAction = $"{Namespace}ClientAction.ico";
            /// <summary>
            /// ClientEvent.ico, the same file as the NRFlows_ exception handling and system client
            /// action kinds.
            /// </summary>
            public const string Page_ClientEvent = $"{Namespace}ClientEvent.ico";
            /// <summary>
            /// HomePage and SplashPage both resolve to HomePage.png, so they render alike.
            /// </summary>
            public const string HomePage = $"{Namespace}HomePage.png";
            /// <summary>
            /// Plain concatenation of two constants is also a compile-time constant, so these two
            /// values have the same form as the interpolated ones around them.
            /// </summary>
            public const string HomePageDisable = Namespace + "HomePageDisable.png";
            public const string HomePageWhite = Namespace + "HomePageWhite.png";
            public const string SplashPage = $"{Namespace}HomePage.png";
            /// <summary>
            /// Screen_Mobile_Default.ico is used only by this constant, while the splash variant
            /// reuses Screen_Mobile.ico.
            /// </summary>
            public const string ScreenESpaceDefault = $"{Namespace}Screen_Mobile_Default.ico";
            public const string ScreenESpaceSplash = $"{Namespace}Screen_Mobile.ico";
            /// <summary>
            /// WebScreen_Home.ico appears only here.
            /// </summary>
            public const string CrossScreenESpaceDefault = $"{Namespace}WebScreen_Home.ico";
            //Icons from CrossServerActions
            // OS Action
            public const string JSON = $"{Namespace}JSON.ico";
            /// <summary>
            /// Feedback.ico is separate from MessageInfo.ico, which NRNodes_FeedbackMessage uses.
            /// </summary>
            public const string Feedback = $"{Namespace}Feedback.ico";
            /// <summary>
            /// AssignServer reuses Assign.ico, the same file as Nodes_Assign, while AssignClient
            /// points to its own AssignClient.ico.
            /// </summary>
            public const string AssignServer = $"{Namespace}Assign.ico";
            public const string AssignClient = $"{Namespace}AssignClient.ico";
            /// <summary>
            /// The *Client entries here point to separate client files rather than reusing the flow
            /// node files, so the client and server variants of a node can differ.
            /// </summary>
            public const string IfClient = $"{Namespace}IfClient.ico";
            public const string SwitchClient = $"{Namespace}SwitchClient.ico";
            public const string StartClient = $"{Namespace}StartClient.ico";
            public const string EndClient = $"{Namespace}EndClient.ico";
            public const string ForEachClient = $"{Namespace}ForEachClient.ico";
            public const string ExceptionHandlerClient = $"{Namespace}ExceptionHandlerClient.ico";
            public const string RaiseExceptionClient = $"{Namespace}RaiseExceptionClient.ico";
            public const string CommentClient = $"{Namespace}CommentClient.ico";
            /// <summary>
            /// Client go-to destinations use MobileLink.ico rather than WebLink.ico.
            /// </summary>
            public const string GoToDestinationClient = $"{Namespace}MobileLink.ico";
            /// <summary>
            /// These two file names end in lower-case client (DeserializeJSONclient.ico,
            /// SerializeJSONclient.ico), unlike the other *Client files; the strings must keep that
            /// spelling.
            /// </summary>
            public const string DeserializeJSONClient = $"{Namespace}DeserializeJSONclient.ico";
            public const string SerializeJSONClient = $"{Namespace}SerializeJSONclient.ico";
            /// <summary>
            /// The success, warning and error message nodes each have their own file, alongside
            /// MessageInfo.ico used by NRNodes_FeedbackMessage.
            /// </summary>
            public const string NRNodes_MessageSuccess = $"{Namespace}MessageSuccess.ico";
            public const string NRNodes_MessageWarning = $"{Namespace}MessageWarning.ico";
            public const string NRNodes_MessageError = $"{Namespace}MessageError.ico";

            /// <summary>
            /// Same path as AbstractStyleSheet.
            /// </summary>
            public const string CSS = $"{Namespace}CSS.ico";

            public const string ThemeEditor = $"{Namespace}ThemeEditor.ico";

            public const string Synchronization = $"{Namespace}Synchronization.ico";

            /// <summary>
            /// Another lower-case file name, soap.ico; keep the spelling of the stored file.
            /// </summary>
            public const string Soap = $"{Namespace}soap.ico";

            /// <summary>
            /// The file is WebBlockEventClient.ico, not ClientEvent.ico, so ClientEvent and
            /// Page_ClientEvent give different images despite their names.
            /// </summary>
            public const string ClientEvent = $"{Namespace}WebBlockEventClient.ico";
            public const string ClientTriggerEvent = $"{Namespace}TriggerEventClient.ico";
            /// <summary>
            /// Server-side block and trigger events point to WebBlockEvent.ico and
            /// TriggerEvent.ico, the counterparts of the two client files above.
            /// </summary>
            public const string ServerEvent = $"{Namespace}WebBlockEvent.ico";
            public const string ServerTriggerEvent = $"{Namespace}TriggerEvent.ico";
        }
    }
}

/*
 * Holds fixed text and resource paths as nested static classes of constant strings: placeholder
 * display values, captions for property groups, and image paths for particular properties. There
 * is no state and no call order, only literals read by name. Because every member is a C# const,
 * each value is compiled into any code that reads it, so changing a value needs that code to be
 * recompiled too.
 */
namespace ServiceStudio.Model
{
    public static partial class ModelFrameworkConstants
    {
        /// <summary>
        /// Placeholder texts, each wrapped in parentheses. The parentheses are part of the value,
        /// so any code that compares against these strings must use the exact text, brackets
        /// included.
        /// </summary>
        public static class PropertyDisplayValues
        {

            public const string CurrentScreen = "(Current Screen)";
            public const string PreviousScreen = "(Previous Screen)";
            public const string Undefined = "(Undefined)";
            public const string AutoNumber = "(Auto Number)";
            /// <summary>
            /// Unlike the others, this value ends in an ellipsis inside the closing parenthesis.
            /// Keep it exactly as written if it is matched as a literal.
            /// </summary>
            public const string AnotherDestination = "(Another Destination...)";
        }

        /// <summary>
        /// Captions for property groups. The caption text does not always match the constant name,
        /// so look up the value rather than deriving it from the name.
        /// </summary>
        public static class PropertyGroups
        {
            public const string OnClick = "On Click";
            public const string OnChange = "On Change";
            public const string Events = "Events";
            public const string OnNotify = "On Notify";
            public const string HiddenProperties = "Hidden Properties";
            public const string Assignments = "Assignments";
            public const string SpecialList = "Special List";
            public const string AttributeValues = "Attribute Values";
            public const string Conditions = "Conditions";
            public const string Roles = "Roles";
            public const string AttributeSelection = "Attribute Selection";
            public const string ExtendedProperties = "Extended Properties";
            /// <summary>
            /// The value is "Required Scripts", not "Scripts". Code that reads this constant gets
            /// the longer caption.
            /// </summary>
            public const string Scripts = "Required Scripts";
            public const string SMSCommands = "SMS Commands";
            public const string Attributes = "Attributes";
            public const string TextResources = "Text Resources";
            /// <summary>
            /// This value ends with a trailing space, so it reads as a prefix: any text appended to
            /// it follows directly after "CSS from " with no added separator. Trimming the space
            /// would join the two words together.
            /// </summary>
            public const string CSSProperties = "CSS from ";
            public const string ExampleRecord = "Example Record";
            public const string IntellectualProperty = "Intellectual Property";
            public const string Designtime = "Design-time";
            public const string Web = "Web";
            public const string ValidationMessages = "Validation Messages";
            public const string UpgradeMessages = "Upgrade Messages";
            public const string SMS = "SMS";
            public const string Advanced = "Advanced";
            public const string JSONProperties = "JSON Properties";
            public const string EndUserInformation = "End-User Information";
            public const string Baseline = "Baseline";
            public const string DragSource = "Drag Source";
            public const string DropTarget = "Drop Target";
            public const string Grid = "Grid";
            public const string WebBlocks = "Web Blocks";
            public const string Images = "Images";
            public const string Blocks = "Blocks";
            /// <summary>
            /// Nested captions for the parts of a data set summary, reached as
            /// PropertyGroups.DataSetSummary.&lt;member&gt;.
            /// </summary>
            public static class DataSetSummary
            {
                public const string GroupBy = "Group By";
                public const string Sources = "Sources";
                /// <summary>
                /// Two captions here differ from their names: Joins gives "Join Conditions" and
                /// Sorts gives "Sorting".
                /// </summary>
                public const string Joins = "Join Conditions";
                public const string Filters = "Filters";
                public const string Sorts = "Sorting";
                public const string TestValues = "Test Values";
            }

        }

        /// <summary>
        /// Image paths for properties. Each name follows a Type_Property pattern, sometimes led by
        /// a namespace-like prefix such as Nodes_ or ScriptNodes_. Every path starts with
        /// "ServiceStudio.Framework/Images/" and names a single image file.
        /// </summary>
        public static class PropertyIcons
        {
            /// <summary>
            /// This is the only path in the class that points to a .png; every other path here ends
            /// in .ico.
            /// </summary>
            public const string JavaScript_Value = "ServiceStudio.Framework/Images/JavaScript.png";
            public const string InteractionScript_Value = "ServiceStudio.Framework/Images/InteractionScript.ico";
            /// <summary>
            /// Eight style sheet entries, from here through ReferenceInvisibleWebStyleSheet_Value,
            /// all hold the same CSS.ico path. Each is its own literal, so switching the CSS icon
            /// means editing every one of them.
            /// </summary>
            public const string WebStyleSheet_CssSource = "ServiceStudio.Framework/Images/CSS.ico";
            public const string WebStyleSheet_FinalCssSource = "ServiceStudio.Framework/Images/CSS.ico";
            public const string WebStyleSheet_UserCssSource = "ServiceStudio.Framework/Images/CSS.ico";
            public const string WebStyleSheet_GeneratedCssSource = "ServiceStudio.Framework/Images/CSS.ico";
            public const string InvisibleWebStyleSheet_Value = "ServiceStudio.Framework/Images/CSS.ico";
            public const string ReferenceWebStyleSheet_Value = "ServiceStudio.Framework/Images/CSS.ico";
            public const string ReferenceWebStyleSheet_UserValue = "ServiceStudio.Framework/Images/CSS.ico";
            public const string ReferenceWebStyleSheet_GeneratedValue = "ServiceStudio.Framework/Images/CSS.ico";
            public const string ReferenceInvisibleWebStyleSheet_Value = "ServiceStudio.Framework/Images/CSS.ico";
            /// <summary>
            /// Action.ico is also used by Nodes_AbstractExecuteAction_Action,
            /// WebWidgetEvents_AbstractAjaxEvent_Destination, ScriptActionCallback_ScriptAction,
            /// ScriptNodes_ExecuteScriptAction_ScriptAction and TestFlows_TestStub_Action. Changing
            /// this line alone leaves those unchanged.
            /// </summary>
            public const string Timer_Action = "ServiceStudio.Framework/Images/Action.ico";
            public const string QueryCondition_Condition = "ServiceStudio.Framework/Images/QueryCondition.ico";
            /// <summary>
            /// Expression.ico is the most shared path here. Filters, calculated attributes, the If
            /// condition and several script and test node properties below all repeat it.
            /// </summary>
            public const string Filter_Condition = "ServiceStudio.Framework/Images/Expression.ico";
            public const string CalculatedAttribute_Value = "ServiceStudio.Framework/Images/Expression.ico";
            public const string LocalizedImage_Locale = "ServiceStudio.Framework/Images/Locale.ico";
            public const string ReferenceLocalizedImage_Locale = "ServiceStudio.Framework/Images/Locale.ico";
            public const string SMSPattern_Destination = "ServiceStudio.Framework/Images/SMSLink.ico";
            public const string CustomEventHandler_Handler = "ServiceStudio.Framework/Images/WebBlockEvent.ico";
            public const string ExtendedEvent_Handler = "ServiceStudio.Framework/Images/ClientAction.ico";
            /// <summary>
            /// Entry.ico appears again under Nodes_InteractiveSMS_LargeAccount, the other
            /// LargeAccount property.
            /// </summary>
            public const string Nodes_AbstractQueueSMSContentNode_LargeAccount = "ServiceStudio.Framework/Images/Entry.ico";
            public const string Nodes_GoToWebDestination_Destination = "ServiceStudio.Framework/Images/WebLink.ico";
            public const string Nodes_GoToSMSDestination_Destination = "ServiceStudio.Framework/Images/SMSLink.ico";
            public const string Nodes_WebDestination_Destination = "ServiceStudio.Framework/Images/WebLink.ico";
            public const string Nodes_SMSDestination_Destination = "ServiceStudio.Framework/Images/SMSLink.ico";
            public const string Nodes_AbstractExecuteAction_Action = "ServiceStudio.Framework/Images/Action.ico";
            public const string Nodes_SendEmail_EmailScreen = "ServiceStudio.Framework/Images/SendEmail.ico";
            public const string Nodes_If_Condition = "ServiceStudio.Framework/Images/Expression.ico";
            public const string Nodes_QueueInteractiveSMS_InteractiveSMS = "ServiceStudio.Framework/Images/InteractiveSMSLink.ico";
            public const string Nodes_ErrorHandler_Exception = "ServiceStudio.Framework/Images/Exception.ico";
            public const string Nodes_AjaxRefresh_WidgetOrWebBlock = "ServiceStudio.Framework/Images/AjaxRefresh.ico";
            public const string Nodes_RefreshQuery_Target = "ServiceStudio.Framework/Images/RefreshSimpleQuery.ico";
            public const string Nodes_InteractiveSMS_LargeAccount = "ServiceStudio.Framework/Images/Entry.ico";
            /// <summary>
            /// The NR-prefixed entries carry the same image as their counterparts without the
            /// prefix. For example, this one matches Nodes_SendEmail_EmailScreen with
            /// SendEmail.ico.
            /// </summary>
            public const string NRNodes_SendEmail_EmailScreen = "ServiceStudio.Framework/Images/SendEmail.ico";
            public const string ProcessNodes_HumanActivity_ActivityScreen = "ServiceStudio.Framework/Images/WebScreen.ico";
            public const string ProcessNodes_ExecuteProcess_Process = "ServiceStudio.Framework/Images/Process.ico";
            public const string ProcessNodes_SendEmailActivity_EmailScreen = "ServiceStudio.Framework/Images/SendEmail.ico";
            /// <summary>
            /// Submit widget destinations use WebLink.ico, while the AJAX and client-side event
            /// destinations on the next two lines use Action.ico and ClientAction.ico.
            /// </summary>
            public const string WebWidgetEvents_AbstractSubmitWidgetOnClickEvent_Destination = "ServiceStudio.Framework/Images/WebLink.ico";
            public const string WebWidgetEvents_AbstractAjaxEvent_Destination = "ServiceStudio.Framework/Images/Action.ico";
            public const string NREvents_AbstractClientSideEvent_Destination = "ServiceStudio.Framework/Images/ClientAction.ico";
            public const string WebWidgets_AbstractWebBlockInstance_SourceWebBlock = "ServiceStudio.Framework/Images/WebBlock.ico";
            public const string WebWidgets_WebBlockInstance_ParentEditRecord = "ServiceStudio.Framework/Images/EditRecord.ico";
            public const string NRWebWidgets_WebBlockInstance_SourceWebBlock = "ServiceStudio.Framework/Images/WebBlock.ico";
            public const string ScriptFlows_TaskValidations_Message = "ServiceStudio.Framework/Images/Expression.ico";
            public const string ScriptActionCallback_ScriptAction = "ServiceStudio.Framework/Images/Action.ico";
            public const string ScriptNodes_ExecuteScriptAction_ScriptAction = "ServiceStudio.Framework/Images/Action.ico";
            public const string ScriptNodes_Validate_Condition = "ServiceStudio.Framework/Images/Expression.ico";
            public const string ScriptNodes_Pointer_Target = "ServiceStudio.Framework/Images/Expression.ico";
            /// <summary>
            /// The drag source and drop target of the drag-drop pointer are two separate constants,
            /// even though both hold the Expression.ico path.
            /// </summary>
            public const string ScriptNodes_DragDropPointer_DragSourceTarget = "ServiceStudio.Framework/Images/Expression.ico";
            public const string ScriptNodes_DragDropPointer_DropTargetTarget = "ServiceStudio.Framework/Images/Expression.ico";
            public const string ScriptNodes_ExecuteTutorialBlock_TutorialBlock = "ServiceStudio.Framework/Images/TutorialBlock.ico";
            public const string TestFlows_TestStub_Action = "ServiceStudio.Framework/Images/Action.ico";
            public const string TestNodes_Assert_Condition = "ServiceStudio.Framework/Images/Expression.ico";
            public const string TestNodes_DataAssert_Obtained = "ServiceStudio.Framework/Images/Expression.ico";
            /// <summary>
            /// ExecuteSimpleQuery.ico is used only by this test node entry.
            /// </summary>
            public const string TestNodes_ExecuteQuery_Query = "ServiceStudio.Framework/Images/ExecuteSimpleQuery.ico";
        }

    }
}

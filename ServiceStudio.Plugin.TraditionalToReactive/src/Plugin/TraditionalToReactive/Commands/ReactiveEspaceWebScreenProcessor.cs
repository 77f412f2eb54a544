/*
 * Converts one traditional web screen into a reactive one by cloning it under a target web flow
 * and then running a fixed chain of ReactiveEspaceWebNodeMethodsProcessor steps on that clone.
 * Every step gets the same cloned screen, so each step works on whatever the earlier steps left.
 * Most steps also read the original screen, and several take the TraditionalEspacePreparer built
 * before conversion.
 */
using BridaNia.Internal.Db;
using ServiceStudio.Clone;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    internal static class ReactiveEspaceWebScreenProcessor
    {
        /// <summary>
        /// This method assigns nothing on originalWebScreen itself. The original is only handed to
        /// the steps as a second argument, and the clone is what the caller gets back.
        /// </summary>
        internal static WebScreen ProcessWebScreen(WebFlow target, Model.Nodes.WebScreen originalWebScreen, TraditionalEspacePreparer preProcess)
        {
            // The as cast yields null rather than throwing when the clone is not of the WebScreen
            // type in scope here. That is the type this method returns, not the
            // Model.Nodes.WebScreen it receives.
            WebScreen webFlowNode = ObjectCloner.CloneObject(originalWebScreen, target) as WebScreen;

            // Reference, action, navigation and role steps run before any of the widget steps
            // further down touch the clone.
            ReactiveEspaceWebNodeMethodsProcessor.UpdateWebBlockReferences(originalWebScreen, webFlowNode, preProcess);
            ReactiveEspaceWebNodeMethodsProcessor.ProcessPreparationAndScreenActions(originalWebScreen, webFlowNode);
            ReactiveEspaceWebNodeMethodsProcessor.ProcessRichWidgetNavigation(webFlowNode);
            ReactiveEspaceWebNodeMethodsProcessor.RefreshWebDestinationNodesInClientActions(originalWebScreen, webFlowNode, preProcess);

            ReactiveEspaceWebNodeMethodsProcessor.ReplaceUsageOfRoles(originalWebScreen, webFlowNode);
            ReactiveEspaceWebNodeMethodsProcessor.ProcessOnNotifyEventHandler(originalWebScreen, webFlowNode, preProcess);
            ReactiveEspaceWebNodeMethodsProcessor.AssignTableRecordStartIndexVariable(originalWebScreen, webFlowNode);
            ReactiveEspaceWebNodeMethodsProcessor.CreateDataActionForSiteProperties(originalWebScreen, webFlowNode);

            // Widget steps run one widget kind at a time. ProcessConvertedWidgetPlaceholders comes
            // after every widget step except the drop-down change and form steps, so it runs on
            // the clone as those steps left it.
            ReactiveEspaceWebNodeMethodsProcessor.ProcessDropDown(originalWebScreen, webFlowNode);
            ReactiveEspaceWebNodeMethodsProcessor.ProcessImageWidgets(originalWebScreen, webFlowNode, preProcess);
            ReactiveEspaceWebNodeMethodsProcessor.ProcessInputWidgets(originalWebScreen, webFlowNode, preProcess);
            ReactiveEspaceWebNodeMethodsProcessor.ProcessInputPasswordWidgets(originalWebScreen, webFlowNode, preProcess);
            ReactiveEspaceWebNodeMethodsProcessor.ProcessLinkWidgets(originalWebScreen, webFlowNode, preProcess);
            ReactiveEspaceWebNodeMethodsProcessor.ProcessRadioGroupWidgets(originalWebScreen, webFlowNode, preProcess);
            ReactiveEspaceWebNodeMethodsProcessor.ProcessButtonWidgets(originalWebScreen, webFlowNode, preProcess);
            ReactiveEspaceWebNodeMethodsProcessor.ProcessCheckBoxWidgets(originalWebScreen, webFlowNode, preProcess);
            ReactiveEspaceWebNodeMethodsProcessor.ProcessContainerWidgets(originalWebScreen, webFlowNode, preProcess);
            ReactiveEspaceWebNodeMethodsProcessor.ProcessConvertedWidgetPlaceholders(webFlowNode);
            ReactiveEspaceWebNodeMethodsProcessor.ProcessDropDownOnChange(originalWebScreen, webFlowNode, preProcess);
            ReactiveEspaceWebNodeMethodsProcessor.ProcessForms(originalWebScreen, webFlowNode);

            ReactiveEspaceWebNodeMethodsProcessor.ProcessCustomEventHandler(originalWebScreen, webFlowNode, preProcess);
            ReactiveEspaceWebNodeMethodsProcessor.ProcessPopupEditorWebBlocks(originalWebScreen, webFlowNode, preProcess);
            ReactiveEspaceWebNodeMethodsProcessor.ProcessSubmitActionsAndEventHandlers(originalWebScreen, webFlowNode);
            ReactiveEspaceWebNodeMethodsProcessor.AssignTableRecordsOnSortActions(webFlowNode);
            // Cleanup of client actions and local variables runs only after the event handler,
            // submit and sort steps above.
            ReactiveEspaceWebNodeMethodsProcessor.RemoveUnusedClientActions(webFlowNode);
            ReactiveEspaceWebNodeMethodsProcessor.RemoveUnnecessaryLocalVariables(webFlowNode);

            ReactiveEspaceWebNodeMethodsProcessor.ReplaceUploadedFileStructureWithReference(webFlowNode);
            ReactiveEspaceWebNodeMethodsProcessor.RemoveSortColumnMarkerExtendedProperties(webFlowNode);
            ReactiveEspaceWebNodeMethodsProcessor.ReplaceOsTagNameContainersWithAdvancedHTMLWidgets(webFlowNode);
            ReactiveEspaceWebNodeMethodsProcessor.WrapOsTagNamePlaceholdersWithAdvancedHTMLWidgets(webFlowNode);
            ReactiveEspaceWebNodeMethodsProcessor.WrapOsTagNameInlineWidgetsWithAdvancedHTMLWidgets(webFlowNode);

            return webFlowNode;
        }
    }
}

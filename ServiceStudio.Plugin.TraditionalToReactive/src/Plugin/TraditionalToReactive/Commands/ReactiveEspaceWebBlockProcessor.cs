/*
 * Converts a traditional web block into a reactive one for import into a given web flow.
 * ProcessWebBlock clones the block into the target flow and passes the clone through a fixed
 * series of steps in ReactiveEspaceWebNodeMethodsProcessor. The earlier steps also receive the
 * original block, and many also receive the shared TraditionalEspacePreparer. The closing steps
 * receive only the clone. Every step changes the same clone object in the order written, so each
 * one works on the result of the steps before it, and the finished clone is returned.
 */
using System;
using ServiceStudio.Clone;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using ServiceStudio.Plugin.Widgets;
using WebBlock = ServiceStudio.Model.Nodes.WebBlock;
using NRWebBlock = ServiceStudio.Model.NRNodes.WebBlock;
using WebFlow = ServiceStudio.Model.NRFlows.WebFlow;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands;
/// <summary>
/// Keeps no fields, so all state lives in the arguments and in the clone being built.
/// </summary>
internal static class ReactiveEspaceWebBlockProcessor
{
    /// <summary>
    /// Converts a WebBlock to a NRWebBlock which is compatible with RichWidgets/Reactive Implementation
    /// </summary>
    /// <param name="target">WebFlow in which webblock is to be imported</param>
    /// <param name="originalWebBlock">the WebBlock to copy!</param>
    /// <param name="preProcess"></param>
    internal static NRWebBlock ProcessWebBlock(WebFlow target, WebBlock originalWebBlock, TraditionalEspacePreparer preProcess)
    {
        // Cloning with target as the second argument produces the copy for the destination flow,
        // and every later step changes this copy.
        NRWebBlock newWebBlockForImport = ObjectCloner.CloneObject(originalWebBlock, target) as NRWebBlock;

        // Update references, Trigger properties, ...
        ReactiveEspaceWebNodeMethodsProcessor.UpdateWebBlockReferences(originalWebBlock, newWebBlockForImport, preProcess);

        ReactiveEspaceWebNodeMethodsProcessor.ProcessPreparationAndScreenActions(originalWebBlock, newWebBlockForImport);

        // Only the clone is passed here, so this step works from what the earlier steps have
        // already copied and updated.
        ReactiveEspaceWebNodeMethodsProcessor.ProcessRichWidgetNavigation(newWebBlockForImport);

        ReactiveEspaceWebNodeMethodsProcessor.RefreshWebDestinationNodesInClientActions(originalWebBlock, newWebBlockForImport, preProcess);

        ReactiveEspaceWebNodeMethodsProcessor.ReplaceUsageOfRoles(originalWebBlock, newWebBlockForImport);
        
        ReactiveEspaceWebNodeMethodsProcessor.ProcessOnNotifyEventHandler(originalWebBlock, newWebBlockForImport, preProcess);

        ReactiveEspaceWebNodeMethodsProcessor.AssignTableRecordStartIndexVariable(originalWebBlock, newWebBlockForImport);
        
        ReactiveEspaceWebNodeMethodsProcessor.CreateDataActionForSiteProperties(originalWebBlock, newWebBlockForImport);
        // ProcessDropDown runs here, while ProcessDropDownOnChange runs later, after the other
        // widget steps.
        ReactiveEspaceWebNodeMethodsProcessor.ProcessDropDown(originalWebBlock, newWebBlockForImport);

        // The widget steps from here through the popup editor step all take the original, the
        // clone and the preparer.
        ReactiveEspaceWebNodeMethodsProcessor.ProcessImageWidgets(originalWebBlock, newWebBlockForImport, preProcess);

        ReactiveEspaceWebNodeMethodsProcessor.ProcessInputWidgets(originalWebBlock, newWebBlockForImport, preProcess);

        ReactiveEspaceWebNodeMethodsProcessor.ProcessInputPasswordWidgets(originalWebBlock, newWebBlockForImport, preProcess);

        ReactiveEspaceWebNodeMethodsProcessor.ProcessLinkWidgets(originalWebBlock, newWebBlockForImport, preProcess);

        ReactiveEspaceWebNodeMethodsProcessor.ProcessRadioGroupWidgets(originalWebBlock, newWebBlockForImport, preProcess);

        ReactiveEspaceWebNodeMethodsProcessor.ProcessButtonWidgets(originalWebBlock, newWebBlockForImport, preProcess);

        ReactiveEspaceWebNodeMethodsProcessor.ProcessCheckBoxWidgets(originalWebBlock, newWebBlockForImport, preProcess);

        ReactiveEspaceWebNodeMethodsProcessor.ProcessContainerWidgets(originalWebBlock, newWebBlockForImport, preProcess);

        ReactiveEspaceWebNodeMethodsProcessor.ProcessDropDownOnChange(originalWebBlock, newWebBlockForImport, preProcess);

        ReactiveEspaceWebNodeMethodsProcessor.ProcessCustomEventHandler(originalWebBlock, newWebBlockForImport, preProcess);

        ReactiveEspaceWebNodeMethodsProcessor.ProcessPopupEditorWebBlocks(originalWebBlock, newWebBlockForImport, preProcess);

        ReactiveEspaceWebNodeMethodsProcessor.ProcessSubmitActionsAndEventHandlers(originalWebBlock, newWebBlockForImport);

        // From here on, every step takes only the clone, so each acts on the converted block
        // rather than on the source.
        ReactiveEspaceWebNodeMethodsProcessor.AssignTableRecordsOnSortActions(newWebBlockForImport);
        // Unused client actions and then unnecessary local variables are removed only after all
        // conversion steps have run, so their usage is judged on the converted clone.
        ReactiveEspaceWebNodeMethodsProcessor.RemoveUnusedClientActions(newWebBlockForImport);

        ReactiveEspaceWebNodeMethodsProcessor.RemoveUnnecessaryLocalVariables(newWebBlockForImport);

        ReactiveEspaceWebNodeMethodsProcessor.ReplaceUploadedFileStructureWithReference(newWebBlockForImport);

        ReactiveEspaceWebNodeMethodsProcessor.RemoveSortColumnMarkerExtendedProperties(newWebBlockForImport);

        // The three os tag name steps run last, in this order: containers, then placeholders, then
        // inline widgets.
        ReactiveEspaceWebNodeMethodsProcessor.ReplaceOsTagNameContainersWithAdvancedHTMLWidgets(newWebBlockForImport);

        ReactiveEspaceWebNodeMethodsProcessor.WrapOsTagNamePlaceholdersWithAdvancedHTMLWidgets(newWebBlockForImport);

        ReactiveEspaceWebNodeMethodsProcessor.WrapOsTagNameInlineWidgetsWithAdvancedHTMLWidgets(newWebBlockForImport);

        // The returned block is the same clone object that every step above has changed.
        return newWebBlockForImport;
    }

}

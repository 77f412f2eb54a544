/*
 * Runs the preparation of one traditional web screen as a fixed sequence of preparer routines, all
 * of which change the same WebScreen object in place.
 */
#nullable disable
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter.Commands;
using System.Collections.Generic;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    internal static class TraditionalEspaceWebScreenPreparer
    {
        // Runs the screen preparers in order: structural edits first, then the
        // Excel, Aggregates and SQL preparers over a shared context, then the
        // server-action run aggregator, and finally the IsLoadingScreen built-in.
        internal static void PrepareWebScreen(WebScreen target, MockAggregatorPresenter mockAggregator, ISet<ConvertedFlowKey> bundledFlows)
        {
            TraditionalEspaceWebNodeMethodsPreparer.PrepareScreenActionsAndPreparation(target);
            TraditionalEspaceWebNodeMethodsPreparer.PrepareCheckRoleExpression(target);
            TraditionalEspaceWebNodeMethodsPreparer.ResolveClientNameConflicts(target);
            TraditionalEspaceWebNodeMethodsPreparer.PrepareWidgets(target);
            TraditionalEspaceWebNodeMethodsPreparer.ReplaceSitePropertiesWithLocalVar(target);
            TraditionalEspaceWebNodeMethodsPreparer.ReplaceSessionVarWithDummy(target);
            TraditionalEspaceWebNodeMethodsPreparer.RemoveAjaxRefreshWidgetLogicArrows(target);
            TraditionalEspaceWebNodeMethodsPreparer.PrepareGetStaticEntityValue(target);
            TraditionalEspaceWebNodeMethodsPreparer.ReplaceOnNotifyInWBInstance(target);
            TraditionalEspaceWebNodeMethodsPreparer.CreatePostbackEventHandler(target);
            TraditionalEspaceWebNodeMethodsPreparer.RemoveEmailNodesFromScreenActions(target);
            TraditionalEspaceWebNodeMethodsPreparer.RemoveCommitTransactionFromScreenActions(target);

            TraditionalEspaceWebNodeMethodsPreparer.PrepareTableRecordsSortingActions(target);

            // The context is created only after every step that edits the screen directly. It
            // keeps its flow list from first use, so flows added after that would be missing from
            // the Excel, Aggregates, SQL and run-aggregation passes that share it.
            var ctx = new WebNodePreparerContext(target, mockAggregator);
            TraditionalEspaceWebNodeMethodsPreparer.PrepareExcelNodes(ctx);
            TraditionalEspaceWebNodeMethodsPreparer.PrepareAggregatesAndSQLNodes(ctx);
            // The caller's set is passed on as the same object, so the aggregator works on the set
            // the caller holds.
            ServerActionRunAggregator.AggregateConsecutiveServerActionRuns(ctx, bundledFlows);

            // This step takes the screen rather than the context, so it sees the screen's current
            // actions even if the earlier passes changed the flows.
            TraditionalEspaceWebNodeMethodsPreparer.PrepareIsLoadingScreenBuiltIn(target);
        }
    }
}

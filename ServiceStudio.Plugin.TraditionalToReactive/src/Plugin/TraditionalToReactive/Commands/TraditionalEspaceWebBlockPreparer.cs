using System.Collections.Generic;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Presenter.Commands;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    /// <summary>
    /// Runs the prepare-and-preload pipeline over WebBlock roots.
    /// </summary>
    static internal class TraditionalEspaceWebBlockPreparer
    {
        /// <summary>
        /// Prepare and preload a traditional web block.
        /// </summary>
        /// <remarks>
        /// Some specific reactive server actions run in a special way, and is not possible to bundle them:
        /// - GetStaticEntityValue and GetServerVarValue preparation must run, because afterwards 
        ///   the GetStaticEntityValue and GetServerVarValue don't exist anymore, only the Local Vars
        ///   and for these Local Vars the Reactive Server Actions don't exist.
        /// </remarks>
        static internal void PrepareWebBlock(WebBlock target, MockAggregatorPresenter mockAggregator, ISet<ConvertedFlowKey> bundledFlows)
        {
            TraditionalEspaceWebNodeMethodsPreparer.PrepareScreenActionsAndPreparation(target);
            TraditionalEspaceWebNodeMethodsPreparer.PrepareCheckRoleExpression(target);            
            TraditionalEspaceWebNodeMethodsPreparer.ResolveClientNameConflicts(target);
            TraditionalEspaceWebNodeMethodsPreparer.ReplaceAllBlockRuntimeIdExpressions(target);
            TraditionalEspaceWebNodeMethodsPreparer.PrepareWidgets(target);            
            TraditionalEspaceWebNodeMethodsPreparer.ReplaceSitePropertiesWithLocalVar(target);
            TraditionalEspaceWebNodeMethodsPreparer.ReplaceSessionVarWithDummy(target);
            TraditionalEspaceWebNodeMethodsPreparer.RemoveAjaxRefreshWidgetLogicArrows(target);
            // Runs before the server-action bundling below, because after this step the static
            // entity and server variable reads only exist as Local Vars, and those Local Vars have
            // no Reactive Server Actions that could be bundled.
            TraditionalEspaceWebNodeMethodsPreparer.PrepareGetStaticEntityValue(target);
            TraditionalEspaceWebNodeMethodsPreparer.ReplaceAllOnNotifiesWithEvent(target);
            TraditionalEspaceWebNodeMethodsPreparer.CreatePostbackEvent(target);		    
		    // Runs after the postback event is created, so that the handler member already exists
		    // when the espace-subrepository preparation looks for it.
		    TraditionalEspaceWebNodeMethodsPreparer.CreatePostbackEventHandler(target);	// Prepare member in order to be present in espace-subrepository preparation
            TraditionalEspaceWebNodeMethodsPreparer.RemoveEmailNodesFromScreenActions(target);		
            TraditionalEspaceWebNodeMethodsPreparer.RemoveCommitTransactionFromScreenActions(target);            
            TraditionalEspaceWebNodeMethodsPreparer.PrepareTableRecordsSortingActions(target);

            // The remaining steps take a shared context that carries the mock aggregator together
            // with the block.
            var context = new WebNodePreparerContext(target, mockAggregator);            
            TraditionalEspaceWebNodeMethodsPreparer.PrepareExcelNodes(context);
            TraditionalEspaceWebNodeMethodsPreparer.PrepareAggregatesAndSQLNodes(context);

            // Bundles runs of consecutive server action calls, and each bundled flow is added to
            // the caller-supplied set, so one set can be passed across several blocks to collect
            // every bundled flow.
            ServerActionRunAggregator.AggregateConsecutiveServerActionRuns(context, bundledFlows);
                        
            TraditionalEspaceWebNodeMethodsPreparer.PrepareIsLoadingScreenBuiltIn(target);
        }
    }
}

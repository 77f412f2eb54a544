/*
 * Converts the screen actions, Preparation, submit handling and exception handlers of a
 * traditional web screen or block into reactive client actions on the new node. It also repoints
 * references to web blocks at their migrated counterparts. ProcessPreparationAndScreenActions
 * creates client actions with the original action names and a client action named "Preparation".
 * ProcessSubmitActionsAndEventHandlers later finds those actions by name, so it needs the first
 * method to have run. Each new flow is built as a chain: every added node is placed into the first
 * outgoing link of the node added before it, starting from Start.
 */
using ServiceStudio.Clone;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using static ServiceStudio.Model.Variables;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.Plugin.NRWidgets;
using System;
using System.Linq;
using BridaNia.Model;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using Assign = ServiceStudio.Model.Nodes.Assign;
using Start = ServiceStudio.Model.Nodes.Start;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    internal static partial class ReactiveEspaceWebNodeMethodsProcessor
    {
        private const string DefaultMaxRecords = "50";
        private const string AdvancedHtmlContentPlaceholder = "content";

        /// <summary>
        /// For each reference web block in the original node, looks up its migrated key in
        /// MigratedElementsMap and the new reference through MigratedReferenceKeyMap. It finds the
        /// block with that original key among the new reference's web flows and redirects every
        /// reference to the old block there. Blocks with no map entry, or no matching new block,
        /// are left as they are.
        /// </summary>
        public static void UpdateWebBlockReferences(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode originalWebNode, AbstractWebInteractiveContentNode newWebNode, TraditionalEspacePreparer preProcess)
        {
            // Loops over a copied list, so replacing references inside the loop does not change
            // the sequence being walked.
            foreach (var webBlock in originalWebNode.GetAllChildWebBlocks().ToList())
            {
                if (webBlock is ReferenceWebBlock refBlock)
                {
                    ObjectKey? equivalentRef;
                    var originalKey = refBlock.OriginalKey;
                    // The block's grandparent supplies the reference key; the pair (reference key,
                    // block key) is the key used in the migration map.
                    var originalRefKey = refBlock!.Parent!.Parent!.ReferenceKey;
                    if (preProcess.MigratedElementsMap.TryGetValue((originalRefKey, originalKey), out equivalentRef))
                    {
                        // SingleOrDefault throws if more than one reference or block matches; the
                        // ?. chain yields null when nothing matches.
                        var newBlock = newWebNode
                            .OwnerESpace.References.SingleOrDefault(r => r.ReferenceKey == preProcess.MigratedReferenceKeyMap[originalRefKey])
                            ?.ReferenceNRWebFlows?.SelectMany(f => f.ReferenceWebBlocks)?.SingleOrDefault(rwb => rwb.OriginalKey == equivalentRef);

                        if (newBlock is not null)
                        {
                            newWebNode.OwnerESpace.ReplaceReferences(refBlock, newBlock?.AsAbstractObject());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the new node's first data action and rebuilds each traditional screen action as
        /// a client action with the same name, its inputs, its nodes and its local variables. It
        /// then turns Preparation into a client action named "Preparation", wired differently for
        /// screens and for blocks.
        /// </summary>
        internal static void ProcessPreparationAndScreenActions(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode originalWebNode, AbstractWebInteractiveContentNode newWebNode)
        {
            newWebNode.DataActions.FirstOrDefault()?.Delete();

            foreach (WebScreenAction screenActionTraditional in originalWebNode.ScreenActions.ToArray())
            {
                // Removing an existing action with the same name (ordinal compare) keeps the
                // rebuilt action as the one later name lookups find.
                newWebNode.ScreenActions.FirstOrDefault(a => string.Equals(a.Name, screenActionTraditional.Name, StringComparison.Ordinal))?.Delete();
                var newScreenAction = new ClientScreenActionFlow(newWebNode, screenActionTraditional.Name);
                foreach (var input in screenActionTraditional.InputParameters.ToArray())
                {
                    ObjectCloner.CloneObject(input, newScreenAction);
                }

                CloneAndLinkActionNodes(originalWebNode, newWebNode, screenActionTraditional, newScreenAction);
                // Locals are cloned after the nodes; variables used inside a data set go to the
                // screen or block instead of the action.
                CreateScreenVariables(screenActionTraditional, newScreenAction);
            }

            // Convert old screen Preparation into the new Data Action OnStart
            if (originalWebNode.Preparation != null)
            {
                // The name "Preparation" matters: CreateSubmitActionFlow and UpdatePostbackHandler
                // look this action up by that name.
                var newPrepareAction = new ClientScreenActionFlow(newWebNode, "Preparation");

                //If the destination is a Screen, we also need to create the IsLoading logic for the new preparation data action
                if (newWebNode is ServiceStudio.Model.NRNodes.WebScreen webScreen)
                {
                    // For screens, an OnStart data action reports readiness through a boolean
                    // Ready output, and its after-fetch event runs Preparation.
                    var dataPrepAction = new DataScreenActionFlow(webScreen, "OnStart");
                    // The first default output is removed so that Ready becomes the output
                    // assigned to False below.
                    dataPrepAction.OutputParameters.FirstOrDefault()?.Delete();

                    var outputReadyVar = new GenericOutputParameter(dataPrepAction, "Ready");
                    dataPrepAction.CreateStandardNodes();
                    var targetNode = dataPrepAction.Nodes.OfType<Start>().Single().Links.Single().TargetNode;
                    var assignIsLoading = new Assign(dataPrepAction);
                    // The Assign takes its position from the node it will precede, then gets a
                    // fixed Y.
                    EspaceUtils.CopyNodeCoordinates(targetNode, assignIsLoading, false);
                    assignIsLoading.Y = 3760;
                    new Assignment(assignIsLoading, dataPrepAction.OutputParameters.First().Name, "False");
                    // Links that reached the node after Start now reach the Assign, so the flow
                    // sets the output to False before continuing.
                    targetNode.ReplaceIncomingLinksWithNewNode(assignIsLoading);

                    outputReadyVar.Type = webScreen.OwnerESpace.GetBooleanType();
                    dataPrepAction.OnAfterFetch.Destination = newPrepareAction;

                    CloneAndLinkActionNodes(originalWebNode, newWebNode, originalWebNode.Preparation, newPrepareAction);
                    CreateOnStartReadyAssignment(newPrepareAction, outputReadyVar);
                }
                else if (newWebNode is ServiceStudio.Model.NRNodes.WebBlock newBlock)
                {
                    // Blocks get no Ready logic; Preparation runs both on initialize and whenever
                    // the block's parameters change.
                    newBlock.OnInitialize.Destination = newPrepareAction;
                    newBlock.OnParametersChanged.Destination = newPrepareAction;
                    CloneAndLinkActionNodes(originalWebNode, newWebNode, originalWebNode.Preparation, newPrepareAction);
                }
            }
        }

        /// <summary>
        /// Every screen action targeted by a non-Ajax submit widget gets a wrapper client action
        /// named with a Submit suffix, such as "Save" producing "SaveSubmit". The wrapper runs the
        /// rebuilt action, then the postback steps. Non-Ajax button and link OnClick handlers are
        /// moved from the rebuilt action to the wrapper. The finally block strips IsAjax metadata
        /// even if an exception occurs.
        /// </summary>
        internal static void ProcessSubmitActionsAndEventHandlers(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode originalWebNode, AbstractWebInteractiveContentNode newWebNode)
        {
            try
            {
                WebBlockCustomEvent? postbackEvent = null;
                if (newWebNode is ServiceStudio.Model.NRNodes.WebBlock newBlock)
                {
                    // Only blocks can have a Postback event; for screens it stays null, so no
                    // TriggerEvent nodes are added.
                    postbackEvent = newBlock.CustomEvents?.SingleOrDefault(e => e.Name == "Postback");
                }

                foreach (var screenActionTraditional in originalWebNode.ScreenActions.ToArray())
                {
                    // Skip if no non-Ajax submit widget targets the screen action
                    if (originalWebNode.AllWidgets.OfType<ServiceStudio.Model.WebWidgets.AbstractSubmitWidget>().Where(sw => sw.GetOnClickEvent().Destination == screenActionTraditional && !sw.GetOnClickEvent().IsAjax).IsEmpty())
                    {
                        continue;
                    }

                    var newScreenAction = new ClientScreenActionFlow(newWebNode, $"{screenActionTraditional.Name}Submit");
                    foreach (var input in screenActionTraditional.InputParameters.ToArray())
                    {
                        ObjectCloner.CloneObject(input, newScreenAction);
                    }

                    // Relies on ProcessPreparationAndScreenActions having created a client action
                    // with the same name; without one, no flow is built for the wrapper.
                    var equivalentAction = newWebNode.ScreenActions.FirstOrDefault(a => string.Equals(a.Name, screenActionTraditional.Name, StringComparison.Ordinal)) as ClientScreenActionFlow;
                    if (equivalentAction != null)
                    {
                        CreateSubmitActionFlow(originalWebNode, newWebNode, newScreenAction, equivalentAction, postbackEvent);
                    }

                    UpdateWidgetEventHandlers(newWebNode, equivalentAction!, newScreenAction);
                }

                // Handle PostbackHandler if exists
                if (newWebNode.ScreenActions.Any(a => a.Name == "PostbackHandler"))
                {
                    UpdatePostbackHandler(originalWebNode, newWebNode, postbackEvent);
                }
            }
            finally
            {
                RemoveIsAjaxMetadataFromWidgets(newWebNode);
            }
        }

        // Creates submit action flow with necessary nodes
        private static void CreateSubmitActionFlow(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode originalWebNode, AbstractWebInteractiveContentNode newWebNode,
            ClientScreenActionFlow newScreenAction, ClientScreenActionFlow equivalentAction, WebBlockCustomEvent? postbackEvent)
        {
            // Builds the chain Start, then Assign IsLoadingScreen = false when present, then the
            // rebuilt action, then TriggerEvent Postback when present, then Preparation when
            // present. Each node is inserted into the current node's first link, and node then
            // points to it.
            newScreenAction.CreateStandardNodes();
            AbstractNode node = newScreenAction.Nodes.OfType<Start>().Single();

            // Add IsLoadingScreen = false if variable exists
            if (originalWebNode.LocalVariables.Any(v => v.Name == "IsLoadingScreen" && v.Type == v.OwnerESpace.GetBooleanType()))
            {
                var assignIsLoading = new Assign(newScreenAction);
                new Assignment(assignIsLoading, "IsLoadingScreen", "false");
                FlowArrange.PlaceNodeInLink(node.Links.First(), assignIsLoading);
                node = assignIsLoading;
            }

            // Add execute client action
            var newExecuteClientAction = new ExecuteClientAction(newScreenAction, equivalentAction.Name)
            {
                Action = equivalentAction
            };
            FlowArrange.PlaceNodeInLink(node.Links.First(), newExecuteClientAction);
            // Each argument's value is set to its display name. The wrapper's inputs were cloned
            // with the same names, so inputs pass straight through.
            foreach (Argument arg in newExecuteClientAction.Arguments)
            {
                arg.SetValue(arg.DisplayName);
            }
            node = newExecuteClientAction;

            // Add trigger event if exists
            if (postbackEvent != null)
            {
                var triggerEventNode = new TriggerEvent(newScreenAction, postbackEvent.Name);
                triggerEventNode.Event = postbackEvent;
                FlowArrange.PlaceNodeInLink(node.Links.First(), triggerEventNode);
                node = triggerEventNode;
            }

            // Add Preparation action if exists
            if (originalWebNode.Preparation != null)
            {
                var prepareExecuteAction = new ExecuteClientAction(newScreenAction, "Preparation")
                {
                    Action = newWebNode.ClientActions.SingleOrDefault(sa => sa.Name == "Preparation")
                };
                // Preparation is the last step, so node is not advanced. Its Action is null if no
                // client action named "Preparation" exists.
                FlowArrange.PlaceNodeInLink(node.Links.First(), prepareExecuteAction);
            }
        }

        /// <summary>
        /// Only buttons and links whose IsAjax metadata is present and false are changed. A missing
        /// entry gives null, which does not equal false. Only OnClick handlers that point at the
        /// rebuilt action are redirected to the wrapper.
        /// </summary>
        private static void UpdateWidgetEventHandlers(AbstractWebInteractiveContentNode newWebNode, ClientScreenActionFlow equivalentAction, ClientScreenActionFlow newScreenAction)
        {
            foreach (CustomWidget widget in newWebNode.AllWidgets.OfType<CustomWidget>())
            {
                // Only buttons and links whose IsAjax metadata is false
                if (widget is ( Button or Link) &&
                    (widget.Metadata.SingleOrDefault(ep => ep.Name == "IsAjax") as BooleanMetadata)?.MetadataValue == false)
                {
                    var eventHandler = widget.EventHandlers.SingleOrDefault(e => e.Name == "OnClick");
                    if (eventHandler is not null && eventHandler.Destination == equivalentAction)
                    {
                        eventHandler.Destination = newScreenAction;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the PostbackHandler client action as Start, Assign IsLoadingScreen = false, then
        /// Preparation when it exists, then TriggerEvent Postback when there is a Postback event.
        /// Unlike the submit wrapper, here Preparation runs before the trigger, and the Assign is
        /// added without checking for the variable. Every block instance's Postback handler is then
        /// pointed at this action.
        /// </summary>
        private static void UpdatePostbackHandler(ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode originalWebNode, AbstractWebInteractiveContentNode newWebNode, WebBlockCustomEvent? postbackEvent)
        {
            var postbackHandlerFlow = newWebNode.ClientActions.SingleOrDefault(a => a.Name == "PostbackHandler");
            postbackHandlerFlow!.CreateStandardNodes();
            AbstractNode node = postbackHandlerFlow.Nodes.OfType<Start>().Single();

            // Add assign isLoading = false
            var lastAssign = new Assign(postbackHandlerFlow);
            new Assignment(lastAssign, "IsLoadingScreen", "false");
            FlowArrange.PlaceNodeInLink(node.Links.First(), lastAssign);
            node = lastAssign;

            // Add Preparation action if exists
            if (originalWebNode.Preparation != null)
            {
                var prepareExecuteAction = new ExecuteClientAction(postbackHandlerFlow, "Preparation")
                {
                    Action = newWebNode.ClientActions.SingleOrDefault(sa => sa.Name == "Preparation")
                };
                FlowArrange.PlaceNodeInLink(node.Links.First(), prepareExecuteAction);
                node = prepareExecuteAction;
            }

            // Add trigger event if exists
            if (postbackEvent != null)
            {
                var triggerEventNode = new TriggerEvent(postbackHandlerFlow, postbackEvent.Name);
                triggerEventNode.Event = postbackEvent;
                FlowArrange.PlaceNodeInLink(node.Links.First(), triggerEventNode);
                node = triggerEventNode;
            }

            // Update event handlers for web block instances
            foreach (WebBlockInstance blockInstance in newWebNode.AllWidgets.OfType<WebBlockInstance>().ToArray())
            {
                // SingleOrDefault throws if an instance has more than one handler for an event
                // named Postback.
                var eventHandler = blockInstance.CustomEventHandlers.SingleOrDefault(eh => eh.Event.Name == "Postback");
                if (eventHandler != null)
                {
                    eventHandler.Handler = postbackHandlerFlow;
                }
            }
        }

        /// <summary>
        /// Runs after UpdateWidgetEventHandlers has read IsAjax, then deletes that metadata from
        /// every button and link in the new node.
        /// </summary>
        private static void RemoveIsAjaxMetadataFromWidgets(AbstractWebInteractiveContentNode newWebNode)
        {
            foreach (CustomWidget widget in newWebNode.AllWidgets.OfType<CustomWidget>())
            {
                if (widget is (Button or Link))
                {
                    widget.Metadata.SingleOrDefault(ep => ep.Name == "IsAjax")?.Delete();
                }
            }
        }

        /// <summary>
        /// Clones the exception flow's nodes first, then its variables, and finally refreshes web
        /// destinations using the migration maps in preProcess.
        /// </summary>
        internal static void ProcessOnExceptionAction(ServiceStudio.Model.NRFlows.WebFlow newWebFlow, ServerFlowExceptionHandlingFlow originalOnException, FlowExceptionHandlingFlow newOnException, TraditionalEspacePreparer preProcess)
        {
            CloneAndLinkExceptionNodes(newWebFlow, originalOnException, newOnException);
            CreateExceptionVariables(originalOnException, newOnException);
            RefreshWebDestinationNodesInOnException(originalOnException, newOnException, preProcess);
        }

        /// <summary>
        /// A local variable referenced by any node inside a data set is cloned onto the enclosing
        /// screen or block. Every other variable is cloned onto the new client action.
        /// </summary>
        private static void CreateScreenVariables(WebScreenAction screenActionTraditional, ClientScreenActionFlow newScreenAction)
        {
            var variables = screenActionTraditional.LocalVariables;
            var screenActionTargetNode = newScreenAction;
            // The new action is expected to have an enclosing content node; the null-forgiving
            // operator assumes one is found.
            var dataSetTarget = screenActionTargetNode.FindParent<AbstractWebInteractiveContentNode>()!;
            foreach (var screenActionVariable in variables)
            {
                if (screenActionVariable.Referers.Any(n => n.IsInsideDataSet))
                {
                    ObjectCloner.CloneObject(screenActionVariable, dataSetTarget);
                }
                else
                {
                    ObjectCloner.CloneObject(screenActionVariable, screenActionTargetNode);
                }
            }
        }
    }
}

/*
 * Prepares a traditional web module for conversion to Reactive by rewriting model elements that
 * have no direct Reactive counterpart. Block OnNotify destinations are moved into custom event
 * handlers, and Postback events and handler actions can be added. SendEmail and CommitTransaction
 * nodes are swapped for placeholder Assign nodes. Unreferenced-by-migration referenced themes are
 * replaced with local mock themes, "Client" names are renamed, and BPT actions called from web
 * flows are wrapped in generated server actions. Each method works in place on the model passed to
 * it and shares no state with the others.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BridaNia.ObjectKeys;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.WebWidgetEvents;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using ServiceStudio.Model;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.PluginAPI;
using Activity = ServiceStudio.Model.Flows.Activity;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.ProcessNodes;
using static ServiceStudio.Model.ActivityElementActions;
using static ServiceStudio.Model.ProcessActions;
using Comment = ServiceStudio.Model.Nodes.Comment;
using Start = ServiceStudio.Model.Nodes.Start;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    internal static partial class TraditionalEspaceWebNodeMethodsPreparer
    {
        #region Conversion
        #region OnNotifyMigration

        /// <summary>
        /// Moves each block instance's OnNotify destination onto a custom event handler for the
        /// block's notify event, reusing a handler that already exists or creating one when the
        /// source block exposes that event.
        /// </summary>
        internal static void ReplaceOnNotifyInWBInstance(WebScreen originalWebScreen)
        {
            
            // Snapshot of the instances, so adding handlers while looping cannot disturb the
            // enumeration.
            var widgets = originalWebScreen.AllWidgets.OfType<WebBlockInstance>().ToArray();
            
            foreach(var wbInstance in widgets)
            {
                if (wbInstance.OnNotify?.Destination != null)
                {
                    var existingCustomEventHandler = wbInstance.CustomEventHandlers.FirstOrDefault(x => x.Event?.Name == NotifyEventName);
                    if (existingCustomEventHandler == null)
                    {
                        // No handler yet: look the event up on the source block; if the block does
                        // not provide it, OnNotify is left untouched.
                        var customEvent = (wbInstance.SourceWebBlock as ServiceStudio.Model.Interfaces.ICustomEventsProvider)?.CustomEvents?.FirstOrDefault(x => x?.Name == NotifyEventName);
                        if (customEvent != null)
                        {
                            existingCustomEventHandler = new CustomEventHandler(wbInstance) {
                                Event = customEvent,
                                Handler = wbInstance.OnNotify.Destination
                            };
                            
                            // Copies the OnNotify arguments onto the handler's arguments before
                            // the destination is cleared, so the values passed to the handler are
                            // kept.
                            ConvertWebDestination.MapDestinationArguments(existingCustomEventHandler.Arguments, wbInstance.OnNotify.Arguments);
                            
                            // Clearing the destination means the old OnNotify no longer targets
                            // the handler, leaving the custom event handler as the only route.
                            wbInstance.OnNotify.Destination = null;
                        }
                    }
                    else
                    {
                        // An existing handler has its target overwritten with the OnNotify
                        // destination.
                        existingCustomEventHandler.Handler = wbInstance.OnNotify.Destination;
                        
                        ConvertWebDestination.MapDestinationArguments(existingCustomEventHandler.Arguments, wbInstance.OnNotify.Arguments);
                        
                        wbInstance.OnNotify.Destination = null;
                    }
                    
                }
            }
            
        }
        #endregion 
        
        #region PostbackMigration
        internal static void CreatePostbackEvent(WebBlock target)
        {
            // The Postback event is created as optional, so instances of the block are not forced
            // to bind a handler.
            var postbackEvent = new WebBlockCustomEvent(target, "Postback")
            {
                IsMandatory = false,
            };
            
            target.CustomEvents.Add(postbackEvent);

        }
        
        internal static void CreatePostbackEventHandler(AbstractWebInteractiveContentNode target)
        {
            // Adds an empty screen action named "PostbackHandler" to the screen or block.
            var postbackHandler = new WebScreenAction(target, "PostbackHandler");
            
            target.ScreenActions.Add(postbackHandler);
        }
        #endregion 
        
        #region SendEmail
        internal static void RemoveEmailNodesFromScreenActions(AbstractWebInteractiveContentNode target)
        {
            foreach (var action in target.ScreenActions)
            {
                // ToList takes a snapshot, because replacing a node changes the action's Nodes
                // collection during the loop.
                foreach (var sendEmailNode in action.Nodes.OfType<SendEmail>().ToList())
                {
                    ReplaceWithAssignNode(
                        replacementLabel: "Replaced Email action",
                        commentText: "SendEmail not supported in Reactive,\nreplaced by empty Assign node.",
                        action: action,
                        node: sendEmailNode);
                }
            }
        }
        
        internal static void RemoveEmailNodesFromUserActions(ESpace espace)
        {
            foreach (var action in espace.UserActions)
            {
                // Same replacement as for screen actions, applied to every user action of the
                // module.
                foreach (var sendEmailNode in action.Nodes.OfType<SendEmail>().ToList())
                {
                    ReplaceWithAssignNode(
                        replacementLabel: "Replaced Email action",
                        commentText: "SendEmail not supported in Reactive,\nreplaced by empty Assign node.",
                        action: action,
                        node: sendEmailNode);
                }
            }
        }
        
        /// <summary>
        /// Applies the SendEmail replacement to process flows: the flows of Activity nodes plus
        /// activity and process callbacks, which are flows themselves.
        /// </summary>
        internal static void RemoveEmailNodesFromActivityFlows(ESpace espace)
        {
            // All the flows from espaces Activities
            var activityFlows = espace.GetAllChildrenOfType<AbstractNamedProcessActivity>()
                .OfType<ServiceStudio.Model.ProcessNodes.Activity>()
                .Select(activity => activity.Flow)
                .Where(flow => flow != null);

            // All the flows from espaces Activities Callbacks
            var activityCallbackFlows = espace.GetAllChildrenOfType<AbstractActivityCallback>();

            // All the flows from espaces Process Callbacks
            var processCallbackFlows = espace.GetAllChildrenOfType<AbstractProcessCallback>();

            // Concat with AbstractFlow puts the three sources into one sequence; ToList fixes it
            // before nodes are changed.
            foreach (var containerFlow in activityFlows.Concat<AbstractFlow>(activityCallbackFlows).Concat(processCallbackFlows).ToList())
            {
                foreach (var sendEmailNode in containerFlow.Nodes.OfType<SendEmail>().ToList())
                {
                    ReplaceWithAssignNode(
                        replacementLabel: "Replaced Email action",
                        commentText: "SendEmail not supported in Reactive,\nreplaced by empty Assign node.",
                        action: containerFlow,
                        node: sendEmailNode);
                }
            }
        }
        #endregion
        
        #region CommitTransaction
        /// <summary>
        /// Only ExecuteAction nodes whose target is a reference action keyed as CommitTransaction
        /// are replaced; other executed actions stay.
        /// </summary>
        internal static void RemoveCommitTransactionFromScreenActions(AbstractWebInteractiveContentNode target)
        {
            foreach (var action in target.ScreenActions)
            {
                foreach (var commitTransactionNode in action.Nodes.OfType<ExecuteAction>().ToList())
                {
                    if(commitTransactionNode.Action is ReferenceAction referenceAction && referenceAction.OriginalKey == FixedKeys.CommitTransaction)
                    {
                        // A null comment text means no note is placed next to the replacement.
                        ReplaceWithAssignNode(
                            replacementLabel: "Replaced CommitTransaction action",
                            commentText: null,
                            action: action,
                            node: commitTransactionNode);
                    }
                }
            }
        }
        #endregion
        
        /// <summary>
        /// Swaps a node for an empty Assign that keeps the node's disabled state and carries a
        /// label naming the removed node, e.g. "Replaced Email action: SendEmail1".
        /// </summary>
        private static void ReplaceWithAssignNode<TNode>(string replacementLabel, string commentText, AbstractFlow action, TNode node) where TNode : AbstractNode
        {
            var replacementNode = new Assign(action)
            {
                Label = replacementLabel + ": " + node.Name, // Action Name
                IsDisabled = node.IsDisabled,
            };

            node.ReplaceNode(replacementNode, true);
            
            // A comment is only created when text is given; a null or empty string adds no note.
            if (!string.IsNullOrEmpty(commentText))
            {
                var comment = new Comment(action);
                // The note sits 700 units to the right at the same height, e.g. a node at (200,
                // 100) gets its comment at (900, 100).
                comment.X = node.X + 700;
                comment.Y = node.Y;
                comment.Text = commentText;
            }
        }

        /// <summary>
        /// Replaces referenced themes that still have referers, are not in the converted-widgets
        /// table and have no migrated counterpart keyed by (module key, theme key), with local mock
        /// themes.
        /// </summary>
        public static void MockReferencedThemes(ESpace eSpace, Dictionary<(ObjectKey, ObjectKey), ObjectKey> migratedReferences)
        {
            var referenceThemesToBeMocked = eSpace.References
                .SelectMany(r => r.ReferenceThemes)
                .Where(b => !MigrationConstants.ConvertedWidgets.ContainsKey(b.OriginalKey)
                            && !b.Referers.CountEquals(0) 
                            && !migratedReferences.ContainsKey((b.Parent.ReferenceKey, b.OriginalKey))).ToList(); 

            // The "ToBeFixed" themes folder is only created when at least one theme needs mocking.
            if (!referenceThemesToBeMocked.IsNullOrEmpty())
            {
                ModelFolder foldering = new ModelFolder(eSpace, "ToBeFixed", ESpaceTreeFolder.Themes);
                
                foreach (var referenceTheme in referenceThemesToBeMocked)
                {
                    MockThemeAndUpdateReferers(eSpace, referenceTheme, foldering);
                }
            }
        }
        
        private static void MockThemeAndUpdateReferers(ESpace eSpace, ReferenceTheme referenceTheme, ModelFolder folder)
        {
            // The mock is named after module and theme, e.g. module "Base" and theme "Main" give
            // "Base_Main" with description "Mock of Base\Main", and copies the grid and width
            // settings.
            var mockTheme = new Theme(eSpace, referenceTheme.Parent.Name + "_" + referenceTheme.Name)
            {
                Folder = folder,
                Description = "Mock of " + referenceTheme.Parent.Name + "\\" + referenceTheme.Name,
                BaseTheme = referenceTheme.BaseTheme,
                UseGrid = referenceTheme.UseGrid,
                GridColumns = referenceTheme.GridColumns,
                GutterPercentage = referenceTheme.GutterPercentage,
                MinWidth =  referenceTheme.MinWidth,
                MaxWidth =  referenceTheme.MaxWidth,
                Public = true,
            };
           
            // The referers are copied first so the loop is unaffected if reassigning a theme
            // alters the referer list; referers of other types keep their reference.
            foreach (var referer in referenceTheme.Referers.ToList())
            {
                if (referer is Theme theme)
                {
                    theme.BaseTheme = mockTheme;
                }
                else if (referer is ReferenceTheme referenceThemeRef)
                {
                    referenceThemeRef.BaseTheme = mockTheme;
                }
                else if (referer is WebFlow webFlow)
                {
                    webFlow.Theme = mockTheme;
                }
                else if (referer is ESpace eSpaceRef)
                {
                    eSpaceRef.DefaultTheme = mockTheme;
                }
            }
        }
        
        /// <summary>
        /// Renames local variables, widgets, screen action locals and input parameters whose name
        /// equals "Client" in any letter case, appending "_changed" to the existing name, e.g.
        /// "client" becomes "client_changed".
        /// </summary>
        internal static void ResolveClientNameConflicts(AbstractWebInteractiveContentNode target)
        {            
            foreach (var localVariable in target.DirectChildren.OfType<LocalVariable>().ToArray())
            {
                if (string.Equals(localVariable.Name, "Client", StringComparison.OrdinalIgnoreCase))
                {
                    string newName = localVariable.Name + "_changed"; 
                    localVariable.SetName(newName);
                }
            }
            
            foreach (var widget in target.AllWidgets.ToArray())
            {
                if (string.Equals(widget.Name, "Client", StringComparison.OrdinalIgnoreCase))
                {
                    string newName = widget.Name + "_changed"; 
                    // Widgets are renamed through the generic Name property setter, unlike the
                    // variables and parameters which use SetName.
                    widget.SetPropertyValue(nameof(AbstractObject.Name), newName);
                }
            }
            
            foreach (var screenAction in target.ScreenActions.ToArray())
            {
                foreach (var localVariable in screenAction.LocalVariables.ToArray())
                {
                    if (string.Equals(localVariable.Name, "Client", StringComparison.OrdinalIgnoreCase))
                    {
                        string newName = localVariable.Name + "_changed"; 
                        localVariable.SetName(newName);
                    }
                }
                
                foreach (var inputParam in screenAction.InputParameters.ToArray())
                {
                    if (string.Equals(inputParam.Name, "Client", StringComparison.OrdinalIgnoreCase))
                    {
                        string newName = inputParam.Name + "_changed"; 
                        inputParam.SetName(newName);
                    }
                }
            }
        }

        /// <summary>
        /// Finds BPT actions called in web flows, builds one wrapper server action per distinct
        /// action and repoints every reference in the web flows from the BPT action to its wrapper.
        /// </summary>
        internal static void CreateAndReplaceBptActionWrappers(ESpace eSpace)
        {
            // Keyed by the action's object key, so an action called in many places gets a single
            // wrapper.
            var bptActionsUsedInBlocks = new Dictionary<ObjectKey, IExecuteActionTarget>();

            foreach (var flow in eSpace.WebFlows)
            {
                DetectBptActionsInWebFlow(flow, bptActionsUsedInBlocks);
            }

            // The BPT folder is only looked up or created when something was found.
            if (bptActionsUsedInBlocks.Count > 0)
            {
                ModelFolder folder = GetOrCreateBptFolder(eSpace);

                foreach (var kvp in bptActionsUsedInBlocks)
                {
                    var bptAction = kvp.Value;
                    var wrapperAction = CreateBptWrapperServerAction(eSpace, bptAction, folder);
                    
                    foreach (var flow in eSpace.WebFlows)
                    {
                        // Every object in every web flow is checked, not just the nodes where the
                        // action was detected, so all references are redirected.
                        flow.DoForSelfAndAllChildren(obj =>
                        {
                            if (obj is IReferer referer && referer.ReferedObjects.Contains(bptAction as AbstractObject))
                            {
                                referer.ReplaceReferences(bptAction as AbstractObject, wrapperAction);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Collects BPT calls from the top-level nodes of each screen or block's preparation and
        /// screen actions, and from the flow's exception handler.
        /// </summary>
        private static void DetectBptActionsInWebFlow(WebFlow flow, Dictionary<ObjectKey, IExecuteActionTarget> usedBptActions)
        {
            foreach (var widget in flow.Nodes.OfType<AbstractWebInteractiveContentNode>())
            {
                if (widget.Preparation != null)
                {
                    foreach (var executeAction in widget.Preparation.Nodes.OfType<ExecuteAction>())
                    {
                        AddBptActionIfMatch(executeAction, usedBptActions);
                    }
                }

                foreach (var screenAction in widget.ScreenActions)
                {
                    foreach (var executeAction in screenAction.Nodes.OfType<ExecuteAction>())
                    {
                        AddBptActionIfMatch(executeAction, usedBptActions);
                    }
                }
            }

            if (flow.FlowExceptionHandler != null)
            {
                foreach (var executeAction in flow.FlowExceptionHandler.Nodes.OfType<ExecuteAction>())
                {
                    AddBptActionIfMatch(executeAction, usedBptActions);
                }
            }
        }

        private static void AddBptActionIfMatch(ExecuteAction executeAction, Dictionary<ObjectKey, IExecuteActionTarget> usedBptActions)
        {
            var target = executeAction.Action;
            // Only LaunchProcess, StartActivity and CloseActivity targets count as BPT actions.
            var containsBptAction = target is LaunchProcess or StartActivity or CloseActivity;

            if (containsBptAction)
            {
                var key = ((target as AbstractObject)!).Key;
                // TryAdd keeps the first entry for a key, so later calls to the same action are
                // ignored.
                usedBptActions.TryAdd(key, executeAction.Action);
            }
        }
        
        /// <summary>
        /// Reuses a server actions folder named "BPT" if one exists, so repeated runs do not add
        /// more folders.
        /// </summary>
        private static ModelFolder GetOrCreateBptFolder(ESpace eSpace)
        {
            const string folderName = "BPT";
            var folder = eSpace.Folders.Where(f => f.ESpaceTreeFolder == ESpaceTreeFolder.ServerActions && f.Name == folderName).FirstOrDefault();
            folder ??= new ModelFolder(eSpace, folderName, ESpaceTreeFolder.ServerActions);
            return folder;
        }

        /// <summary>
        /// Builds a server action named after the BPT action plus "ServerAction", e.g.
        /// "LaunchOrder" gives "LaunchOrderServerAction", that mirrors its parameters and calls it.
        /// </summary>
        private static UserAction CreateBptWrapperServerAction(ESpace eSpace, IExecuteActionTarget originalAction, ModelFolder folder)
        {
            var name = (originalAction as AbstractObject)!.Name;
            var wrapperName = name + "ServerAction";
            var bptWrapperAction = new UserAction(eSpace, wrapperName){
                Folder = folder,
            };

            bptWrapperAction.CreateStandardNodes();
            // Single throws unless Start has exactly one outgoing link after the standard nodes
            // are created.
            var start = bptWrapperAction.Nodes.OfType<Start>().First();
            // The node Start pointed to is kept so the new call can be chained in before it.
            var secondNode = start.Links.Single().TargetNode;
            
            // Remove link from start to second node
            start.Links.ToArray().Apply(link => link.Delete());
            
            // Get input parameters of original action
            var inputParams = new List<GenericInputParameter>();
            // The wrapper's input parameters are collected into inputParams so they can be bound
            // to the call's arguments below.
            var bptInputParameters = GetInputParametersByAction(originalAction);
            if (bptInputParameters != null)
            {
                AddInputParameters(bptInputParameters, bptWrapperAction, inputParams);
            }

            // Get output parameters of the original Bpt action
            var outputParams = new List<GenericOutputParameter>();
            // Output parameters are gathered the same way, and their count decides whether an
            // Assign step is needed.
            var bptOutputParameters = GetOutputParametersByAction(originalAction);
            if (bptOutputParameters != null)
            {
                AddOutputParameters(bptOutputParameters, bptWrapperAction, outputParams);
            }
                
            var executeAction = new ExecuteAction(bptWrapperAction, name)
            {
                Action = originalAction
            };
            
            foreach (var inputParam in inputParams)
            {
                // Arguments are matched by parameter name, and each is set to the wrapper
                // parameter of that name, so wrapper input X is passed straight to argument X.
                var matchingArg = executeAction.Arguments.FirstOrDefault(a => a.Parameter?.Name == inputParam.Name);

                if (matchingArg != null)
                {
                    matchingArg.SetValue(inputParam.Name);
                }
            }
            
            // Create an Assign node after call 
            if (outputParams.Count > 0)
            {
                var assign = new Assign(bptWrapperAction)
                {
                    Label = "SetOutputs"
                };
                
                // Both nodes are inserted in front of the kept node with the same shift,
                // executeAction first and then assign.
                EspaceUtils.InsertNodeWithShift(executeAction, bptWrapperAction, secondNode, 2000);
                EspaceUtils.InsertNodeWithShift(assign, bptWrapperAction, secondNode, 2000);

                // Relinked from the far end backwards so the flow runs Start, then the BPT call,
                // then SetOutputs, then the kept node.
                secondNode.ReplaceIncomingLinksWithNewNode(assign);
                assign.ReplaceIncomingLinksWithNewNode(executeAction);
                executeAction.ReplaceIncomingLinksWithNewNode(start);

                foreach (var outputParam in outputParams)
                {
                    // Each output is copied from the call result, e.g. output ProcessId is set to
                    // "LaunchOrder.ProcessId".
                    var assignment = new Assignment(assign);
                    assignment.SetVariable(outputParam.Name);
                    assignment.SetValue($"{executeAction.Name}.{outputParam.Name}");
                }
            }
            else
            {
                // With no outputs, only the call is inserted and linked between Start and the kept
                // node.
                EspaceUtils.InsertNodeWithShift(executeAction, bptWrapperAction, secondNode, 2000);
                
                // Point start -> executeAction -> end
                secondNode.ReplaceIncomingLinksWithNewNode(executeAction);
                executeAction.ReplaceIncomingLinksWithNewNode(start);
            }
            return bptWrapperAction;
        }
        #endregion Conversion
    }
}

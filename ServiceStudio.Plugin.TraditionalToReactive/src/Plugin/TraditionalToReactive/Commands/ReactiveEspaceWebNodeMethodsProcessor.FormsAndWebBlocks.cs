/*
 * Post-processes a converted screen or web block after widget conversion, working on both the
 * original node and its reactive counterpart. ProcessPopupEditorWebBlocks finds instances of a
 * popup editor block from the migration reference. For each one it rebuilds the placeholder link's
 * destination from the original submit widget's on-click event, and rewires the Notify handler so
 * GetNotifyMessage calls become reads of a Message input parameter. ProcessForms adds a
 * FormDependencies block instance to web-flow screens whose original holds a Form, directly or
 * through nested web blocks, as found by the recursive HasFormsIncludingWebBlocks.
 * ProcessConvertedWidgetPlaceholders applies mapped placeholder renames and child widgets to block
 * instances whose source key has a widget field mapping.
 */
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.WebWidgets;
using BridaNia.Model;
using NetRef = ServiceStudio.Model.NewRuntime;
using NRNodes = ServiceStudio.Model.NRNodes;
using NRFlows = ServiceStudio.Model.NRFlows;
using NRWebWidgets = ServiceStudio.Model.NRWebWidgets;
using Link = ServiceStudio.Plugin.NRWidgets.Link;
using Form = ServiceStudio.Plugin.Widgets.Form;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using ServiceStudio.Conversions;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    /// <summary>
    /// This class is used to process parts of the webnode that are not convenient to be processed by the widget processors
    /// </summary>
    internal static partial class ReactiveEspaceWebNodeMethodsProcessor
    {
        /// <summary>
        /// For every instance of the migration popup editor block, imports the destination of the original link into
        /// the converted link and makes the notify handler receive the message as an input parameter.
        /// </summary>
        /// <param name="originalWebNode"></param>
        /// <param name="newWebNode"></param>
        /// <param name="preProcess"></param>
        internal static void ProcessPopupEditorWebBlocks(
            AbstractWebInteractiveContentNode originalWebNode, NRNodes.AbstractWebInteractiveContentNode newWebNode,
            TraditionalEspacePreparer preProcess
        )
        {
            // Resolves the popup editor through three nested lookups: the reference by name, then
            // the flow, then the block. If any level is missing, the ?. chain yields null and
            // nothing below runs.
            NetRef.ReferenceWebBlock popupEditor = newWebNode.OwnerESpace.References.FirstOrDefault(rf => rf.Name == "BridaNiaReactiveMigration")?
                                                             .ReferenceNRWebFlows?.FirstOrDefault(f => f.Name == ConvertWebDestinationConstants.Flows.SubmitBlockWebFlowName)?
                                                             .ReferenceWebBlocks?.FirstOrDefault(b => b.Name == ConvertWebDestinationConstants.WebBlocks.PopUpEditor);

            if (popupEditor != null)
            {
                // ToArray snapshots the matching instances so that the destination imports and
                // node deletions in the loop body don't disturb the enumeration.
                foreach (var block in newWebNode.AllWidgets.OfType<NRWebWidgets.WebBlockInstance>()
                                                           .Where(w => w.SourceWebBlock == popupEditor)
                                                           .ToArray())
                {
                    // Only the first Link inside the first placeholder is used. If there is no
                    // placeholder or no Link, the destination import is skipped, but the Notify
                    // rewiring below still runs.
                    var placeHolder = block.PlaceholderArguments.FirstOrDefault()?.ChildWidgets?.OfType<Link>()
                        .FirstOrDefault();

                    // Takes the first input argument whose expression references a custom widget,
                    // then that widget. Its name is the key for finding the matching widget in the
                    // original node.
                    NRWebWidgets.CustomWidget widget = block.InputArguments
                        .FirstOrDefault(arg => arg.Value?.ReferedObjects.OfType<NRWebWidgets.CustomWidget>().Any() ?? false)?
                        .Value?.ReferedObjects?.OfType<NRWebWidgets.CustomWidget>().FirstOrDefault();

                    if (widget != null && placeHolder != null)
                    {
                        // Matching is by name only, so if names repeat, the first original widget
                        // with that name is used.
                        AbstractWidget originalWidget = originalWebNode.AllWidgets.FirstOrDefault(w => w.Name == widget.Name);

                        if (originalWidget != null)
                        {
                            // Only submit widgets carry an on-click event whose destination and
                            // arguments can be transferred. Other widget kinds are left untouched.
                            var originalLink = originalWidget as AbstractSubmitWidget;

                            if (originalLink != null)
                            {
                                // The placeholder Link is cast to a custom widget to reach its
                                // default event, which is the event that receives the imported
                                // destination.
                                var eventHandler = ((NRWebWidgets.CustomWidget)placeHolder).DefaultCustomEvent;

                                // Import receives three callbacks: one assigns the converted
                                // destination, one maps the original on-click arguments onto the
                                // handler's arguments, and one clears the destination. It is also
                                // given the original destination and the preprocessor.
                                ConvertWebDestination.Import(
                                    placeHolder,
                                    destination => eventHandler.Destination = (IClientSideDestination)destination,
                                    () => ConvertWebDestination.MapDestinationArguments(eventHandler.Arguments, originalLink.GetOnClickEvent().Arguments),
                                    () => eventHandler.Destination = null,
                                    originalLink.GetOnClickEvent().Destination,
                                    preProcess);
                            }
                        }
                    }

                    // SingleOrDefault means a block with more than one handler named Notify throws
                    // instead of picking one.
                    CustomEventHandler notifyHandler = block.CustomEventHandlers.SingleOrDefault(ceh => ceh.Name == "Notify");

                    // Rewiring applies only when the handler is a client screen action flow.
                    if (notifyHandler != null && notifyHandler.Handler is NRFlows.ClientScreenActionFlow handlerFlow)
                    {
                        // Reuses an existing Message input if there is one. Otherwise it adds a
                        // Text parameter named Message, so running this again doesn't create a
                        // duplicate.
                        IInputParameter messageParameter = handlerFlow.InputParameters.FirstOrDefault(p => p.Name == "Message")
                            ?? ((IInputOrReferenceParametersProvider<IInputParameter>)notifyHandler.Handler)
                                .AddNewParameter("Message", BasicTypes.GetTextType(newWebNode.OwnerESpace));

                        // Brings the custom event's arguments in line with the handler's
                        // parameters, which may now include the Message input.
                        notifyHandler.SyncCustomEventArgumentsIfNeeded();

                        // Snapshot of the GetNotifyMessage calls, because each one is deleted
                        // inside this loop.
                        foreach (ExecuteAction call in handlerFlow.Nodes.OfType<ExecuteAction>()
                                                                  .Where(ea => ea.Action?.AsAbstractObject.Name == "GetNotifyMessage")
                                                                  .ToArray())
                        {
                            // Every expression in the flow that refers to the call is redirected
                            // to the Message parameter before the call is deleted. This leaves no
                            // expression pointing at the removed node.
                            handlerFlow.DoForSelfAndAllChildren(o =>
                            {
                                if (o is AbstractExpression expression && expression.ReferedObjects.Contains(call))
                                    expression.ReplaceReferences(call, (AbstractObject)messageParameter);
                            });

                            call.Delete();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Recursively checks a widget owner and the web blocks it instantiates for Form widgets.
        /// processedWebBlocks is shared across the recursion, so each source block is visited once,
        /// which also stops blocks that instantiate each other from looping. Example: screen S has
        /// no Form and holds block A, which holds block B containing a Form. A is added and
        /// checked, then the recursive call on A adds B, finds its Form and returns true.
        /// </summary>
        private static bool HasFormsIncludingWebBlocks(
            IWidgetOwner widgetOwner,
            HashSet<WebBlock>? processedWebBlocks = null
        )
        {
            processedWebBlocks ??= new();

            if (widgetOwner.AsAbstractObject.GetAllChildrenOfType<Form>().Any())
                return true;

            foreach (WebBlockInstance blockInstance in widgetOwner.AsAbstractObject.GetAllChildrenOfType<WebBlockInstance>())
            {
                // Skips instances whose source isn't a WebBlock, and blocks already checked.
                if (blockInstance.SourceWebBlock is not WebBlock sourceBlock ||
                    processedWebBlocks.Contains(sourceBlock))
                    continue;

                processedWebBlocks.Add(sourceBlock);

                if (sourceBlock.GetAllChildrenOfType<Form>().Any())
                    return true;

                // Descends into blocks nested inside this block. The shared set keeps the
                // traversal finite.
                if (HasFormsIncludingWebBlocks(sourceBlock, processedWebBlocks))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// When an eSpace has a screen with a Form widget, either directly or inherited from a
        /// web block, the migration adds a <c>FormDependencies</c> web block instance pointing at
        /// the migration espace.
        /// </summary>
        /// <param name="originalWebScreen"></param>
        /// <param name="newScreen"></param>
        internal static void ProcessForms(WebScreen originalWebScreen, NRNodes.WebScreen newScreen)
        {
            // Screens with no Form anywhere in their widget tree or nested blocks are left
            // unchanged.
            if (!HasFormsIncludingWebBlocks(originalWebScreen))
                return;

            // Only screens belonging to a web flow get the block instance.
            if (newScreen.FindParent<NRFlows.WebFlow>() is null)
                return;

            // Searches every flow of the migration reference for the FormDependencies block. If
            // the reference is absent, the ?. chain yields null and the method returns.
            NetRef.ReferenceWebBlock? formDependenciesWebBlock
                = newScreen.OwnerESpace.References
                           .FirstOrDefault(r => r.Name == "BridaNiaReactiveMigration")?
                           .ReferenceNRWebFlows.SelectMany(f => f.ReferenceWebBlocks)
                           .FirstOrDefault(b => b.Name == "FormDependencies");

            if (formDependenciesWebBlock is null)
                return;

            // The constructor receives the screen as owner. The source block is assigned
            // afterwards so the instance points at FormDependencies.
            var blockInstance = new NRWebWidgets.WebBlockInstance(newScreen, null);
            blockInstance.SourceWebBlock = formDependenciesWebBlock;
        }

        /// <summary>
        /// Applies widget placeholder renames on converted screens and adds child widgets that were
        /// inline in the original and don't exist in the converted widget.
        /// </summary>
        internal static void ProcessConvertedWidgetPlaceholders(NRNodes.WebScreen newScreen)
        {
            // Collect first: mutating widget placeholders/`InputArguments` alters the widget tree and invalidates
            // `DoForSelfAndAllChildren`.
            var instances = new List<(NRWebWidgets.WebBlockInstance block, MigrationConstants.WidgetFieldMappings mapping)>();
            // Gathers every block instance whose referenced source block's original key has an
            // entry in the widget field mappings, paired with that mapping.
            newScreen.DoForSelfAndAllChildren(o =>
            {
                if (o is NRWebWidgets.WebBlockInstance block &&
                    block.SourceWebBlock is NetRef.ReferenceWebBlock refWb &&
                    MigrationConstants.OUIWidgetFieldMappings.TryGetValue(refWb.OriginalKey, out var mapping))
                {
                    instances.Add((block, mapping));
                }
            });

            foreach (var (block, mapping) in instances)
            {
                // For each collected block, placeholder renames are applied first, and then
                // missing child widgets are added from the same mapping.
                WidgetFieldMapper.ApplyPlaceholderRenames(block, mapping);
                WidgetFieldMapper.ApplyPlaceholderChildWidgets(block, mapping);
            }
        }
    }
}

using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using static ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.NRNodes;
using static ServiceStudio.Model.NRWebWidgetEvents;
using static ServiceStudio.Model.NRWebWidgets;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.Model.PropertyDescriptors;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgetEvents;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using BridaNia.ObjectKeys;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using NRContainer = ServiceStudio.Plugin.NRWidgets.Container;
using TWComboBox = ServiceStudio.Model.WebWidgets.ComboBox;
using TWContainer = ServiceStudio.Model.WebWidgets.Container;
using TWWebInteractiveContentNode = ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode;
using NRWebInteractiveContentNode = ServiceStudio.Model.NRNodes.AbstractWebInteractiveContentNode;
using IExecutableWebDestinationWithNoOutputs = ServiceStudio.Model.Interfaces.IExecutableWebDestinationWithNoOutputs;
using IClientSideDestination = ServiceStudio.Model.Interfaces.IClientSideDestination;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    /// <summary>
    /// Processes the converted Reactive Widgets and Flow Event Handlers and adds them to the Reactive Web node
    /// Contains specific methods for converting Actions and Events inside Reactive Preparations
    /// </summary>
    static partial class ReactiveEspaceWebNodeMethodsProcessor
    {
        #region Container
        internal static void ProcessContainerWidgets(TWWebInteractiveContentNode originalWebNode, NRWebInteractiveContentNode newWebNode, TraditionalEspacePreparer preProcess)
        {
            var convertedContainers = newWebNode.GetAllChildrenOfType<NRContainer>().ToArray();
            foreach (var container in convertedContainers)
            {
                var originalKeyValue = (container.Metadata.FirstOrDefault(metadata => metadata.Name == "OriginalObjectKey") as TextMetadata)?.MetadataValue;

                if (originalKeyValue != null)
                {
                    var originalKey = ObjectKey.Parse(originalKeyValue);
                    // Single throws when no traditional container or more than one carries the
                    // key, so each key must identify exactly one container in the original node.
                    TWContainer? containerTraditional = originalWebNode.GetAllChildrenOfType<TWContainer>()?.Where(x => x.Key == originalKey).Single();
                    if (containerTraditional != null)
                    {
                        if (containerTraditional.OnClick?.Destination != null)
                        {
                            // Reuses an existing onclick event so that a second run does not add a
                            // duplicate.
                            var extendedEvent = container.ExtendedEvents.FirstOrDefault(e => e.EventName == "onclick") 
                                ?? new ExtendedEvent(container) { EventName = "onclick" };

                            // Import receives callbacks for setting the handler, for mapping the
                            // arguments and for deleting the handler, so that it can undo the
                            // handler on its own path.
                            ConvertWebDestination.Import(container, newDestination => extendedEvent.Handler = (IExecutableWebDestinationWithNoOutputs)newDestination, () => ConvertWebDestination.MapDestinationArguments(extendedEvent.Arguments, containerTraditional.OnClick.Arguments), () => extendedEvent.Handler?.AsAbstractObject.Delete(), containerTraditional.OnClick.Destination, preProcess);
                        }
                    }
                    // Runs even when no original container was found, so the marker metadata never
                    // stays on the converted widget.
                    RemoveOriginalKeyMetadata(container);
                }
            }
        }
        #endregion

        #region ComboBox
        internal static void ProcessDropDownOnChange(TWWebInteractiveContentNode originalWebNode, NRWebInteractiveContentNode newWebNode, TraditionalEspacePreparer preProcess)
        {
            var convertedComboBoxes = newWebNode.GetAllChildrenOfType<NRWidgets.Dropdown>().ToArray();
            foreach (var comboBox in convertedComboBoxes)
            {
                var originalKeyValue = (comboBox.Metadata.FirstOrDefault(metadata => metadata.Name == "OriginalObjectKey") as TextMetadata)?.MetadataValue;

                if (originalKeyValue != null)
                {
                    var originalKey = ObjectKey.Parse(originalKeyValue);
                    // Same uniqueness rule as for containers: Single throws unless exactly one
                    // combo box matches the key.
                    TWComboBox? comboBoxTraditional = originalWebNode.GetAllChildrenOfType<TWComboBox>()?.Where(x => x.Key == originalKey).Single();
                    if (comboBoxTraditional != null)
                    {
                        if (comboBoxTraditional.OnChange?.Destination != null)
                        {
                            // Looks up the OnChange handler by name and creates it only when it is
                            // missing.
                            var eventHandler = comboBox.EventHandlers.FirstOrDefault(eh => eh.Name == "OnChange") ?? new ServiceStudio.Model.NRWebWidgetEvents.EventHandler(comboBox, "OnChange");

                            ConvertWebDestination.Import(comboBox, newDestination => eventHandler.Destination = (IClientSideDestination)newDestination, () => ConvertWebDestination.MapDestinationArguments(eventHandler.Arguments, comboBoxTraditional.OnChange.Arguments), () => eventHandler.Destination?.Delete(), comboBoxTraditional.OnChange.Destination, preProcess);
                        }
                    }
                    // Removes the marker metadata once the combo box has been handled.
                    RemoveOriginalKeyMetadata(comboBox);
                }
            }
        }
        #endregion

        #region Helpers for Widgets
        static void RemoveOriginalKeyMetadata(AbstractNonReferenceWidget widget)
        {
            // Only the first matching metadata entry is deleted.
            widget.Metadata.FirstOrDefault(metadata => metadata.Name == "OriginalObjectKey")?.Delete();
        }
        #endregion

        #region Reactive Preparations

        /// <summary>
        /// It adds a Data Source in preparations and a Fetch Entity element at the end with a Refresh Node after that
        /// </summary>
        static WebScreenDataSet AddFetchEntityAndRefreshNodeAtTheEnd(NRWebInteractiveContentNode newWebNode, AbstractEntity entityNR, ClientScreenActionFlow preparation)
        {
            // The data set is named "Get" plus the entity's plural name, and Fetch is set to AtStart
            // so that it loads without an explicit call.
            var dataSetNR = new WebScreenDataSet(newWebNode, "Get" + entityNR.GetPrettyNamePlural(), false)
            {
                Fetch = BridaNia.Model.Implementation.Enumerations.DataSourceFetch.AtStart
            };
            _ = new DataSetOperations.AddSource(new DataTable(dataSetNR), entityNR);

            var refreshQuery = new RefreshQuery(preparation)
            {
                Target = dataSetNR
            };

            // Assumes the preparation has an End. With no End, the next two calls receive null.
            var end = preparation.Nodes.OfType<End>().FirstOrDefault();
            EspaceUtils.CopyNodeCoordinates(end, refreshQuery, true);
            // Incoming links of the End are moved to the refresh node, which puts it at the end of
            // the flow, just before the End.
            end.ReplaceIncomingLinksWithNewNode(refreshQuery);

            return dataSetNR;
        }

        /// <summary>
        /// Copy all arguments from the original ExecuteAction to the new Flow EspaceExecuteAction
        /// Also <paramref name="executeActionsToConvert"/> import record actions node mappings
        /// <paramref name="executeActionsToConvert"/> list of ExecuteAction to be converted in combination to its AbstractExecuteAction that will be added/update the flow
        /// </summary>
        [SuppressMessage("Major Bug", "S2259:Null pointers should not be dereferenced", Justification = "executeActionsToConvert checked at method start")]
        internal static void CopyExecuteActionArgumentsAndMappings(List<(ExecuteAction, AbstractExecuteAction)>? executeActionsToConvert)
        {
            // A null or empty list is a no-op.
            if (executeActionsToConvert is null || executeActionsToConvert.Count == 0) { return; }
            foreach (var (actionTraditional, actionNR) in executeActionsToConvert)
            {
                actionNR.SetName(actionTraditional.Name);

                EspaceUtils.CopyNodeCoordinates(actionTraditional, actionNR, false);

                // Actions without input parameters keep only their copied name and coordinates.
                if (actionNR?.Action?.InputParameters is null || actionNR?.Action?.InputParameters.Count() == 0)
                {
                    continue;
                }
                // look for missing Input with mappings
                foreach (var inputParam in actionNR.Action.InputParameters.ToArray())
                {
                    // Arguments are matched by display name, so renamed inputs are left unmapped,
                    // and an argument with no value is skipped.
                    var arg = actionTraditional.Arguments.FirstOrDefault(arg => arg.DisplayName == inputParam.DisplayName);
                    if (arg != null && arg.Value != null)
                    {
                        var dstArg = actionNR.Arguments.OfType<Argument>().FirstOrDefault(a => a.DisplayName == inputParam.DisplayName);

                        // Value can be a simple Argument (inputV1 = "value"), a RecordLiteral (InputV1 = RecordLiteral { atribute = "value" } ) or a ListLiteral (InputV1 = ListLiteral {RecordLiteral { atribute = "value" }})
                        if (arg.Value is Expressions.RecordLiteralExpression recordArg && dstArg != null)
                        {
                            CopyRecordLiteralExpression(recordArg, dstArg);
                        }
                        else if (arg.Value is Expressions.ListLiteralExpression listArg && dstArg != null)
                        {
                            CopyListLiteralExpression(listArg, dstArg);
                        }
                        else
                        {
                            actionNR.Arguments.SetArgumentValue(inputParam, arg.Value.GetText());
                        }

                        // copy marashaling mappings
                        var dstTypeConversion = actionNR.Arguments.OfType<Argument>().FirstOrDefault(a => a.DisplayName == inputParam.DisplayName)?.ValueTypeConversion;
                        var attributeMappings = arg?.ValueTypeConversion?.AttributesMappings;

                        if (dstTypeConversion != null && attributeMappings != null && !attributeMappings.CountEquals(0))
                        {
                            // using a array to avoid "collection being modified while being iterated" issues
                            var sourceAttribute = attributeMappings.ToArray();
                            foreach (var sourceMapping in sourceAttribute)
                            {
                                // original it's ORIG.attrA -> NAT.attrA
                                // while the new conversion looks like ORIG.attrA -> NAT.attrA[list->Record]
                                if (sourceMapping?.SourceValue?.Value != null && sourceMapping.TargetValue?.Value != null)
                                {
                                    // Mappings are paired by the text of their target value, and
                                    // only the source side of the matching target mapping is
                                    // overwritten. Targets with no match are ignored.
                                    var oldMapping = dstTypeConversion.AttributesMappings.FirstOrDefault(dstMapping => dstMapping.TargetValue?.Value != null && dstMapping.TargetValue.Value.GetText() == sourceMapping.TargetValue.Value.GetText());
                                    oldMapping?.SourceValue?.SetValue(sourceMapping.SourceValue.Value.GetText());
                                }
                            }
                        }
                    }
                }
            }
        }

        static IExpressionPropertyDescriptor GetValuePropertyDescriptor(AbstractObject target)
        {
                // List items and arguments each store their value through a different property
                // descriptor, so the literal must be attached with the right one.
                return (target is ListLiteralItem)
                    ? ListLiteralItem.ValuePropertyDescriptor
                    : Argument.ValuePropertyDescriptor;
        }

        /// <summary>
        /// Copy the fields of one RecordLiteral to the incoming AbstructObj target
        /// This method is used when copying RecordTO types, a mapping for a record attribute inside a RecordLiteral
        /// </summary>
        internal static void CopyRecordLiteralExpression(Expressions.RecordLiteralExpression source, AbstractObject target)
        {
            // this is a weird case, we have a RecordLiteral inside something that requires an RecordLiteral Expression
            // since we are copying a destination argument that already has a RecordLiteral with a filled/configured field, we have to straglerly copy its values AND not touch its fields
            // when creating the RecordLiteral inside a RecordLiteral, the UpdateField method will copy the defintion of its fields. Same for ListLiterals updating their items

            var newRecordLiteral = new Expressions.RecordLiteralExpression(target, GetValuePropertyDescriptor(target));
            foreach (var sourceField in source.Fields)
            {
                if (sourceField.Value != null)
                {
                    var targetField = newRecordLiteral.Fields.FirstOrDefault(f => string.Equals(f.AttributeName, sourceField.AttributeName, StringComparison.Ordinal));
                    targetField?.SetValue(sourceField.Value.GetText());
                }
            }
        }

        /// <summary>
        /// Copy the items of one ListLiteral to the incoming AbstructObj target
        /// This method is used when copying RecordTO types, a mapping for a record attribute containing arrays
        /// </summary>
        internal static void CopyListLiteralExpression(Expressions.ListLiteralExpression source, AbstractObject target)
        {
            // this is a weird case, we have a RecordLiteral inside something that requires an RecordLiteral Expression
            // since we are copying a destination argument that already has a ListLiteral with a filled/configured items, we have to copy its values and not touch its items
            // when creating the ListLiteral inside a ListLiteral, the UpdateField method will copy the defintion of its items. Same for ListLiterals updating their items

            var newListLiteral = new Expressions.ListLiteralExpression(target, GetValuePropertyDescriptor(target));
            foreach (var sourceItem in source.Items)
            {
                var newItem = new ListLiteralItem(newListLiteral);
                if (sourceItem.Value is Expressions.RecordLiteralExpression subRecord)
                {
                    CopyRecordLiteralExpression(subRecord, newItem);
                }
                else if (sourceItem.Value is Expressions.ListLiteralExpression subList)
                {
                    CopyListLiteralExpression(subList, newItem);
                }
                else if (sourceItem.Value != null)
                {
                    newItem.SetValue(sourceItem.Value.GetText());
                }
            }
        }

        /// <summary>
        /// Converts Client Actions inside Preparation Flows
        /// </summary>
        [SuppressMessage("Major Bug", "S2259:Null pointers should not be dereferenced", Justification = "TargetNode is never null")]
        [SuppressMessage("Major Bug", "S3358:Ternary operators should not be nested")]
        internal static void ProcessPreparationExecuteActions(NRWebInteractiveContentNode newWebNode)
        {
            // Only the client action named exactly "Preparation" is processed. Without it the
            // method does nothing.
            var clientPreparation = newWebNode.ClientActions.FirstOrDefault(a => a.Name == "Preparation");
            if (clientPreparation is null)
            {
                return;
            }

            // always do this way because we can't iterate the collection while we are deleting objects inside it
            var executeActionWithOutputs = clientPreparation.Nodes
                .OfType<ExecuteAction>()
                .Where(action => action.GetOutputParameters().Any()).ToList();
            if (executeActionWithOutputs.IsEmpty()) { return; }

            foreach (var action in executeActionWithOutputs)
            {
                // AbstractExecuteAction can't be the only ref in the flow!
                var usedVariable = action.Referers
                    .OfType<Expressions.AbstractExpression>().Where(expr => expr.FindParent<ClientScreenActionFlow>() != clientPreparation)
                    .ToList();

                // if no one is using the variables fromm AbsNometodrequest, then just ignore it, no need to transpile into a LocalVariable + extra entity operation
                if (!usedVariable.IsEmpty())
                {
                    // create a local variable that will be used copy the structure from abstractExecute outpputs
                    var newVariable = new LocalVariable(newWebNode, action.Name);
                    // The variable's type is a new anonymous structure with one attribute per
                    // output parameter, each typed the same way. Outputs A and B give a structure
                    // {A, B}.
                    var anonymousStructureNR = new AnonymousStructure(newWebNode.OwnerESpace);
                    newVariable.Type = anonymousStructureNR;
                    foreach (var outParameter in action.GetOutputParameters().ToList())
                    {
                        var attribute = new AnonymousStructureAttribute(anonymousStructureNR, outParameter.Name)
                        {
                            Type = outParameter.Type
                        };
                        anonymousStructureNR.Attributes.Add(attribute);
                    }

                    // copy the Outputs into the Variable the end flow
                    // always do this way because we can't iterate the collection while we are deleting objects inside it
                    var ends = clientPreparation.Nodes.OfType<End>().ToList();
                    if (!ends.IsEmpty())
                    {
                        foreach (var end in ends)
                        {
                            // One assign is created per End so that every exit of the preparation
                            // stores the outputs, whichever path was taken.
                            var assignOutput = new Assign(clientPreparation) { Label = action.Name + "_OutputAssign" };
                            EspaceUtils.CopyNodeCoordinates(end, assignOutput, true);
                            foreach (var outParameter in action.GetOutputParameters().ToList())
                            {
                                var assigner = new Assignment(assignOutput);
                                // Writes Variable.Output = Action.Output as text, relying on the
                                // variable being named after the action.
                                assigner.SetVariable(newVariable.Name + "." + outParameter.Name);
                                assigner.SetValue(action.Name + "." + outParameter.Name);

                            }

                            // we could use RedirectInLinks but it doesn't copy the link appareance (only its properties)
                            foreach (var inLint in end.InLinks.ToList())
                            {
                                // Retargeting each link keeps its on-canvas appearance; afterwards
                                // the assign sits where the End was and still has no outgoing
                                // link.
                                inLint.TargetNode = assignOutput;
                            }
                            // Links the assign onward to the original End, so the flow now runs
                            // through the assign into the End.
                            end.ReplaceIncomingLinksWithNewNode(assignOutput);

                        }

                        // Replace any possible uses of <OUT> ExecuteActions with the new variables
                        foreach (var expr in usedVariable)
                        {
                            var text = expr.GetText();
                            if (text != null)
                            {
                                foreach (var actionOutParameter in action.GetOutputParameters())
                                {
                                    var oldOutVar = action.Name + "." + actionOutParameter.Name;
                                    var newOutVar = newVariable.Name + "." + actionOutParameter.Name;

                                    if (text.Contains(oldOutVar))
                                    {
                                        // Plain substring replacement: an output whose name is a
                                        // prefix of another output's name can also rewrite part of
                                        // the longer reference.
                                        text = text.Replace(oldOutVar, newOutVar);
                                    }
                                }
                                // Rebuilds the expression text and sets it on the parent through
                                // the same property, replacing the old expression rather than
                                // editing it in place.
                                var newExprParent = expr.GetParent();
                                if (newExprParent != null)
                                {
                                    Expressions.AbstractExpression.SetExpression(newExprParent, expr.AssociatedProperty, text);
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }
}

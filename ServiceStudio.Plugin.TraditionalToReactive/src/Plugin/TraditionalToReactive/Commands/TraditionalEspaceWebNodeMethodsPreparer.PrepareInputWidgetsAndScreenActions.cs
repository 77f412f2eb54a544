/*
 * Rewrites parts of a web screen's model in place so they fit a reactive form: Show Record widgets
 * become a screen-local variable filled in the preparation flow, Edit Record Valid checks become
 * an AND of the child widgets' checks, Visible expressions become enclosing If-style widgets, and
 * matching CheckRole calls become CheckXRole() calls. Execute actions that query widgets or
 * aggregates read from are split into a renamed clone plus an Assign that copies its outputs into
 * a local variable. Most loops run over ToArray or ToList snapshots because the bodies add, rename
 * or delete model objects. PrepareScreenActionsAndPreparation fixes the order: screen actions
 * first, then aggregate inputs, then execute actions.
 */
using ServiceStudio.Clone;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Import;
using ServiceStudio.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.Variables;
using static ServiceStudio.Model.WebWidgets;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using ServiceStudio.Scope;
using BridaNia.RuntimeCommon;
using C5;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugin.TraditionalToReactive.Commands
{
    internal static partial class TraditionalEspaceWebNodeMethodsPreparer
    {
        /// <summary>
        /// Replaces a Show Record widget's own record with a local variable on the owning screen.
        /// For a widget named ShowRecord1 the variable is ShowRecord1_Record, and its type is an
        /// anonymous structure with one attribute, Record. A preparation is created with standard
        /// nodes when missing, because the fill-in Assigns are placed in it.
        /// </summary>
        private static void PrepareShowRecord(AbstractWidget showRecord, AbstractWebInteractiveContentNode target)
        {
            ShowRecord showRecordWidget = showRecord as ShowRecord;
            AbstractWebInteractiveContentNode webNode = showRecordWidget!.Owner as AbstractWebInteractiveContentNode;
            if (webNode!.Preparation == null)
            {
                webNode.CreatePreparation();
                webNode.Preparation!.CreateStandardNodes();
            }
            WebPreparation preparation = webNode.Preparation!;

            // If the source type is neither an anonymous structure nor an entity or structure, the
            // variable's Type is never set.
            LocalVariable showRecordLocalVar = new LocalVariable(webNode, $"{showRecordWidget.Name}_Record");
            AnonymousStructure finalSourceStruct = new AnonymousStructure(showRecordWidget.OwnerESpace);
            AbstractExpression sourceRecordExp = showRecordWidget.SourceRecord;
            if (sourceRecordExp != null && sourceRecordExp.Type != null)
            {
                AbstractType sourceRecordType = sourceRecordExp.Type.Type;
                // For an anonymous source, the inner Record structure copies each source
                // attribute's name and type one by one, so it is shaped like the source.
                if (sourceRecordType is AnonymousStructure sourceRecordStruct)
                {
                    AnonymousStructure innerStruct = new AnonymousStructure(showRecordWidget.OwnerESpace);
                    showRecordLocalVar.Type = finalSourceStruct;
                    AnonymousStructureAttribute attr = new AnonymousStructureAttribute(finalSourceStruct, "Record")
                    {
                        Type = innerStruct
                    };
                    finalSourceStruct.Attributes.Add(attr);
                    // ToArray snapshots the source attributes before new attributes are created on
                    // the inner structure.
                    foreach (var prop in sourceRecordStruct.Attributes.ToArray())
                    {
                        new AnonymousStructureAttribute(innerStruct, prop.AttributeType)
                        {
                            Type = prop.AttributeType
                        }.SetName(prop.Name);
                    }
                    attr.SetName("Record");
                }
                else if (sourceRecordType is AbstractEntity || sourceRecordType is AbstractStructure)
                {
                    // For an entity or structure source, Record wraps a single attribute named
                    // after that type. A source of entity Customer gives
                    // ShowRecord1_Record.Record.Customer.
                    AnonymousStructure innerStruct = new AnonymousStructure(showRecordWidget.OwnerESpace);
                    showRecordLocalVar.Type = finalSourceStruct;
                    AnonymousStructureAttribute attr = new AnonymousStructureAttribute(finalSourceStruct, "Record")
                    {
                        Type = innerStruct
                    };
                    AnonymousStructureAttribute innerAttr = new AnonymousStructureAttribute(innerStruct, sourceRecordType.Name)
                    {
                        Type = sourceRecordType
                    };
                    innerStruct.Attributes.Add(innerAttr);
                    finalSourceStruct.Attributes.Add(attr);
                    attr.SetName("Record");
                }
            }
            if (showRecordWidget.SourceRecord != null)
            {
                // SingleOrDefault expects at most one Start node in the preparation; the End nodes
                // reachable from it are listed up front, because new nodes are inserted while
                // looping.
                IEnumerable<End> ends = preparation.Nodes
                                              .OfType<Start>()
                                              .SingleOrDefault()
                                              .GetEndNodesFromStartNode()
                                              .ToList();
                foreach (End end in ends)
                {
                    // Before each End, an Assign sets ShowRecord1_Record.Record to the widget's
                    // source expression text. The End's incoming links are redirected to it, so
                    // every path through the preparation fills the variable before it finishes.
                    Assign assign = new Assign(preparation);
                    assign.SetPropertyValue("Label", $"{showRecordWidget.Name}_Assign");
                    EspaceUtils.CopyNodeCoordinates(end, assign);
                    Assignment assignment = new Assignment(assign);
                    assignment.SetVariable($"{showRecordLocalVar.Name}.Record");
                    assignment.SetValue(showRecordWidget.SourceRecord.GetText());
                    end.ReplaceIncomingLinksWithNewNode(assign);
                }
            }
            // Referring expressions are snapshotted first, since retargeting them changes the
            // widget's Referers collection.
            AbstractExpression[] referenceExp = showRecordWidget.Referers
                                                                .OfType<AbstractExpression>()
                                                                .ToArray();
            foreach (AbstractExpression expression in referenceExp)
            {
                // Only live expressions whose text contains Name.Record are retargeted to the
                // local variable; other references to the widget are left as they are.
                if (expression != null &&
                    !expression.IsZombie &&
                    expression.DisplayName.Contains($"{showRecordWidget.Name}.Record"))
                {
                    expression.ReplaceReferencesForFindAndReplace(showRecordWidget, showRecordLocalVar);
                }
            }
        }

        /// <summary>
        /// Rewrites every Name.Valid reference to an Edit Record into the conjunction of its child
        /// widgets' Valid properties. For EditRecord1 with Input1 and Input2, the text
        /// EditRecord1.Valid becomes Input1.Valid AND Input2.Valid.
        /// </summary>
        private static void ChangeValidCheckToChildsValidCheck(AbstractWebInteractiveContentNode webNode, EditRecord editRecord)
        {
            string validOperatorSeparator = " AND ";
            string editRecordValidPropAccess = $"{editRecord.Name}.Valid";
            // The match is on the whole display text, ignoring case, so editrecord1.valid matches
            // but EditRecord1.Valid = True does not.
            List<AbstractExpression> references = editRecord.Referers
                                                            .OfType<AbstractExpression>().Where(x => string.Equals(x.DisplayName, editRecordValidPropAccess, StringComparison.OrdinalIgnoreCase)).ToList();
            if (!references.IsEmpty())
            {
                // Children are every widget in the screen whose ParentEditRecord is this Edit
                // Record, whatever its nesting depth.
                List<AbstractWidget> widgetsWithParentEditRecord =
                    webNode.AllWidgets.OfType<AbstractTopLevelWidgetWithParentEditRecordAndValidation>()
                            .Where(x => x.ParentEditRecord == editRecord).Cast<AbstractWidget>().ToList();
                string widgetsValidString =
                    string.Join(validOperatorSeparator, widgetsWithParentEditRecord.Select(w => $"{w.Name}.Valid"));

                foreach (AbstractExpression currentReference in references)
                {
                    ReplaceTextOccurrencesFromExpression(currentReference, editRecordValidPropAccess, widgetsValidString);
                }
            }
        }

        private static void PrepareWebBlockInstanceWidget(AbstractWidget widget)
        {
            WebBlockInstance blockInstance = widget as WebBlockInstance;
            if (blockInstance!.Name.IsNullOrEmpty())
            {
                // Only an unnamed block instance that has a notify destination or custom event
                // handlers is named, taking the name of the source web block.
                if (blockInstance.OnNotify?.Destination != null ||
                    (blockInstance.CustomEventHandlers != null && blockInstance.CustomEventHandlers.Count > 0))
                {
                    blockInstance.SetName(((ServiceStudio.Model.Interfaces.IWebBlock)blockInstance.SourceWebBlock).Name);
                }
            }
        }

        /// <summary>
        /// Moves a Visible expression onto an enclosing conditional widget. The enclosing kind is
        /// the If-widget kind of the owner's content node kind.
        /// </summary>
        internal static void HandleVisibleProperty(AbstractWidget widget)
        {
            IDraggableKind commonDraggableKind = ((ServiceStudio.Model.Interfaces.IContentNode)widget.Owner).CommonContentNodeKind.IfWidgetKind;
            // Only a Visible value that is an expression with display text is processed; other
            // values leave the widget unchanged.
            if (widget.GetPropertyByName("Visible").GetValue(widget) is AbstractExpression expression &&
                expression.DisplayName is { } displayName)
            {
                // Visible is cleared in every processed case, and the widget is only wrapped when
                // the condition was not the exact, case-sensitive text True. Visible User.IsAdmin
                // gives an enclosing widget with Condition User.IsAdmin, but true in lower case is
                // still wrapped.
                widget.SetPropertyValue("Visible", "");
                if (!displayName.Equals("True", StringComparison.Ordinal))
                {
                    widget.EncloseIn(commonDraggableKind).SetPropertyValue("Condition", displayName);
                }
            }
        }

        internal static void PrepareCheckBoxWidget(AbstractWidget widget)
        {
            HandleVisibleProperty(widget);
        }

        /// <summary>
        /// When the parent is a link and FirstIfSingleOrDefault over the link's children returns
        /// this widget, the link is wrapped instead, so the condition covers the link together with
        /// its content.
        /// </summary>
        internal static void PrepareInputWidget(AbstractWidget widget)
        {
            AbstractWidget widgetToWorkOn = widget;
            if (widget.GetParent() is ILinkWidget linkWidget)
            {
                if (linkWidget.AsAbstractWidget.GetChildWidgets()
                             .FirstIfSingleOrDefault() == widget)
                {
                    widgetToWorkOn = linkWidget.AsAbstractWidget;
                }
            }
            HandleVisibleProperty(widgetToWorkOn);
        }

        /// <summary>
        /// Rewrites CheckRole calls of the form CheckRole(Roles.Admin, UserId) into
        /// CheckAdminRole(). The role name comes from the first Identifier child of the Roles
        /// compound identifier.
        /// </summary>
        internal static void PrepareCheckRoleExpression(AbstractWebInteractiveContentNode webNode)
        {
            foreach (ParsedExpression parsedExpression in webNode.GetAllChildrenOfType<ParsedExpression>().ToArray())
            {
                // Call elements are collected before any Text change. Each replacement re-reads
                // GetText, so several matching calls in one expression are rewritten one after
                // another.
                foreach (CallFunction callFunction in parsedExpression.ExpressionElements
                                                                      .OfType<CallFunction>()
                                                                      .Where(x => x.Reference.DisplayValue == "CheckRole")
                                                                      .ToArray())
                {
                    // The second argument must display exactly UserId, and the first must have a
                    // single child that is a compound identifier on Roles; any other call shape is
                    // skipped.
                    string? identifier = callFunction.Arguments.Second()?.Reference.DisplayValue;
                    if (identifier == "UserId")
                    {
                        ArgumentExpression? argumentExpression = callFunction.Arguments.FirstOrDefault();
                        if (argumentExpression != null && argumentExpression.ChildElements.Count() == 1)
                        {
                            CompoundIdentifier? compoundIdentifier =
                                argumentExpression?.ChildElements.First() as CompoundIdentifier;
                            if (compoundIdentifier != null)
                            {
                                if (compoundIdentifier.Reference.DisplayValue == "Roles")
                                {
                                    string? childIdentifier = compoundIdentifier.ChildElements.OfType<Identifier>()
                                                                                    .FirstOrDefault()?.Reference.DisplayValue;
                                    // Replace is ordinal and rewrites every occurrence of the
                                    // call's text in the expression, not only this element.
                                    if (!string.IsNullOrEmpty(childIdentifier))
                                    {
                                        ((BridaNia.Model.IExpression)parsedExpression).Text = parsedExpression.GetText().Replace(callFunction.GetText(),
                                                                                              "Check" + childIdentifier +
                                                                                              "Role()",
                                                                                              StringComparison.Ordinal);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fixes the processing order: each screen action first, then aggregate inputs in the
        /// preparation, then the execute actions chosen below. Without a preparation, only the
        /// screen actions are processed.
        /// </summary>
        internal static void PrepareScreenActionsAndPreparation(AbstractWebInteractiveContentNode webNode)
        {
            WebPreparation? preparation = webNode.Preparation;

            foreach (WebScreenAction screenAction in webNode.ScreenActions.ToArray())
            {
                PrepareScreenAction(screenAction, webNode);
            }

            if (preparation != null)
            {
                foreach (DataSet dataSet in preparation.Nodes.OfType<DataSet>().ToArray())
                {
                    PrepareAggregateInputs(dataSet, webNode);
                }

                List<ExecuteAction> executeActions = new List<ExecuteAction>();
                // Selects execute actions from screen actions and from the preparation that are
                // referenced, through something other than a flow link, from inside a DataSet or
                // an AdvancedQuery.
                List<ExecuteAction> executeActionsFromScreenActions = webNode.ScreenActions.SelectMany(x => x.Nodes.OfType<ExecuteAction>())
                                                .Concat(preparation.Nodes.OfType<ExecuteAction>()).Where(x => x.Referers.Where(a => a is not AbstractLink)
                                                                                                                .Where(b => b.IsObjectTypePresentInParentChain<DataSet>() || b.IsObjectTypePresentInParentChain<AdvancedQuery>()).Any()).ToList();
                // Adds preparation execute actions that have at least one non-link referer lying
                // outside the preparation.
                List<ExecuteAction> executeActionsFromPrepareDataAction =  preparation.Nodes.OfType<ExecuteAction>().Where(x => !x.Referers.Where(a => a is not AbstractLink).All(b => b.IsObjectPresentInParentChain(preparation))).ToList();
                executeActions.AddRange(executeActionsFromPrepareDataAction);
                executeActions.AddRange(executeActionsFromScreenActions);
                // Distinct drops actions that match both rules, so each one is split only once;
                // preparation matches are handled first.
                foreach (ExecuteAction executeAction in executeActions.Distinct().ToList())
                {
                    PrepareExecuteAction(executeAction, webNode, preparation);
                }
            }
        }

        /// <summary>
        /// Walks from obj itself up the GetParent chain and stops before reaching the owning
        /// eSpace; that eSpace is never tested against T.
        /// </summary>
        private static bool IsObjectTypePresentInParentChain<T>(this AbstractObject obj)
        {
            ESpace owner = obj.OwnerESpace;
            for (AbstractObject current = obj; !ReferenceEquals(current, owner); current = current.GetParent())
            {
                if (current is T)
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Same upward walk, matching a given object by reference instead of by type; obj itself
        /// counts as a match.
        /// </summary>
        private static bool IsObjectPresentInParentChain(this AbstractObject obj, AbstractObject objToSearch)
        {
            ESpace owner = obj.OwnerESpace;
            for (AbstractObject current = obj; !ReferenceEquals(current, owner); current = current.GetParent())
            {
                if (ReferenceEquals(current, objToSearch))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Replaces an execute action with a clone wired into the same flow, followed by an Assign
        /// that copies each output into a new local variable. For GetOrders with suffix Xy3Q, the
        /// clone is GetOrders_Execution_Xy3Q, the variable is GetOrders_Xy3Q, and the Assign
        /// contains GetOrders_Xy3Q.List = GetOrders_Execution_Xy3Q.List.
        /// </summary>
        private static void PrepareExecuteAction(ExecuteAction executeAction, AbstractWebInteractiveContentNode webNode,
                                                 WebPreparation preparation)
        {
            string actionName = executeAction.Name;
            string suffixName = EspaceUtils.GetRandomString(4);
            IParent<AbstractNode> originalParent = executeAction.Parent;
            // Single expects at most one outgoing link and throws if there are more. The
            // successor, the outputs and the predecessors are captured before the links are
            // deleted.
            AbstractNode nextActionNode =
                !executeAction.Links.IsEmpty() ? executeAction.Links.Single().TargetNode : null;
            List<AbstractGenericOutputParameter> outputs = executeAction.GetOutputParameters().ToList();
            AbstractNode[] inLinks = executeAction.InLinks.Select(link => link.SourceNode).ToArray();

            // The original takes the suffixed name before cloning, so the clone is created beside
            // it in the same parent and then given its own Execution name.
            executeAction.SetName($"{actionName}_{suffixName}");

            ExecuteAction cloneExecuteAction = ObjectCloner.CloneObject(executeAction, originalParent) as ExecuteAction;
            cloneExecuteAction!.SetName($"{actionName}_Execution_{suffixName}");
            foreach (AbstractLink link in executeAction.Links.ToArray())
            {
                link.Delete();
            }

            foreach (AbstractLink link in executeAction.InLinks.ToArray())
            {
                link.Delete();
            }

            // The Assign sits at the clone's coordinates, and the flow is rewired as predecessors,
            // then clone, then Assign, then the former successor.
            Assign assign = new Assign(originalParent)
            {
                Label = ExecuteActionAssignName
            };

            EspaceUtils.CopyNodeCoordinates(cloneExecuteAction, assign);

            foreach (AbstractNode inLink in inLinks)
            {
                inLink.LinkTo(cloneExecuteAction);
            }

            cloneExecuteAction.LinkTo(assign);

            if (nextActionNode != null)
            {
                assign.LinkTo(nextActionNode);
            }

            // The variable is created unnamed; its anonymous type gets one attribute per output.
            LocalVariable localVariable = new LocalVariable(webNode, "");
            AnonymousStructure anonymousStructure = new AnonymousStructure(webNode.OwnerESpace);
            localVariable.Type = anonymousStructure;
            foreach (AbstractGenericOutputParameter output in outputs)
            {
                // A generic output, such as a list whose element type depends on the inputs, is
                // resolved through the original action's arguments. That is why the original can
                // only be deleted after this loop.
                if (output.Type is AbstractGenericType genericType)
                {
                    ListType listType = ScopeUtils.GetOutputTypeBasedOnArgumentTypes(executeAction, genericType,
                        executeAction.Arguments) as ListType;
                    new AnonymousStructureAttribute(anonymousStructure, output.Name)
                    {
                        Type = listType
                    };
                }
                else
                {
                    new AnonymousStructureAttribute(anonymousStructure, output.Name)
                    {
                        Type = output.Type
                    };
                }
            }

            executeAction.Delete();

            // The variable takes the same name the original action carried, and it is named only
            // after that action has been deleted.
            localVariable.SetName($"{actionName}_{suffixName}");

            // Each assignment targets the output's DisplayName on the variable and reads the
            // output's Name from the clone.
            foreach (AbstractGenericOutputParameter output in outputs)
            {
                Assignment assignment = new Assignment(assign);
                assignment.SetVariable($"{localVariable.Name}.{output.DisplayName}");
                assignment.SetValue($"{cloneExecuteAction.Name}.{output.Name}");
            }
        }
    }
}

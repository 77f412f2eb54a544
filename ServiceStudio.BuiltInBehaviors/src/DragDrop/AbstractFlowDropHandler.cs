/*
 * Works out what happens when something is dropped onto a flow and builds the matching DropResult.
 * Handle tries several strategies in a fixed order, and the first non-null result wins. The order
 * is: combine per-object results for a multiple selection; move a node that is already inside the
 * target; create a reference node through the first suitable node kind; a chain of shortcuts for
 * entities, variables, exceptions, service methods, emails and screen-flow CRUD; and finally
 * HandleInDifferentTarget. The testOnly flag goes to every strategy so a test pass only computes
 * feedback, and PositionNodes places the created nodes at the drop point only on a real drop.
 */
namespace ServiceStudio.DragDrop
{
    using System.Collections;
    using System.Linq;

    using static ServiceStudio.Model.NRFlows;
    using static ServiceStudio.Model.NRNodes;
    using static ServiceStudio.Model.ScriptFlows;
    using static ServiceStudio.Model.Variables;
    using System;
    using System.Collections.Generic;

    using BridaNia.RuntimeCommon;

    using ServiceStudio.Commands;
    using ServiceStudio.Commands.Properties;
    using ServiceStudio.Model;
    using static ServiceStudio.Model.Flows;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Nodes;
    using ServiceStudio.Model.PropertyDescriptors;
    using static ServiceStudio.Model.ScriptNodes;
    using ServiceStudio.Presenter;
    using ServiceStudio.Serialization;
    using EmailScreen = ServiceStudio.Model.NRNodes.EmailScreen;
    using SendEmail = ServiceStudio.Model.NRNodes.SendEmail;
    using WebScreen = ServiceStudio.Model.Nodes.WebScreen;
    using AbstractWebInteractiveContentNode = ServiceStudio.Model.Nodes.AbstractWebInteractiveContentNode;

    /// <summary>
    /// Behavior to drop objects into an abstract flow.
    /// </summary>
    public sealed class AbstractFlowDropHandler : InSpecificPointAbstractDropHandler<AbstractFlowDropHandler, AbstractFlow>
    {
        /// <summary>
        /// Handle the drop after determining the drop target.
        /// </summary>
        /// <param name="dropTarget">user control where the user is dropping</param>
        /// <param name="x">x coordinate where the drop occurred</param>
        /// <param name="y">y coordinate where the drop occurred</param>
        /// <param name="dropParameters">The parameters for the drop action</param>
        protected override DropResult Handle(AbstractFlow dropTarget, int x, int y, DropParameters dropParameters)
        {
            // Starts as null; each later stage runs only while every earlier stage has left it
            // null.
            DropResult result = null;

            // A multiple selection is resolved by dropping each object on its own onto the same
            // target and point, then merging the results into one.
            if (dropParameters.ObjectBeingDragged is MultipleSelectionDrag)
            {
                var objects = (MultipleSelectionDrag)dropParameters.ObjectBeingDragged;

                // ToArray evaluates every per-object drop once, because the checks and the merge
                // below enumerate the results several times.
                var results = objects.Objects.Select(obj => HandleInDifferentTarget(dropTarget, x, y, dropParameters.ForDifferentObject(obj, true))).ToArray();

                // first check -> if any of the results is null then the multidrag is not possible
                if (results.Any(dr => dr == null)
                    || !results.Select(dr => dr.Feedback.DropType).Distinct().IsSingle()
                    || !results.Select(dr => dr.Feedback.DropTargetOverride).Distinct().IsSingle()
                    || !results.Select(dr => dr.Feedback.DropTargetRelativeLocationOverride).Distinct().IsSingle())
                {
                    // Returning here instead of falling through means a rejected multiple
                    // selection skips every other strategy, including the final
                    // HandleInDifferentTarget fallback.
                    return null;
                }

                // After the check, the first result's drop type and overrides equal everyone's, so
                // they stand for all of them. Elements, kinds and objects are concatenated. For
                // example, two objects that each yield Create with the same overrides give one
                // Create feedback that lists both elements and both new objects.
                result = new DropResult(new DropFeedback(results.First().Feedback.DropType, results.SelectMany(dr => dr.Feedback.Elements),
                                                         results.First().Feedback.DropTargetOverride, results.First().Feedback.DropTargetRelativeLocationOverride),
                                        results.SelectMany(dr => dr.NewOrUpdatedObjectKinds), results.SelectMany(dr => dr.NewOrUpdatedObjects), false);
            }

            // Only a single-object drag reaches this with a null result, since a multiple
            // selection has either returned or produced a merged result.
            if (result == null)
            {
                var dropParametersDraggingTarget = dropParameters.ObjectBeingDragged as AbstractNode;
                // A node dragged from inside this same flow turns into a Move of that node, but
                // only when CopyOrCreate is among the allowed drop types. The node is then
                // repositioned by PositionNodes.
                if (dropParametersDraggingTarget != null
                    && dropParametersDraggingTarget.IsChildOf(dropTarget)
                    && AllowedDropTypes.CopyOrCreate.IsSetIn(dropParameters.AllowedDropTypes))
                {
                    result = new DropResult(new DropFeedback(DropType.Move, dropParametersDraggingTarget.Icon, dropParametersDraggingTarget.DisplayName), dropParametersDraggingTarget.AbstractNodeKind, dropParametersDraggingTarget, false);
                }
            }

            if (result == null)
            {
                // Candidate kinds are those shown in tools, allowed in this flow, accepting drops
                // from default-property drags, and whose default property refers by name. Ordering
                // by kind.Order makes lower-ordered kinds win when several could accept the
                // object.
                IEnumerable<Pair<IDraggableKind, IReferedByNamePropertyDescriptor>> kindsAndProps =
                    AbstractObjectKind.AllObjectKinds
                        .Where(kind => kind.KindIsShownInTools && kind.IsAllowedIn(dropTarget) && ((AbstractNodeKind)kind).AllowDropFromDefaultPropertyDrag)
                        .Select(kind => new { kind, prop = kind.DefaultPropertyForKind as IReferedByNamePropertyDescriptor })
                        .Where(a => a.prop != null)
                        .OrderBy(a => a.kind.Order)
                        .Select(a => Pair.Create((IDraggableKind)a.kind, a.prop));
                // One action instance serves every candidate kind; TryDrop resets its per-kind
                // state around each attempt.
                var action = new CreateReferenceAction(dropParameters.DropTargetPresenter, this, dropTarget,
                                                       dropParameters.ObjectBeingDragged,
                                                       dropParameters.AllowedDropTypes,
                                                       dropParameters.TestOnly);

                // The first kind whose reference creation succeeds decides the result, and the
                // loop stops there.
                foreach (var pair in kindsAndProps)
                {
                    result = action.TryDrop(pair.First, pair.Second);
                    if (result != null)
                    {
                        break;
                    }
                }
            }
            // Each shortcut runs only when everything before it returned null, so this order sets
            // precedence. For example, an entity dropped into an action flow becomes a query
            // before the screen-flow CRUD path is tried. The CRUD path may write
            // IntelliWarpErrorMessage through the ref parameter, and HandleInDifferentTarget over
            // the target is the last resort.
            result = result
                         ?? TryDragEntityToActionFlow(dropTarget, dropParameters.ObjectBeingDragged,
                                                      dropParameters.AllowedDropTypes,
                                                      dropParameters.DropTargetPresenter.Aggregator,
                                                      dropParameters.TestOnly)
                         ?? TryDragVariableToActionFlow(dropTarget, dropParameters.ObjectBeingDragged,
                                                        dropParameters.AllowedDropTypes,
                                                        dropParameters.DropTargetPresenter.Aggregator,
                                                        dropParameters.TestOnly)
                         ?? TryDragExceptionToActionFlow(dropTarget, dropParameters.ObjectBeingDragged,
                                                         dropParameters.AllowedDropTypes,
                                                         dropParameters.DropTargetPresenter.Aggregator,
                                                         dropParameters.TestOnly)
                         ?? TryDragServiceActionToActionFlow(dropTarget, dropParameters.ObjectBeingDragged,
                                                             dropParameters.AllowedDropTypes,
                                                             dropParameters.TestOnly)
                         ?? TryDragEmailToClientFlow(dropTarget, dropParameters.ObjectBeingDragged,
                                                     dropParameters.AllowedDropTypes,
                                                     dropParameters.DropTargetPresenter.Aggregator,
                                                     dropParameters.TestOnly)
                         ?? CrudCommands.TryDragEntityToScreenFlow(dropTarget, dropParameters.DropTargetPresenter, dropParameters.ObjectBeingDragged, dropParameters.AllowedDropTypes, dropParameters.TestOnly, dropParameters.OriginalDropTarget, ref dropParameters.IntelliWarpErrorMessage)
                         ?? HandleInDifferentTarget(dropTarget,
                                                    OverDropTargetRelativeLocation.Instance, dropParameters);

            // Test-only drops leave the created objects null in the shortcuts, so there is nothing
            // to place; a failed drop is skipped as well.
            if (!dropParameters.TestOnly && result != null)
            {
                PositionNodes(result, x, y);
            }

            return result;
        }

        /// <summary>
        /// Objects in the result that are not nodes are ignored. One node is snapped to the grid at
        /// the drop point, and several nodes are stacked downward from it before the flow arranges
        /// them.
        /// </summary>
        internal static void PositionNodes(DropResult dropResult, int x, int y)
        {
            const int gridSize = 228;
            var nodes = dropResult.NewOrUpdatedObjects.OfType<AbstractNode>().ToArray();

            AbstractNode singleNode = nodes.FirstIfSingleOrDefault();
            if (singleNode != null)
            {
                singleNode.X = FlowArrange.SnapToGrid(x, gridSize);
                singleNode.Y = FlowArrange.SnapToGrid(y, gridSize);
            }
            else
            {
                const int spacing = 928;
                double localY = y;

                foreach (var n in nodes)
                {
                    n.X = FlowArrange.SnapToGrid(x, gridSize);
                    n.Y = FlowArrange.SnapToGrid(localY, gridSize);
                    // Each following node starts below the previous one: its height plus half the
                    // spacing, which is 464. For example, y = 0 and a first node 100 high give the
                    // next node a localY of 564 before snapping.
                    localY += n.GetSize().Second + spacing / 2.0;
                }

                // The flow to arrange in is taken from the first node's parent.
                FlowArrange.ArrangeNodesInFlow((AbstractFlow)nodes.First().Parent, nodes);
            }
        }

        #region Shortcuts

        /// <summary>
        /// Turns an entity dropped into an action flow that accepts data set nodes into a query on
        /// that entity. The entity must be on the same side (client or server) as the flow and
        /// belong to the same eSpace.
        /// </summary>
        private static DropResult TryDragEntityToActionFlow(AbstractFlow dropTarget, IDraggableObject objectBeingDragged,
            AllowedDropTypes allowedDropTypes, IBaseAggregatorPresenter aggregator, bool testOnly)
        {
            if (!AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes))
            {
                return null;
            }

            // when entity is dragged into...
            var actionFlow = dropTarget as AbstractActionFlow; // action...
            if (actionFlow == null || !actionFlow.AcceptsKind(DataSet.Kind.Instance))
            {
                return null;
            }

            var entity = objectBeingDragged as AbstractEntity; // global entity...
            if (entity == null)
            {
                return null;
            }

            // Client entities go only into client-side flows, and server entities only into
            // server-side flows.
            if (entity.IsClientEntity != dropTarget.IsInsideClientSide)
            {
                return null;
            }

            if (dropTarget.OwnerESpace != entity.OwnerESpace)
            {
                return null;
            }

            // -> create query for action with TargetEntity = entity
            AbstractDataSet query;
            string label;
            // The null variable argument means the query has no variable filter, unlike the
            // variable shortcut, which passes the dragged variable. The label comes back for the
            // feedback text.
            if (!Commands.Properties.CreateDataSetCommands.TryCreateDataSet(actionFlow, entity, null, aggregator,
                testOnly,
                out query, out label))
            {
                return null;
            }

            DataSet.Kind fixedResultDataSetNodeKind = DataSet.Kind.Instance;
            return new DropResult(new DropFeedback(DropType.Create, fixedResultDataSetNodeKind.GetIconForObject(entity), label),
                fixedResultDataSetNodeKind, query, false);
        }

        /// <summary>
        /// Handles a variable dropped into an action flow. An entity identifier variable becomes a
        /// query for that record, a Boolean becomes an If, and any other typed variable becomes an
        /// Assign.
        /// </summary>
        private static DropResult TryDragVariableToActionFlow(AbstractFlow dropTarget, IDraggableObject objectBeingDragged,
            AllowedDropTypes allowedDropTypes, IBaseAggregatorPresenter aggregator, bool testOnly)
        {
            if (!AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes))
            {
                return null;
            }

            AbstractActionFlow actionFlow = dropTarget as AbstractActionFlow;
            if (actionFlow == null)
            {
                return null;
            }

            AbstractVariable variable = objectBeingDragged as AbstractVariable;
            if (variable == null)
            {
                return null;
            }

            // Only scoped, global and global client variables are accepted; other variable kinds
            // fall through to later strategies.
            if (!(variable is AbstractScopedVariable) &&
                !(variable is AbstractGlobalVariable) &&
                !(variable is AbstractGlobalClientVariable))
            {
                return null;
            }

            // Client globals only go into client-side flows, and server globals only into
            // server-side flows.
            if (variable is AbstractGlobalClientVariable && !dropTarget.IsInsideClientSide)
            {
                return null;
            }

            if (variable is AbstractGlobalVariable && dropTarget.IsInsideClientSide)
            {
                return null;
            }

            // The target must be the variable's own parent or lie inside it, so a scoped variable
            // can only be dropped within the scope that declares it.
            if (dropTarget != variable.GetParent() && !dropTarget.IsChildOf(variable.GetParent()))
            {
                return null;
            }

            EntityIdentifierType eid = variable.VariableType as EntityIdentifierType;
            AbstractDataSet querySingleEntityRecord;
            string variableInReferenceFormat;
            // For an identifier type, eid.Parent is the entity passed to the query creation
            // together with the variable. If that creation fails, the code goes on to the
            // If/Assign handling instead of returning null.
            if (eid != null &&
                CreateDataSetCommands.TryCreateDataSet(actionFlow, eid.Parent, variable, aggregator, testOnly,
                                                    out querySingleEntityRecord, out variableInReferenceFormat))
            {
                return new DropResult(new DropFeedback(DropType.Create, DataSet.Kind.Instance.GetIconForObject(dropTarget), variableInReferenceFormat), DataSet.Kind.Instance, querySingleEntityRecord, false);
            }

            if (variable.VariableType != null)
            {
                // The TextSelection covers the whole condition string so it is selected in the
                // Condition property. For example, a variable referenced as "IsActive" gives a
                // selection from 0 to 8.
                if (variable.VariableType.UnderlyingType == TypeKind.Boolean)
                {
                    If ifNode = null;
                    string conditionString = variable.GetNameUsedInReference(dropTarget);
                    if (!testOnly)
                    {
                        ifNode = new If(dropTarget);
                        ifNode.SetCondition(conditionString);
                    }
                    return new DropResult(new DropFeedback(DropType.Create, AbstractNodeKind<If.Kind>.Instance.GetIconForObject(dropTarget),
                        conditionString), AbstractNodeKind<If.Kind>.Instance, ifNode, false, new TextSelection(0, conditionString.Length), If.ConditionPropertyDescriptor);
                }

                // In test-only mode no Assign is built, but the display name is still computed for
                // the feedback.
                Assign assignNode = null;
                string nodeDisplayName = variable.GetNameUsedInReference(dropTarget);
                if (!testOnly)
                {
                    assignNode = new Assign(dropTarget);
                    // A record variable gets one assignment per attribute and the node label set
                    // to the variable name. For example, a record variable R with attributes Name
                    // and Age yields assignments "R.Name" and "R.Age".
                    if (variable.VariableType is IRecordType)
                    {
                        foreach (AbstractAttribute attr in ((IRecordType)variable.VariableType).GetAttributes())
                        {
                            new Assignment(assignNode).SetVariable(nodeDisplayName + '.' + attr.DisplayName);
                        }
                        assignNode.Label = nodeDisplayName;
                    }
                    else
                    {
                        new Assignment(assignNode).SetVariable(nodeDisplayName);
                    }
                }

                return new DropResult(new DropFeedback(DropType.Create, AbstractNodeKind<Assign.Kind>.Instance.GetIconForObject(dropTarget),
                                      nodeDisplayName), AbstractNodeKind<Assign.Kind>.Instance, assignNode, false);
            }

            // A variable without a type produces nothing here.
            return null;
        }

        /// <summary>
        /// An email screen dropped into a client screen action flow of the same eSpace becomes an
        /// ExecuteAction node. On a real drop this creates the server action that sends the email,
        /// places the node in the flow and starts the aggregator's stars animation on it.
        /// </summary>
        private static DropResult TryDragEmailToClientFlow(AbstractFlow dropTarget, IDraggableObject objectBeingDragged,
            AllowedDropTypes allowedDropTypes, IBaseAggregatorPresenter aggregator, bool testOnly)
        {
            if (!AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes))
            {
                return null;
            }

            // when entity is dragged into...
            var actionFlow = dropTarget as ClientScreenActionFlow; // client action flow...
            var email = objectBeingDragged as EmailScreen;
            if (actionFlow == null || email == null || dropTarget.OwnerESpace != email.OwnerESpace)
            {
                return null;
            }

            string name = EmailScreen.GetSendEmailActionName(email);

            ExecuteAction createdNode = null;

            if (!testOnly)
            {
                createdNode = EmailScreen.CreateSendEmailServerActionAndPlaceExecuteActionInTargetFlow(actionFlow, email);
                aggregator.StartStarsAnimation(createdNode);
            }

            // The feedback shows the send-email icon with an overlay, but the reported kind is
            // ExecuteAction, which matches the node actually created.
            return new DropResult(new DropFeedback(DropType.Create, SendEmail.Kind.Instance.Icon.WithOverlay("ServiceStudio.BuiltInBehaviors/Images/StarsOverlay.ico"), name),
                ExecuteAction.Kind.Instance, createdNode, false);
        }

        /// <summary>
        /// A raisable exception dropped into an action flow that allows RaiseError nodes becomes a
        /// RaiseError node that raises it.
        /// </summary>
        private static DropResult TryDragExceptionToActionFlow(AbstractFlow dropTarget, IDraggableObject objectBeingDragged,
            AllowedDropTypes allowedDropTypes, IBaseAggregatorPresenter aggregator, bool testOnly)
        {
            if (!AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes))
            {
                return null;
            }

            var actionFlow = dropTarget as AbstractActionFlow; // when a flow is chosen...
            if (actionFlow == null)
            {
                return null;
            }
            if (!RaiseError.Kind.Instance.IsAllowedIn(actionFlow)) // and accepts a RaiseError node...
            {
                return null;
            }
            var exception = objectBeingDragged as IUserRaisableException; // ...and an exception was dragged...
            if (exception == null)
            {
                return null;
            }
            RaiseError raiseErrorNode = null;
            if (!testOnly)
            {
                raiseErrorNode = new RaiseError(actionFlow); // -> create RaiseError node
                raiseErrorNode.Exception = exception; // with the exception in the "Exception" attribute
            }

            // When the display name is blank, the feedback falls back to the exception's XML tag
            // name.
            var name = exception.SafeDisplayName();
            return new DropResult(new DropFeedback(DropType.Create, RaiseError.Kind.Instance.GetIconForObject(dropTarget),
                string.IsNullOrWhiteSpace(name) ? ((IXmlSerializable)exception).TagName : name), RaiseError.Kind.Instance, raiseErrorNode, false);
        }

        /// <summary>
        /// A service API method from another eSpace dropped into an action flow becomes an
        /// ExecuteAction linked to it. Methods from the target's own eSpace are rejected here and
        /// are left to the other strategies.
        /// </summary>
        private static DropResult TryDragServiceActionToActionFlow(AbstractFlow dropTarget, IDraggableObject objectBeingDragged,
            AllowedDropTypes allowedDropTypes, bool testOnly)
        {
            if (!AllowedDropTypes.CopyOrCreate.IsSetIn(allowedDropTypes))
            {
                return null;
            }

            if (!(dropTarget is AbstractActionFlow))
            {
                return null;
            }
            var resultKind = ExecuteAction.Kind.Instance;
            if (!resultKind.IsAllowedIn(dropTarget)) // and accepts an ExecuteAction node...
            {
                return null;
            }
            var referenceServiceAPIMethod = objectBeingDragged as ServiceAPIMethod;
            if (referenceServiceAPIMethod == null || !AbstractActionSignatureKind<ReferenceServiceAPIMethod.Kind>.Instance.IsAllowedInRuntimeKind(dropTarget))
            {
                return null;
            }
            if (dropTarget.OwnerESpace == referenceServiceAPIMethod.OwnerESpace)
            {
                return null;
            }

            // The property to set is ExecuteAction's default property; if that property does not
            // refer by name, nothing can be linked.
            var prop = (resultKind.DefaultPropertyForKind as IReferedByNamePropertyDescriptor)?.AsPropertyDescriptor;
            if (prop == null)
            {
                return null;
            }

            IObject result = null;
            // The callback creates the node in the flow and points its property at the reference
            // source. If the callback never runs, result stays null, which is why the result below
            // uses a null-conditional access.
            if (ServiceStudio.Model.ModelExtensions.TryCreateReference<IObject>(dropTarget.OwnerESpace, src =>
            {
                result = resultKind.CreateInstanceInParent(dropTarget);
                prop.SetValue(result, src);
            }, referenceServiceAPIMethod, testOnly))
            {
                // This is the only shortcut that builds a LinkCreate feedback and passes true as
                // the final DropResult argument.
                return new DropResult(new DropFeedback(DropType.LinkCreate,
                    resultKind.GetIconForObject(referenceServiceAPIMethod),
                    referenceServiceAPIMethod.DisplayName), resultKind,
                    result?.AsAbstractObject, true);
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Bridges a property descriptor to a generic call. The descriptor's Execute calls back
        /// Execute&lt;PropType&gt; with its own property type, so the typed reference creation runs
        /// for that type.
        /// </summary>
        private sealed class CreateReferenceAction : ITypedObjectAction
        {
            private readonly IPresenter targetPresenter;
            private readonly AbstractFlowDropHandler owner;
            private readonly AbstractFlow dropTarget;
            private readonly IDraggableObject objectBeingDragged;
            private readonly AllowedDropTypes allowedDropTypes;
            private readonly bool testOnly;
            /// <summary>
            /// These three fields are valid only during one TryDrop call.
            /// </summary>
            private IDraggableKind kindToCreate;
            private PropertyDescriptor prop;
            private DropResult result;

            public CreateReferenceAction(IPresenter targetPresenter, AbstractFlowDropHandler owner,
                AbstractFlow dropTarget, IDraggableObject objectBeingDragged, AllowedDropTypes allowedDropTypes, bool testOnly)
            {
                this.targetPresenter = targetPresenter;
                this.owner = owner;
                this.dropTarget = dropTarget;
                this.objectBeingDragged = objectBeingDragged;
                this.allowedDropTypes = allowedDropTypes;
                this.testOnly = testOnly;
            }

            public DropResult TryDrop(IDraggableKind kind, IReferedByNamePropertyDescriptor p)
            {
                // Stores the kind and property before Execute, because the callback into
                // Execute<PropType> reads them from the fields.
                this.kindToCreate = kind;
                this.prop = ((IModelObjectPropertyDescriptor)p).AsPropertyDescriptor;
                // The finally block clears the per-attempt state even when an exception is thrown,
                // so the next kind never sees the previous kind, property or result.
                try
                {
                    ((IModelObjectPropertyDescriptor)p).Execute(this);
                    return this.result;
                }
                finally
                {
                    this.kindToCreate = null;
                    this.prop = null;
                    this.result = null;
                }
            }

            public void Execute<PropType>() where PropType : class, IObject
            {
                // The setter lambda writes the reference into the property stored by TryDrop. The
                // validator lambda decides whether a given referenced value may be used from this
                // flow.
                this.result = TryCreateReference<PropType, IObject>(dropTarget, objectBeingDragged, allowedDropTypes, testOnly, kindToCreate,
                    (o, value) => prop.SetValue(o, value),
                     value =>
                     {
                         // Client screen action flows, screen data sets and data screen action
                         // flows are only valid when they share the target flow's parent, meaning
                         // the same screen scope.
                         var actionFlow = value as AbstractClientScreenActionFlow;
                         if (actionFlow != null && dropTarget.GetParent() != actionFlow.GetParent()) // Check the scopes here.
                         {
                             return false;
                         }
                         var dataSetArg = value as WebScreenDataSet;
                         if (dataSetArg != null && dropTarget.GetParent() != dataSetArg.GetParent()) // Check the scopes here.
                         {
                             return false;
                         }
                         var dataScreenFlowArg = value as DataScreenActionFlow;
                         if (dataScreenFlowArg != null && dropTarget.GetParent() != dataScreenFlowArg.GetParent()) // Check the scopes here.
                         {
                             return false;
                         }
                         // Web screens cannot be referenced from a Process.
                         if (value is WebScreen && dropTarget is Process)
                         {
                             return false;
                         }
                         // Go-to kinds defer to their own destination check.
                         var goTo = kindToCreate as AbstractGoToDestinationNodeKind;
                         if (goTo != null)
                         {
                             return goTo.IsValidDestination((IDestination)value);
                         }

                         // Destination kinds are checked against the screen flow that contains the
                         // target.
                         var gotoDestination =  kindToCreate as AbstractDestinationNodeKind;
                         if (gotoDestination != null)
                         {
                             var screenFlow = dropTarget.FindParent<AbstractScreenFlow>();
                             return gotoDestination.IsValidDestination((IDestination)value, screenFlow);
                         }

                         // An AjaxRefresh may only target the interactive content node that owns
                         // this flow or something inside it; the target's parent is cast to that
                         // content node type.
                         if (kindToCreate is AjaxRefresh.Kind)
                         {
                             var contentNode = (AbstractWebInteractiveContentNode)dropTarget.GetParent();
                             return (object)value == contentNode || ((IObject)value).AsAbstractObject.IsChildOf(contentNode);
                         }

                         // TriggerEvent requires the owning web block to be able to trigger the
                         // dragged event; a parent that is not a web block rejects it.
                         if (kindToCreate is TriggerEvent.Kind)
                         {
                             var webBlock = dropTarget.GetParent() as IWebBlock;
                             return webBlock != null && webBlock.CanTriggerEvent((ICustomEvent)value);
                         }

                         // Execute-action kinds treat the target as an action flow and ask the
                         // dragged action whether it is visible there for this kind.
                         var executeAction = kindToCreate as AbstractExecuteActionKind;
                         if (executeAction != null)
                         {
                             var flow = (AbstractActionFlow)dropTarget;
                             return ((IExecuteActionTarget)value).IsVisibleOnActionFlow(flow, executeAction);
                         }

                         // Script actions likewise require the dragged target to be visible on the
                         // script action flow.
                         if (kindToCreate is ExecuteScriptAction.Kind)
                         {
                             var scriptFlow = (AbstractScriptActionFlow)dropTarget;
                             return ((IExecuteScriptActionTarget)value).IsVisibleOnScriptActionFlow(scriptFlow);
                         }

                         // Any other kind accepts every value that passed the scope checks above.
                         return true;
                     });
            }
        }
    }
}

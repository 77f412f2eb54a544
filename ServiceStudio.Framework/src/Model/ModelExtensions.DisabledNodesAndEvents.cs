/*
 * Extension helpers that answer questions about model objects and make small, targeted edits to
 * them. The questions cover whether nodes are disabled or lie inside disabled nodes, lambda
 * contexts, splash-screen ownership, For Each loops, iterated lists, and which references count as
 * usages. The edits create and sync handlers for custom events, clone widgets into placeholders,
 * raise property-change notifications and prepare an eSpace for save or merge. The methods are
 * static and keep no state of their own; what they change lives in the model objects passed to
 * them. The one fixed call order is that PrepareForMerge runs PrepareForSave with read-only mode
 * lifted on the owning eSpace.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Clone;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.UIProviders;
using ServiceStudio.Scope;
using ServiceStudio.Verify;
using ServiceStudio.Properties;
using F = ServiceStudio.Model.Flows;
using Nodes = ServiceStudio.Model.Nodes;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Expressions.ExpressionElements;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using IWebBlock = ServiceStudio.Model.Interfaces.IWebBlock;

namespace ServiceStudio.Model {

    public static partial class ModelExtensions {

        /// <summary>
        /// Gives the model object behind a drag: the object itself when it is an AbstractObject, or
        /// the root of a dragged screen data element; any other draggable yields null.
        /// </summary>
        private static AbstractObject GetRootObject(this IDraggableObject objectBeingDragged) {
            if (objectBeingDragged is AbstractObject) {
                return (AbstractObject)objectBeingDragged;
            } else if (objectBeingDragged is DraggedScreenDataElement) {
                return ((DraggedScreenDataElement)objectBeingDragged).Root.AsAbstractObject;
            } else {
                return null;
            }
        }

        /// <summary>
        /// Wraps the single root in a one-element sequence so it is dragged the same way as a
        /// multi-element path.
        /// </summary>
        public static IScreenDataElement AsDraggableObject(this ITreeElementWithTypeHierarchyRoot obj) {
            return new DraggedScreenDataElement(obj.ToEnumerable());
        }

        public static IDraggableObject AsDraggableObject(this IEnumerable<ITreeElementWithTypeHierarchy> path) {
            return new DraggedScreenDataElement(path);
        }

        /// <summary>
        /// Checks the widget itself first, then its ancestors. The walk stops with null at the
        /// first parent that is not an AbstractWidget, even if a validation aggregator lies higher
        /// up.
        /// </summary>
        public static AbstractWidget GetValidationAggregator(this AbstractWidget widget) {
            while (widget != null) {
                if (widget.IsValidationAggregator) {
                    return widget;
                }
                widget = widget.GetParent() as AbstractWidget;
            }
            return null;
        }

        /// <summary>
        /// Objects that are not AbstractNode instances are never reported as disabled.
        /// </summary>
        public static bool IsDisabledNode(this AbstractObject obj) {
            AbstractNode node = obj as AbstractNode;
            return node != null && node.IsDisabled;
        }

        /// <summary>
        /// Drops referers whose enclosing node, as found by IsChildOfDisabledNode, is disabled.
        /// </summary>
        public static IEnumerable<AbstractObject> ReferersNotDisabled(this AbstractObject obj) {
            return obj.Referers.Where(r => !IsChildOfDisabledNode(r));
        }

        public static IEnumerable<T> NotDisabled<T>(this IEnumerable<T> objs) where T : AbstractNode {
            return objs.Where(n => !n.IsDisabled);
        }

        /// <summary>
        /// Only the AbstractNode returned by FindParent is checked; a disabled node further up the
        /// chain is not looked at here.
        /// </summary>
        public static bool IsChildOfDisabledNode(this AbstractObject obj) {
            AbstractNode parentNode = FindParent<AbstractNode>(obj);
            return parentNode != null && parentNode.IsDisabled;
        }

        /// <summary>
        /// Three tests run in order: being anywhere inside a TypeConversion wins first, then a
        /// CustomProperty of inline-lambda type, then an Argument that reports itself as a lambda.
        /// </summary>
        public static bool IsLambdaExpression(this AbstractObject obj) {
            //Check if the object is inside a lambda expression
            if (obj.IsInside<TypeConversion>()) {
                return true;
            }

            //Check if the object is itself a lambda expression
            CustomProperty property = obj as CustomProperty;
            if (property != null) {
                return property.PropertyType == BridaNia.MetaModel.Enumerations.PropertyType.InlineLambda;
            }

            Argument argument = obj as Argument;
            if (argument != null) {
                return argument.IsLambdaExpression;
            }
            return false;
        }

        /// <summary>
        /// Compares identities: true only when the WebScreen enclosing the object is the very
        /// instance set as the eSpace's splash screen.
        /// </summary>
        public static bool IsOwnedBySplashScreen(this AbstractObject obj) {
            IWebDestinationWithUrl splashScreen = obj.OwnerESpace.SplashScreen;
            if (splashScreen != null) {
                NRNodes.WebScreen objOwnerScreen = FindParent<NRNodes.WebScreen>(obj);
                if (objOwnerScreen != null && ReferenceEquals(splashScreen, objOwnerScreen)) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Reports through the supplied callback rather than returning a value, so callers can
        /// collect the message alongside others; the object's name is the message argument.
        /// </summary>
        public static void WarnIfAddsServerInteractionToSplashScreen(this AbstractObject obj, Action<VerifyMessage> addMessage) {
            if (obj.IsOwnedBySplashScreen()) {
                addMessage(new VerifyMessage(obj, VerifyMessageId.SplashScreen_ServerInteraction, obj.Name));
            }
        }

        /// <summary>
        /// A null flow means no loop context, so false. Otherwise the node counts as iterated when
        /// some visible For Each other than the node itself has the node in its cycle. When
        /// listIdentifier is left empty, any such For Each counts; otherwise the For Each must
        /// iterate that list.
        /// </summary>
        public static bool IsBeingIterated(this AbstractNode node, F.AbstractFlowWithScope flow, string listIdentifier = null) {
            if (flow == null) {
                return false;
            }

            return flow.GetVisibleNodeListForNode(node).OfType<Nodes.ForEach>().Any(forEachNode => forEachNode != node && forEachNode.CycleContains(node) && (listIdentifier.IsEmpty() || forEachNode.IsIterating(listIdentifier)));
        }

        /// <summary>
        /// Walks upstream breadth-first from the node's in-links, one level per depth value. A
        /// maxSearchDepth of 0 examines only the direct in-links, and a value of 2 examines three
        /// levels. Reaching a For Each through its Cycle link means the node lies in that loop
        /// body.
        /// </summary>
        public static bool IsInsideCycle(this AbstractNode node, int maxSearchDepth = 0) {
            HashSet<AbstractLink> visitedLinks = new HashSet<AbstractLink>(node.InLinks);
            Queue<AbstractLink> linksToExpand = new Queue<AbstractLink>(node.InLinks);

            // The loop ends early when the queue empties, for example for a node with no in-links,
            // and the result is false.
            for (int depth = 0; depth <= maxSearchDepth && !linksToExpand.IsEmpty(); depth++) {
                // Snapshotting the count makes each pass of the outer loop consume exactly one
                // level; links enqueued during the pass belong to the next depth.
                int iterationSize = linksToExpand.Count;
                while (iterationSize-- > 0) {
                    AbstractLink currentLink = linksToExpand.Dequeue();
                    Nodes.ForEach forEachNode = currentLink.SourceNode as Nodes.ForEach;
                    if (forEachNode != null) {
                        if (currentLink is Links.Cycle) {
                            //We reached a For Each with the cycle in input.
                            return true;
                        } else {
                            // Reaching a For Each through a non-cycle link means the node is
                            // downstream of that loop. Marking its cycle link as visited keeps the
                            // walk back through the loop body from meeting that link later and
                            // reporting a false positive.
                            visitedLinks.Add(forEachNode.CycleLink);
                        }
                    }
                    // Links are marked visited when enqueued, not when dequeued, so each link is
                    // expanded at most once even in graphs with merges.
                    List<AbstractLink> unvisitedUpstreamLinks = currentLink.SourceNode.InLinks.Where(link => !visitedLinks.Contains(link)).ToList();
                    visitedLinks.AddRange(unvisitedUpstreamLinks);
                    unvisitedUpstreamLinks.Apply(link => linksToExpand.Enqueue(link));
                }
            }
            return false;
        }

        /// <summary>
        /// Decides whether a data source should be left out of the scope seen from context. A null
        /// context, or any exception while checking, gives false.
        /// </summary>
        public static bool ShouldExcludeFromScope(this IViewDataSourceWithDataFetchStatus dataSourceWithIsDataFetched, AbstractObject context) {
            if (context != null) {
                try {
                    // With screen data dependencies enabled, the source is excluded only for
                    // contexts inside that same source. Without the feature, a context inside any
                    // data-fetch-aware source excludes it.
                    if (ModelFeatures.ModelFeatures.ScreenDataDependencies.CanBeUsedInServiceStudio(context.OwnerESpace)) {
                        return context.FindParentOrSelf<IViewDataSourceWithDataFetchStatus>() == dataSourceWithIsDataFetched;
                    } else {
                        return context.FindParentOrSelf<IViewDataSourceWithDataFetchStatus>() != null;
                    }
                } catch {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// The referer must be an IObject for the cast to succeed. Only a change inside a client
        /// screen action flow invalidates that flow's lifecycle scalability warnings; elsewhere
        /// nothing happens.
        /// </summary>
        public static void OnAfterRefererChanged(this IViewDataSourceWithDataFetchStatus dataSourceWithIsDataFetched, IReferer referer) {
            NRFlows.ClientScreenActionFlow actionFlow = ((IObject)referer).AsAbstractObject.FindParentOrSelf<NRFlows.ClientScreenActionFlow>();
            if (actionFlow != null) {
                actionFlow.InvalidateLifecycleEventsScalabilityWarnings();
            }
        }

        /// <summary>
        /// Entity actions are targets only when their entity is not a client entity; all other
        /// actions qualify only by implementing the interface.
        /// </summary>
        public static bool IsIServerExecuteActionClientSideTarget(this IAction action) {
            if (action is AbstractEntityAction) {
                return !((AbstractEntityAction)action).Parent.IsClientEntity;
            }
            return action is IServerExecuteActionClientSideTarget;
        }

        /// <summary>
        /// Collects images from two sources: plain Image widgets through their actual image, and
        /// custom widgets that behave as image widgets through the descriptor's image property. The
        /// final filter drops custom widgets whose property holds no Image.
        /// </summary>
        public static IEnumerable<Image> GetAllImages(this global::ServiceStudio.Model.Interfaces.IWebBlock webBlock) {
            return webBlock.AsAbstractObject.GetAllChildrenOfType<WebWidgets.Image>().Select(img => img.ActualImage).OfType<Image>()
                .Concat(webBlock.AsAbstractObject.GetAllChildrenOfType<NRWebWidgets.CustomWidget>()
                        .Where(widget => widget.BehavesAs<IImageWidgetDescriptor>())
                        .Select(widget => WidgetFactory.Instance.GetWidgetDescriptor<IImageWidgetDescriptor>().ImageProperty.GetValue(widget) as Image))
                .Where(img => img != null);
        }

        /// <summary>
        /// Every client screen action flow name in the owning eSpace is returned, including the
        /// action's own name if it is one of them.
        /// </summary>
        public static IEnumerable<string> GetAllClientActionsToNameClashWith(this IExecuteActionClientSideTarget action) {
            return action.OwnerESpace.GetAllChildrenOfType<NRFlows.ClientScreenActionFlow>().Select(n => n.Name);
        }

        /// <summary>
        /// Every placeholder's parent is cast to ICustomWidget, so each iterator placeholder must
        /// sit directly in a custom widget.
        /// </summary>
        public static List<IExpression> GetListsBeingIterated(this NRWebWidgets.AbstractTopLevelWidget targetObj) {
            IWebCustomPlaceholderWidget placeholder = targetObj.FindParentOrSelf<IWebCustomPlaceholderWidget>();

            // Placeholders are found innermost first, so pushing them onto a stack makes popping
            // yield the outermost iterator first.
            Stack<IWebCustomPlaceholderWidget> iterators = new Stack<IWebCustomPlaceholderWidget>();
            while (placeholder != null) {
                if (placeholder.IsIteratorPlaceholder) { //we found an iterator on the path to the root, add it to the list
                    iterators.Push(placeholder);
                }
                placeholder = ((Interfaces.IWidget)placeholder).AsAbstractWidget.FindParent<IWebCustomPlaceholderWidget>();
            }

            List<IExpression> lists = new List<IExpression>();
            while (!iterators.IsEmpty()) {
                IWebCustomPlaceholderWidget it = iterators.Pop();
                ICustomWidget iterator = (ICustomWidget)it.GetParent();
                // Keeps record-list property values that are valid and that the placeholder
                // iterates, matching on the expression text with whitespace removed.
                var exps = from iterprop in iterator.CustomWidgetDescriptor.Properties.OfType<RecordListProperty>()
                           let expr = iterprop.GetValue(iterator) where expr != null && expr.IsValid && it.IsIterating(expr.DisplayValue.WithoutWhiteSpace())
                           select expr;
                // After the loop the list runs from the outermost iterator to the innermost. The
                // Distinct below keeps the first, outer occurrence of each text, and the Reverse
                // then leaves the innermost list at the front. For example, outer Orders and inner
                // Orders.Items give [Orders.Items, Orders].
                lists.AddRange(exps);
            }
            //several levels of iterators can iterate the same list, remove those duplicates
            lists = lists.Distinct(expr => expr.DisplayValue.WithoutWhiteSpace()).ToList();
            //place highest level of iteration first
            lists.Reverse();
            return lists;
        }

        /// <summary>
        /// Does nothing when both widgets share an owner. Otherwise the source is cloned, never
        /// moved, into the new parent, and only if it is allowed there. Custom objects are checked
        /// through their descriptor; other widgets through CanImportKind on their widget kind.
        /// </summary>
        public static void AddContent(this IPlaceholderArgumentWidget newParentWidget, AbstractWidget sourceWidget) {
            if (((Interfaces.IWidget)newParentWidget).Owner != sourceWidget.Owner) {
                if (sourceWidget is Interfaces.ICustomObject) {
                    if (!((Interfaces.ICustomObject)sourceWidget).GetCustomObjectDescriptor().IsAllowedIn(newParentWidget.AsAbstractObject, true)) {
                        return;
                    }
                } else {
                    AbstractWidgetKind kind = sourceWidget.AbstractWidgetKind;
                    if (!CanImportKind(newParentWidget, kind, _ => null, out _)) {
                        return;
                    }
                }
                ObjectCloner.CloneObject(sourceWidget, newParentWidget);
            }
        }

        /// <summary>
        /// Objects that track an original name return that name even when it differs from the
        /// current name.
        /// </summary>
        public static string GetOriginalNameOrName(this AbstractObject obj) {
            if (obj is IObjectWithOriginalName o) {
                return o.OriginalName;
            } else {
                return obj.Name;
            }
        }

        /// <summary>
        /// A null resource set is a no-op. Any resource whose name equals one of the given property
        /// names is cleared.
        /// </summary>
        public static void ClearAllResourcesForProperties(this TextResources resources, params PropertyDescriptor[] properties) {
            if (resources != null) {
                resources.ClearResources(resource => resource.Name.IsOneOf(properties.Select(p => p.Name).ToArray()));
            }
        }

        /// <summary>
        /// Decides whether referer counts as a usage of refered while finding usages of
        /// sourceOfFind. The checks run in order, and the first match decides the answer.
        /// </summary>
        public static bool IsBeingUsed(this AbstractObject sourceOfFind, AbstractObject referer, AbstractObject refered) {
            if (referer == sourceOfFind) { //ignore if referer is the same as the element we are deleting
                return false;
            }

            // For hidden targets other than anonymous structure attributes, expressions never
            // count as usages, and other referers count only when the target is an anonymous
            // structure or a list type.
            if (!refered.IsUserVisible && !(refered is AnonymousStructureAttribute)) {
                if (referer is Expressions.AbstractExpression) {
                    return false;
                } else if (!(refered is AnonymousStructure) && !(refered is ListType)) {
                    return false;
                }
            }

            //AnonymousStructureAttributes should be considered as being used only by the AnonymousStructure it belongs to
            //and not by structure types since we can't get references to the AnonymousStructureAttribute other than from the 
            //Child structure
            if (sourceOfFind is AbstractNamedRecord) {
                if (IsChildOf(referer, sourceOfFind) || referer is AbstractExternalAttributeValue) {
                    return false;
                }
            }

            if (sourceOfFind is AbstractRole && referer is RoleException) { //ignore role exceptions
                return false;
            }

            if (sourceOfFind is AbstractAttribute && referer is AbstractAttributeValue) { //ignore attribute values
                return false;
            }

            WebWidgets.TableRecordsHeaderRow nonVisibleTableParent = referer.FindParent<WebWidgets.TableRecordsHeaderRow>();
            if (nonVisibleTableParent != null && !nonVisibleTableParent.IsUserVisible) { //Non visible widgets of type Table Records shouldn't be considered has references
                return false;
            }

            if (referer is ReferenceStyleSheetImage || (referer is IReferenceElement && referer.IsOrIsInside<AbstractReferenceWidget>())) { //ignore element in a reference style sheet
                return false;
            }

            if (referer.IsOrIsInside<DataSetImplicitParameter>()) { //ignore dataset automatic generated parameters (&existing and &total)
                return false;
            }

            // Property objects return true here, before the broader exclusions below, so they
            // count as usages even inside an element action signature or builtin script action.
            if (referer is IPropertyObject) {
                return true;
            }

            if (referer.IsOrIsInside<AbstractElementActionSignature>() || referer.IsOrIsInside<BuiltinScriptAction>() || referer is Links.Relationship || referer is AttributeReference || (referer is WebWidgets.TableRecordsHeaderRow && !((WebWidgets.TableRecordsHeaderRow)referer).IsUserVisible) || (referer is Variables.ReferenceSerializableInputParameter && !(referer as Variables.ReferenceSerializableInputParameter).IsUserVisible)) {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns null when the parent is not a block instance widget.
        /// </summary>
        public static global::ServiceStudio.Model.Interfaces.IWebBlock SourceWebBlock(this IParent<CustomEventHandler> parent) {
            return (parent as IWebBlockInstanceWidget)?.SourceWebBlock;
        }

        /// <summary>
        /// Resolves to the nearest IWebBlock enclosing the event's declaration, so only the block
        /// that defines an event can trigger it; a null event gives false.
        /// </summary>
        public static bool CanTriggerEvent(this global::ServiceStudio.Model.Interfaces.IWebBlock block, ICustomEvent @event) {
            return @event != null && block == @event.AsAbstractObject.FindParent<IWebBlock>();
        }

        /// <summary>
        /// The handler's parent must be a block instance widget. The action name joins the widget
        /// name, or the source block name when the widget has none, with the event name, so widget
        /// Header1 and event OnClick give Header1OnClick. The flow type follows whether the widget
        /// belongs to the new runtime.
        /// </summary>
        public static AbstractObject CreateHandlerAction(this CustomEventHandler handler) {
            IWebBlockInstanceWidget widget = (IWebBlockInstanceWidget)handler.GetParent();
            String actionName = (((IObject)widget).AsAbstractObject.Name ?? widget.SourceWebBlock.Name) + handler.Event.Name;
            AbstractFlow action = null;
            if (IsNewRuntimeObject(((IObject)widget).AsAbstractObject)) {
                action = new NRFlows.ClientScreenActionFlow(handler.FindParentOrSelf<NRNodes.AbstractWebInteractiveContentNode>(), actionName);
            } else {
                action = new F.WebScreenAction(handler.FindParentOrSelf<Nodes.AbstractWebInteractiveContentNode>(), actionName);
            }
            // Standard nodes are created before parameters are added, so the new action starts
            // with its default flow nodes in place.
            action.CreateStandardNodes();

            // Each event parameter becomes an input parameter of the same name and type, provided
            // the created flow accepts input parameters.
            if (action is IInputOrReferenceParametersProvider<IInputParameter> actionWithInput) {
                handler.Event.Parameters.Apply(e => {
                    actionWithInput.AddNewParameter(e.Name, e.Type);
                });
            }

            return action;
        }

        public static void SyncCustomEventArgumentsIfNeeded(this CustomEventHandler handler) {
            IEnumerable<string> eventArgDisplayNames = ((IAction)handler.Event).InputParameters.Select(i => i.DisplayName);
            //Check if any of the arguments are still referencing the event because it did not change the header
            IEnumerable<Argument> matchingArgs = handler.Arguments.Where(a => eventArgDisplayNames.Contains(a.DisplayName));
            // Arguments already named like an event input are reset to that name as their value.
            matchingArgs.Apply(a => a.SetValue(a.DisplayName));
            //If the arguments don't have the correct values (could happen when opening an older SS version)
            if (matchingArgs.IsEmpty() && ((IAction)handler.Event).InputParameters.Count() == handler.Arguments.Count()) {
                // For each event parameter in turn, every argument of the same type gets that
                // parameter's name as its value.
                foreach (Variables.AbstractInputParameter eventInputParameter in ((IAction)handler.Event).InputParameters) {
                    handler.Arguments.Apply(argument => {
                        if (argument.Type.Equals(eventInputParameter.VariableType)) {
                            argument.SetValue(eventInputParameter.Name);
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Same syncing as the overload above, for new-runtime event handlers. An event with null
        /// parameters is left alone, and types are matched by the argument type's display name
        /// against the parameter type's string form.
        /// </summary>
        public static void SyncCustomEventArgumentsIfNeeded(this NRWebWidgetEvents.EventHandler handler) {
            if (handler.Event.Parameters != null) {
                var parameters = handler.Event.Parameters.AsEnumerable();
                var eventParamDisplayNames = parameters.Select(i => i.Name);
                //Check if any of the arguments are still referencing the event because it did not change the header
                var matchingArgs = handler.Arguments.Where(a => eventParamDisplayNames.Contains(a.DisplayName));
                matchingArgs.Apply(a => a.SetValue(a.DisplayName));
                //If the arguments don't have the correct values (could happen when opening an older SS version)
                if (matchingArgs.IsEmpty() && parameters.Count() == handler.Arguments.Count()) {
                    foreach (var eventInputParameter in parameters) {
                        handler.Arguments.Apply(argument => {
                            if (argument.Type.DisplayName.Equals(eventInputParameter.Type.ToString())) {
                                argument.SetValue(eventInputParameter.Name);
                            }
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Scans all elements of the owning expression for the one listing this element as a child;
        /// top-level elements give null.
        /// </summary>
        public static ExpressionElement GetParentElement(this ExpressionElement element) {
            return element.OwnerExpression.ExpressionElements.FirstOrDefault(e => e.ChildElements.Contains(element));
        }

        /// <summary>
        /// Climbs parents while each is a CompoundIdentifier and returns the outermost one reached,
        /// or the element itself when its parent is of another kind or missing.
        /// </summary>
        public static ExpressionElement GetCompoundIdentifierHead(this ExpressionElement element) {
            var prevElem = element;
            while (true) {
                var nextElem = prevElem.GetParentElement();
                if (nextElem == null || !(nextElem is CompoundIdentifier)) {
                    break;
                }
                prevElem = nextElem;
            }
            return prevElem;
        }

        /// <summary>
        /// Returns the first attribute, across all entities used in the query, whose type is a
        /// reference to the given entity; null when either argument is null or nothing matches.
        /// </summary>
        public static AbstractEntityAttribute GetAttributeReferringEntity(this Nodes.AbstractDataSet dataSet, AbstractEntity entity) {
            if (dataSet != null && entity != null) {
                return dataSet.EntitiesUsedInQuery.SelectMany(ent => ent.EntityAttributes).FirstOrDefault(attr => attr.AttributeType is IEntityReferenceType refType && refType.Parent == entity);
            }
            return null;
        }

        /// <summary>
        /// Unwraps wrapper descriptors first. For custom widgets the change is raised on the custom
        /// property whose effective-value descriptor matches; if none matches nothing is raised,
        /// and more than one match makes SingleOrDefault throw.
        /// </summary>
        public static void NotifyPropertyChange(this AbstractObject obj, PropertyDescriptor descriptor) {
            if (descriptor is CustomPropertyWrapperPropertyDescriptor critDesc) {
                descriptor = critDesc.WrappedProperty;
            }
            if (obj is NRWebWidgets.CustomWidget customWidget) {
                var icp = customWidget.GetCustomProperties().SingleOrDefault(p => p.EffectiveValuePropertyDescriptor == descriptor);
                if (icp != null) {
                    obj.OnPropertyChanged(icp.Property);
                }
            } else {
                obj.OnPropertyChanged(descriptor);
            }
        }

        /// <summary>
        /// The icon argument is a caller-held cache. Without a custom image the default is returned
        /// and the cache is left untouched; otherwise the icon is built once and reused on later
        /// calls.
        /// </summary>
        internal static Icon GetEffectiveIcon(this IObjectWithCustomizableIcon obj, Icon defaultIcon, ref Icon icon) {
            if (obj.Image.IsEmpty()) {
                return defaultIcon;
            } else if (icon.IsEmpty()) {
                icon = new Icon(obj.Image, defaultIcon);
            }

            return icon;
        }

        /// <summary>
        /// The eSpace key is checked against three categories, and any one of them is enough.
        /// </summary>
        internal static bool RequiresDebugOrSupportMode(this ESpace eSpace) {
            return Constants.IsContentESpace(eSpace.Key) || Constants.IsProtectedESpace(eSpace.Key) || Constants.IsReadonlyESpace(eSpace.Key);
        }

        /// <summary>
        /// A null object is a no-op. Save preparation runs with the owning eSpace's read-only mode
        /// lifted, since it may change the model.
        /// </summary>
        internal static void PrepareForMerge(this AbstractObject obj) {
            if (obj == null) {
                return;
            }

            var eSpace = obj.OwnerESpace;
            eSpace.DisableReadOnlyModeIn(() => eSpace.PrepareForSave());
        }

        internal static void PrepareForSave(this ESpace eSpace) {
            //Only unregistered eSpaces have to be cleaned and validated since registered eSpaces already have those operations executed in the eSpace load phase
            if (ESpaceInstances.IsUnregisteredESpace(eSpace)) {
                // Cleanup runs before verification, so Verify checks the cleaned-up model.
                eSpace.EndCommandCleanup(false);
                eSpace.Verify();
            }
        }
    }
}

/*
 * Adds the WaitForMessage node's members that come from its interfaces: preparation access, screen
 * actions, navigation link answers, and helpers that filter related objects by whether they point
 * back to this node. It also gives content nodes and data sets scope caches, which collect the
 * names visible inside them. For data sets, expression visitors sort the references in an
 * expression into those that resolve inside the data set and those that point outside it. The
 * outer visitor runs a fresh inner visitor over each argument of an outside function call. If a
 * call to an outside function has an argument that refers inside the data set, it reports a verify
 * message. ReplacementPlan collects entity and attribute mappings. When the data set has dynamic
 * sorts, it also records the matching name strings.
 */
using static global::ServiceStudio.Model.Flows;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.UserSettings;
using ServiceStudio.Verify;
using System;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Linq;

namespace ServiceStudio.Model {
    public static partial class Nodes {
        public sealed partial class WaitForMessage : AbstractNode, ISMSDestinationWithUrl, IServerScreenFlowNode, IScreenFlowNode, Interfaces.IObject, Undo.ITrackableObject, ISSSerializable, WeakReferences.IObjectWithIdentifier, Serialization.IXmlSerializable, Commands.ICommandTarget, Import.IImportTarget, CopyPaste.IPasteTarget, DragDrop.IDropTarget, DragDrop.IDraggableObject, PluginAPI.DragDrop.IDraggableType, PluginAPI.Commands.ICustomCommandTarget, IObjectSignature, IDestinationWithUrl, IDestination, IInputParametersProvider, IReferedByName, ISMSDestination, INodeWithScreenActions, INode, IObjectWithPreparation, IBreakpointable, IServerScreenFlowNodeWithNavigationLinks, IScreenFlowNodeWithNavigationLinks, INodeWithFlowInNameUsedInReference, IServerScreenFlowNodeWithLabeledNavigationLinks, IScreenFlowNodeWithLabeledNavigationLinks, IObjectWithChangeTracking, IObjectWithDescription, IObjectWithWritableName {
            /// <summary>
            /// Runs the base reporting first, then adds at most one usage of the elements-metadata
            /// feature, with no property descriptor.
            /// </summary>
            protected override void InnerAddModelFeaturesUsages(Action<BridaNia.MetaModel.ModelFeatures.ModelFeature, PropertyDescriptor> addUsage) {
                base.InnerAddModelFeaturesUsages(addUsage);

                // Any stops at the first match. The usage is added if some metadata item's kind
                // has no feature or has a feature other than elements metadata. An empty Metadata
                // collection adds nothing here.
                if (Metadata.Any<AbstractMetadata>(c => c.AbstractObjectKind.ModelFeature == null || c.AbstractObjectKind.ModelFeature != ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata))
                    addUsage(ServiceStudio.ModelFeatures.ModelFeatures.ElementsMetadata, null);
            }

            IPreparationFlow IObjectWithPreparation.Preparation {
                get {
                    return Preparation;
                }
            }

            void IObjectWithPreparation.CreatePreparation() {
            }

            /// <summary>
            /// Exposes the node's ScreenActions collection through this interface.
            /// </summary>
            IEnumerable<AbstractScreenActionFlow> INodeWithScreenActions.ScreenActions {
                // Cast is lazy, so each item is converted only while the caller enumerates. An
                // item that is not an AbstractScreenActionFlow throws at that point.
                get {
                    return ScreenActions.Cast<AbstractScreenActionFlow>();
                }
            }

            /// <summary>
            /// Gives Default for every target, so no link from this node gets a special status.
            /// </summary>
            public NavigationLinkStatus GetNavigationLinkStatus(AbstractNode targetNode) {
                return NavigationLinkStatus.Default;
            }

            public void InvalidateNavigationLinksStatus() {
            }

            /// <summary>
            /// Returns null, so callers that use this interface get no cache from this node and
            /// must handle null.
            /// </summary>
            public ScopeCache GetTopLevelScopeEntriesCacheWithoutPreparationNodes(AbstractObject context) {
                return null;
            }

            /// <summary>
            /// Returns null for every target, meaning no label is supplied for links leaving this
            /// node.
            /// </summary>
            public string GetNavigationLinkLabel(AbstractNode targetNode) {
                return null;
            }
            /// <summary>
            /// The get, set and reverse accessors below all hand back the same backing collection,
            /// not a copy. Edits made through any of them land directly in _smsPatterns.
            /// </summary>
            private ISSCollection<SMSPattern> _WaitForMessage_SMSPatterns_Get() {
                return _smsPatterns;
            }

            private ISSCollection<SMSPattern> _WaitForMessage_SMSPatterns_Set() {
                return _smsPatterns;
            }

            private IEnumerable<SMSPattern> _WaitForMessage_SMSPatterns_ReverseManyToOne() {
                return _smsPatterns;
            }

            /// <summary>
            /// MustBeSet checks that a preparation exists before it is detached. The property is
            /// then set to null rather than the preparation flow being removed in any other way.
            /// </summary>
            private void _WaitForMessage_Preparation_Clear() {
                DebugExtensions.MustBeSet(Preparation);
                Preparation = null;
            }

            /// <summary>
            /// Filter predicate: true only for handlers whose Handler is this node.
            /// </summary>
            private bool _WaitForMessage_AbstractNode_IsEventFilter(CustomEventHandler e) {
                return e.Handler == this;
            }

            /// <summary>
            /// True only for goto nodes whose resolved destination is this node.
            /// </summary>
            private bool _WaitForMessage_AbstractLogicSourceNode_IsDestinationFilter(AbstractGoToDestinationNode e) {
                return e.GetDestination() == this;
            }

            /// <summary>
            /// The two overloads apply the same destination test to SMS patterns and to SMS
            /// destinations.
            /// </summary>
            private bool _WaitForMessage_AbstractSMSMessage_IsDestinationFilter(SMSPattern e) {
                return e.Destination == this;
            }

            private bool _WaitForMessage_AbstractSMSMessage_IsDestinationFilter(SMSDestination e) {
                return e.Destination == this;
            }
        }

        public abstract partial class AbstractContentNode : AbstractNode, IFlowNode, IFlowNodeSignature, IObjectSignature, BridaNia.Model.IObject, IServerContentNode, IContentNode, Interfaces.IObject, Undo.ITrackableObject, ISSSerializable, WeakReferences.IObjectWithIdentifier, Serialization.IXmlSerializable, Commands.ICommandTarget, Import.IImportTarget, CopyPaste.IPasteTarget, DragDrop.IDropTarget, DragDrop.IDraggableObject, PluginAPI.DragDrop.IDraggableType, PluginAPI.Commands.ICustomCommandTarget, IWidgetOwner, ITopLevelWidgetParent, IContentObject, IReferedByName, IObjectWithPreparation, IObjectWithWritableName {
            /// <summary>
            /// Scope cache for content nodes: on top of the base node entries, it adds local
            /// variables, widgets and possibly the node itself.
            /// </summary>
            protected class AbstractContentNodeScopeCache : AbstractNode.AbstractNodeScopeCache {
                private AbstractContentNode Owner {
                    get {
                        // The constructor only takes an AbstractContentNode, so this cast of the
                        // base owner field holds.
                        return (AbstractContentNode)owner;
                    }
                }

                public AbstractContentNodeScopeCache(AbstractContentNode owner) : base(owner) {
                }

                /// <summary>
                /// Base entries come first. Local variables are added unless AvoidEntry excludes
                /// the local variables collection for this cache.
                /// </summary>
                protected override void AddEntries() {
                    base.AddEntries();

                    if (!AvoidEntry(AbstractContentNode.LocalVariablesCollectionMetadata))
                        Owner.LocalVariables.Apply(obj => Add(obj));
                }

                /// <summary>
                /// Adds only the widgets that can be referred to in scope. The owner itself is
                /// added last, and only when it implements IReferedInScope.
                /// </summary>
                protected override void AddExtraEntries() {
                    base.AddExtraEntries();
                    Owner.AllWidgets.OfType<IReferedInScope>().Apply(widget => Add(widget));
                    if (Owner is IReferedInScope)
                        Add(Owner as IReferedInScope);
                }
            }

            protected class AbstractContentNodeScopeEntry : AbstractNode.AbstractNodeScopeEntry {
                private AbstractContentNode Owner {
                    get {
                        return (AbstractContentNode)OwnerObject;
                    }
                }

                public AbstractContentNodeScopeEntry(Scope.ScopeEntry parent, AbstractObject context, AbstractContentNode owner) :
                    base(parent, context, owner) {
                }
            }
        }

        public abstract partial class AbstractDataSet : AbstractQuery, IFlowNode, IFlowNodeSignature, IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Aggregates.IAggregate, BridaNia.Model.Logic.Aggregates.Full.IFullAggregate, BridaNia.Model.Logic.Aggregates.Database.IDatabaseAggregate, ITreeElementWithTypeHierarchyRoot, ITreeElementWithTypeHierarchy, Interfaces.IObject, Undo.ITrackableObject, ISSSerializable, WeakReferences.IObjectWithIdentifier, Serialization.IXmlSerializable, Commands.ICommandTarget, Import.IImportTarget, CopyPaste.IPasteTarget, DragDrop.IDropTarget, DragDrop.IDraggableObject, PluginAPI.DragDrop.IDraggableType, PluginAPI.Commands.ICustomCommandTarget, Framework.Commands.IObjectCommandTarget {
            /// <summary>
            /// Adds no entries of its own beyond the query cache.
            /// </summary>
            protected class AbstractDataSetScopeCache : AbstractQueryScopeCache {
                private AbstractDataSet Owner {
                    get {
                        return (AbstractDataSet)owner;
                    }
                }

                public AbstractDataSetScopeCache(AbstractDataSet owner) : base(owner) {
                }

                protected override void AddEntries() {
                    base.AddEntries();
                }
            }

            protected class AbstractDataSetScopeEntry : AbstractQueryScopeEntry {
                private AbstractDataSet Owner {
                    get {
                        return (AbstractDataSet)OwnerObject;
                    }
                }

                public AbstractDataSetScopeEntry(Scope.ScopeEntry parent, AbstractObject context, AbstractDataSet owner) :
                    base(parent, context, owner) {
                }
            }

            private sealed partial class CollectAndVerifyExternalExpressionsElementsVisitor : ExpressionElementVisitor {
                /// <summary>
                /// The data set decides which references count as internal, meaning they resolve to
                /// objects that are children of it.
                /// </summary>
                private AbstractDataSet dataSet;
                /// <summary>
                /// Filled during the visit in traversal order. It holds whole identifiers or calls,
                /// never their inner parts.
                /// </summary>
                private List<ExpressionElement> externalElements;
                private ParsedExpression expression;
                /// <summary>
                /// May be null. In that case invalid arguments are silently left out of both the
                /// result and the messages.
                /// </summary>
                private Action<VerifyMessage> addMessage;
                /// <summary>
                /// Filled lazily on the first error and reused for later errors in the same
                /// expression.
                /// </summary>
                private ElementsPositions elementsPositions;

                public IEnumerable<ExpressionElement> ExternalElements {
                    get {
                        return externalElements;
                    }
                }

                public CollectAndVerifyExternalExpressionsElementsVisitor(AbstractDataSet dataSet, ParsedExpression expression, Action<VerifyMessage> addMessage) {
                    this.externalElements = new List<ExpressionElement>();
                    this.dataSet = dataSet;
                    this.expression = expression;
                    this.addMessage = addMessage;
                }

                /// <summary>
                /// Runs a new internal-reference visitor over one argument subtree and returns the
                /// references it found there that point inside the data set.
                /// </summary>
                private IEnumerable<ReferenceExpressionElement> GetInternalElements(ExpressionElement element) {
                    CollectInternalExpressionsElementsVisitor visitor = new CollectInternalExpressionsElementsVisitor(dataSet);
                    element.Accept(visitor);
                    return visitor.InternalElements;
                }

                /// <summary>
                /// A by-name reference that is a call counts as external only when a builtin
                /// function with that name exists and is hidden for this query kind. An unknown
                /// name returns false, so that call's children are still visited. Any other by-name
                /// reference is external unless its text is "Entities". A resolved reference is
                /// external when its object is not inside the data set. An unresolved reference
                /// (null) is not external.
                /// </summary>
                private bool IsExternalReference(ReferenceExpressionElement element) {
                    if (element.Reference is ExpressionElementReferenceByName sameNameRef) {
                        if (element is CallFunction) {
                            BuiltinFunctions.BuiltinFunctionDescriptor funcDescriptor = BuiltinFunctions.Functions.FirstOrDefault(fn => fn.Name == sameNameRef.DisplayValue);
                            return funcDescriptor != null && !IsVisible(funcDescriptor);
                        }
                        return sameNameRef.DisplayValue != "Entities";
                    } else {
                        //if it's an entity or variable in expression, it's internal
                        var refObj = element.ReferedObject;
                        return refObj != null && !refObj.IsChildOf(dataSet);
                    }
                }

                /// <summary>
                /// Client-side data sets check the client-query flag, and all others check the
                /// server-query flag.
                /// </summary>
                private bool IsVisible(BuiltinFunctions.BuiltinFunctionDescriptor func) {
                    if (!dataSet.IsClientSide) {
                        return func.IsVisibleInServerQueries;
                    }
                    return func.IsVisibleInClientQueries;
                }

                /// <summary>
                /// Identifiers are leaves for this visitor: skipping children keeps their parts
                /// from being judged again.
                /// </summary>
                public override VisitorResult OnEnter(CompoundIdentifier element) {
                    if (IsExternalReference(element))
                        externalElements.Add(element);
                    return VisitorResult.SkipChildren;
                }

                public override VisitorResult OnEnter(Identifier element) {
                    if (IsExternalReference(element))
                        externalElements.Add(element);
                    return VisitorResult.SkipChildren;
                }

                /// <summary>
                /// For an external call, the call is recorded whole only if none of its arguments
                /// refers inside the data set. Otherwise one error is raised for the first internal
                /// reference, and the call is not recorded. In both cases children are skipped. A
                /// call that is not external continues, so its arguments are visited one by one.
                /// </summary>
                public override VisitorResult OnEnter(CallFunction element) {
                    if (IsExternalReference(element)) {
                        IEnumerable<ReferenceExpressionElement> internalElementsInArgument = element.Arguments.SelectMany(arg => GetInternalElements(arg));
                        if (internalElementsInArgument.IsEmpty())
                            externalElements.Add(element);
                        else
                            CreateErrorMessage(element, internalElementsInArgument.First());
                        return VisitorResult.SkipChildren;
                    }
                    return VisitorResult.Continue;
                }

                /// <summary>
                /// Checks the inner Call but records the whole compound element. Children are
                /// always skipped, even when the call is not external, so arguments of such
                /// compound calls are never visited here.
                /// </summary>
                public override VisitorResult OnEnter(CompoundCall element) {
                    if (IsExternalReference(element.Call)) {
                        IEnumerable<ReferenceExpressionElement> internalElementsInArgument = element.Call.Arguments.SelectMany(arg => GetInternalElements(arg));
                        if (internalElementsInArgument.IsEmpty())
                            externalElements.Add(element);
                        else
                            CreateErrorMessage(element.Call, internalElementsInArgument.First());
                    }

                    return VisitorResult.SkipChildren;
                }

                /// <summary>
                /// Builds the invalid-argument message placed at the internal element's position.
                /// The arguments are the function name and the node kind name in lower case.
                /// </summary>
                private void CreateErrorMessage(CallFunction function, ReferenceExpressionElement element) {
                    if (addMessage == null) return;

                    // Generates text for the whole root expression once, with this data set's
                    // scope, so element positions are known for every later message.
                    if (elementsPositions == null) {
                        GenerateTextVisitor visitor = new GenerateTextVisitor(dataSet.Scope, false, false, false);
                        expression.RootExpressionElement.Accept(visitor);

                        elementsPositions = visitor.ElementsPositions;
                    }

                    AbstractObject refObj = element.ReferedObject;
                    string funcName;
                    // Builtin calls carry a by-name reference whose text is the function name.
                    // Otherwise the name comes from the referred object's display name.
                    if (function.Reference != null) { //built in function
                        funcName = function.Reference.DisplayValue;
                    } else { //Aggregate
                        funcName = function.ReferedObject.DisplayName;
                    }

                    addMessage(element.CreateTextualVerifyMessage(expression.GetParent(), expression.AssociatedProperty, elementsPositions,
                        VerifyMessageId.InvalidArgumentForExternalFunction,
                        funcName, dataSet.AbstractNodeKind.DisplayName.ToLower()));
                }
            }

            /// <summary>
            /// Gathers every AbstractExpression reached in the recursive walk. Continue also
            /// gathers expressions nested inside others, while implicit data set parameters and
            /// everything below them are skipped.
            /// </summary>
            private sealed class CollectExpressionsVisitor : RecursiveVisitor {
                private List<AbstractExpression> expressions;
                private AbstractDataSet dataSet;

                public IEnumerable<AbstractExpression> Expressions {
                    get {
                        return expressions;
                    }
                }

                public CollectExpressionsVisitor(AbstractDataSet dataSet) {
                    this.expressions = new List<AbstractExpression>();
                    this.dataSet = dataSet;
                }

                public override VisitorResult OnEnter(DataSetImplicitParameter obj) {
                    return VisitorResult.SkipChildren;
                }

                public override VisitorResult OnEnter(AbstractExpression obj) {
                    expressions.Add(obj);
                    return VisitorResult.Continue;
                }
            }

            /// <summary>
            /// The counterpart of the external visitor. It records only identifiers resolved to
            /// objects inside the data set, and the default handling walks into calls and other
            /// elements.
            /// </summary>
            private sealed class CollectInternalExpressionsElementsVisitor : ExpressionElementVisitor {
                private AbstractDataSet dataSet;
                private List<ReferenceExpressionElement> internalElements;

                public IEnumerable<ReferenceExpressionElement> InternalElements {
                    get {
                        return internalElements;
                    }
                }

                public CollectInternalExpressionsElementsVisitor(AbstractDataSet dataSet) {
                    this.internalElements = new List<ReferenceExpressionElement>();
                    this.dataSet = dataSet;
                }

                /// <summary>
                /// An unresolved reference (null object) is never internal.
                /// </summary>
                private bool IsInternalReference(ReferenceExpressionElement element) {
                    //if it's an entity or variable in expression, it's internal
                    var refObj = element.ReferedObject;
                    if (refObj != null && refObj.IsChildOf(dataSet)) 
                        return true;
                    return false;
                }

                public override VisitorResult OnEnter(CompoundIdentifier element) {
                    if (IsInternalReference(element))
                        internalElements.Add(element);
                    return VisitorResult.SkipChildren;
                }

                public override VisitorResult OnEnter(Identifier element) {
                    if (IsInternalReference(element))
                        internalElements.Add(element);
                    return VisitorResult.SkipChildren;
                }
            }

            /// <summary>
            /// Clears implicit parameters across an expression tree except on the elements in the
            /// skip set.
            /// </summary>
            private sealed class CleanupImplicitParameterReferencesVisitor : ExpressionElementVisitor {
                private HashSet<ExpressionElement> elementsToSkip;

                public CleanupImplicitParameterReferencesVisitor(HashSet<ExpressionElement> elementsToSkip) {
                    this.elementsToSkip = elementsToSkip;
                }

                /// <summary>
                /// An element with an implicit parameter that is not in the set loses it, and its
                /// subtree is not visited. Elements in the set keep theirs, and the walk continues
                /// below them.
                /// </summary>
                public override VisitorResult OnEnterExpressionElement(ExpressionElement element) {
                    if (element.ImplicitParameter != null && !elementsToSkip.Contains(element)) {
                        element.ImplicitParameter = null;

                        return VisitorResult.SkipChildren;
                    }

                    return VisitorResult.Continue;
                }
            }

            public partial class ReplacementPlan {
                /// <summary>
                /// All collections start empty and the mappings are filled later through the Map
                /// methods. The data set's current element type and its dynamic-sort flag are
                /// captured here, at construction.
                /// </summary>
                public ReplacementPlan(AbstractDataSet dataSet) {
                    this.oldToNewSources = new Dictionary<DataSetOperations.AddSource, List<DataSetOperations.AddSource>>();
                    this.oldToNewSourcesNames = new Dictionary<string, List<string>>();

                    this.entitiesMapping = new Dictionary<AbstractEntity, HashSet<AbstractEntity>>();
                    this.attributesMapping = new Dictionary<AbstractEntityAttribute, AbstractEntityAttribute>();
                    this.joins = new List<Join>();
                    this.usages = new HashSet<EntityUsage>();

                    this.entitiesMappingByName = new Dictionary<string, HashSet<string>>();
                    this.attributesMappingByName = new Dictionary<string, string>();
                    this.attributesWithoutMapping = new HashSet<string>();

                    this.modifiedObjectsAndProps = new Dictionary<AbstractObject, HashSet<PropertyDescriptor>>();

                    this.dataSet = dataSet;
                    // A direct cast: a Type that is not a ListType throws. A null Type gives null
                    // through the ?. operator, as does an element type that is not an
                    // AnonymousStructure.
                    this.oldElementType = ((ListType)dataSet.Type)?.ElementType as AnonymousStructure;
                    // True when at least one combine-sources operation in the table has a dynamic
                    // sort.
                    this.hasDynamicSorts = !dataSet.Table
                        .TableOperations.OfType<DataSetOperations.CombineSources>()
                        .SelectMany(o => o.Sorts)
                        .Where(s => s.IsDynamic)
                        .IsEmpty();
                }

                /// <summary>
                /// Object mappings are always stored. Name mappings are built only when dynamic
                /// sorts exist, since those sorts refer to attributes by name strings.
                /// </summary>
                public void MapAttributes(Dictionary<AbstractEntityAttribute, AbstractEntityAttribute> attributesMapping) {
                    this.attributesMapping.AddRange(attributesMapping);

                    if (hasDynamicSorts) {
                        attributesMapping.Apply(p => MapAttributeNames(p.Key, p.Value));
                    }
                }

                /// <summary>
                /// Builds one name mapping for each source that adds the old attribute's entity.
                /// For example, with entity Order mapped to Invoice and attribute Id mapped to Id,
                /// source "Order2" maps the dynamic string for "Order2" and "Id" to the one for
                /// "Invoice2" and "Id". A source named "O" keeps "O" as its prefix.
                /// </summary>
                private void MapAttributeNames(AbstractEntityAttribute oldAttribute, AbstractEntityAttribute newAttribute) {
                    AbstractEntity oldParent = oldAttribute.GetParent();
                    string oldEntityName = oldParent.DisplayName;
                    string oldAttrName = oldAttribute.DisplayName;

                    AbstractEntity newParent = newAttribute.GetParent();
                    string newEntityName = newParent.DisplayName;
                    string newAttrName = newAttribute.DisplayName;

                    // Dictionary.Add throws when the same source and attribute name pair is mapped
                    // twice.
                    this.GetAddSources(oldParent)
                        .Select(s => s.DisplayName)
                        .Apply(n => {
                            // Join name might match the name of the entity the attribute belongs to (if attribute is the identifier)
                            string entityNamePrefix = n.StartsWith(oldEntityName) ? n.Replace(oldEntityName, newEntityName) : n;
                            this.attributesMappingByName.Add(DynamicSortReplacementHelpers.BuildFullAttributeDynamicString(n, oldAttrName), DynamicSortReplacementHelpers.BuildFullAttributeDynamicString(entityNamePrefix, newAttrName));
                });
                }

                /// <summary>
                /// Wraps the single new entity in a sequence and hands it to the overload that maps
                /// one old entity to many new ones.
                /// </summary>
                public void MapEntity(AbstractEntity oldEntity, AbstractEntity newEntity) {
                    MapEntity(oldEntity, newEntity.ToEnumerable());
                }
            }
        }
    }
}

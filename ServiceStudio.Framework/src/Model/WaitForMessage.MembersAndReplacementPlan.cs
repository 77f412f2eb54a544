/*
 * Lists the member collections a WaitForMessage node exposes and defines the helper types an
 * aggregate's ReplacementPlan uses to rewrite references inside expressions.
 * MembersCollectionMetadata yields the node's collections in a fixed order, and
 * GetCollectionMetadata<Type> picks a subset by exact type match. The EntityUsage visitors carry
 * the rewriting: Replace stores the plan, walks the expression tree, and on each identifier asks
 * the plan for a new data source, anonymous structure attribute or entity attribute, then rebuilds
 * the element's reference. Each subclass decides which identifiers to skip and how usages compare.
 * Join and HashSetEqualityComparer are small data and comparison helpers for the plan.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Expressions.Visitors;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Model.PropertyDescriptors;
using System.Linq;
using ServiceStudio.Undo;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Serialization;
using ServiceStudio.DragDrop;
using BridaNia.Model;
using BridaNia.Model.Logic.Aggregates;
using BridaNia.Model.Logic.Aggregates.Full;
using BridaNia.Model.Logic.Aggregates.Database;
using BridaNia.Model.Implementation.Enumerations;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using IParameter = ServiceStudio.Model.Interfaces.IParameter;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {
        public sealed partial class WaitForMessage : AbstractNode, ISMSDestinationWithUrl, IServerScreenFlowNode
        {
            /// <summary>
            /// Yields nine collections in a set order: the shared text resources first, then the
            /// node-specific collections, then the shared links last. Anything that enumerates the
            /// members sees them in this order.
            /// </summary>
            private static IEnumerable<CollectionMetadata> MembersCollectionMetadata
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return Nodes.WaitForMessage.InputParametersCollectionMetadata;
                    yield return Nodes.WaitForMessage.LocalVariablesCollectionMetadata;
                    yield return Nodes.WaitForMessage.PreparationCollectionMetadata;
                    yield return Nodes.WaitForMessage.ScreenActionsCollectionMetadata;
                    yield return Nodes.WaitForMessage.SMSPatternsCollectionMetadata;
                    yield return Nodes.WaitForMessage.PermissionsCollectionMetadata;
                    yield return Nodes.WaitForMessage.MetadataCollectionMetadata;
                    yield return AbstractNode.LinksCollectionMetadata;
                }
            }
            
            /// <summary>
            /// Each branch tests exact type equality, not assignability, so a subtype of a listed
            /// type gets no match and falls to the last branch. For example, Type = IAction yields
            /// Preparation then ScreenActions, while Type = AbstractVariable yields InputParameters
            /// then LocalVariables. Because this is an iterator, none of the branches runs until
            /// the result is enumerated.
            /// </summary>
            public static IEnumerable<CollectionMetadata> GetCollectionMetadata<Type>()
            {
				if (typeof(Type) == typeof(AbstractVariable))
				{
					yield return Nodes.WaitForMessage.InputParametersCollectionMetadata;
					yield return Nodes.WaitForMessage.LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Flows.AbstractPreparationFlow))
				{
					yield return Nodes.WaitForMessage.PreparationCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Flows.AbstractScreenActionFlow))
				{
					yield return Nodes.WaitForMessage.ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IAction))
				{
					yield return Nodes.WaitForMessage.PreparationCollectionMetadata;
					yield return Nodes.WaitForMessage.ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IDestination))
				{
					yield return Nodes.WaitForMessage.ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IDownloadAndOpenTarget))
				{
					yield return Nodes.WaitForMessage.ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IInputOrOutputParameter))
				{
					yield return Nodes.WaitForMessage.InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IInputParameter))
				{
					yield return Nodes.WaitForMessage.InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IInputParametersConsumer))
				{
					yield return Nodes.WaitForMessage.SMSPatternsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IInputParametersProvider))
				{
					yield return Nodes.WaitForMessage.ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IIntermediateObject))
				{
					yield return Nodes.WaitForMessage.SMSPatternsCollectionMetadata;
					yield return Nodes.WaitForMessage.PermissionsCollectionMetadata;
					yield return Nodes.WaitForMessage.MetadataCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithChangeTracking))
				{
					yield return Nodes.WaitForMessage.InputParametersCollectionMetadata;
					yield return Nodes.WaitForMessage.LocalVariablesCollectionMetadata;
					yield return Nodes.WaitForMessage.PreparationCollectionMetadata;
					yield return Nodes.WaitForMessage.ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithDefaultValue))
				{
					yield return Nodes.WaitForMessage.InputParametersCollectionMetadata;
					yield return Nodes.WaitForMessage.LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithDestinationProperty))
				{
					yield return Nodes.WaitForMessage.SMSPatternsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithMetadata))
				{
					// This subset starts with the links and leaves out both the text resources and
					// the Metadata collection itself, unlike the full member list.
					yield return AbstractNode.LinksCollectionMetadata;
					yield return Nodes.WaitForMessage.InputParametersCollectionMetadata;
					yield return Nodes.WaitForMessage.LocalVariablesCollectionMetadata;
					yield return Nodes.WaitForMessage.PreparationCollectionMetadata;
					yield return Nodes.WaitForMessage.ScreenActionsCollectionMetadata;
					yield return Nodes.WaitForMessage.SMSPatternsCollectionMetadata;
					yield return Nodes.WaitForMessage.PermissionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
				{
					yield return Nodes.WaitForMessage.InputParametersCollectionMetadata;
					yield return Nodes.WaitForMessage.LocalVariablesCollectionMetadata;
					yield return Nodes.WaitForMessage.SMSPatternsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithTypeProperty))
				{
					yield return Nodes.WaitForMessage.InputParametersCollectionMetadata;
					yield return Nodes.WaitForMessage.LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IObjectWithWritableName))
				{
					yield return Nodes.WaitForMessage.InputParametersCollectionMetadata;
					yield return Nodes.WaitForMessage.LocalVariablesCollectionMetadata;
					yield return Nodes.WaitForMessage.ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IParameter))
				{
					yield return Nodes.WaitForMessage.InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IReferedByName))
				{
					yield return Nodes.WaitForMessage.InputParametersCollectionMetadata;
					yield return Nodes.WaitForMessage.LocalVariablesCollectionMetadata;
					yield return Nodes.WaitForMessage.ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IReferenceableElement))
				{
					yield return Nodes.WaitForMessage.InputParametersCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ISMSDestination))
				{
					yield return Nodes.WaitForMessage.ScreenActionsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot))
				{
					yield return Nodes.WaitForMessage.InputParametersCollectionMetadata;
					yield return Nodes.WaitForMessage.LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(IWatchable))
				{
					yield return Nodes.WaitForMessage.InputParametersCollectionMetadata;
					yield return Nodes.WaitForMessage.LocalVariablesCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Links.Navigation))
				{
					yield return AbstractNode.LinksCollectionMetadata;
				}
				else if (typeof(Type) == typeof(SMSPattern))
				{
					yield return Nodes.WaitForMessage.SMSPatternsCollectionMetadata;
				}
				else if (typeof(Type) == typeof(Variables.AbstractInputParameter))
				{
					yield return Nodes.WaitForMessage.InputParametersCollectionMetadata;
				}
				else
				{
					// For an unlisted type nothing is yielded, so callers get an empty sequence
					// after this check runs. The check runs only when the sequence is enumerated.
					AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
				}
            }
        }
        
        public abstract partial class AbstractDataSet : AbstractQuery, IFlowNode, IFlowNodeSignature, IObjectSignature, BridaNia.Model.IObject, IAggregate, IFullAggregate, IDatabaseAggregate, ITreeElementWithTypeHierarchyRoot, ITreeElementWithTypeHierarchy
        {
            private sealed partial class CollectAndVerifyExternalExpressionsElementsVisitor : ExpressionElementVisitor
            {
            }
            
            public partial class ReplacementPlan
            {
                private partial class Join
                {
                    /// <summary>
                    /// The three properties are get-only and set once by the constructor, so a Join
                    /// cannot change after it is built.
                    /// </summary>
                    public AbstractEntityAttribute LeftAttribute { get; }
                    public AbstractEntityAttribute RightAttribute { get; }
                    public JoinType JoinType { get; }

                    public Join(AbstractEntityAttribute leftAttribute, AbstractEntityAttribute rightAttribute, JoinType joinType)
                    {
                        this.LeftAttribute = leftAttribute;
                        this.RightAttribute = rightAttribute;
                        this.JoinType = joinType;
                    }
                }
                
                /// <summary>
                /// Compares sets by content, so two sets holding the same items in a different
                /// insertion order count as equal.
                /// </summary>
                private class HashSetEqualityComparer<T> : IEqualityComparer<HashSet<T>>
                {
                    public bool Equals(HashSet<T> a, HashSet<T> b)
                    {
                        // Two null sets are equal, and a null set never equals a non-null one, so
                        // SetEquals is only called with two real sets.
                        if (a == null)
                        {
                            return b == null;
                        }
                        if (b == null)
                        {
                            return false;
                        }
                        return a.SetEquals(b);
                    }
                    
                    /// <summary>
                    /// Every set gets the same hash code, which keeps the hash consistent with
                    /// content equality without computing an order-independent hash. As a result,
                    /// each lookup in a hashed collection using this comparer falls through to
                    /// Equals against every stored set.
                    /// </summary>
                    public int GetHashCode(HashSet<T> obj)
                    {
                        return 0;
                    }
                    
                    public HashSetEqualityComparer()
                    {
                    }
                }
                
                private abstract partial class EntityUsage : ExpressionElementVisitor
                {
                    /// <summary>
                    /// Null until Replace assigns it. HandleElement reads it during the walk, so it
                    /// must be set before the visitor is accepted.
                    /// </summary>
                    internal ReplacementPlan plan;
                    internal ParsedExpression expression;
        /// <summary>
        /// Hook that lets each subclass skip identifiers it must not rewrite. Returning true leaves
        /// the element's reference untouched.
        /// </summary>
        protected abstract bool IgnoreElement(global::ServiceStudio.Expressions.ExpressionElements.ReferenceExpressionElement element);
                    protected EntityUsage(ParsedExpression expression)
                    {
                        this.expression = expression;
                    }
                    
                    /// <summary>
                    /// Two usages are equal when they wrap the same expression, compared with ==,
                    /// and have the same concrete class. So an inside-aggregate usage and a
                    /// type-conversion usage of one expression stay distinct entries.
                    /// </summary>
                    public override bool Equals(object obj)
                    {
                        EntityUsage entityUsage = obj as EntityUsage;
                        return entityUsage != null && this.expression == entityUsage.expression && base.GetType() == entityUsage.GetType();
                    }
                    
                    /// <summary>
                    /// Combines the same two inputs that Equals compares, so equal usages always
                    /// hash alike.
                    /// </summary>
                    public override int GetHashCode()
                    {
                        return this.expression.GetHashCode() ^ base.GetType().GetHashCode();
                    }
                    
                    /// <summary>
                    /// Passes null to the expression's Rebind after references have been swapped.
                    /// </summary>
                    public void Rebind()
                    {
                        this.expression.Rebind(null);
                    }
                    
                    /// <summary>
                    /// When the expression sits in a CustomProperty, this reports the property's
                    /// owner instead. The object recorded as modified is then the element that
                    /// holds the property.
                    /// </summary>
                    public AbstractObject ExpressionParentForModifiedObjects
                    {
                        get
                        {
                            AbstractObject abstractObject = this.expression.GetParent();
                            if (abstractObject is CustomProperty)
                            {
                                return abstractObject.GetParent();
                            }
                            return abstractObject;
                        }
                    }
                    
                    /// <summary>
                    /// Null when the expression has no associated property, so callers must handle
                    /// a missing descriptor.
                    /// </summary>
                    public PropertyDescriptor RelatedPropertyForModifiedProperties
                    {
                        get
                        {
                            if (this.expression.AssociatedProperty != null)
                            {
                                return this.expression.AssociatedProperty.AsPropertyDescriptor;
                            }
                            return null;
                        }
                    }
                    
                    /// <summary>
                    /// Zombie expressions are skipped before the plan is stored, so no rewriting or
                    /// cleanup happens for them. The plan is assigned before the walk because
                    /// HandleElement reads it. Cleanup runs after the walk because it checks
                    /// whether the rewritten expression is still valid.
                    /// </summary>
                    public void Replace(ReplacementPlan plan)
                    {
                        if (this.expression.IsZombie)
                        {
                            return;
                        }
                        this.plan = plan;
                        this.expression.RootExpressionElement.Accept(this);
                        this.CleanFormatingOnExpressionWidgets();
                    }
                    
                    /// <summary>
                    /// Acts only when the expression is invalid after rewriting and its root is a
                    /// function call whose display value starts with "Format". It then replaces the
                    /// widget's value with the text of the call's first argument, or an empty
                    /// string if there is none. So an invalid Format(X, ...) becomes just X. A
                    /// custom widget with an expression descriptor is handled first and returns.
                    /// Otherwise an inline expression is updated. Any other parent is left as it
                    /// is.
                    /// </summary>
                    private void CleanFormatingOnExpressionWidgets()
                    {
                        if (!this.expression.IsValid)
                        {
                            CallFunction cFunction = this.expression.RootExpressionElement as CallFunction;
                            if (cFunction != null && cFunction.Reference != null && cFunction.Reference.DisplayValue.StartsWith("Format"))
                            {
                                string str = cFunction.Arguments.FirstOrDefault<ArgumentExpression>()?.ArgumentExpressionElement?.GetText() ?? "";
                                NRWebWidgets.CustomWidget customWidget = this.ExpressionParentForModifiedObjects as NRWebWidgets.CustomWidget;
                                if (customWidget != null)
                                {
                                    if (customWidget.CustomWidgetDescriptor is IExpressionWidgetDescriptor expressionWidgetDescriptor)
                                    {
                                        expressionWidgetDescriptor.SetValue(customWidget, str);
                                        return;
                                    }
                                }
                                
                                WebWidgets.InlineExpression inlineExpression = this.ExpressionParentForModifiedObjects as WebWidgets.InlineExpression;
                                if (inlineExpression != null)
                                {
                                    WebWidgets.InlineExpression.ValuePropertyDescriptor.SetValue(inlineExpression, str);
                                }
                            }
                        }
                    }
                    
                    /// <summary>
                    /// Both simple and compound identifiers go through HandleElement. Returning the
                    /// base result keeps the visitor moving into child elements.
                    /// </summary>
                    public override VisitorResult OnEnter(Identifier element)
                    {
                        this.HandleElement(element);
                        return base.OnEnter(element);
                    }
                    
                    /// <summary>
                    /// Compound identifiers get the same treatment, so each part that names a data
                    /// source or attribute can be remapped.
                    /// </summary>
                    public override VisitorResult OnEnter(CompoundIdentifier element)
                    {
                        this.HandleElement(element);
                        return base.OnEnter(element);
                    }
                    
                    /// <summary>
                    /// Tries three kinds of replacement in order, and the first one that succeeds
                    /// sets the new reference and stops. The data source and anonymous attribute
                    /// lookups also receive the element, but the entity attribute lookup does not.
                    /// If the referenced object matches none of these types, or the plan has no
                    /// mapping, the reference stays unchanged.
                    /// </summary>
                    private void HandleElement(ReferenceExpressionElement element)
                    {
                        if (this.IgnoreElement(element))
                        {
                            return;
                        }
                        DataSource dataSource = element.ReferedObject as DataSource;
                        DataSource source;
                        if (dataSource != null && this.plan.TryGetNewSource(dataSource, element, out source))
                        {
                            // The new reference is built with false as its second argument; the
                            // two later branches pass the same value.
                            element.Reference = new ObjectElementReference(source, false);
                            return;
                        }
                        AnonymousStructureAttribute anonymousStructureAttribute = element.ReferedObject as AnonymousStructureAttribute;
                        AnonymousStructureAttribute attribute;
                        if (anonymousStructureAttribute != null && this.plan.TryGetNewAnonymousStructureAttribute(anonymousStructureAttribute, element, out attribute))
                        {
                            element.Reference = new ObjectElementReference(attribute, false);
                            return;
                        }
                        AbstractEntityAttribute abstractEntityAttribute = element.ReferedObject as AbstractEntityAttribute;
                        AbstractEntityAttribute attribute2;
                        if (abstractEntityAttribute != null && this.plan.TryGetNewAttribute(abstractEntityAttribute, out attribute2))
                        {
                            element.Reference = new ObjectElementReference(attribute2, false);
                        }
                    }
                }
                
                /// <summary>
                /// Used for expressions inside the aggregate itself, where every identifier is a
                /// candidate for remapping.
                /// </summary>
                private class EntityUsageInsideAggregate : EntityUsage
                {
                    public EntityUsageInsideAggregate(ParsedExpression expression) : base(expression)
                    {
                    }
                    
                    public override string ToString()
                    {
                        // The "Inside" tag and the expression text tell this usage apart from the
                        // other kinds when a usage is shown as text.
                        return string.Format("<Inside, {0}>", this.expression.GetText());
                    }
                    
                    protected override bool IgnoreElement(ReferenceExpressionElement element)
                    {
                        return false;
                    }
                }
                
                /// <summary>
                /// Used for expressions in a type conversion, where only attribute-based
                /// identifiers are remapped.
                /// </summary>
                private class EntityUsageInTypeConversion : EntityUsage
                {
                    public EntityUsageInTypeConversion(ParsedExpression expression) : base(expression)
                    {
                    }
                    
                    public override string ToString()
                    {
                        return string.Format("<TypeConv, {0}>", this.expression.GetText());
                    }
                    
                    /// <summary>
                    /// An element is rewritten only when its compound identifier head is a
                    /// reference to an AbstractAttribute. If the head is not a reference element,
                    /// or it points to anything else, the element is skipped.
                    /// </summary>
                    protected override bool IgnoreElement(ReferenceExpressionElement element)
                    {
                        ReferenceExpressionElement referenceExpressionElement = element.GetCompoundIdentifierHead() as ReferenceExpressionElement;
                        return referenceExpressionElement == null || !(referenceExpressionElement.ReferedObject is AbstractAttribute);
                    }
                }
                
                private partial class EntityUsageOutsideAggregate : EntityUsage
                {
                    /// <summary>
                    /// The object an identifier must be nested under to be rewritten. It is also
                    /// part of this usage's identity.
                    /// </summary>
                    internal AbstractObject context;
                    public EntityUsageOutsideAggregate(ParsedExpression expression, AbstractObject context) : base(expression)
                    {
                        this.context = context;
                    }
                    
                    public override string ToString()
                    {
                        // Shows the context's display name next to the expression text, since one
                        // expression can be recorded once per context.
                        return string.Format("<Outside, {0}, {1}>", this.expression.GetText(), this.context.DisplayName);
                    }
                    
                    /// <summary>
                    /// Adds context equality on top of the base check, so the same expression used
                    /// under two different contexts gives two distinct usages.
                    /// </summary>
                    public override bool Equals(object obj)
                    {
                        ReplacementPlan.EntityUsageOutsideAggregate entityUsageOutsideAggregate = obj as ReplacementPlan.EntityUsageOutsideAggregate;
                        return entityUsageOutsideAggregate != null && this.context == entityUsageOutsideAggregate.context && base.Equals(obj);
                    }
                    
                    /// <summary>
                    /// Mixes the context into the base hash so that equal usages still hash alike.
                    /// </summary>
                    public override int GetHashCode()
                    {
                        return base.GetHashCode() ^ this.context.GetHashCode();
                    }
                    
                    /// <summary>
                    /// Walks up from the element's parent, not the element itself, and rewrites
                    /// only if some ancestor reference points at the context. For example, if an
                    /// identifier's parent chain is A then B, and B refers to the context, the
                    /// result is false and the identifier is remapped. If the walk reaches the root
                    /// with no match, the element is ignored.
                    /// </summary>
                    protected override bool IgnoreElement(ReferenceExpressionElement element)
                    {
                        for (ExpressionElement expressionElement = element.GetParentElement(); expressionElement != null; expressionElement = expressionElement.GetParentElement())
                        {
                            ReferenceExpressionElement referenceExpressionElement = expressionElement as ReferenceExpressionElement;
                            if (referenceExpressionElement != null && referenceExpressionElement.ReferedObject == this.context)
                            {
                                return false;
                            }
                        }
                        return true;
                    }
                }
            }
        }
    }
}

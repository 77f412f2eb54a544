using CollectionIndex = BridaNia.Model.Implementation.CollectionIndex;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

using ServiceStudio.CopyPaste;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Verify;

using BridaNia.FrameworkExtensions;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model
{
public static partial class TutorialWidgets
{
    /// <summary>
    /// Tooltip container on the tutorial panel.
    /// </summary>
    [IconResourceKey("Widget.ToolTipContainer")]
    [ThemedIconResourceKey("Widget.ToolTipContainerSVG")]
    [BackwardsCompatibleAlias(AliasName = "ToolTipContainerWidget")]
    [ModelFeatureDependency(ModelFeatureDependencyType.AllInList, AllModelFeatureBitmask.ToolTip)]
    [ModelFeatureDependency(ModelFeatureDependencyType.AllInList, AllModelFeatureBitmask.Tutorials)]
    public sealed partial class ToolTipContainer : AbstractContainer, IContainerWidget
    {
        private IEnumerable<PropertyDescriptor> properties;
        /// <summary/>
        public sealed override TutorialWidgets.AbstractContainerKind AbstractContainerKind
        {
            get
            {
                return AbstractContainerKind<Kind>.Instance;
            }
        }

        /// <summary>
        /// Internal setter for ToolTip.
        /// </summary>
        private void SetToolTip(AbstractExpression value, SetReason reason)
        {
            // Reference equality means that setting the same expression instance again records no
            // change and raises no event.
            if (!object.ReferenceEquals(this._toolTip, value))
            {
                this.EnterWriteLock();
                try
                {
                    // The change is recorded in undo history before the field is overwritten, so
                    // the undo step keeps the previous expression.
                    Operations.CreateChangeField(this, _toolTipGetter, _toolTipSetter, ToolTipPropertyDescriptor.PropertyCSharpType);
                    this._toolTip = value;
                    // Whether the property-update event is raised depends on SkipPropertyUpdate
                    // for the new value; the field changes either way.
                    if (!this.SkipPropertyUpdate(value))
                    {
                        this.OnPropertyUpdate(ToolTipPropertyMetadata);
                    }
                }
                finally
                {
                    this.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Defines the true type of this instance, the "Accept" is the really important thing,
        /// using the right type of the visitor, the equivalent method is always called
        /// </summary>
        /// <param name="visitor">this instance double dispatcher</param>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor)
        {
            visitor.Visit(this);
        }

        /// <summary>
        /// Called when this object is entered on a walk
        /// </summary>
        /// <param name="visitor">the visitor to be called</param>
        /// <returns></returns>
        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
        {
            return visitor.OnEnter(this);
        }

        /// <summary>
        /// Called when this object is exited on a walk
        /// </summary>
        /// <param name="visitor">the visitor to be called</param>
        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
        {
            visitor.OnExit(this);
        }

        /// <inheritdoc cref="AbstractObject.Properties" />
        public override IEnumerable<PropertyDescriptor> Properties
        {
            get
            {
                // The merged property list is built once and then cached, with ToolTip appended
                // after all the base properties.
                if (this.properties == null)
                {
                    this.properties = base.Properties.Concat(ToolTipPropertyDescriptor).ToArray();
                }
                return this.properties;
            }
        }

        /// <inheritdoc cref="AbstractWidget.GetPropertyByName" />
        public override PropertyDescriptor GetPropertyByName(string name)
        {
            // ToolTip is matched by name ahead of the base lookup, so a base property with the
            // same name would never be returned.
            if (name == ToolTipPropertyDescriptor.Name)
            {
                return ToolTipPropertyDescriptor;
            }
            return base.GetPropertyByName(name);
        }



        /// <summary>
        /// Does validations regarding the properties of the object. 
        /// Should not be used as an extension point. 
        /// Please use <see cref="OnValidation"/> or one of its derivatives.
        /// </summary>
        /// <param name="addMessage"></param>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage)
        {
            base.ValidateProperties(addMessage);
            // The base validation runs first, then the ToolTip descriptor's own checks, so all the
            // messages go to the same callback.
            ToolTipPropertyDescriptor.Validate(this, addMessage);
        }

        /// <summary>
        /// Gets all the collections that may have children of the specified type.
        /// These collections are declared directly in the class, it doesn't include collections from subclasses.
        /// </summary>
        /// <returns>True is enumeration should continue.</returns>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
        {
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            // For intermediate objects this variant yields both collections: the metadata
            // collection first, then the child widgets.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.TutorialWidgets.HighlightContainer))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            // A type not matched above yields nothing; the selector check still runs for it.
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        /// <summary>
        /// Gets all the collections that may have children of the specified type.
        /// These collections are declared directly in the class, it doesn't include collections from subclasses.
        /// </summary>
        /// <returns>True is enumeration should continue.</returns>
        [DebuggerNonUserCode]
        public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
        {
            if (typeof(Type) == typeof(ServiceStudio.Model.AbstractWidget))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IHtmlElementWidget))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIfWidget))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IInlineExpressionWidget))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            // Unlike the non-direct variant, the direct lookup for intermediate objects yields
            // only the metadata collection and not the child widgets.
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject))
            {
                yield return ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithChangeTracking))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithMetadata))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IObjectWithPropertiesReferedByName))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWatchable))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            if (typeof(Type) == typeof(ServiceStudio.Model.TutorialWidgets.HighlightContainer))
            {
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield break;
            }
            AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
        }

        #region Children

        /// <summary>
        /// Gets the child collections that are declared by the worst derived instantiable class of this object.
        /// This properties is useful if the object is potentially a <see cref="IContainerObject"/> or a <see cref="ITextObject"/>.
        /// (which have their WalkNodeChildren methods overriden).
        /// </summary>
        /// <remarks>
        /// The order of the collections can be used by the Find references and renamer to set collections in order that is easier to set. 
        /// (some expressions depends on local variables defined on other collections). 
        /// As such objects with that kind of expressions should put them before the rest of the properties and names collections in this property.
        /// </remarks>
        public sealed override IEnumerable<CollectionMetadata> ChildCollections
        {
            get
            {
                // ToolTip comes last, after resources, child widgets and metadata; going by the
                // remark above, an expression that depends on names declared in other collections
                // is then processed after them.
                yield return TextResourcesCollectionMetadata;
                yield return AbstractContainer.ChildWidgetsCollectionMetadata;
                yield return ServiceStudio.Model.AbstractNonReferenceWidget.MetadataCollectionMetadata;
                yield return ToolTipCollectionMetadata;
            }
        }

        /// <summary>
        /// Checks if child of specific kind is accepted in a specific collection.
        /// The caller to this should also check other collection with same index (e.g.the IHaveClientActionsCollection interface)
        /// </summary>
        public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
        {

            if (collectionIndex == ToolTipPropertyDescriptor.CollectionIndex)
            {
                // Only expression kinds that report themselves allowed in this container are
                // accepted in the ToolTip slot.
                return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
            }
            return base.AcceptsKindInCollection(collectionIndex, childKind);

        }

        /// <summary>
        /// Gets the specified collection.
        /// </summary>
        /// <param name="collectionIndex">Collection index value.</param>
        protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
        {
            if (collectionIndex == ToolTipPropertyDescriptor.CollectionIndex)
            {
                // An unset tooltip still gives back a collection, with zero or one element, so
                // callers can iterate without checking for null.
                return this.ToolTip.ToSSSequence();
            }
            return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
        }

        /// <summary>
        /// Checks if the selected collection is currently empty.
        /// Prevents loading of complex properties when collection is empty and we only need to know about its size.
        /// </summary>
        /// <param name="collectionIndex">The index of the collection.</param>
        /// <returns>True if collection is empty.</returns>
        public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
        {
            if (collectionIndex == ToolTipPropertyDescriptor.CollectionIndex)
            {
                // Emptiness is decided by a null check on the field alone, without building the
                // collection.
                return this.ToolTip == null;
            }
            return base.ChildCollectionIsEmpty(collectionIndex);
        }

        #region ToolTip children

        /// <summary>
        /// A text associated with this container, used to show extra information (tooltip) in the Tutorial stage.
        /// </summary>
        public void SetToolTip(string value)
        {
            // The string goes through the shared expression helper instead of the private setter,
            // which takes an AbstractExpression.
            AbstractExpression.SetExpression(this, ToolTipPropertyDescriptor, value);
        }
        #endregion ToolTip children

        #endregion
        #region Expressions
        /// <summary>
        /// Gets all the expressions that are children of the current object.
        /// </summary>
        /// <returns></returns>
        public sealed override IEnumerable<CollectionMetadata> Expressions
        {
            get
            {
                yield return ToolTipCollectionMetadata;    
            }
        }


        /// <summary>
        /// Gets a expression on this expression parent.
        /// </summary>
        /// <param name="expressionIndex">Index of expression</param>
        public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
        {
            if(expressionIndex == ToolTipPropertyDescriptor.CollectionIndex)
            {
                return this.ToolTip;
            }
            else
            {
                return base.GetExpression(expressionIndex);
            }
        }

        /// <summary>
        /// Internal add of Expression. Will be called by the metamodel if addition is detected to be correct...
        /// </summary>
        /// <param name="child">Child to add</param>
        protected sealed override void AddExpression(AbstractExpression child)
        {
            if(child.AssociatedProperty.AsPropertyDescriptor == ToolTipPropertyDescriptor)
            {
                // An add is only valid when no tooltip exists yet; the slot holds exactly one
                // expression, so a second add must go through remove first.
                this.ToolTip.MustNotBeSet();
                this.SetToolTip(child, SetReason.PropertyChanged);
                // OnAfterChildAdded runs only after the field has been set, so handlers already
                // see the new tooltip.
                this.OnAfterChildAdded(child);
                return;
            }

            base.AddExpression(child);
        }
        /// <summary>
        /// Internal remove of Expression.
        /// Will be executed by the metamodel if change can be done and will be added to undo-redo is detected to be correct...
        /// </summary>
        /// <param name="child">Child to remove</param>
        protected sealed override void RemoveExpression(AbstractExpression child) 
        {
            if(child.AssociatedProperty.AsPropertyDescriptor == ToolTipPropertyDescriptor)
            {
                // A remove is only valid when a tooltip is present; clearing goes through
                // SetToolTip so the undo record and event still apply.
                this.ToolTip.MustBeSet();
                this.SetToolTip(null, SetReason.PropertyChanged);
                return;
            }

            base.RemoveExpression(child);
        }
        
        /// <summary>
        /// Gets the collection index at which a certain child expression is defined.
        /// </summary>
        /// <param name="child"></param>
        /// <returns></returns>
        protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
        {
            if (child.AssociatedProperty.AsPropertyDescriptor == ToolTipPropertyDescriptor)
            {
                return ToolTipCollectionMetadata;
            }
            return base.GetExpressionCollectionId(child);
        }
        
        /// <summary>
        /// Gets all the types that an expression for a certain property can have.
        /// This should be used by the UI when the user wants a list of all the entities & variables that are valid in a condition.
        /// What types can be used by an expression, depends on its owner-eSpace, 
        /// so we need to old an instance of OwnerESpaceProperty to be able to accurately get the list.
        /// </summary>
        /// <param name="exprProperty">used to distinguish between multiple expressions that can belong to an object</param>
        /// <returns></returns>
        public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
        {
            RequiredTypes requiredExpressionType;
            if(exprProperty.AsPropertyDescriptor == ToolTipPropertyDescriptor)
            {
                // The tooltip must evaluate to Text, resolved against the owner eSpace; for
                // example, an Integer expression would not meet these required types.
                requiredExpressionType = new RequiredTypes(this.OwnerESpace, TypeKind.Text);
            } 
            else 
            {
                requiredExpressionType = base.GetRequiredExpressionTypes(exprProperty);
            }
            return requiredExpressionType;                

        }
        /// <summary>
        /// Validation of mandatory expressions.
        /// </summary>
        /// <param name="exprProperty"></param>
        /// <param name="addMessage"></param>
        public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
        {
            if(exprProperty.AsPropertyDescriptor == ToolTipPropertyDescriptor)
            {
                // The mandatory checks for ToolTip are left to its descriptor, and the base is not
                // consulted for it.
                ToolTipPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                return;
            }

            base.ValidateMandatoryOfExpression(exprProperty, addMessage);
        }

        #endregion Expressions
    }
}
}

/*
 * Connects nine expression-valued properties of the drag-and-drop pointer to the model's generic
 * child-expression hooks. The drag source has four: target, text position, custom object kind name
 * and folder name. The drop target has five: target, text position, folder name, X and Y. Every
 * override takes the property descriptor of a child or property, compares it with these nine
 * descriptors in turn, and passes it to the AbstractPointer base implementation when none match.
 * Adding a child fills its property, removing it clears the property, and both use
 * SetReason.PropertyChanged. Type checking runs in two passes: a general required type per
 * property, then a narrower set of resolved signatures for the two target properties.
 */
namespace ServiceStudio.Model
{
    using ServiceStudio.Expressions;
    using ServiceStudio.Model.Signatures;
    using ServiceStudio.Verify;
    using System;
    using System.Collections.Generic;

    using ServiceStudio.Model.PropertyDescriptors;
    
    
    using BridaNia.RuntimeCommon;
    
    public static partial class ScriptNodes
    {
        public sealed partial class DragDropPointer : AbstractPointer
        {
            /// <summary>
            /// Enumeration is lazy and restarts on every read. The nine own collection slots always
            /// come first, in the drag-source-then-drop-target order also used by every other
            /// method here, followed by whatever the base pointer exposes.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    yield return DragSourceTargetCollectionMetadata;
                    yield return DragSourceTextPositionCollectionMetadata;
                    yield return DragSourceCustomObjectKindNameCollectionMetadata;
                    yield return DragSourceFolderNameCollectionMetadata;
                    yield return DropTargetTargetCollectionMetadata;
                    yield return DropTargetTextPositionCollectionMetadata;
                    yield return DropTargetFolderNameCollectionMetadata;
                    yield return DropTargetXCollectionMetadata;
                    yield return DropTargetYCollectionMetadata;
                   // Appending the base collections keeps inherited expression slots visible, so
                   // callers walking Expressions see the full set and not only the drag-and-drop
                   // ones.
                   foreach (var collection in base.Expressions) yield return collection;
                }
            }
    
            /// <summary>
            /// Looks up a slot by comparing the given index with the CollectionIndex of each of the
            /// nine descriptors. It returns whatever that property currently holds, so after
            /// RemoveExpression has run for that slot, the result is the null the property was set
            /// to.
            /// </summary>
            public sealed override AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
            {
                if (expressionIndex == DragSourceTargetPropertyDescriptor.CollectionIndex) return DragSourceTarget;
                if (expressionIndex == DragSourceTextPositionPropertyDescriptor.CollectionIndex) return DragSourceTextPosition;
                if (expressionIndex == DragSourceCustomObjectKindNamePropertyDescriptor.CollectionIndex) return DragSourceCustomObjectKindName;
                if (expressionIndex == DragSourceFolderNamePropertyDescriptor.CollectionIndex) return DragSourceFolderName;
                if (expressionIndex == DropTargetTargetPropertyDescriptor.CollectionIndex) return DropTargetTarget;
                if (expressionIndex == DropTargetTextPositionPropertyDescriptor.CollectionIndex) return DropTargetTextPosition;
                if (expressionIndex == DropTargetFolderNamePropertyDescriptor.CollectionIndex) return DropTargetFolderName;
                if (expressionIndex == DropTargetXPropertyDescriptor.CollectionIndex) return DropTargetX;
                if (expressionIndex == DropTargetYPropertyDescriptor.CollectionIndex) return DropTargetY;
    
                // An index that matches none of the nine descriptors is handled by the base class,
                // which covers properties it declares itself.
                return base.GetExpression(expressionIndex);
            }
            
            #region AddingChildren
    
            /// <summary>
            /// The child's own AssociatedProperty decides which slot it fills, not its position
            /// among siblings. Each branch follows the same order: check that the slot is empty,
            /// assign the child through the property setter, then call OnAfterChildAdded, so that
            /// hook only runs once the property already refers to the child.
            /// </summary>
            protected sealed override void AddExpression(AbstractExpression child)
            {
                // A child whose descriptor matches none of the nine falls through to
                // base.AddExpression at the end of the chain.
                var childProperty = child.AssociatedProperty.AsPropertyDescriptor;
    
                if (childProperty == DragSourceTargetPropertyDescriptor)
                {
                    // MustNotBeSet is applied to the current value before the setter runs. Adding
                    // a second expression to an occupied slot is treated as a broken precondition
                    // rather than a replacement of the old child.
                    DebugExtensions.MustNotBeSet(DragSourceTarget);
                    SetDragSourceTarget(child, SetReason.PropertyChanged);
                    // OnAfterChildAdded is called only in the branches handled here. For a child
                    // passed on to the base class, the base decides what follows.
                    this.OnAfterChildAdded(child);
                }
                else if (childProperty == DragSourceTextPositionPropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(DragSourceTextPosition);
                    SetDragSourceTextPosition(child, SetReason.PropertyChanged);
                    this.OnAfterChildAdded(child);
                }
                else if (childProperty == DragSourceCustomObjectKindNamePropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(DragSourceCustomObjectKindName);
                    SetDragSourceCustomObjectKindName(child, SetReason.PropertyChanged);
                    this.OnAfterChildAdded(child);
                }
                else if (childProperty == DragSourceFolderNamePropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(DragSourceFolderName);
                    SetDragSourceFolderName(child, SetReason.PropertyChanged);
                    this.OnAfterChildAdded(child);
                }
                else if (childProperty == DropTargetTargetPropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(DropTargetTarget);
                    SetDropTargetTarget(child, SetReason.PropertyChanged);
                    this.OnAfterChildAdded(child);
                }
                else if (childProperty == DropTargetTextPositionPropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(DropTargetTextPosition);
                    SetDropTargetTextPosition(child, SetReason.PropertyChanged);
                    this.OnAfterChildAdded(child);
                }
                else if (childProperty == DropTargetFolderNamePropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(DropTargetFolderName);
                    SetDropTargetFolderName(child, SetReason.PropertyChanged);
                    this.OnAfterChildAdded(child);
                }
                else if (childProperty == DropTargetXPropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(DropTargetX);
                    SetDropTargetX(child, SetReason.PropertyChanged);
                    this.OnAfterChildAdded(child);
                }
                else if (childProperty == DropTargetYPropertyDescriptor)
                {
                    DebugExtensions.MustNotBeSet(DropTargetY);
                    SetDropTargetY(child, SetReason.PropertyChanged);
                    this.OnAfterChildAdded(child);
                }
                else base.AddExpression(child);
            }
    
            #endregion
    
            #region RemoveExpression
    
            /// <summary>
            /// Mirrors AddExpression for the same nine descriptors. The slot must currently hold a
            /// value, and it is cleared by passing null to its setter with
            /// SetReason.PropertyChanged. Unlike the add path, no hook is invoked after the
            /// property is cleared.
            /// </summary>
            protected sealed override void RemoveExpression(AbstractExpression child)
            {
                var childProperty = child.AssociatedProperty.AsPropertyDescriptor;
    
                if (childProperty == DragSourceTargetPropertyDescriptor)
                {
                    // MustBeSet on the current value expresses the precondition that only an
                    // expression actually stored in this slot is being removed.
                    DebugExtensions.MustBeSet(DragSourceTarget);
                    SetDragSourceTarget(null, SetReason.PropertyChanged);
                }
                else if (childProperty == DragSourceTextPositionPropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(DragSourceTextPosition);
                    SetDragSourceTextPosition(null, SetReason.PropertyChanged);
                }
                else if (childProperty == DragSourceCustomObjectKindNamePropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(DragSourceCustomObjectKindName);
                    SetDragSourceCustomObjectKindName(null, SetReason.PropertyChanged);
                }
                else if (childProperty == DragSourceFolderNamePropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(DragSourceFolderName);
                    SetDragSourceFolderName(null, SetReason.PropertyChanged);
                }
                else if (childProperty == DropTargetTargetPropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(DropTargetTarget);
                    SetDropTargetTarget(null, SetReason.PropertyChanged);
                }
                else if (childProperty == DropTargetTextPositionPropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(DropTargetTextPosition);
                    SetDropTargetTextPosition(null, SetReason.PropertyChanged);
                }
                else if (childProperty == DropTargetFolderNamePropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(DropTargetFolderName);
                    SetDropTargetFolderName(null, SetReason.PropertyChanged);
                }
                else if (childProperty == DropTargetXPropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(DropTargetX);
                    SetDropTargetX(null, SetReason.PropertyChanged);
                }
                else if (childProperty == DropTargetYPropertyDescriptor)
                {
                    DebugExtensions.MustBeSet(DropTargetY);
                    SetDropTargetY(null, SetReason.PropertyChanged);
                }
                else base.RemoveExpression(child);
            }
    
            #endregion
    
    
            #region GetExpressionCollectionId
    
            /// <summary>
            /// Maps a child to the same CollectionMetadata object that Expressions yields for its
            /// slot. The collection reported for a child therefore always equals one of the entries
            /// enumerated by this node. Children of inherited properties get their metadata from
            /// the base class.
            /// </summary>
            protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                var childProperty = child.AssociatedProperty.AsPropertyDescriptor;
                if (childProperty == DragSourceTargetPropertyDescriptor)
                    return DragSourceTargetCollectionMetadata;
                else if (childProperty == DragSourceTextPositionPropertyDescriptor)
                    return DragSourceTextPositionCollectionMetadata;
                else if (childProperty == DragSourceCustomObjectKindNamePropertyDescriptor)
                    return DragSourceCustomObjectKindNameCollectionMetadata;
                else if (childProperty == DragSourceFolderNamePropertyDescriptor)
                    return DragSourceFolderNameCollectionMetadata;
                else if (childProperty == DropTargetTargetPropertyDescriptor)
                    return DropTargetTargetCollectionMetadata;
                else if (childProperty == DropTargetTextPositionPropertyDescriptor)
                    return DropTargetTextPositionCollectionMetadata;
                else if (childProperty == DropTargetFolderNamePropertyDescriptor)
                    return DropTargetFolderNameCollectionMetadata;
                else if (childProperty == DropTargetXPropertyDescriptor)
                    return DropTargetXCollectionMetadata;
                else if (childProperty == DropTargetYPropertyDescriptor)
                    return DropTargetYCollectionMetadata;
                else
                    return base.GetExpressionCollectionId(child);
            }
    
            #endregion
    
            #region TypeChecking
            #region GetRequiredExpressionTypes
                    
            /// <summary>
            /// A second pass that only touches the two target properties and replaces the
            /// first-pass result completely rather than adding to it. The drag source target
            /// accepts any of three signatures: ESpaceElementRecord, ScopeTreeNodeRecord or KindId.
            /// The drop target target accepts only ESpaceElementRecord. Each signature is resolved
            /// against OwnerESpace, so it is recomputed on every call. For all other descriptors,
            /// result is left exactly as the caller passed it.
            /// </summary>
            private void GetRequiredExpressionTypesOverride(IExpressionPropertyDescriptor exprProperty, ref RequiredTypes result)
            {
                if (exprProperty == DragSourceTargetPropertyDescriptor)
                {
                    result = new RequiredTypes(
                            ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.ESpaceElementRecord, OwnerESpace),
    ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.ScopeTreeNodeRecord, OwnerESpace),
    ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.KindId, OwnerESpace)
                            );
                }
                else if (exprProperty == DropTargetTargetPropertyDescriptor)
                {
                    result = new RequiredTypes(
                            ConstantTypeSignature.Resolve(ConstantTypeSignature.SignatureType.ESpaceElementRecord, OwnerESpace)
                            );
                }
            }
            
            /// <summary>
            /// Computes the required type of a child expression. The chain gives Any for both
            /// target properties, Integer for the two text positions and for X and Y, and Text for
            /// the custom object kind name and both folder names. The override pass then adjusts
            /// the result. Example: for DragSourceTarget the chain gives Any, then the override
            /// turns it into the three-signature set. For DropTargetX the chain gives Integer, and
            /// the override leaves it unchanged.
            /// </summary>
            public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                var childPropertyRawValue = exprProperty.AsPropertyDescriptor;
                // result is assigned in every branch of the following chain, including the base
                // fallback. That is why it can be passed by ref to the override pass without a
                // default value.
                RequiredTypes result;
    
                if (childPropertyRawValue == DragSourceTargetPropertyDescriptor)
                {
                	result = RequiredTypes.Any;
                }
                else if (childPropertyRawValue == DragSourceTextPositionPropertyDescriptor)
                {
                	result = new RequiredTypes(OwnerESpace, TypeKind.Integer);
                }
                else if (childPropertyRawValue == DragSourceCustomObjectKindNamePropertyDescriptor)
                {
                	result = new RequiredTypes(OwnerESpace, TypeKind.Text);
                }
                else if (childPropertyRawValue == DragSourceFolderNamePropertyDescriptor)
                {
                	result = new RequiredTypes(OwnerESpace, TypeKind.Text);
                }
                else if (childPropertyRawValue == DropTargetTargetPropertyDescriptor)
                {
                	result = RequiredTypes.Any;
                }
                else if (childPropertyRawValue == DropTargetTextPositionPropertyDescriptor)
                {
                	result = new RequiredTypes(OwnerESpace, TypeKind.Integer);
                }
                else if (childPropertyRawValue == DropTargetFolderNamePropertyDescriptor)
                {
                	result = new RequiredTypes(OwnerESpace, TypeKind.Text);
                }
                else if (childPropertyRawValue == DropTargetXPropertyDescriptor)
                {
                	result = new RequiredTypes(OwnerESpace, TypeKind.Integer);
                }
                else if (childPropertyRawValue == DropTargetYPropertyDescriptor)
                {
                	result = new RequiredTypes(OwnerESpace, TypeKind.Integer);
                }
                else
                {
                	// Inherited properties also pass through the override pass below. Since that
                	// pass only matches the two target descriptors, their base result comes back
                	// unchanged.
                	result = base.GetRequiredExpressionTypes(exprProperty);
                }
                
                // Must run after the chain. Calling it first would have its narrowed signatures
                // overwritten by the Any that the chain assigns to both target properties.
                GetRequiredExpressionTypesOverride(exprProperty, ref result);
                return result;
            }
    
            #endregion
            #endregion TypeChecking
    
            #region VerificationMandatoryness
    
            /// <summary>
            /// Each of the nine descriptors produces its own mandatory-value messages, given this
            /// node as the owner. Messages are passed to the addMessage callback instead of being
            /// returned, and zero or more may be reported for a single property. Descriptors from
            /// the base class are checked by base.ValidateMandatoryOfExpression.
            /// </summary>
            public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
            {
                var childPropertyRawValue = exprProperty.AsPropertyDescriptor;
                if (childPropertyRawValue == DragSourceTargetPropertyDescriptor)
                     DragSourceTargetPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                else if (childPropertyRawValue == DragSourceTextPositionPropertyDescriptor)
                     DragSourceTextPositionPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                else if (childPropertyRawValue == DragSourceCustomObjectKindNamePropertyDescriptor)
                     DragSourceCustomObjectKindNamePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                else if (childPropertyRawValue == DragSourceFolderNamePropertyDescriptor)
                     DragSourceFolderNamePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                else if (childPropertyRawValue == DropTargetTargetPropertyDescriptor)
                     DropTargetTargetPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                else if (childPropertyRawValue == DropTargetTextPositionPropertyDescriptor)
                     DropTargetTextPositionPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                else if (childPropertyRawValue == DropTargetFolderNamePropertyDescriptor)
                     DropTargetFolderNamePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                else if (childPropertyRawValue == DropTargetXPropertyDescriptor)
                     DropTargetXPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                else if (childPropertyRawValue == DropTargetYPropertyDescriptor)
                     DropTargetYPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                else
                    base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }
    
    
            #endregion VerificationMandatoryness
    
            #region Default values
            /// <summary>
            /// Both location defaults return the same enumeration member, PointerLocation.drop.
            /// They are computed in their getters rather than stored, so each read returns that
            /// constant.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.PointerLocation DragSourceLocationDefaultValue { get { return BridaNia.Model.Implementation.Enumerations.PointerLocation.drop; } }
            public BridaNia.Model.Implementation.Enumerations.PointerLocation DropTargetLocationDefaultValue { get { return BridaNia.Model.Implementation.Enumerations.PointerLocation.drop; } }
            #endregion
    
       }
    }
}

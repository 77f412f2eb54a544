/*
 * Lets generic model code inspect and edit a Pointer script node through property descriptors and
 * collection indexes instead of typed members. It covers the node's ten own properties, seven of
 * which are held as single expression children. Each of these properties has one descriptor, and
 * every lookup, validation, child-collection and expression method matches that descriptor first
 * and passes any unmatched request to the base class. Adding and removing an expression go through
 * AddExpression and RemoveExpression, which keep the matching expression property and the
 * emptiness checks in step. Calls on child collections and expressions only reach this class's
 * slots when given these descriptors' collection indexes or expressions tied to them.
 */
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Expressions;
using ServiceStudio.Verify;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class ScriptNodes
    {
        public sealed partial class Pointer : AbstractPointer
        {
            /// <summary>
            /// Cache for the Properties getter; it stays null until the first read and then holds
            /// the combined array of base and Pointer descriptors.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// The debugger attribute makes the debugger step over this method rather than stop
            /// inside it.
            /// </summary>
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                // Because this is typed as Pointer here, the compiler binds the Pointer-specific
                // OnExit overload of the visitor, so the visitor learns the concrete node type
                // without a type test.
                visitor.OnExit(this);
            }


            // Properties


            public override IEnumerable<PropertyDescriptor> Properties
            {
                // Later reads return the same cached array, so a change to base.Properties after
                // the first read is not picked up here.
                get
                {
                    // A null cache is the only signal that the list has not been built yet.
                    if (properties == null)
                    {
                        // Base descriptors come first and Pointer's ten follow in a fixed order;
                        // ToArray fixes the result so later enumerations do not rebuild the
                        // sequence.
                        properties = base.Properties.Concat(
                            TargetPropertyDescriptor,
                            LocationPropertyDescriptor,
                            TextPositionPropertyDescriptor,
                            FolderNamePropertyDescriptor,
                            TargetXPropertyDescriptor,
                            TargetYPropertyDescriptor,
                            CustomObjectKindNamePropertyDescriptor,
                            PropertyValuePropertyDescriptor,
                            ShowAtPropertyDescriptor,
                            HideAtPropertyDescriptor).ToArray();
                    }
                    // Callers get the cached array itself, typed only as IEnumerable.
                    return properties;
                }
            }


            // Dynamic lookup pattern (for external code that handles arbitrary objects)


            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Each check is an exact string comparison against a descriptor's Name, and the
                // first match wins, so the order of these checks decides which descriptor comes
                // back if two share a name.
                if (name == TargetPropertyDescriptor.Name) return TargetPropertyDescriptor;
                if (name == LocationPropertyDescriptor.Name) return LocationPropertyDescriptor;
                if (name == TextPositionPropertyDescriptor.Name) return TextPositionPropertyDescriptor;
                if (name == FolderNamePropertyDescriptor.Name) return FolderNamePropertyDescriptor;
                if (name == TargetXPropertyDescriptor.Name) return TargetXPropertyDescriptor;
                if (name == TargetYPropertyDescriptor.Name) return TargetYPropertyDescriptor;
                if (name == CustomObjectKindNamePropertyDescriptor.Name) return CustomObjectKindNamePropertyDescriptor;
                if (name == PropertyValuePropertyDescriptor.Name) return PropertyValuePropertyDescriptor;
                if (name == ShowAtPropertyDescriptor.Name) return ShowAtPropertyDescriptor;
                if (name == HideAtPropertyDescriptor.Name) return HideAtPropertyDescriptor;
                // A name that matches none of the ten Pointer descriptors is looked up in the base
                // class, and whatever it returns, including any not-found result, passes straight
                // back.
                return base.GetPropertyByName(name);
            }


            /// <summary>
            /// Collects verification messages through addMessage rather than returning them, so
            /// messages from the base and from every descriptor end up in one stream.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // Base properties are validated first, so their messages come before the
                // Pointer-specific ones.
                base.ValidateProperties(addMessage);
                // The seven expression-backed descriptors each run their own Validate against this
                // node.
                TargetPropertyDescriptor.Validate(this, addMessage);
                TextPositionPropertyDescriptor.Validate(this, addMessage);
                FolderNamePropertyDescriptor.Validate(this, addMessage);
                TargetXPropertyDescriptor.Validate(this, addMessage);
                TargetYPropertyDescriptor.Validate(this, addMessage);
                CustomObjectKindNamePropertyDescriptor.Validate(this, addMessage);
                PropertyValuePropertyDescriptor.Validate(this, addMessage);
                // ShowAt and HideAt are not expression children and use ValidateMandatory instead
                // of Validate.
                ShowAtPropertyDescriptor.ValidateMandatory(this, addMessage);
                HideAtPropertyDescriptor.ValidateMandatory(this, addMessage);
            }


            // Child collections


            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                // The type parameter named Type is compared for exact identity, so a type that
                // merely derives from or implements IIntermediateObject does not take this branch.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // For IIntermediateObject this yields Metadata and then Links, where the
                    // Directly variant below yields only Metadata.
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                }
                else
                {
                    // For IObjectWithMetadata the Links collection alone is reported.
                    if (typeof(Type) == typeof(IObjectWithMetadata))
                    {
                        yield return LinksCollectionMetadata;
                    }
                    else
                    {
                        // Any other type yields nothing; as this is an iterator, the check call
                        // runs only when the caller starts enumerating, not when the method is
                        // called.
                        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                    }
                }
            }


            /// <summary>
            /// Same type dispatch as GetCollectionsThatMayHaveChildrenOfType, limited to
            /// collections holding such children directly.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                // Exact type identity is tested here too, the same as in the method above.
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    // Unlike the method above, Links is left out for IIntermediateObject, so
                    // asking for IIntermediateObject gives Metadata only.
                    yield return MetadataCollectionMetadata;
                }
                else
                {
                    // IObjectWithMetadata gives Links here, the same answer as in the method
                    // above.
                    if (typeof(Type) == typeof(IObjectWithMetadata))
                    {
                        yield return LinksCollectionMetadata;
                    }
                    else
                    {
                        // Types matched by neither branch yield no collections, and the check runs
                        // only when the result is enumerated.
                        CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
                    }
                }
            }


            /// <summary>
            /// Lists all ten collections of this node in a fixed order, which is the order callers
            /// see when walking children.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    // Text resources, metadata and links come first, ahead of the seven expression
                    // collections.
                    yield return TextResourcesCollectionMetadata;
                    yield return MetadataCollectionMetadata;
                    yield return LinksCollectionMetadata;
                    // The seven expression collections follow in the same order as in the
                    // Expressions property below.
                    yield return TargetCollectionMetadata;
                    yield return TextPositionCollectionMetadata;
                    yield return FolderNameCollectionMetadata;
                    yield return TargetXCollectionMetadata;
                    yield return TargetYCollectionMetadata;
                    yield return CustomObjectKindNameCollectionMetadata;
                    yield return PropertyValueCollectionMetadata;
                }
            }


            /// <summary>
            /// Decides whether a child of a given kind may be placed in a given collection, the
            /// check that comes before the child is added.
            /// </summary>
            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                // Each of the seven expression collections takes a kind only if it is an
                // expression kind and that kind also reports itself allowed in this node; both
                // conditions must hold.
                if (collectionIndex == TargetPropertyDescriptor.CollectionIndex) return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                if (collectionIndex == TextPositionPropertyDescriptor.CollectionIndex) return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                if (collectionIndex == FolderNamePropertyDescriptor.CollectionIndex) return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                if (collectionIndex == TargetXPropertyDescriptor.CollectionIndex) return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                if (collectionIndex == TargetYPropertyDescriptor.CollectionIndex) return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                if (collectionIndex == CustomObjectKindNamePropertyDescriptor.CollectionIndex) return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                if (collectionIndex == PropertyValuePropertyDescriptor.CollectionIndex) return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this);
                // Indexes not belonging to the seven expression properties, such as Metadata or
                // Links, are left to the base class.
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }


            /// <summary>
            /// Returns the child collection for an index; each expression property holds at most
            /// one expression, so it is wrapped as a one-item sequence.
            /// </summary>
            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                // Collections.ToSSSequence turns the single expression into an ISSCollection;
                // skipUnloadedObjects is not used for these seven slots.
                if (collectionIndex == TargetPropertyDescriptor.CollectionIndex) return Collections.ToSSSequence(Target);
                if (collectionIndex == TextPositionPropertyDescriptor.CollectionIndex) return Collections.ToSSSequence(TextPosition);
                if (collectionIndex == FolderNamePropertyDescriptor.CollectionIndex) return Collections.ToSSSequence(FolderName);
                if (collectionIndex == TargetXPropertyDescriptor.CollectionIndex) return Collections.ToSSSequence(TargetX);
                if (collectionIndex == TargetYPropertyDescriptor.CollectionIndex) return Collections.ToSSSequence(TargetY);
                if (collectionIndex == CustomObjectKindNamePropertyDescriptor.CollectionIndex) return Collections.ToSSSequence(CustomObjectKindName);
                if (collectionIndex == PropertyValuePropertyDescriptor.CollectionIndex) return Collections.ToSSSequence(PropertyValue);
                // skipUnloadedObjects is passed on only when the index belongs to the base class.
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }


            /// <summary>
            /// Treats an expression slot as empty exactly when its property is null, which
            /// RemoveExpression produces by setting it to null.
            /// </summary>
            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex)
            {
                // Example: after RemoveExpression clears Target, this returns true for Target's
                // collection index.
                if (collectionIndex == TargetPropertyDescriptor.CollectionIndex) return (Target == null);
                if (collectionIndex == TextPositionPropertyDescriptor.CollectionIndex) return (TextPosition == null);
                if (collectionIndex == FolderNamePropertyDescriptor.CollectionIndex) return (FolderName == null);
                if (collectionIndex == TargetXPropertyDescriptor.CollectionIndex) return (TargetX == null);
                if (collectionIndex == TargetYPropertyDescriptor.CollectionIndex) return (TargetY == null);
                if (collectionIndex == CustomObjectKindNamePropertyDescriptor.CollectionIndex) return (CustomObjectKindName == null);
                if (collectionIndex == PropertyValuePropertyDescriptor.CollectionIndex) return (PropertyValue == null);
                return base.ChildCollectionIsEmpty(collectionIndex);
            }


            /// <summary>
            /// String setter: the text and Target's descriptor go to
            /// AbstractExpression.SetExpression, which decides how the expression is built and
            /// stored on this node.
            /// </summary>
            public void SetTarget(string value)
            {
                // The descriptor tells SetExpression which of this node's expression slots the
                // value belongs to.
                AbstractExpression.SetExpression(this, TargetPropertyDescriptor, value);
            }


            /// <summary>
            /// Same path as SetTarget, using the TextPosition descriptor.
            /// </summary>
            public void SetTextPosition(string value)
            {
                AbstractExpression.SetExpression(this, TextPositionPropertyDescriptor, value);
            }


            public void SetFolderName(string value)
            {
                AbstractExpression.SetExpression(this, FolderNamePropertyDescriptor, value);
            }


            /// <summary>
            /// Same path as SetTarget, using the TargetX descriptor; TargetY, CustomObjectKindName
            /// and PropertyValue below follow the same pattern.
            /// </summary>
            public void SetTargetX(string value)
            {
                AbstractExpression.SetExpression(this, TargetXPropertyDescriptor, value);
            }


            public void SetTargetY(string value)
            {
                AbstractExpression.SetExpression(this, TargetYPropertyDescriptor, value);
            }


            public void SetCustomObjectKindName(string value)
            {
                AbstractExpression.SetExpression(this, CustomObjectKindNamePropertyDescriptor, value);
            }


            public void SetPropertyValue(string value)
            {
                AbstractExpression.SetExpression(this, PropertyValuePropertyDescriptor, value);
            }


            /// <summary>
            /// Lists only the seven expression collections; text resources, metadata and links are
            /// left out here but appear in ChildCollections.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    // The order matches ChildCollections, so both walks visit the expressions in
                    // the same sequence.
                    yield return TargetCollectionMetadata;
                    yield return TextPositionCollectionMetadata;
                    yield return FolderNameCollectionMetadata;
                    yield return TargetXCollectionMetadata;
                    yield return TargetYCollectionMetadata;
                    yield return CustomObjectKindNameCollectionMetadata;
                    yield return PropertyValueCollectionMetadata;
                }
            }


            /// <summary>
            /// Maps an expression collection index to the expression held in that slot; the result
            /// is null when the slot is empty.
            /// </summary>
            public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex)
            {
                // Indexes are compared with each descriptor's CollectionIndex, the same keys that
                // TryGetChildCollection and ChildCollectionIsEmpty use.
                if (expressionIndex == TargetPropertyDescriptor.CollectionIndex)
                {
                    return Target;
                }
                else
                {
                    if (expressionIndex == TextPositionPropertyDescriptor.CollectionIndex)
                    {
                        return TextPosition;
                    }
                    else
                    {
                        if (expressionIndex == FolderNamePropertyDescriptor.CollectionIndex)
                        {
                            return FolderName;
                        }
                        else
                        {
                            if (expressionIndex == TargetXPropertyDescriptor.CollectionIndex)
                            {
                                return TargetX;
                            }
                            else
                            {
                                if (expressionIndex == TargetYPropertyDescriptor.CollectionIndex)
                                {
                                    return TargetY;
                                }
                                else
                                {
                                    if (expressionIndex == CustomObjectKindNamePropertyDescriptor.CollectionIndex)
                                    {
                                        return CustomObjectKindName;
                                    }
                                    else
                                    {
                                        if (expressionIndex == PropertyValuePropertyDescriptor.CollectionIndex)
                                        {
                                            return PropertyValue;
                                        }
                                        else
                                        {
                                            // An index outside the seven Pointer expressions goes
                                            // to the base class.
                                            return base.GetExpression(expressionIndex);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            /// <summary>
            /// Places a new expression into the slot chosen by the property it is tied to, and then
            /// raises the after-add notification.
            /// </summary>
            protected sealed override void AddExpression(AbstractExpression child)
            {
                // The child's AssociatedProperty decides the slot, so the child must already be
                // tied to one of this node's descriptors before it is added.
                PropertyDescriptor property = child.AssociatedProperty.AsPropertyDescriptor;
                if (property == TargetPropertyDescriptor)
                {
                    // Debug check that the slot is still empty, so adding a second Target while
                    // one is set fails this check in debug builds.
                    DebugExtensions.MustNotBeSet(Target);
                    // The typed setter with SetReason.PropertyChanged stores the child; this
                    // overload takes the expression object rather than a string.
                    SetTarget(child, SetReason.PropertyChanged);
                    // The notification comes after the setter, so handlers already see the child
                    // in its slot.
                    OnAfterChildAdded(child);
                }
                else
                {
                    if (property == TextPositionPropertyDescriptor)
                    {
                        DebugExtensions.MustNotBeSet(TextPosition);
                        SetTextPosition(child, SetReason.PropertyChanged);
                        OnAfterChildAdded(child);
                    }
                    else
                    {
                        if (property == FolderNamePropertyDescriptor)
                        {
                            DebugExtensions.MustNotBeSet(FolderName);
                            SetFolderName(child, SetReason.PropertyChanged);
                            OnAfterChildAdded(child);
                        }
                        else
                        {
                            if (property == TargetXPropertyDescriptor)
                            {
                                DebugExtensions.MustNotBeSet(TargetX);
                                SetTargetX(child, SetReason.PropertyChanged);
                                OnAfterChildAdded(child);
                            }
                            else
                            {
                                if (property == TargetYPropertyDescriptor)
                                {
                                    DebugExtensions.MustNotBeSet(TargetY);
                                    SetTargetY(child, SetReason.PropertyChanged);
                                    OnAfterChildAdded(child);
                                }
                                else
                                {
                                    if (property == CustomObjectKindNamePropertyDescriptor)
                                    {
                                        DebugExtensions.MustNotBeSet(CustomObjectKindName);
                                        SetCustomObjectKindName(child, SetReason.PropertyChanged);
                                        OnAfterChildAdded(child);
                                    }
                                    else
                                    {
                                        if (property == PropertyValuePropertyDescriptor)
                                        {
                                            DebugExtensions.MustNotBeSet(PropertyValue);
                                            SetPropertyValue(child, SetReason.PropertyChanged);
                                            OnAfterChildAdded(child);
                                        }
                                        else
                                        {
                                            // A child tied to a property not among the seven goes
                                            // to the base class.
                                            base.AddExpression(child);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            /// <summary>
            /// Clears the slot chosen by the removed expression's property; afterwards
            /// GetExpression returns null and ChildCollectionIsEmpty returns true for that slot.
            /// </summary>
            protected sealed override void RemoveExpression(AbstractExpression child)
            {
                // As in AddExpression, the slot is found from the child's associated property, not
                // by comparing the child object with the stored one.
                PropertyDescriptor property = child.AssociatedProperty.AsPropertyDescriptor;
                if (property == TargetPropertyDescriptor)
                {
                    // Debug check that the slot is filled, so removing from an empty Target slot
                    // fails this check in debug builds.
                    DebugExtensions.MustBeSet(Target);
                    // Setting null with SetReason.PropertyChanged is what empties the slot.
                    SetTarget(null, SetReason.PropertyChanged);
                }
                else
                {
                    if (property == TextPositionPropertyDescriptor)
                    {
                        DebugExtensions.MustBeSet(TextPosition);
                        SetTextPosition(null, SetReason.PropertyChanged);
                    }
                    else
                    {
                        if (property == FolderNamePropertyDescriptor)
                        {
                            DebugExtensions.MustBeSet(FolderName);
                            SetFolderName(null, SetReason.PropertyChanged);
                        }
                        else
                        {
                            if (property == TargetXPropertyDescriptor)
                            {
                                DebugExtensions.MustBeSet(TargetX);
                                SetTargetX(null, SetReason.PropertyChanged);
                            }
                            else
                            {
                                if (property == TargetYPropertyDescriptor)
                                {
                                    DebugExtensions.MustBeSet(TargetY);
                                    SetTargetY(null, SetReason.PropertyChanged);
                                }
                                else
                                {
                                    if (property == CustomObjectKindNamePropertyDescriptor)
                                    {
                                        DebugExtensions.MustBeSet(CustomObjectKindName);
                                        SetCustomObjectKindName(null, SetReason.PropertyChanged);
                                    }
                                    else
                                    {
                                        if (property == PropertyValuePropertyDescriptor)
                                        {
                                            DebugExtensions.MustBeSet(PropertyValue);
                                            SetPropertyValue(null, SetReason.PropertyChanged);
                                        }
                                        else
                                        {
                                            // Children tied to other properties are removed by the
                                            // base class.
                                            base.RemoveExpression(child);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            /// <summary>
            /// Maps an expression to the metadata of the collection that holds it, using the same
            /// property-to-slot matching as AddExpression and RemoveExpression.
            /// </summary>
            protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child)
            {
                PropertyDescriptor property = child.AssociatedProperty.AsPropertyDescriptor;
                // Example: an expression tied to TargetPropertyDescriptor gives
                // TargetCollectionMetadata, the entry yielded first by Expressions.
                if (property == TargetPropertyDescriptor) return TargetCollectionMetadata;
                if (property == TextPositionPropertyDescriptor) return TextPositionCollectionMetadata;
                if (property == FolderNamePropertyDescriptor) return FolderNameCollectionMetadata;
                if (property == TargetXPropertyDescriptor) return TargetXCollectionMetadata;
                if (property == TargetYPropertyDescriptor) return TargetYCollectionMetadata;
                if (property == CustomObjectKindNamePropertyDescriptor) return CustomObjectKindNameCollectionMetadata;
                if (property == PropertyValuePropertyDescriptor) return PropertyValueCollectionMetadata;
                // Expressions tied to other properties get their collection from the base class.
                return base.GetExpressionCollectionId(child);
            }


            // Children and expressions - Conditions and checking


            public sealed override RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                // Gives the types an expression may evaluate to, keyed by the descriptor behind
                // exprProperty.
                PropertyDescriptor property = exprProperty.AsPropertyDescriptor;
                if (property == TargetPropertyDescriptor)
                {
                    // Target takes an expression of any type.
                    return RequiredTypes.Any;
                }
                else
                {
                    if (property == TextPositionPropertyDescriptor)
                    {
                        // TextPosition, TargetX and TargetY must be of Single type, checked
                        // against the node's OwnerESpace; asking for TargetX, for example, returns
                        // RequiredTypes(OwnerESpace, TypeKind.Single).
                        return new RequiredTypes(OwnerESpace, TypeKind.Single);
                    }
                    else
                    {
                        if (property == FolderNamePropertyDescriptor)
                        {
                            // FolderName and CustomObjectKindName must be Text expressions.
                            return new RequiredTypes(OwnerESpace, TypeKind.Text);
                        }
                        else
                        {
                            if (property == TargetXPropertyDescriptor)
                            {
                                return new RequiredTypes(OwnerESpace, TypeKind.Single);
                            }
                            else
                            {
                                if (property == TargetYPropertyDescriptor)
                                {
                                    return new RequiredTypes(OwnerESpace, TypeKind.Single);
                                }
                                else
                                {
                                    if (property == CustomObjectKindNamePropertyDescriptor)
                                    {
                                        return new RequiredTypes(OwnerESpace, TypeKind.Text);
                                    }
                                    else
                                    {
                                        if (property == PropertyValuePropertyDescriptor)
                                        {
                                            // PropertyValue takes any type, like Target.
                                            return RequiredTypes.Any;
                                        }
                                        else
                                        {
                                            // Expression properties other than these seven get
                                            // their required types from the base class.
                                            return base.GetRequiredExpressionTypes(exprProperty);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            /// <summary>
            /// Adds mandatory-value messages for a single expression property, leaving the check
            /// itself to that property's descriptor.
            /// </summary>
            public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
            {
                PropertyDescriptor property = exprProperty.AsPropertyDescriptor;
                if (property == TargetPropertyDescriptor)
                {
                    // The descriptor's AddMandatoryVerifyMessages looks at this node and reports
                    // through addMessage.
                    TargetPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                }
                else
                {
                    if (property == TextPositionPropertyDescriptor)
                    {
                        TextPositionPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                    }
                    else
                    {
                        if (property == FolderNamePropertyDescriptor)
                        {
                            FolderNamePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                        }
                        else
                        {
                            if (property == TargetXPropertyDescriptor)
                            {
                                TargetXPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                            }
                            else
                            {
                                if (property == TargetYPropertyDescriptor)
                                {
                                    TargetYPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                                }
                                else
                                {
                                    if (property == CustomObjectKindNamePropertyDescriptor)
                                    {
                                        CustomObjectKindNamePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                                    }
                                    else
                                    {
                                        if (property == PropertyValuePropertyDescriptor)
                                        {
                                            PropertyValuePropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                                        }
                                        else
                                        {
                                            // Unmatched expression properties are checked by the
                                            // base class.
                                            base.ValidateMandatoryOfExpression(exprProperty, addMessage);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }


            // Default values


            public PointerLocation LocationDefaultValue { get { return PointerLocation.SetPointer; } }
        }
    }
}

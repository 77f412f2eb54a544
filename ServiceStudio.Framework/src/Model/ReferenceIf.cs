/*
 * Models the reference form of the If widget: a Condition expression, a DesignMode value and an
 * ordered Branches sequence of ReferenceIfBranch children. The condition and design-mode setters
 * take the write lock. They record each change through Operations.CreateChangeField before
 * assigning, then send a property update. The branch collection starts as an empty sequence. It is
 * replaced by an owned sequence either during load, in InitializeCollectionDuringLoad, or on the
 * first AddChild. The Condition is handled both as a single-item child collection and as the
 * widget's only expression slot. Explicit BridaNia signature members expose the same data under
 * signature types, converting the design mode and casting the branches. During merge,
 * MergeSequencesOrder reorders the branches to follow the matched foreign object.
 */
#nullable disable
#pragma warning disable CS0108
#pragma warning disable CS1591
using System;
using System.Diagnostics;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.Undo;
using ServiceStudio.Expressions;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Merge;
using ServiceStudio.Common;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
#nullable restore

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {

        /// <summary>
        /// Reference for If.
        /// </summary>
        public sealed partial class ReferenceIf : NRWebWidgets.AbstractReferenceTopLevelWidget,
            BridaNia.Model.UI.IWidgetSignature,
            BridaNia.Model.IObjectSignature,
            BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature,
            BridaNia.Model.UI.Mobile.Widgets.IIfWidgetSignature,
            ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IIf,
            ServiceStudio.Model.Interfaces.IIfWidget,
            ServiceStudio.Model.Interfaces.IWidget,
            ServiceStudio.Model.Interfaces.IContentObject,
            ServiceStudio.Model.Interfaces.IObject,
            ServiceStudio.Undo.ITrackableObject,
            ServiceStudio.Serialization.ISSSerializable,
            ServiceStudio.WeakReferences.IObjectWithIdentifier,
            ServiceStudio.Serialization.IXmlSerializable,
            ServiceStudio.Commands.ICommandTarget,
            ServiceStudio.Import.IImportTarget,
            ServiceStudio.CopyPaste.IPasteTarget,
            ServiceStudio.DragDrop.IDropTarget,
            ServiceStudio.DragDrop.IDraggableObject,
            ServiceStudio.PluginAPI.DragDrop.IDraggableType,
            ServiceStudio.PluginAPI.Commands.ICustomCommandTarget,
            ServiceStudio.Model.Interfaces.IWidgetWithDesignMode,
            ServiceStudio.Model.Interfaces.IHtmlElementWidget,
            ServiceStudio.Model.HtmlModel.IHtmlElement,
            ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IAbstractTopLevelWidget,
            ServiceStudio.Model.Interfaces.IAbstractNRWebWidget,
            ServiceStudio.Model.Interfaces.IAbstractWebWidget, IParent<ReferenceIfBranch>
        {
            // Null while no condition expression is attached; ChildCollectionIsEmpty and the
            // MustBeSet/MustNotBeSet checks in the expression methods rely on this.
            private AbstractExpression _condition;
            // Starts as an empty sequence. InitializeCollectionDuringLoad expects it to be
            // read-only at that point and swaps it for a sequence owned by this widget.
            private ISSSequence<ReferenceIfBranch> _branches = Collections.EmptySequence<ReferenceIfBranch>();
            // Cache for Properties, filled on the first read and reused afterwards.
            private IEnumerable<PropertyDescriptor> properties;
            // When TextResources is null, an empty sequence is returned instead.
            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
            // The signature culture enumeration is converted to a CultureInfo before the
            // translation is stored.
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) => CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);
           BridaNia.Model.IExpression BridaNia.Model.UI.Mobile.Widgets.IIfWidgetSignature.Condition => Condition;
           // Casts between the two DesignMode enumerations by underlying value, so their members
           // must have matching numbers.
           BridaNia.Model.Enumerations.DesignMode BridaNia.Model.UI.Mobile.Widgets.IIfWidgetSignature.DesignMode => (BridaNia.Model.Enumerations.DesignMode)DesignMode;
           // Explicit cast: it throws InvalidCastException if the branch does not implement the
           // branch signature interface. The same holds for FalseBranch below.
           BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidgetSignature BridaNia.Model.UI.Mobile.Widgets.IIfWidgetSignature.TrueBranch => (BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidgetSignature)TrueBranch;
           BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidgetSignature BridaNia.Model.UI.Mobile.Widgets.IIfWidgetSignature.FalseBranch => (BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidgetSignature)FalseBranch;
            // Every ReferenceIf reports the same Kind singleton.
            public sealed override AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind { get { return ReferenceIf.Kind.Instance; } }
            #region Properties

            #region Condition

            // Does nothing when the same reference is passed. Otherwise, under the write lock, it
            // registers the change with the field's getter and setter while the old value is still
            // in place, then assigns the new value. The update notification is sent unless
            // SkipPropertyUpdate says to skip it for this value.
            private void SetCondition(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
            {
                if (_condition != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _conditionGetter, _conditionSetter,
                            ConditionPropertyDescriptor.PropertyCSharpType);
                        _condition = value;
                        if (!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(ConditionPropertyMetadata);
                        }
                    }
                    finally
                    {
                        // Runs in finally, so the lock is released even if recording the change or
                        // sending the notification throws.
                        ExitWriteLock();
                    }
                }
            }

            #endregion
            #region DesignMode

            BridaNia.Model.Implementation.Enumerations.DesignMode _designMode;

            // Follows the same steps as SetCondition, except that the property update is always
            // sent once the value differs.
            private void SetDesignMode(BridaNia.Model.Implementation.Enumerations.DesignMode value, SetReason reason)
            {
                if (_designMode != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(this, _designModeGetter, _designModeSetter,
                            DesignModePropertyDescriptor.PropertyCSharpType);
                        _designMode = value;
                        OnPropertyUpdate(DesignModePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            public BridaNia.Model.Implementation.Enumerations.DesignMode DesignMode
            {
                get { return _designMode; }
                // Public assignments always use SetReason.PropertyChanged.
                set { SetDesignMode(value, SetReason.PropertyChanged); }
            }
            #endregion
            #endregion
            #region Visitors
            // Double dispatch: the visitor's Visit overload for ReferenceIf runs, and the
            // recursive-visitor hooks below work the same way.
            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }
            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }
            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }
            #endregion
            #region Children
            #region Properties

            public override IEnumerable<PropertyDescriptor> Properties
            {
                // Built once: the base descriptors followed by Condition and DesignMode, copied
                // into an array and cached. Later reads return that cached array.
                get { return this.properties ??= base.Properties.Concat(new PropertyDescriptor[] { ConditionPropertyDescriptor, DesignModePropertyDescriptor }).ToArray(); }
            }

            // Checks this class's two property names first and passes any other name to the base.
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == ConditionPropertyDescriptor.Name)
                {
                    return ConditionPropertyDescriptor;
                }
                if (name == DesignModePropertyDescriptor.Name)
                {
                    return DesignModePropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // Beyond the base checks, only the Condition descriptor is validated here;
                // DesignMode gets no extra check.
                ConditionPropertyDescriptor.Validate(this, addMessage);
            }
            #endregion
            #region Collections

            // Compares the type argument by exact equality, not assignability. Each of the 18
            // listed types yields only the Branches collection. Any other type yields nothing and
            // instead goes through CheckIfTypeIsInTypesForESpaceElementSelector. Because this is
            // an iterator, none of this runs until the result is enumerated.
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IClientPlaceholderWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ICustomObject))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIfWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IIntermediateObject))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithDefaultValue))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IObjectWithWritableName))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IPlaceholderWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferedByName))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ISignatureVisibleReferenceElement))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IUserVisibleReferenceElement))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(ReferenceCustomWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                // Reached only for an unlisted type, after which the sequence ends empty.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            // Same exact-type matching as above, but with a shorter list of five types; any other
            // type ends in the same selector check and an empty result.
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IHtmlElementWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IReferenceElement))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWatchable))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                if (typeof(Type) == typeof(IWidget))
                {
                    yield return BranchesCollectionMetadata;
                    yield break;
                }
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            public ISSSequence<ReferenceIfBranch> Branches
            {
                get { return _branches; }
                // Records the change only when the reference differs. Unlike SetCondition, it
                // neither takes the write lock nor sends a property update; AddChild relies on it
                // when it replaces the sequence.
                private set
                {
                    if (_branches != value)
                    {
                        Operations.CreateChangeField(this, _branchesGetter, _branchesSetter);
                        _branches = value;
                    }
                }
            }

            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // The matched foreign object is cast to ReferenceIf; this throws if the match
                // pairs this widget with another type.
                ReferenceIf foreignObject = (ReferenceIf)this.Match.ForeignObject;
                // Branch order is merged only when the match does not skip the Branches collection
                // and a sequence exists.
                if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.Branches) && Branches != null)
                {
                    // ChildMoved is raised only when MergeOrderWith reports that the order
                    // actually changed.
                    if (Branches.MergeOrderWith(foreignObject.Branches))
                    {
                        OnCollectionUpdate(BranchesCollectionMetadata, UpdateReason.ChildMoved);
                    }
                }
            }

            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                // Yields three collections in a fixed order: text resources, then branches, then
                // the condition.
                get
                {
                    yield return TextResourcesCollectionMetadata;
                    yield return BranchesCollectionMetadata;
                    yield return ConditionCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, AbstractObjectKind childKind)
            {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Branches)
                {
                    // The Branches collection accepts only the ReferenceIfBranch kind, and only
                    // when that kind is allowed under this widget.
                    return childKind == ReferenceIfBranch.Kind.Instance && childKind.IsAllowedIn(this);
                }
                if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex)
                {
                    // The condition slot accepts any expression kind that is allowed under this
                    // widget.
                    return childKind is ServiceStudio.Expressions.AbstractExpressionKind && childKind.IsAllowedIn(this);
                }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            protected override ISSCollection TryGetChildCollection(BridaNia.Model.Implementation.CollectionIndex collectionIndex, bool skipUnloadedObjects)
            {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Branches)
                {
                    return _branches;
                }
                if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex)
                {
                    // The single Condition is wrapped by Collections.ToSSSequence so that it can
                    // be read like any other child collection.
                    return Collections.ToSSSequence(Condition);
                }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            // For Branches, it first asserts that the current sequence is still read-only. When
            // the feature flag allows non-read-only collections with system objects, it accepts a
            // collection index that may contain system objects instead. Any other collection index
            // goes to the base.
            internal override void InitializeCollectionDuringLoad(BridaNia.Model.Implementation.CollectionIndex collectionIndex, int capacity)
            {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Branches)
                {
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly)
                    {
                        _branches.IsReadOnly.MustBeTrue();
                    }
                    else
                    {
                        (_branches.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }
                    // With no entries, a new sequence owned by this widget is created with the
                    // given capacity.
                    if (_branches.IsEmpty())
                    {
                        _branches = Collections.CreateSSSequence<ReferenceIfBranch>(this, BranchesCollectionMetadata, capacity);
                    }
                    else
                    {
                        // Existing entries must all come from the system structure. They are moved
                        // into a larger new sequence and placed first. For example, capacity 2
                        // with one system branch gives a sequence of capacity 3, with the system
                        // branch at index 0.
                        _branches.All(x => x.FromSystemStructure).MustBeTrue(); ////The structure must be filled with SystemObjects only
                        var systemObjects = _branches;
                        _branches = Collections.CreateSSSequence<ReferenceIfBranch>(this, BranchesCollectionMetadata, capacity + systemObjects.Count);
                        _branches.AddAll(systemObjects);
                    }
                }
                else
                {
                    base.InitializeCollectionDuringLoad(collectionIndex, capacity);
                }
            }

            public override bool ChildCollectionIsEmpty(BridaNia.Model.Implementation.CollectionIndex collectionIndex)
            {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.Branches)
                {
                    // The Branches check reads the public property, while the Condition check
                    // below tests the field for null.
                    return Branches.IsEmpty();
                }
                if (collectionIndex == ConditionPropertyDescriptor.CollectionIndex)
                {
                    return _condition == null;
                }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }
            void IParent<ReferenceIfBranch>.AddChild(ReferenceIfBranch child, bool isLazyLoading)
            {
                // The sequence is initialised and the child is added inside
                // DoModelChangeAffectingScopeCaches. Initialize's result is assigned through the
                // private setter, so a replacement sequence is recorded as a change.
                OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading, () =>
                {
                    Branches = Branches.Initialize(this, BranchesCollectionMetadata);
                    // AndCheckResult makes a failed add an error rather than a silent no-op.
                    Branches.Add(child).AndCheckResult();
                });
                // The after-add hook and the ChildCreated notification run only after the model
                // change has completed.
                OnAfterChildAdded(child);
                OnCollectionUpdate(BranchesCollectionMetadata, UpdateReason.ChildCreated);
            }
            void IParent<ReferenceIfBranch>.RemoveChild(ReferenceIfBranch child)
            {
                // The index is looked up and checked before anything is removed, so the child must
                // already be in Branches; the same index is later passed to OnAfterChildRemoved.
                var indexInParent = Branches.IndexOf(child).AndCheckResult();
                OwnerESpace.DoModelChangeAffectingScopeCaches(false, () => Branches.RemoveAt(indexInParent));
                // Here the collection notification comes before the after-removal hook, the
                // reverse of the order in AddChild.
                OnCollectionUpdate(BranchesCollectionMetadata, UpdateReason.ChildDeleted);
                OnAfterChildRemoved(child, indexInParent);
            }

            void IParent<ReferenceIfBranch>.OnChildUpdate(ReferenceIfBranch child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking)
            {
                // A branch's own change is reported as a ChildUpdated update on Branches, carrying
                // the original metadata and owner, and then the after-update hook runs.
                OnCollectionUpdate(BranchesCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<ReferenceIfBranch>.GetChildCollectionMetadata(ReferenceIfBranch child)
            {
                return BranchesCollectionMetadata;
            }

            ISSCollection<ReferenceIfBranch> IParent<ReferenceIfBranch>.GetChildCollection(ReferenceIfBranch child)
            {
                return Branches;
            }

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind)
            {
                // Only the ReferenceIfBranch kind maps to Branches; every other kind is left to
                // the base.
                if (kind == ReferenceIfBranch.Kind.Instance)
                {
                    return BranchesCollectionMetadata;
                }
                return base.GetChildCollectionMetadataForKind(kind);
            }
            #endregion
            #region Expressions

            #region Condition

            // Has no public setter; the condition changes through SetCondition(string) or through
            // AddExpression and RemoveExpression.
            public ServiceStudio.Expressions.AbstractExpression Condition
            {
                get
                {
                    return _condition;
                }
            }

            public void SetCondition(string value)
            {
                // Delegates to AbstractExpression.SetExpression with the Condition descriptor,
                // which decides how the text becomes an expression.
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, ConditionPropertyDescriptor, value);
            }

            #endregion
            public sealed override IEnumerable<CollectionMetadata> Expressions
            {
                get
                {
                    // Condition is the only expression slot this class adds.
                    yield return ConditionCollectionMetadata;
                }
            }

            public sealed override ServiceStudio.Expressions.AbstractExpression GetExpression(BridaNia.Model.Implementation.CollectionIndex expressionIndex)
            {
                if (expressionIndex == ConditionPropertyDescriptor.CollectionIndex)
                {
                    return Condition;
                }
                return base.GetExpression(expressionIndex);
            }

            protected sealed override void AddExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
                {
                    // Adding requires that no condition is set yet; the expression is then stored
                    // through SetCondition and the after-add hook runs. Expressions for any other
                    // property go to the base.
                    this.Condition.MustNotBeSet();
                    SetCondition(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }

            protected sealed override void RemoveExpression(ServiceStudio.Expressions.AbstractExpression child)
            {
                if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
                {
                    // Removing requires an existing condition, which is cleared by setting it to
                    // null.
                    this.Condition.MustBeSet();
                    SetCondition(null, SetReason.PropertyChanged);
                    return;
                }

                base.RemoveExpression(child);
            }

            protected sealed override CollectionMetadata GetExpressionCollectionId(ServiceStudio.Expressions.AbstractExpression child)
            {
                // Maps the condition expression to its collection metadata; other expressions are
                // resolved by the base.
                if (child.AssociatedProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
                {
                    return ConditionCollectionMetadata;
                }
                return base.GetExpressionCollectionId(child);
            }
            public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(IExpressionPropertyDescriptor exprProperty)
            {
                ServiceStudio.Expressions.RequiredTypes res;
                if (exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
                {
                    // The condition accepts an expression of any type here.
                    res = ServiceStudio.Expressions.RequiredTypes.Any;
                }
                else
                {
                    res = base.GetRequiredExpressionTypes(exprProperty);
                }
                return res;
            }
            public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage)
            {
                if (exprProperty.AsPropertyDescriptor == ConditionPropertyDescriptor)
                {
                    // The mandatory check for the condition is left to its descriptor, and the
                    // method returns without consulting the base.
                    ConditionPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                    return;
                }
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }

            // InDevelopment is reported as the default design mode.
            public BridaNia.Model.Implementation.Enumerations.DesignMode DesignModeDefaultValue => BridaNia.Model.Implementation.Enumerations.DesignMode.InDevelopment;
            #endregion
            #endregion
        }
    }
}

/*
 * Models a reference combo box widget. It exposes the Mandatory expression and the width and
 * margin settings as property descriptors, validates them, and owns a sequence of
 * ReferenceSpecialListEntry children. Children are added, removed and updated through the IParent
 * members. Each of those changes runs inside the owning eSpace's scope-cache change wrapper and
 * then raises collection-update and after-child callbacks. The Mandatory expression is kept in a
 * single field but is presented as a child collection and an expression slot, so generic tree,
 * merge and validation code can treat it like any other child.
 */
namespace ServiceStudio.Model {
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    using BridaNia.Model;
    using BridaNia.Model.Enumerations;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Implementation.Enumerations;
    using BridaNia.Model.UI;
    using BridaNia.Model.UI.Web.Widgets;
    using IWidgetSignature = global::BridaNia.Model.UI.IWidgetSignature;
    using BridaNia.RuntimeCommon;

    using ServiceStudio.Expressions;
    using ServiceStudio.Merge;
    using ServiceStudio.Model.Interfaces;
    using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
    using ServiceStudio.Model.PropertyDescriptors;
    using ServiceStudio.PluginAPI.Commands;
    using ServiceStudio.PluginAPI.DragDrop;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;

    public static partial class WebWidgets {

        [ModelObjectSyntax(HasSelector = true)]
        public sealed partial class ReferenceComboBox : IParent<Model.ReferenceSpecialListEntry> {
            /// <summary>
            /// Cache for the Properties array; it is filled on first read and reused for the life
            /// of the instance.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// A missing TextResources holder yields an empty sequence rather than null.
            /// </summary>
            IEnumerable<ITextResource> IWidgetSignature.TextResources => this.TextResources?.Resources ?? Enumerable.Empty<ITextResource>();
            void IWidgetSignature.CreateOrUpdateTranslation(Culture culture, string id, string value) => CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            void IWidgetSignature.SetTranslationBehavior(string id, TranslationBehavior behavior) => CreateOrUpdateTranslationBehavior(id, behavior);

            /// <summary>
            /// Every ReferenceComboBox reports the same shared kind singleton, so callers can
            /// compare kinds by reference.
            /// </summary>
            public sealed override WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind => WebWidgets.AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidationKind<WebWidgets.ReferenceComboBox.Kind>.Instance;

            /// <summary>
            /// No getter is generated for Mandatory; the hand-written Mandatory property further
            /// down reads _mandatory directly. Writes go through the private setter or through
            /// SetMandatory(string).
            /// </summary>
            [PropertySyntax(Name = "Mandatory", Aliases = new[] { "mandatory" }, GenerateSetter = SetterKind.Private, GenerateGetter = false, Description = "Determines whether a value is required to submit the widget.")]
            partial void SetMandatory(AbstractExpression value, SetReason reason);

            /// <summary>
            /// Width, MarginLeft and MarginTop share the same attribute settings: a null default,
            /// an indirect private setter and ConvertEmptyStringToNull, which marks empty strings
            /// for conversion to null.
            /// </summary>
            [PropertySyntax(Name = "Width", Aliases = new[] { "width" }, DefaultValue = null, GenerateSetter = SetterKind.PrivateIndirect, ConvertEmptyStringToNull = true, Description = "The widget\'s width.")]
            partial void SetWidth(string value, SetReason reason);

            [PropertySyntax(Name = "MarginLeft", Aliases = new[] { "marginleft" }, DefaultValue = null, GenerateSetter = SetterKind.PrivateIndirect, ConvertEmptyStringToNull = true, Description = "The widget\'s left margin.")]
            partial void SetMarginLeft(string value, SetReason reason);

            [PropertySyntax(Name = "MarginTop", Aliases = new[] { "margintop" }, DefaultValue = null, GenerateSetter = SetterKind.PrivateIndirect, ConvertEmptyStringToNull = true, Description = "The widget\'s top margin.")]
            partial void SetMarginTop(string value, SetReason reason);

            /// <summary>
            /// EffectiveWidth and EffectiveMarginLeft get a generated getter and descriptor. Their
            /// defaults come from EffectiveWidthDefaultValue and EffectiveMarginLeftDefaultValue at
            /// the end of the class.
            /// </summary>
            [PropertySyntax(Name = "EffectiveWidth", GenerateDescriptor = true, GenerateGetter = true, GenerateSetter = SetterKind.Private, Description = "Specifies the minimum width for the \'Combobox\' widget.")]
            partial void SetEffectiveWidth(global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType value, SetReason reason);

            [PropertySyntax(Name = "EffectiveMarginLeft", GenerateDescriptor = true, GenerateGetter = true, GenerateSetter = SetterKind.Private, Description = "Specifies the minimum distance from the left for the \'Combobox\' widget.")]
            partial void SetEffectiveMarginLeft(global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType value, SetReason reason);

            /// <summary>
            /// The public setters of MarginTop, MarginLeft and Width all pass
            /// SetReason.PropertyChanged to the partial setters.
            /// </summary>
            public string MarginTop {
                get => this._marginTop;
                set => SetMarginTop(value, SetReason.PropertyChanged);
            }

            public string MarginLeft {
                get => this._marginLeft;
                set => SetMarginLeft(value, SetReason.PropertyChanged);
            }

            public string Width {
                get => this._width;
                set => SetWidth(value, SetReason.PropertyChanged);
            }

            [DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) => visitor.Visit(this);

            [DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) => visitor.OnEnter(this);

            [DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) => visitor.OnExit(this);

            /// <summary>
            /// Built once per instance: the base descriptors come first, then this widget's six in
            /// a fixed order. ToArray freezes the result so later reads do not re-run the Concat.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties => this.properties ?? (this.properties = base.Properties.Concat(
                MandatoryPropertyDescriptor,
                WidthPropertyDescriptor,
                MarginLeftPropertyDescriptor,
                MarginTopPropertyDescriptor,
                EffectiveWidthPropertyDescriptor,
                EffectiveMarginLeftPropertyDescriptor).ToArray());

            /// <summary>
            /// This widget's descriptors are checked before the base ones, so a local name wins
            /// over a base descriptor with the same name. Unmatched names, including null, fall
            /// through to the base lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name) {
                if (name == MandatoryPropertyDescriptor.Name) { return MandatoryPropertyDescriptor; }
                if (name == WidthPropertyDescriptor.Name) { return WidthPropertyDescriptor; }
                if (name == MarginLeftPropertyDescriptor.Name) { return MarginLeftPropertyDescriptor; }
                if (name == MarginTopPropertyDescriptor.Name) { return MarginTopPropertyDescriptor; }
                if (name == EffectiveWidthPropertyDescriptor.Name) { return EffectiveWidthPropertyDescriptor; }
                if (name == EffectiveMarginLeftPropertyDescriptor.Name) { return EffectiveMarginLeftPropertyDescriptor; }

                return base.GetPropertyByName(name);
            }

            /// <summary>
            /// Base checks run first. Width is checked against a minimum of 0 and for its value;
            /// the margins get only the value check. The two effective properties are not validated
            /// here.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
                base.ValidateProperties(addMessage);

                MandatoryPropertyDescriptor.Validate(this, addMessage);
                WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
                WidthPropertyDescriptor.ValidateValue(this, addMessage);
                MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
                MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
            }

            /// <summary>
            /// Flags value: the grid supports Width, MarginLeft and MarginTop for this widget.
            /// </summary>
            public Interfaces.Dimension SupportedGridDimensions => Interfaces.Dimension.Width | Interfaces.Dimension.MarginLeft | Interfaces.Dimension.MarginTop;

            /// <summary>
            /// Reading this always throws InvalidOperationException, so grid code must not ask this
            /// widget for a width default.
            /// </summary>
            public string WidthDefaultValue => throw new InvalidOperationException();

            private AbstractGridLayoutHelper gridLayout;

            /// <summary>
            /// The helper is created on first access and kept until InvalidateGridLayout clears the
            /// field. The next read then builds a fresh one from the current state.
            /// </summary>
            public AbstractGridLayoutHelper GridLayout => this.gridLayout ?? (this.gridLayout = AbstractGridLayoutHelper.CreateInstance(this));

            public void InvalidateGridLayout() {
                this.gridLayout = null;
            }

            /// <summary>
            /// Both the direct and the non-direct variant give the same answer. IIntermediateObject
            /// and IReferenceElement map to the extended-properties and special-list collections.
            /// Any other type yields nothing after CheckIfTypeIsInTypesForESpaceElementSelector
            /// runs. Because this is an iterator, that check only runs when the result is
            /// enumerated.
            /// </summary>
            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>() {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return ReferenceComboBox.ExtendedPropertiesCollectionMetadata;
                    yield return ReferenceComboBox.SpecialListCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
                    yield return ReferenceComboBox.ExtendedPropertiesCollectionMetadata;
                    yield return ReferenceComboBox.SpecialListCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            [DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>() {
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IIntermediateObject)) {
                    yield return ReferenceComboBox.ExtendedPropertiesCollectionMetadata;
                    yield return ReferenceComboBox.SpecialListCollectionMetadata;
                    yield break;
                }

                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IReferenceElement)) {
                    yield return ReferenceComboBox.ExtendedPropertiesCollectionMetadata;
                    yield return ReferenceComboBox.SpecialListCollectionMetadata;
                    yield break;
                }

                CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// The setter records a field change through Operations.CreateChangeField only when a
            /// different instance is assigned. Assigning the same sequence is a no-op.
            /// </summary>
            public ISSSequence<Model.ReferenceSpecialListEntry> SpecialList {
                get => this._specialList;
                private set {
                    if (!ReferenceEquals(this._specialList, value)) {
                        Operations.CreateChangeField(this, _specialListGetter, _specialListSetter);
                        this._specialList = value;
                    }
                }
            }

            /// <summary>
            /// After the base merge, the special list's order is merged with the matched foreign
            /// combo box's list. It is skipped when the match marks the SpecialList property as
            /// skipped or the local list is null. ChildMoved is raised only when MergeOrderWith
            /// returns true.
            /// </summary>
            internal override void MergeSequencesOrder() {
                base.MergeSequencesOrder();
                var match = (WebWidgets.ReferenceComboBox)Match.ForeignObject;

                if (!Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.SpecialList) && this.SpecialList != null && this.SpecialList.MergeOrderWith(match.SpecialList)) {
                    OnCollectionUpdate(SpecialListCollectionMetadata, UpdateReason.ChildMoved, null);
                }
            }

            /// <summary>
            /// Fixed order of child collections: text resources, special list, extended properties,
            /// the Mandatory expression slot, then Visible.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections {
                get {
                    yield return ReferenceComboBox.TextResourcesCollectionMetadata;
                    yield return ReferenceComboBox.SpecialListCollectionMetadata;
                    yield return ReferenceComboBox.ExtendedPropertiesCollectionMetadata;
                    yield return MandatoryCollectionMetadata;
                    yield return ReferenceComboBox.VisibleCollectionMetadata;
                }
            }

            public override bool AcceptsKindInCollection(CollectionIndex collectionIndex, AbstractObjectKind childKind) {
                // The special list accepts only the exact ReferenceSpecialListEntry kind
                // singleton. The Mandatory slot takes any expression kind. In both cases the kind
                // must also report IsAllowedIn for this widget.
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.SpecialList) { return ReferenceEquals(childKind, AbstractSpecialListEntryKind<ReferenceSpecialListEntry.Kind>.Instance) && childKind.IsAllowedIn(this); }
                if (collectionIndex == MandatoryPropertyDescriptor.CollectionIndex) { return childKind is AbstractExpressionKind && childKind.IsAllowedIn(this); }
                return base.AcceptsKindInCollection(collectionIndex, childKind);
            }

            protected override ISSCollection TryGetChildCollection(CollectionIndex collectionIndex, bool skipUnloadedObjects) {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.SpecialList) { return this._specialList; }
                // The single Mandatory expression is wrapped as a sequence so generic collection
                // code can read it like the other children.
                if (collectionIndex == MandatoryPropertyDescriptor.CollectionIndex) { return this.Mandatory.ToSSSequence(); }
                return base.TryGetChildCollection(collectionIndex, skipUnloadedObjects);
            }

            /// <summary>
            /// During load, the special list must still be the read-only placeholder. When the
            /// feature flag is set, a collection index that may contain system objects is accepted
            /// instead.
            /// </summary>
            internal override void InitializeCollectionDuringLoad(CollectionIndex collectionIndex, int capacity) {
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.SpecialList) {
                    if (!ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.CollectionsContainingSystemObjectAreNotReadOnly) {
                        _specialList.IsReadOnly.MustBeTrue();
                    } else {
                        (_specialList.IsReadOnly || collectionIndex.MayContainSystemObjects()).MustBeTrue();
                    }

                    // An empty placeholder is replaced by a new sequence sized to the incoming
                    // capacity. Otherwise every existing entry must come from the system
                    // structure, and those entries are copied to the front of a larger sequence.
                    // For example, with capacity 3 and 2 system entries, the new sequence has
                    // capacity 5 and starts with the 2 system entries.
                    if (this._specialList.IsEmpty()) {
                        this._specialList = Collections.CreateSSSequence<ReferenceSpecialListEntry>(this, ReferenceComboBox.SpecialListCollectionMetadata, capacity);
                    } else {
                        this._specialList.All(x => x.FromSystemStructure).MustBeTrue();
                        var previousItems = this._specialList;
                        this._specialList = Collections.CreateSSSequence<ReferenceSpecialListEntry>(this, ReferenceComboBox.SpecialListCollectionMetadata, capacity + previousItems.Count);
                        this._specialList.AddAll(previousItems);
                    }

                    return;
                }

                base.InitializeCollectionDuringLoad(collectionIndex, capacity);
            }

            public override bool ChildCollectionIsEmpty(CollectionIndex collectionIndex) {
                // The Mandatory slot counts as empty exactly when no expression is set.
                if (collectionIndex == BridaNia.Model.Implementation.CollectionIndex.SpecialList) { return this.SpecialList.IsEmpty(); }
                if (collectionIndex == MandatoryPropertyDescriptor.CollectionIndex) { return this.Mandatory == null; }
                return base.ChildCollectionIsEmpty(collectionIndex);
            }

            /// <summary>
            /// Initialize returns the sequence to use, and assigning it through the SpecialList
            /// setter records a field change if the instance changed. The add result is asserted.
            /// Both steps run inside DoModelChangeAffectingScopeCaches, and the callbacks fire only
            /// after that wrapper returns.
            /// </summary>
            void IParent<Model.ReferenceSpecialListEntry>.AddChild(Model.ReferenceSpecialListEntry child, bool isLazyLoading) {
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(isLazyLoading,
                    () => {
                        this.SpecialList = this.SpecialList.Initialize(this, ReferenceComboBox.SpecialListCollectionMetadata);
                        this.SpecialList.Add(child).AndCheckResult();
                    });

                OnAfterChildAdded(child);
                OnCollectionUpdate(SpecialListCollectionMetadata, UpdateReason.ChildCreated, null);
            }

            void IParent<Model.ReferenceSpecialListEntry>.RemoveChild(Model.ReferenceSpecialListEntry child) {
                // The index is taken before removal because the entry can no longer be found in
                // the list afterwards, and OnAfterChildRemoved needs its old position. IndexOf's
                // result is asserted.
                var indexInParent = this.SpecialList.IndexOf(child).AndCheckResult();
                this.OwnerESpace.DoModelChangeAffectingScopeCaches(
                  isLazyLoading: false,
                  () => this.SpecialList.RemoveAt(indexInParent));

                // On removal, the collection update is raised before OnAfterChildRemoved, the
                // reverse of the order used in AddChild.
                OnCollectionUpdate(SpecialListCollectionMetadata, UpdateReason.ChildDeleted, null);
                OnAfterChildRemoved(child, indexInParent);

            }

            void IParent<Model.ReferenceSpecialListEntry>.OnChildUpdate(Model.ReferenceSpecialListEntry child, Metadata originalChangeMetadata, AbstractObject originalChangeMetadataOwner, bool ignoreChangeTracking) {
                // A change inside a special-list entry is reported upward as a ChildUpdated update
                // on the special-list collection, carrying the original change metadata, its owner
                // and the change-tracking flag.
                OnCollectionUpdate(SpecialListCollectionMetadata, UpdateReason.ChildUpdated, originalChangeMetadata, originalChangeMetadataOwner, ignoreChangeTracking);
                OnAfterChildUpdated(child);
            }

            CollectionMetadata IParent<Model.ReferenceSpecialListEntry>.GetChildCollectionMetadata(Model.ReferenceSpecialListEntry child) => ReferenceComboBox.SpecialListCollectionMetadata;
            ISSCollection<ReferenceSpecialListEntry> IParent<ReferenceSpecialListEntry>.GetChildCollection(ReferenceSpecialListEntry child) => this.SpecialList;

            public override CollectionMetadata GetChildCollectionMetadataForKind(AbstractObjectKind kind) {
                // The exact ReferenceSpecialListEntry kind singleton maps to the special list; any
                // other kind is resolved by the base class.
                if (ReferenceEquals(kind, AbstractSpecialListEntryKind<ReferenceSpecialListEntry.Kind>.Instance)) { return SpecialListCollectionMetadata; }
                return base.GetChildCollectionMetadataForKind(kind);
            }

            public AbstractExpression Mandatory => this._mandatory;

            /// <summary>
            /// Builds the Mandatory expression from text through AbstractExpression.SetExpression
            /// with the Mandatory descriptor.
            /// </summary>
            public void SetMandatory(string value) => AbstractExpression.SetExpression(this, MandatoryPropertyDescriptor, value);

            /// <summary>
            /// The expression slots are Mandatory and Visible, in that order.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> Expressions {
                get {
                    yield return MandatoryCollectionMetadata;
                    yield return VisibleCollectionMetadata;
                }
            }

                /// <summary>
                /// Only Mandatory is resolved here; any other expression index is looked up by the
                /// base class.
                /// </summary>
                public sealed override AbstractExpression GetExpression(CollectionIndex expressionIndex) {
                if (expressionIndex == MandatoryPropertyDescriptor.CollectionIndex) { return this.Mandatory; }
                return base.GetExpression(expressionIndex);
            }

            protected sealed override void AddExpression(AbstractExpression child) {
                // Adding a Mandatory expression asserts that none is set yet. The child is stored
                // through the private setter and then reported with OnAfterChildAdded; expressions
                // for other properties go to the base class.
                if (ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, MandatoryPropertyDescriptor)) {
                    this.Mandatory.MustNotBeSet();
                    SetMandatory(child, SetReason.PropertyChanged);
                    OnAfterChildAdded(child);
                    return;
                }
                base.AddExpression(child);
            }

            protected sealed override void RemoveExpression(AbstractExpression child) {
                // Removing requires a Mandatory expression to be set and clears it by storing
                // null.
                if (ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, MandatoryPropertyDescriptor)) {
                    this.Mandatory.MustBeSet();
                    SetMandatory(null, SetReason.PropertyChanged);
                    return;
                }
                base.RemoveExpression(child);
            }

            /// <summary>
            /// A Mandatory expression maps to MandatoryCollectionMetadata; any other expression is
            /// resolved by the base class.
            /// </summary>
            protected sealed override CollectionMetadata GetExpressionCollectionId(AbstractExpression child) {
                if (ReferenceEquals(child.AssociatedProperty.AsPropertyDescriptor, MandatoryPropertyDescriptor)) { return MandatoryCollectionMetadata; }
                return base.GetExpressionCollectionId(child);
            }

            public sealed override ServiceStudio.Expressions.RequiredTypes GetRequiredExpressionTypes(ServiceStudio.Model.PropertyDescriptors.IExpressionPropertyDescriptor exprProperty) {
                // The Mandatory expression is not restricted to a particular type here and accepts
                // any.
                if (ReferenceEquals(exprProperty.AsPropertyDescriptor, MandatoryPropertyDescriptor)) { return ServiceStudio.Expressions.RequiredTypes.Any; }
                return base.GetRequiredExpressionTypes(exprProperty);
            }

            /// <summary>
            /// For Mandatory, the descriptor's own mandatory checks replace the base validation;
            /// other expression properties use the base.
            /// </summary>
            public sealed override void ValidateMandatoryOfExpression(IExpressionPropertyDescriptor exprProperty, Action<VerifyMessage> addMessage) {
                if (ReferenceEquals(exprProperty.AsPropertyDescriptor, MandatoryPropertyDescriptor)) {
                    MandatoryPropertyDescriptor.AddMandatoryVerifyMessages(this, addMessage);
                    return;
                }
                base.ValidateMandatoryOfExpression(exprProperty, addMessage);
            }

            /// <summary>
            /// Used as the default when EffectiveWidth is not set: Auto.
            /// </summary>
            public global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType EffectiveWidthDefaultValue => global::BridaNia.Model.Implementation.Enumerations.EffectiveWidthType.Auto;

            /// <summary>
            /// Used as the default when EffectiveMarginLeft is not set: NotSet.
            /// </summary>
            public global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType EffectiveMarginLeftDefaultValue => global::BridaNia.Model.Implementation.Enumerations.EffectiveMarginLeftType.NotSet;
        }
    }
}

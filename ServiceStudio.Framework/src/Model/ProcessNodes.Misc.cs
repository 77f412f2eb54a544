/*
 * Holds two process node kinds of ProcessNodes. Activity owns a flow and activity output
 * parameters, and copies its Name and ActivationInstant from the matched foreign object during a
 * merge. It also creates a missing flow after an import or merge, and builds its property
 * descriptor lists once for all instances. ConditionalStart exposes its state through the BridaNia
 * node and signature interfaces by explicit members that forward to its own properties and
 * collections. Its value setters all follow one sequence: skip when the value is unchanged, take
 * the write lock, call Operations.CreateChangeField, assign the field, raise OnPropertyUpdate,
 * then release the lock in finally. EventProvider and PreviousEventProviderValue keep referer and
 * named-reference bookkeeping that ValidateProperties relies on.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Processes.Nodes;
using BridaNia.RuntimeCommon;
using ServiceStudio.Expressions;
using ServiceStudio.Merge;
using ServiceStudio.Model.API;
using ServiceStudio.Model.API.V1;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using System.Diagnostics;
using IInputParameter = global::ServiceStudio.Model.Interfaces.IInputParameter;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model;

public static partial class ProcessNodes {
    public sealed partial class Activity :
        AbstractNamedProcessActivity,
        IFlowNode,
        BridaNia.Model.Processes.Nodes.IAutomaticActivityNode,
        INodeWithFlow,
        IInputParametersProvider,
        IObjectWithWritableName {
        /// <summary>
        /// Static, so one list is shared by every Activity; it is filled on the first read of
        /// SpecificPropertyCollection.
        /// </summary>
        private static List<IPropertyDescriptor> specificProperties;
        /// <summary>
        /// Static and filled only inside the lock in PropertyCollection; it holds the Description
        /// and Label descriptors that come before the specific ones.
        /// </summary>
        private static List<IPropertyDescriptor> inheritedProperties;
        /// <summary>
        /// Static combined list of inherited plus specific descriptors, built once under the type
        /// lock and then returned as is.
        /// </summary>
        private static List<IPropertyDescriptor> propertyCollection;

        #region Scope and Name

        private IEnumerable<AbstractMetadata> LocationOfName { get => Metadata; }
        private IEnumerable<Variables.ActivityOutput> LocationOfActivation { get => ActivityOutputParameters; }

        /// <summary>
        /// DebugExtensions.MustBeSet asserts that a flow is present, so calling this when Flow is
        /// already null trips that check before the field is cleared.
        /// </summary>
        private void CleanFlow() {
            DebugExtensions.MustBeSet(Flow);
            Flow = null;
        }

        /// <summary>
        /// Maps an object from the foreign side of the merge to its local counterpart through
        /// MatchTree.
        /// </summary>
        private AbstractObject MatchLocationOfName(AbstractObject obj) {
            return MatchTree.ForeignToLocal(obj);
        }
        #endregion

        #region Parameters
        /// <summary>
        /// A read-only activity always answers false; otherwise AllowImportOf decides for the
        /// ActivityOutput kind, with a tag lookup that returns null for every tag name.
        /// </summary>
        bool IInputOrReferenceParametersProvider<IInputParameter>.MayAddNewParameter {
            get {
                if (!IsReadOnly) {
                    return AbstractObjectKind.AllowImportOf(this, Variables.AbstractActivityOutputKind<Variables.ActivityOutput.Kind>.Instance, tagName => null);
                }
                return false;
            }
        }

        AbstractObjectKind IInputOrReferenceParametersProvider<IInputParameter>.ParametersKind => Variables.AbstractActivityOutputKind<Variables.ActivityOutput.Kind>.Instance;

        /// <summary>
        /// Uses the same MayAddNewParameter check and throws InvalidOperationException when it
        /// fails. Because of the as cast, a type that is not an AbstractConstantDBType leaves Type
        /// null instead of throwing.
        /// </summary>
        IInputParameter IInputOrReferenceParametersProvider<IInputParameter>.AddNewParameter(string name, AbstractType type) {
            if (!((IInputOrReferenceParametersProvider<IInputParameter>)this).MayAddNewParameter) {
                throw new InvalidOperationException("Cannot add parameters because the object is readonly");
            }
            return new Variables.ActivityOutput(this, name) { Type = type as AbstractConstantDBType };
        }

        /// <summary>
        /// Only a ChildMoved update on the ActivityOutputParameters collection triggers extra work:
        /// every ParsedExpression referring to this activity is rebound with null. Other reasons
        /// and other collections get only the base handling.
        /// </summary>
        protected override void InnerOnAfterCollectionUpdate(CollectionMetadata collection, UpdateReason reason) {
            base.InnerOnAfterCollectionUpdate(collection, reason);
            if (reason == UpdateReason.ChildMoved && ReferenceEquals(collection, ActivityOutputParametersCollectionMetadata)) {
                this.ReferersOfType<ParsedExpression>().Apply(expr => expr.Rebind(null));
            }
        }
        #endregion

        #region Merge
        /// <summary>
        /// wasSet comes from the caller and reports which properties the merge wrote; Name and
        /// ActivationInstant raise their update events only when they were set.
        /// </summary>
        protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet) {
            base.CallEventsForMergedProperties(wasSet);
            if (wasSet(NamePropertyMetadata)) {
                OnPropertyUpdate(NamePropertyMetadata);
            }
            if (wasSet(ActivationInstantPropertyMetadata)) {
                OnPropertyUpdate(ActivationInstantPropertyMetadata);
            }
        }

        /// <summary>
        /// A skipped Name is added to skippedProperties; otherwise the foreign name is written with
        /// SetReason.Merge, which SetName-style setters can treat differently from a user edit.
        /// </summary>
        internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeRegularProperties(skippedProperties);
            var foreign = (Activity)Match.ForeignObject;
            if (Match.SkipProperty(NamePropertyMetadata)) {
                skippedProperties.Add(NamePropertyMetadata);
            } else {
                SetName(foreign.Name, SetReason.Merge);
            }
        }


        /// <summary>
        /// SetExpression copies the foreign ActivationInstant, mapping each referenced object to
        /// its local match. When the foreign expression exists, the local expression adopts the
        /// foreign Match and becomes its LocalObject, so the match links both sides.
        /// </summary>
        internal override void MergeExpressionsAndSQLExpressions(HashSet<PropertyMetadata> skippedProperties) {
            base.MergeExpressionsAndSQLExpressions(skippedProperties);
            var foreign = (Activity?)Match.ForeignObject;
            if (Match.SkipProperty(ActivationInstantPropertyMetadata, foreign?.ActivationInstant)) {
                skippedProperties.Add(ActivationInstantPropertyMetadata);
            } else {
                AbstractExpression.SetExpression(this, ActivationInstantPropertyDescriptor, foreign.ActivationInstant, obj => MatchTree.ForeignToLocal(obj));
                if (foreign.ActivationInstant != null) {
                    ActivationInstant!.Match = foreign.ActivationInstant.Match!;
                    ActivationInstant.Match.LocalObject = ActivationInstant;
                }
            }
        }

        /// <summary>
        /// ActivationInstant is visited only when it exists and HasTranslationResources reports
        /// resources for the "ActivationInstant" property.
        /// </summary>
        internal override void ApplyToTextResources(BridaNia.Model.Implementation.VisitTextResource action) {
            base.ApplyToTextResources(action);
            if (ActivationInstant != null && AbstractObjectKind.HasTranslationResources(this, TextResourceType.Property, "ActivationInstant", ActivationInstant)) {
                ActivationInstant.ApplyToTextResources(action);
            }
        }
        #endregion

        #region Scopes
        /// <summary>
        /// An activity is never excluded from scope, whatever the context or edited property.
        /// </summary>
        protected sealed override bool InnerExcludeFromScope(AbstractObject? context, PropertyDescriptor propertyInEdition) => false;
        
        /// <summary>
        /// Scope lookups wrap this activity in an ActivityScopeEntry with the given parent and
        /// context.
        /// </summary>
        public sealed override ScopeEntry AsScopeEntry(ScopeEntry? parent, AbstractObject? context) => new ActivityScopeEntry(parent, context, this);
        
        protected override ScopeCache CreateTopLevelScopeEntriesCache() {
            return new ActivityScopeCache(this);
        }
        #endregion

        #region Refresh State
        /// <summary>
        /// After an import or merge, an activity without a flow gets a new Flows.Activity. The
        /// result is discarded into _, so the flow is reachable only through the link its
        /// constructor makes to this activity. This runs before the base refresh, so the base logic
        /// already sees a flow.
        /// </summary>
        protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, Import.IImportAdditionalData?> additionalDataGetter) {
            if (reason is RefreshReason.ImportedObject or RefreshReason.MergedObject) {
                if (Flow == null) {
                    _ = new Flows.Activity(this);
                }
            }
            base.InnerRefreshState(reason, wasSet, additionalDataGetter);
        }

        /// <summary>
        /// The name is required; it can never be left empty.
        /// </summary>
        bool IObjectWithWritableName.NameIsOptional => false;
            PropertyDescriptor IObjectWithWritableName.NamePropertyDescriptor => NamePropertyDescriptor;
        #endregion

        #region Properties
        /// <summary>
        /// Built on first read and shared by all instances. The two
        /// ChildrenWrapperPropertyDescriptor entries expose the ActivityOutputParameters and Flow
        /// child collections by their CollectionIndex.
        /// </summary>
        protected override List<IPropertyDescriptor> SpecificPropertyCollection {
            get {
                specificProperties ??= [
                    NamePropertyDescriptor,
                    ActivationInstantPropertyDescriptor,
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.ActivityOutputParameters, "ActivityOutputParameters"),
                    new ChildrenWrapperPropertyDescriptor(CollectionIndex.Flow, "Flow"),
                ];
                return specificProperties;
            }
        }
        
        /// <summary>
        /// The lock on typeof(Activity) makes the first build happen once. Order is Description,
        /// Label, then the specific descriptors, after which CustomizePropertiesOrder may rearrange
        /// the combined list.
        /// </summary>
        protected override List<IPropertyDescriptor> PropertyCollection {
            get {
                lock (typeof(Activity)) {
                    inheritedProperties ??= [DescriptionPropertyDescriptor, LabelPropertyDescriptor];
                    if (propertyCollection == null) {
                        propertyCollection = [.. inheritedProperties, .. SpecificPropertyCollection];
                        CustomizePropertiesOrder(propertyCollection);
                    }
                    return propertyCollection;
                }
            }
        }

        /// <summary>
        /// Returns the Flow property, which can be null until a flow is created.
        /// </summary>
        AbstractFlow? INodeWithFlow.Flow => Flow;

        #endregion
    }

    public sealed partial class ConditionalStart :
        AbstractNamedProcessActivity,
        IShareable<IConditionalStartNode, IConditionalStartNodeSignature>,
        IFlowNode,
        ITopLevelReferenceableElement,
        IDownloadAndOpenTarget,
        IConditionalStartNode,
        ITriggerOwner,
        ITriggerWithFiltersOwner, BridaNia.Model.Processes.Nodes.IProcessNode {
        /// <summary>
        /// Created on the first read of StartOn and then reused.
        /// </summary>
        private ActivityTrigger startOnWrapper;
        /// <summary>
        /// Passed by ref to GetTargets so the targets collection wrapper can be stored here and
        /// kept across calls.
        /// </summary>
        private CollectionOfModelObjects<AbstractLink, IProcessNode> targetsWrapper;
        /// <summary>
        /// Backing fields for the setters below; each one changes only through its SetXxx method.
        /// </summary>
        private string _name;
        private BridaNia.Model.Implementation.Enumerations.Trigger _eventTrigger;
        private AbstractEntity _eventProvider;
        private PreviousValue _previousEventProviderValue;
        private bool _public;
        /// <summary>
        /// Cached per instance on the first read of Properties, unlike the static lists of
        /// Activity.
        /// </summary>
        private IEnumerable<PropertyDescriptor> properties;

        #region Model Wrapper
        /// <summary>
        /// The delegate reads Metadata each time the sequence is used, so later additions show up.
        /// </summary>
        ISequence<BridaNia.Model.IMetadata> IFlowNode.Metadata => new SequenceOfModelObjects<BridaNia.Model.IMetadata, Model.AbstractMetadata>(() => Metadata, c => c);

        /// <summary>
        /// Yields an empty sequence when there are no text resources.
        /// </summary>
        IEnumerable<BridaNia.Model.ITextResource> IFlowNode.TextResources => TextResources?.Resources ?? global::System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();

        /// <summary>
        /// Creates the metadata through ModelFactory with this node as owner and null as the second
        /// argument.
        /// </summary>
        T IFlowNode.CreateMetadata<T>(string name, string managedBy) {
            return ModelFactory.Create<T>(this, null, name, managedBy);
        }

        /// <summary>
        /// Converts the BridaNia culture to a CultureInfo before storing the translation.
        /// </summary>
        void IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) {
            CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
        }

        void IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) {
            CreateOrUpdateTranslationBehavior(id, behavior);
        }

        public sealed override ProcessNodes.AbstractNamedProcessActivityKind AbstractNamedProcessActivityKind => Kind.Instance;
        #endregion

        #region Properties
        /// <summary>
        /// Only links that map to IProcessConnector through OfV1Type are returned.
        /// </summary>
        IEnumerable<BridaNia.Model.Processes.IProcessConnector> BridaNia.Model.Processes.Nodes.IProcessNode.Connectors => Links.OfV1Type<BridaNia.Model.Processes.IProcessConnector>();

        string BridaNia.Model.Processes.Nodes.IProcessNode.CreatedBy { get => CreatedBy; set => CreatedBy = value; }

        IEnumerable<BridaNia.Model.Processes.IProcessConnector> BridaNia.Model.Processes.Nodes.IProcessNode.IncomingConnectors => InLinks.OfV1Type<BridaNia.Model.Processes.IProcessConnector>();

        string BridaNia.Model.Processes.Nodes.IProcessNode.LastMergedBy { get => LastMergedBy; set => LastMergedBy = value; }

        DateTime BridaNia.Model.Processes.Nodes.IProcessNode.LastMergedDate { get => LastMergedDate; set => LastMergedDate = value; }

        string BridaNia.Model.Processes.Nodes.IProcessNode.LastModifiedBy { get => LastModifiedBy; set => LastModifiedBy = value; }

        DateTime BridaNia.Model.Processes.Nodes.IProcessNode.LastModifiedDate { get => LastModifiedDate; set => LastModifiedDate = value; }

        string BridaNia.Model.Processes.Nodes.IConditionalStartNode.Description { get => Description; set => Description = value; }

        string BridaNia.Model.Processes.Nodes.IConditionalStartNode.Label { get => Label; set => Label = value; }

        bool BridaNia.Model.Processes.Nodes.IConditionalStartNode.Public { get => Public; set => Public = value; }

        ICollection<BridaNia.Model.Processes.Nodes.IProcessNode> BridaNia.Model.Processes.Nodes.IConditionalStartNode.Targets => this.GetTargets<BridaNia.Model.Processes.Nodes.IProcessNode>(ref targetsWrapper);

        /// <summary>
        /// The first OnReady callback, or null if there is none; OnStart below follows the same
        /// rule.
        /// </summary>
        BridaNia.Model.Logic.ICallback? BridaNia.Model.Processes.Nodes.IConditionalStartNode.OnReady => ActivityCallbacks.OfType<Flows.OnReady>().FirstOrDefault();

        BridaNia.Model.Logic.ICallback? BridaNia.Model.Processes.Nodes.IConditionalStartNode.OnStart => ActivityCallbacks.OfType<Flows.OnStart>().FirstOrDefault();
        BridaNia.Model.ISequence<BridaNia.Model.Processes.IActivityOutputParameter> BridaNia.Model.Processes.Nodes.IConditionalStartNode.OutputParameters => new SequenceOfModelObjects<BridaNia.Model.Processes.IActivityOutputParameter, Variables.ActivityOutput>(() => ActivityOutputParameters, c => c);

        /// <summary>
        /// Each call creates a new callback owned by this node, with no check for one that already
        /// exists.
        /// </summary>
        BridaNia.Model.Logic.ICallback BridaNia.Model.Processes.Nodes.IConditionalStartNode.CreateOnReady() {
            return new Flows.OnReady(this);
        }

        BridaNia.Model.Logic.ICallback BridaNia.Model.Processes.Nodes.IConditionalStartNode.CreateOnStart() {
            return new Flows.OnStart(this);
        }

        /// <summary>
        /// The interface key is converted with AbstractObject.ToObjectKey before the output
        /// parameter is created.
        /// </summary>
        BridaNia.Model.Processes.IActivityOutputParameter BridaNia.Model.Processes.Nodes.IConditionalStartNode.CreateOutputParameter(string name, BridaNia.Model.IKey key) {
            return new Variables.ActivityOutput(this, AbstractObject.ToObjectKey(key), name);
        }

        string BridaNia.Model.Processes.Nodes.IConditionalStartNodeSignature.Description => Description;

        string BridaNia.Model.Processes.Nodes.IConditionalStartNodeSignature.Label => Label;

        /// <summary>
        /// The setter goes through the public SetName, so the value passes through NameClash like a
        /// user edit.
        /// </summary>
        string BridaNia.Model.Processes.Nodes.IConditionalStartNodeSignature.Name { get => Name; set => SetName(value); }

        /// <summary>
        /// Null when no StartActivity action exists.
        /// </summary>
        BridaNia.Model.Logic.IActionSignature? BridaNia.Model.Processes.Nodes.IConditionalStartNodeSignature.StartActivityAction => ActivityActions.OfType<ActivityElementActions.StartActivity>().FirstOrDefault();
        IEnumerable<BridaNia.Model.Processes.IActivityOutputParameterSignature> BridaNia.Model.Processes.Nodes.IConditionalStartNodeSignature.OutputParameters => ActivityOutputParameters.OfType<BridaNia.Model.Processes.IActivityOutputParameterSignature>();

        string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.CreatedBy => CreatedBy;

        string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastMergedBy => LastMergedBy;

        DateTime BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastMergedDate => LastMergedDate;

        string BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastModifiedBy => LastModifiedBy;

        DateTime BridaNia.Model.Processes.Nodes.IProcessNodeSignature.LastModifiedDate => LastModifiedDate;

        BridaNia.Model.Processes.IActivityTrigger BridaNia.Model.Processes.Nodes.IConditionalStartNode.StartOn {
            get {
                startOnWrapper ??= new ActivityTrigger(this);
                return startOnWrapper;
            }
        }
        #endregion

        #region Value Setters
        /// <summary>
        /// The value is normalized and newlines are removed. Only PropertyChanged runs NameClash,
        /// so merged or imported names are kept as given. CallOnBeforeNameChange receives the old
        /// Name before the field changes, unless OwnerESpace.SkipOnBeforeNameChange is set.
        /// CreateChangeField is called before the assignment, while the getter still returns the
        /// old value.
        /// </summary>
        private void SetName(string value, SetReason reason) {
            value = value.FixEmptyStringAndRemoveNewLines();
            if (reason == SetReason.PropertyChanged) {
                value = AbstractObject.NameClash(this, value);
            }
            if (_name != value) {
                EnterWriteLock();
                try {
                    if (!OwnerESpace.SkipOnBeforeNameChange) {
                        CallOnBeforeNameChange(Name, value, reason);
                    }
                    Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                    _name = value;
                    OnPropertyUpdate(NamePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Equal values return without taking the lock or creating a change record.
        /// </summary>
        private void SetEventTrigger(BridaNia.Model.Implementation.Enumerations.Trigger value, SetReason reason) {
            if (_eventTrigger != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _eventTriggerGetter, _eventTriggerSetter, EventTriggerPropertyDescriptor.PropertyCSharpType);
                    _eventTrigger = value;
                    OnPropertyUpdate(EventTriggerPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Uses reference equality. This node is added as a referer of the new entity and removed
        /// from the old one. A non-null value clears PreviousEventProviderValue. A null value with
        /// reason ReferenceReplaced on a live node stores the old entity as a PreviousValue. A
        /// plain PropertyChanged to null leaves any existing previous value unchanged.
        /// </summary>
        private void SetEventProvider(AbstractEntity/*?*/ value, SetReason reason) {
            if (!ReferenceEquals(_eventProvider, value)) {
                EnterWriteLock();
                try {
                    var oldValue = _eventProvider;
                    Operations.CreateChangeField(this, _eventProviderGetter, _eventProviderSetter, EventProviderPropertyDescriptor.PropertyCSharpType);
                    _eventProvider = value;
                    _eventProvider?.AddReferer(this);
                    oldValue?.RemoveReferer(this);
                    if (value != null) {
                        PreviousEventProviderValue = null;
                    } else if (reason == SetReason.ReferenceReplaced && !IsZombie) {
                        IReferedByName? nameWithoutExtensionOld = oldValue;
                        PreviousEventProviderValue = new PreviousValue(this, nameWithoutExtensionOld);
                    }
                    OnPropertyUpdate(EventProviderPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// The old value is unregistered from OwnerESpace before the field changes and the new one
        /// is registered afterwards, so only the current value stays registered as a named
        /// reference.
        /// </summary>
        private void SetPreviousEventProviderValue(PreviousValue/*?*/ value, SetReason reason) {
            if (!ReferenceEquals(_previousEventProviderValue, value)) {
                EnterWriteLock();
                try {
                    if (_previousEventProviderValue != null) {
                        OwnerESpace.UnregisterNamedReference(this, _previousEventProviderValue!);
                    }
                    Operations.CreateChangeField(this, _previousEventProviderValueGetter, _previousEventProviderValueSetter, PreviousEventProviderValuePropertyDescriptor.PropertyCSharpType);
                    _previousEventProviderValue = value;
                    if (_previousEventProviderValue != null) {
                        OwnerESpace.RegisterNamedReference(this, _previousEventProviderValue!);
                    }
                    OnPropertyUpdate(PreviousEventProviderValuePropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        private void SetPublic(bool value, SetReason reason) {
            if (_public != value) {
                EnterWriteLock();
                try {
                    Operations.CreateChangeField(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);
                    _public = value;
                    OnPropertyUpdate(PublicPropertyMetadata);
                } finally {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Changes only through SetName, which applies the normalization and, for edits, the clash
        /// check.
        /// </summary>
        public sealed override string Name => _name;

        /// <summary>
        /// User-facing entry point; always uses SetReason.PropertyChanged.
        /// </summary>
        public void SetName(string value) {
            SetName(value, SetReason.PropertyChanged);
        }

        public bool Public { get => _public; set => SetPublic(value, SetReason.PropertyChanged); }

        /// <summary>
        /// The setter is private; values normally arrive through SetEventProvider when a reference
        /// is replaced or set.
        /// </summary>
        public PreviousValue/*?*/ PreviousEventProviderValue { get => _previousEventProviderValue; private set => SetPreviousEventProviderValue(value, SetReason.PropertyChanged); }

        public AbstractEntity/*?*/ EventProvider { get => _eventProvider; set => SetEventProvider(value, SetReason.PropertyChanged); }

        public BridaNia.Model.Implementation.Enumerations.Trigger EventTrigger { get => _eventTrigger; set => SetEventTrigger(value, SetReason.PropertyChanged); }
        #endregion

        #region Accept
        /// <summary>
        /// Double dispatch: the visitor receives this node as a ConditionalStart.
        /// </summary>
        [DebuggerNonUserCode]
        public sealed override void Accept(Visitor visitor) {
            visitor.Visit(this);
        }

        [DebuggerNonUserCode]
        protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {
            return visitor.OnEnter(this);
        }

        [DebuggerNonUserCode]
        protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {
            visitor.OnExit(this);
        }
        #endregion

        #region Properties
        
        /// <summary>
        /// Base properties come first, followed by this node's five descriptors in a fixed order.
        /// </summary>
        public override IEnumerable<PropertyDescriptor> Properties {
            get {
                return properties ??= [
                    .. base.Properties,
                    NamePropertyDescriptor,
                    EventTriggerPropertyDescriptor,
                    EventProviderPropertyDescriptor,
                    PreviousEventProviderValuePropertyDescriptor,
                    PublicPropertyDescriptor,
                ];
            }
        }

        /// <summary>
        /// This node's own descriptors are matched by name before the base lookup, which handles
        /// every other name.
        /// </summary>
        public override PropertyDescriptor GetPropertyByName(string name) {
            if (name == NamePropertyDescriptor.Name) { return NamePropertyDescriptor; }
            if (name == EventTriggerPropertyDescriptor.Name) { return EventTriggerPropertyDescriptor; }
            if (name == EventProviderPropertyDescriptor.Name) { return EventProviderPropertyDescriptor; }
            if (name == PreviousEventProviderValuePropertyDescriptor.Name) { return PreviousEventProviderValuePropertyDescriptor; }
            if (name == PublicPropertyDescriptor.Name) { return PublicPropertyDescriptor; }
            return base.GetPropertyByName(name);
        }
        #endregion

        #region Validate
        /// <summary>
        /// SetEventProvider clears the previous value whenever a provider is set, so a stored
        /// previous value means EventProvider is null, and MustNotBeSet asserts this. The message
        /// is raised only when the property is user-visible and carries its display name and the
        /// previously referenced name.
        /// </summary>
        protected override void ValidateProperties(Action<VerifyMessage> addMessage) {
            base.ValidateProperties(addMessage);
            if (PreviousEventProviderValue != null && PropertyIsUserVisible(EventProviderPropertyDescriptor)) {
                DebugExtensions.MustNotBeSet(EventProvider);
                addMessage(new VerifyMessage(this, EventProviderPropertyDescriptor, VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious, [EventProviderPropertyDescriptor.GetDisplayName(this), PreviousEventProviderValue.PreviousNameUsedInReference]));
            }
        }
        #endregion
    }
}

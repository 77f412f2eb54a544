/*
 * Implements a process wait node that exposes its state through several API interfaces, mostly by
 * forwarding explicit interface members to its own properties, callbacks and collections. Every
 * stored property is written through a private Set method that follows one sequence: compare with
 * the current value, take the write lock, record an undo step, assign, then raise a property
 * update. The event provider setter also maintains referer links on the entities and can keep a
 * PreviousValue record. That record is registered with the owning eSpace as a named reference, and
 * ValidateProperties later reports it as a verification message. Property descriptors are exposed
 * as a cached list and through a name lookup that checks this class before the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Enumerations;
using BridaNia.Model.Logic;
using BridaNia.Model.Processes;
using BridaNia.Model.Processes.Nodes;
using BridaNia.RuntimeCommon;
using SS_API = BridaNia.Model;
using API_V1 = ServiceStudio.Model.API.V1;
using API = ServiceStudio.Model.API;

namespace ServiceStudio.Model
{
    public static partial class ProcessNodes
    {
        public sealed partial class WaitActivity : AbstractNamedProcessActivity, SS_API.IFlowNode, SS_API.Processes.Nodes.IProcessNode, SS_API.Processes.Nodes.IProcessNodeSignature, SS_API.Processes.Nodes.IWaitNode, SS_API.Processes.Nodes.IWaitNodeSignature, SS_API.IShareable<SS_API.Processes.Nodes.IWaitNode, SS_API.Processes.Nodes.IWaitNodeSignature>, ServiceStudio.Model.API.V1.ITriggerWithFiltersOwner, ServiceStudio.Model.API.V1.ITriggerOwner, ServiceStudio.Model.Interfaces.IEventConsumer
        {
            /// <summary>
            /// Cached targets collection. It is passed by reference to GetTargets, which can assign
            /// it, so the wrapper can be kept between reads of Targets.
            /// </summary>
            private API.CollectionOfModelObjects<AbstractLink, IProcessNode> targetsWrapper;
            /// <summary>
            /// Created on the first read of CloseOn and reused after that, so every read returns
            /// the same trigger object.
            /// </summary>
            private API_V1.ActivityTrigger closedOnWrapper;
            /// <summary>
            /// Null until Properties is first read. After that it holds the materialized descriptor
            /// array.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            SS_API.ISequence<SS_API.IMetadata> SS_API.IFlowNode.Metadata
            {
                get
                {
                    // The sequence receives a delegate rather than the list itself, so it reaches
                    // this.Metadata through that delegate. The identity conversion c => c exposes
                    // each AbstractMetadata as IMetadata.
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<SS_API.IMetadata, AbstractMetadata>(
                        () => this.Metadata,
                        c => c);
                }
            }

            IEnumerable<BridaNia.Model.ITextResource> SS_API.IFlowNode.TextResources
            {
                get
                {
                    // TextResources may be null. The null-conditional gives null in that case, and
                    // the next line turns it into an empty sequence so callers never receive null.
                    var textResourcesSequence = TextResources?.Resources;
                    return textResourcesSequence ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            T SS_API.IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                // The new metadata is created through the shared model factory with this node as
                // its owner.
                return API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            void SS_API.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The API culture enum is converted to a CultureInfo before the call is passed on
                // to the class's own translation method.
                CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void SS_API.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                // Forwards the per-id behavior to the class's own translation-behavior method
                // without any change.
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #region SS_API.Processes.Nodes.IProcessNode methods

            IEnumerable<SS_API.Processes.IProcessConnector> SS_API.Processes.Nodes.IProcessNode.Connectors
            {
                // Uses OfV1Type to expose Links typed as IProcessConnector. The incoming variant
                // below does the same with InLinks.
                get { return API_V1.ModelExtensions.OfV1Type<SS_API.Processes.IProcessConnector>(Links); }
            }

            string SS_API.Processes.Nodes.IProcessNode.CreatedBy
            {
                get { return CreatedBy; }
                // Writes go through the class property, so any bookkeeping that property does
                // applies to API writes as well.
                set { CreatedBy = value; }
            }

            IEnumerable<SS_API.Processes.IProcessConnector> SS_API.Processes.Nodes.IProcessNode.IncomingConnectors
            {
                get { return API_V1.ModelExtensions.OfV1Type<SS_API.Processes.IProcessConnector>(InLinks); }
            }

            string SS_API.Processes.Nodes.IProcessNode.LastMergedBy
            {
                get { return LastMergedBy; }
                set { LastMergedBy = value; }
            }

            DateTime SS_API.Processes.Nodes.IProcessNode.LastMergedDate
            {
                get { return LastMergedDate; }
                set { LastMergedDate = value; }
            }

            string SS_API.Processes.Nodes.IProcessNode.LastModifiedBy
            {
                get { return LastModifiedBy; }
                set { LastModifiedBy = value; }
            }

            DateTime SS_API.Processes.Nodes.IProcessNode.LastModifiedDate
            {
                get { return LastModifiedDate; }
                set { LastModifiedDate = value; }
            }


            #endregion
            
            #region SS_API.Processes.Nodes.IWaitNode methods

            /// <summary>
            /// The API name AllowSkip maps to Skippable. The setter goes through SetSkippable, so
            /// an API write also records undo and raises a property update.
            /// </summary>
            bool SS_API.Processes.Nodes.IWaitNode.AllowSkip
            {
                get { return Skippable; }
                set { Skippable = value; }
            }

            string SS_API.Processes.Nodes.IWaitNode.Description
            {
                get { return Description; }
                set { Description = value; }
            }

            string SS_API.Processes.Nodes.IWaitNode.Label
            {
                get { return Label; }
                set { Label = value; }
            }

            /// <summary>
            /// Goes through the Public property, so an API write follows the same undo and update
            /// path as a write from the editor.
            /// </summary>
            bool SS_API.Processes.Nodes.IWaitNode.Public
            {
                get { return Public; }
                set { Public = value; }
            }

            ICollection<SS_API.Processes.Nodes.IProcessNode> SS_API.Processes.Nodes.IWaitNode.Targets
            {
                // Targets are built from the shared wrapper field, so repeated reads can reuse the
                // same collection object.
                get { return GetTargets<SS_API.Processes.Nodes.IProcessNode>(ref targetsWrapper); }
            }

            BridaNia.Model.IExpression SS_API.Processes.Nodes.IWaitNode.Timeout
            {
                get { return Timeout; }
            }

            void SS_API.Processes.Nodes.IWaitNode.SetTimeout(string value)
            {
                // Passes the raw string to a SetTimeout overload that takes text. The private
                // SetTimeout further down takes an already built expression.
                SetTimeout(value);
            }

            ICallback SS_API.Processes.Nodes.IWaitNode.OnClose
            {
                // Returns the first OnClose among ActivityCallbacks, or null when there is none.
                // If there are several, only the first is visible here. OnReady and OnSkip below
                // follow the same rule.
                get { return ActivityCallbacks.OfType<Flows.OnClose>().FirstOrDefault(); }
            }

            ICallback SS_API.Processes.Nodes.IWaitNode.OnReady
            {
                get { return ActivityCallbacks.OfType<Flows.OnReady>().FirstOrDefault(); }
            }

            ICallback SS_API.Processes.Nodes.IWaitNode.OnSkip
            {
                get { return ActivityCallbacks.OfType<Flows.OnSkip>().FirstOrDefault(); }
            }

            SS_API.ISequence<BridaNia.Model.Processes.IActivityOutputParameter> SS_API.Processes.Nodes.IWaitNode.OutputParameters
            {
                get
                {
                    // Built the same way as the Metadata sequence, reading
                    // ActivityOutputParameters through a delegate and passing each item through
                    // unchanged.
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<IActivityOutputParameter, Variables.ActivityOutput>(
                        () => this.ActivityOutputParameters,
                        c => c);
                }
            }

            ICallback SS_API.Processes.Nodes.IWaitNode.CreateOnClose()
            {
                // A new OnClose owned by this node is created on every call, and nothing here
                // checks for an existing one. The OnClose getter returns whichever match it finds
                // first.
                return new Flows.OnClose(this);
            }

            ICallback SS_API.Processes.Nodes.IWaitNode.CreateOnReady()
            {
                return new Flows.OnReady(this);
            }

            ICallback SS_API.Processes.Nodes.IWaitNode.CreateOnSkip()
            {
                return new Flows.OnSkip(this);
            }

            IActivityOutputParameter SS_API.Processes.Nodes.IWaitNode.CreateOutputParameter(string name, BridaNia.Model.IKey key)
            {
                // The API key is converted with ToObjectKey, and this node is passed as the parent
                // of the new output.
                return new Variables.ActivityOutput((ServiceStudio.Model.Interfaces.IParent<Variables.ActivityOutput>)this, ToObjectKey(key), name);
            }

            #endregion
            
            #region SS_API.Processes.Nodes.IWaitNodeSignature methods

            bool SS_API.Processes.Nodes.IWaitNodeSignature.AllowSkip
            {
                get { return Skippable; }
            }

            string SS_API.Processes.Nodes.IWaitNodeSignature.Description
            {
                get { return Description; }
            }

            string SS_API.Processes.Nodes.IWaitNodeSignature.Label
            {
                get { return Label; }
            }

            string SS_API.Processes.Nodes.IWaitNodeSignature.Name
            {
                get { return Name; }
                // Signature writes use the public SetName, so the value is normalized and checked
                // for name clashes like any other user edit.
                set { SetName(value); }
            }

            BridaNia.Model.IExpression SS_API.Processes.Nodes.IWaitNodeSignature.Timeout
            {
                get { return Timeout; }
            }

            SS_API.Logic.IActionSignature SS_API.Processes.Nodes.IWaitNodeSignature.CloseActivityAction
            {
                // The close action is the first CloseActivity among ActivityActions, or null if
                // there is none.
                get { return ActivityActions.OfType<ActivityElementActions.CloseActivity>().FirstOrDefault(); }
            }
            
            IEnumerable<IActivityOutputParameterSignature> SS_API.Processes.Nodes.IWaitNodeSignature.OutputParameters
            {
                // Keeps only the outputs that implement the signature interface.
                get { return ActivityOutputParameters.OfType<IActivityOutputParameterSignature>(); }
            }

            #endregion

            #region SS_API.Processes.Nodes.IProcessNodeSignature methods

            string SS_API.Processes.Nodes.IProcessNodeSignature.CreatedBy
            {
                get { return CreatedBy; }
            }

            string SS_API.Processes.Nodes.IProcessNodeSignature.LastMergedBy
            {
                get { return LastMergedBy; }
            }

            DateTime SS_API.Processes.Nodes.IProcessNodeSignature.LastMergedDate
            {
                get { return LastMergedDate; }
            }

            string SS_API.Processes.Nodes.IProcessNodeSignature.LastModifiedBy
            {
                get { return LastModifiedBy; }
            }

            DateTime SS_API.Processes.Nodes.IProcessNodeSignature.LastModifiedDate
            {
                get { return LastModifiedDate; }
            }

            #endregion

            SS_API.Processes.IActivityTrigger SS_API.Processes.Nodes.IWaitNode.CloseOn 
            {
                get
                {
                    // Lazy creation. The trigger keeps this node as its owner.
                    if (closedOnWrapper == null) closedOnWrapper = new API_V1.ActivityTrigger(this);
                    return closedOnWrapper;
                }
            }

            #region Dynamically-generated content

            public sealed override AbstractNamedProcessActivityKind AbstractNamedProcessActivityKind
            {
                // Returns the shared singleton instance for this node's Kind.
                get { return ProcessNodes.AbstractNamedProcessActivityKind<Kind>.Instance; } 
            }
            
            /// <summary>
            /// The value is normalized first, and NameClash runs only for PropertyChanged. The
            /// comparison uses the final value, so a name that ends up equal to the current one
            /// causes no lock, no undo step and no event.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                value = value.FixEmptyStringAndRemoveNewLines();
                if (reason == SetReason.PropertyChanged) value = NameClash(this, value);
                if (_name != value)
                {
                    // The finally block releases the lock even if the before-change callback or
                    // the undo recording throws.
                    EnterWriteLock();
                    try
                    {
                        // The callback receives the old Name and the new value before anything
                        // changes. The owning eSpace can turn this call off with
                        // SkipOnBeforeNameChange.
                        if (!OwnerESpace.SkipOnBeforeNameChange) CallOnBeforeNameChange(Name, value, reason);
                        // Called before the assignment, while the field still holds the old value.
                        Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        _name = value;
                        OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Same sequence as SetName, but with no normalization and no name callback.
            /// </summary>
            private void SetEventTrigger(BridaNia.Model.Implementation.Enumerations.Trigger value, SetReason reason)
            {
                if (_eventTrigger != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _eventTriggerGetter, _eventTriggerSetter, EventTriggerPropertyDescriptor.PropertyCSharpType);
                        _eventTrigger = value;
                        OnPropertyUpdate(EventTriggerPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// A null provider is allowed. Referer links are updated on both entities, and the
            /// reason decides whether a PreviousValue record is kept.
            /// </summary>
            private void SetEventProvider(AbstractEntity value, SetReason reason)
            {
                if (_eventProvider != value)
                {
                    EnterWriteLock();
                    try
                    {
                        // The outgoing provider is saved here because the field is overwritten
                        // before its referer link is removed.
                        AbstractEntity eventProvider = _eventProvider;
                        Undo.Operations.CreateChangeField(this, _eventProviderGetter, _eventProviderSetter, EventProviderPropertyDescriptor.PropertyCSharpType);
                        _eventProvider = value;
                        // The new provider registers this node as a referer, and then the old one
                        // drops it.
                        if (_eventProvider != null) _eventProvider.AddReferer(this);
                        if (eventProvider != null) eventProvider.RemoveReferer(this);
                        // Example: provider E removed with reason ReferenceReplaced on a live node
                        // leaves the field null and stores PreviousValue(this, E). A later
                        // assignment of provider F clears that record. Clearing with
                        // PropertyChanged leaves any existing record as it is.
                        if (value == null)
                        {
                            if (reason == SetReason.ReferenceReplaced && !IsZombie) PreviousEventProviderValue = new PreviousValue(this, eventProvider);
                        }
                        else
                        {
                            PreviousEventProviderValue = null;
                        }
                        OnPropertyUpdate(EventProviderPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Keeps the eSpace's named-reference registry in step with the field. The old record
            /// is unregistered before the assignment and the new one is registered after it.
            /// </summary>
            private void SetPreviousEventProviderValue(PreviousValue value, SetReason reason)
            {
                if (_previousEventProviderValue != value)
                {
                    EnterWriteLock();
                    try
                    {
                        if (_previousEventProviderValue != null) OwnerESpace.UnregisterNamedReference(this, _previousEventProviderValue);
                        Undo.Operations.CreateChangeField(this, _previousEventProviderValueGetter, _previousEventProviderValueSetter, PreviousEventProviderValuePropertyDescriptor.PropertyCSharpType);
                        _previousEventProviderValue = value;
                        if (_previousEventProviderValue != null) OwnerESpace.RegisterNamedReference(this, _previousEventProviderValue);
                        OnPropertyUpdate(PreviousEventProviderValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// The undo step is always recorded on a change, but the property update is raised only
            /// when SkipPropertyUpdate(value) returns false.
            /// </summary>
            private void SetTimeout(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
            {
                if (_timeout != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _timeoutGetter, _timeoutSetter, TimeoutPropertyDescriptor.PropertyCSharpType);
                        _timeout = value;
                        if (!SkipPropertyUpdate(value)) OnPropertyUpdate(TimeoutPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Standard sequence: on a real change it records undo, assigns and raises the update.
            /// SetPublic below follows the same pattern.
            /// </summary>
            private void SetSkippable(bool value, SetReason reason)
            {
                if (_skippable != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _skippableGetter, _skippableSetter, SkippablePropertyDescriptor.PropertyCSharpType);
                        _skippable = value;
                        OnPropertyUpdate(SkippablePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            private void SetPublic(bool value, SetReason reason)
            {
                if (_public != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _publicGetter, _publicSetter, PublicPropertyDescriptor.PropertyCSharpType);
                        _public = value;
                        OnPropertyUpdate(PublicPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }
            
            /// <summary>
            /// Read-only override. Renames must go through SetName so that normalization and undo
            /// apply.
            /// </summary>
            public sealed override string Name { get { return _name; } }
            /// <summary>
            /// User edits use the PropertyChanged reason, which turns on the NameClash check.
            /// </summary>
            public void SetName(string value) {  SetName(value, SetReason.PropertyChanged); }
            
            public BridaNia.Model.Implementation.Enumerations.Trigger EventTrigger
            {
                get { return _eventTrigger; }
                set { SetEventTrigger(value, SetReason.PropertyChanged); }
            }
            
            public AbstractEntity EventProvider
            {
                get { return _eventProvider; }
                set { SetEventProvider(value, SetReason.PropertyChanged); }
            }
            
            public PreviousValue PreviousEventProviderValue
            {
                get { return _previousEventProviderValue; }
                // The setter is private. Inside this class it is assigned only by
                // SetEventProvider.
                private set { SetPreviousEventProviderValue(value, SetReason.PropertyChanged); }
            }
            
            public bool Skippable
            {
                get { return _skippable; }
                set { SetSkippable(value, SetReason.PropertyChanged); }
            }
            
            public bool Public
            {
                get { return _public; }
                set { SetPublic(value, SetReason.PropertyChanged); }
            }
            

            
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }
            
            public override IEnumerable<PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if (properties == null)
                    {
                        // The base descriptors come first, followed by this class's seven. ToArray
                        // fixes the result on the first read, so base.Properties is evaluated only
                        // once.
                        properties = base.Properties.Concat(new PropertyDescriptors.PropertyDescriptor[]
                        {
                            NamePropertyDescriptor,
                            EventTriggerPropertyDescriptor,
                            EventProviderPropertyDescriptor,
                            PreviousEventProviderValuePropertyDescriptor,
                            TimeoutPropertyDescriptor,
                            SkippablePropertyDescriptor,
                            PublicPropertyDescriptor
                        }).ToArray();
                    }
                    return properties;
                }
            }
            
            /// <summary>
            /// Checks the seven local descriptor names in order and returns the first match. An
            /// unknown name falls through to the base lookup.
            /// </summary>
            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name) return  NamePropertyDescriptor;
                if (name == EventTriggerPropertyDescriptor.Name) return  EventTriggerPropertyDescriptor;
                if (name == EventProviderPropertyDescriptor.Name) return  EventProviderPropertyDescriptor;
                if (name == PreviousEventProviderValuePropertyDescriptor.Name) return  PreviousEventProviderValuePropertyDescriptor;
                if (name == TimeoutPropertyDescriptor.Name) return  TimeoutPropertyDescriptor;
                if (name == SkippablePropertyDescriptor.Name) return  SkippablePropertyDescriptor;
                if (name == PublicPropertyDescriptor.Name) return  PublicPropertyDescriptor;
                return base.GetPropertyByName(name);
            }
            
            protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                // The base rules run before this class's own checks.
                base.ValidateProperties(addMessage);
                // A message is added only when a previous provider record exists and the
                // EventProvider property is user-visible.
                if (PreviousEventProviderValue != null && PropertyIsUserVisible(EventProviderPropertyDescriptor))
                {
                    EventProvider.MustNotBeSet();
                    // The message includes the property's display name and the name the removed
                    // reference used, taken from the PreviousValue record.
                    addMessage(new ServiceStudio.Verify.VerifyMessage(this, EventProviderPropertyDescriptor, ServiceStudio.Verify.VerifyMessageId.InvalidOptionalPropertyValue_PropertyIn_WithPrevious,  EventProviderPropertyDescriptor.GetDisplayName(this), PreviousEventProviderValue.PreviousNameUsedInReference));
                }
                // The timeout is validated on every call, whether or not the provider check added
                // a message.
                TimeoutPropertyDescriptor.Validate(this, addMessage);
            }
            

            #endregion
        }
    }
}

/*
 * Adapts a send-email flow node to the public model interfaces (IFlowNode, ISendEmailNode,
 * IActionNode) by mapping each interface member onto the node's own fields, links and setters.
 * Each private setter compares the new value with the field, takes the write lock, records an undo
 * field change, assigns, notifies listeners and releases the lock in a finally block. The email
 * screen setter also keeps referer lists in step and manages a previous screen value. That value's
 * own setter keeps the module's named-reference registry matching it. Properties and
 * GetPropertyByName expose the same ten descriptors, and ValidateProperties checks the address
 * expressions and the screen.
 */
using System;
using System.Collections.Generic;
using ServiceStudio.Expressions;
using ServiceStudio.Model.API;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using System.ComponentModel;
using System.Linq;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Verify;
using BridaNia.Model.Logic.Nodes;
using Xml = BridaNia.Internal.Db;

using ServiceStudio.Model.API.V1;
using PropertyDescriptor = global::ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor;

namespace ServiceStudio.Model
{
    public static partial class Nodes
    {

        public sealed partial class SendEmail
        {
            /// <summary>
            /// Cache for the Properties getter. It stays null until the first read and then holds
            /// the combined base and local descriptor array.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            #region IFlowNode implementation

            /// <summary>
            /// Exposes the metadata children through the public model API as a live sequence over
            /// the current Metadata collection.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.IFlowNode.Metadata
            {
                get
                {
                    // The conversion lambda is the identity, so each AbstractMetadata item is
                    // handed out unchanged as an IMetadata.
                    return new SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => this.Metadata, metadata => metadata);
                }
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.IFlowNode.TextResources
            {
                get
                {
                    // A node without text resources gives an empty sequence, never null.
                    IEnumerable<BridaNia.Model.ITextResource> resources = this.TextResources?.Resources;
                    return resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            /// <summary>
            /// The managedBy value is the only constructor argument passed to the factory.
            /// </summary>
            T BridaNia.Model.IFlowNode.CreateMetadata<T>(string name, string managedBy)
            {
                return ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
            }

            void BridaNia.Model.IFlowNode.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // The public Culture enum is turned into a CultureInfo before the call is passed
                // to the node's own translation method.
                this.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            void BridaNia.Model.IFlowNode.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                // The public name maps onto CreateOrUpdateTranslationBehavior, so setting a
                // behavior for an id that has none creates it.
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }

            #endregion
            #region ISendEmailNode implemenation

            IEnumerable<BridaNia.Model.IArgument> ISendEmailNode.Arguments
            {
                // OfType drops any element of Arguments that does not implement IArgument instead
                // of throwing.
                get { return this.Arguments.OfType<BridaNia.Model.IArgument>(); }
            }

            public sealed override AbstractNodeKind AbstractNodeKind
            {
                get
                {
                    // The kind comes from a per-type singleton, so every SendEmail node returns
                    // the same instance.
                    return AbstractNodeKind<SendEmail.Kind>.Instance;
                }
            }

            IEnumerable<BridaNia.Model.Logic.IActionConnector> IActionNode.Connectors
            {
                // Outgoing connectors come from Links. Only links that OfV1Type can present as
                // IActionConnector are included.
                get { return this.Links.OfV1Type<BridaNia.Model.Logic.IActionConnector>(); }
            }

            IEnumerable<BridaNia.Model.Logic.IActionConnector> IActionNode.IncomingConnectors
            {
                // Incoming connectors use InLinks with the same filter, so a link between two
                // nodes shows up on both sides.
                get { return this.InLinks.OfV1Type<BridaNia.Model.Logic.IActionConnector>(); }
            }

            /// <summary>
            /// The public Bcc and Cc members map onto the model's BCC and CC fields. The string
            /// setters pass the raw text to the node's SetBCC and SetCC overloads.
            /// </summary>
            BridaNia.Model.IExpression ISendEmailNode.Bcc { get { return this.BCC; } }
            void ISendEmailNode.SetBcc(string value) { this.SetBCC(value); }

            BridaNia.Model.IExpression ISendEmailNode.Cc { get { return this.CC; } }
            void ISendEmailNode.SetCc(string value) { this.SetCC(value); }

            BridaNia.Model.UI.Web.IWebEmail ISendEmailNode.Email
            {
                get { return this.EmailScreen; }
                // The value must be an EmailScreen. TryCast is given the name "Email" for its
                // failure reporting.
                set { this.EmailScreen = this.TryCast<EmailScreen>(value, "Email"); }
            }

            BridaNia.Model.IExpression ISendEmailNode.From { get { return this.From; } }
            void ISendEmailNode.SetFrom(string value) { this.SetFrom(value); }

            /// <summary>
            /// LogContent is the public name for StoreContent, and both the read and the write go
            /// through the StoreContent property.
            /// </summary>
            bool ISendEmailNode.LogContent { get { return this.StoreContent; } set { this.StoreContent = value; } }

            string ISendEmailNode.Name
            {
                get { return this.Name; }
                // This goes through the public SetName, so a name set through the interface counts
                // as a user edit and gets name clash resolution.
                set { this.SetName(value); }
            }

            /// <summary>
            /// The target is the node reached through the outgoing Sequence link. Setting it
            /// creates a new Sequence link to the given node.
            /// </summary>
            IActionNode ISendEmailNode.Target
            {
                get
                {
                    // This is an explicit cast, so a Sequence target that is not an IActionNode
                    // throws InvalidCastException. A null result stays null.
                    return (IActionNode)this.GetTarget<Links.Sequence>();
                }
                set
                {
                    // The lambda builds the Sequence link only when SetTarget invokes it. Because
                    // value is cast to AbstractNode, an IActionNode that is not an AbstractNode
                    // throws InvalidCastException at that point.
                    this.SetTarget<Links.Sequence>(value, () => { new Links.Sequence(this, (AbstractNode)value); });
                }
            }

            BridaNia.Model.IExpression ISendEmailNode.To { get { return this.To; } }
            void ISendEmailNode.SetTo(string value) { this.SetTo(value); }

            #endregion
            #region Setters

            /// <summary>
            /// Normalizes the name: empty strings and newlines are fixed, and name clashes are
            /// resolved only for user edits. A real change is recorded for undo and notified under
            /// the write lock.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                // Only PropertyChanged runs NameClash. Any other reason keeps the normalized value
                // as given, even if another element already uses that name.
                if (reason == SetReason.PropertyChanged)
                {
                    value = NameClash(this, value);
                }
                // The comparison uses the value after normalization and clash resolution. When it
                // equals the current name, no lock is taken and no undo or notification happens,
                // but the name caches are still refreshed.
                if (this._name != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        // The before-change callback gets the old name and must run before the
                        // field changes. The module can switch it off.
                        if (!this.OwnerESpace.SkipOnBeforeNameChange)
                        {
                            this.CallOnBeforeNameChange(this.Name, value, reason);
                        }
                        // The undo record captures the field before it is overwritten, so this
                        // call has to come before the assignment.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        this._name = value;
                        // The caches are refreshed after the field is assigned, so values derived
                        // from the name see the new one before listeners are notified.
                        RefreshNameCacheProperties();
                        // Notification runs last, still under the lock, so listeners see both the
                        // new name and the refreshed caches.
                        this.OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // The lock is released even when the callback, the undo record or a
                        // listener throws. In that case the field may already hold the new name.
                        this.ExitWriteLock();
                    }
                }
                else RefreshNameCacheProperties();
            }

            /// <summary>
            /// Only a getter is overridden here. Name changes go through SetName so that
            /// normalization, clash handling and undo apply.
            /// </summary>
            public sealed override string Name
            {
                get
                {
                    // First try to get the name, then refresh if not set
                    if (_name == null && !TryCalculateNameWhileLoading())
                    {
                        this.RefreshName();
                    }

                    return this._name;
                }
            }

            /// <summary>
            /// Sets the Name property.
            /// </summary>
            
            public void SetName(string value)
            {
                // Every call made through this public entry counts as a user edit.
                this.SetName(value, SetReason.PropertyChanged);
            }

            /// <summary>
            /// Expression setters follow one pattern: skip when the reference is the same, record
            /// undo, assign, then notify unless SkipPropertyUpdate suppresses it for this value.
            /// The reason argument is not used.
            /// </summary>
            private void SetFrom(AbstractExpression value, SetReason reason)
            {
                if (this._from != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _fromGetter, _fromSetter, FromPropertyDescriptor.PropertyCSharpType);
                        this._from = value;
                        // The undo entry and the assignment happen even when SkipPropertyUpdate
                        // suppresses the notification. Only listeners miss the change.
                        if (!this.SkipPropertyUpdate(value)) this.OnPropertyUpdate(FromPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// These are the same steps as SetFrom, applied to the To expression with its own undo
            /// accessors and metadata.
            /// </summary>
            private void SetTo(AbstractExpression value, SetReason reason)
            {
                if (this._to != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _toGetter, _toSetter, ToPropertyDescriptor.PropertyCSharpType);
                        this._to = value;
                        if (!this.SkipPropertyUpdate(value)) this.OnPropertyUpdate(ToPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// These are the same steps as SetFrom, applied to the CC expression.
            /// </summary>
            private void SetCC(AbstractExpression value, SetReason reason)
            {
                if (this._cc != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _ccGetter, _ccSetter, CCPropertyDescriptor.PropertyCSharpType);
                        this._cc = value;
                        if (!this.SkipPropertyUpdate(value)) this.OnPropertyUpdate(CCPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// These are the same steps as SetFrom, applied to the BCC expression.
            /// </summary>
            private void SetBCC(AbstractExpression value, SetReason reason)
            {
                if (this._bcc != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _bccGetter, _bccSetter, BCCPropertyDescriptor.PropertyCSharpType);
                        this._bcc = value;
                        if (!this.SkipPropertyUpdate(value)) this.OnPropertyUpdate(BCCPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            private void SetStoreContent(bool value, SetReason reason)
            {
                // Setting the current boolean again is a no-op. Unlike the expression setters, a
                // real change always notifies, because SkipPropertyUpdate is never consulted here.
                if (this._storeContent != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _storeContentGetter, _storeContentSetter, StoreContentPropertyDescriptor.PropertyCSharpType);
                        this._storeContent = value;
                        this.OnPropertyUpdate(StoreContentPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Keeps referer bookkeeping in sync: the new screen gains this node as a referer
            /// before the old one loses it.
            /// </summary>
            private void SetEmailScreen(EmailScreen value, SetReason reason)
            {
                // If the same screen is set again, this check skips the whole body. Otherwise
                // AddReferer followed by RemoveReferer on the same object would be pointless work.
                if (this._emailScreen != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        // The old screen is captured before assignment, because RemoveReferer and
                        // the previous-value record both need it afterwards.
                        EmailScreen oldValue = this._emailScreen;
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _emailScreenGetter, _emailScreenSetter, EmailScreenPropertyDescriptor.PropertyCSharpType);
                        this._emailScreen = value;
                        if (this._emailScreen != null) this._emailScreen.AddReferer(this);
                        if (oldValue != null) oldValue.RemoveReferer(this);
                        // Switching on the boolean works like an if/else over whether the screen
                        // was cleared.
                        switch ((value == null))
                        {
                            case true:
                                // Clearing the screen because its reference was replaced keeps the
                                // old screen as a previous value, so it can be matched again. Any
                                // other clear leaves the previous value as it is.
                                if (reason == SetReason.ReferenceReplaced && !this.IsZombie)
                                {
                                    // Record this reference for usage in the Match Tree
                                    IReferedByName referedObject = oldValue;
                                    // In this branch oldValue cannot be null, because value is
                                    // null and differs from the old field. The assignment goes
                                    // through the private setter, which registers the new previous
                                    // value with the module.
                                    this.PreviousEmailScreenValue = new PreviousValue(this, referedObject);
                                }

                                break;
                            case false:
                                // A non-null screen means nothing is pending, so the previous
                                // value is dropped.
                                this.PreviousEmailScreenValue = null;
                                break;
                        }
                        

                        // Listeners are notified only after the referers and the previous value
                        // are updated, so they see a consistent state.
                        this.OnPropertyUpdate(EmailScreenPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// The module's named-reference registry always mirrors the current previous value. The
            /// old one is unregistered before the field changes and the new one is registered
            /// after.
            /// </summary>
            private void SetPreviousEmailScreenValue(PreviousValue value, SetReason reason)
            {
                if (this._previousEmailScreenValue != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        // The old previous value is unregistered before the undo record and the
                        // assignment, while the field still holds it.
                        if (this._previousEmailScreenValue != null)
                        {
                            this.OwnerESpace.UnregisterNamedReference(this, this._previousEmailScreenValue);
                        }
                        // The undo record is taken while the field still holds the old value, so
                        // undo restores the reference that was just unregistered.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _previousEmailScreenValueGetter, _previousEmailScreenValueSetter, PreviousEmailScreenValuePropertyDescriptor.PropertyCSharpType);
                        this._previousEmailScreenValue = value;
                        if (this._previousEmailScreenValue != null)
                        {
                            // Registration happens only for a non-null value. Clearing therefore
                            // leaves nothing registered for this node.
                            this.OwnerESpace.RegisterNamedReference(this, this._previousEmailScreenValue);
                        }

                        // This notification is separate from the screen's own. A screen change
                        // that also alters the previous value raises two updates.
                        this.OnPropertyUpdate(PreviousEmailScreenValuePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            public PreviousValue PreviousEmailScreenValue
            {
                get { return this._previousEmailScreenValue; }
                // Private setter, so the previous value changes only through the screen setter and
                // the module registry stays consistent.
                private set { this.SetPreviousEmailScreenValue(value, SetReason.PropertyChanged); }
            }

            /// <summary>
            /// Empty strings and newlines are normalized before comparing, so a value that only
            /// differs in these creates no undo entry.
            /// </summary>
            private void SetCustomName(string value, SetReason reason)
            {
                value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
                if (this._customName != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _customNameGetter, _customNameSetter, CustomNamePropertyDescriptor.PropertyCSharpType);
                        this._customName = value;

                        this.OnPropertyUpdate(CustomNamePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            private void SetCustomNameIsSuffix(bool value, SetReason reason)
            {
                // This is a plain boolean setter: a no-op on an equal value, otherwise undo,
                // assign and always notify.
                if (this._customNameIsSuffix != value)
                {
                    this.EnterWriteLock();
                    try
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _customNameIsSuffixGetter, _customNameIsSuffixSetter, CustomNameIsSuffixPropertyDescriptor.PropertyCSharpType);
                        this._customNameIsSuffix = value;

                        this.OnPropertyUpdate(CustomNameIsSuffixPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            #endregion
            #region Miscelaneous implementation

            /// <summary>
            /// DebuggerNonUserCode makes the debugger step over this dispatch code.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor)
            {
                // This is double dispatch: calling Visit with this selects the visitor overload
                // for SendEmail.
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // The visitor's OnEnter result goes back unchanged to the base recursive walk.
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #endregion
            #region PropertyDescriptors Implementation

            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // ToArray enumerates base.Properties once. Later reads return the same array
                    // and do not reflect any change in the base list.
                    if (this.properties == null)
                    {
                        // Built once and cached. The order matches the name lookup below and puts
                        // these properties after the base ones.
                        this.properties = base.Properties.Concat(new PropertyDescriptor[] { NamePropertyDescriptor, FromPropertyDescriptor, ToPropertyDescriptor, CCPropertyDescriptor, BCCPropertyDescriptor, StoreContentPropertyDescriptor, EmailScreenPropertyDescriptor, PreviousEmailScreenValuePropertyDescriptor, CustomNamePropertyDescriptor, CustomNameIsSuffixPropertyDescriptor }).ToArray();
                    }
                    return this.properties;
                }
            }

            /// <summary>
            /// Names are compared one by one with ordinal string equality. A null or unknown name
            /// matches none of the local descriptors and goes to the base class.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == NamePropertyDescriptor.Name)
                {
                    return NamePropertyDescriptor;
                }

                if (name == FromPropertyDescriptor.Name)
                {
                    return FromPropertyDescriptor;
                }

                if (name == ToPropertyDescriptor.Name)
                {
                    return ToPropertyDescriptor;
                }

                if (name == CCPropertyDescriptor.Name)
                {
                    return CCPropertyDescriptor;
                }

                if (name == BCCPropertyDescriptor.Name)
                {
                    return BCCPropertyDescriptor;
                }

                if (name == StoreContentPropertyDescriptor.Name)
                {
                    return StoreContentPropertyDescriptor;
                }

                if (name == EmailScreenPropertyDescriptor.Name)
                {
                    return EmailScreenPropertyDescriptor;
                }

                if (name == PreviousEmailScreenValuePropertyDescriptor.Name)
                {
                    return PreviousEmailScreenValuePropertyDescriptor;
                }

                if (name == CustomNamePropertyDescriptor.Name)
                {
                    return CustomNamePropertyDescriptor;
                }

                if (name == CustomNameIsSuffixPropertyDescriptor.Name)
                {
                    return CustomNameIsSuffixPropertyDescriptor;
                }

                // The base lookup handles the inherited properties that are listed ahead of the
                // local ones in Properties.
                return base.GetPropertyByName(name);
            }

            #endregion
            #region Validation

            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                // Base messages come first. The local checks then add their messages in the order
                // From, To, CC, BCC and screen.
                base.ValidateProperties(addMessage);
                FromPropertyDescriptor.Validate(this, addMessage);
                ToPropertyDescriptor.Validate(this, addMessage);
                CCPropertyDescriptor.Validate(this, addMessage);
                BCCPropertyDescriptor.Validate(this, addMessage);
                // The email screen is checked only for presence, while the address expressions get
                // full validation.
                EmailScreenPropertyDescriptor.ValidateMandatory(this, addMessage);
            }

            #endregion
        }
    }
}

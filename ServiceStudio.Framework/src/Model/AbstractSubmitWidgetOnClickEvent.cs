/*
 * Extends submit-widget click events, and the ButtonOnClick subclass, in a model of web screens.
 * It decides which destinations a click may target, verifies the chosen destination against the
 * click's method, and keeps the destination reference consistent through save and load, reference
 * replacement, renaming, merge and refresh. When the destination is set during refresh, the
 * arguments are synchronized to the destination's parameters and the nearest node with navigation
 * links has its link status invalidated. A destination that cannot be resolved is kept as
 * PreviousDestinationValue, a name-based record that is registered with the owning eSpace and
 * later resolved by Rebind or by refresh. ButtonOnClick adds Method, Validation and
 * ConfirmationMessage properties, whose setters record a change and raise an update under a write
 * lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BridaNia.ObjectKeys;

using BridaNia.RuntimeCommon;

using ServiceStudio.Serialization;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.UI.Web.Events;
using ServiceStudio.Undo;
using ServiceStudio.Verify;
using ServiceStudio.Import;
using ServiceStudio.Merge;
using static BridaNia.Model.Enumerations.CultureExtensions;

namespace ServiceStudio.Model
{
    public static partial class WebWidgetEvents
    {
        public abstract partial class AbstractSubmitWidgetOnClickEvent
        {
            /// <summary>
            /// Sealed, so no subclass can redefine it: a click counts as Ajax only when GetMethod
            /// returns Method.Ajax; Redirect and every other method give false.
            /// </summary>
            public sealed override bool IsAjax
            {
                get
                {
                    return this.GetMethod() == Method.Ajax;
                }
            }

            /// <summary>
            /// Shared rule for allowed targets. A destination that is not an IWebDestination is
            /// rejected. An executable web destination with no outputs must have the same parent as
            /// the given screen-flow node. Any other web destination is accepted unless it is a
            /// GoToWebDestination whose Parent differs from that node's parent.
            /// </summary>
            public static bool IsValidDestination(IDestination destination, IScreenFlowNode parentScreenFlowNode)
            {
                IWebDestination webDestination = destination as IWebDestination;
                if(webDestination == null)
                {
                    return false;
                }

                if(destination is IExecutableWebDestinationWithNoOutputs)
                {
                    IExecutableWebDestinationWithNoOutputs staticWebDestination = destination as IExecutableWebDestinationWithNoOutputs;

                    // Both sides are cast to INodeWithScreenActions, so if neither object
                    // implements that interface both casts give null, the comparison is null ==
                    // null, and the result is true.
                    return (staticWebDestination.AsAbstractObject.GetParent() as INodeWithScreenActions) == (parentScreenFlowNode as INodeWithScreenActions);
                }
                else
                {
                    global::ServiceStudio.Model.Nodes.GoToWebDestination goToWebDestination = destination as global::ServiceStudio.Model.Nodes.GoToWebDestination;
                    // Short-circuit: a destination that is not a GoToWebDestination is accepted
                    // outright. Only a GoToWebDestination has to share its parent with the
                    // screen-flow node.
                    return goToWebDestination == null || goToWebDestination.Parent == parentScreenFlowNode.AsAbstractObject.GetParent();
                }
            }

            public override bool IsValidDestination(ServiceStudio.Model.Interfaces.IDestination destination)
            {
                // Uses the owner of the top-level widget as the screen-flow node. If that owner is
                // not an IScreenFlowNode, the cast throws InvalidCastException.
                return IsValidDestination(destination, (IScreenFlowNode)this.GetParent().Owner);
            }

            /// <summary>
            /// The base refresh runs first. Only when the refresh actually set the destination is
            /// the nearest ancestor with navigation links asked to invalidate its link status,
            /// because this event's target changed.
            /// </summary>
            internal override void RefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.RefreshState(reason, wasSet, additionalDataGetter);

                if(wasSet(DestinationPropertyMetadata))
                {
                    this.FindParent<IScreenFlowNodeWithNavigationLinks>().InvalidateNavigationLinksStatus();
                }
            }

            protected override void OnStartingToDelete()
            {
                // Deletion triggers the same invalidation as a destination change, since the
                // event's target leaves the model along with it.
                this.FindParent<IScreenFlowNodeWithNavigationLinks>().InvalidateNavigationLinksStatus();
            }

            public override ServiceStudio.Model.PropertyDescriptors.IDestinationPropertyDescriptor DestinationProperty
            {
                get
                {
                    return DestinationPropertyDescriptor;
                }
            }

            /// <summary>
            /// Hides the base GetParent with a typed version. The cast throws if the parent is not
            /// an AbstractTopLevelWidget.
            /// </summary>
            public WebWidgets.AbstractTopLevelWidget GetParent()
            {
                return (WebWidgets.AbstractTopLevelWidget)base.GetParent();
            }

            /// <summary>
            /// A destination counts as disconnected only when all four tests pass: it is not the
            /// owning content node itself, it is not a frequent destination, it is not an
            /// executable web destination, and no link of the owning node targets it. For example,
            /// a non-frequent screen B with no link from the current screen A gives true; adding a
            /// link from A to B makes it false.
            /// </summary>
            public override bool IsDisconnected(IDestination destination)
            {
                // Precondition: callers must pass a non-null destination.
                DebugExtensions.MustBeSet(destination);
                IWebContentNode webContentNode = (IWebContentNode)this.GetParent().Owner;
                if(destination != webContentNode &&
                   !destination.IsFrequentDestination &&
                   !(destination is IExecutableWebDestination) &&
                   !webContentNode.Links.Any(link => link.TargetNode == destination))
                {
                    return true;
                }

                return false;
            }

            /// <summary>
            /// Base checks run first. Every destination-specific check below is skipped when
            /// Destination is null.
            /// </summary>
            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);

                if(this.Destination != null)
                {
                    if(this.IsDisconnected(this.Destination))
                    {
                        // The message names both the unreachable destination and the screen or
                        // block that owns this widget.
                        addMessage(new VerifyMessage(this, VerifyMessageId.DisconnectedDestination, this.Destination.DisplayNameWithKind(), this.GetParent().Owner.DisplayNameWithKind()));
                    }

                    // Verify widgets with destinations on webblocks that are public and have parameters that are object types
                    Nodes.WebBlock webBlock = this.GetParent().Owner as Nodes.WebBlock;
                    // Public blocks only. The filter below keeps destination parameters that have
                    // an argument with a non-null Value; parameters left without a value are not
                    // checked.
                    if(webBlock != null && webBlock.Public)
                    {
                        IEnumerable<IInputParameter> objectTypedAssignedParameters = this.Destination.Parameters.Where(p => this.Arguments.Any(a => a.Value != null && a.Parameter == p));
                        foreach(IInputParameter parameter in objectTypedAssignedParameters)
                        {
                            // Parameters with a null Type are skipped. Every remaining type that
                            // is not a constant database type produces one message, which shows
                            // its underlying type.
                            if(parameter.Type != null && !parameter.Type.IsConstantDbType())
                            {
                                addMessage(new VerifyMessage(this, VerifyMessageId.InvalidPublic_BlockLinkParameterType, parameter.Type.UnderlyingType.ToString()));
                            }
                        }
                    }

                    // Executable destinations are actions rather than pages, so the method
                    // matters. Redirect is flagged on both the destination and method properties,
                    // with the widget kind's display name and its lower-cased plural as message
                    // arguments.
                    if(this.Destination is IExecutableWebDestination)
                    {
                        if(this.GetMethod() == Method.Redirect)
                        {
                            addMessage(new VerifyMessage(this, new PropertyDescriptor[] { DestinationPropertyDescriptor, this.GetMethodPropertyDescriptor() }, VerifyMessageId.InvalidDestination_Link, this.GetParent().AbstractObjectKind.DisplayName, Pluralizer.ToPlural(this.GetParent().AbstractObjectKind.DisplayName).ToLower()));
                        }

                        if(this.GetMethod() == Method.Ajax)
                        {
                            Nodes.AbstractWebInteractiveContentNode parent = this.FindParent<Nodes.AbstractWebInteractiveContentNode>();
                            // Warns when the enclosing interactive content node contains at least
                            // one InputFilename that is referred to from inside the destination.
                            // Such file content is ignored on an Ajax submit.
                            if(parent != null && !parent.GetAllChildrenOfType<global::ServiceStudio.Model.WebWidgets.InputFilename>().Where(inputFile => inputFile.Referers.Any(referer => referer.IsChildOf(this.Destination))).IsEmpty())
                            {
                                addMessage(new VerifyMessage(this, this.GetMethodPropertyDescriptor(), VerifyMessageId.IgnoredInputFilenameContent, this.Destination.DisplayNameWithKind()));
                            }
                        }
                        else if(this.Destination is global::ServiceStudio.Model.Flows.WebScreenAction)
                        {
                            // Reached for methods other than Ajax when the destination is a
                            // WebScreenAction. Ajax refreshes defined in that action are ignored,
                            // so a warning is attached to the method property.
                            global::ServiceStudio.Model.Flows.WebScreenAction webScreenAction = (global::ServiceStudio.Model.Flows.WebScreenAction)this.Destination;
                            if(webScreenAction.HasAjaxRefreshes)
                            {
                                addMessage(new VerifyMessage(this, this.GetMethodPropertyDescriptor(), VerifyMessageId.IgnoredAjaxRefresh, this.Destination.DisplayNameWithKind()));
                            }
                        }
                    }
                }
            }
        }

        public sealed partial class ButtonOnClick
        {
            /// <summary>
            /// Per-instance cache for the Properties getter. It is null until that getter is first
            /// read.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            /// <summary>
            /// Backing fields for Method and Validation. They are written only by SetMethod and
            /// SetValidation, which record each change before writing.
            /// </summary>
            private Method _method;
            private Validation _validation;
            #region Explicit IBuiltinEvent Implementations

            /// <summary>
            /// Exposes the arguments through the public API interface. OfType drops any argument
            /// that does not implement the API IArgument type.
            /// </summary>
            IEnumerable<BridaNia.Model.IArgument> BridaNia.Model.UI.Web.Events.IBuiltinEvent.Arguments
            {
                get { return Arguments.OfType<BridaNia.Model.IArgument>(); }
            }

            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.Web.Events.IBuiltinEvent.Metadata
            {
                // Each read builds a new wrapper over the Metadata collection; the conversion
                // passes each item through unchanged.
                get { return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c); }
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.Web.Events.IBuiltinEvent.TextResources
            {
                // Returns an empty sequence when either TextResources or its Resources is null, so
                // API callers never receive null.
                get { return this.TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); }
            }

            T BridaNia.Model.UI.Web.Events.IBuiltinEvent.CreateMetadata<T>(string name, string managedBy)
            {
                // Creates metadata of type T through the model factory, passing this event, the
                // name, and managedBy as the only item of the argument array.
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, new object[] { managedBy });
            }

            void BridaNia.Model.UI.Web.Events.IBuiltinEvent.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the API culture enum to a CultureInfo before delegating to the model's
                // translation method.
                this.CreateOrUpdateTranslation(culture.ToCultureInfo(), id, value);
            }

            void BridaNia.Model.UI.Web.Events.IBuiltinEvent.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                this.CreateOrUpdateTranslationBehavior(id, behavior);
            }
            #endregion Explicit IBuiltinEvent Implementations

            // Kind methods
            public sealed override AbstractSubmitWidgetOnClickEventKind AbstractSubmitWidgetOnClickEventKind
            {
                // Every ButtonOnClick reports the same singleton kind object.
                get { return Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEventKind<ButtonOnClick.Kind>.Instance; }
            }

            #region Set/Update methods

            /// <summary>
            /// Assigning the current value again does nothing: no change is recorded, no lock is
            /// taken and no update event is raised. Otherwise, under the write lock, the change is
            /// registered through Operations before the assignment, while the field still holds the
            /// old value, and the property update is raised last. The finally block releases the
            /// lock even if registering or notifying throws.
            /// </summary>
            private void SetMethod(BridaNia.Model.Implementation.Enumerations.Method value, SetReason reason)
            {
                if(_method != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(
                            this,
                            _methodGetter,
                            _methodSetter,
                            MethodPropertyDescriptor.PropertyCSharpType);

                        _method = value;

                        OnPropertyUpdate(MethodPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Same pattern as SetMethod: skipped when the value is unchanged, and otherwise
            /// register, assign and notify under the write lock.
            /// </summary>
            private void SetValidation(BridaNia.Model.Implementation.Enumerations.Validation value, SetReason reason)
            {
                if(_validation != value)
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(
                            this,
                            _validationGetter,
                            _validationSetter,
                            ValidationPropertyDescriptor.PropertyCSharpType);

                        _validation = value;

                        OnPropertyUpdate(ValidationPropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Uses reference equality, so a distinct expression object that has the same content
            /// still counts as a change. The update event is suppressed whenever SkipPropertyUpdate
            /// returns true for the new value.
            /// </summary>
            private void SetConfirmationMessage(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
            {
                if(!ReferenceEquals(_confirmationMessage, value))
                {
                    EnterWriteLock();
                    try
                    {
                        Operations.CreateChangeField(
                            this,
                            _confirmationMessageGetter,
                            _confirmationMessageSetter,
                            ConfirmationMessagePropertyDescriptor.PropertyCSharpType);

                        _confirmationMessage = value;

                        if(!SkipPropertyUpdate(value))
                        {
                            OnPropertyUpdate(ConfirmationMessagePropertyMetadata);
                        }
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            #endregion Set/Update methods

            #region Getters and setters

            /// <summary>
            /// The getter reads the field directly. The setter goes through SetMethod with reason
            /// PropertyChanged, so every assignment gets change recording and notification.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.Method Method
            {
                get
                {
                    return this._method;
                }
                set
                {
                    this.SetMethod(value, SetReason.PropertyChanged);
                }
            }

            /// <summary>
            /// Works like Method: direct read, and each write goes through SetValidation.
            /// </summary>
            public BridaNia.Model.Implementation.Enumerations.Validation Validation
            {
                get
                {
                    return this._validation;
                }
                set
                {
                    this.SetValidation(value, SetReason.PropertyChanged);
                }
            }
            #endregion ------ Getters and setters ------

            /// <summary>
            /// Typed view of the parent. The cast throws if the parent is not a Button.
            /// </summary>
            public global::ServiceStudio.Model.WebWidgets.Button Parent
            {
                get { return (global::ServiceStudio.Model.WebWidgets.Button)GetParent(); }
            }

            /// <summary>
            /// Hands the action both the owning button and this event.
            /// </summary>
            public sealed override void Execute(ParentDependentAction action)
            {
                action.Execute(Parent, this);
            }

            /// <summary>
            /// Double dispatch: Accept, OnEnter and OnExit call the visitor overload that takes
            /// ButtonOnClick, so visitors can treat this type on its own.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                visitor.Visit(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                return visitor.OnEnter(this);
            }

            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                visitor.OnExit(this);
            }

            #region Properties
            /// <summary>
            /// Built on first read and cached for the instance: base properties followed by the
            /// method, validation and confirmation-message descriptors. Later changes to
            /// base.Properties are not reflected in the cached array.
            /// </summary>
            public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    if(this.properties == null)
                    {
                        this.properties = base.Properties.Concat(new PropertyDescriptor[]
                        {
                            MethodPropertyDescriptor,
                            ValidationPropertyDescriptor,
                            ConfirmationMessagePropertyDescriptor
                        }).ToArray();
                    }
                    return this.properties;
                }
            }

            /// <summary>
            /// Matches this class's three descriptors by ordinal, case-sensitive name before
            /// falling back to the base lookup. A name such as "method" in the wrong case therefore
            /// goes to the base.
            /// </summary>
            public override ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {
                if(name == MethodPropertyDescriptor.Name)
                {
                    return MethodPropertyDescriptor;
                }
                else if(name == ValidationPropertyDescriptor.Name)
                {
                    return ValidationPropertyDescriptor;
                }
                else if(name == ConfirmationMessagePropertyDescriptor.Name)
                {
                    return ConfirmationMessagePropertyDescriptor;
                }

                return base.GetPropertyByName(name);
            }

            #endregion
            /// <summary>
            /// Runs the base validation, then validates the confirmation message expression.
            /// </summary>
            protected override void ValidateProperties(Action<VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                ConfirmationMessagePropertyDescriptor.Validate(this, addMessage);
            }
        }

        public abstract partial class AbstractSubmitWidgetOnClickEvent : IInputParametersConsumer, IObjectWithPropertiesReferedByName
        {
            /// <summary>
            /// These static caches are shared by every instance of every subclass.
            /// propertyCollection is built from the other two lists.
            /// </summary>
            private static List<IPropertyDescriptor> specificProperties;
            private static List<IPropertyDescriptor> inheritedProperties;
            private static List<IPropertyDescriptor> propertyCollection;
            /// <summary>
            /// The destination is saved as a reference, and the previous-value metadata is passed
            /// along with it. The previous value is written as a separate attribute only when one
            /// exists and no destination is set, so an unresolved name survives a save and reload.
            /// </summary>
            public override void SavePropertyAttributes(IXmlSerializer saver)
            {
                base.SavePropertyAttributes(saver);
                if(saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)DestinationPropertyMetadata))
                    saver.SaveReference(this, DestinationPropertyMetadata, PreviousDestinationValuePropertyMetadata, this._destination == null ? null : this._destination.AsAbstractObject);
                if(saver.ShouldSave(this, (BridaNia.MetaModel.IPropertyMetadata)PreviousDestinationValuePropertyMetadata) && this._previousDestinationValue != null && this._destination == null)
                    saver.AddAttribute((BridaNia.MetaModel.IPropertyMetadata)PreviousDestinationValuePropertyMetadata, this._previousDestinationValue);
            }

            /// <summary>
            /// Arguments are loaded as children only when the loader accepts the arguments
            /// collection metadata.
            /// </summary>
            protected override void InnerLoadChildren(IXmlDeserializer loader)
            {
                base.InnerLoadChildren(loader);
                if(loader.ShouldLoad(ArgumentsCollectionMetadata))
                    loader.LoadChildren(this, BridaNia.Model.Implementation.CollectionIndex.Arguments);
            }

            /// <summary>
            /// Arguments are written sorted by Key, so the saved order does not depend on their
            /// order in memory.
            /// </summary>
            public override void SaveChildren(IXmlSerializer saver)
            {
                base.SaveChildren(saver);
                if(!saver.ShouldSave(this, ArgumentsCollectionMetadata))
                    return;
                saver.SaveChildren<Argument>(this, ArgumentsCollectionMetadata, (IEnumerable<Argument>)this.Arguments.OrderBy<Argument, ObjectKey>((Func<Argument, ObjectKey>)(o => o.Key)), this.Arguments.Count);
            }

            /// <summary>
            /// Acts only when the object being replaced is, by reference, the current destination.
            /// If newObject is not an IWebDestination, the as cast yields null and the destination
            /// is cleared. The ReferenceReplaced reason is passed along.
            /// </summary>
            public override void ReplaceReferences(AbstractObject previousObject, AbstractObject newObject)
            {
                base.ReplaceReferences(previousObject, newObject);
                if(this._destination == null || !object.ReferenceEquals((object)previousObject, (object)this._destination.AsAbstractObject))
                    return;
                this.SetDestination(newObject as IWebDestination, SetReason.ReferenceReplaced);
            }

            /// <summary>
            /// Asserts that change tracking is off for the eSpace, then clears the field directly.
            /// This bypasses SetDestination, so no change is recorded and no update is raised.
            /// </summary>
            public override void CleanupReferences(AbstractObject previousObject)
            {
                base.CleanupReferences(previousObject);
                this.OwnerESpace.TrackChanges.MustBeFalse();
                if(this._destination == null || !object.ReferenceEquals((object)previousObject, (object)this._destination.AsAbstractObject))
                    return;
                this._destination = (IWebDestination)null;
            }

            /// <summary>
            /// Lazily yields the base references, then the destination if one is set.
            /// </summary>
            public override IEnumerable<AbstractObject> ReferedObjects
            {
                get
                {
                    foreach(AbstractObject referedObject in base.ReferedObjects)
                        yield return referedObject;
                    if(this._destination != null)
                        yield return this._destination.AsAbstractObject;
                }
            }

            #region IArgumentParametersConsumer<IInputParameter> Implementation

            /// <summary>
            /// No state is captured before synchronization, and nothing is done after it.
            /// </summary>
            object IArgumentParametersConsumer<IInputParameter>.OnBeforeSynchronizeArguments()
            {
                return null;
            }

            void IArgumentParametersConsumer<IInputParameter>.OnAfterSynchronizeArguments(
                object stateBeforeSynchronization)
            {
            }

            IEnumerable<IArgument<IInputParameter>> IArgumentParametersConsumer<IInputParameter>.Arguments
            {
                get { return this.Arguments.Cast<IArgument<IInputParameter>>(); }
            }

            /// <summary>
            /// The destination supplies the parameters that arguments are synchronized against.
            /// When no destination is set, the provider is null.
            /// </summary>
            IArgumentParametersProvider<IInputParameter> IArgumentParametersConsumer<IInputParameter>.ParametersProvider
            {
                get { return this.Destination; }
            }

            PropertyDescriptor IArgumentParametersConsumer<IInputParameter>.
                ParametersProviderPropertyDescriptor
            {
                get { return DestinationPropertyDescriptor; }
            }

            PreviousValue IArgumentParametersConsumer<IInputParameter>.PreviousParametersProviderValue
            {
                get { return this.PreviousDestinationValue; }
            }

            /// <summary>
            /// New arguments are created with this event as their owner.
            /// </summary>
            IArgument<IInputParameter> IArgumentParametersConsumer<IInputParameter>.CreateNewArgument()
            {
                return new Argument(this);
            }

            #endregion IArgumentParametersConsumer<IInputParameter> Implementation

            #region IInputParametersConsumer Implementation

            IInputParametersProvider IInputParametersConsumer.ParametersProvider
            {
                get { return this.Destination; }
            }

            #endregion IInputParametersConsumer Implementation

            #region IObjectWithPropertiesReferedByName implementation

            /// <summary>
            /// Forwards to the protected virtual method so that subclasses can override the
            /// rebinding rule.
            /// </summary>
            bool IObjectWithPropertiesReferedByName.Rebind(IReferedByName renamedObj)
            {
                return this.Rebind(renamedObj);
            }

            /// <summary>
            /// Returns true when there is nothing to do, meaning there is no previous value or the
            /// renamed object's name differs case-insensitively from the recorded name. When the
            /// names match, it fails if the object is not an IWebDestination, if its name as used
            /// in references differs from the recorded one, or if either validity check rejects it.
            /// For example, a recorded "Home" matches a renamed object called "home". On success
            /// the destination is assigned and the previous value cleared.
            /// </summary>
            protected virtual bool Rebind(IReferedByName renamedObj)
            {
                bool rebindSuccess = true;

                string referenceName = renamedObj.AsAbstractObject.GetNameUsedInReference(this);
                string abstractObjectName = renamedObj.AsAbstractObject.Name;

                if(PreviousDestinationValue != null && abstractObjectName.EqualsIgnoreCase(PreviousDestinationValue.PreviousName))
                {
                    IWebDestination destination = renamedObj as IWebDestination;
                    if(destination == null)
                    {
                        rebindSuccess = false;
                    }
                    else if(referenceName.EqualsIgnoreCase(PreviousDestinationValue.PreviousNameUsedInReference) &&
                        DestinationPropertyDescriptor.IsValid(this, renamedObj) &&
                        IsValidValueForPropertyRebind(DestinationPropertyDescriptor, renamedObj))
                    {
                        Destination = destination;
                        PreviousDestinationValue = null;
                    }
                    else
                    {
                        rebindSuccess = false;
                    }
                }

                return rebindSuccess;
            }

            IEnumerable<string> IObjectWithPropertiesReferedByName.UnboundReferencesNames
            {
                get { return UnboundReferencesNames; }
            }

            /// <summary>
            /// Yields at most one name: the name of the unresolved destination, if any.
            /// </summary>
            protected virtual IEnumerable<string> UnboundReferencesNames
            {
                get
                {
                    if(PreviousDestinationValue != null)
                        yield return PreviousDestinationValue.PreviousName;
                }
            }
            #endregion

            #region Merge and Refresh

            /// <summary>
            /// After a merge, raises updates only for the destination and previous-value properties
            /// that the merge actually set.
            /// </summary>
            protected override void CallEventsForMergedProperties(Func<PropertyMetadata, bool> wasSet)
            {
                base.CallEventsForMergedProperties(wasSet);
                if(wasSet(DestinationPropertyMetadata))
                    this.OnPropertyUpdate(DestinationPropertyMetadata);
                if(wasSet(PreviousDestinationValuePropertyMetadata))
                    this.OnPropertyUpdate(PreviousDestinationValuePropertyMetadata);
            }

            /// <summary>
            /// Takes values from the matched foreign object. The previous value is copied unless
            /// skipped. If the destination is skipped, that is recorded and the method returns
            /// before touching the destination.
            /// </summary>
            internal override void MergeRegularProperties(HashSet<PropertyMetadata> skippedProperties)
            {
                base.MergeRegularProperties(skippedProperties);
                AbstractSubmitWidgetOnClickEvent onClick = (AbstractSubmitWidgetOnClickEvent)this.Match.ForeignObject;

                if(this.Match.SkipProperty(PreviousDestinationValuePropertyMetadata))
                    skippedProperties.Add(PreviousDestinationValuePropertyMetadata);
                else
                    this.SetPreviousDestinationValue(onClick.PreviousDestinationValue, SetReason.Merge);

                if(this.Match.SkipProperty(DestinationPropertyMetadata))
                {
                    skippedProperties.Add(DestinationPropertyMetadata);
                    return;
                }
                // Maps the foreign destination to its local counterpart. A local object that is a
                // zombie counts as missing.
                IWebDestination webDestination = onClick.Destination == null ? null : (IWebDestination)this.MatchTree.ForeignToLocal(onClick.Destination.AsAbstractObject);
                if(webDestination != null && webDestination.AsAbstractObject.IsZombie)
                    webDestination = null;

                // The foreign side had a destination with no live local match. Its name is stored
                // as the previous value, overriding the one copied above, so it can be rebound
                // later; the destination itself is then set to null.
                if(webDestination == null && onClick.Destination != null)
                {
                    IReferedByName referedByName = onClick.Destination;
                    this.PreviousDestinationValue = new PreviousValue((IReferer)this, referedByName);
                }

                this.SetDestination(webDestination, SetReason.Merge);
            }

            /// <summary>
            /// Arguments are re-synchronized whenever the refresh set the destination. Name
            /// resolution runs only for imported or merged objects that are not zombies and have a
            /// pending previous value.
            /// </summary>
            protected override void InnerRefreshState(RefreshReason reason, Func<PropertyMetadata, bool> wasSet, Func<string, IImportAdditionalData> additionalDataGetter)
            {
                base.InnerRefreshState(reason, wasSet, additionalDataGetter);

                if(wasSet(DestinationPropertyMetadata))
                {
                    ArgumentUtils.SynchronizeArguments<IInputParameter>(this);
                }

                if((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
                {
                    if(this.PreviousDestinationValue != null && !this.IsZombie)
                    {
                        if(this.Destination != null)
                        {
                            // A valid current destination makes the recorded name obsolete. An
                            // invalid one is replaced by a lookup through the previous value; if
                            // the lookup finds nothing, the destination becomes null and the name
                            // is registered with the eSpace for later rebinding.
                            if(DestinationPropertyDescriptor.IsValid(this, this.Destination))
                            {
                                this.PreviousDestinationValue = null;
                            }
                            else
                            {
                                this.Destination = (IWebDestination)DestinationPropertyDescriptor.GetValueByPreviousValue(this, this.PreviousDestinationValue);
                                if(this.Destination == null)
                                {
                                    this.OwnerESpace.RegisterNamedReference(this, this.PreviousDestinationValue);
                                }
                                else
                                {
                                    this.PreviousDestinationValue = null;
                                }
                            }
                        }
                        else
                        {
                            // Same lookup when no destination is set: register the name if it
                            // stays unresolved, otherwise clear it.
                            this.Destination = (IWebDestination)DestinationPropertyDescriptor.GetValueByPreviousValue(this, this.PreviousDestinationValue);
                            if(this.Destination == null)
                            {
                                this.OwnerESpace.RegisterNamedReference(this, this.PreviousDestinationValue);
                            }
                            else
                            {
                                this.PreviousDestinationValue = null;
                            }
                        }
                    }
                }

                if((reason == RefreshReason.ImportedObject) || (reason == RefreshReason.MergedObject))
                {
                    // For imports and merges, the descriptor coerces the final destination while
                    // keeping any previous value.
                    DestinationPropertyDescriptor.CoerceValueAndKeepPrevious(this);
                }
            }
            #endregion

            #region IWebDestinationContainer Implementation
            /// <summary>
            /// Gives the base class the typed destination.
            /// </summary>
            protected override IWebDestination DestinationValue
            {
                get
                {
                    return this.Destination;
                }
            }
            #endregion IWebDestinationContainer Implementation

            #region PropertyCollection

            /// <summary>
            /// Built once into the static list: the destination descriptor plus a wrapper exposing
            /// the Arguments children collection.
            /// </summary>
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> SpecificPropertyCollection
            {
                get
                {
                    if(specificProperties == null)
                    {
                        specificProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>
                        {
                            DestinationPropertyDescriptor,
                            new Model.PropertyDescriptors.ChildrenWrapperPropertyDescriptor(BridaNia.Model.Implementation.CollectionIndex.Arguments, "Arguments"),
                        };
                    }
                    return specificProperties;
                }
            }

            /// <summary>
            /// Built once under a lock on the type object and then shared. inheritedProperties is
            /// only ever set to an empty list here, so the collection holds the specific
            /// properties, reordered by CustomizePropertiesOrder.
            /// </summary>
            protected override List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor> PropertyCollection
            {
                get
                {
                    lock(typeof(Model.WebWidgetEvents.AbstractSubmitWidgetOnClickEvent))
                    {
                        if(inheritedProperties == null)
                        {
                            inheritedProperties = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                        }
                        if(propertyCollection == null)
                        {
                            propertyCollection = new List<ServiceStudio.Model.PropertyDescriptors.IPropertyDescriptor>();
                            propertyCollection.AddRange(inheritedProperties);
                            propertyCollection.AddRange(this.SpecificPropertyCollection);
                            CustomizePropertiesOrder(propertyCollection);
                        }

                        return propertyCollection;
                    }
                }
            }

            #endregion PropertyCollection
        }
    }
}

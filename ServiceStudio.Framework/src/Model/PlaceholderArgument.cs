/*
 * Models a widget that fills one placeholder of a web block instance. It keeps a reference to that
 * placeholder, a record of the name last used for it when the reference is cleared on replacement,
 * a sequence of child top-level widgets, and lazily cached property and grid-layout data. Explicit
 * interface members expose the same state to the mobile widget API by wrapping ChildWidgets and
 * Metadata in delegate-backed sequences. Each placeholder write takes the write lock, records an
 * undo field change and raises a property update, and Name reads whichever of the placeholder or
 * the previous value is set. The collection queries map a requested element type to the child
 * collections that may hold it.
 */
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Commands;
using ServiceStudio.Verify;
using ServiceStudio.Merge;
using ServiceStudio.Import;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using BridaNia.Communication;
using System;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using System.Collections.Generic;
using ServiceStudio.Common;
using ServiceStudio.Model.PropertyDescriptors;
using System.Linq;
using ServiceStudio.Model.Interfaces;
using ICustomObject = ServiceStudio.Model.Interfaces.ICustomObject;
using IInputParameter = ServiceStudio.Model.Interfaces.IInputParameter;
using IPlaceholderWidget = ServiceStudio.Model.Interfaces.IPlaceholderWidget;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        /// <summary>
        /// NR Web Widget Placeholder Argument
        /// </summary>
        public sealed partial class PlaceholderArgument : AbstractNRWebWidget, BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidget, ServiceStudio.Model.Interfaces.IClientPlaceholderArgumentWidget
        {
            /// <summary>
            /// Built on the first read of GridLayout and kept until InvalidateGridLayout sets it
            /// back to null, so the next read creates a fresh helper for this widget.
            /// </summary>
            private AbstractGridLayoutHelper gridLayout;
            /// <summary>
            /// Filled on the first read of Properties; until then it is null, which is how that
            /// getter knows it still has to build the array.
            /// </summary>
            private IEnumerable<PropertyDescriptor> properties;
            #region IWidget Members

            /// <summary>
            /// The sequence is given a getter for this.Metadata rather than the collection itself,
            /// and a second delegate that upcasts each AbstractMetadata to the API's IMetadata.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                get
                {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(
                        () => this.Metadata,
                        (AbstractMetadata c) => c);
                }
            }

            /// <summary>
            /// Creates the metadata through the model factory with this widget as owner and null
            /// where CreateWidget passes an object key, forwarding the name and managedBy
            /// unchanged.
            /// </summary>
            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }
            #endregion

            #region IWidgetSignature Members
            System.Collections.Generic.IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get
                {
                    // TextResources can be null, so the null-conditional read yields null and the
                    // next line turns that into an empty sequence; callers never receive null.
                    var res = TextResources?.Resources;
                    return res ?? System.Linq.Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            /// <summary>
            /// The API passes a Culture enumeration value, which is converted to a CultureInfo
            /// before the model's own translation method is called.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            /// <summary>
            /// Forwards to the model method as is; the id names the text resource whose translation
            /// behavior is set.
            /// </summary>
            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }
            #endregion
            #region IPlaceholderContentWidget Members
            /// <summary>
            /// Same pattern as Metadata: the sequence reads ChildWidgets through the delegate and
            /// upcasts each AbstractTopLevelWidget to IMobileWidget.
            /// </summary>
            BridaNia.Model.ISequence<BridaNia.Model.UI.Mobile.Widgets.IMobileWidget> BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidget.Widgets
            {
                get
                {
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.UI.Mobile.Widgets.IMobileWidget, NRWebWidgets.AbstractTopLevelWidget>(
                        () => this.ChildWidgets,
                        (NRWebWidgets.AbstractTopLevelWidget c) => c);
                }
            }

            /// <summary>
            /// The API key is converted to a model object key before creation; this widget becomes
            /// the owner of the new widget.
            /// </summary>
            T BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidget.CreateWidget<T>(string name, BridaNia.Model.IKey key)
            {
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, AbstractObject.ToObjectKey(key), name);
            }
            #endregion
            #region IPlaceholderContentWidgetSignature Members
            BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidgetSignature.Placeholder
            {
                get
                {
                    // A direct cast: a null placeholder comes back as null, but a placeholder that
                    // does not implement IPlaceholderWidgetSignature throws InvalidCastException.
                    return (BridaNia.Model.UI.Mobile.Widgets.IPlaceholderWidgetSignature)this.Placeholder;
                }
            }

            System.Collections.Generic.IEnumerable<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature> BridaNia.Model.UI.Mobile.Widgets.IPlaceholderContentWidgetSignature.Widgets
            {
                get
                {
                    // OfType filters rather than casts, so children that do not implement
                    // IMobileWidgetSignature are skipped instead of causing an exception.
                    return System.Linq.Enumerable.OfType<BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature>((System.Collections.IEnumerable)this.ChildWidgets);
                }
            }
            #endregion

            #region AbstractObject Implementation
            public sealed override AbstractNRWebWidgetKind AbstractNRWebWidgetKind
            {
                get
                {
                    // Every PlaceholderArgument reports the same shared kind instance.
                    return AbstractNRWebWidgetKind<PlaceholderArgument.Kind>.Instance;
                }
            }
            #endregion

            #region Properties

            /// <summary>
            /// Reference equality guards the whole body, so assigning the current placeholder again
            /// records no undo step and raises no notification.
            /// </summary>
            private void SetPlaceholder(IClientPlaceholderWidget value, SetReason reason)
            {
                if (!Object.ReferenceEquals(_placeholder, value))
                {
                    EnterWriteLock();
                    try
                    {
                        IClientPlaceholderWidget oldValue = _placeholder;
                        // Called while the field still holds the old placeholder, so the undo
                        // record is given the getter and setter before the value changes.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _placeholderGetter, _placeholderSetter, (Type)PlaceholderPropertyDescriptor.PropertyCSharpType);
                        _placeholder = value;
                        // Referer bookkeeping: the new placeholder registers this argument as
                        // referring to it, and the old one, if any, drops it.
                        if (_placeholder != null)
                        {
                            _placeholder.AsAbstractObject.AddReferer(this);
                        }
                        if (oldValue != null)
                        {
                            oldValue.AsAbstractObject.RemoveReferer(this);
                        }
                        // Because of the equality guard, reaching here with a null value means
                        // oldValue is non-null. Example: replacing the placeholder with null with
                        // reason ReferenceReplaced keeps oldValue's name in
                        // PreviousPlaceholderValue, so Name keeps returning that name. A null set
                        // with reason PropertyChanged leaves the previous value untouched, and any
                        // non-null value clears it.
                        if (value == null)
                        {
                            // Zombie arguments do not get a previous value recorded.
                            if (reason == SetReason.ReferenceReplaced && !this.IsZombie)
                            {
                                // oldValue has the name we want in the PreviousPlaceholderValue 
                                IReferedByName referedByName = oldValue;
                                // Goes through the private property setter, so this change gets
                                // its own undo record and update notification within the same
                                // operation.
                                this.PreviousPlaceholderValue = new PreviousValue(this, referedByName);
                            }
                        }
                        else
                        {
                            this.PreviousPlaceholderValue = null;
                        }
                        // Raised only after the field, referers and previous value have all been
                        // updated, so listeners see a consistent state.
                        OnPropertyUpdate(PlaceholderPropertyMetadata);
                    }
                    finally
                    {
                        // Released in finally so an exception from undo recording or notification
                        // does not leave the lock held.
                        ExitWriteLock();
                    }
                }
            }
            /// <summary>
            /// Same guard, lock, undo and notify sequence as SetPlaceholder, without referer
            /// bookkeeping.
            /// </summary>
            private void SetPreviousPlaceholderValue(PreviousValue value, SetReason reason)
            {
                if (!Object.ReferenceEquals((object)_previousPlaceholderValue, (object)value))
                {
                    EnterWriteLock();
                    try
                    {
                        // Recorded before assignment, while the field still has its old value.
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _previousPlaceholderValueGetter, _previousPlaceholderValueSetter, (Type)PreviousPlaceholderValuePropertyDescriptor.PropertyCSharpType);
                        _previousPlaceholderValue = value;
                        OnPropertyUpdate(PreviousPlaceholderValuePropertyMetadata);
                    }
                    finally
                    {
                        ExitWriteLock();
                    }
                }
            }

            /// <summary>
            /// Represents the placeholder widget to which the placeholder argument belongs.
            /// </summary>
            public IClientPlaceholderWidget Placeholder
            {
                get
                {
                    // Returns the stored reference; it may be null when no placeholder is set.
                    return _placeholder;
                }
                set
                {
                    // Public writes always use PropertyChanged, so setting null here never records
                    // a previous name; only a call passing ReferenceReplaced does.
                    this.SetPlaceholder(value, SetReason.PropertyChanged);
                }
            }
            public PreviousValue PreviousPlaceholderValue
            {
                get
                {
                    // Null unless the placeholder was cleared by a reference replacement.
                    return _previousPlaceholderValue;
                }
                private set
                {
                    // Private, so outside code can read the previous value but only
                    // SetPlaceholder's logic changes it.
                    this.SetPreviousPlaceholderValue(value, SetReason.PropertyChanged);
                }
            }
            #endregion

            #region IObjectThatCanBeUnused Members
            /// <summary>
            /// Returns 'true' if this element can be deleted by the developer, 'false' otherwise.
            /// </summary>
            public override bool CanBeUserDeleted
            {
                get
                {
                    // Deletion by the developer is allowed exactly when the argument is unused.
                    return this.IsUnused;
                }
            }
            #endregion

            #region AbstractReference<AbstractWidget, AbstractWidget> Members
            /// <summary>
            /// Returns the name of the source widget
            /// </summary>
            public sealed override string Name
            {
                // Name resolution order: the live placeholder's name as used in this reference,
                // else the name kept from the replaced placeholder, else the base name. Example:
                // with Placeholder null and a previous value holding "Content", Name returns
                // "Content".
                get
                {
                    if (this.Placeholder != null)
                    {
                        return this.Placeholder.AsAbstractObject.GetNameUsedInReference(this);
                    }
                    else if (this.PreviousPlaceholderValue != null)
                    {
                        return this.PreviousPlaceholderValue.PreviousNameUsedInReference;
                    }
                    else
                    {
                        return base.Name;
                    }
                }
            }

            #endregion

            #region AbstractObject Members
            /// <summary>
            /// Get the widget instance that has this widget
            /// </summary>
            public NRWebWidgets.WebBlockInstance Parent
            {
                // The parent is cast to WebBlockInstance; a parent of another type makes this cast
                // throw.
                get { return (NRWebWidgets.WebBlockInstance)GetParent(); }
            }
            /// <summary>
            /// Execute specified action.
            /// </summary>
            /// <param name="action">Action to execute.</param>
            public sealed override void Execute(ParentDependentAction action)
            {
                // Actions receive both the owning web block instance and this argument.
                action.Execute(this.Parent, this);
            }
            /// <summary>
            /// Triggers the accept call for appropriate refactor handling this element
            /// </summary>
            /// <param name="visitor">Refactor visitor</param>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor)
            {
                // Passing this with its static type selects the visitor overload for
                // PlaceholderArgument.
                visitor.Visit(this);
            }
            /// <summary>
            /// Calls the OnEnter of a certain Visitor with this as the parameter
            /// </summary>
            /// <param name="visitor">Visitor class on which OnEnter is called</param>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor)
            {
                // Same dispatch for recursive visitors; the returned result tells the traversal
                // how to continue.
                return visitor.OnEnter(this);
            }
            /// <summary>
            /// Calls the OnExit of a certain Visitor with this as the parameter
            /// </summary>
            /// <param name="visitor">Visitor class on which OnExit is called</param>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor)
            {
                // Counterpart of CallOnEnterOfVisitor, called when the traversal leaves this
                // element.
                visitor.OnExit(this);
            }

            /// <summary>
            /// Only the placeholder reference is listed, matching Name, which derives from it.
            /// </summary>
            public sealed override IEnumerable<PropertyDescriptor> PropertiesThatAffectDisplayName
            {
                get
                {
                    // Yields a single descriptor.
                    yield return PlaceholderPropertyDescriptor;
                }
            }

            /// <summary>
            /// The base properties plus the two placeholder descriptors, in that order.
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get
                {
                    // Built once; ToArray stores a concrete array so the Concat is not re-run on
                    // later reads.
                    if (properties == null)
                    {
                        // Placeholder comes before PreviousPlaceholderValue in the resulting list.
                        properties = base.Properties.Concat(new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[] { PlaceholderPropertyDescriptor, PreviousPlaceholderValuePropertyDescriptor }).ToArray();
                    }
                    return properties;
                }
            }

            /// <summary>
            /// The two own descriptors are matched by name first; any other name falls through to
            /// the base lookup.
            /// </summary>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                if (name == PlaceholderPropertyDescriptor.Name)
                {
                    return PlaceholderPropertyDescriptor;
                }
                if (name == PreviousPlaceholderValuePropertyDescriptor.Name)
                {
                    return PreviousPlaceholderValuePropertyDescriptor;
                }
                return base.GetPropertyByName(name);
            }
            /// <summary>
            /// Base validation runs first, then a message is added through addMessage when the
            /// mandatory placeholder reference is not set.
            /// </summary>
            protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                PlaceholderPropertyDescriptor.ValidateMandatory(this, addMessage);
            }
            #endregion

            #region PlaceholderArgument members
            /// <summary>
            /// Gets the grid layout helper
            /// </summary>
            public AbstractGridLayoutHelper GridLayout
            {
                // Lazy creation: the helper for this widget is made on the first read after
                // construction or after InvalidateGridLayout.
                get
                {
                    if (gridLayout == null)
                    {
                        gridLayout = AbstractGridLayoutHelper.CreateInstance(this);
                    }
                    return gridLayout;
                }
            }

            /// <summary>
            /// Invalidates the grid layout helper
            /// </summary>
            public void InvalidateGridLayout()
            {
                // Drops the cached helper so the next GridLayout read rebuilds it from the current
                // state.
                this.gridLayout = null;
            }
            #endregion

            #region Collections

            /// <summary>
            /// Matches the type argument by exact type equality, not assignability, and yields
            /// ChildWidgets for each listed type; the first match ends the sequence.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfType<Type>()
            {
                if (typeof(Type) == typeof(AbstractVariable)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(AbstractWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Argument)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(CustomEventHandler)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(CustomProperty)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ExtendedEvent)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ExtendedProperty)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IClientPlaceholderWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ICustomEventsConsumer)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ICustomObject)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IHtmlElementWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IIfWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInputOrOutputParameter)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInputParameter)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInputParametersConsumer)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInputParametersProvider)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                // IIntermediateObject is the one type that yields two collections: metadata first,
                // then ChildWidgets.
                if (typeof(Type) == typeof(IIntermediateObject)) { yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IIntermediateObjectWithCommands)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectThatMayContainJavaScript)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithCalculatedName)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithChangeTracking)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithDefaultValue)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithDestinationProperty)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithTypeConversions)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithTypeProperty)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithWritableName)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IParameter)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IPlaceholderWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferableWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferedByName)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferenceableElement)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ITreeElementWithTypeHierarchyRoot)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IWatchable)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(NREvents.AbstractClientSideEvent)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(NRWebWidgets.CustomWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(Variables.AbstractInputParameter)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                // Reached only for unlisted types; the sequence yields nothing and the type is
                // passed to the element-selector check.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Same exact-type mapping as the method above, but limited to types that may sit in a
            /// collection as direct children.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override IEnumerable<CollectionMetadata> GetCollectionsThatMayHaveChildrenOfTypeDirectly<Type>()
            {
                if (typeof(Type) == typeof(AbstractWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IClientPlaceholderWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ICustomEventsConsumer)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ICustomObject)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IHtmlElementWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IIfWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IInputParametersConsumer)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                // Here IIntermediateObject yields only the metadata collection, not ChildWidgets.
                if (typeof(Type) == typeof(IIntermediateObject)) { yield return AbstractNonReferenceWidget.MetadataCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithCalculatedName)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithMetadata)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithPropertiesReferedByName)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IObjectWithWritableName)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IPlaceholderWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferableWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferedByName)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IReferenceableElement)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IWatchable)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(IWebBlockInstanceWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(ServiceStudio.Model.Interfaces.IWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                if (typeof(Type) == typeof(NRWebWidgets.CustomWidget)) { yield return ChildWidgetsCollectionMetadata; yield break; }
                // Unlisted types yield nothing and go through the same element-selector check.
                AbstractObject.CheckIfTypeIsInTypesForESpaceElementSelector(typeof(Type));
            }

            /// <summary>
            /// Sequence of the top-level widgets placed inside this argument.
            /// </summary>
            public ISSSequence<NRWebWidgets.AbstractTopLevelWidget> ChildWidgets
            {
                get
                {
                    return _childWidgets;
                }
                private set
                {
                    // The private setter skips work when the same sequence is assigned and records
                    // an undo field change before replacing the reference; unlike SetPlaceholder
                    // it takes no lock and raises no update.
                    if (!Object.ReferenceEquals(_childWidgets, value))
                    {
                        ServiceStudio.Undo.Operations.CreateChangeField(this, _childWidgetsGetter, _childWidgetsSetter);
                        _childWidgets = value;
                    }
                }
            }

            /// <summary>
            /// Runs the base merge first, then reorders ChildWidgets to match the matched foreign
            /// object.
            /// </summary>
            internal override void MergeSequencesOrder()
            {
                base.MergeSequencesOrder();
                // The foreign object is cast to PlaceholderArgument, so a match against another
                // type throws here.
                var possiblyForeignObject = (NRWebWidgets.PlaceholderArgument)this.Match.ForeignObject;
                // Skipped when the match excludes the ChildWidgets collection.
                if (!this.Match.SkipProperty(BridaNia.Model.Implementation.CollectionIndex.ChildWidgets))
                {
                    // A null ChildWidgets sequence is left alone.
                    if (this.ChildWidgets != null)
                    {
                        // A collection update with reason ChildMoved is raised only when
                        // MergeOrderWith reports that the order changed.
                        if (this.ChildWidgets.MergeOrderWith(possiblyForeignObject.ChildWidgets))
                        {
                            OnCollectionUpdate(ChildWidgetsCollectionMetadata, UpdateReason.ChildMoved);
                        }
                    }
                }
            }

            /// <summary>
            /// Child collections are reported in a fixed order: text resources, child widgets, then
            /// metadata.
            /// </summary>
            public sealed override IEnumerable<CollectionMetadata> ChildCollections
            {
                get
                {
                    yield return AbstractObject.TextResourcesCollectionMetadata;
                    yield return ChildWidgetsCollectionMetadata;
                    yield return AbstractNonReferenceWidget.MetadataCollectionMetadata;
                }
            }

            #endregion
        }
    }
}

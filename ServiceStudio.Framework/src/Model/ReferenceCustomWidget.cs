/*
 * Holds the layout state of a custom widget placed in a web screen: a visibility expression, the
 * key of its custom object implementation, width and margin text, and the effective width and
 * left-margin choices. Each private setter follows the same steps: skip equal values, take the
 * write lock, record an undo entry, write the field, raise a property update, and release the
 * lock. The public properties route into these setters, and the same fields are listed by
 * Properties, found by GetPropertyByName and checked by ValidateProperties. Read-only and delete
 * rules depend on whether the custom object descriptor resolves. Visitor dispatch, extended
 * properties, translations and the flattening of placeholder children are also exposed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel;
using BridaNia.MetaModel.Enumerations;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public partial class ReferenceCustomWidget : AbstractReferenceTopLevelWidget, IWidgetSignature, IObjectSignature, BridaNia.Model.UI.Mobile.Widgets.IMobileWidgetSignature, ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.ICustomWidget, IObjectWithExtendedProperties, IWebCustomWidget, IReferenceCustomObject, IWidgetWithPlaceholders, ICustomObjectWithEventHandlers, global::ServiceStudio.Model.CustomWidgetCommonBehaviors.ICustomWidgetCommon
        {
                        /// <summary>
                        /// Width text exactly as SetWidth stored it, after newlines are removed and
                        /// empty strings are fixed; the Width getter returns it unchanged.
                        /// </summary>
                        private string _width;
                        private string _marginLeft;
                        private string _marginTop;
                        /// <summary>
                        /// Enum fields are compared by value in their setters, so assigning the
                        /// member already held does nothing.
                        /// </summary>
                        private EffectiveWidthType _effectiveWidth;
                        private EffectiveMarginLeftType _effectiveMarginLeft;
                        /// <summary>
                        /// Written only through SetCustomObjectImplKey, which the private setter of
                        /// CustomObjectImplKey calls, so code outside this class cannot change it
                        /// through the property.
                        /// </summary>
                        private Guid _customObjectImplKey;
                        /// <summary>
                        /// Null until Properties is first read, then it holds the combined
                        /// descriptor array; nothing in this file clears it.
                        /// </summary>
                        private IEnumerable<PropertyDescriptor> properties;
                        /// <summary>
                        /// A widget with no text resources yields an empty list instead of null.
                        /// </summary>
                        IEnumerable<BridaNia.Model.ITextResource> IWidgetSignature.TextResources { get { return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>(); } }
            /// <summary>
            /// The culture enum is converted to a CultureInfo before the call, because the inner
            /// CreateOrUpdateTranslation takes that form.
            /// </summary>
            void IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value) { CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value); }
            /// <summary>
            /// Forwards the behaviour for the given text id unchanged to
            /// CreateOrUpdateTranslationBehavior.
            /// </summary>
            void IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior) { CreateOrUpdateTranslationBehavior(id, behavior); }
                    #region ISequence<IExtendedPropertySignature> ExtendedProperties
        
			/// <summary>
			/// Each read builds a new wrapper. The collection is passed as a delegate, so it is
			/// read when the wrapper invokes it rather than when this property is read.
			/// </summary>
			protected ISequence<IExtendedPropertySignature> ExtendedPropertiesSequence { get { return new ServiceStudio.Model.API.SequenceOfModelObjects<IExtendedPropertySignature, ReferenceExtendedProperty>(() => this.ExtendedProperties, c => c); } }
            #endregion
                    /// <summary>
                    /// For example, with three base children and one placeholder holding two, five
                    /// items are returned, the three base children first.
                    /// </summary>
                    internal override IEnumerable<IObjectSignature> DirectV1Children
            {
    	        get
    	        {
                    // With exactly one placeholder, its children are flattened into this widget's
                    // direct children; with zero or several, only the base children are returned.
                    if (Collections.IsSingle(this.ChildPlaceholders))
                        return base.DirectV1Children.Concat(ChildPlaceholders.SelectMany(p => p.DirectV1Children));
                    return base.DirectV1Children;
                }
            }
                    /// <summary>
                    /// The cast assumes ConcreteKind is an AbstractReferenceTopLevelWidgetKind; an
                    /// override that returns another kind makes this getter throw
                    /// InvalidCastException.
                    /// </summary>
                    public override AbstractReferenceTopLevelWidgetKind AbstractReferenceTopLevelWidgetKind { get { return (AbstractReferenceTopLevelWidgetKind)this.ConcreteKind; } }
        /// <summary>
        /// Virtual, so a derived widget can report its own kind; by default it is the shared
        /// instance for Kind.
        /// </summary>
        protected virtual AbstractObjectKind ConcreteKind { get { return AbstractReferenceTopLevelWidgetKind<Kind>.Instance; } }

                    /// <summary>
                    /// Backs Visible, the first of the local descriptors listed in Properties and
                    /// the first name checked in GetPropertyByName.
                    /// </summary>
                    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges", Justification = "Reviewed")]
        private void SetVisible(ServiceStudio.Expressions.AbstractExpression value, SetReason reason)
        {
            // An equal value skips the lock, the undo entry and the event.
            if (this._visible != value)
            {
                // The lock is taken before the try, so the finally block runs only once the lock
                // is actually held.
                EnterWriteLock();
                try
                {
                    // The undo entry is created before the field changes, so it captures the old
                    // value.
                    Operations.CreateChangeField<ReferenceCustomWidget, ServiceStudio.Expressions.AbstractExpression>(this, _visibleGetter, _visibleSetter, VisiblePropertyDescriptor.PropertyCSharpType);
                    this._visible = value;
                    // Some expression values are set without raising a property update.
                    if (!SkipPropertyUpdate(value))
                    {
                        // The update is raised while the write lock is still held, so handlers run
                        // before ExitWriteLock.
                        OnPropertyUpdate(VisiblePropertyMetadata);
    }
                }
                finally
                {
    // Runs even if the undo entry or an update handler throws, so a failed set does not leave the
    // object locked.
    ExitWriteLock();
    }
            }
        }
                    /// <summary>
                    /// Unlike Visible, every change to this key always raises an update event.
                    /// </summary>
                    private void SetCustomObjectImplKey(Guid value, SetReason reason)
        {
            // Guid equality compares values, so setting the same key again records no undo entry
            // and raises no event.
            if(this._customObjectImplKey != value)
            {
                EnterWriteLock();
                try
                {
                    // The explicit type arguments tie the getter and setter delegates to a Guid
                    // field of this class.
                    Operations.CreateChangeField<ReferenceCustomWidget, Guid>(this, _customObjectImplKeyGetter, _customObjectImplKeySetter, CustomObjectImplKeyPropertyDescriptor.PropertyCSharpType);
        	
                    this._customObjectImplKey = value;
                    // Listeners see the event only after the field already holds the new key.
                    OnPropertyUpdate(CustomObjectImplKeyPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Reached from the Width setter; it uses the same lock, undo and notify steps as the other
        /// setters, but on normalized text.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges", Justification = "Reviewed")]
        private void SetWidth(string value, SetReason reason)
        {
            // The value is normalized before comparing, so for example "10\n" is compared as "10"
            // and does not count as a change when the field already holds "10".
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            // String inequality compares contents, so a different string instance with the same
            // text is not a change.
            if (this._width != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceCustomWidget, string>(this, _widthGetter, _widthSetter, WidthPropertyDescriptor.PropertyCSharpType);
                    this._width = value;
                    OnPropertyUpdate(WidthPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Normalized the same way as width. Margin values get only the general value check in
        /// ValidateProperties, with no minimum.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges", Justification = "Reviewed")]
        private void SetMarginLeft(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (this._marginLeft != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceCustomWidget, string>(this, _marginLeftGetter, _marginLeftSetter, MarginLeftPropertyDescriptor.PropertyCSharpType);
                    this._marginLeft = value;
                    OnPropertyUpdate(MarginLeftPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Same steps as SetMarginLeft, applied to the top margin.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges", Justification = "Reviewed")]
        private void SetMarginTop(string value, SetReason reason)
        {
            value = StringUtils.FixEmptyStringAndRemoveNewLines(value);
            if (this._marginTop != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceCustomWidget, string>(this, _marginTopGetter, _marginTopSetter, MarginTopPropertyDescriptor.PropertyCSharpType);
                    this._marginTop = value;
                    OnPropertyUpdate(MarginTopPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// No normalization is needed here because the value is an enum; only a different member
        /// causes an undo entry and an event.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges", Justification = "Reviewed")]
        private void SetEffectiveWidth(EffectiveWidthType value, SetReason reason)
        {
            if (this._effectiveWidth != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceCustomWidget, EffectiveWidthType>(this, _effectiveWidthGetter, _effectiveWidthSetter, EffectiveWidthPropertyDescriptor.PropertyCSharpType);
                    this._effectiveWidth = value;
                    OnPropertyUpdate(EffectiveWidthPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Neither effective value is checked in ValidateProperties; they are only stored and
        /// announced here.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Security.Mobility", "CA1601:DoNotUseTimersThatPreventPowerStateChanges", Justification = "Reviewed")]
        private void SetEffectiveMarginLeft(EffectiveMarginLeftType value, SetReason reason)
        {
            if (this._effectiveMarginLeft != value)
            {
                EnterWriteLock();
                try
                {
                    Operations.CreateChangeField<ReferenceCustomWidget, EffectiveMarginLeftType>(this, _effectiveMarginLeftGetter, _effectiveMarginLeftSetter, EffectiveMarginLeftPropertyDescriptor.PropertyCSharpType);
                    this._effectiveMarginLeft = value;
                    OnPropertyUpdate(EffectiveMarginLeftPropertyMetadata);
                }
                finally
                {
                    ExitWriteLock();
                }
            }
        }
        
                    /// <summary>
                    /// Because the setter is private, any change still goes through
                    /// SetCustomObjectImplKey and so is recorded for undo.
                    /// </summary>
                    public Guid CustomObjectImplKey { get { return this._customObjectImplKey; } private set { this.SetCustomObjectImplKey(value, SetReason.PropertyChanged); } }
        /// <summary>
        /// Each public setter here passes SetReason.PropertyChanged as the reason.
        /// </summary>
        public string Width { get { return this._width; } set { this.SetWidth(value, SetReason.PropertyChanged); } }
        public string MarginLeft { get { return this._marginLeft; } set { this.SetMarginLeft(value, SetReason.PropertyChanged); } }
        public string MarginTop { get { return this._marginTop; } set { this.SetMarginTop(value, SetReason.PropertyChanged); } }
        public EffectiveWidthType EffectiveWidth { get { return this._effectiveWidth; } set { this.SetEffectiveWidth(value, SetReason.PropertyChanged); } }
        public EffectiveMarginLeftType EffectiveMarginLeft { get { return this._effectiveMarginLeft; } set { this.SetEffectiveMarginLeft(value, SetReason.PropertyChanged); } }
                    /// <summary>
                    /// A widget whose descriptor cannot be resolved is always read-only, whatever
                    /// the base says.
                    /// </summary>
                    public override bool IsReadOnly { get { return this.GetCustomObjectDescriptor() == null || this.GetCustomObjectDescriptor().IsReadOnly(this) || base.IsReadOnly; } }
        /// <summary>
        /// A widget whose descriptor cannot be resolved can always be deleted, so unresolved
        /// widgets can still be removed.
        /// </summary>
        public override bool CanBeUserDeleted { get { return this.GetCustomObjectDescriptor() == null || base.CanBeUserDeleted; } }
                    /// <summary>
                    /// Calling Visit with this makes the visitor choose its overload for this
                    /// concrete class; the three methods are sealed, so subclasses keep this
                    /// dispatch.
                    /// </summary>
                    [System.Diagnostics.DebuggerNonUserCode()]
            public sealed override void Accept(Visitor visitor) {visitor.Visit(this);}
            
            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) {return visitor.OnEnter(this);}
            [System.Diagnostics.DebuggerNonUserCode()]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) {visitor.OnExit(this);}
            #region Properties
            /// <summary>
            /// Have a collection with all properties of this concrete object
            /// </summary>
            public override IEnumerable<PropertyDescriptor> Properties
            {
                get 
                {
                    // The combined array is built once per instance and then reused.
                    if (this.properties == null)
                    {
                        // Base descriptors come first, followed by the seven local ones in a fixed
                        // order. ToArray builds the sequence once, so later reads do not run
                        // Concat again.
                        this.properties = base.Properties.Concat(new PropertyDescriptor[] {
                            VisiblePropertyDescriptor, CustomObjectImplKeyPropertyDescriptor, WidthPropertyDescriptor, MarginLeftPropertyDescriptor, MarginTopPropertyDescriptor, EffectiveWidthPropertyDescriptor, EffectiveMarginLeftPropertyDescriptor}).ToArray();
                    }
                    return this.properties;
                }
            }
            
            /// <summary>
            /// Gets the specified property by name
            /// </summary>
            /// <param name="name">Name of the property</param>
            public override PropertyDescriptor GetPropertyByName(string name)
            {
                // Local descriptors are checked before the base, so a matching name here hides a
                // base property with the same name.
                if(name == VisiblePropertyDescriptor.Name) { return VisiblePropertyDescriptor; }
                if(name == CustomObjectImplKeyPropertyDescriptor.Name) { return CustomObjectImplKeyPropertyDescriptor; }
                if(name == WidthPropertyDescriptor.Name) { return WidthPropertyDescriptor; }
                if(name == MarginLeftPropertyDescriptor.Name) { return MarginLeftPropertyDescriptor; }
                if(name == MarginTopPropertyDescriptor.Name) { return MarginTopPropertyDescriptor; }
                if(name == EffectiveWidthPropertyDescriptor.Name) { return EffectiveWidthPropertyDescriptor; }
                if(name == EffectiveMarginLeftPropertyDescriptor.Name) { return EffectiveMarginLeftPropertyDescriptor; }
                // Any name that is not one of the seven local descriptors goes to the base. This
                // list must stay in step with the array built in Properties.
                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);
                // Visible gets the descriptor's general Validate, not the min and value checks
                // that Width gets.
                VisiblePropertyDescriptor.Validate(this, addMessage);
                // Width is checked for a minimum of 0 before the general value check, so negative
                // widths are reported.
                WidthPropertyDescriptor.ValidateMinValue(this, 0, addMessage);
	            WidthPropertyDescriptor.ValidateValue(this, addMessage);
                // The margins get only the value check, so negative margins are not reported here.
                MarginLeftPropertyDescriptor.ValidateValue(this, addMessage);
                MarginTopPropertyDescriptor.ValidateValue(this, addMessage);
            }
            #endregion         
            #region IReferenceCustomObjectSignature
            
            /// <summary>
            /// Passes the suggestions from GetExtendedPropertySuggestions through unchanged.
            /// </summary>
            public IEnumerable<string> GetBasicExtendedPropertiesPredefinedValues()
            {
                return this.GetExtendedPropertySuggestions();
            }

            /// <summary>
            /// Cast is lazy, so an element that is not an AbstractExtendedProperty throws only when
            /// it is enumerated.
            /// </summary>
            IEnumerable<AbstractExtendedProperty> IObjectWithExtendedProperties.ExtendedProperties { get { return ExtendedProperties.Cast<AbstractExtendedProperty>(); } }
            /// <summary>
            /// Explicit interface member that exposes the collection metadata used for extended
            /// properties.
            /// </summary>
            CollectionMetadata IObjectWithExtendedProperties.ExtendedPropertiesCollectionMetadata { get { return ExtendedPropertiesCollectionMetadata; } }
            #endregion
        }        
    }
}

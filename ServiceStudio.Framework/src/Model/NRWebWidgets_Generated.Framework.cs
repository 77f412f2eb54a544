/*
 * Adds model behaviour to two widget classes. CustomWidget answers most questions by asking its
 * descriptor (CustomWidgetDescriptor or GetCustomObjectDescriptor()). These include validation,
 * event-name suggestions, the design-mode toggle, software-unit classification and import fix-ups.
 * If exposes its Name, Condition, Animate and DesignMode fields through several model interfaces.
 * Every write to those fields goes through a private SetX(value, reason) method, which takes the
 * write lock, records an undo entry, assigns the field and raises a property update.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Verify;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
    public static partial class NRWebWidgets
    {
        public partial class CustomWidget
        {
            /// <summary>
            /// Runs the base checks first, then adds descriptor-driven checks. Widgets with no
            /// descriptor get only the base verification.
            /// </summary>
            internal override void InnerVerify(Action<VerifyMessage> addMessage)
            {
                base.InnerVerify(addMessage);
                
                var descriptor = GetCustomObjectDescriptor();
                
                if(descriptor != null)
                {
                    // The message creator ties each descriptor finding to this widget and forwards
                    // it to the same addMessage sink used by the base checks.
                    var msgCreator = new ServiceStudio.Model.PropertyDescriptors.ValidationMessageCreator(this, addMessage);
                    descriptor.Validate(this, msgCreator);
                }
            }
            IEnumerable<ServiceStudio.PluginAPI.Model.UI.IEventHandler> ServiceStudio.PluginAPI.Model.ICustomObjectWithEventHandlers.GetEventHandlers()
            {
                // Returns a lazy LINQ view, so each handler is cast only when the caller
                // enumerates it.
                return EventHandlers.Cast<ServiceStudio.PluginAPI.Model.UI.IEventHandler>();
            }

            string[] ServiceStudio.Model.HtmlModel.IHtmlElement.CssClasses => CommonBehaviors.CssClasses;

            IEnumerable<ExtendedEvent> ServiceStudio.Model.Interfaces.IObjectWithExtendedEvents.ExtendedEvents => ExtendedEvents;

            /// <summary>
            /// With allEvents true, every default suggestion is returned unfiltered. Otherwise,
            /// names the descriptor already declares as built-in events are removed so they are not
            /// offered again as extended events.
            /// </summary>
            public IEnumerable<ServiceStudio.PluginAPI.Model.UI.ISuggestion> GetExtendedEventNameSuggestions(bool allEvents = false)
            {
                if (allEvents)
                    return DefaultExtendedEventNamesSuggestions;
                

                // This query is deferred, so the descriptor's event names are enumerated again for
                // each suggestion tested below.
                var builtinEvents = CustomWidgetDescriptor.Events.Select(e => e.Name);
                // The comparison ignores case under the current culture. For example, a built-in
                // event "OnClick" hides a default suggestion named "onclick".
                return DefaultExtendedEventNamesSuggestions.Where(sugg => !builtinEvents.Contains(sugg.Name, StringComparer.CurrentCultureIgnoreCase));
            }
            
            /// <summary>
            /// Both validation flags come straight from the descriptor, so they change only when
            /// the descriptor does.
            /// </summary>
            public override bool HasValidationProperties => CustomWidgetDescriptor.HasValidationProperties;
            public override bool IsValidationAggregator => CustomWidgetDescriptor.IsValidationAggregator;

            public ServiceStudio.Model.NRWebWidgetEvents.EventHandler DefaultCustomEvent
            {
                get
                {
                    // The default event is the handler whose name equals the descriptor's default
                    // property name for this widget. SingleOrDefault returns null when none match
                    // and throws if two handlers share that name.
                    return EventHandlers.SingleOrDefault(p => p.Name == CustomWidgetDescriptor.GetDefaultPropertyName(this));
                }
            }

            ServiceStudio.PluginAPI.Model.IExpression ServiceStudio.PluginAPI.Model.UI.ICustomWidget.Visible
            {
                get
                {
                    return Visible;
                }
            }

            void ServiceStudio.PluginAPI.Model.UI.ICustomWidget.SetVisible(bool value)
            {
                // Converts the bool to expression text through the BooleanValueToString lookup,
                // then stores it as the Visible expression through the shared SetExpression
                // helper.
                ServiceStudio.Expressions.AbstractExpression.SetExpression(this, VisiblePropertyDescriptor, BridaNia.Model.Implementation.Expressions.ExpressionConstants.BooleanValueToString[value]);
            }
            
            public override bool AllowsChildren()
            {
                // Children are allowed only when the widget declares at least one child
                // placeholder.
                return !ChildPlaceholders.IsEmpty();
            }
            /// <summary>
            /// Returns null in two cases: the descriptor has no design-mode property, or no custom
            /// property on this widget refers to it. SingleOrDefault throws if more than one custom
            /// property refers to it.
            /// </summary>
            CustomProperty GetExpandCollapseProperty()
            {
                var expandCollapseProperty = CustomWidgetDescriptor.DesignModeProperty;
                if (expandCollapseProperty == null)
                    return null;
                
                return CustomProperties.SingleOrDefault(prop => prop.Property == expandCollapseProperty);
            }
            
            BridaNia.Model.Implementation.Enumerations.DesignMode ServiceStudio.Model.Interfaces.IWidgetWithDesignMode.DesignMode 
            { 
                get
                {
                    var expOrColProp = GetExpandCollapseProperty();
                    
                    // A missing toggle property counts as Expanded, as does a true value. The
                    // stored Value is unboxed as bool, so a non-bool value throws here.
                    return (expOrColProp == null || (bool)expOrColProp.Value) ? BridaNia.Model.Implementation.Enumerations.DesignMode.Expanded : BridaNia.Model.Implementation.Enumerations.DesignMode.Collapsed;
                }
                set
                {
                    var expOrColProp = GetExpandCollapseProperty();
                    // Setting the mode needs an existing toggle property. MustBeSet checks this
                    // before the assignment below.
                    expOrColProp.MustBeSet();
                    // Stores true for Expanded and false for any other mode, which matches how the
                    // getter reads it back.
                    expOrColProp.Value = value == BridaNia.Model.Implementation.Enumerations.DesignMode.Expanded;
                }
            }
            
            /// <summary>
            /// Kept consistent with the getter. Without a design-mode property only Expanded is
            /// reported, because the widget cannot collapse.
            /// </summary>
            IEnumerable<BridaNia.Model.Implementation.Enumerations.DesignMode> ServiceStudio.Model.Interfaces.IWidgetWithDesignMode.ModesAllowed 
            { 
                get
                {
                    if(CustomWidgetDescriptor.DesignModeProperty == null)
                    {
                        yield return BridaNia.Model.Implementation.Enumerations.DesignMode.Expanded;
                    }
                    else
                    {
                        yield return BridaNia.Model.Implementation.Enumerations.DesignMode.Expanded;
                        yield return BridaNia.Model.Implementation.Enumerations.DesignMode.Collapsed;
                    }
                }
            }

            string ServiceStudio.Model.Interfaces.IWidgetWithDesignMode.TooltipForMode(BridaNia.Model.Implementation.Enumerations.DesignMode? mode)
            {

                // A null mode is the "no mode" case and gets its own tooltip text.
                if (mode == null)
                    return "hide placeholders";

                if (mode != null)
                {
                    switch (mode.Value)
                    {
                        case BridaNia.Model.Implementation.Enumerations.DesignMode.Expanded:
                            return "Expand";
                        case BridaNia.Model.Implementation.Enumerations.DesignMode.Collapsed:
                            return "Collapse";
                    }
                }

                // Reached only for an enum value other than Expanded or Collapsed.
                throw new InvalidOperationException("Unknown or invalid design mode: " + mode);
            }

            public override bool ShowPermanentHighlight
            {
                get
                {
                    // Highlighting needs three things: a descriptor that supports permanent
                    // highlight, an iterator placeholder, and the descriptor agreeing through
                    // ShowHighlight. Because of short-circuit evaluation, ShowHighlight is called
                    // only when the first two hold.
                    return CustomWidgetDescriptor is ServiceStudio.PluginAPI.Model.UI.IWidgetWithPermanentHighlight customWidgetWithHighlight
                            && HasIteratorPlaceholders()
                            && customWidgetWithHighlight.ShowHighlight();
                }
            }

            private bool HasIteratorPlaceholders()
            {
                // True when any placeholder declared by the descriptor is an IteratorPlaceholder.
                // Both the highlight and the unit-class logic use this.
                return CustomWidgetDescriptor.Placeholders.Any(placeholder => placeholder is ServiceStudio.PluginAPI.Descriptors.IteratorPlaceholder);
            }

            public override bool IsSoftwareUnit => true;

            public override BridaNia.Model.Implementation.SoftwareUnitClass SoftwareUnitClass
            {
                get
                {
                    // The checks run in order and the first match wins. A missing or hidden
                    // descriptor maps to the web block class before any other test. An iterator
                    // placeholder outranks the form and generic-input descriptor checks.
                    if (CustomWidgetDescriptor == null || !CustomWidgetDescriptor.IsShownInTools())
                    {
                        return ServiceStudio.Model.SoftwareUnitClasses.WEB_COMM_BLOCK;
                    }

                    if (HasIteratorPlaceholders())
                    {
                        return ServiceStudio.Model.SoftwareUnitClasses.WEB_LIST_BLOCK;
                    }

                    if (CustomWidgetDescriptor is ServiceStudio.PluginAPI.Descriptors.Builtin.IFormWidgetDescriptor)
                    {
                        return ServiceStudio.Model.SoftwareUnitClasses.FORM_COMM_BLOCK;
                    }

                    if (CustomWidgetDescriptor is ServiceStudio.PluginAPI.Descriptors.Builtin.IGenericInputWidgetDescriptor)
                    {
                        return ServiceStudio.Model.SoftwareUnitClasses.GENERIC_INPUT_COMM_BLOCK;
                    }

                    // Used when the descriptor is shown in tools, has no iterator placeholder, and
                    // is neither a form nor a generic-input descriptor.
                    return ServiceStudio.Model.SoftwareUnitClasses.COMM_BLOCK;
                }
            }

            public bool HasFillParentWidth => CommonBehaviors.HasFillParentWidth;

            public bool HasGridColsWidth => CommonBehaviors.HasGridColsWidth;

            internal override void FixOnImport(Import.Importer importer, Import.IImportTarget target)
            {
                // The base import fix-up runs before the email-specific cleanup.
                base.FixOnImport(importer, target);
                
                // Remove empty event handlers if is being imported to an email
                if (target.Object is ServiceStudio.PluginAPI.Model.UI.IEmailScreen
                || (target.Object is ServiceStudio.PluginAPI.Model.UI.IWidget widget && widget.Owner is ServiceStudio.PluginAPI.Model.UI.IEmailScreen))
                {
                    // When the import target is an email screen or a widget owned by one, handlers
                    // with no Destination are deleted. ToArray takes a snapshot first, so deleting
                    // does not change the collection while it is being enumerated.
                    foreach (ServiceStudio.Model.NRWebWidgetEvents.EventHandler eventHandler in EventHandlers.Where(h => h.Destination == null).ToArray())
                    {
                        eventHandler.Delete();
                    }
                }
                // The descriptor's own fix-up runs last, so it sees only the handlers that
                // survived the email cleanup.
                CustomWidgetDescriptor.FixOnImport(this);
            }

            IEnumerable<ServiceStudio.Model.Interfaces.ICustomProperty> ServiceStudio.Model.Interfaces.IWebCustomWidget.CustomProperties => CustomProperties;

            public override PropertyDescriptors.PropertyDescriptor GetStyleProperty()
            {
                // The style property is resolved through a shared custom-widget extension rather
                // than by this class.
                return this.GetCustomWidgetStyleProperty();
            }
            
            /// <summary>
            /// Get the expression associated with the Style property, if available, otherwise null.
            /// </summary>
            public Expressions.AbstractExpression Style => CustomProperties.FirstOrDefault(p => p.PropertyType == BridaNia.MetaModel.Enumerations.PropertyType.UI_XPL)?.ValueExpression;

            /// <summary>
            /// Uses the same rule as Style: the first custom property of type UI_XPL. When no such
            /// property exists, the call does nothing.
            /// </summary>
            public void SetStyle(string value)
            {
                var styleProperty = CustomProperties.FirstOrDefault(p => p.PropertyType == BridaNia.MetaModel.Enumerations.PropertyType.UI_XPL);
                if (styleProperty != null)
                {
                    ServiceStudio.Expressions.AbstractExpression.SetExpression(styleProperty, styleProperty.ValueExpressionPropertyDescriptor, value);
                }
            }

            string ServiceStudio.PluginAPI.Model.UI.ICustomWidget.MarginTop
            {
                get
                {
                    return _marginTop;
                }
                set
                {
                    // The setter does not replace anything. Each call appends one "<margin-top css
                    // name>: value;" declaration to CustomStyle, and the getter still returns
                    // _marginTop.
                    CustomStyle += HtmlModel.CssPropertyExtensions.ToHtml(ServiceStudio.Model.HtmlModel.CssProperty.MarginTop) + ": " + value + ";";
                }
            }
            
            internal void SetCustomObjectImplKeyMigration(Guid key)
            {
                // Delegates to SetCustomObjectImplKey with the PropertyChanged reason.
                SetCustomObjectImplKey(key, SetReason.PropertyChanged);
            }

            IEnumerable<AbstractMetadata> GetMetadataItems() => this.Metadata;
            IEnumerable<ExtendedProperty> GetExtendedPropertyItems() => this.ExtendedProperties;
            IEnumerable<ExtendedEvent> GetExtendedEventItems() => ExtendedEvents;
            AbstractObject MapForeignToLocal(AbstractObject obj) => this.MatchTree.ForeignToLocal(obj);
            /// <summary>
            /// Matches a custom property by name against the descriptor's default property name.
            /// The descriptor is looked up through GetCustomObjectDescriptor, while the
            /// event-handler variant below uses CustomWidgetDescriptor.
            /// </summary>
            bool IsDefaultCustomProperty(CustomProperty p) => p.Name == this.GetCustomObjectDescriptor().GetDefaultPropertyName(this);
            bool IsDefaultEventHandler(ServiceStudio.Model.NRWebWidgetEvents.EventHandler p) => p.Name == CustomWidgetDescriptor.GetDefaultPropertyName(this);
        }
        public sealed partial class If
            : AbstractTopLevelWidget,
              BridaNia.Model.UI.IWidget,
              BridaNia.Model.UI.Mobile.Widgets.IIfWidget,
              ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces.IIf
        {
            /// <summary>
            /// Lazily built cache for Properties. It stays null until Properties is first read.
            /// </summary>
            private IEnumerable<PropertyDescriptors.PropertyDescriptor> properties;
            #region verbose interface implementation
            
            BridaNia.Model.ISequence<BridaNia.Model.IMetadata> BridaNia.Model.UI.IWidget.Metadata
            {
                get
                {
                    // Wraps Metadata for the interface. A delegate supplies the underlying
                    // collection, and an identity function maps each element.
                    return new ServiceStudio.Model.API.SequenceOfModelObjects<BridaNia.Model.IMetadata, AbstractMetadata>(() => Metadata, c => c);
                }
            }

            T BridaNia.Model.UI.IWidget.CreateMetadata<T>(string name, string managedBy)
            {
                // Creation is delegated to ModelFactory with this widget as the first argument and
                // null as the second, plus the given name and managedBy.
                return ServiceStudio.Model.API.ModelFactory.Create<T>(this, null, name, managedBy);
            }

            IEnumerable<BridaNia.Model.ITextResource> BridaNia.Model.UI.IWidgetSignature.TextResources
            {
                get
                {
                    // A null TextResources yields an empty sequence instead of null.
                    return TextResources?.Resources ?? Enumerable.Empty<BridaNia.Model.ITextResource>();
                }
            }

            void BridaNia.Model.UI.IWidgetSignature.CreateOrUpdateTranslation(BridaNia.Model.Enumerations.Culture culture, string id, string value)
            {
                // Converts the interface's Culture enum to a CultureInfo before calling the
                // model's own translation method.
                CreateOrUpdateTranslation(BridaNia.Model.Enumerations.CultureExtensions.ToCultureInfo(culture), id, value);
            }

            void BridaNia.Model.UI.IWidgetSignature.SetTranslationBehavior(string id, BridaNia.Model.Enumerations.TranslationBehavior behavior)
            {
                CreateOrUpdateTranslationBehavior(id, behavior);
            }

            bool BridaNia.Model.UI.Mobile.Widgets.IIfWidget.Animate
            {
                get
                {
                    return Animate;
                }
                set
                {
                    Animate = value;
                }
            }
            BridaNia.Model.IExpression BridaNia.Model.UI.Mobile.Widgets.IIfWidget.Condition
            {
                get
                {
                    return Condition;
                }
            }
            void BridaNia.Model.UI.Mobile.Widgets.IIfWidget.SetCondition(string value)
            {
                SetCondition(value);
            }
            BridaNia.Model.Enumerations.DesignMode BridaNia.Model.UI.Mobile.Widgets.IIfWidget.DesignMode
            {
                get
                {
                    // Converts between the interface DesignMode enum and the implementation enum
                    // by numeric cast. This relies on both enums using the same underlying values;
                    // the setter below casts the other way.
                    return (BridaNia.Model.Enumerations.DesignMode)DesignMode;
                }
                set
                {
                    DesignMode = (BridaNia.Model.Implementation.Enumerations.DesignMode)value;
                }
            }
            string BridaNia.Model.UI.Mobile.Widgets.IIfWidget.Name
            {
                get
                {
                    return Name;
                }
                set
                {
                    // Goes through the public SetName, so names set through the interface also get
                    // name-clash resolution.
                    SetName(value);
                }
            }

            BridaNia.Model.IExpression BridaNia.Model.UI.Mobile.Widgets.IIfWidgetSignature.Condition => Condition;
            BridaNia.Model.Enumerations.DesignMode BridaNia.Model.UI.Mobile.Widgets.IIfWidgetSignature.DesignMode => (BridaNia.Model.Enumerations.DesignMode)DesignMode;

            BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidgetSignature BridaNia.Model.UI.Mobile.Widgets.IIfWidgetSignature.TrueBranch => (BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidgetSignature)TrueBranch;
            BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidgetSignature BridaNia.Model.UI.Mobile.Widgets.IIfWidgetSignature.FalseBranch => (BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidgetSignature)FalseBranch;

            BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidget BridaNia.Model.UI.Mobile.Widgets.IIfWidget.TrueBranch => (BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidget)TrueBranch;
            BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidget BridaNia.Model.UI.Mobile.Widgets.IIfWidget.FalseBranch => (BridaNia.Model.UI.Mobile.Widgets.IIfBranchWidget)FalseBranch;

            #endregion

            /// <summary>
            /// Each If instance reports the shared singleton kind object for its Kind.
            /// </summary>
            public override sealed AbstractTopLevelWidgetKind AbstractTopLevelWidgetKind { get { return AbstractTopLevelWidgetKind<Kind>.Instance; } }

            /// <summary>
            /// The name is normalized first. Only PropertyChanged writes pass through NameClash,
            /// which may return a different name when the requested one clashes; writes for other
            /// reasons keep the normalized value.
            /// </summary>
            private void SetName(string value, SetReason reason)
            {
                    value = BridaNia.RuntimeCommon.StringUtils.FixEmptyStringAndRemoveNewLines(value);
                    if (reason == SetReason.PropertyChanged)
                    {
                        value = NameClash(this, value);
                    }

                // The comparison uses the final normalized and de-clashed value. Setting the same
                // name again takes no lock, records no undo and raises no update.
                if (this._name != value)
                {
                    this.EnterWriteLock();
         
                    try
                    {
                        // The eSpace can suppress the before-name-change callback through
                        // SkipOnBeforeNameChange. Otherwise the callback receives both the old and
                        // new name before the field changes.
                        if (!OwnerESpace.SkipOnBeforeNameChange)
                        {
                            this.CallOnBeforeNameChange(this.Name, value, reason);
                        }

                        // The undo entry is created before the assignment so that it can capture
                        // the old value through the getter.
                        Undo.Operations.CreateChangeField(this, _nameGetter, _nameSetter, NamePropertyDescriptor.PropertyCSharpType);
                        this._name = value;
                     
                        this.OnPropertyUpdate(NamePropertyMetadata);
                    }
                    finally
                    {
                        // The lock is released even if the callback or the undo recording throws.
                        this.ExitWriteLock();
                    }
                }
            }

            private void SetCondition(Expressions.AbstractExpression value, SetReason reason)
            {

                // Changes are detected by reference, so a different expression object with
                // identical text still counts as a change.
                if (!ReferenceEquals(this._condition, value as object))
                {
                    this.EnterWriteLock();
         
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _conditionGetter, _conditionSetter, ConditionPropertyDescriptor.PropertyCSharpType);
                        this._condition = value;
                                

                        // Unlike the other setters, the update notification here is skipped when
                        // SkipPropertyUpdate says so for the new expression. The field and the
                        // undo entry are still written.
                        if (!SkipPropertyUpdate(value))
                            this.OnPropertyUpdate(ConditionPropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            private void SetAnimate(bool value, SetReason reason)
            {

                // Follows the same compare, lock, record-undo, assign and notify order as the name
                // setter, just without normalization.
                if (this._animate != value)
                {
                    this.EnterWriteLock();
         
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _animateGetter, _animateSetter, AnimatePropertyDescriptor.PropertyCSharpType);
                        this._animate = value;
                     
                        this.OnPropertyUpdate(AnimatePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            private void SetDesignMode(BridaNia.Model.Implementation.Enumerations.DesignMode value, SetReason reason)
            {

                // Follows the same pattern for the design mode. Writing the current mode again is
                // a no-op.
                if (this._designMode != value)
                {
                    this.EnterWriteLock();
         
                    try
                    {
                        Undo.Operations.CreateChangeField(this, _designModeGetter, _designModeSetter, DesignModePropertyDescriptor.PropertyCSharpType);
                        this._designMode = value;
                     
                        this.OnPropertyUpdate(DesignModePropertyMetadata);
                    }
                    finally
                    {
                        this.ExitWriteLock();
                    }
                }
            }

            public sealed override string Name { get { return _name; } }

            public void SetName(string value)
            {
                // Public writes always use the PropertyChanged reason, which turns on clash
                // resolution in the private overload.
                SetName(value, SetReason.PropertyChanged);
            }

            public bool Animate
            {
                get
                {
                    return this._animate;
                }
                set
                {
                    // Every write from the property setter uses the PropertyChanged reason.
                    SetAnimate(value, SetReason.PropertyChanged);
                }
            }


            public BridaNia.Model.Implementation.Enumerations.DesignMode DesignMode
            {
                get
                {
                    return this._designMode;
                }
                set
                {
                    // Every write from the property setter uses the PropertyChanged reason.
                    SetDesignMode(value, SetReason.PropertyChanged);
                }
            }


            /// <summary>
            /// Double dispatch: the visitor's overload for If is selected at compile time here.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            public sealed override void Accept(Visitor visitor) { visitor.Visit(this); }
            /// <summary>
            /// Recursive visitors get OnEnter and OnExit callbacks specific to If. The result of
            /// OnEnter is returned to the caller.
            /// </summary>
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override VisitorResult CallOnEnterOfVisitor(RecursiveVisitor visitor) { return visitor.OnEnter(this); }
            [System.Diagnostics.DebuggerNonUserCode]
            protected sealed override void CallOnExitOfVisitor(RecursiveVisitor visitor) { visitor.OnExit(this); }

            public override IEnumerable<ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor> Properties
            {
                get
                {
                    // Built once on first read: the base descriptors come first, followed by Name,
                    // Condition, Animate and DesignMode. Later reads return the cached array.
                    if (properties == null)            
                        properties = base.Properties.Concat(        
                        new ServiceStudio.Model.PropertyDescriptors.PropertyDescriptor[]{ 
                            NamePropertyDescriptor, 
                            ConditionPropertyDescriptor, 
                            AnimatePropertyDescriptor, 
                            DesignModePropertyDescriptor
                        }).ToArray();

                    return properties;
                }
            }

            public override PropertyDescriptors.PropertyDescriptor GetPropertyByName(string name)
            {

                // Matching is exact and case-sensitive. Names not matched here are passed to the
                // base class lookup.
                if (name == NamePropertyDescriptor.Name)
                        return NamePropertyDescriptor;
                
                if (name == ConditionPropertyDescriptor.Name)
                        return ConditionPropertyDescriptor;
                
                if (name == AnimatePropertyDescriptor.Name)
                        return AnimatePropertyDescriptor;
                
                if (name == DesignModePropertyDescriptor.Name)
                        return DesignModePropertyDescriptor;
                

                return base.GetPropertyByName(name);
            }

            protected override void ValidateProperties(Action<ServiceStudio.Verify.VerifyMessage> addMessage)
            {
                base.ValidateProperties(addMessage);

                // Apart from the base checks, only the Condition property is validated for If.
                ConditionPropertyDescriptor.Validate(this, addMessage);
            }
        }
    }
}

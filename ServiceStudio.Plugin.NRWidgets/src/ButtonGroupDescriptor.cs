/*
 * Defines the Button Group widget for the Service Studio plugin API: a descriptor that declares
 * the widget's design-time properties, its runtime properties, its OnChange event and a "content"
 * placeholder that holds Button Group Item widgets. On initialization it fills the placeholder
 * with three items, and it accepts no other children. Dropping a typed, non-list, non-structure
 * screen data element onto a widget with no Variable binds it as the Variable. The Variable's type
 * is inferred from the first item with a non-empty value. A widget whose placeholder is empty gets
 * a validation error. When rendered, the Variable is replaced by the first item's object key.
 */
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using System.ComponentModel.Design;
using BridaNia.Model.Plugins;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile;
using ServiceStudio.Model;
using IWidget = ServiceStudio.PluginAPI.Model.UI.IWidget;
using IPlaceholderWidget = ServiceStudio.PluginAPI.Model.UI.IPlaceholderWidget;
using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;

namespace ServiceStudio.Plugin.NRWidgets
{
    [CustomObject("{8a39eadd-1f66-7e05-2438-653e842c19ad}")]
    [CustomServiceStudioObject(DisplayName = "Button Group", Description = "Set of buttons from which the user can select a single option.", Icon = "ButtonGroup.ico", IsShownInTools = true, NameIsOptional = false, DefaultName = "ButtonGroup")]
    sealed class ButtonGroupDescriptor : CustomWidgetDescriptor<ButtonGroupDescriptor>
        , IButtonGroupWidgetDescriptor, IGenericInputWidgetDescriptor
    {
        /// <summary>
        /// Binding for the selected value; the types it accepts are listed in the static
        /// constructor, and OnPropertyUpdate reacts to its changes by name.
        /// </summary>
        public static readonly VariableProperty VariableProperty;
        public static readonly ExpressionProperty<bool> MandatoryProperty;
        public static readonly ExpressionProperty<bool> EnabledProperty;

        public static readonly BuiltInProperty WidthProperty;
        public static readonly BuiltInProperty MarginTopProperty;
        public static readonly BuiltInProperty MarginLeftProperty;
        public static readonly StyleProperty StyleProperty;

        /// <summary>
        /// Runtime properties exposed to logic, returned by RuntimeProperties rather than
        /// GetBasePropertyDefinitions.
        /// </summary>
        internal static readonly RuntimeProperty ValidRuntimeProperty;
        internal static readonly RuntimeProperty ValidationMessageRuntimeProperty;

        internal static readonly Event OnChangeEvent;

        /// <summary>
        /// Holds the Button Group Item children; OnInitialize, AddNewItem, validation, GetChildren
        /// and type inference all read it through Get(widget).
        /// </summary>
        internal static readonly Placeholder ContentPlaceholder;

        /// <summary>
        /// The values of the fields above, which the type declares and never set: written as the sibling input
        /// descriptors (Dropdown, Checkbox, Switch) declare theirs, with the items in a "content" placeholder.
        /// </summary>
        static ButtonGroupDescriptor()
        {
            // Accepts text, numeric, boolean, date and time, email, phone number and entity
            // identifier types; lists, dictionaries and structures are absent, which CanHandleDrop
            // also enforces for drops.
            VariableProperty = new VariableProperty("Variable", "Variable",
                new[] { BridaNia.Model.Plugins.PropertyType.Text, BridaNia.Model.Plugins.PropertyType.Integer, BridaNia.Model.Plugins.PropertyType.LongInteger, BridaNia.Model.Plugins.PropertyType.Decimal, BridaNia.Model.Plugins.PropertyType.Currency, BridaNia.Model.Plugins.PropertyType.Boolean, BridaNia.Model.Plugins.PropertyType.Date, BridaNia.Model.Plugins.PropertyType.Time, BridaNia.Model.Plugins.PropertyType.DateTime, BridaNia.Model.Plugins.PropertyType.Email, BridaNia.Model.Plugins.PropertyType.PhoneNumber, BridaNia.Model.Plugins.PropertyType.EntityIdentifier, BridaNia.Model.Plugins.PropertyType.EntityTextIdentifier, BridaNia.Model.Plugins.PropertyType.EntityLongIdentifier },
                "", true);
            MandatoryProperty = new ExpressionProperty<bool>("Mandatory", "Mandatory", BridaNia.Model.Plugins.PropertyType.Boolean, "", false);
            EnabledProperty = new ExpressionProperty<bool>("Enabled", "Enabled", BridaNia.Model.Plugins.PropertyType.Boolean, "", true);
            WidthProperty = new BuiltInProperty("Width", "", false);
            MarginTopProperty = new BuiltInProperty("MarginTop", "", false);
            MarginLeftProperty = new BuiltInProperty("MarginLeft", "", false);
            StyleProperty = new StyleProperty("Style", "Style Classes");
            ValidRuntimeProperty = new RuntimeProperty("Valid", "Is the widget's data valid?", false, BridaNia.Model.Plugins.TypeKind.Boolean);
            ValidationMessageRuntimeProperty = new RuntimeProperty("ValidationMessage", "", true, BridaNia.Model.Plugins.TypeKind.Text);
            OnChangeEvent = new Event("OnChange", "On Change", false, "");
            ContentPlaceholder = new Placeholder("content", "", "", true);
        }

        public ButtonGroupDescriptor()
        {
            // Registers this instance under IButtonGroupWidgetDescriptor so the factory can hand
            // it out when asked for that interface.
            WidgetFactory.RegisterImplementation<IButtonGroupWidgetDescriptor>(this);
        }

        protected override void OnInitialize(ICustomWidget widget)
        {
            // Base initialization runs before the placeholder is read. The three default items are
            // then created in it, and their captions are set through the one shared item
            // descriptor.
            base.OnInitialize(widget);
            IPlaceholderWidget widgets = ContentPlaceholder.Get(widget);
            IButtonGroupItemWidgetDescriptor item = WidgetFactory.GetWidgetDescriptor<IButtonGroupItemWidgetDescriptor>();
            ICustomWidget item1 = WidgetFactory.CreateWidget<IButtonGroupItemWidgetDescriptor>((IObjectWithWidgets)widgets);
            ICustomWidget item2 = WidgetFactory.CreateWidget<IButtonGroupItemWidgetDescriptor>((IObjectWithWidgets)widgets);
            ICustomWidget item3 = WidgetFactory.CreateWidget<IButtonGroupItemWidgetDescriptor>((IObjectWithWidgets)widgets);
            item.SetInternalText(item1, "First");
            item.SetInternalText(item2, "Second");
            item.SetInternalText(item3, "Third");
        }

        public override string GetWidthDefaultValue(ICustomWidget widget)
        {
            return String.Empty;
        }

        public ICustomWidget AddNewItem(ICustomWidget widget, IWidget target, bool left)
        {
            // The new item is created inside the content placeholder. When a target is given, it
            // is then moved next to that target. Example: with the target at index 1, left moves
            // the item to 1, which pushes the target to 2, and right moves it to 2. If the move is
            // refused, the item keeps the position it was created in.
            IPlaceholderWidget contentPlaceholder = ContentPlaceholder.Get(widget);
            ICustomWidget widget1 = WidgetFactory.CreateWidget<IButtonGroupItemWidgetDescriptor>((IObjectWithWidgets)contentPlaceholder);
            if (target != null)
            {
                int targetIndex = target.GetIndexInParent();
                if (left)
                {
                    if (widget1.CanMoveToIndex(targetIndex))
                    {
                        widget1.MoveToIndex(targetIndex);
                    }
                }
                else
                {
                    if (widget1.CanMoveToIndex(targetIndex + 1))
                    {
                        widget1.MoveToIndex(targetIndex + 1);
                    }
                }
            }
            // The widget is returned whether or not the move happened.
            return widget1;
        }

        public override bool IsAllowedIn(ICustomWidgetDescriptor descriptor)
        {
            // Keeps a Button Group out of any widget whose descriptor is interactive, on top of
            // the base rules.
            return base.IsAllowedIn(descriptor) 
                && !(descriptor is IInteractiveWidgetDescriptor);
        }

        public override bool AllowsChild(ICustomWidgetDescriptor customWidgetDescriptor, IWidget originalTarget)
        {
            // A child is accepted only if its descriptor is the exact instance registered for
            // Button Group Items; any other custom widget is refused.
            return base.AllowsChild(customWidgetDescriptor, originalTarget)
                && (ReferenceEquals(customWidgetDescriptor,
                WidgetFactory.GetWidgetDescriptor<IButtonGroupItemWidgetDescriptor>()));
        }

        public override bool AllowsChildBuiltinWidgetKind(IBuiltinWidgetKind kind, IWidget originalTarget)
        {
            // No built-in widget kind may be placed inside, so items are the only possible
            // children.
            return false;
        }

        public ServiceStudio.PluginAPI.Model.IExpression GetVariable(ICustomWidget widget)
        {
            return VariableProperty.GetExpression(widget);
        }

        protected override void Validate(ICustomWidget obj, IValidationMessageCreator validationMessageCreator)
        {
            // The only widget-level check is that at least one item exists.
            InternalValidateIsNotEmpty(obj, validationMessageCreator);
        }

        private void InternalValidateIsNotEmpty(ICustomWidget obj, IValidationMessageCreator validationMessageCreator)
        {
            IPlaceholderWidget contentPlaceholder = ContentPlaceholder.Get(obj);

            // An empty placeholder produces an error pointing to the widget's help entry.
            if (contentPlaceholder.Widgets.Count() == 0)
            {
                string helpUrl = GetHelpUrl(obj);

                string errorMessage = "A Button Group needs to have Button Group Items inside it. Right-click the widget on it to add a new item.";
                validationMessageCreator.CreateErrorMessage("Invalid Content", errorMessage, helpUrl);
            }
        }

        public IEnumerable<IWidget> GetChildren(ICustomWidget widget)
        {
            return ContentPlaceholder.Get(widget).Widgets;
        }

        public override DropFeedback CanHandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            // Only the first dropped element is considered. LINQ First throws on an empty
            // sequence.
            IScreenDataElement droppedExpression = dropParameters.ObjectsToDrop.First();

            ICustomWidget widget = dropParameters.WidgetHandlingDrop;

            ServiceStudio.PluginAPI.Model.IExpression expression = VariableProperty.GetExpression(widget) ;
            // The drop is offered only when no Variable is set yet and the element has a scalar
            // type: not a list, dictionary or structure. Returning null refuses the drop.
            if (expression == null && droppedExpression.Type != null &&
                droppedExpression.Type.TypeKind != TypeKind.List &&
                droppedExpression.Type.TypeKind != TypeKind.Dictionary &&
                droppedExpression.Type.TypeKind != TypeKind.Structure)
            {
                return new DropFeedback(GetIcon(), droppedExpression.Name);
            }
            return null;
        }

        public override DropFeedback HandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            IScreenDataElement droppedExpression = dropParameters.ObjectsToDrop.First();

            ICustomWidget widget = dropParameters.WidgetHandlingDrop;

            // Stores the dropped element's expression text as the Variable, replacing nothing,
            // because CanHandleDrop has already required it to be unset.
            VariableProperty.SetValue(widget, droppedExpression.GetExpressionText(widget, true));
            return new DropFeedback(GetIcon(), "Dropped variable", widget);
        }

        public override IType TryGetTypeForProperty(ICustomObject obj, Property prop)
        {
            // For the Variable property, the type comes from the items in placeholder order. The
            // first item whose value is not the empty string decides it. Example: with item values
            // "", "1" and "x", the second item's value type is used. If no item qualifies, the
            // base lookup is used.
            if (VariableProperty == prop)
            {
                ICustomWidget widget = (ICustomWidget)obj;

                IPlaceholderWidget content = ContentPlaceholder.Get(widget);
                if (widget.CustomWidgetDescriptor is IButtonGroupWidgetDescriptor)
                {
                    // Each child is cast to an item descriptor; AllowsChild keeps other kinds out
                    // of the placeholder.
                    foreach (ICustomWidget child in content.Widgets.Cast<ICustomWidget>())
                    {
                        IButtonGroupItemWidgetDescriptor childDescriptor
                            = (IButtonGroupItemWidgetDescriptor)child.CustomWidgetDescriptor;

                        if (childDescriptor.GetValue(child) != string.Empty)
                        {
                            return childDescriptor.GetValueType(child);
                        }
                    }
                }
            }
            return base.TryGetTypeForProperty(obj, prop);
        }


        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30017";
        }

        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            return "30039";
        }

        /// <summary>
        /// Lists the seven design-time properties; runtime properties, the event and the
        /// placeholder are exposed through their own members.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return VariableProperty;
            yield return MandatoryProperty;
            yield return EnabledProperty;
            yield return WidthProperty;
            yield return MarginTopProperty;
            yield return MarginLeftProperty;
            yield return StyleProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {

            // Updates that arrive before the object is initialized are ignored, so nothing runs
            // while OnInitialize is still building the widget.
            if (!obj.IsInitialized)
            {
                return;
            }
            // Relies on ConcreteInterfaceType being IButtonGroup, so the object passed here is the
            // button group model.
            IButtonGroup buttonGroupWidget = (IButtonGroup)obj;

            switch (property.Name)
            {
                case ("Variable"):
                    // The new value is cast to the model's expression type, which
                    // OnVariablePropertyUpdated reads for its Type.
                    OnVariablePropertyUpdated(buttonGroupWidget, (BridaNia.Model.IExpression)value, (UpdateReason)reason);
                    break;
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            IButtonGroup buttonGroupWidget = (IButtonGroup)obj;

            switch (property.Name)
            {
            }
        }

        private void OnVariablePropertyUpdated(IButtonGroup obj, BridaNia.Model.IExpression value, UpdateReason reason)
        {
            // Only a Variable with a resolved type triggers revalidation. Each child widget is
            // then forced to re-run its own validation against the new binding.
            if(value != null && value.Type != null)
            {
                foreach(IMobileWidget mobileWidget in obj.Widgets)
                {
                    mobileWidget.ForceValidate();
                }
            }
        }

        public override IEnumerable<RuntimeProperty> RuntimeProperties
        {
            get
            {
                yield return ValidRuntimeProperty;
                yield return ValidationMessageRuntimeProperty;
            }
        }

        public override IEnumerable<Event> Events
        {
            get
            {
                yield return OnChangeEvent;
            }
        }

        public override bool HasValidationProperties => true;
        public override bool IsValidationAggregator => false;

        public override IEnumerable<Placeholder> Placeholders
        {
            get
            {
                yield return ContentPlaceholder;
            }
        }

        protected override ServiceStudio.PluginAPI.Descriptors.IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            return new RenderingDefinition(this);
        }
        
        private class RenderingDefinition : AbstractRenderingDefinition<IButtonGroupSignature>
        {
            protected override IDictionary<string, object> CustomizeProperties(IButtonGroupSignature widget)
            {
                // The base properties are kept, and only the Variable entry is overwritten.
                IDictionary<string, object> result = base.CustomizeProperties(widget);                
                // The first Button Group Item descendant supplies the key; if the group has none,
                // the Variable entry from the base is left unchanged.
                IButtonGroupItemSignature firstChild
                    = widget.GetAllDescendantsOfType<IButtonGroupItemSignature>().FirstOrDefault();
                if(firstChild != null)
                {
                    result[VariableProperty.Name] = firstChild.ObjectKey.ToString();
                }
                return result;
            }

            public RenderingDefinition(ButtonGroupDescriptor owner) : base(owner)
            {
            }
        }
        
        /// <summary>
        /// Model interface and class that back this widget; the casts in OnPropertyUpdate and
        /// ValidateProperty depend on this mapping.
        /// </summary>
        public override Type ConcreteInterfaceType
        {
            get { return typeof(IButtonGroup); }
        }

        public override Type ConcreteClassType
        {
            get { return typeof(ButtonGroup); }
        }

        public override string GetESpaceTab()
        {
            // Uses the tab reported by the ButtonGroup kind singleton, so the descriptor and the
            // model kind show the same tab.
            return ButtonGroup.Kind.Instance.ESpaceTreeTab;
        }

        /// <summary>
        /// Used by InternalValidateIsNotEmpty, it forwards to the ICustomObject overload so both
        /// overloads return the same help entry.
        /// </summary>
        private string GetHelpUrl(IButtonGroup obj)
        {
            return GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(IButtonGroup obj, string propertyName)
        {
            return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }
    }
}

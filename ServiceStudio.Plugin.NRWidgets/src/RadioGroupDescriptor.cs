/*
 * Describes the Radio Group custom widget to the plugin host: its property, runtime property,
 * event and placeholder definitions, the rules for what it may contain and where it may sit,
 * binding a dropped data element to its variable, and validation. The static constructor builds
 * the definitions once. The instance constructor registers the descriptor with WidgetFactory so it
 * can be looked up by IRadioGroupWidgetDescriptor. A new widget is seeded with three radio
 * buttons, and AddNewItem adds more to the same content placeholder that Validate, GetChildren and
 * TryGetTypeForProperty read back.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Plugins;
using BridaNia.Model.UI.Mobile.Widgets;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using ServiceStudio.PluginAPI.Descriptors.Builtin;

namespace ServiceStudio.Plugin.NRWidgets
{
    [CustomServiceStudioObject(DisplayName = "Radio Group",
        Description = "Set of radio buttons from which the user can select a single option.",
        Icon = "RadioGroup.ico",
        IsShownInTools = true,
        NameIsOptional = false,
        DefaultName = "RadioGroup")]
    [CustomObject("{9acb37c4-8734-f846-4d3f-cc13ca6e3104}")]
    internal sealed class RadioGroupDescriptor :
        CustomWidgetDescriptor<RadioGroupDescriptor>,
        IRadioGroupWidgetDescriptor
    {
        /// <summary>
        /// Holds the bound data element; the static constructor limits it to the scalar types
        /// listed there, and CanHandleDrop applies its own type tests on top of that.
        /// </summary>
        public static readonly VariableProperty VariableProperty;
        public static readonly ExpressionProperty<bool> MandatoryProperty;
        public static readonly ExpressionProperty<bool> EnabledProperty;
        public static readonly BuiltInProperty WidthProperty;
        public static readonly BuiltInProperty MarginTopProperty;
        public static readonly BuiltInProperty MarginLeftProperty;
        public static readonly StyleProperty StyleProperty;
        internal static readonly RuntimeProperty ValidRuntimeProperty;
        internal static readonly RuntimeProperty ValidationMessageRuntimeProperty;
        internal static readonly Event OnChangeEvent;
        /// <summary>
        /// The widget's only placeholder, holding the radio buttons; every child lookup in this
        /// class goes through ContentPlaceholder.Get.
        /// </summary>
        internal static readonly Placeholder ContentPlaceholder;

        /// <summary>
        /// The values of the fields above, which the type declares and never set: written as the sibling input
        /// descriptors (Dropdown, Checkbox, Switch) declare theirs, with the items in a "content" placeholder.
        /// </summary>
        static RadioGroupDescriptor()
        {
            // Lists every type the Variable may hold; adding a type here widens what the property
            // accepts, but dropping still follows the separate checks in CanHandleDrop.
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

        /// <summary>
        /// Only these seven are returned as editable properties; the runtime properties, the event
        /// and the placeholder are reported through their own overrides.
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

        /// <summary>
        /// Returns at once until the object is initialized. After that, only a change of Variable
        /// does anything; the other listed names, and any unlisted name, fall through the switch
        /// with no effect.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value,
            UpdateReason reason)
        {
            if (!obj.IsInitialized)
                return;

            // The cast assumes each object handled here implements IRadioGroup, the type named by
            // ConcreteInterfaceType.
            IRadioGroup radioGroup = (IRadioGroup)obj;

            switch (property.Name)
            {
                case "Mandatory":
                case "MarginTop":
                case "MarginLeft":
                case "Enabled":
                case "Width":
                case "Style":
                    break;
                case "Variable":
                    OnVariablePropertyUpdated(radioGroup, (BridaNia.Model.IExpression)value, reason);
                    break;
            }
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value,
            IValidationMessageCreator validationMessageCreator)
        {
            IRadioGroup radioGroup = (IRadioGroup)obj;
            switch (property.Name)
            {
                case "Mandatory":
                case "MarginTop":
                case "MarginLeft":
                case "Enabled":
                case "Width":
                case "Style":
                case "Variable":
                    break;
            }
        }

        /// <summary>
        /// Revalidates each child radio button only when the new expression exists and has a
        /// resolved type; a null or untyped expression leaves the children's validation as it was.
        /// </summary>
        private void OnVariablePropertyUpdated(IRadioGroup obj, BridaNia.Model.IExpression value, UpdateReason reason)
        {
            if (value != null && value.Type != null)
            {
                foreach (var mobileWidget in obj.Widgets)
                {
                    mobileWidget.ForceValidate();
                }
            }
        }

        /// <summary>
        /// Valid and ValidationMessage can be read from application logic at runtime, alongside
        /// HasValidationProperties returning true.
        /// </summary>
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
            get { yield return OnChangeEvent; }
        }

        /// <summary>
        /// Identifies that the widget has specific validation properties, such as Mandatory.
        /// </summary>
        public override bool HasValidationProperties
        {
            get { return true; }
        }

        /// <summary>
        /// Identifies that the Custom Widget aggregates validations from its children.
        /// </summary>
        public override bool IsValidationAggregator
        {
            get { return false; }
        }

        /// <summary>
        /// The placeholders of this widget.
        /// </summary>
        public override IEnumerable<Placeholder> Placeholders
        {
            get { yield return ContentPlaceholder; }
        }

        protected override IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            return new RenderingDefinition(this);
        }

        /// <summary>
        /// The cast to ICustomObject makes overload resolution choose the public override; passing
        /// obj as IRadioGroup would select this same method and recurse without end.
        /// </summary>
        private string GetHelpUrl(IRadioGroup obj)
        {
            return GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(IRadioGroup obj, string propertyName)
        {
            return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        public override System.Type ConcreteInterfaceType
        {
            get { return typeof(IRadioGroup); }
        }

        public override System.Type ConcreteClassType
        {
            get { return typeof(RadioGroup); }
        }

        public override string GetESpaceTab()
        {
            // The eSpace tree tab is taken from the RadioGroup model kind singleton rather than
            // declared here.
            return ((ServiceStudio.Model.AbstractObjectKind)RadioGroup.Kind.Instance).ESpaceTreeTab;
        }

        /// <summary>
        /// A parameterless constructor for initialization of the Custom Widget Descriptor
        /// </summary>
        public RadioGroupDescriptor()
        {
            // Registering in the constructor lets WidgetFactory return this descriptor to callers
            // that ask for IRadioGroupWidgetDescriptor.
            WidgetFactory.RegisterImplementation((IRadioGroupWidgetDescriptor) this);
        }

        /// <summary>
        /// Runs the base initialization first, then seeds the new widget with three captioned radio
        /// buttons, so a freshly added group already passes the not-empty check in Validate.
        /// </summary>
        protected override void OnInitialize(ICustomWidget widget)
        {
            base.OnInitialize(widget);

            var contentPlaceholder = ContentPlaceholder.Get(widget);

            // This descriptor is fetched once and used only to set the captions of the three
            // buttons created below.
            var radioButtonDescriptor = WidgetFactory.GetWidgetDescriptor<IRadioButtonWidgetDescriptor>();

            var radioButton1 = WidgetFactory.CreateWidget<IRadioButtonWidgetDescriptor>(contentPlaceholder);
            var radioButton2 = WidgetFactory.CreateWidget<IRadioButtonWidgetDescriptor>(contentPlaceholder);
            var radioButton3 = WidgetFactory.CreateWidget<IRadioButtonWidgetDescriptor>(contentPlaceholder);

            //Setting Default values
            radioButtonDescriptor.SetInternalText(radioButton1, "Option 1");
            radioButtonDescriptor.SetInternalText(radioButton2, "Option 2");
            radioButtonDescriptor.SetInternalText(radioButton3, "Option 3");
        }

        /// <summary>
        /// Creates a radio button in the content placeholder. When a reference element is given,
        /// the button is moved next to it: with the reference at index 2, left targets index 2 and
        /// otherwise index 3. The move is skipped if CanMoveToIndex refuses it, and with a null
        /// reference the button stays where CreateWidget put it. The new button is returned in
        /// every case.
        /// </summary>
        public ICustomWidget AddNewItem(ICustomWidget widget, IWidget elementForRelativePosition, bool left)
        {
            var contentPlaceholder = ContentPlaceholder.Get(widget);
            var radioButton = WidgetFactory.CreateWidget<IRadioButtonWidgetDescriptor>(contentPlaceholder);

            if (elementForRelativePosition != null)
            {
                int radioButtonIndex = elementForRelativePosition.GetIndexInParent();
                if (left)
                {
                    if (radioButton.CanMoveToIndex(radioButtonIndex))
                        radioButton.MoveToIndex(radioButtonIndex);
                }
                else
                {
                    if (radioButton.CanMoveToIndex(radioButtonIndex + 1))
                        radioButton.MoveToIndex(radioButtonIndex + 1);
                }
            }
            return radioButton;
        }

        /// <summary>
        /// A radio group may go wherever the base rules allow, except inside a widget whose
        /// descriptor is interactive.
        /// </summary>
        public override bool IsAllowedIn(ICustomWidgetDescriptor descriptor)
        {
            return base.IsAllowedIn(descriptor) && !(descriptor is IInteractiveWidgetDescriptor);
        }

        /// <summary>
        /// Accepts only the radio button descriptor registered with WidgetFactory, compared by
        /// reference; any other custom widget is refused even when the base rules would allow it.
        /// </summary>
        public override bool AllowsChild(ICustomWidgetDescriptor customWidgetDescriptor, IWidget originalTarget)
        {
            return base.AllowsChild(customWidgetDescriptor, originalTarget) &&
                   customWidgetDescriptor == WidgetFactory.GetWidgetDescriptor<IRadioButtonWidgetDescriptor>();
        }

        /// <summary>
        /// Together with AllowsChild, this keeps built-in widget kinds out of the group.
        /// </summary>
        public override bool AllowsChildBuiltinWidgetKind(IBuiltinWidgetKind kind, IWidget originalTarget)
        {
            return false;
        }

        public ServiceStudio.PluginAPI.Model.IExpression GetVariable(ICustomWidget widget)
        {
            return VariableProperty.GetExpression(widget);
        }

        protected override void Validate(ICustomWidget obj, IValidationMessageCreator validationMessageCreator)
        {
            InternalValidateIsNotEmpty(obj, validationMessageCreator);
        }

        private void InternalValidateIsNotEmpty(ICustomWidget obj, IValidationMessageCreator validationMessageCreator)
        {
            var widgetPlaceholder = ContentPlaceholder.Get(obj);
            // Raises the error only when the placeholder holds no widget at all, for example after
            // the user deletes all three seeded buttons.
            if (widgetPlaceholder.Widgets.Count() == 0)
            {
                var msgHelpUrl = this.GetHelpUrl(obj);
                var msgDescription =
                    "A Radio Group needs to have Radio Buttons inside it. Right-click the widget on it to add a new item.";
                validationMessageCreator.CreateErrorMessage("Invalid Content", msgDescription, msgHelpUrl);
            }
        }

        public IEnumerable<IWidget> GetChildren(ICustomWidget widget)
        {
            return ContentPlaceholder.Get(widget).Widgets;
        }

        /// <summary>
        /// Accepts a drop only while Variable is unset and the first dragged element has a type
        /// that is not a list, structure or entity reference. The feedback shows the widget icon
        /// and the element's name, and returning null refuses the drop.
        /// </summary>
        public override DropFeedback CanHandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            IScreenDataElement obj = dropParameters.ObjectsToDrop.FirstOrDefault();
            ICustomWidget radioGroupWidget = dropParameters.WidgetHandlingDrop;

            if ((VariableProperty.GetExpression(radioGroupWidget) == null) &&
                (obj.Type != null) &&
                (obj.Type.TypeKind != TypeKind.List) &&
                (obj.Type.TypeKind != TypeKind.Structure) &&
                (obj.Type.TypeKind != TypeKind.EntityReference))
            {
                return new DropFeedback(GetIcon(), obj.Name);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Binds only the first dropped element by writing its expression text, built relative to
        /// this widget, into Variable; any further dropped elements are ignored.
        /// </summary>
        public override DropFeedback HandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            IScreenDataElement widgetDropped = dropParameters.ObjectsToDrop.First();
            ICustomWidget radioGroupWidget = dropParameters.WidgetHandlingDrop;
            VariableProperty.SetValue(radioGroupWidget, widgetDropped.GetExpressionText(radioGroupWidget, true));
            return new DropFeedback(GetIcon(), "Dropped variable", radioGroupWidget);
        }

        /// <summary>
        /// For Variable only, the type comes from the first child radio button whose value is not
        /// the empty string. For example, if the first button has no value and the second has a
        /// numeric one, the second button's value type is used. If no child has a value, or for any
        /// other property, the base class decides.
        /// </summary>
        public override IType TryGetTypeForProperty(ICustomObject obj, Property prop)
        {
            if (VariableProperty == prop)
            {
                ICustomWidget radioGroup = (ICustomWidget) obj;
                if (radioGroup.CustomWidgetDescriptor is IRadioGroupWidgetDescriptor)
                {
                    // Cast<ICustomWidget> and the descriptor cast below assume each child is a
                    // custom radio button, which is what AllowsChild admits.
                    foreach (ICustomWidget radioButton in ContentPlaceholder.Get(radioGroup).Widgets.Cast<ICustomWidget>())
                    {
                        var radioButtonDesc = (IRadioButtonWidgetDescriptor) radioButton.CustomWidgetDescriptor;
                        if (radioButtonDesc.GetValue(radioButton) != string.Empty)
                            return radioButtonDesc.GetValueType(radioButton);
                    }
                }
            }
            return base.TryGetTypeForProperty(obj, prop);
        }

        /// <summary>
        /// Returns the URL pointing to the sections in the documentation describing the custom widget object.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            // Both help overloads return the same identifier, whatever the object or property
            // name.
            return "30215";
        }

        /// <summary>
        /// Returns the URL pointing to the sections in the documentation describing information
        /// related to the custom widget properties being detailed in the propertyName parameter.
        /// </summary>
        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            return "30215";
        }

        /// <summary>
        /// Binds rendering to IRadioGroupSignature; apart from that type argument and the owner, it
        /// adds nothing to the base class.
        /// </summary>
        private class RenderingDefinition : AbstractRenderingDefinition<IRadioGroupSignature>
        {
            public RenderingDefinition(RadioGroupDescriptor owner)
                : base(owner)
            {
            }
        }
    }
}

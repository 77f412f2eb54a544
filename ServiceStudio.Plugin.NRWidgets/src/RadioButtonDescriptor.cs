/*
 * Defines how the editor describes, validates and sets up a Radio Button widget, an option that
 * can only sit inside a Radio Group. The descriptor declares the button's properties, a content
 * placeholder for its label, and the help links and rendering it uses. Placement is restricted by
 * IsAllowedIn. OnInitialize gives each new button a "New Item" text label and hooks value
 * suggestions to the parent group's variable. When the Value property is validated, its type is
 * checked against the parent group's variable (or a list of supported kinds if the group has
 * none). The check also reports when another button in the same group already uses the same value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using CustomObjectAttribute = BridaNia.Model.Plugins.CustomObjectAttribute;
using IExpression = BridaNia.Model.IExpression;
using IObjectSignature = BridaNia.Model.IObjectSignature;
using PropertyType = BridaNia.Model.Plugins.PropertyType;
using TypeKind = BridaNia.Model.Plugins.TypeKind;

namespace ServiceStudio.Plugin.NRWidgets {

    #region Descriptor

    /// <summary>
    /// Editor descriptor for a single radio button. It is hidden from the toolbox and must be
    /// named, so it only appears through a parent Radio Group.
    /// </summary>
    [CustomObject("{874b4dd3-0e62-63b2-9a25-a9b5067532cb}")]
    [CustomServiceStudioObject(DisplayName = "Radio Button",
                               Description = "Individual item representing an option within a RadioGroup widget.",
                               Icon = "RadioButton.ico",
                               IsShownInTools = false,
                               NameIsOptional = false,
                               DefaultName = "RadioButton")]
    internal sealed class RadioButtonDescriptor : CustomWidgetDescriptor<RadioButtonDescriptor>,
                                                  IRadioButtonWidgetDescriptor {
        #region Properties

        /// <summary>
        /// Any-typed expression holding the value this option writes to the group's variable. It is
        /// the default property, and validation compares both its type and its text against the
        /// group and sibling buttons.
        /// </summary>
        public static readonly ExpressionProperty<object> ValueProperty = new ExpressionProperty<object>(
            "Value",
            "Value",
            PropertyType.Expression,
            "Value assigned to the Radio Group widget variable when this item is selected.",
            null,
            true,
            "",
            true,
            true
        );

        /// <summary>
        /// Boolean expression that defaults to true, so a new button is editable until changed.
        /// </summary>
        public static readonly ExpressionProperty<bool> EnabledProperty = new ExpressionProperty<bool>(
            "Enabled",
            "Enabled",
            PropertyType.Boolean,
            "Boolean literal or expression that defines if the widget is editable.",
            true,
            false,
            "",
            true,
            false
        );

        public static readonly BuiltInProperty VisibleProperty = new BuiltInProperty("Visible", string.Empty, true);
        public static readonly BuiltInProperty WidthProperty = new BuiltInProperty("Width", string.Empty, false);
        /// <summary>
        /// Default style classes are a single "radio-button" class, written as a raw string literal
        /// so the quotes stay part of the value.
        /// </summary>
        public static readonly StyleProperty StyleProperty = new StyleProperty(
            "Style",
            "Style Classes",
            """
            "radio-button"
            """,
            "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.",
            "",
            true,
            true
        );

        #endregion

        #region Placeholders

        /// <summary>
        /// Placeholder holding the button's label widgets; OnInitialize and SetInternalText both
        /// reach the label through it.
        /// </summary>
        internal static readonly Placeholder ContentPlaceholder = new Placeholder("content", string.Empty, string.Empty, true);

        #endregion

        /// <summary>
        /// Type kinds the Value expression is checked against by ValidType when the parent group
        /// has no variable yet.
        /// </summary>
        private readonly TypeKind[] SupportedTypes;

        /// <summary>
        /// Adds nothing to the base rendering definition; it only binds it to this descriptor and
        /// the radio button signature type.
        /// </summary>
        private class RenderingDefinition : AbstractCustomWidgetDescriptor<RadioButtonDescriptor>.AbstractRenderingDefinition<IRadioButtonSignature> {
            public RenderingDefinition(RadioButtonDescriptor owner)
                        : base(owner) {
            }
        }

        /// <summary>
        /// Yields the same five properties that OnPropertyUpdate and ValidateProperty switch on.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions() {
            yield return ValueProperty;
            yield return EnabledProperty;
            yield return VisibleProperty;
            yield return WidthProperty;
            yield return StyleProperty;
        }

        /// <summary>
        /// Returns at once while the object is still being initialized; after that, none of the
        /// five properties triggers a side effect on update.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason) {
            if (!obj.IsInitialized) {
                return;
            }

            IRadioButton radioButton = (IRadioButton)obj;
            switch (property.Name) {
                case "Value":
                case "Enabled":
                case "Visible":
                case "Width":
                case "Style":
                    //NothingToDo
                    break;
            }
        }

        /// <summary>
        /// The cast to IRadioButton throws if the object is not a radio button. Only Value is
        /// validated; the other properties pass without messages.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator) {
            IRadioButton radioButton = (IRadioButton)obj;
            switch (property.Name) {
                case "Value":
                    ValidateValueProperty(radioButton, (ServiceStudio.PluginAPI.Model.IExpression)value, validationMessageCreator);
                    break;
                case "Enabled":
                case "Visible":
                case "Width":
                case "Style":
                    //NothingToDo
                    break;
            }
        }

        /// <summary>
        /// A null expression skips every check. Otherwise the type rule depends on whether the
        /// parent group has a variable. With no variable, the value must be one of SupportedTypes.
        /// With a variable, the value's type kind must match the variable's whenever the value has
        /// a type. The duplicate-value check then runs in either case.
        /// </summary>
        private void ValidateValueProperty(IRadioButton obj, ServiceStudio.PluginAPI.Model.IExpression value, IValidationMessageCreator validationMessageCreator) {
            if (value != null) {
                IType variableType = GetVariableTypeFromParent(obj);
                //Validate type
                if (variableType == null && !ValidType(value)) {
                    validationMessageCreator.CreateErrorMessage(
                        "Invalid Data Type",
                        string.Format(WidgetsConstants.VerifyMessage.Errors["Invalid Data Type"], string.Join(", ", SupportedTypes), value.Type.TypeKind),
                        GetHelpUrlForProperties(obj, ValueProperty.Name));
                }
                else if (variableType != null) {
                    // variableType != null means that RadioGroup has a variable initialized already.
                    if (!(value.Type is null)) { // RM#341286 : Crash on Contextual Menu View
                        // Example: if the group's variable is an Integer and this button's Value
                        // is the text "A", the kinds differ and an Invalid Data Type error names
                        // both kinds.
                        if (variableType.TypeKind != value.Type.TypeKind) {
                            //The Types are different
                            validationMessageCreator.CreateErrorMessage(
                                "Invalid Data Type",
                                string.Format(WidgetsConstants.VerifyMessage.Errors["Invalid Data Type"], variableType.TypeKind, value.Type.TypeKind),
                                GetHelpUrlForProperties(obj, ValueProperty.Name));
                        }
                    }
                }
                //Validate radio buttons values that are already being used
                ICustomWidget radioButton = obj as ICustomWidget;
                // Collects every radio button under the nearest parent Radio Group, including this
                // one, which the comparison below excludes.
                IEnumerable<RadioButton> radioButtons = ((IObjectSignature)((IWidget)radioButton).FindParentWidgetOfType<RadioGroupDescriptor>()).GetAllDescendantsOfType<RadioButton>();
                var displayValue = GetValue(radioButton);
                // Values are compared as expression text, so two buttons whose Value is 1 clash,
                // but 1 and 1.0 do not. Each of the clashing buttons reports the error during its
                // own validation.
                if (radioButtons.Any(radiobutton => GetValue(radiobutton) == displayValue && radiobutton != obj)) {
                    validationMessageCreator.CreateErrorMessage(
                        "Invalid Value",
                        string.Format(WidgetsConstants.VerifyMessage.Errors["Invalid Value"], displayValue),
                        GetHelpUrlForProperties(obj, ValueProperty.Name));
                }
            }
        }

        public override IEnumerable<RuntimeProperty> RuntimeProperties {
            get { return base.RuntimeProperties; }
        }

        public override IEnumerable<Event> Events {
            get { return base.Events; }
        }

        /// <summary>
        /// Neither flag is set, so the button takes no part in form validation grouping.
        /// </summary>
        public override bool HasValidationProperties {
            get {
                return false;
            }
        }

        public override bool IsValidationAggregator {
            get {
                return false;
            }
        }

        public override IEnumerable<Placeholder> Placeholders {
            get {
                yield return ContentPlaceholder;
            }
        }

        public override string GetDefaultPropertyName(ICustomObject obj) {
            return ValueProperty.Name;
        }

        public override bool SupportsMarginLeft => false;
        public override bool SupportsMarginTop => false;
        /// <summary>
        /// Called by the base class to obtain the rendering definition declared above.
        /// </summary>
        protected override IWidgetRenderingDefinition CreateRenderingDefinition() {
            return new RenderingDefinition(this);
        }

        /// <summary>
        /// Casting to ICustomObject makes the call resolve to the public override below rather than
        /// recursing into this overload.
        /// </summary>
        private string GetHelpUrl(IRadioButton obj) {
            return GetHelpUrl((ICustomObject)obj);
        }

        private string GetHelpUrlForProperties(IRadioButton obj, string propertyName) {
            return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        }

        public override Type ConcreteInterfaceType { get { return typeof(IRadioButton); } }
        public override Type ConcreteClassType { get { return typeof(RadioButton); } }
        public override string GetESpaceTab() {
            return RadioButton.Kind.Instance.ESpaceTreeTab;
        }

        /// <summary>
        /// Runs after base initialization, so the content placeholder already exists when the
        /// default "New Item" text is added. It also registers the Value suggestions handler on the
        /// shared static property.
        /// </summary>
        protected override void OnInitialize(ServiceStudio.PluginAPI.Model.UI.ICustomWidget widget) {
            base.OnInitialize(widget);

            IPlaceholderWidget contentPlaceHolder = ContentPlaceholder.Get(widget);
            IText text = WidgetFactory.CreateBuiltinWidget<IText>(contentPlaceHolder);
            text.Value = "New Item";
            ValueProperty.AddExtraPredefinedValuesHandler(GetValueExtraPredefinedValues);
        }

        /// <summary>
        /// Suggestions come from the type of the parent group's variable. Any suggestion whose name
        /// equals the variable's own expression text is removed. For example, with a variable
        /// written as Country, a suggestion named Country is dropped, so a button cannot offer the
        /// variable itself as its value.
        /// </summary>
        private IEnumerable<Property<object>.PredefinedValue> GetValueExtraPredefinedValues(ICustomObject obj) {
            ICustomWidget widget = ((IWidget)obj).FindParentWidgetOfType<RadioGroupDescriptor>();
            ServiceStudio.PluginAPI.Model.IExpression exp = RadioGroupDescriptor.Instance.GetVariable(widget);
            string variableName = exp?.DisplayValue ?? string.Empty;
            IType type = exp?.Type;
            return SuggestionsProvider.GetDefaultSuggestionsBasedOnType(obj, type)
                .Where(val => val.DisplayName != variableName);
        }

        public void SetWidth(ICustomWidget widget, object width) {
            WidthProperty.SetValue(widget, width);
        }

        public object GetWidth(ICustomWidget widget) {
            return WidthProperty.GetValue(widget);
        }

        /// <summary>
        /// Updates only the first text widget in the content placeholder; if the label holds no
        /// text widget, nothing changes.
        /// </summary>
        public void SetInternalText(ICustomWidget widget, string internalText) {
            IPlaceholderWidget contentPlaceholder = ContentPlaceholder.Get(widget);
            IText text = contentPlaceholder.Widgets.OfType<IText>().FirstOrDefault();

            if (text != null) {
                text.Value = internalText;
            }
        }

        /// <summary>
        /// Returns the expression as text; the duplicate-value check compares these strings.
        /// </summary>
        public string GetValue(ICustomWidget widget) {
            return ValueProperty.GetExpressionValue(widget);
        }

        public void SetValue(ICustomWidget widget, object value) {
            ValueProperty.SetValue(widget, value);
        }

        /// <summary>
        /// A value with no resolved type always fails, which produces the supported-types error
        /// when the group has no variable.
        /// </summary>
        private bool ValidType(ServiceStudio.PluginAPI.Model.IExpression value) {
            if (value.Type == null) {
                return false;
            }
            return value.Type.TypeKind.IsOneOf(SupportedTypes);
        }

        /// <summary>
        /// Null when the parent group has no variable, and also when that variable has no resolved
        /// type.
        /// </summary>
        private IType GetVariableTypeFromParent(IRadioButton obj) {
            ICustomWidget widget = ((IWidget)obj).FindParentWidgetOfType<RadioGroupDescriptor>();
            return RadioGroupDescriptor.Instance.GetVariable(widget)?.Type;
        }

        /// <summary>
        /// Beyond the base rules, a button may only be dropped directly into a placeholder whose
        /// owning widget is a Radio Group; any other target is refused.
        /// </summary>
        public override bool IsAllowedIn(IModelObject target, bool canReadTargetProperties) {
            if (!base.IsAllowedIn(target, canReadTargetProperties)) {
                return false;
            }

            if (target is IPlaceholderWidget placeholderWidget) {
                return placeholderWidget.Parent.CustomWidgetDescriptor == RadioGroupDescriptor.Instance;
            }

            return false;
        }
        #region IRadioButtonWidgetDescriptor members
        /// <summary>
        /// Null when no Value expression is set or its type is unresolved.
        /// </summary>
        public IType GetValueType(ICustomWidget widget) {
            return ValueProperty.GetExpression(widget)?.Type;
        }

        /// <summary>
        /// Both help lookups return the same fixed identifier for any object and property.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj) {
            return "30215";
        }

        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName) {
            return "30215";
        }

        #endregion
    }
    #endregion Descriptor
}

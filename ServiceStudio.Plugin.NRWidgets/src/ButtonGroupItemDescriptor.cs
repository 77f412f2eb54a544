/*
 * Describes the Button Group Item widget, a single option placed inside a Button Group. It
 * declares the item's Value, Enabled, Visible and Style properties and one content placeholder,
 * and it registers itself with the widget factory when it is built. When an item is initialized,
 * it gets a default text label, and the Value property gets a suggestion handler. Both the
 * suggestions and the Value validation find the nearest Button Group ancestor and read the type of
 * its Variable. Items can be placed only in a Button Group's placeholder. At render time the
 * item's object key replaces Value.
 */
using BridaNia.Model;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using static ServiceStudio.PluginAPI.Extensions;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UI = ServiceStudio.PluginAPI.Model.UI;
using IExpression = ServiceStudio.PluginAPI.Model.IExpression;
using IType = ServiceStudio.PluginAPI.Model.IType;

namespace ServiceStudio.Plugin.NRWidgets
{
    [CustomObject("{3a10be9a-5c48-7e5e-d177-cbd203c4ad66}")]
    [CustomServiceStudioObject(DisplayName = "Button Group Item", Description = "Individual item representing an option within a ButtonGroup widget.", Icon = "ButtonGroupItem.ico", IsShownInTools = false, NameIsOptional = false, DefaultName = "ButtonGroupItem")]
    internal sealed class ButtonGroupItemDescriptor : CustomWidgetDescriptor<ButtonGroupItemDescriptor>, IButtonGroupItemWidgetDescriptor
    {
        public static readonly ExpressionProperty<object> ValueProperty = new ExpressionProperty<object>("Value", "Value", PropertyType.Expression, "Value assigned to the Button Group widget variable when this item is selected.", null, true, "", true, true);
        public static readonly ExpressionProperty<bool> EnabledProperty = new ExpressionProperty<bool>("Enabled", "Enabled", PropertyType.Boolean, "Boolean literal or expression that defines if the widget is editable.", true, false, "", true, false);
        public static readonly BuiltInProperty VisibleProperty = new BuiltInProperty("Visible", "", true);
        /// <summary>
        /// The escaped quotes make the default style a text literal expression, not a bare
        /// identifier.
        /// </summary>
        public static readonly StyleProperty StyleProperty = new StyleProperty("Style", "Style Classes", "\"button-group-item\"", "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.", "", true, true);
        /// <summary>
        /// The only placeholder that Placeholders returns. It holds the item's visible content.
        /// </summary>
        internal static readonly Placeholder ContentPlaceholder = new Placeholder("content", "", "", true);

        sealed class RenderingDefinition : AbstractCustomWidgetDescriptor<ButtonGroupItemDescriptor>.AbstractRenderingDefinition<IButtonGroupItemSignature>
        {
            protected override IDictionary<string, object> CustomizeProperties(IButtonGroupItemSignature widget)
            {
                IDictionary<string, object> dictionary = base.CustomizeProperties(widget);
                // The rendered Value is the item's object key string, which overwrites whatever
                // the base put in for the Value expression, so each item renders a value that
                // differs from the others.
                dictionary[ValueProperty.Name] = widget.ObjectKey.ToString();
                return dictionary;
            }

            public RenderingDefinition(ButtonGroupItemDescriptor owner) : base(owner) { }
        }

        public ButtonGroupItemDescriptor()
        {
            // Building the descriptor makes this instance the factory's implementation for
            // IButtonGroupItemWidgetDescriptor.
            ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.RegisterImplementation<IButtonGroupItemWidgetDescriptor>(this);
        }

        protected override void OnInitialize(ICustomWidget widget)
        {
            base.OnInitialize(widget);
            IPlaceholderWidget placeholderWidget = ButtonGroupItemDescriptor.ContentPlaceholder.Get(widget);
            // Adds a text widget reading "New Item" to the content. SetInternalText later edits
            // the first text widget found there.
            ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.CreateBuiltinWidget<IText>((IObjectWithWidgets)placeholderWidget).Value = "New Item";
            // From this point, Value's predefined values include the suggestions from
            // GetValueExtraPredefinedValues.
            ValueProperty.AddExtraPredefinedValuesHandler(GetValueExtraPredefinedValues);
        }

        private IEnumerable<Property<object>.PredefinedValue> GetValueExtraPredefinedValues(ICustomObject obj)
        {
            ICustomWidget widget = ((IWidget)obj).FindParentWidgetOfType<ButtonGroupDescriptor>();
            ServiceStudio.PluginAPI.Model.IExpression expression = CustomObjectDescriptor<ButtonGroupDescriptor>.Instance.GetVariable(widget);
            // With no parent variable, the name is empty and the type is null, so the filter below
            // drops only suggestions that have an empty display name.
            string variableName = expression?.DisplayValue ?? string.Empty;
            IType type = expression?.Type;
            IEnumerable<Property<object>.PredefinedValue> suggestions = ServiceStudio.PluginAPI.Model.UI.UIProviders.SuggestionsProvider.GetDefaultSuggestionsBasedOnType(obj, type);
            // Leaves out the parent variable itself. Example: the parent Variable displays as
            // "Choice", so a suggestion named "Choice" is removed and the rest are kept.
            return suggestions.Where(val => val.DisplayName != variableName);
        }

        public override string GetWidthDefaultValue(ICustomWidget widget) => String.Empty;

        /// <summary>
        /// Writes to the first text widget in the content placeholder.
        /// </summary>
        public void SetInternalText(ICustomWidget widget, string internalText) => ContentPlaceholder.Get(widget).Widgets.OfType<IText>().FirstOrDefault().Value = internalText;

        public string GetValue(ICustomWidget widget) => ValueProperty.GetExpressionValue(widget);

        public void SetValue(ICustomWidget widget, object value) => ValueProperty.SetValue(widget, value);

        /// <summary>
        /// Does the same ancestor lookup as the suggestion handler. It returns null when there is
        /// no variable expression or when the expression has no type.
        /// </summary>
        private IType GetVariableTypeFromParent(IButtonGroupItem obj)
        {
            ICustomWidget widget = ((IWidget)obj).FindParentWidgetOfType<ButtonGroupDescriptor>();
            ServiceStudio.PluginAPI.Model.IExpression expression = CustomObjectDescriptor<ButtonGroupDescriptor>.Instance.GetVariable(widget);
            return expression?.Type;
        }

        public override bool IsAllowedIn(IModelObject target, bool canReadTargetProperties)
        {
            if (!base.IsAllowedIn(target, canReadTargetProperties))
            {
                return false;
            }
            IPlaceholderWidget placeholder = target as IPlaceholderWidget;
            // The base rules must pass first. After that, the target must be a placeholder whose
            // owning widget uses the ButtonGroupDescriptor singleton.
            return placeholder != null && placeholder.Parent.CustomWidgetDescriptor == CustomObjectDescriptor<ButtonGroupDescriptor>.Instance;
        }

        public IType GetValueType(ICustomWidget widget)
        {
            ServiceStudio.PluginAPI.Model.IExpression expression = ValueProperty.GetExpression(widget);
            return expression?.Type;
        }

        public override string GetHelpUrl(ICustomObject obj) => "30074";

        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName) => "30075";

        /// <summary>
        /// Lists the properties in order: Value, Enabled, Visible, Style.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return ValueProperty;
            yield return EnabledProperty;
            yield return VisibleProperty;
            yield return StyleProperty;
        }

        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            // Updates that arrive before the object is initialized are ignored.
            if (!obj.IsInitialized)
            {
                return;
            }
            IButtonGroupItem itemObject = (IButtonGroupItem)obj;
        }

        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            IButtonGroupItem itemObject = (IButtonGroupItem)obj;
            // Only Value is checked, so other properties never produce messages here.
            switch (property.Name)
            {
                case "Value":
                    ValidateValueProperty(itemObject, (BridaNia.Model.IExpression)value, validationMessageCreator);
                    break;
            }
        }

        /// <summary>
        /// A value with no type always fails; otherwise it takes the kinds a Button Group variable takes
        /// (ButtonGroupDescriptor.CanHandleDrop): no list, dictionary or structure.
        /// </summary>
        private static bool ValidType(BridaNia.Model.IExpression value)
        {
            if (value.Type == null)
            {
                return false;
            }
            var typeKind = value.Type.TypeKind();
            return typeKind != TypeKind.List && typeKind != TypeKind.Dictionary && typeKind != TypeKind.Structure;
        }

        private void ValidateValueProperty(IButtonGroupItem obj, BridaNia.Model.IExpression value, IValidationMessageCreator validationMessageCreator)
        {
            // An empty Value gives no message.
            if (value == null)
            {
                return;
            }
            // The two checks below never both fire. The first needs no parent type, and the second
            // needs one.
            IType variableTypeFromParent = GetVariableTypeFromParent(obj);
            // Without a parent type, Value must be typed and must not be a list, dictionary or
            // structure.
            if (variableTypeFromParent == null && !ValidType(value))
            {
                string helpUrl = GetHelpUrlForProperties(obj, ValueProperty.Name);
                string message = "Invalid Value. Please change the value.";
                validationMessageCreator.CreateErrorMessage("Invalid Data Type", message, helpUrl);
            }
            // There is a mismatch when the feature is enabled and an untyped Value sits under a
            // typed parent, or when both are typed and their kinds differ. Example: a text parent
            // variable with a numeric Value gives the message naming the parent's kind.
            if ((WorkspaceProvider.Features.IsFeatureEnabled("518a8456-7eb6-51f5-b835-11f537508856") && value.Type == null && variableTypeFromParent != null) || (variableTypeFromParent != null && value.Type != null && variableTypeFromParent.TypeKind != value.Type.TypeKind()))
            {
                string helpUrl2 = GetHelpUrlForProperties(obj, ValueProperty.Name);
                string message2 = "Invalid Value. The Value needs to be of type '" + variableTypeFromParent.TypeKind.ToString() + "' as the parent Button Group Variable. Please change the value.";
                validationMessageCreator.CreateErrorMessage("Invalid Data Type", message2, helpUrl2);
            }
        }

        public override IEnumerable<RuntimeProperty> RuntimeProperties => base.RuntimeProperties;
        public override IEnumerable<Event> Events => base.Events;
        /// <summary>
        /// The item adds no validation properties and doesn't gather its children's validation.
        /// </summary>
        public override bool HasValidationProperties => false;
        public override bool IsValidationAggregator => false;
        public override IEnumerable<Placeholder> Placeholders
        {
            get { yield return ContentPlaceholder; }
        }

        public override string GetDefaultPropertyName(ICustomObject obj) => "Value";

        /// <summary>
        /// Width and left and top margins aren't offered, which matches the empty width default
        /// above.
        /// </summary>
        public override bool SupportsWidth => false;
        public override bool SupportsMarginLeft => false;
        public override bool SupportsMarginTop => false;

        protected override IWidgetRenderingDefinition CreateRenderingDefinition() => new RenderingDefinition(this);

        /// <summary>
        /// These private overloads cast to ICustomObject so that calls with an IButtonGroupItem
        /// reach the public overrides.
        /// </summary>
        private string GetHelpUrl(IButtonGroupItem obj) => GetHelpUrl((ICustomObject)obj);
        private string GetHelpUrlForProperties(IButtonGroupItem obj, string propertyName) => GetHelpUrlForProperties((ICustomObject)obj, propertyName);
        public override Type ConcreteInterfaceType => typeof(IButtonGroupItem);
        public override Type ConcreteClassType => typeof(ButtonGroupItem);
        /// <summary>
        /// The eSpace tree tab comes from the ButtonGroupItem kind.
        /// </summary>
        public override string GetESpaceTab() => ButtonGroupItem.Kind.Instance.ESpaceTreeTab;
    }
}

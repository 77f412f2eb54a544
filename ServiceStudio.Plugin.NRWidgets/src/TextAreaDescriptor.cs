/*
 * Describes the multi-line text input widget to the designer by declaring its properties, runtime
 * properties, event, rendering definition and drag-and-drop handling, and binds them to the
 * ITextArea model type. When the Variable property changes, OnPropertyUpdate routes into
 * OnVariablePropertyUpdated, which renames the widget after the bound input and then calls
 * SetMandatoryAndMaxLength to copy the bound structure field's mandatory flag and length onto the
 * widget. ValidateProperty checks that the bound value is Text. Validate compares the widget's
 * Mandatory and MaxLength with the bound field and emits coherence suggestions instead of changing
 * anything. Dropping a Text screen data element fills Variable with that element's expression.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.Plugin.NRWidgets
{
    [CustomObject("{06270011-15c2-3426-356a-b622e082e283}")]
    [CustomServiceStudioObject(DisplayName = "Text Area",
            Description = "Multi-line field allowing the user to input data.",
            Icon = "TextArea.ico", IsShownInTools = true,
            NameIsOptional = false, DefaultName = "TextArea")]
    internal sealed class TextAreaDescriptor : CustomWidgetDescriptor<TextAreaDescriptor>, IGenericInputWidgetDescriptor, IUIDropHandler<IStructureType>, IUIDropHandler<IStructureField>,
        IUIDropHandler<IScreenDataElement>, IUIDropHandler<IContentNode>, IUIDropHandler<IExternalURL>, IUIDropHandler<IScreenClientSideAction>, IUIDropHandler<IGlobalClientSideAction>, IUIDropHandler<BridaNia.Model.UI.IImageSignature>, IUIDropHandler<IDraggedFiles>, IUIDropHandler<IReferenceAction>,
        IInteractiveWidgetDescriptor
    {
        /// <summary>
        /// Property definitions are yielded in this order. The first group covers data and behavior
        /// (bound variable, prompt, length, lines, mandatory, enabled), and the second covers
        /// layout and style.
        /// </summary>
        protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
        {
            yield return VariableProperty;
            yield return PromptProperty;
            yield return MaxLengthProperty;
            yield return TextLinesProperty;
            yield return MandatoryProperty;
            yield return EnabledProperty;

            yield return WidthProperty;
            yield return MarginTopProperty;
            yield return MarginLeftProperty;
            yield return StyleProperty;

        }

        /// <summary>
        /// Only the Variable property has update logic, and every other property name falls through
        /// the switch. Objects that are not yet initialized are skipped, so loading a widget
        /// neither renames it nor overwrites its Mandatory and MaxLength.
        /// </summary>
        public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
        {
            if (!obj.IsInitialized)
                return;

            // An object that is not an ITextArea throws InvalidCastException at this cast.
            ITextArea instance = (ITextArea)obj;

            switch (property.Name)
            {

                case "Variable":
                    OnVariablePropertyUpdated(instance, (BridaNia.Model.IExpression)value, reason);
                    break;

            }
        }

        /// <summary>
        /// As in OnPropertyUpdate, only Variable is handled here, in this case to check its type.
        /// Unlike OnPropertyUpdate, there is no IsInitialized guard.
        /// </summary>
        public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
        {
            ITextArea instance = (ITextArea)obj;

            switch (property.Name)
            {

                case "Variable":
                    ValidateVariableProperty(instance, (BridaNia.Model.IExpression)value, validationMessageCreator);
                    break;

            }
        }

        /// <summary>
        /// The bound variable accepts only PropertyType.Text. Its name string is the case label
        /// matched in OnPropertyUpdate and ValidateProperty, so the two must stay equal for that
        /// logic to run.
        /// </summary>
        public static readonly VariableProperty VariableProperty =
                    new VariableProperty(
                        "Variable",
                        "Variable",
                        new PropertyType[] { PropertyType.Text },
                        "Holds the value entered by the user.",
                        true,
                        "",
                        true, true);

        public static readonly ExpressionProperty<string> PromptProperty =
                    new ExpressionProperty<string>(
                        "Prompt",
                        "Prompt",
                        PropertyType.Text,
                        "Text hint that describes the expected value for the input. Hides when the field has focus or is no longer empty.",
                        null,
                        false,
                        "",
                        true, true);

        /// <summary>
        /// SetMandatoryAndMaxLength overwrites this value from the bound field's Length, and
        /// Validate compares it against that Length.
        /// </summary>
        public static readonly IntegerProperty MaxLengthProperty =
                    new IntegerProperty(
                        "MaxLength",
                        "Max. Length",
                        "Maximum number of characters allowed.",
                        false,
                        "",
                        500,
                        1,
                        Int32.MaxValue, true);

        public static readonly IntegerProperty TextLinesProperty =
                    new IntegerProperty(
                        "TextLines",
                        "Text Lines",
                        "Line-height of the widget.",
                        true,
                        "",
                        3,
                        1,
                        Int32.MaxValue, true, true);




        /// <summary>
        /// Both SetMandatoryAndMaxLength and Validate read this through AsBoolean. When that result
        /// is null, neither method syncs or checks anything against the bound field.
        /// </summary>
        public static readonly ExpressionProperty<bool> MandatoryProperty =
                    new ExpressionProperty<bool>(
                        "Mandatory",
                        "Mandatory",
                        PropertyType.Boolean,
                        "Boolean literal or expression that defines if the widget is required.",
                        false,
                        true,
                        "",
                        true, true);

        public static readonly ExpressionProperty<bool> EnabledProperty =
                    new ExpressionProperty<bool>(
                        "Enabled",
                        "Enabled",
                        PropertyType.Boolean,
                        "Boolean literal or expression that defines if the widget is editable.",
                        true,
                        false,
                        "",
                        true);

        public static readonly BuiltInProperty WidthProperty =
                    new BuiltInProperty(
                        "Width",
                        "", false);

        public static readonly BuiltInProperty MarginTopProperty =
                    new BuiltInProperty(
                        "MarginTop",
                        "", false);

        public static readonly BuiltInProperty MarginLeftProperty =
                    new BuiltInProperty(
                        "MarginLeft",
                        "", false);

        public static readonly StyleProperty StyleProperty =
                    new StyleProperty(
                        "Style",
                        "Style Classes",
        "\"form-control\"",
                        "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.",
                        "",
                        true, true);

        /////////////// Runtimes

        /////////// Events

        public override IEnumerable<RuntimeProperty> RuntimeProperties
        {

            get
            {
                // Valid and ValidationMessage are the values the widget exposes at runtime, in
                // line with HasValidationProperties returning true.
                yield return ValidRuntimeProperty;
                yield return ValidationMessageRuntimeProperty;

            }

        }

        internal static readonly RuntimeProperty ValidRuntimeProperty =
        new RuntimeProperty(
            "Valid",
            "",
            false,
            TypeKind.Boolean);

        internal static readonly RuntimeProperty ValidationMessageRuntimeProperty =
        new RuntimeProperty(
            "ValidationMessage",
            "",
            false,
            TypeKind.Text);


        public override IEnumerable<Event> Events
        {
            get
            {
                yield return OnChangeEvent;
            }
        }

        /// <summary>
        /// OnChange is the only event this widget declares.
        /// </summary>
        internal static readonly Event OnChangeEvent =
        new Event(
            "OnChange",
            "On Change",
            false,
            "Screen action to be executed or a screen to navigate to when the value of the element changes.");

        public override bool HasValidationProperties
        {
            get
            {
                return true;
            }
        }

        public override bool IsValidationAggregator
        {
            get
            {
                // The widget takes part in validation through its own runtime properties but is
                // not declared an aggregator of other widgets.
                return false;
            }
        }

        public override IEnumerable<Placeholder> Placeholders
        {
            get
            {
                // Base placeholders are passed through unchanged, and the text area adds none of
                // its own.
                foreach (Placeholder placeholder in base.Placeholders)
                    yield return placeholder;

            }
        }

        public override string GetDefaultPropertyName(ICustomObject obj)
        {
            // Variable is the default property, which is the same one that drops fill and that the
            // update logic reacts to.
            return "Variable";
        }

        ///////////// Rendering Definition

        protected override IWidgetRenderingDefinition CreateRenderingDefinition()
        {
            return new RenderingDefinition(this);
        }

        /// <summary>
        /// Rendering uses the ITextAreaSignature view of the widget through the shared base class,
        /// with no rendering behavior overridden here.
        /// </summary>
        private class RenderingDefinition : AbstractRenderingDefinition<ITextAreaSignature>
        {
            public RenderingDefinition(TextAreaDescriptor owner) : base(owner)
            {
            }
        }

        public override Type ConcreteInterfaceType
        {
            get
            {
                // ITextArea is the interface type that OnPropertyUpdate and ValidateProperty cast
                // objects to.
                return typeof(ITextArea);
            }
        }


        public override Type ConcreteClassType
        {
            get
            {
                return typeof(TextArea);
            }
        }

        private string GetHelpUrl(ITextArea obj)
        {
            string helpUrl = base.GetHelpUrl((ICustomObject)obj);
            return helpUrl;
        }

        private string GetHelpUrlForProperties(ITextArea obj, string propertyName)
        {
            string helpUrlProps = base.GetHelpUrlForProperties((ICustomObject)obj, propertyName);
            return helpUrlProps;
        }

        public override string GetESpaceTab()
        {
            return TextArea.Kind.Instance.ESpaceTreeTab;
        }

        /////////// Drag Drop Handler

        public override DropFeedback CanHandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            // Only the first dropped element is examined. A null return means the drop is not
            // offered, which happens when that element has no type or its kind is not Text.
            IScreenDataElement droppedScreenDataElement = dropParameters.ObjectsToDrop.First();

            if (droppedScreenDataElement.Type != null && droppedScreenDataElement.Type.TypeKind == BridaNia.Model.Plugins.TypeKind.Text)
                return new DropFeedback(this.GetIcon(), droppedScreenDataElement.Name);

            return null;
        }

        public override DropFeedback HandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
        {
            IScreenDataElement droppedScreenDataElement = dropParameters.ObjectsToDrop.First();
            ICustomWidget created = dropParameters.WidgetHandlingDrop;
            // Variable is set to the dropped element's expression text as seen from the widget
            // handling the drop. The returned feedback carries that widget.
            TextAreaDescriptor.VariableProperty.SetValue(created, droppedScreenDataElement.GetExpressionText(created));
            return new DropFeedback(this.GetIcon(), "Dropped variable", created);
        }

        ////////// Logic

        private void OnVariablePropertyUpdated(ITextArea obj, BridaNia.Model.IExpression value, UpdateReason reason)
        {
            // Updates with reason ChangingProperty are ignored, so renaming and the
            // mandatory/length sync run only for other update reasons.
            if (reason == UpdateReason.ChangingProperty)
                return;

            // An unset or untyped expression leaves the name, Mandatory and MaxLength unchanged.
            if (value is null || value.Type is null)
                return;

            string newName = value.GetNameForInput();
            if (!newName.IsEmpty())
            {
                // For example, if GetDisplayName returns D and the input name is Email, the widget
                // becomes D_Email. An empty input name keeps the current name but still reaches
                // the sync below.
                obj.Name = GetDisplayName() + "_" + newName;
            }

            SetMandatoryAndMaxLength(obj, value);
        }

        private void ValidateVariableProperty(ITextArea obj, BridaNia.Model.IExpression value, IValidationMessageCreator validationMessageCreator)
        {
            if (value is null || value.Type is null)
                return;

            // Any type kind other than Text produces an invalid-types message, which is the same
            // Text restriction that CanHandleDrop applies.
            if (value.Type.TypeKind() != BridaNia.Model.Plugins.TypeKind.Text)
                validationMessageCreator.CreateInvalidTypesMessage(BridaNia.Model.Plugins.TypeKind.Text, value.Type);

        }

        /// <summary>
        /// Copies settings only when the variable resolves to an IStructureField and Mandatory
        /// reduces to a boolean. The flag changes only on disagreement: a mandatory field with a
        /// non-mandatory widget sets true, and an optional field with a mandatory widget sets
        /// false. MaxLength is replaced whenever the field has a Length, so a field with Length 50
        /// sets MaxLength to 50 whatever it was before.
        /// </summary>
        private void SetMandatoryAndMaxLength(ITextArea widget, BridaNia.Model.IExpression variable)
        {
            BridaNia.Model.IExpression mandatoryExpression = widget.Mandatory;
            bool? mandatoryValue = mandatoryExpression?.AsBoolean();

            if (variable is not null && variable.Type is not null)
            {
                IStructureField inputStruct = variable.GetAssociatedObject() as IStructureField;
                if (inputStruct != null && mandatoryValue != null)
                {
                    if (inputStruct.IsMandatory && mandatoryValue.Value == false)
                        widget.SetMandatory(true);
                    else if (inputStruct.IsMandatory == false && mandatoryValue.Value == true)
                        widget.SetMandatory(false);

                    if (inputStruct.Length != null)
                        widget.MaxLength = inputStruct.Length;
                }
            }
        }

        /// <summary>
        /// Reads the same Variable and Mandatory properties as SetMandatoryAndMaxLength but only
        /// reports through suggestions. A mandatory field bound to a non-mandatory widget is
        /// reported, while an optional field bound to a mandatory widget produces no message.
        /// </summary>
        protected override void Validate(ICustomWidget widget, IValidationMessageCreator validationMessageCreator)
        {
            ServiceStudio.PluginAPI.Model.IExpression variableExpression = TextAreaDescriptor.VariableProperty.GetExpression(widget);
            ServiceStudio.PluginAPI.Model.IExpression mandatoryExpression = TextAreaDescriptor.MandatoryProperty.GetExpression(widget);
            bool? mandatoryValue = mandatoryExpression?.AsBoolean();

            if (variableExpression is not null && variableExpression.Type is not null)
            {
                IStructureField inputStruct = variableExpression.GetAssociatedObject() as IStructureField;
                if (inputStruct != null && mandatoryValue != null)
                {
                    // The field's parent is cast to IModelObjectWithName to get its name for the
                    // messages. A parent without that interface throws InvalidCastException.
                    var parent = (IModelObjectWithName)inputStruct.GetParent();
                    // Text Area is not mandatory, but the bound field is
                    if (inputStruct.IsMandatory && mandatoryValue.Value == false)
                        validationMessageCreator.CreateMandatoryMessageCoherenceSuggestion(widget.Name, parent.Name, inputStruct.Name);

                    // For example, MaxLength 500 against a field Length of 100 yields a suggestion
                    // quoting both numbers. Equal values, or a null on either side, yield none.
                    int? maxLengthValue = TextAreaDescriptor.MaxLengthProperty.GetValue(widget);
                    if (inputStruct != null && inputStruct.Length != null && maxLengthValue != null && inputStruct.Length != maxLengthValue)
                        validationMessageCreator.CreateMaxLengthCoherenceSuggestion(widget.Name, maxLengthValue.Value, parent.Name, inputStruct.Name, inputStruct.Length.Value);
                }
            }
        }
        /// <summary>
        /// These public overrides return fixed identifiers whatever the object or property name.
        /// The private ITextArea overloads above call the base versions instead.
        /// </summary>
        public override string GetHelpUrl(ICustomObject obj)
        {
            return "30013";
        }
        public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
        {
            string helpUrlProps = "30035";
            return helpUrlProps;
        }
    }
}

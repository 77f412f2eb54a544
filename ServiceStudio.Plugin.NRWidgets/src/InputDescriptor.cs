/*
 * Defines an input widget for a visual designer: its design-time properties, its runtime
 * properties, its change event, and its reactions to edits, drops and renames. A change to
 * Variable goes from OnPropertyUpdate to OnVariablePropertyUpdated. That handler derives an input
 * type from the variable's type kind, refines it to Password or Search from words in the variable
 * text, names the widget after the variable, and copies the mandatory flag and length from a bound
 * structure field. AsHtmlType, AsType and AsPrimitiveHtmlType translate between type kinds and
 * input types. ValidateProperty and Validate use them to compare the chosen type, the mandatory
 * flag and the max length against the variable. Drops and renames feed into the same type-setting
 * path through SetInputTypeWhenNeeded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using InputType = ServiceStudio.Plugin.NRWidgets.Enumerations.InputType;
using Type = System.Type;


namespace ServiceStudio.Plugin.NRWidgets
{
  /// <summary>
  /// The attributes give the descriptor a fixed identifier and its toolbox metadata. NameIsOptional
  /// = false means every instance carries a name, which OnVariablePropertyUpdated may rebuild from
  /// the display name.
  /// </summary>
  [CustomObject("{46d88716-84de-bda2-d464-d0a979548640}")]
  [CustomServiceStudioObject(DisplayName = "Input",
                             Description = "Field allowing the user to input data.",
                             Icon = "Input.ico",
                             IsShownInTools = true,
                             NameIsOptional = false,
                             DefaultName = "Input")]
  internal sealed class InputDescriptor : CustomWidgetDescriptor<InputDescriptor>, IInputWidgetDescriptor, IGenericInputWidgetDescriptor
  {
    // The properties in the constructor form of the plugin API (as TextAreaDescriptor builds them); the names are the
    // ones OnPropertyUpdate and ValidateProperty switch on.
    public static readonly VariableProperty VariableProperty =
      new VariableProperty(
        "Variable",
        "Variable",
        new PropertyType[] { PropertyType.Text, PropertyType.Integer, PropertyType.LongInteger, PropertyType.Decimal, PropertyType.Currency, PropertyType.Email, PropertyType.PhoneNumber, PropertyType.Date, PropertyType.Time, PropertyType.DateTime },
        "Variable associated with the input.",
        true);
    public static readonly ExpressionProperty<string> PromptProperty =
      new ExpressionProperty<string>(
        "Prompt",
        "Currency Prompt",
        PropertyType.Text,
        "Text for the input placeholder. When using a variable based on Currency Amount, the currency unit of the Prompt variable will be used in the widget.");
    /// <summary>
    /// Defaults to Text. SetInputTypeWhenNeeded and both explicit SetInputType overloads write it.
    /// PropertyIsVisible and TryGetTypeKindForProperty read it back.
    /// </summary>
    public static readonly EnumProperty<InputType> InputTypeProperty =
      new EnumProperty<InputType>(
        "InputType",
        "Input Type",
        InputType.Text,
        "Use Text for generic text input or\nTime for a time picker\nDate for date selection using a calendar\nDate-time stores both date and time.\nEmail and Phone input types are checked by the browser.\nNumber is a number input which uses browser native rendering.\nSearch adds a 'Clear selection' button.");
    /// <summary>
    /// Hidden by PropertyIsVisible for Number, Date, Datetime and Time. OnInputTypePropertyUpdated
    /// clears it when it becomes hidden.
    /// </summary>
    public static readonly IntegerProperty MaxLengthProperty =
      new IntegerProperty(
        "MaxLength",
        "Max Length",
        "Maximum number of characters (or rows) that the user may enter.");
    /// <summary>
    /// Defaults to false. SetMandatoryAndMaxLength and Validate compare it with the IsMandatory
    /// flag of the bound structure field, but only when it evaluates to a literal boolean.
    /// </summary>
    public static readonly ExpressionProperty<bool> MandatoryProperty =
      new ExpressionProperty<bool>(
        "Mandatory",
        "Mandatory",
        PropertyType.Boolean,
        "If set to true the user must input a value otherwise an error message will be shown.",
        false);
    public static readonly ExpressionProperty<bool> EnabledProperty =
      new ExpressionProperty<bool>(
        "Enabled",
        "Enabled",
        PropertyType.Boolean,
        "Mark this input as editable.",
        true);
    public static readonly BuiltInProperty WidthProperty = new BuiltInProperty("Width", "", false);
    public static readonly BuiltInProperty MarginTopProperty = new BuiltInProperty("MarginTop", "", false);
    public static readonly BuiltInProperty MarginLeftProperty = new BuiltInProperty("MarginLeft", "", false);
    public static readonly StyleProperty StyleProperty = new StyleProperty("Style", "Style Classes", "", "", "Style");

    /// <summary>
    /// Valid and ValidationMessage are exposed through RuntimeProperties, in line with
    /// HasValidationProperties returning true.
    /// </summary>
    internal static readonly RuntimeProperty ValidRuntimeProperty =
      new RuntimeProperty("Valid", "Is the widget's value valid.", false, TypeKind.Boolean);

    internal static readonly RuntimeProperty ValidationMessageRuntimeProperty =
      new RuntimeProperty("ValidationMessage", "Validation message shown when mandatory validation fails.", false, TypeKind.Text);

    internal static readonly Event OnChangeEvent =
      new Event(
        "OnChange",
        "On Change",
        false,
        "Screen action to be executed or a screen to navigate to when the value of the element changes.");

    /// <summary>
    /// Extended-property key that CustomizeExtendedProperties looks up with a case-sensitive
    /// comparison.
    /// </summary>
    private const string ShowDefaultValueAttributeName = "show-default-value";

    /// <summary>
    /// Yields the ten design-time properties. The runtime properties and the OnChange event are
    /// exposed separately through RuntimeProperties and Events.
    /// </summary>
    protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
    {
      yield return VariableProperty;
      yield return PromptProperty;
      yield return InputTypeProperty;
      yield return MaxLengthProperty;
      yield return MandatoryProperty;
      yield return EnabledProperty;
      yield return WidthProperty;
      yield return MarginTopProperty;
      yield return MarginLeftProperty;
      yield return StyleProperty;
    }


    #region Callbacks

    /// <summary>
    /// Dispatches on the property name, and only Variable and InputType have handlers. The value is
    /// cast per case, so Variable must arrive as an expression and InputType as the enum.
    /// </summary>
    public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
    {
      // nothing can be initialized in the widget at this point
      if (obj.IsInitialized == false)
      {
        return;
      }
      // The cast matches ConcreteInterfaceType, so the object handed in is expected to be the
      // IInput widget this descriptor describes.
      var widget = (IInput)obj;
      
      switch(property.Name)
      {
        case "Variable":
          OnVariablePropertyUpdated(widget, (BridaNia.Model.IExpression)value, reason);
          break;
        case "InputType":
          OnInputTypePropertyUpdated(widget, (InputType)value, reason);
          break;
      }
    }

    /// <summary>
    /// Only InputType is validated here. Unlike OnPropertyUpdate, there is no IsInitialized check
    /// before the cast.
    /// </summary>
    public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
    {
      var widget = (IInput)obj;

      switch(property.Name)
      {
        case "InputType":
          ValidateInputTypeProperty(widget, (InputType)value, validationMessageCreator);
          break;
      }
    }

    private void OnVariablePropertyUpdated(IInput obj, BridaNia.Model.IExpression value, UpdateReason reason)
    {
      // During initialization the stored type, name, mandatory flag and length are left as they
      // are, so only later edits trigger the derivation below.
      if (reason == UpdateReason.Initialization)
      {
        return;
      }
      // A variable with no resolved type gives nothing to derive from, so the widget is left
      // unchanged.
      if(value == null || value.Type == null)
      {
        return;
      }

      // For example, an Integer or Currency variable gives Number and a Date variable gives Date.
      // Any kind not listed in AsHtmlType, such as Text or Boolean, falls back to Text.
      InputType htmlType = AsHtmlType(value.Type.TypeKind());

      var variableText = value.Text;
      // The name checks only refine a Text result, and the password test runs first.
      // "UserPassword" gives Password and "PasswordFilter" also gives Password. "SearchKeyword"
      // gives Search. "pwd" must be the whole text, so "mypwd" stays Text.
      if (htmlType == InputType.Text && !string.IsNullOrEmpty(variableText))
      {
        variableText = variableText.ToLower();
        if (variableText.IndexOf("password", StringComparison.InvariantCultureIgnoreCase) >= 0 ||
            variableText.Equals("pwd", StringComparison.InvariantCultureIgnoreCase))
        {
          htmlType = InputType.Password;
        }
        else if (variableText.IndexOf("search", StringComparison.InvariantCultureIgnoreCase) >= 0 ||
                 variableText.IndexOf("keyword", StringComparison.InvariantCultureIgnoreCase) >= 0
                 || variableText.IndexOf("filter", StringComparison.InvariantCultureIgnoreCase) >= 0)
        {
          htmlType = InputType.Search;
        }
      }

      // Because Password and Search both reduce to Text, a derived Text leaves a user's earlier
      // Password or Search choice in place.
      SetInputTypeWhenNeeded(obj, htmlType);

      var nameForInput = value.GetNameForInput();
      // The widget is renamed only while it is unnamed or still carries the display name plus
      // optional digits. For example, "Input2" bound to a name "Email" becomes display name +
      // "_Email", while a user-chosen name such as "EmailBox" is kept.
      if (!nameForInput.IsEmpty())
      {
        if (obj.Name.IsEmpty() || obj.Name.WithoutTrailingDigits() == this.GetDisplayName())
        {
          obj.Name = this.GetDisplayName() + "_" + nameForInput;
        }
      }

      // Runs last, after the type and name, and only has an effect for variables bound to a
      // structure field.
      SetMandatoryAndMaxLength(obj, value);
    }

    /// <summary>
    /// When the new type hides MaxLength (Number, Date, Datetime, Time), the stored length is
    /// cleared so a value the user can no longer see or edit does not stay on the widget.
    /// </summary>
    private void OnInputTypePropertyUpdated(IInput obj, InputType value, UpdateReason reason)
    {
      if (reason == UpdateReason.Initialization)
      {
        return;
      }

      if (!this.PropertyIsVisible((ServiceStudio.PluginAPI.Model.ICustomObject)obj, MaxLengthProperty))
      {
        obj.MaxLength = null;
      }
    }

    /// <summary>
    /// Reduces the chosen type to its primitive form and compares it with the type derived from the
    /// variable. AsHtmlType never returns Password or Search, so that side is already primitive.
    /// Example: an Integer variable with Search gives Text against Number, a mismatch. A Text
    /// variable with Password matches.
    /// </summary>
    private void ValidateInputTypeProperty(IInput obj, InputType value, IValidationMessageCreator validationMessageCreator)
    {
      BridaNia.Model.IExpression variable = obj.Variable;
      if (variable != null && variable.Type != null)
      {
        InputType inputType = AsHtmlType(variable.Type.TypeKind());

        if (AsPrimitiveHtmlType(value) != inputType)
        {
          var warningDescription = "Input type is a " + InputTypeProperty.GetDisplayValueFor(value) + " but it should be " + InputTypeProperty.GetDisplayValueFor(inputType) + " to match " + variable.Text;
          var url = GetHelpUrlForProperties(obj, VariableProperty.Name);
          // Choosing plain Text for a typed variable, such as a Date, is reported as a warning.
          // Any other mismatched type, such as Email on a Number variable, is reported as an
          // error.
          if (value == InputType.Text)  {
            validationMessageCreator.CreateWarningMessage("Input Type Mismatch", warningDescription, url);
          } else {
            validationMessageCreator.CreateErrorMessage("Input Type Mismatch", warningDescription, url);
          }
        }
      }
    }
    #endregion

    #region Widget properties/events

    public sealed override IEnumerable<RuntimeProperty> RuntimeProperties
    {
      get
      {
        yield return ValidRuntimeProperty;
        yield return ValidationMessageRuntimeProperty;
      }
    }

    public sealed override IEnumerable<Event> Events
    {
      get { yield return OnChangeEvent; }
    }

    public sealed override bool HasValidationProperties => true;

    public sealed override bool IsValidationAggregator => false;

    public sealed override IEnumerable<Placeholder> Placeholders => base.Placeholders;

    /// <summary>
    /// Names the property picked by default, which must match VariableProperty's name "Variable".
    /// </summary>
    public sealed override string GetDefaultPropertyName(ICustomObject obj)
    {
      return "Variable";
    }
    #endregion

    #region Descriptors

    protected sealed override IWidgetRenderingDefinition CreateRenderingDefinition()
    {
      return new RenderingDefinition(this);
    }

    /// <summary>
    /// The cast to ICustomObject selects the public override. Without it the call would resolve
    /// back to this same IInput overload and recurse.
    /// </summary>
    private string GetHelpUrl(IInput obj)
    {
      return GetHelpUrl((ICustomObject)obj);
    }

    /// <summary>
    /// Used by ValidateInputTypeProperty. As above, the cast selects the ICustomObject overload
    /// rather than this one.
    /// </summary>
    private string GetHelpUrlForProperties(IInput obj, string propertyName)
    {
      return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
    }

    #region RenderingDefinition

    /// <summary>
    /// Declared with new because it hides an inherited member of the same name.
    /// </summary>
    private new class RenderingDefinition : AbstractRenderingDefinition<IInputSignature>
    {

      public RenderingDefinition(InputDescriptor owner) : base(owner)
      {
      }

      /// <summary>
      /// Starts from the base attributes and adjusts only show-default-value. If the first extended
      /// property with that key has text that Boolean.TryParse rejects, such as "yes" or a missing
      /// value, the rendered attribute is forced to "false". "True" or "false" in any letter case
      /// is left as the base produced it.
      /// </summary>
      protected override IDictionary<string, string> CustomizeExtendedProperties(IInputSignature widget)
      {
        var result = base.CustomizeExtendedProperties(widget);

        BridaNia.Model.IExtendedPropertySignature showDefaultExtendedProperty = widget.ExtendedProperties.FirstOrDefault( extendedProp => extendedProp.Property == ShowDefaultValueAttributeName);
        if (showDefaultExtendedProperty != null)
        {
          bool showDefaultValue;
          //  if the extended property is not a boolean the default rendering will be use. Unecessary validations will take place.
          bool isBool = Boolean.TryParse(showDefaultExtendedProperty.Value?.Text, out showDefaultValue);
          if (isBool == false)
          {
            result[ShowDefaultValueAttributeName] = "false";
          }
        }

        return result;
      }
    }
    #endregion

    /// <summary>
    /// The callbacks cast objects to IInput and IInputSignature, consistent with this interface and
    /// the concrete Input class below.
    /// </summary>
    public override Type ConcreteInterfaceType => typeof(IInput);

    public override Type ConcreteClassType => typeof(Input);
    #endregion

    public sealed override string GetESpaceTab()
    {
      return Input.Kind.Instance.ESpaceTreeTab;
    }

    /// <summary>
    /// Registration happens in the constructor, so the widget factory can reach the descriptor
    /// through IInputWidgetDescriptor as soon as an instance exists.
    /// </summary>
    public InputDescriptor()
    {
      ServiceStudio.PluginAPI.Model.UI.UIProviders.WidgetFactory.RegisterImplementation<IInputWidgetDescriptor>(this);
    }

    /// <summary>
    /// The explicit interface members return the same static property instances declared above.
    /// </summary>
    ExpressionProperty<string> IInputWidgetDescriptor.PromptProperty => PromptProperty;

    IntegerProperty IInputWidgetDescriptor.MaxLengthProperty => MaxLengthProperty;

    ExpressionProperty<bool> IInputWidgetDescriptor.EnabledProperty => EnabledProperty;

    /// <summary>
    /// Translates the shared built-in input type to this widget's enum and writes it through
    /// InputTypeProperty onto the generic widget passed in. Currency becomes Number. Any value not
    /// listed keeps the initial Text.
    /// </summary>
    void IInputWidgetDescriptor.SetInputType(ICustomWidget widget, global::ServiceStudio.PluginAPI.Descriptors.Builtin.InputType inputType)
    {
      InputType type = InputType.Text;
      switch (inputType)
      {
        case global::ServiceStudio.PluginAPI.Descriptors.Builtin.InputType.Date:
          type = InputType.Datetime;
          break;

        case global::ServiceStudio.PluginAPI.Descriptors.Builtin.InputType.Phone:
          type = InputType.Phone;
          break;

        case global::ServiceStudio.PluginAPI.Descriptors.Builtin.InputType.Password:
          type = InputType.Password;
          break;

        case global::ServiceStudio.PluginAPI.Descriptors.Builtin.InputType.Number:
          type = InputType.Number;
          break;

        case global::ServiceStudio.PluginAPI.Descriptors.Builtin.InputType.Time:
          type = InputType.Time;
          break;

        case global::ServiceStudio.PluginAPI.Descriptors.Builtin.InputType.Currency:
          type = InputType.Number;
          break;

        case global::ServiceStudio.PluginAPI.Descriptors.Builtin.InputType.Email:
          type = InputType.Email;
          break;

        case global::ServiceStudio.PluginAPI.Descriptors.Builtin.InputType.Search:
          type = InputType.Search;
          break;

        case global::ServiceStudio.PluginAPI.Descriptors.Builtin.InputType.Text:
          type = InputType.Text;
          break;
      }
      InputTypeProperty.SetValue(widget, type);
    }

    /// <summary>
    /// Both help overrides return fixed identifiers that do not depend on the object or the
    /// property name.
    /// </summary>
    public override string GetHelpUrl(ICustomObject obj)
    {
      return "30012";
    }

    public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
    {
      return "30034";
    }

    /// <summary>
    /// Uses the same mapping as variable binding, so for example LongInteger gives Number and
    /// Boolean gives Text.
    /// </summary>
    void IInputWidgetDescriptor.SetInputType(ICustomWidget widget, TypeKind typeKind)
    {
      InputTypeProperty.SetValue(widget, AsHtmlType(typeKind));
    }

    public override string GetWidthDefaultValue(ICustomWidget widget)
    {
      return "(fill parent)";
    }

    /// <summary>
    /// Overwrites the current type when it is still Default, or when the primitive forms differ.
    /// Current Text with derived Number is replaced. Current Search with derived Password is kept,
    /// because both reduce to Text.
    /// </summary>
    private static void SetInputTypeWhenNeeded(IInput widget, InputType htmlType)
    {
      var widgetInputType = widget.InputType;
      if (widgetInputType == InputType.Default || AsPrimitiveHtmlType(htmlType) != AsPrimitiveHtmlType(widgetInputType))
      {
        widget.InputType = htmlType;
      }
    }

    public override void OnBeforeNameChange(ICustomObject widget, string oldName, string newName)
    {
      // The base handler runs first, before any type is inferred from the new name.
      base.OnBeforeNameChange(widget, oldName, newName);
      var oldWithoutTrailingDigits = oldName.WithoutTrailingDigits();
      var newWithoutTrailingDigits = newName.WithoutTrailingDigits();
      // It's possible that multiple NRInput widgets are created without a type change in between
      // That's fine, however it will allow for each subsequent Input widget from the same type being created to inherit the type from before.
      if (widget.IsInitialized && oldWithoutTrailingDigits != null && newWithoutTrailingDigits != null && !(oldWithoutTrailingDigits.Contains(newWithoutTrailingDigits)) && !(newWithoutTrailingDigits.Contains(oldWithoutTrailingDigits)))
      {
        // The type kind is inferred from the new name alone and then goes through the same
        // primitive-form check, so a Password or Search choice survives a rename that suggests
        // Text.
        var inputType = AsHtmlType(ServiceStudio.PluginAPI.Model.UI.ModelExtensions.GetBasicTypeKindForName(newName));
        SetInputTypeWhenNeeded((IInput)widget, inputType);
      }
    }

    /// <summary>
    /// Many-to-one mapping: the four numeric kinds all become Number, and every unlisted kind
    /// becomes Text.
    /// </summary>
    private static InputType AsHtmlType(TypeKind typeKind)
    {
      switch (typeKind)
      {
        case TypeKind.Date:
          return InputType.Date;
        case TypeKind.DateTime:
          return InputType.Datetime;
        case TypeKind.Email:
          return InputType.Email;
        case TypeKind.PhoneNumber:
          return InputType.Phone;
        case TypeKind.Time:
          return InputType.Time;
        case TypeKind.Currency:
        case TypeKind.Decimal:
        case TypeKind.Integer:
        case TypeKind.LongInteger:
          return InputType.Number;
      }

      return InputType.Text;
    }

    /// <summary>
    /// Reverse mapping used by TryGetTypeKindForProperty. Number always gives Integer, so Decimal
    /// and Currency are not recovered. Password, Search, Text and Default all give Text.
    /// </summary>
    private static TypeKind AsType(InputType htmlType)
    {
      switch (htmlType)
      {
        case InputType.Number:
          return TypeKind.Integer;
        case InputType.Datetime:
          return TypeKind.DateTime;
        case InputType.Phone:
          return TypeKind.PhoneNumber;
        case InputType.Email:
          return TypeKind.Email;
        case InputType.Date:
          return TypeKind.Date;
        case InputType.Time:
          return TypeKind.Time;
      }

      return TypeKind.Text;
    }

    /// <summary>
    /// Password and Search are text inputs with different presentation, so comparisons treat them
    /// as Text. Every other value is returned unchanged.
    /// </summary>
    private static InputType AsPrimitiveHtmlType(InputType type)
    {
      switch (type)
      {
        case InputType.Password:
        case InputType.Search:
          return InputType.Text;
      }
      return type;
    }

    /// <summary>
    /// Only the first dropped element is inspected. It is accepted when it has a type that is not a
    /// Structure, List or Image, and returning null refuses the drop.
    /// </summary>
    public override DropFeedback CanHandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
    {
      var screenDataElement = dropParameters.ObjectsToDrop.First();
      if (screenDataElement.Type != null && screenDataElement.Type.TypeKind != TypeKind.Structure &&
        screenDataElement.Type.TypeKind != TypeKind.List &&
        screenDataElement.Type.TypeKind != TypeKind.Image)
      {
        return new DropFeedback(GetIcon(), screenDataElement.Name);
      }
      return null;
    }

    /// <summary>
    /// The widget is bound by writing the element's expression text, as seen from the receiving
    /// widget, into Variable.
    /// </summary>
    public override DropFeedback HandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
    {
      var screenDataElement = dropParameters.ObjectsToDrop.First();
      var widget = dropParameters.WidgetHandlingDrop;
      VariableProperty.SetValue(widget, screenDataElement.GetExpressionText(widget));

      return new DropFeedback(
        GetIcon(),
        "Dropped variable",
        widget);
    }

    /// <summary>
    /// MaxLength is hidden for the four input types whose values are not free text. Every other
    /// property, and MaxLength for the other types, defers to the base.
    /// </summary>
    public override bool PropertyIsVisible(ICustomObject obj, Property property)
    {
      if (property == MaxLengthProperty)
      {
        InputType inputType = InputTypeProperty.GetValue(obj);
        switch (inputType)
        {
          case InputType.Number:
          case InputType.Date:
          case InputType.Datetime:
          case InputType.Time:
            return false;
        }
      }

      return base.PropertyIsVisible(obj, property);
    }

    /// <summary>
    /// Acts only when the variable is bound to a structure field and Mandatory evaluates to a
    /// literal boolean. If the field is mandatory and the widget says false, the flag is set to
    /// true, and the reverse case sets it to false. A non-null field Length replaces any existing
    /// MaxLength, for example 50.
    /// </summary>
    private void SetMandatoryAndMaxLength(IInput widget, BridaNia.Model.IExpression variable)
    {
      BridaNia.Model.IExpression mandatorySetterFromProperty = widget.Mandatory;
      bool? mandatorySetter = mandatorySetterFromProperty?.AsBoolean();

      if (variable != null && variable.Type != null)
      {
        var structureField = variable.GetAssociatedObject() as IStructureField;
        if (structureField != null && mandatorySetter != null)
        {
          if (structureField.IsMandatory && !mandatorySetter.Value)
          {
            widget.SetMandatory(true);
          }
          else if (!structureField.IsMandatory && mandatorySetter.Value)
          {
            widget.SetMandatory(false);
          }

          if (structureField.Length != null)
          {
            widget.MaxLength = structureField.Length;
          }
        }
      }
    }

    /// <summary>
    /// Applies the same conditions as SetMandatoryAndMaxLength but only emits suggestions. A
    /// mandatory field on a non-mandatory widget is reported, while the opposite case is not.
    /// </summary>
    protected sealed override void Validate(ICustomWidget widget, IValidationMessageCreator validationMessageCreator)
    {
      ServiceStudio.PluginAPI.Model.IExpression variableExpression = VariableProperty.GetExpression(widget);
      ServiceStudio.PluginAPI.Model.IExpression mandatoryExpression = MandatoryProperty.GetExpression(widget);
      bool? mandatorySetter = mandatoryExpression?.AsBoolean();


      if (variableExpression != null && variableExpression.Type != null)
      {
        var structureField = variableExpression.GetAssociatedObject() as IStructureField;
        if (structureField != null && mandatorySetter != null)
        {
          // The field's parent is cast to a named object so both suggestions can name the
          // structure alongside the field.
          var parentStructure = (IModelObjectWithName)((IModelObject)structureField).GetParent();
          if (structureField.IsMandatory && !mandatorySetter.Value)
          {
            validationMessageCreator.CreateMandatoryMessageCoherenceSuggestion(widget.Name, parentStructure.Name,
              structureField.Name);
          }

          var maxLengthValue = MaxLengthProperty.GetValue(widget);

          if (structureField != null)
          {
            // Reports only when both lengths are set and differ. For example, field 50 with widget
            // 100 is reported, while a widget with no MaxLength is not.
            if (structureField.Length != null && maxLengthValue != null &&
                (structureField.Length != maxLengthValue))
            {
              validationMessageCreator.CreateMaxLengthCoherenceSuggestion(widget.Name, maxLengthValue.Value,
                parentStructure.Name, structureField.Name, structureField.Length.Value);
            }
          }
        }
      }
    }

    /// <summary>
    /// For Variable, the expected type kind follows the chosen input type through AsType. Datetime
    /// expects DateTime, Number expects Integer, and Password expects Text.
    /// </summary>
    public override TypeKind TryGetTypeKindForProperty(ICustomObject obj, Property prop)
    {
      if (VariableProperty == prop)
      {
        return AsType(InputTypeProperty.GetValue(obj));
      }

      return base.TryGetTypeKindForProperty(obj, prop);
    }
  }
}

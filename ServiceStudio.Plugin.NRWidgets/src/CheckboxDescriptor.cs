using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Plugin.NRWidgets
{
	/// <summary>
	/// Checkbox Widget based on BridaNia Built-in Check box Web widget
	/// </summary>
	[CustomObject("{e54265f0-f84c-92ff-aa14-02b72a65a98e}")]
	[CustomServiceStudioObject(DisplayName = "Checkbox",
		Description = "Field allowing the user to check or uncheck an option.",
		Icon = "Checkbox.ico",
		IsShownInTools = true,
		NameIsOptional = false,
		DefaultName = "Checkbox")]
	internal sealed class CheckboxDescriptor : CustomWidgetDescriptor<CheckboxDescriptor>, ICheckboxWidgetDescriptor
	{
		#region Constructors

		public CheckboxDescriptor() : base()
		{
			// Each constructed descriptor registers itself as the ICheckboxWidgetDescriptor
			// implementation with the widget factory, so creating another instance registers that
			// one too.
			PluginAPI.Model.UI.UIProviders.WidgetFactory.RegisterImplementation<ICheckboxWidgetDescriptor>(this);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Variable that holds the value entered by the user.
		/// </summary>
		public static readonly VariableProperty VariableProperty = new VariableProperty(
			"Variable",
			"Variable",
			new PropertyType[1],
			"Holds the value entered by the user.",
			true,
			"",
			true,
			true);

        /// <summary>
        /// Defines if the widget is editable.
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
			false);

		/// <summary>
		/// Returns the CSS Margin Top applied to the current instance.
		/// </summary>
		public static readonly BuiltInProperty MarginTopProperty = new BuiltInProperty("MarginTop", "", false);

		/// <summary>
		/// Returns the CSS Margin Left applied to the current instance.
		/// </summary>
		public static readonly BuiltInProperty MarginLeftProperty = new BuiltInProperty("MarginLeft", "", false);

		/// <summary>
		/// Applied style classes with blank spaces as separators
		/// </summary>
		public static readonly StyleProperty StyleProperty = new StyleProperty(
			"Style",
			"Style Classes",
			"\"checkbox\"",
			"Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.",
			"",
			true,
			true);

		#endregion

		#region Runtime Properties

		/// <summary>
		/// Boolean value that defines if the values inside the widget are valid.
		/// </summary>
		internal static readonly RuntimeProperty ValidRuntimeProperty = new RuntimeProperty("Valid",
			"",
			false,
			TypeKind.Boolean);

		/// <summary>
		/// String text with a error message describing why the values inside the widget are not valid.
		/// </summary>
		internal static readonly RuntimeProperty ValidationMessageRuntimeProperty = new RuntimeProperty("ValidationMessage",
			"",
			false,
			TypeKind.Text);

		#endregion

		#region Events

		internal static readonly Event OnChangeEvent = new Event("OnChange", "On Change", false, "Screen action to be executed or a screen to navigate to when the value of the element changes.");

		#endregion

		#region Overrided methods

		/// <summary>
		/// Draws the widget through the checkbox signature and adds nothing of its own to the base
		/// definition.
		/// </summary>
		class RenderingDefinition : AbstractRenderingDefinition<ICheckboxSignature>
		{
			public RenderingDefinition(CheckboxDescriptor owner) : base (owner)
			{

			}
		}

		/// <summary>
		/// Check if the given object can be dropped
		/// </summary>
		/// <param name="dropParameters"></param>
		/// <returns></returns>
		public override DropFeedback CanHandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
		{
			// Only the first dropped element is inspected; the rest of ObjectsToDrop is ignored.
			// An empty drop list makes First() throw.
			IScreenDataElement screenDataElement = dropParameters.ObjectsToDrop.First();

			// Only a boolean-typed data element is accepted. An element with no type is rejected
			// rather than dereferenced.
			if (screenDataElement.Type != null && screenDataElement.Type.TypeKind == TypeKind.Boolean)
			{
				return new DropFeedback(GetIcon(), screenDataElement.Name);
			}

			// Returning null refuses the drop, so HandleDrop is not expected to see non-boolean
			// elements.
			return null;
		}

		/// <summary>
		/// Manipulated the given object once the drop occured
		/// </summary>
		/// <param name="dropParameters"></param>
		/// <returns></returns>
		public override DropFeedback HandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
		{
			IScreenDataElement screenDataElement = dropParameters.ObjectsToDrop.First();
			// The widget receiving the drop is the one whose Variable is rewritten.
			ICustomWidget widget = dropParameters.WidgetHandlingDrop;

			// Binds the widget by writing the element's expression text into the Variable
			// property, replacing any earlier binding.
			VariableProperty.SetValue(widget, screenDataElement.GetExpressionText(widget, true));
			return new DropFeedback(GetIcon(), "Dropped variable", widget);
		}

		public override string GetWidthDefaultValue(ICustomWidget widget)
		{
			// An empty default width agrees with SupportsWidth being false.
			return string.Empty;
		}

		/// <summary>
		/// Returns object's help url
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override string GetHelpUrl(ICustomObject obj)
		{
            // The same help reference is returned for every object, whatever its state.
            return "30016";
		}

		/// <summary>
		/// Returns property's help url
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
		{
            // The same help reference is returned for every property, whatever propertyName is.
            return "30038";
		}

		/// <summary>
		/// The order yielded here is the order these properties are defined for the widget; sealed
		/// so subclasses cannot change the set.
		/// </summary>
		protected override sealed IEnumerable<Property> GetBasePropertyDefinitions()
		{
			yield return VariableProperty;
			yield return EnabledProperty;
			yield return MarginTopProperty;
			yield return MarginLeftProperty;
			yield return StyleProperty;
		}

		public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
		{
			// Updates that arrive before the object is initialized are ignored, including those
			// made while it is being set up.
			if (!obj.IsInitialized)
				return;

			// The cast throws if the object is not an ICheckbox.
			ICheckbox instance = (ICheckbox)obj;

			// Every listed property currently has no side effect; names that are not listed fall
			// through the same way.
			switch (property.Name)
			{

				case "Variable":
					break;
				case "Enabled":
					break;
				case "MarginTop":
					break;
				case "MarginLeft":
					break;
				case "Style":
					break;
			}
		}

		public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
		{
			// The cast throws if the object is not an ICheckbox, even though no case uses the
			// instance.
			ICheckbox instance = (ICheckbox)obj;

			// No property is checked here, so no validation message is ever created.
			switch (property.Name)
			{
				case "Variable":
					break;
				case "Enabled":
					break;
				case "MarginTop":
					break;
				case "MarginLeft":
					break;
				case "Style":
					break;
			}
		}

		/// <summary>
		/// Defines the Runtime Properties.
		/// </summary>
		public override IEnumerable<RuntimeProperty> RuntimeProperties
		{
			get
			{
				// Valid and ValidationMessage together report the widget's validation state at
				// runtime.
				yield return ValidRuntimeProperty;
				yield return ValidationMessageRuntimeProperty;
			}
		}

		/// <summary>
		/// Defines the Events.
		/// </summary>
		public override IEnumerable<Event> Events
		{
			get
			{
				yield return OnChangeEvent;
			}
		}

		/// <summary>
		/// Defines if this widget has validation properties (and therefore requires a Container as a parent).
		/// </summary>
		public override bool HasValidationProperties
		{
			get
			{
				// True means the widget needs a Container as its parent.
				return true;
			}
		}

		/// <summary>
		/// Defines if the widget has the capability to aggregate validation from other validating widgets
		/// </summary>
		public override bool IsValidationAggregator
		{
			get
			{
				// The checkbox reports only its own validity and does not collect it from other
				// widgets.
				return false;
			}
		}

		/// <summary>
		/// Defines a set of placeholders
		/// </summary>
		public override IEnumerable<Placeholder> Placeholders
		{
			get
			{
				return base.Placeholders;
			}
		}

		/// <summary>
		/// Returns the default property name to be used on the Advanced tab.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public override string GetDefaultPropertyName(ICustomObject obj)
		{
            // Variable is the property shown by default on the Advanced tab, the same one a drop
            // fills in.
            return "Variable";
        }

		/// <summary>
		/// Returns if the widget supports the width property.
		/// </summary>
		public override bool SupportsWidth
		{
			get
			{
				return false;
			}
		}

		protected override IWidgetRenderingDefinition CreateRenderingDefinition()
		{
			return new RenderingDefinition(this);
		}

		/// <summary>
		/// Returns object's help url (auxiliary method)
		/// (Desktop Modern - This method helps having an overload with specif object types.)
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		private string GetHelpUrl(ICheckbox obj)
		{
			// Goes straight to the base implementation and does not use the fixed reference
			// returned by the public override.
			return base.GetHelpUrl((ServiceStudio.PluginAPI.Model.ICustomObject)obj);
		}

		/// <summary>
		/// Returns object property's help url (auxiliary method)
		/// (Desktop Modern - This method helps having an overload with specif object types.)
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		private string GetHelpUrlForProperties(ICheckbox obj, string propertyName)
		{
			// Goes straight to the base implementation and does not use the fixed reference
			// returned by the public override.
			return base.GetHelpUrlForProperties((ServiceStudio.PluginAPI.Model.ICustomObject)obj, propertyName);
		}

		#endregion

		#region IWidgetDescriptor

		/// <summary>
		/// Returns Concrete Interface Type
		/// </summary>
		public override System.Type ConcreteInterfaceType
		{
			// Must match the interface the ICheckbox casts above expect.
			get { return typeof(ICheckbox); }
		}

		/// <summary>
		/// Returns Concrete Class Type 
		/// </summary>
		public override System.Type ConcreteClassType
		{
			get { return typeof(Checkbox); }
		}

		//<inheritdoc />
		public override string GetESpaceTab()
		{
			// The tree tab is taken from the Checkbox kind, so both stay in step.
			return Checkbox.Kind.Instance.ESpaceTreeTab;
		}

		#endregion
	}
}

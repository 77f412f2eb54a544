/*
 * Describes a button widget for the visual editor: it declares the button's properties, a single
 * content placeholder and a single OnClick event, and registers itself as the
 * IButtonWidgetDescriptor implementation when constructed. Initialization adds a text child
 * reading "Button", then picks a label, style class and default-submit flag from the surrounding
 * form or sibling buttons. Dropping a web screen or a screen client action onto the button
 * relabels its text with the target's name and wires OnClick to that target, while CanHandleDrop
 * previews the same drop. Validation warns when IsDefault is set on a button outside any form.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using Builtin = ServiceStudio.PluginAPI.Descriptors.Builtin;
using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;

namespace ServiceStudio.Plugin.NRWidgets
{
	[BridaNia.Model.Plugins.CustomObject("{3e17f07a-88a1-03e8-e53d-2bd14eb06826}")]
	[CustomServiceStudioObject(DisplayName = "Button", Description = "Widget which triggers an action.", Icon = "Button.ico", IsShownInTools = true, NameIsOptional = true)]
	sealed class ButtonDescriptor : CustomWidgetDescriptor<ButtonDescriptor>, IButtonWidgetDescriptor
	{
		// Widget's explicit interface implementation
		// Used to refer to the base interface properties, methods and events.

		// Properties
		ExpressionProperty<bool> IButtonWidgetDescriptor.EnabledProperty { get { return EnabledProperty; } }

		public override bool SelectWidgetOnEnterKeyPressed { get { return true; } }

		Placeholder IButtonWidgetDescriptor.ContentPlaceholder { get { return ContentPlaceholder; } }

		Event IButtonWidgetDescriptor.OnClickEvent { get { return OnClickEvent; } }

		// Sub-widgets (placeholders)
		internal static readonly Placeholder ContentPlaceholder = new Placeholder("content", "", "", true);

		// Events
		internal static readonly Event OnClickEvent = new Event("OnClick", "On Click", true, "Screen action to be executed or a screen to navigate to when the widget is clicked.", true);

		/// <summary>
		/// Registration happens per instance, so the factory can return this descriptor for
		/// IButtonWidgetDescriptor only after it has been constructed.
		/// </summary>
		public ButtonDescriptor()
		{
			// Register interface implementation for UI Provider
			WidgetFactory.RegisterImplementation<IButtonWidgetDescriptor>(this);
		}

		/// <summary>
		/// The handler name comes from the first IText in the content placeholder, then the widget
		/// name, then "Button". It is lower-cased before ToPascalCase, so the label's own casing is
		/// discarded. For a label "Save" on an existing screen, "save" is passed to ToPascalCase
		/// and "OnClick" is appended; for a new screen nothing is appended.
		/// </summary>
		public override string GetDefaultNameForEventHandler(ICustomWidget widget, Event @event, bool forNewScreen)
		{
			if (@event == OnClickEvent)
			{
				var text = ContentPlaceholder.Get(widget).Widgets.OfType<IText>().FirstOrDefault();
				// A text child whose Value is null yields null here, so the fallback below gives
				// "Button" rather than the widget name.
				string name = text != null ? text.Value : widget.Name;
				if (name == null) name = "Button";
				return name.ToLower().ToPascalCase() + (forNewScreen ? string.Empty : "OnClick");
			}
			return base.GetDefaultNameForEventHandler(widget, @event, forNewScreen);
		}
		/// <summary>
		/// Order matters: the text child must exist before InitializeDefaultValues, which reads it
		/// with Single() when the button sits in a form.
		/// </summary>
		protected override void OnInitialize(ICustomWidget widget)
		{
			base.OnInitialize(widget);
			var contentPlaceholder = ContentPlaceholder.Get(widget);
			WidgetFactory.CreateBuiltinWidget<IText>(contentPlaceholder).Value = "Button";
			InitializeDefaultValues(widget);
		}

		/// <summary>
		/// Only a placeholder holding exactly one child that is an IText gets custom feedback,
		/// selecting the whole label from 0 to its length; any other content falls back to the base
		/// feedback.
		/// </summary>
		public override DropFeedback OverrideInitializationFeedback(ICustomObject obj)
		{
			var contentPlaceholder = ContentPlaceholder.Get((ICustomWidget)obj);
			var textWidget = contentPlaceholder.Widgets.Count() == 1 ? contentPlaceholder.Widgets.Single() as IText : null;
			if (textWidget != null)
			{
				return new DropFeedback(GetIcon(), "Created a button", obj, textWidget, false, 0, textWidget.Value.Length);
			}
			return base.OverrideInitializationFeedback(obj);
		}

		public override string GetWidthDefaultValue(ICustomWidget widget)
		{
			return string.Empty;
		}

		/// <summary>
		/// The cast throws if the widget does not implement ICustomObjectWithEventHandlers.
		/// </summary>
		public void SetOnClickHandler(ICustomWidget widget, IEventHandlerTarget handler)
		{
			OnClickEvent.SetHandlerTarget((ServiceStudio.PluginAPI.Model.ICustomObjectWithEventHandlers)widget, handler);
		}

		/// <summary>
		/// Accepts only a drop of exactly one object that is an IWebScreen and returns null
		/// otherwise; SingleOrDefault throws when more than one object is dropped.
		/// </summary>
		public override DropFeedback CanHandleDrop(UIDropParameters<IContentNode> dropParameters)
		{
		var widgetDestination = dropParameters.ObjectsToDrop.SingleOrDefault() as IWebScreen;

			if (widgetDestination == null)
			{
				return null;
			}
			return new DropFeedback(GetIcon(), String.Concat("Button to ", widgetDestination.Name));
		}

		/// <summary>
		/// Repeats the CanHandleDrop check before changing anything, so a rejected drop leaves the
		/// widget untouched.
		/// </summary>
		public override DropFeedback HandleDrop(UIDropParameters<IContentNode> dropParameters)
		{
			ICustomWidget targetWidget = dropParameters.WidgetHandlingDrop;
			var widgetDestination = dropParameters.ObjectsToDrop.SingleOrDefault() as IWebScreen;

			if (widgetDestination != null)
			{
				return HandleDestination(widgetDestination, targetWidget);
			}
			return null;
		}

		/// <summary>
		/// Any single dropped screen client action is accepted, and its name goes into the feedback
		/// text.
		/// </summary>
		public override DropFeedback CanHandleDrop(UIDropParameters<IScreenClientSideAction> dropParameters)
		{
			ICustomWidget targetWidget = dropParameters.WidgetHandlingDrop;
			var widgetDestination = dropParameters.ObjectsToDrop.SingleOrDefault();

			if (widgetDestination != null)
			{
				return new DropFeedback(GetIcon(), String.Concat("Button to ", widgetDestination.Name));
			}
			return null;
		}

		public override DropFeedback HandleDrop(UIDropParameters<IScreenClientSideAction> dropParameters)
		{
			var dropElement = dropParameters.ObjectsToDrop.SingleOrDefault();

			if (dropElement != null)
			{
				return HandleDestination(dropElement, dropParameters.WidgetHandlingDrop);
			}
			return null;
		}

		/// <summary>
		/// The target must also be an IModelObjectWithName, or the cast below throws. The label is
		/// replaced first, OnClick is then bound, and the returned feedback selects the whole new
		/// label.
		/// </summary>
		private DropFeedback HandleDestination(IEventHandlerTarget target, ICustomWidget targetWidget)
		{
			// An empty content placeholder or a non-text first child leaves
			// the text unchanged and gives feedback with a zero-length selection.
			var text = ContentPlaceholder.Get(targetWidget).Widgets.FirstOrDefault() as IText;
			if (text != null)
			{
				text.Value = ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)target).Name;
			}
			SetOnClickHandler(targetWidget, target);
			return new DropFeedback(GetIcon(), "Created a button", targetWidget, text, false, 0, text != null ? text.Value.Length : 0);
		}

		/// <summary>
		/// Three outcomes: inside a form that has no other button, the label becomes "Save",
		/// "btn-primary" is added and IsDefault may be set; outside that case, "btn-primary" is
		/// added only when the owner holds no other button; otherwise nothing changes.
		/// </summary>
		private void InitializeDefaultValues(ICustomWidget widget)
		{


			// Comparing Keys keeps this widget out of its own sibling count. The query is deferred
			// and runs only if the else-branch is reached.
			var buttons = widget.Owner.Widgets.Where((global::ServiceStudio.PluginAPI.Model.UI.IWidget elem) => (elem is ICustomWidget) && ((ICustomWidget)elem).CustomWidgetDescriptor is Builtin.IButtonWidgetDescriptor && ((IModelObject)elem).Key != ((IModelObject)widget).Key);
			var formWidget = widget.FindParentWidgetOfType<IFormWidgetDescriptor>();

			// Single() on the next line relies on OnInitialize having left exactly one child in
			// the content placeholder.
			if (formWidget is not null && !ParentFormAlreadyHasButtons(formWidget, widget))
			{
				((IText)ContentPlaceholder.Get(widget).Widgets.Single()).Value = "Save";
				AddCssClassToStyle(widget, "btn-primary");

				// IsDefault is set only when the feature that gates IsDefaultProperty is usable in
				// the current context.
				if (ModelFeatures.IsDefaultPropertyForButtons.CanBeUsedInServiceStudio(global::ServiceStudio.PluginAPI.PluginProvider.GetContext((BridaNia.Model.IObject)(object)widget)))
				{
					IsDefaultProperty.SetValue((ICustomObject)widget, true);
				}
			}
			else if (!buttons.Any())
			{
				AddCssClassToStyle(widget, "btn-primary");
			}
		}

		/// <summary>
		/// Looks at the form's direct children and then one level into container children only; a
		/// button nested deeper is not found. Single() throws unless the form, and each container,
		/// has exactly one placeholder.
		/// </summary>
		private bool ParentFormAlreadyHasButtons(ICustomWidget formWidget, ICustomWidget widget)
		{
			Func<global::ServiceStudio.PluginAPI.Model.UI.IWidget, bool> predicateButton = (global::ServiceStudio.PluginAPI.Model.UI.IWidget childElem) => (childElem is ICustomWidget) && ((ICustomWidget)childElem).CustomWidgetDescriptor is Builtin.IButtonWidgetDescriptor && ((IModelObject)childElem).Key != ((IModelObject)widget).Key;
			IEnumerable<global::ServiceStudio.PluginAPI.Model.UI.IWidget> widgetsCollection = formWidget.Placeholders.Single<IPlaceholderWidget>().Widgets;
			bool hasButton = widgetsCollection.Where(predicateButton).Any();
			if (!hasButton)
			{
				ICustomWidget[] containerWidgets = widgetsCollection.Where((global::ServiceStudio.PluginAPI.Model.UI.IWidget childElem) => (childElem is ICustomWidget) && ((ICustomWidget)childElem).CustomWidgetDescriptor is Builtin.IContainerWidgetDescriptor).OfType<ICustomWidget>().ToArray();
				foreach (ICustomWidget containerWidget in containerWidgets)
				{
					hasButton = containerWidget.Placeholders.Single().Widgets.Where(predicateButton).Any();
					if (hasButton)
					{
						break;
					}
				}
			}
			return hasButton;
		}

		/// <summary>
		/// Non-literal style expressions are left unchanged. For the default literal "\"btn\"", the
		/// quotes are trimmed and the class is appended, giving the literal "btn btn-primary".
		/// </summary>
		private void AddCssClassToStyle(ICustomWidget widget, string cssClass)
		{
			ServiceStudio.PluginAPI.Model.IExpression expression = StyleProperty.GetExpression(widget);
			string value = StyleProperty.GetExpressionValue(widget);
			if (ExpressionsBuilder.IsLiteral(expression))
			{
				StyleProperty.SetValue(widget, ExpressionsBuilder.Literal((value.Trim(new char[1] { '"' }) + " " + cssClass).ToString()));
			}
		}

		/// <summary>
		/// Every button returns the same help identifier, which the warning in Validate also
		/// reuses.
		/// </summary>
		public override string GetHelpUrl(ICustomObject obj)
		{
			return "30018";
		}

		public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
		{
			return "30040";
		}

		/// <summary>
		/// The warning fires only when IsDefault is true and no enclosing form exists; base
		/// validation runs in every case.
		/// </summary>
		protected override void Validate(ICustomWidget obj, ServiceStudio.PluginAPI.Model.IValidationMessageCreator validationMessageCreator)
		{
			if (obj.FindParentWidgetOfType<IFormWidgetDescriptor>() == null)
			{
				if (IsDefaultProperty.GetValue(obj))
				{
					validationMessageCreator.CreateWarningMessage("Expected Form", WidgetsConstants.VerifyMessage.Warnings["Expected Form"], "30018");
				}
			}
			base.Validate(obj, validationMessageCreator);
		}

		/// <summary>
		/// Each static property declared at the end of the class is yielded here, and a property
		/// missing from this list is not part of the button's definitions.
		/// </summary>
		protected sealed override IEnumerable<Property> GetBasePropertyDefinitions()
		{
			yield return ConfirmationMessageProperty;
			yield return EnabledProperty;
			yield return IsDefaultProperty;
			yield return VisibleProperty;
			yield return WidthProperty;
			yield return MarginTopProperty;
			yield return MarginLeftProperty;
			yield return StyleProperty;
		}

		/// <summary>
		/// Updates arriving before initialization completes, such as the Style and IsDefault
		/// changes made in InitializeDefaultValues, return here before any per-property handling.
		/// </summary>
		public override sealed void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
		{
			if (!obj.IsInitialized)
			{
				return;
			}
			var button = (IButton)obj;
			switch (property.Name)
			{
				case "ConfirmationMessage":
					break;
				case "Enabled":
					break;
				case "IsDefault":
					break;
				case "Visible":
					break;
				case "Width":
					break;
				case "MarginTop":
					break;
				case "MarginLeft":
					break;
				case "Style":
					break;
				default:
					break;
			}
		}
		public override sealed void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
		{
			var button = (IButton)obj;
			switch (property.Name)
			{
				case "ConfirmationMessage":
					break;
				case "Enabled":
					break;
				case "IsDefault":
					break;
				case "Visible":
					break;
				case "Width":
					break;
				case "MarginTop":
					break;
				case "MarginLeft":
					break;
				case "Style":
					break;
				default:
					break;
			}
		}

		public override IEnumerable<RuntimeProperty> RuntimeProperties
		{
			get { return base.RuntimeProperties; }
		}

		/// <summary>
		/// OnClick is the only event, matching the event handled in GetDefaultNameForEventHandler.
		/// </summary>
		public override IEnumerable<Event> Events
		{
			get { yield return OnClickEvent; }
		}

		public override bool HasValidationProperties
		{
			get { return false; }
		}

		public override bool IsValidationAggregator
		{
			get { return false; }
		}

		public override IEnumerable<Placeholder> Placeholders
		{
			get
			{
				yield return ContentPlaceholder;
			}
		}

		/// <summary>
		/// The default property is the OnClick event's name, not one of the properties yielded
		/// above.
		/// </summary>
		public override string GetDefaultPropertyName(ICustomObject obj)
		{
			return OnClickEvent.Name;
		}

		/// <summary>
		/// Binds rendering to IButtonSignature without overriding any base behaviour;
		/// CreateRenderingDefinition creates a new instance on each call.
		/// </summary>
		class RenderingDefinition : AbstractRenderingDefinition<IButtonSignature>
		{
			public RenderingDefinition(ButtonDescriptor owner) : base(owner) { }
		}

		protected override IWidgetRenderingDefinition CreateRenderingDefinition()
		{
			return new RenderingDefinition(this);
		}

		private string GetHelpUrl(IButton obj)
		{
			return ((CustomObjectDescriptor)this).GetHelpUrl((ServiceStudio.PluginAPI.Model.ICustomObject)obj);
		}

		private string GetHelpUrlForProperties(IButton obj, string propertyName)
		{
			return ((CustomObjectDescriptor)this).GetHelpUrlForProperties((ServiceStudio.PluginAPI.Model.ICustomObject)obj, propertyName);
		}

		/// <summary>
		/// OnPropertyUpdate and ValidateProperty cast their object to this interface.
		/// </summary>
		public override Type ConcreteInterfaceType
		{
			get { return typeof(IButton); }
		}

		public override Type ConcreteClassType
		{
			get { return typeof(Button); }
		}

		public override string GetESpaceTab()
		{
			return Button.Kind.Instance.ESpaceTreeTab;
		}

		public static readonly ExpressionProperty<string> ConfirmationMessageProperty = new ExpressionProperty<string>("ConfirmationMessage", "Confirmation Message", PropertyType.Text, "Text literal or expression to define the confirmation message displayed after clicking this widget.", null, false, "", true, false, null)
		{
		};

		public static readonly ExpressionProperty<bool> EnabledProperty = new ExpressionProperty<bool>("Enabled", "Enabled", PropertyType.Boolean, "Boolean literal or expression that defines if the widget is editable.", true, false, "", true, true, null)
		{
		};
		
		/// <summary>
		/// Gated by the same model feature that InitializeDefaultValues checks before setting this
		/// property.
		/// </summary>
		public static readonly BooleanProperty IsDefaultProperty = new BooleanProperty("IsDefault", "Is Form Default", "Boolean to specify if the button should submit form that is enclosed in.", false, "", false, true, false, ModelFeatures.IsDefaultPropertyForButtons)
		{
		};

		public static readonly BuiltInProperty VisibleProperty = new BuiltInProperty("Visible", "", true)
		{
		};

		public static readonly BuiltInProperty WidthProperty = new BuiltInProperty("Width", "", false)
		{
		};

		public static readonly BuiltInProperty MarginTopProperty = new BuiltInProperty("MarginTop", "", false)
		{
		};

		public static readonly BuiltInProperty MarginLeftProperty = new BuiltInProperty("MarginLeft", "", false)
		{
		};

		/// <summary>
		/// The default is a quoted string literal, which is why AddCssClassToStyle trims quote
		/// characters before appending a class.
		/// </summary>
		public static readonly StyleProperty StyleProperty = new StyleProperty("Style", "Style Classes", "\"btn\"", "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.", "", true, true);
	}
}

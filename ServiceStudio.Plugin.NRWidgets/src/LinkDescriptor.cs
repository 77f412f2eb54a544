/*
 * Defines the editor descriptor for a link widget: its property list, a single OnClick event and a
 * content placeholder. When a link is created, a text widget reading "link" is put into the
 * placeholder. Dropping a web screen, a client-side action or an external URL onto a link renames
 * its first text child and points OnClick at the dropped item. Dropping an Email-typed data
 * element replaces the content with an expression and, when an external URL that has a URL
 * parameter can be found, wires OnClick to a mailto address. Inside emails the confirmation and
 * enabled properties are hidden, and on import they are reset when the owner is an email screen.
 */
using NRWidgetsResources;
using BridaNia.Model.Plugins;
using BridaNia.MetaModel.ModelFeatures;
using BridaNia.RuntimeCommon;
using System;
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using BridaNia.Model.UI;
using TypeKind = BridaNia.Model.Plugins.TypeKind;
using ITheme = ServiceStudio.PluginAPI.Model.UI.ITheme;
using IWidget = ServiceStudio.PluginAPI.Model.UI.IWidget;

namespace ServiceStudio.Plugin.NRWidgets {

	[CustomObject("{0b093255-4707-2f71-1c13-4a585d188eb1}")]
	[CustomServiceStudioObject(NameIsOptional = true,
		DisplayName = "Link", Description = "Provides a link.", Icon = "Link.ico", IsShownInTools = true)]
	internal sealed class LinkDescriptor : CustomWidgetDescriptor<LinkDescriptor>, ILinkWidgetDescriptor {
		/// <summary>
		/// Becomes the value of the text widget that OnInitialize creates. Its length of 4 is the
		/// end offset that OverrideInitializationFeedback passes for a freshly created link.
		/// </summary>
		private const string DefaultLinkText = "link";

		/// <summary>
		/// Hidden by InnerPropertyIsVisible inside emails, and cleared to null by FixOnImport when
		/// the owner is an email screen.
		/// </summary>
		public static readonly ExpressionProperty<string> ConfirmationMessageProperty = new ExpressionProperty<string>("ConfirmationMessage", "Confirmation Message", BridaNia.Model.Plugins.PropertyType.Text, "Text literal or expression to define the confirmation message displayed after clicking this widget.", null, false, "", true);
		public static readonly ExpressionProperty<bool> EnabledProperty = new ExpressionProperty<bool>("Enabled", "", BridaNia.Model.Plugins.PropertyType.Boolean, "Boolean literal or expression that defines if the widget is editable.", true, false, "", true);
		public static readonly BuiltInProperty VisibleProperty = new BuiltInProperty("Visible", "", true);
		public static readonly BuiltInProperty WidthProperty = new BuiltInProperty("Width", "", false);
		public static readonly BuiltInProperty MarginTopProperty = new BuiltInProperty("MarginTop", "", false);
		public static readonly BuiltInProperty MarginLeftProperty = new BuiltInProperty("MarginLeft", "", false);
		public static readonly StyleProperty StyleProperty = new StyleProperty("Style", "Style Classes", "", "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.", "", true, true);

		/// <summary>
		/// The base class receives the link's properties in this yield order; adding a property
		/// here makes it part of the widget's definition.
		/// </summary>
		protected sealed override IEnumerable<Property> GetBasePropertyDefinitions() {
			yield return ConfirmationMessageProperty;
			yield return EnabledProperty;
			yield return VisibleProperty;
			yield return WidthProperty;
			yield return MarginTopProperty;
			yield return MarginLeftProperty;
			yield return StyleProperty;
		}

		public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason) {
			if (!obj.IsInitialized)
				return;
			var linkObj = (ILink)obj;
			switch (property.Name) {
			case "Enabled":
			case "Visible":
			case "Width":
			case "ConfirmationMessage":
			case "Style":
			case "MarginTop":
			case "MarginLeft":
				break;
			}
		}

		public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator) {
			var linkObj = (ILink)obj;
			switch (property.Name) {
			case "Enabled":
			case "Visible":
			case "Width":
			case "ConfirmationMessage":
			case "Style":
			case "MarginTop":
			case "MarginLeft":
				break;
			}
		}

		protected override bool InnerPropertyIsVisible(ICustomObject obj, Property property) {
			// IsOrIsInside covers the widget itself and any email ancestor. Only these two
			// properties are hidden; every other property falls through to the base rule.
			if (obj.IsOrIsInside<IEmailScreen>()) {
				// Hide IsEnabled and Confirmation Properties when Link is inside an email.
				if (property == ConfirmationMessageProperty) {
					return false;
				}
				if (property == EnabledProperty) {
					return false;
				}
			}
			return base.InnerPropertyIsVisible(obj, property);
		}

		/// <summary>
		/// This is the only event in Events. It is also exposed through the explicit
		/// ILinkWidgetDescriptor.OnClickEvent property, and its name is returned by
		/// GetDefaultPropertyName.
		/// </summary>
		internal static readonly Event OnClickEvent = new Event("OnClick", "On Click", true,
		                                                      "Screen action to be executed or a screen to navigate to when the widget is clicked.", true);

		/// <summary>
		/// Holds the link's visible children. OnInitialize seeds it with a text widget, and the
		/// drop handlers read or replace what is in it.
		/// </summary>
		internal static readonly Placeholder ContentPlaceholder = new Placeholder("content", "", "", true);

		public override IEnumerable<RuntimeProperty> RuntimeProperties {
			get {
				return base.RuntimeProperties;
			}
		}

		public override IEnumerable<Event> Events {
			get {
				yield return OnClickEvent;

			}
		}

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
			return "OnClick";
		}

		public override bool IsAllowedInEmails {
			get {
				return true;
			}
		}

		protected override IWidgetRenderingDefinition CreateRenderingDefinition() {
			return new RenderingDefinition(this);
		}

		private string GetHelpUrl(ILink obj) {
			return base.GetHelpUrl((ICustomObject)obj);
		}

		private string GetHelpUrlForProperties(ILink obj, string propertyName) {
			return base.GetHelpUrlForProperties((ICustomObject)obj, propertyName);
		}

		public override Type ConcreteInterfaceType {
			get {
				return typeof(ILink);
			}
		}

		public override Type ConcreteClassType {
			get {
				return typeof(Link);
			}
		}

		public override string GetESpaceTab() {
			return Link.Kind.Instance.ESpaceTreeTab;
		}

		/// <summary>
		/// Each constructed descriptor registers itself with WidgetFactory as the
		/// ILinkWidgetDescriptor implementation.
		/// </summary>
		public LinkDescriptor() : base() {
			WidgetFactory.RegisterImplementation<ILinkWidgetDescriptor>(this);
		}

		public override string GetDefaultNameForEventHandler(ICustomWidget widget, Event @event, bool forNewScreen) {
			// The name comes from the first text child's value, else the widget name, else "Link".
			// It is lowercased, run through ToPascalCase and suffixed with "OnClick". For a new
			// screen, or for any other event, the base naming is used.
			if (@event == OnClickEvent && !forNewScreen) {
				var text = ContentPlaceholder.Get(widget).Widgets.OfType<IText>().FirstOrDefault();
				var name = text?.Value ?? widget.Name;
				return $"{(name ?? "Link").ToLower().ToPascalCase()}OnClick";
			} else {
				return base.GetDefaultNameForEventHandler(widget, @event, forNewScreen);
			}
		}

		protected override void OnInitialize(ICustomWidget widget) {
			base.OnInitialize(widget);

			// Runs after base.OnInitialize so the placeholder already belongs to an initialized
			// widget.
			var text = WidgetFactory.CreateBuiltinWidget<IText>(ContentPlaceholder.Get(widget));
			text.Value = DefaultLinkText;
		}

		private static readonly string[] ExtendedPropertiesSuggestions = new[] { "title" };

		public override IEnumerable<string> GetExtendedPropertyNameSuggestions() {
			// "title" comes first, followed by the base suggestions.
			return ExtendedPropertiesSuggestions.Concat(base.GetExtendedPropertyNameSuggestions());
		}

		public void SetOnClickHandlerTarget(ICustomWidget widget, IEventHandlerTarget handler) {
			OnClickEvent.SetHandlerTarget((ServiceStudio.PluginAPI.Model.ICustomObjectWithEventHandlers)widget, handler);
		}

		public override DropFeedback OverrideInitializationFeedback(ICustomObject obj) {
			var contentPlaceholder = ContentPlaceholder.Get((ICustomWidget)obj);
			// A text widget is used only when the content holds exactly one child and that child
			// is IText. Otherwise the base feedback is returned.
			var text = (contentPlaceholder.Widgets.Count() == 1) ? contentPlaceholder.Widgets.Single() as IText : null;
			if (text != null)
				return new DropFeedback(GetIcon(), "Created a link", obj, text, false, 0, text.Value.Length);
			return base.OverrideInitializationFeedback(obj);
		}

		public override DropFeedback HandleDrop(UIDropParameters<IScreenDataElement> dropParameters) {
			// Only the first dropped element is examined, and it must have a type whose kind is
			// Email. Any other drop returns null, so this method produces no feedback for it.
			var variable = dropParameters.ObjectsToDrop.FirstOrDefault();

			if (variable?.Type != null && variable.Type.TypeKind == TypeKind.Email) {
				var variableName = variable.GetExpressionText((IModelObject)dropParameters.WidgetHandlingDrop, true);
				return DropEmailVariableKind(dropParameters.WidgetHandlingDrop, variableName);
			}
			return null;
		}

		public override DropFeedback CanHandleDrop(UIDropParameters<IScreenClientSideAction> dropParameters) {
			var targetWidget = dropParameters.WidgetHandlingDrop;
			// SingleOrDefault gives null for an empty drop and throws if several objects are
			// dropped at once.
			var action = dropParameters.ObjectsToDrop.SingleOrDefault();
			return action != null ? new DropFeedback(GetIcon(), "Link to " + action.Name) : null;
		}

		public override DropFeedback HandleDrop(UIDropParameters<IScreenClientSideAction> dropParameters) {
			var action = dropParameters.ObjectsToDrop.SingleOrDefault();
			return action != null ? HandleDestination(action, dropParameters.WidgetHandlingDrop) : null;
		}

		/// <summary>
		/// First looks in the web flow that is the parent of the theme's layout block and takes its
		/// first external URL with a URL parameter. If the theme or layout block is null, the
		/// parent is not a web flow, or nothing matches, it searches every flow of ownerESpace
		/// instead. The method returns null when no URL matches anywhere.
		/// </summary>
		public static IExternalURL GetExternalURL(IEspace ownerESpace, ITheme theme) {

			IWebBlock layoutBlock = null;
			if (theme != null) {
				layoutBlock = theme.LayoutBlock;
			}

			IWebFlow webFlow = null;
			if (layoutBlock != null) {
				webFlow = layoutBlock.GetParent() as IWebFlow;
			}

			var externalURL = (webFlow != null) ? webFlow.ExternalURLS.FirstOrDefault(external => external.HasURLParameter) : null;

			// inside an email we dont have an Owner
			var emailURl = externalURL ?? ownerESpace.Flows.SelectMany(flow => flow.ExternalURLS).FirstOrDefault(external => external.HasURLParameter);
			return emailURl;
		}


		private DropFeedback DropEmailVariableKind(ICustomWidget targetWidget, String variableName) {
			// A null target produces no feedback.
			if (targetWidget == null) return null;
			var content = ContentPlaceholder.Get(targetWidget);

			// ToArray takes a snapshot so that deleting children does not change the collection
			// being enumerated.
			foreach (IWidget child in content.Widgets.ToArray()) {
				child.Delete();
			}
			IExpressionWidgetDescriptor expWidgetDescriptor;
			// The new expression widget shows the dropped variable's expression text.
			var widget = WidgetFactory.CreateWidget<IExpressionWidgetDescriptor>(content, out expWidgetDescriptor);
			expWidgetDescriptor.SetValue(widget, variableName);

			// Create the on Click Event and set the mailto URL expression.
			var emailURL = GetExternalURL(targetWidget.GetOwnerEspace(), targetWidget.Owner.ThemeBeingUsed);
			// Without a suitable external URL, the expression is kept and OnClick is left
			// untouched.
			if (emailURL != null) {
				var onClickEventHandler = OnClickEvent.GetEventHandler((ServiceStudio.PluginAPI.Model.ICustomObjectWithEventHandlers)targetWidget);
				onClickEventHandler.Target = emailURL;
				// The argument is an expression string; for a variable named Contact.Email it
				// becomes "mailto:" + Contact.Email.
				onClickEventHandler.SetArgument("URL", "\"mailto:\" + " + variableName);
				return new DropFeedback(GetIcon(), "Created a link");
			}
			return new DropFeedback(GetIcon(), "Created an expression.");
		}

		public override DropFeedback CanHandleDrop(UIDropParameters<IContentNode> dropParameters) {
			// Only web screens among content nodes are accepted; other node types get null
			// feedback.
			var destination = dropParameters.ObjectsToDrop.SingleOrDefault() as IWebScreen;
			return destination != null ? new DropFeedback(GetIcon(), "Link to " + destination.Name) : null;
		}

		public override DropFeedback HandleDrop(UIDropParameters<IContentNode> dropParameters) {
			var destination = dropParameters.ObjectsToDrop.SingleOrDefault() as IWebScreen;
			return destination != null ? HandleDestination(destination, dropParameters.WidgetHandlingDrop) : null;
		}

		public override DropFeedback CanHandleDrop(UIDropParameters<IExternalURL> dropParameters) {
			var destination = dropParameters.ObjectsToDrop.SingleOrDefault();
			return destination != null ? new DropFeedback(GetIcon(), "Link to " + destination.Name) : null;
		}

		public override DropFeedback HandleDrop(UIDropParameters<IExternalURL> dropParameters) {
			var destination = dropParameters.ObjectsToDrop.SingleOrDefault();
			return destination != null ? HandleDestination(destination, dropParameters.WidgetHandlingDrop) : null;
		}

		/// <summary>
		/// Shared by the screen, client-side action and external URL drops. The cast means the
		/// target must also implement IModelObjectWithName.
		/// </summary>
		private DropFeedback HandleDestination(IEventHandlerTarget target, ICustomWidget targetWidget) {
			var text = ContentPlaceholder.Get(targetWidget).Widgets.OfType<IText>().FirstOrDefault();
			// Only the first text child is renamed; a link without one only gets its handler set.
			if (text != null)
				text.Value = ((ServiceStudio.PluginAPI.Model.IModelObjectWithName)target).Name;
			SetOnClickHandlerTarget(targetWidget, target);
			return new DropFeedback(GetIcon(), "Created a link", targetWidget);
		}

		public Placeholder Content {
			get { return ContentPlaceholder; }
		}

		Event ILinkWidgetDescriptor.OnClickEvent {
			get { return OnClickEvent; }
		}

		// Width

		public override string GetWidthDefaultValue(ICustomWidget widget) {
			// A null default means no width value is supplied for new links.
			return null;
		}

		public override string GetHelpUrl(ICustomObject obj) {
			return "30019";
		}

		public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName) {
			return "30041";
		}

		/// <summary>
		/// Width is read and written through WidthProperty, the same property listed in
		/// GetBasePropertyDefinitions.
		/// </summary>
		public void SetWidth(ICustomWidget widget, object width) {
			WidthProperty.SetValue(widget, width);
		}
		public object GetWidth(ICustomWidget widget) {
			return WidthProperty.GetValue(widget);
		}

		public override void FixOnImport(ICustomWidget widget) {
			base.FixOnImport(widget);
			// Only the direct Owner is checked here, whereas InnerPropertyIsVisible also matches
			// links nested deeper inside an email.
			var parent = widget.Owner;
			if (parent is IEmailScreen) {
				// These reset values keep the two properties hidden in emails from carrying a
				// confirmation message or a disabled state.
				ConfirmationMessageProperty.SetValue(widget, null);
				EnabledProperty.SetValue(widget, true);
			}
		}

		/// <summary>
		/// Instantiated by CreateRenderingDefinition. It only passes its owner to the base
		/// rendering definition for ILinkSignature.
		/// </summary>
		private class RenderingDefinition : AbstractRenderingDefinition<ILinkSignature> {

			public RenderingDefinition(LinkDescriptor owner) : base(owner) {
			}
		}
	}
}

/*
 * Describes an image widget for the designer. It declares the widget's properties, shows only the
 * source property that matches the chosen Type, checks that this source is set, and fills
 * properties when binary data or an image is dropped onto a screen. Type drives most behaviour:
 * visibility, the default property and the three validators all branch on Static, External or
 * Binary, and a change to Type after initialization asks the concrete Image object to update its
 * properties. The constructor registers the descriptor as the IImageWidgetDescriptor
 * implementation, and that interface's getters and setters work through the same static property
 * objects. A nested rendering definition passes Binary images to rendering as Static.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Builtin;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Model.UI;
using static ServiceStudio.PluginAPI.Model.UI.UIProviders;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.Model.Plugins;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.ObjectKeys;
using ServiceStudio.Plugin.NRWidgets.Enumerations;
using UpdateReason = ServiceStudio.PluginAPI.UpdateReason;

namespace ServiceStudio.Plugin.NRWidgets
{
	[CustomObject("{f93583aa-0e18-3373-37f4-eb687afe5cba}")]
	[CustomServiceStudioObject(DisplayName = "Image",
		Description = "Displays an image from a defined source.",
		Icon = "Image.ico",
		IsShownInTools = true,
		NameIsOptional = true)]
	internal sealed class ImageDescriptor : CustomWidgetDescriptor<ImageDescriptor>, IImageWidgetDescriptor
	{
		/// <summary>
		/// The delegate decides whether a Type value may be picked. It starts from true, and only
		/// SupportsTypeValue can turn it false.
		/// </summary>
		public static readonly EnumProperty<Enumerations.Type> TypeProperty
			= new EnumProperty<Enumerations.Type>("Type", "Type", Enumerations.Type.Static,
				"Specifies the source of the image: Local Image, External URL or Binary Data.", "", true, true, new EnumProperty<Enumerations.Type>.Values()
					{
						{ Enumerations.Type.Static, "Local Image" },
						{ Enumerations.Type.External, "External URL" },
						{ Enumerations.Type.Binary, "Binary Data" }
					}, delegate (ICustomObject obj, Enumerations.Type value)
					{
						bool result = true;
						SupportsTypeValue(obj as IImage, value, ref result);
						return result;
					}, null);

		public static readonly ImageReferenceProperty ImageProperty
			= new ImageReferenceProperty("Image", "Image", null,
				"Defines the image to display when Type is set to Local Image.", false, "", true, true);

		public static readonly ExpressionProperty<string> UrlProperty
			= new ExpressionProperty<string>("Url", "URL", PropertyType.Text,
				"Defines the URL of the image to display when Type is set to External URL.", null, false, "", true, true);

		public static readonly ExpressionProperty<byte[]> ImageContentProperty
			= new ExpressionProperty<byte[]>("ImageContent", "Image Content", PropertyType.BinaryData,
				"Defines the image to display when Type is set to Binary Data.", null, false, "", true, true);

		public static readonly ImageReferenceProperty DefaultImageProperty
			= new ImageReferenceProperty("DefaultImage", "Default Image", null,
				"Image to display when the Binary Data image cannot be fetched.", false, "", true, true);

		public static readonly BuiltInProperty WidthProperty
			= new BuiltInProperty("Width", "", false);

		public static readonly BuiltInProperty MarginTopProperty
			= new BuiltInProperty("MarginTop", "", false);

		public static readonly BuiltInProperty MarginLeftProperty
			= new BuiltInProperty("MarginLeft", "", false);

		public static readonly StyleProperty StyleProperty
		= new StyleProperty("Style", "Style Classes", "", "Specifies one or more style classes to apply to the widget. Separate multiple values with spaces.", "", true, true);

		private static readonly string[] ExtendedPropertiesSuggestions = new string[] { "alt", "srcset" };

		/// <summary>
		/// Only Binary is restricted, and only inside an email screen, where support depends on
		/// whether the ReactiveEmailV2 feature can be used in the widget's context. Every other
		/// value and placement leaves the incoming flag unchanged.
		/// </summary>
		private static void SupportsTypeValue(IImage obj, Enumerations.Type value, ref bool isSupported)
		{
			if (value == Enumerations.Type.Binary && ((IModelObject)obj).IsInside<IEmailScreen>())
				isSupported = ModelFeatures.ReactiveEmailV2.CanBeUsedInServiceStudio(PluginProvider.GetContext((BridaNia.Model.IObjectSignature)obj));
		}

		/// <summary>
		/// This is the full set of properties the widget carries, whatever its Type.
		/// PropertyIsVisible and InnerPropertyIsVisible do the filtering later.
		/// </summary>
		protected sealed override System.Collections.Generic.IEnumerable<Property> GetBasePropertyDefinitions()
		{
			yield return TypeProperty;
			yield return ImageProperty;
			yield return UrlProperty;
			yield return ImageContentProperty;
			yield return DefaultImageProperty;
			yield return WidthProperty;
			yield return MarginTopProperty;
			yield return MarginLeftProperty;
			yield return StyleProperty;
		}

		public sealed override void OnPropertyUpdate(ICustomObject obj, Property property, object value, UpdateReason reason)
		{
			// Updates that arrive before the object is initialized are ignored, so loading a
			// widget does not rewrite its properties.
			if (!obj.IsInitialized)
				return;

			IImage target = (IImage)obj;

			// Only a change to Type has a reaction here. Every other property update falls through
			// with no effect.
			switch (property.Name)
			{
				case ("Type"):
					OnTypePropertyUpdated(target, (Enumerations.Type)value, reason);
					break;
			}
		}

		/// <summary>
		/// Each validator checks the object's current Type and stored value, not the passed value.
		/// A source is therefore mandatory only when Type selects it: a null Url with Type Static
		/// raises no message.
		/// </summary>
		public sealed override void ValidateProperty(ICustomObject obj, Property property, object value, IValidationMessageCreator validationMessageCreator)
		{
			IImage target = (IImage)obj;

			switch (property.Name)
			{
				case ("Image"):
					ValidateImageProperty(target, (BridaNia.Model.UI.IImageSignature)value, validationMessageCreator);
					break;
				case ("Url"):
					ValidateUrlProperty(target, (BridaNia.Model.IExpression)value, validationMessageCreator);
					break;
				case ("ImageContent"):
					ValidateImageContentProperty(target, (BridaNia.Model.IExpression)value, validationMessageCreator);
					break;
			}
		}

		protected override bool InnerPropertyIsVisible(ICustomObject obj, Property property)
		{
			// Default Image is hidden whenever the widget is an email screen or sits inside one,
			// before the base rules are consulted.
			if (((IModelObject)obj).IsOrIsInside<IEmailScreen>() && property == DefaultImageProperty)
				return false;

			return base.InnerPropertyIsVisible(obj, property);
		}


		private void OnTypePropertyUpdated(IImage obj, Enumerations.Type value, UpdateReason reason)
		{
			// Initialization updates skip the rewrite even on an initialized object. The cast that
			// follows requires obj to be the concrete Image class.
			if (reason == UpdateReason.Initialization)
				return;

			((ServiceStudio.Plugin.NRWidgets.Image)obj).UpdatePropertiesBasedOnType();
		}

		private void ValidateImageProperty(IImage obj, BridaNia.Model.UI.IImageSignature value, IValidationMessageCreator validationMessageCreator)
		{
			if (obj.Type == Enumerations.Type.Static && obj.Image == null)
				validationMessageCreator.CreateIsMandatoryPropertyMessage();
		}

		private void ValidateUrlProperty(IImage obj, BridaNia.Model.IExpression value, IValidationMessageCreator validationMessageCreator)
		{
			if (obj.Type == Enumerations.Type.External && obj.Url == null)
				validationMessageCreator.CreateIsMandatoryPropertyMessage();
		}

		private void ValidateImageContentProperty(IImage obj, BridaNia.Model.IExpression value, IValidationMessageCreator validationMessageCreator)
		{
			if (obj.Type == Enumerations.Type.Binary && obj.ImageContent == null)
				validationMessageCreator.CreateIsMandatoryPropertyMessage();
		}

		public override System.Collections.Generic.IEnumerable<RuntimeProperty> RuntimeProperties => base.RuntimeProperties;
		public override System.Collections.Generic.IEnumerable<Event> Events => base.Events;
		public override bool HasValidationProperties => false;
		public override bool IsValidationAggregator => false;
		public override System.Collections.Generic.IEnumerable<ServiceStudio.PluginAPI.Descriptors.Placeholder> Placeholders => base.Placeholders;
		/// <summary>
		/// Because the widget is allowed in emails, Type support and Default Image visibility check
		/// for email screens.
		/// </summary>
		public override bool IsAllowedInEmails => true;

		protected override IWidgetRenderingDefinition CreateRenderingDefinition()
		{
			return new ImageDescriptor.RenderingDefinition(this);
		}

		/// <summary>
		/// These private overloads forward to the public ICustomObject versions, which return fixed
		/// help identifiers.
		/// </summary>
		private string GetHelpUrl(IImage obj)
		{
			return GetHelpUrl((ICustomObject)obj);
		}

		private string GetHelpUrlForProperties(IImage obj, string propertyName)
		{
			return GetHelpUrlForProperties((ICustomObject)obj, propertyName);
		}

		public override System.Type ConcreteInterfaceType => typeof(IImage);
		public override System.Type ConcreteClassType => typeof(Image);

		public override string GetESpaceTab()
		{
			return Image.Kind.Instance.ESpaceTreeTab;
		}

		/// <summary>
		/// Registration runs each time an instance is constructed, not once per type.
		/// </summary>
		public ImageDescriptor()
		{
			WidgetFactory.RegisterImplementation<IImageWidgetDescriptor>(this);
		}

		public void SetWidth(ICustomWidget widget, object width)
		{
			WidthProperty.SetValue(widget, width);
		}

		public object GetWidth(ICustomWidget widget)
		{
			return WidthProperty.GetValue(widget);
		}

		/// <summary>
		/// Does the same as SetImageTypeAsBinary: both set Type to Binary.
		/// </summary>
		public void SetTypeAsBinary(ICustomWidget widget)
		{
			TypeProperty.SetValue(widget, Enumerations.Type.Binary);
		}

		/// <summary>
		/// An empty string is returned for every widget, so Width has no default value.
		/// </summary>
		public override string GetWidthDefaultValue(ICustomWidget widget)
		{
			return string.Empty;
		}

		/// <summary>
		/// Only the first dropped element is inspected, and the drop is offered only when its data
		/// type is binary. A null return refuses the drop.
		/// </summary>
		public override DropFeedback CanHandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
		{
			var attribute = dropParameters.ObjectsToDrop.First();

			if (attribute != null && attribute.Type != null && attribute.Type.TypeKind == TypeKind.Binary)
				return new ServiceStudio.PluginAPI.DragDrop.DropFeedback(GetIcon(), attribute.Name);

			return null;
		}

		public override DropFeedback HandleDrop(UIDropParameters<IScreenDataElement> dropParameters)
		{
			// Single throws unless exactly one element is being dropped.
			var attribute = dropParameters.ObjectsToDrop.Single();

			var expressionText = attribute.GetExpressionText(dropParameters.WidgetHandlingDrop, true);
			ImageContentProperty.SetValue(dropParameters.WidgetHandlingDrop, expressionText);
			TypeProperty.SetValue(dropParameters.WidgetHandlingDrop, Enumerations.Type.Binary);

			// Feedback is returned only when the attribute has a parent. Without one the method
			// returns null, even though content and Type have already been set.
			if (attribute.Parent != null)
			{
				if (attribute.Parent.Type is IStructureType parent)
				{
					// Looks for the field of the parent structure with the dropped attribute's
					// name. If that field has a default picture, it becomes Default Image.
					// SingleOrDefault throws if two fields share the name.
					var outerStructureField = parent.Fields.SingleOrDefault(child => child.Name == attribute.Name);
					if (outerStructureField != null)
					{
						var defaultImage = PictureCommands.GetDefaultImageForPictureAttribute(outerStructureField);
						if (defaultImage != null)
							DefaultImageProperty.SetValue(dropParameters.WidgetHandlingDrop, defaultImage);
					}
				}

				return new DropFeedback(GetIcon(), "Created an image", (IModelObject)dropParameters.WidgetHandlingDrop,
					false, null, null);
			}

			return null;
		}

		/// <summary>
		/// Any non-null first image is accepted, with no check on its kind.
		/// </summary>
		public override DropFeedback CanHandleDrop(UIDropParameters<BridaNia.Model.UI.IImageSignature> dropParameters)
		{
			var attribute = dropParameters.ObjectsToDrop.First();

			if (attribute != null)
				return new ServiceStudio.PluginAPI.DragDrop.DropFeedback(GetIcon(), attribute.Name);

			return null;
		}

		public override DropFeedback HandleDrop(UIDropParameters<BridaNia.Model.UI.IImageSignature> dropParameters)
		{
			// The dropped image becomes the Static source, so a Binary or External widget switches
			// to Local Image.
			var attribute = dropParameters.ObjectsToDrop.Single();

			ImageProperty.SetValue(dropParameters.WidgetHandlingDrop, attribute);
			TypeProperty.SetValue(dropParameters.WidgetHandlingDrop, Enumerations.Type.Static);

			return new DropFeedback(GetIcon(), "Created an image", (IModelObject)dropParameters.WidgetHandlingDrop, false, null, null);
		}

		public override System.Collections.Generic.IEnumerable<string> GetExtendedPropertyNameSuggestions()
		{
			// alt and srcset come first, followed by the base suggestions.
			return ExtendedPropertiesSuggestions.Concat(base.GetExtendedPropertyNameSuggestions());
		}

		/// <summary>
		/// Base visibility is applied first. Then each source property is shown only for its own
		/// Type. For example, with External only Url is shown, and Image, Image Content and Default
		/// Image are hidden. All other properties follow the base rules.
		/// </summary>
		public override bool PropertyIsVisible(ICustomObject obj, Property property)
		{
			if (!base.PropertyIsVisible(obj, property))
				return false;

			Enumerations.Type type = TypeProperty.GetValue(obj);
			if (property == ImageProperty)
				return type == Enumerations.Type.Static;

			if (property == UrlProperty)
				return type == Enumerations.Type.External;

			if (property == DefaultImageProperty || property == ImageContentProperty)
				return type == Enumerations.Type.Binary;

			return true;
		}

		/// <summary>
		/// Returns the property that matches Type. Static, and any other value, falls back to
		/// Image.
		/// </summary>
		public override string GetDefaultPropertyName(ICustomObject obj)
		{
			if (TypeProperty.GetValue(obj) == Enumerations.Type.External)
				return UrlProperty.Name;
			if (TypeProperty.GetValue(obj) == Enumerations.Type.Binary)
				return ImageContentProperty.Name;

			return ImageProperty.Name;
		}

		public void SetImageTypeAsBinary(ICustomWidget widget)
		{
			TypeProperty.SetValue(widget, Enumerations.Type.Binary);
		}

		public void SetImageContentProperty(ICustomWidget widget, string expressionText)
		{
			ImageContentProperty.SetValue(widget, expressionText);
		}

		public void SetStyle(ICustomWidget widget, string style)
		{
			StyleProperty.SetValue(widget, style);
		}

		public string GetStyle(ICustomWidget widget)
		{
			// Reads the style back as expression text, while SetStyle stores the value through
			// SetValue.
			return StyleProperty.GetExpressionValue(widget);
		}

		ImageReferenceProperty IImageWidgetDescriptor.ImageProperty => ImageProperty;

		/// <summary>
		/// Both help methods return fixed identifiers whatever the object or property.
		/// </summary>
		public override string GetHelpUrl(ICustomObject obj)
		{
			return "30021";
		}

		public override string GetHelpUrlForProperties(ICustomObject obj, string propertyName)
		{
			return "30043";
		}

		/// <summary>
		/// Supplies the property values used when the widget is rendered.
		/// </summary>
		private class RenderingDefinition : AbstractCustomWidgetDescriptor<ImageDescriptor>.AbstractRenderingDefinition<IImageSignature>
		{
			public RenderingDefinition(ImageDescriptor owner) : base(owner)
			{
			}

			protected override IDictionary<string, object> CustomizeProperties(IImageSignature widget)
			{
				IDictionary<string, object> dictionary = base.CustomizeProperties(widget);
				// A Binary widget is rendered as a Static one by changing only this dictionary
				// entry. The widget's own Type property is not set here.
				if (widget.Type == Enumerations.Type.Binary)
					dictionary["Type"] = Enumerations.Type.Static;
				return dictionary;
			}
		}
	}
}

/*
 * Exposes an image widget held as a reference object through IImageSignature. Every signature
 * member is read from ImageDescriptor's static property objects, not from fields of its own. The
 * nested Kind creates instances by key for loading and merging, supplies the class tag name, and
 * ties the kind to the ImageDescriptor instance, so these readers match the descriptor's property
 * definitions.
 */
using System;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Mobile.Widgets;
using static ServiceStudio.Model.NRWebWidgets;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Descriptors.Properties;

namespace ServiceStudio.Plugin.NRWidgets
{
	internal sealed class ReferenceImage : ServiceStudio.Model.NRWebWidgets.ReferenceCustomWidget, IImageSignature, IMobileWidgetSignature, IWidgetSignature, IObjectSignature
	{
		/// <summary>
		/// Used only by Kind's factory methods, which create objects from an ObjectKey.
		/// </summary>
		private ReferenceImage(ObjectKey key)
			: base(key, null)
		{
		}

		public ReferenceImage(ServiceStudio.Undo.IUndoDeserializer reader)
			: base(reader)
		{
		}

		/// <summary>
		/// Type, Image and DefaultImage are read as values. Url, ImageContent and Style return the
		/// stored expression instead.
		/// </summary>
		Enumerations.Type IImageSignature.Type => ((Property<Enumerations.Type>)ImageDescriptor.TypeProperty).GetValue((ServiceStudio.PluginAPI.Model.ICustomObject)this);

		BridaNia.Model.UI.IImageSignature IImageSignature.Image => ((Property<BridaNia.Model.UI.IImageSignature>)ImageDescriptor.ImageProperty).GetValue((ServiceStudio.PluginAPI.Model.ICustomObject)this);

		BridaNia.Model.IExpression IImageSignature.Url => ((BridaNia.Model.IExpression)ImageDescriptor.UrlProperty.GetExpression((ServiceStudio.PluginAPI.Model.ICustomObject)this));

		BridaNia.Model.IExpression IImageSignature.ImageContent => ((BridaNia.Model.IExpression)ImageDescriptor.ImageContentProperty.GetExpression((ServiceStudio.PluginAPI.Model.ICustomObject)this));

		BridaNia.Model.UI.IImageSignature IImageSignature.DefaultImage => ((Property<BridaNia.Model.UI.IImageSignature>)ImageDescriptor.DefaultImageProperty).GetValue((ServiceStudio.PluginAPI.Model.ICustomObject)this);

		BridaNia.Model.IExpression IImageSignature.Style => ((BridaNia.Model.IExpression)((ExpressionProperty<string>)ImageDescriptor.StyleProperty).GetExpression((ServiceStudio.PluginAPI.Model.ICustomObject)this));
		System.Collections.Generic.IEnumerable<IExtendedPropertySignature> IImageSignature.ExtendedProperties => ExtendedPropertiesSequence;

		/// <summary>
		/// Every ReferenceImage reports the one shared Kind instance.
		/// </summary>
		protected override ServiceStudio.Model.AbstractObjectKind ConcreteKind => ReferenceImage.Kind.Instance;

		public class Kind : ServiceStudio.Model.NRWebWidgets.ReferenceCustomWidget.Kind
		{
			public static readonly ReferenceImage.Kind Instance = new ReferenceImage.Kind();

			/// <summary>
			/// Loading and merging both build the object through the private key constructor.
			/// </summary>
			protected override ServiceStudio.Model.AbstractObject CreateInstanceFromLoader(ObjectKey key)
			{
				return new ReferenceImage(key);
			}
			protected override ServiceStudio.Model.AbstractObject CreateInstanceOnMerge(ObjectKey key)
			{
				return new ReferenceImage(key);
			}
			protected override string ConcreteClassTagName => "BridaNia.Plugin.NRWidgets.ReferenceImage";

			/// <summary>
			/// Links this kind to the ImageDescriptor that defines the properties read above.
			/// </summary>
			public override CustomObjectDescriptor Descriptor => CustomObjectDescriptor<ImageDescriptor>.Instance;
		}
	}
}

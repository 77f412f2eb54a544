/*
 * Declares the Image widget as a read-only IImageSignature and an editable IImage built by
 * ImageBuilder. Type sits beside Image, Url, ImageContent and DefaultImage, and Url is the default
 * property on the editable side. ImageContent can be set from expression text or from a byte
 * array.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.UI.Mobile;
using BridaNia.Model.UI.Mobile.Events;
using BridaNia.Model.UI.Mobile.Widgets;
using IImageSignature = BridaNia.Model.UI.IImageSignature;

namespace ServiceStudio.Plugin.NRWidgets
{
    [OSMeta.Designer("NRWidgets.Image_WD_Smart_Widget_Properties")]
    public interface IImageSignature : IMobileWidgetSignature
    {

        [OSMeta.Designer("NRWidgets.Type_Prop")]
        ServiceStudio.Plugin.NRWidgets.Enumerations.Type Type { get; }

        /// <summary>
        /// The type is written in full because, inside this namespace, IImageSignature names the
        /// widget's own interface declared here, not the platform image type.
        /// </summary>
        [OSMeta.Designer("NRWidgets.Image_Prop")]
        BridaNia.Model.UI.IImageSignature Image { get; }

        [OSMeta.Designer("NRWidgets.Url_Prop")]
        BridaNia.Model.IExpression Url { get; }

        [OSMeta.Designer("NRWidgets.ImageContent_Prop")]
        BridaNia.Model.IExpression ImageContent { get; }

        [OSMeta.Designer("NRWidgets.DefaultImage_Prop")]
        BridaNia.Model.UI.IImageSignature DefaultImage { get; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        BridaNia.Model.IExpression Style { get; }

        IEnumerable<IExtendedPropertySignature> ExtendedProperties { get; }

    }

    [OSMeta.Designer("NRWidgets.Image_Plugin_Widget_Properties",IconName = "nrimage.png", GetIconImage  = typeof(Properties.Resources))]
    [OSMeta.Builder(typeof(ImageBuilder))]
    public interface IImage : IImageSignature, IMobileWidget
    {
        [OSMeta.Designer("NRWidgets.Type_Prop")]
        new ServiceStudio.Plugin.NRWidgets.Enumerations.Type Type { get; set; }

        /// <summary>
        /// Image and DefaultImage, unlike the expression properties, have plain setters that take a
        /// platform image signature.
        /// </summary>
        [OSMeta.Designer("NRWidgets.Image_Prop")]
        new BridaNia.Model.UI.IImageSignature Image { get; set; }

        [OSMeta.Designer("NRWidgets.Url_Prop", IsDefaultProperty = true)]
        new BridaNia.Model.IExpression Url { get; }

        new void SetUrl(string value);

        [OSMeta.Designer("NRWidgets.ImageContent_Prop")]
        new BridaNia.Model.IExpression ImageContent { get; }

        new void SetImageContent(string value);

        /// <summary>
        /// Unlike the other setters in this interface, this overload takes a byte array rather than
        /// expression text.
        /// </summary>
        new void SetImageContent(byte[] value);
        [OSMeta.Designer("NRWidgets.DefaultImage_Prop")]
        new BridaNia.Model.UI.IImageSignature DefaultImage { get; set; }

        [OSMeta.Designer("NRWidgets.Style_Prop")]
        new BridaNia.Model.IExpression Style { get; }

        new void SetStyle(string value);

        [OSMeta.Designer("NRWidgets.Name_Prop")]
        new string Name { get; set; }

        new ISequence<IExtendedProperty> ExtendedProperties { get; }

        new IExtendedProperty CreateExtendedProperty();

        new ISequence<BridaNia.Model.UI.Mobile.Events.IEvent> Events { get; }

        new BridaNia.Model.UI.Mobile.Events.IEvent CreateEvent();
    }
}

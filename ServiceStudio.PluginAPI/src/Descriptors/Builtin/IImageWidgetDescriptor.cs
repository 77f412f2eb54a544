using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI.Descriptors.Properties;
using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Binds to "ImageWidget". Custom image widgets start with an Image structure type; the methods
/// below switch the image and its content over to BinaryData.
/// </summary>
[WidgetDescriptor("ImageWidget")]
public interface IImageWidgetDescriptor : IWidgetWithWidthDescriptor, IWidgetWithStyleDescriptor
{
    /// <summary>
    /// Sets the image to have a Binary Data type.
    /// </summary>
    void SetTypeAsBinary(ICustomWidget widget);

    /// <summary>
    /// Sets the image of an Image widget to have a BinaryData type. This means that the image will be handled as a BinaryData type in the other server actions and producers.
    /// By default, custom image widgets will have an Image Image structure type. The only native Image widgets used to have a BinaryData type. This approach aims to generalize the behavior so we don't have this distinction.
    /// </summary>
    void SetImageTypeAsBinary(ICustomWidget widget);

    /// <summary>
    /// Sets the image conntent property with a BinaryData value and it has an expression.
    /// By default, the content property value has its value directly aligned to the corresponding data type according to the context data type. E.g., if Image widget displays an image uploaded from a server action, it will have a Image type and it's content property value will be Get_Image_Attribute...IMG_LOGIN_MASTER and the data display will show the image property instead of the content property. 
    /// So, if there's a need to show the binary data attribute and not the image attribute, this method should be used.
    /// </summary>
    void SetImageContentProperty(ICustomWidget widget, string expressionText);

    /// <summary>
    /// Image reference property of the widget, kept separate from the BinaryData content expression
    /// set through SetImageContentProperty.
    /// </summary>
    ImageReferenceProperty ImageProperty { get; }
}

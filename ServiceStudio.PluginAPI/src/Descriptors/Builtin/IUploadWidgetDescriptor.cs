using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Binds to "UploadWidget"; the only setting exposed removes any file type restriction.
/// </summary>
[WidgetDescriptor("UploadWidget")]
public interface IUploadWidgetDescriptor : IWidgetWithChildrenDescriptor
{
    /// <summary>
    /// Sets the Upload to accept any file
    /// </summary>
    void SetAcceptAny(ICustomWidget widget);
}

using BridaNia.Model.UI;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.PluginAPI.Model.UI;

/// <summary>
/// Represents a builtin widget that we provide out-of-the-box in the Service Studio Forge Component
/// </summary>
public interface IBuiltinWidget : IWidget, IDraggableType, IWidgetSignature
{
    /// <summary>
    /// Kind that tells which builtin widget this is.
    /// </summary>
    IBuiltinWidgetKind Kind { get; }
}

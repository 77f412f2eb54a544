using ServiceStudio.PluginAPI.Model.UI;

namespace ServiceStudio.PluginAPI.DragDrop;

/// <summary>
/// Drop details shared by every dragged type.
/// </summary>
public interface IUIDropParameters
{
    /// <summary>
    /// Content node that receives the drop.
    /// </summary>
    IContentNode ContentNode { get; }
    
    /// <summary>
    /// The widget that is the target of the drop.
    /// If 'Position' is 'Replace' this widget will be the one that will be substituted. 
    /// </summary>
    IWidget? OriginalDropTargetWidget { get; }

    /// <summary>
    /// The relative position where the dragged widget is being dropped.
    /// </summary>
    DropRelativePosition Position { get; }
}

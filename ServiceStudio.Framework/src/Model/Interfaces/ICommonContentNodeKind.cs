/*
 * Exposes the draggable kinds used for text and if widgets, plus a block flag; the web variant
 * adds a kind for block instances.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface ICommonContentNodeKind
    {
        bool IsBlock { get; }

        IDraggableKind TextWidgetKind { get; }

        IDraggableKind IfWidgetKind { get; }
    }

    public interface ICommonWebContentNodeKind : ICommonContentNodeKind
    {
        IDraggableKind WebBlockInstanceWidgetKind { get; }
    }
}

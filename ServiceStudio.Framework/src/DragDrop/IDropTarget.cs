using ServiceStudio.Model;

namespace ServiceStudio.DragDrop
{
    public interface IDropTarget
    {
    }
}

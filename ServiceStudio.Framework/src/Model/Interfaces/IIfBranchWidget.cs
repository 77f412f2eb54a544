/*
 * Describes one branch of an if widget, with its boolean branch value, an emptiness flag and the
 * if widget that owns it.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IIfBranchWidget : IWidget, IContentObject, ITopLevelWidgetParent, IExpandableWidget
    {
        bool Branch { get; }
        bool IsEmpty { get; }
        IIfWidget Parent { get; }
    }
}

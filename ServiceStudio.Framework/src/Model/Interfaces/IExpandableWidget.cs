
/*
 * Describes whether a widget is expanded and which design-mode widget expands it.
 */
namespace ServiceStudio.Model.Interfaces
{
    public interface IExpandableWidget : IObject
    {
        bool IsExpanded { get; }
        IWidgetWithDesignMode ExpandingOwner { get; }
    }
}

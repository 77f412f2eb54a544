using ServiceStudio.PluginAPI.Model.UI;
using System.Collections.Generic;

namespace ServiceStudio.PluginAPI.Descriptors.Builtin;

/// <summary>
/// Binds to "ListItemWidget". A list item has a content placeholder plus left and right action
/// placeholders; AddNewItem places a sibling on the chosen side and returns it. DeletePlaceholders
/// keeps the first item.
/// </summary>
[WidgetDescriptor("ListItemWidget")]
public interface IListItemWidgetDescriptor : IWidgetWithStyleDescriptor, IWidgetWithChildrenDescriptor
{
    /// <summary>
    /// Adds a new list item widget either to the right or left of the current one.
    /// </summary>
    /// <param name="widget"></param>
    /// <param name="left"></param>
    /// <returns>The newly added list item.</returns>
    ICustomWidget AddNewItem(ICustomWidget widget, bool left);

    /// <summary>
    /// Gets the list item's children.
    /// </summary>
    /// <param name="widget"></param>
    /// <returns>The desired widget type.</returns>
    IEnumerable<IWidget> GetChildren(ICustomWidget widget);

    /// <summary>
    /// Deletes the list item's placeholders except the first item.
    /// </summary>
    /// <param name="widget"></param>
    void DeletePlaceholders(ICustomWidget widget);

    /// <summary>
    /// Gets the list item's content placeholder widget.
    /// </summary>
    /// <param name="widget"></param>
    /// <returns></returns>
    IPlaceholderWidget GetContentPlaceholder(ICustomWidget widget);

    /// <summary>
    /// Gets the list item's left actions placeholder widget.
    /// </summary>
    /// <param name="widget"></param>
    /// <returns></returns>
    IPlaceholderWidget GetLeftActionsPlaceholder(ICustomWidget widget);

    /// <summary>
    /// Gets the list item's right actions placeholder widget.
    /// </summary>
    /// <param name="widget"></param>
    /// <returns></returns>
    IPlaceholderWidget GetRightActionsPlaceholder(ICustomWidget widget);
}

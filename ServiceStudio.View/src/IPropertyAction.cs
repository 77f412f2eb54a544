/*
 * Describes an icon action attached to a property, with a tooltip and flags for hover display.
 */
using ServiceStudio.Model;

namespace ServiceStudio.View;

public interface IPropertyAction
{
    Icon Icon { get; }

    string ToolTip { get; }

    bool ShowIconOnlyOnHover { get; }

    bool ShowAddOrExpandActionOnHover { get; set; }

    bool IsAddOrExpandAction { get; set; }
}

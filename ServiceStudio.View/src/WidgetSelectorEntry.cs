/*
 * Describes one entry of a widget selector: either a widget with its tooltip and mouse callbacks,
 * or a message-only sentinel. Equality and hashing use the widget reference, the message and the
 * selection flag, so changing IsSelected makes an entry compare different from its earlier state.
 */
using System;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;

namespace ServiceStudio.View;

public sealed class WidgetSelectorEntry
{
    /// <summary>
    /// Both sentinels have the same message and no widget, so Equals treats them as equal; compare
    /// by reference to tell them apart.
    /// </summary>
    public static readonly WidgetSelectorEntry NoWidgetSelected = new(" ");
    public static readonly WidgetSelectorEntry MultipleWidgetsSelected = new(" ");

    AbstractWidget widget;
    string message;
    Func<string> toolTip;
    Action action;
    Action mouseEnterAction;
    Action mouseLeaveAction;
    Action doubleClickAction;
    Action<ContextMenuArgs> contextMenuAction;

    bool isSelected;

    private WidgetSelectorEntry(string message)
    {
        this.message = message;
    }

    /// <summary>
    /// With this constructor every callback stays null, so callers must check them before invoking.
    /// </summary>
    public WidgetSelectorEntry(AbstractWidget widget, Func<string> toolTip)
    {
        DebugExtensions.MustBeSet(widget);
        this.widget = widget;
        this.toolTip = toolTip;
    }

    public WidgetSelectorEntry(AbstractWidget widget, Func<string> toolTip, Action action, Action mouseEnterAction,
        Action mouseLeaveAction, Action doubleClickAction, Action<ContextMenuArgs> contextMenuAction)
    {
        DebugExtensions.MustBeSet(widget);
        this.widget = widget;
        this.toolTip = toolTip;
        this.action = action;
        this.mouseEnterAction = mouseEnterAction;
        this.mouseLeaveAction = mouseLeaveAction;
        this.doubleClickAction = doubleClickAction;
        this.contextMenuAction = contextMenuAction;
    }

    public AbstractWidget Widget => widget;

    public string Message => message;

    public Func<string> ToolTip => toolTip;

    public Action Action => action;

    public Action MouseEnterAction => mouseEnterAction;

    public Action MouseLeaveAction => mouseLeaveAction;

    public Action DoubleClickAction => doubleClickAction;

    public Action<ContextMenuArgs> ContextMenuAction => contextMenuAction;

    public bool IsSelected
    {
        get => isSelected;
        set
        {
            // Selection is allowed only for entries whose message StringUtils.IsEmpty accepts;
            // widget entries leave the message null.
            DebugExtensions.MustBeTrue(!value || StringUtils.IsEmpty(message));
            isSelected = value;
        }
    }

    public override bool Equals(object obj)
    {
        return obj is WidgetSelectorEntry other &&
               ReferenceEquals(widget, other.widget) &&
               message == other.message &&
               isSelected == other.isSelected;
    }

    public override int GetHashCode()
    {
        // Uses the same three fields as Equals, so equal entries hash alike.
        return widget.SafeGetHashCode() ^ message.SafeGetHashCode() ^ isSelected.GetHashCode();
    }
}

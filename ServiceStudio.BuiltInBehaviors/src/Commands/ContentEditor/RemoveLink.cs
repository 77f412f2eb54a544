/*
 * Four context-menu commands that take a link wrapper out of the content. RemoveLink starts from
 * the link itself and keeps its children in place. The three Unlink commands start from something
 * inside a link: a single widget, a text widget in edit mode, or a contiguous multi-selection.
 * Each applies-to check looks for an ILinkWidget parent or for existing children, and each execute
 * returns a selection result so the affected widgets stay selected after the change.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Commands.ContentEditor;

[Command(InteractionType.ContextMenu, "_Remove Link", "ServiceStudio.BuiltInBehaviors/Images/RemoveLink.ico")]
public sealed class RemoveLink : AutoRegistryCommand<RemoveLink, ILinkWidget>
{

    /// <summary>
    /// Offered only when the link has child widgets, so RemoveAndLeaveChildren always has something
    /// to leave behind and select.
    /// </summary>
    protected override bool InnerAppliesTo(ILinkWidget target) =>
        !target.AsAbstractWidget.GetChildWidgets().IsEmpty();

    protected override CommandResult InnerExecute(ILinkWidget target) =>
        CommandResult.Select(target.AsAbstractWidget.RemoveAndLeaveChildren().Cast<AbstractObject>());

}

[Command(InteractionType.ContextMenu, "_Unlink", "ServiceStudio.BuiltInBehaviors/Images/RemoveLink.ico")]
public sealed class UnlinkWidget : AutoRegistryCommand<UnlinkWidget, AbstractWidget>
{

    protected override bool InnerAppliesTo(AbstractWidget target) =>
        target.GetParent() is ILinkWidget;

    protected override CommandResult InnerExecute(AbstractWidget target) =>
        CommandResult.Select(target.RemoveEnclosingWidget());

}

[Command(InteractionType.ContextMenu, "_Unlink", "ServiceStudio.BuiltInBehaviors/Images/RemoveLink.ico")]
public sealed class UnlinkWidgetFromTextSelection : AutoRegistryCommand<UnlinkWidgetFromTextSelection, IWidgetWithEditableTextInEditModeCommandTarget>
{

    protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target) =>
        target.WidgetWithEditableText is ITextWidget && target.WidgetWithEditableText.AsAbstractObject.GetParent() is ILinkWidget;

    protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target)
    {
        // The selection is read before the link is removed so the same text range can be handed
        // back in the result and restored on the unwrapped text widget.
        int start = target.SelectionStart;
        int length = target.SelectedText.Length;

        return CommandResult.Select(target.WidgetWithEditableText.AsAbstractWidget.RemoveEnclosingWidget(), null,
                                    new TextSelection(start, length));
    }

}

[Command(InteractionType.ContextMenu, "_Unlink", "ServiceStudio.BuiltInBehaviors/Images/RemoveLink.ico")]
public sealed class UnlinkWidgets : AutoRegistryCommand<UnlinkWidgets, MultipleSelectionCommandTarget>
{

    protected override bool InnerAppliesTo(MultipleSelectionCommandTarget target)
    {
        // Only the first contiguous widget's parent is checked for a link; the parents of the
        // remaining widgets are not examined.
        IEnumerable<AbstractWidget> widgets = target.Objects.TryGetContiguousWidgets();
        return !widgets.IsEmpty() && widgets.First().GetParent() is ILinkWidget;
    }

    protected override CommandResult InnerExecute(MultipleSelectionCommandTarget target)
    {
        IEnumerable<AbstractWidget> widgets = target.Objects.TryGetContiguousWidgets();
        // RemoveEnclosingWidget returns the first widget in its new parent, and its index there
        // plus the selection count picks the widgets back out of the siblings. For example, if it
        // lands at index 2 and three widgets were selected, then Skip(2).Take(3) selects siblings
        // 2, 3 and 4.
        AbstractWidget firstWidget = widgets.First().RemoveEnclosingWidget();
        IEnumerable<AbstractWidget> childWidgets = firstWidget.GetParent().GetDirectChildrenOfType<AbstractWidget>();

        return CommandResult.Select(childWidgets.Skip(firstWidget.GetIndexInParentSequence()).Take(widgets.Count()));
    }

}

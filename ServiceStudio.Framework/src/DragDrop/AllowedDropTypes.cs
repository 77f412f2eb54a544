using ServiceStudio.Model;
using System;

namespace ServiceStudio.DragDrop
{
    /// <summary>
    /// Bit flags, so values combine. All is 7, which is 1 | 2 | 4.
    /// </summary>
    [Flags]
    public enum AllowedDropTypes
    {
        None = 0,
        MoveOrOpen = 1,
        CopyOrCreate = 2,
        LinkCreateOrLinkUpdate = 4,
        All = 7,
        // Drop positions that the presenters ask for; bits past those in use.
        Inside = 8,
        Siblings = 16,
        Both = Inside | Siblings,
        ExpressionInput = 32
    }

    /// <summary>
    /// Continue lets the next handler try; Forbidden refuses the drop.
    /// </summary>
    public enum DropHandleType
    {
        Handled,
        Continue,
        Forbidden,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        Rejected = 3,
        Disallow = 4,
        Force = 5,
        StopHandled = 6,
    }

    /// <summary>
    /// Plain values, not flags. Any is 7, which overlaps numerically with AllowedDropTypes.All.
    /// </summary>
    public enum DropType
    {
        Open = 0,
        Move = 1,
        Copy = 2,
        Create = 3,
        LinkCreate = 4,
        LinkUpdate = 5,
        Replace = 6,
        Any = 7,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        Undefined = 8,
        // Used by ServiceStudio.Presenter's drag-and-drop commands; next free number.
        DataAction = 9,
    }

    /// <summary>
    /// Handlers are picked by the types of the target and of the relative location.
    /// </summary>
    public interface IDropHandler
    {
        Type DropTargetType { get; }
        Type DropTargetRelativeLocationType { get; }
        DropResult Handle(IDropTarget dropTarget, DropTargetRelativeLocation dropTargetRelativeLocation, DropParameters dropParameters);
    }

    /// <summary>
    /// IsBelowAllSiblingWidgets reports whether the drop falls after every sibling.
    /// </summary>
    public interface IDropLocationExtraInfo
    {
        bool IsBefore(Model.Interfaces.ICompositeWidgetCell cell);
        bool IsBelowAllSiblingWidgets { get; }
    }
}

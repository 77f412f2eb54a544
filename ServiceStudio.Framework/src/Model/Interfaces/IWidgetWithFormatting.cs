/*
 * Declares a widget whose style is set from a plain string through SetStyle. Its Style is read
 * back only as an expression object.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Commands;
using ServiceStudio.Undo;

namespace ServiceStudio.Model.Interfaces
{
    public interface IWidgetWithFormatting : IWidget, ICommandTarget, IImportTarget, IPasteTarget, ITrackableObject,  IDropTarget, IDraggableObject
    {
        void SetStyle(string value);
        global::ServiceStudio.Expressions.AbstractExpression Style { get; }
    }
}

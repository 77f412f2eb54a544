/*
 * Declares a widget whose Text can be read and written, together with the property descriptor that
 * describes that text property.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Commands;
using ServiceStudio.Undo;

namespace ServiceStudio.Model.Interfaces
{
    public interface IWidgetWithEditableText : IWidget, ICommandTarget, IImportTarget, IPasteTarget, ITrackableObject, IDropTarget, IDraggableObject
    {
        string Text { get; set; }
        PropertyDescriptor TextPropertyDescriptor { get; }
    }
}

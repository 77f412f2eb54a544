/*
 * Declares a widget that exposes the property descriptor for its data source, alongside the shared
 * widget, editing and drag-drop contracts.
 */
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Commands;
using ServiceStudio.Undo;

namespace ServiceStudio.Model.Interfaces
{

    public interface IWidgetWithDataSource : IWidget, ICommandTarget, IImportTarget, IPasteTarget, ITrackableObject, IDropTarget, IDraggableObject
    {
        PropertyDescriptor DataSourcePropertyDescriptor { get; }
    }
}

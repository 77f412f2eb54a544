/*
 * Makes a plugin custom object descriptor both a draggable kind and a draggable object.
 */
using ServiceStudio.Model;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.Presenter {
    public interface ICustomObjectDraggableKind : IDraggableKind, IDraggableObject {
        CustomObjectDescriptor CustomObject { get; }
    }
}

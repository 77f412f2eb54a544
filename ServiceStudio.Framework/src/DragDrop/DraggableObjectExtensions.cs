/*
 * Unwraps a dragged object into items of a requested type: a multiple selection is flattened
 * recursively, a matching object yields itself, and anything else is tested through its preview
 * object. For a dragged screen data element, that preview is the leaf's abstract object.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.DragDrop {
    public static class DraggableObjectExtensions {
        public static IEnumerable<T> GetWrappedObjects<T>(this IDraggableObject draggableObj) {
            if (draggableObj is MultipleSelectionDrag multipleSelection) {
                return multipleSelection.Objects.SelectMany(obj => GetWrappedObjects<T>(obj));
            } else if (draggableObj is T) {
                return ((T) draggableObj).ToEnumerable();
            } else {
                IDraggableObject objectForPreview = draggableObj.GetObjectForPreview();
                // A preview that does not match yields an empty sequence instead of failing the
                // cast.
                return (objectForPreview is T) ? ((T) objectForPreview).ToEnumerable() : Enumerable.Empty<T>();
            }
        }

        public static IDraggableObject GetObjectForPreview(this IDraggableObject draggableObj) {
            return (draggableObj is DraggedScreenDataElement) ? ((DraggedScreenDataElement) draggableObj).Leaf.AsAbstractObject : draggableObj;
        }
    }
}

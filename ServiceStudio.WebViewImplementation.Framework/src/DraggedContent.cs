/*
 * Pairs an icon with display text for showing dragged items. GetDraggedContent turns a draggable
 * object into such pairs, checking the known types in order so the first match wins. A multiple
 * selection is flattened recursively, and any other type gives an empty sequence.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Scope;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.WebViewImplementation.Framework
{
    internal class DraggedContent
    {
        public DraggedContent(Icon icon, string text)
        {
            Icon = icon;
            Text = text;
        }

        public Icon Icon { get; }

        public string Text { get; }                

        public static IEnumerable<DraggedContent> GetDraggedContent(IDraggableObject draggableObject)
        {
            if (draggableObject is AbstractObject dragObject)
                return new DraggedContent(dragObject.Icon, dragObject.DisplayName).ToEnumerable();

            if (draggableObject is AbstractObjectKind dragObjectKind)
                return new DraggedContent(dragObjectKind.Icon, dragObjectKind.DisplayName).ToEnumerable();

            if (draggableObject is GenericDraggableKind draggableObjectKind)
                return new DraggedContent(draggableObjectKind.Icon, draggableObjectKind.DisplayName).ToEnumerable();

            if (draggableObject is CustomObjectDraggableKind customDraggableObjectKind)
                return new DraggedContent(customDraggableObjectKind.Icon, customDraggableObjectKind.DisplayName).ToEnumerable();

            // A screen data element takes its icon and name from its leaf's abstract object.
            if (draggableObject is DraggedScreenDataElement screenDataElement)
                return new DraggedContent(screenDataElement.Leaf.AsAbstractObject.Icon, screenDataElement.Leaf.AsAbstractObject.DisplayName).ToEnumerable();

            if (draggableObject is ScopeEntry draggedScopeEntry)
                return new DraggedContent(draggedScopeEntry.Icon, draggedScopeEntry.DisplayName).ToEnumerable();

            // Nested multiple selections are flattened by recursion, and the result is produced
            // lazily when enumerated.
            if (draggableObject is MultipleSelectionDrag multipleDrag)
                return multipleDrag.Objects.SelectMany(GetDraggedContent);

            return Enumerable.Empty<DraggedContent>();
        }
    }
}

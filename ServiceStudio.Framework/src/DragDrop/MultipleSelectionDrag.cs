/*
 * Groups several dragged objects into one drag and holds them in hierarchical order of their
 * preview objects, so consumers see them in model order.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.DragDrop {
    public sealed class MultipleSelectionDrag: IDraggableObject {
        readonly IDraggableObject[] objects;
        public IEnumerable<IDraggableObject> Objects { get { return this.objects; } }

        public MultipleSelectionDrag(IEnumerable<IDraggableObject> objects) {
            // Requires at least two objects, and an empty or single-item selection is flagged by
            // the debug check.
            DebugExtensions.MustBeFalse(objects.IsEmptyOrSingle());
            
            this.objects = objects.OrderBy(obj => obj, Comparer<IDraggableObject>.Create(HierarchicalCompare)).ToArray();
        }

        public IEnumerable<T> GetWrappedObjects<T>() {            
            return Objects.SelectMany(obj => obj.GetWrappedObjects<T>());
        }

        static int HierarchicalCompare(IDraggableObject left, IDraggableObject right) {
            AbstractObject a = left.GetObjectForPreview() as AbstractObject;
            AbstractObject b = right.GetObjectForPreview() as AbstractObject;

            // Objects whose preview is not an AbstractObject compare as equal, so OrderBy, which
            // is stable, keeps their input order.
            if (a == null || b == null) {
                return 0;
            }

            return a.HierarchicalCompare(b);
        }

        public override string ToString() {
            return "MultipleSelectionDrag: " + this.objects.StrCat(" ");
        }
    }

}

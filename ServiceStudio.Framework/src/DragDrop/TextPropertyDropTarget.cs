/*
 * Pairs a model object with one of its property descriptors as a drop target; both are set in the
 * constructor and are readonly.
 */
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.DragDrop {
    public sealed partial class TextPropertyDropTarget: IDropTarget {
        public readonly AbstractObject Owner;
        public readonly PropertyDescriptor Property;

        public TextPropertyDropTarget(AbstractObject owner, PropertyDescriptor property) {
            this.Owner = owner;
            this.Property = property;
        }
    }

}

using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.DragDrop {
    public sealed partial class TextPropertyDropTarget: IDropTarget {
        public readonly PropertyDescriptor Property;

        /// <summary>
        /// Owner is assigned here but declared in the other part of this partial class.
        /// </summary>
        public TextPropertyDropTarget(AbstractObject owner, PropertyDescriptor property) {
            this.Owner = owner;
            this.Property = property;
        }
    }

}

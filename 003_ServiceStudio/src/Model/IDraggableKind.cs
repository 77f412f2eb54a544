using ServiceStudio.DragDrop;
using ServiceStudio.Presenter;

namespace ServiceStudio.Model
{
    /// <summary>
    /// Object kind that can be dragged into parents of kinds it allows.
    /// </summary>
    public interface IDraggableKind : IDraggableObject
    {
        AbstractObjectKind AsAbstractObjectKind { get; }
        bool IsAllowedInKind(AbstractObjectKind parentKind);

        /// <summary>
        /// Creates a new object of this kind inside parent, as when it is dropped there.
        /// </summary>
        AbstractObject CreateInstanceInParent(AbstractObject parent);
        string DisplayName { get; }
        InteractionItemOrder Order { get; }
    }
}

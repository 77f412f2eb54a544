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
        /// Whether an object of this kind may be placed inside the given parent object.
        /// </summary>
        bool IsAllowedIn(AbstractObject parent);

        /// <summary>
        /// Creates a new object of this kind inside parent, as when it is dropped there.
        /// </summary>
        AbstractObject CreateInstanceInParent(AbstractObject parent);
        string DisplayName { get; }

        /// <summary>
        /// The icon of this kind for an object of it placed under sourceObject (or of the kind itself).
        /// </summary>
        Icon GetIconForObject(AbstractObject sourceObject, bool isForObjectKind = false);
        InteractionItemOrder Order { get; }
    }
}

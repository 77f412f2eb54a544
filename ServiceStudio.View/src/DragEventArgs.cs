using ServiceStudio.DragDrop;

namespace ServiceStudio.View
{
    /// <summary>
    /// Carries the object a drag source starts dragging to the manager.
    /// </summary>
    public class DragEventArgs
    {
        public DragEventArgs(DragInfo dragInfo)
        {
            ObjectBeingDragged = dragInfo;
        }

        /// <summary>
        /// The instance of the DragSource that is being dragged at this moment
        /// </summary>
        public DragInfo ObjectBeingDragged
        {
            get;
        }
    }
}

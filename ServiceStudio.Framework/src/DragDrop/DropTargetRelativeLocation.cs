using ServiceStudio.Framework.Recorder;

namespace ServiceStudio.DragDrop
{
    #region Public

    // Type that identifies the relative location to an item of a drag & drop.
    // Usually an enum on the type of IDropTarget.
    // If you need more complex structures of relative location (ex.: cell index) you can create subclasses of this.
    public abstract class DropTargetRelativeLocation : IRecordable
    {
        /// <summary>
        /// A recording refers to a relative location only to replay a drop; a location is not a model object
        /// and cannot be deleted.
        /// </summary>
        void IRecordable.Delete()
        {
            throw new System.NotSupportedException("A drop location cannot be deleted.");
        }
    }

    #endregion // Public
}

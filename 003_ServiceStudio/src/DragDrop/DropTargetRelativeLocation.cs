using ServiceStudio.Framework.Recorder;

namespace ServiceStudio.DragDrop
{
    #region Public

    // Type that identifies the relative location to an item of a drag & drop.
    // Usually an enum on the type of IDropTarget.
    // If you need more complex structures of relative location (ex.: cell index) you can create subclasses of this.
    public abstract class DropTargetRelativeLocation : IRecordable
    {
    }

    #endregion // Public
}

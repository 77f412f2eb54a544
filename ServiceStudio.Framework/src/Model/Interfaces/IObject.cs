using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.Import;
using ServiceStudio.WeakReferences;
using ServiceStudio.CopyPaste;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.PluginAPI.Commands;

namespace ServiceStudio.Model.Interfaces
{
    /// <summary>
    /// Base contract for every model element, covering tracking, serialization, commands, import,
    /// paste, and drag and drop.
    /// </summary>
    public partial interface IObject : ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, ICustomCommandTarget, global::BridaNia.Model.IObjectSignature
    {
        /// <summary>
        /// Decides whether this element may appear in the toolbar.
        /// </summary>
        bool IsValidForToolbar();

        /// <summary>
        /// The model object itself.
        /// </summary>
        AbstractObject AsAbstractObject { get; }

        /// <summary>
        /// The model object that holds this one; null for a root.
        /// </summary>
        AbstractObject GetParent();
    }
}

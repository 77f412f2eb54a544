using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {        
        /// <summary>
        /// Sealed and empty, so every behaviour comes from AbstractContentNodeActionFlow; the
        /// interface list only re-declares contracts the base class must already satisfy, making
        /// them visible on this type.
        /// </summary>
        public sealed partial class OnSubmitAction : AbstractContentNodeActionFlow, IObjectWithDescription, global::ServiceStudio.Model.Interfaces.IObject, ITrackableObject, ISSSerializable, IObjectWithIdentifier, IXmlSerializable, ICommandTarget, IImportTarget, IPasteTarget, IDropTarget, IDraggableObject, IDraggableType, ICustomCommandTarget, IObjectSignature
        {
        }
    }
}

using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.CopyPaste;
using Resources = ServiceStudio.Properties.Resources;
using ServiceStudio;
using ServiceStudio.Expressions;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Model
{
    using C5;
    using BridaNia.ObjectKeys;
    using BridaNia.Model;
    using BridaNia.Model.Data;
    using BridaNia.Model.Implementation;
    using BridaNia.Model.Logic;
    using BridaNia.Model.Extensions;
    using ServiceStudio.Import;
    using ServiceStudio.Properties;
    using ServiceStudio.Serialization;
    using ServiceStudio.Undo;
    using ServiceStudio.Verify;
#if !FEATURE_56721_REMOVEMETHODTAG
#pragma warning disable 618
#endif
    using OSKeys = BridaNia.Model.Implementation.Keys;
    
    public static partial class Nodes
    {
        public sealed partial class ExecuteAction : AbstractExecuteAction, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IExecuteServerActionNode, ServiceStudio.Model.Interfaces.IObjectWithCalculatedName, ServiceStudio.Model.Interfaces.IObjectWithWritableName, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget
        {
		} // ExecuteAction
    } // Nodes
}

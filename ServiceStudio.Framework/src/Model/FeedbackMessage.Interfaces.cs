using BridaNia.Model;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Implementation;
using BridaNia.MetaModel;
using BridaNia.ObjectKeys;
using ServiceStudio.WeakReferences;
using ServiceStudio.Undo;
using ServiceStudio.Scope;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Expressions;
using ServiceStudio.Model;

using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.LightweightExpressions;
using ServiceStudio.Model.PropertyDescriptors;

namespace ServiceStudio.Model
{
	public static partial class NRNodes
	{
	public sealed partial class FeedbackMessage : AbstractNode, BridaNia.Model.IFlowNode, BridaNia.Model.IFlowNodeSignature, BridaNia.Model.IObjectSignature, BridaNia.Model.IObject, BridaNia.Model.Logic.Nodes.IActionNode, BridaNia.Model.Logic.Nodes.IMessageNode, ServiceStudio.Model.Interfaces.IObjectWithWritableLabel, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, ServiceStudio.Model.Interfaces.IBreakpointable
	{
	} // FeedbackMessage
	} // NRNodes
} // ServiceStudio.Model

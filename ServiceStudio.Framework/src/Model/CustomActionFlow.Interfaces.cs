using ServiceStudio.PluginAPI.Descriptors;

namespace ServiceStudio.Model
{
	public static partial class Flows
	{
		public partial class CustomActionFlow : Flows.AbstractCustomActionFlow, BridaNia.Model.Logic.Integrations.IExposedAction, ServiceStudio.Model.Interfaces.IAction, ServiceStudio.Model.Interfaces.ICallable, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget
		{
		}
	}
}

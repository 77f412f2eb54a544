using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using static BridaNia.Model.Service;
using BridaNia.Model.UI;


using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Expressions;
using ServiceStudio.Model;
using System.Reactive.Linq;

namespace ServiceStudio.Model {
	public static partial class TutorialWidgets {
		///<summary>
		///The IfBranch widget of a tutorial.
		///Implements ServiceStudio.Model.Interfaces.IIfBranchWidget.
		///</summary>
		public sealed partial class IfBranch : AbstractTutorialWidget,  ServiceStudio.Model.Interfaces.ITopLevelTutorialWidgetParent, ServiceStudio.Model.Interfaces.ITopLevelWidgetParent, ServiceStudio.Model.Interfaces.IObject, ServiceStudio.Undo.ITrackableObject, ServiceStudio.Serialization.ISSSerializable, ServiceStudio.WeakReferences.IObjectWithIdentifier, ServiceStudio.Serialization.IXmlSerializable, ServiceStudio.Commands.ICommandTarget, ServiceStudio.Import.IImportTarget, ServiceStudio.CopyPaste.IPasteTarget, ServiceStudio.DragDrop.IDropTarget, ServiceStudio.DragDrop.IDraggableObject, ServiceStudio.PluginAPI.DragDrop.IDraggableType, ServiceStudio.PluginAPI.Commands.ICustomCommandTarget, BridaNia.Model.IObjectSignature, ServiceStudio.Model.Interfaces.IIfBranchWidget,  ServiceStudio.Model.Interfaces.IWidget, ServiceStudio.Model.Interfaces.IContentObject,  ServiceStudio.Model.Interfaces.IExpandableWidget{
		}
	}
}

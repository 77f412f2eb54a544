using BridaNia.Flowgraph;
using BridaNia.HubEdition.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using BridaNia.Store;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Common;
using BridaNia.Model.Db;
using BridaNia.Model.Data;
using BridaNia.Model.Logic;
using BridaNia.Model.Service;
using BridaNia.Model.UI;
using BridaNia.Model.Security;
using BridaNia.Model.Screen;
using BridaNia.Model.Aggregates;
using BridaNia.Model.Onboarding;
using BridaNia.Model.Operation;
using BridaNia.Model.BPT.Tasks;
using BridaNia.Model.BPT.Specialization;
using BridaNia.Model.BPT.Operation;
using BridaNia.Model.BPT.Entities;
using ServiceStudio.Connectors.Interfaces;
using ServiceStudio.Flowgraph;
using ServiceStudio.Expressions.Standard;
using ServiceStudio.Model.Platforms.Actions;
using ServiceStudio.Model.Platforms.ReactiveWeb;
using ServiceStudio.Model.Platforms.Server;
using ServiceStudio.Model.Platforms.Mobile;
using ServiceStudio.ServiceStudioAPI.Common;
using ServiceStudio.ServiceStudioAPI.Common.Exceptions;

using ServiceStudio.Services.Theme;
using ServiceStudio.Services.Debugger;
using ServiceStudio.Services.RichWidgets;
using ServiceStudio.Services.JsonSerialization;
using Mvc = BridaNia.ObjectKeys.MainFlowController;
using ModuleInfo = BridaNia.Internal.Db.ModuleInfo_242457;
using ServiceStudio.Bootstrap;

using ServiceStudio.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.Search;
using BridaNia.Model.Common.ScaffoldingCommon;
using ServiceStudio.Expressions;
using BridaNia.RuntimeCommon.Schemas;
using BridaNia.RuntimeCommon.Schemas.Requests;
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

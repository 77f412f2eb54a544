using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

using WebWidgetEvents = global::ServiceStudio.Model.WebWidgetEvents;
using WebWidgetNodes = global::ServiceStudio.Model.Nodes;
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model {
	public static partial class WebWidgets {
		partial class InputFilename {
		}
	}
}

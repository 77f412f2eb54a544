using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Eventing;
using ServiceStudio.Expressions.Editor;
using ServiceStudio.ExpressionParser.Identifiers;
using ServiceStudio.Model.Common;
using ServiceStudio.Model.ExpressionModel.Validation;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Validation;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using ServiceStudio.Model.Serialization.Properties;
using WebWidgetScripts = ServiceStudio.Model.WebWidgets.Scripts;
using WebWidgetEvents = ServiceStudio.Model.WebWidgets.Events;
using WebWidgetNodes = ServiceStudio.Model.WebWidgets.Nodes;
using BridaNia.Model.Implementation.Enumerations;

namespace ServiceStudio.Model {
	public static partial class WebWidgets {
		partial class InputFilename {
		}
	}
}

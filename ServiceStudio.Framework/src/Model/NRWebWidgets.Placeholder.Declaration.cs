using System.Linq;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Scope;
using BridaNia.Model;
using ServiceStudio.Import;
using static ServiceStudio.Model.Interfaces.NRWebWidgetInterfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.UI.Mobile.Widgets;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Mobile;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.DragDrop;
using ServiceStudio.Commands;
using ServiceStudio.Telemetry;
using ServiceStudio.CopyPaste;
using BridaNia.Model.UI;

namespace ServiceStudio.Model
{
	public static partial class NRWebWidgets
	{
		/// <summary>
		/// Represents a placeholder of an InlineBlock.
		/// The placeholder is content from the client.
		/// This is associated with a [ServiceStudio.Model.NRWebWidgets.PlaceholderArgument]
		/// The InlineBlock will have one [ServiceStudio.Model.NRWebWidgets.PlaceholderArgument] for
		/// each [ServiceStudio.Model.NRWebWidgets.NRWebWidgets.Placeholder] inside
		/// </summary>
		public sealed partial class Placeholder : AbstractTopLevelWidget, IPlaceholder
		{
		}
	}
}

using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.HtmlModel;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Scope;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.ObjectKeys;
using BridaNia.Model.Logic;
using BridaNia.RuntimeCommon;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Internal.Db;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.ProcessWatcher;
using BridaNia.Internal;

#pragma warning disable 108, 109

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		// ------------------------------------------------------------------------------------------------
		//  Edit Record Cell
		// ------------------------------------------------------------------------------------------------
		public sealed partial class EditRecordCell : AbstractSingleRecordCell, IEditRecordCell
		{
		}
	}
}

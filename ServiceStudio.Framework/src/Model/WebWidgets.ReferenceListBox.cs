using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Undo;
using ServiceStudio.Model;
using ServiceStudio.Serialization;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.WeakReferences;
using ServiceStudio.Import;
using ServiceStudio.PluginAPI.DragDrop;
using C5;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using System.Diagnostics.CodeAnalysis;
using BridaNia.Model.UI;
using BridaNia.Model.UI.Web.Widgets;
using BridaNia.Model.Implementation;
using static ServiceStudio.Model.Interfaces.WebWidgetInterfaces;
using ServiceStudio.Expressions;
using BridaNia.Model.Implementation.Enumerations;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Scope;

#pragma warning disable 1591

namespace ServiceStudio.Model
{
	public static partial class WebWidgets
	{
		public sealed partial class ReferenceListBox : AbstractReferenceTopLevelWidgetWithParentEditRecordAndValidation, IListBox, ILegacyWidgetWithFormatting
		{
		}
#pragma warning restore 1591
	}
}

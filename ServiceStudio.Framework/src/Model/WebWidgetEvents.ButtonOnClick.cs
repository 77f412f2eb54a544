using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Events;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
	partial class WebWidgetEvents
	{
		public sealed partial class ButtonOnClick : AbstractSubmitWidgetOnClickEvent, IBuiltinEvent
		{
		}
	}
}

using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Events;
using BridaNia.Model.UI.Web.Events.Design;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Implementation;

namespace ServiceStudio.Model
{
	partial class WebWidgetEvents
	{
		public sealed partial class ButtonOnClick : AbstractSubmitWidgetOnClickEvent, IBuiltinEvent
		{
		}
	}
}

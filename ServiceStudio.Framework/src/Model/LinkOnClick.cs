using System.Runtime.CompilerServices;
using BridaNia.ObjectKeys;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.UI.Web.Events;

using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Scope;
using BridaNia.SOAP.Introspection;
using ServiceStudio.Properties;

using ObjectKey = BridaNia.ObjectKeys.ObjectKey;

namespace ServiceStudio.Model
{
	public static partial class WebWidgetEvents
	{
		
		public sealed partial class LinkOnClick : WebWidgetEvents.AbstractSubmitWidgetOnClickEvent, ILinkOnClick
		{
		}
	}
}

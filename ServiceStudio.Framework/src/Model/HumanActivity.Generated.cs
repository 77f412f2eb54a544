using BridaNia.Model;
using BridaNia.Model.Processes.Nodes;
using BridaNia.ObjectKeys;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using ServiceStudio.Model;
using ServiceStudio.UserSettings;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio;
using ServiceStudio.Scope;

namespace ServiceStudio.Model
{
	public static partial class ProcessNodes
	{

		/// <summary>
		/// A process node represents an execution of a human activity.
		/// </summary>
		public sealed partial class HumanActivity : AbstractNamedProcessActivity, BridaNia.Model.Processes.Nodes.IHumanActivityNode
		{
		}
	}
}

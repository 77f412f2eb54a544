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
	partial class ProcessNodes
	{

		partial class HumanActivity
		{

			public sealed partial class Kind
			{

			}
		}
	}
}

using BridaNia.Model;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.Model.Implementation.Keys;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.Import;

namespace ServiceStudio.Model
{
	partial class ProcessNodes
	{

		partial class ExecuteProcess
		{

			public sealed partial class Kind
			{


			}
		}
	}
}

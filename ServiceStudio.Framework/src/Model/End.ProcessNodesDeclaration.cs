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
	public static partial class ProcessNodes
	{

		/// <summary>
		/// A process node represents the end of a process flow.
		/// </summary>
		public sealed partial class End : AbstractProcessActivity, BridaNia.Model.Processes.Nodes.IEndNode
		{
            public sealed partial class Kind
            {
            }
		}
	}
}

using BridaNia.Model;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.ResourcesInfo;
using BridaNia.Model.Common;
using BridaNia.Model.Common.Implementation;
using BridaNia.Model.Exceptions;
using BridaNia.Model.Common.ResourcesInfo;
using BridaNia.Model.Processes.Nodes.Implementation;
using BridaNia.Model.Processes.Nodes.ResourcesInfo;
using BridaNia.Model.Processes.ResourcesInfo;
using BridaNia.Model.V1.Parameters.Implementation;
using BridaNia.Model.Attributes.ResourcesInfo;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Attributes;
using BridaNia.Model.Implementation.Actions;
using BridaNia.Model.Implementation.Expressions;
using BridaNia.Model.Implementation.Keys;
using BridaNia.Model.Processes.Nodes.Implementation.Keys;
using BridaNia.Model.Processes.Nodes.Implementation.Exceptions;
using BridaNia.Model.Processes.Nodes.Implementation.Actions;
using BridaNia.Model.Security;
using BridaNia.Model.V1.Parameters.Implementation.Exceptions;
using ServiceStudio.Model;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Serialization;
using ServiceStudio.Model.Filtering;
using ServiceStudio;
using ServiceStudio.Model.Reading;
using ServiceStudio.Localization;
using ServiceStudio.Compatibility;
using ServiceStudio.Model.Implementation;
using ServiceStudio.Model.Reading.ResourcesInfo;
using ServiceStudio.Serialization;
using ServiceStudio.Scope;
using ServiceStudio.Serialization.Linking;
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

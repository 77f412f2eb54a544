using BridaNia.Model;
using BridaNia.Model.Processes.Nodes;
using BridaNia.Model.ResourcesInfo;
using BridaNia.Model.Common;
using BridaNia.Model.Common.StringReferences;
using BridaNia.Model.Exceptions;
using BridaNia.Model.Common.ResourcesInfo;
using BridaNia.Model.Processes.Nodes.Implementation;
using BridaNia.Model.Processes.Nodes.ResourcesInfo;
using BridaNia.Model.Processes.Bpt;
using BridaNia.ObjectKeys;
using BridaNia.Model.V1;
using BridaNia.Model.Processes.Variables;
using BridaNia.Model.Common.Data;
using BridaNia.Model.Common.Implementation;
using BridaNia.Model.Common.ResourcesInfo;
using BridaNia.Model.Exceptions;
using BridaNia.Model.V1.Parameters.Implementation;
using BridaNia.DesignModel;
using BridaNia.Model.V1.Parameters.Implementation.Exceptions;
using BridaNia.Model.V1.Triggers.Implementation;
using BridaNia.Model.Processes.Variables.Implementation;
using BridaNia.Model.Attributes.ResourcesInfo;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.ResourcesInfo;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;
using BridaNia.Utils;
using BridaNia.ServiceStudio.Shortcutkeys;
using ServiceStudio.Model;
using ServiceStudio.UserSettings;
using ServiceStudio.Localization;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Model.Reading;
using ServiceStudio.Serialization;
using ServiceStudio.Model.Filtering;
using ServiceStudio;
using ServiceStudio.Resources.FindResults;
using ServiceStudio.Scope;
using ServiceStudio.Model.Serialization;
using ServiceStudio.Compatibility;
using ServiceStudio.Model.Implementation;
using ServiceStudio.Model.Reading.ResourcesInfo;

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

using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using System.Drawing.Drawing2D;
using System.ServiceModel;
using ServiceStudio.Undo;
using static ServiceStudio.Model.Nodes;
using ServiceStudio.CopyPaste;
using static ServiceStudio.Model.Collections;

namespace ServiceStudio.Model
{
	using Commands;
	using Import;
	using Interfaces;
	using BridaNia.Model.Implementation;
	using static ServiceStudio.Model.Collections;
	using ServiceStudio.Model.PropertyDescriptors;
	using ServiceStudio.Serialization;
	using ServiceStudio.Undo;

	public static partial class ScriptFlows
	{
		public sealed partial class AppliesTo : AbstractTaskValidations
		{
		}
	}
}

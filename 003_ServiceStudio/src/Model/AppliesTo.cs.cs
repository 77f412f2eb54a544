using ServiceStudio.Commands;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Serialization;
using ServiceStudio.Serialization.XmlExtensions;
using ServiceStudio.Model.PropertyDescriptors;
using BridaNia.CoreUI.Presentation;
using BridaNia.Model.Implementation;
using BridaNia.NetworkInterface;
using BridaNia.NetworkInterface.DependencyAnalyser;
using BridaNia.RuntimeCommon;
using System.Drawing.Drawing2D;
using System.ServiceModel;
using ServiceStudio.GoldParser.Semantik;
using ServiceStudio.Model.Link;
using ServiceStudio.Undo;
using ServiceStudio.Model.Nodes;
using ServiceStudio.CopyPaste;
using ServiceStudio.Types;
using ServiceStudio.Model.Utils.CodeInsight;
using ServiceStudio.IntelliSense;
using ServiceStudio.Model.Collections;
using ServiceStudio.Model.Baggage;
using ServiceStudio.Model.Misc;
using ServiceStudio.Successes;
using ServiceStudio.Attributes;
using static ServiceStudio.Model.Misc.TypeKindExtensionMethods;
using ServiceStudio.Shortcuts;

namespace ServiceStudio.Model
{
	using Commands;
	using Import;
	using Interfaces;
	using BridaNia.Model.Implementation;
	using ServiceStudio.Model.Baggage;
	using ServiceStudio.Model.Collections;
	using ServiceStudio.Model.PropertyDescriptors;
	using ServiceStudio.Model.Utils.CodeInsight;
	using ServiceStudio.Serialization;
	using ServiceStudio.Serialization.XmlExtensions;
	using ServiceStudio.Undo;

	public static partial class ScriptFlows
	{
		public sealed partial class AppliesTo : AbstractTaskValidations
		{
		}
	}
}

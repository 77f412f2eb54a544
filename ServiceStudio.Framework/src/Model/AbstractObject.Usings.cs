using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.CrashAPI;
using ServiceStudio.DragDrop;
using ServiceStudio.Import;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.DragDrop;
using ServiceStudio.Serialization;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;
using BridaNia.Model.Implementation;
using BridaNia.ObjectKeys;
using System.Diagnostics.CodeAnalysis;
using System.ServiceModel;
using static ServiceStudio.Model.Collections;
using ServiceStudio.Scope;
using static ServiceStudio.Model.Metadata;

namespace ServiceStudio.Model
{
	using Commands;
	using Interfaces;
	using BridaNia.Model.Implementation;
	using BridaNia.RuntimeCommon;
	using static ServiceStudio.Model.Collections;
	using ServiceStudio.PluginAPI.Commands;
	using ServiceStudio.Scope;
	using ServiceStudio.Serialization;
	using ServiceStudio.Undo;
	using ServiceStudio.WeakReferences;
	using System.Diagnostics.CodeAnalysis;
}

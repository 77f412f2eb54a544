using ServiceStudio.Commands;
using ServiceStudio.CopyPaste;
using ServiceStudio.DragDrop;
using ServiceStudio.Expressions;
using ServiceStudio.Import;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using C5;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Implementation;
using ServiceStudio.Merge;
using BridaNia.ObjectKeys;
using ServiceStudio.PluginAPI.DragDrop;

namespace ServiceStudio.Model {
	public sealed partial class ESpaceSentinel {
	}
}

using BridaNia.ObjectKeys;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.DragDrop;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using ServiceStudio.DragDrop;
using ServiceStudio.Serialization;
using ServiceStudio.Undo;
using BridaNia.ObjectKeys;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using ServiceStudio.Scope;
using ServiceStudio.WeakReferences;
using BridaNia.RuntimeCommon;
using BridaNia.Internal.Db;
using BridaNia.ObjectKeys;
using ServiceStudio.Commands;
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.ObjectKeys;

namespace ServiceStudio.Model
{
    public static partial class Links
    {
        public sealed partial class Cycle : AbstractLink
        {
        }
    }
}

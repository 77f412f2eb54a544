using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.MetaModel.Enumerations;
using ServiceStudio.Merge;
using ServiceStudio.WebReferences;

namespace ServiceStudio.Model
{
    public sealed partial class ESpace : AbstractObject, PluginAPI.Model.IEspace
    {
        private static partial class Upgrader
        {
            private static partial class ESpaceUpgrader5x
            {                
            }
        }
    }
}

using C5;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Expressions;
using ServiceStudio.Serialization;
using ServiceStudio.CrashAPI;
using ServiceStudio.Telemetry;
using ServiceStudio.Model.Interfaces;


namespace ServiceStudio.Model {
    public static partial class EntityActions {
        /// <summary>
        /// Sealed with no members of its own, so everything it does is inherited from
        /// AbstractCreateEntity.
        /// </summary>
        public sealed partial class CreateEntity : AbstractCreateEntity {
        }
    }
}

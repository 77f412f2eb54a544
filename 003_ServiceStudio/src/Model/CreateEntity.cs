using BridaNia.C5;
using BridaNia.COCMP.FeatureFlags;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.AST;
using ServiceStudio.Serialization;
using ServiceStudio.ServiceStudioProject;
using ServiceStudio.PluginAPI.Conversions;
using ServiceStudio.Expressions.Sugar;
using Variables;
using ServiceStudio.CrashAPI;
using ServiceStudio.Interactivity.References;
using ServiceStudio.Telemetry;
using ServiceStudio.Model.Interfaces;
using BridaNia.Model.Plugins.Tenants.Properties;


namespace ServiceStudio.Model {
    public static partial class EntityActions {
        /// <summary>
        /// Sealed with no members of its own, so everything it does is inherited from
        /// AbstractCreateEntity.
        /// </summary>
        public sealed class CreateEntity : AbstractCreateEntity {
        }
    }
}

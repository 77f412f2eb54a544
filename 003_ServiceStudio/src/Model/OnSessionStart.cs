using ServiceStudio.Base.Actions;
using ServiceStudio.Base.Translations;
using ServiceStudio.ElementRegister;
using ServiceStudio.Metadata;
using ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.Placeholders;
using ServiceStudio.Model.Variables;
using ServiceStudio.Serialization;

namespace ServiceStudio.Model
{
    public static partial class SystemActions
    {
        /// <summary>
        /// The "System" action that is triggered when a session is started.
        /// </summary>
        public sealed class OnSessionStart : AbstractSystemServerAction, BridaNia.Model.Logic.ISystemEvent
        {
        }
    }
}

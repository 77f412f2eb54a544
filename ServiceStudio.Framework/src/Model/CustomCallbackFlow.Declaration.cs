using BridaNia.Model.Logic.Integrations;

namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        /// <summary>
        /// Adds no members; all behavior comes from AbstractCustomActionFlow.
        /// </summary>
        public partial class CustomCallbackFlow : AbstractCustomActionFlow, IPluginCallback
        {
        }
    }
}

using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model
{
    public static partial class ScriptFlows
    {
        /// <summary>
        /// Flow that also serves as a preparation flow; all behaviour comes from the abstract base.
        /// </summary>
        public sealed partial class TaskPreparation : AbstractScriptActionFlow, IPreparationFlow
        {
        }
    }
}

using BridaNia.Model;
using BridaNia.Model.Logic;


namespace ServiceStudio.Model
{
    public static partial class Flows
    {
        /// <summary>
        /// Sealed marker type; all behaviour comes from AbstractActivityCallback.
        /// </summary>
        public sealed partial class OnClose : AbstractActivityCallback, ICallback
        {
        }
    }
}

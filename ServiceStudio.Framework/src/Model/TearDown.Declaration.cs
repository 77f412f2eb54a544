using ServiceStudio.Common;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.Properties;

namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {
        /// <summary>
        /// Empty sealed type: every teardown behaviour comes from AbstractTestFlow, and sealing
        /// prevents further specialisation.
        /// </summary>
        public sealed partial class TearDown : AbstractTestFlow
        {
        }
    }
}

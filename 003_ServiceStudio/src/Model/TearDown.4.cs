using ServiceStudio.Common;
using ServiceStudio.Menu;
using ServiceStudio.Model.New;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.Properties;
using ServiceStudio.Properties.Resources;
using ServiceStudio.Search;
using ServiceStudio.TwoPartsSwitch;

namespace ServiceStudio.Model
{
    public static partial class TestFlows
    {
        /// <summary>
        /// Empty sealed type: every teardown behaviour comes from AbstractTestFlow, and sealing
        /// prevents further specialisation.
        /// </summary>
        public sealed class TearDown : AbstractTestFlow
        {
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Model.Flows;

namespace ServiceStudio.Model.NameClashing
{
    /// <summary>
    /// Handles name clash of Server Flow Exception Handling Flows inside Web Flows
    /// </summary>
    public class FlowOnExceptionFlowHandler : AutoRegistryNameClashHandler<FlowOnExceptionFlowHandler, ServerFlowExceptionHandlingFlow, WebFlow>
    {
        /// <summary>
        /// Exception handling flows inside a Web Flow impose no name restrictions, so any name is
        /// accepted.
        /// </summary>
        public override IEnumerable<string> GetNamesToNameClash(ServerFlowExceptionHandlingFlow clashAgainst, WebFlow parent)
        {
            return Enumerable.Empty<string>();
        }
    }
}

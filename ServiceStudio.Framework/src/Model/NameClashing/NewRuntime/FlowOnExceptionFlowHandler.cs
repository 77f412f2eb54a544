/*
 * Registers a handler for exception handling flows inside a new-runtime web flow. It returns an
 * empty sequence, so this handler adds no names for such a flow to clash with.
 */
using System.Collections.Generic;
using System.Linq;

using NRFlows = ServiceStudio.Model.NRFlows;
using static ServiceStudio.Model.Flows;

namespace ServiceStudio.Model.NameClashing.NewRuntime {
    public class FlowOnExceptionFlowHandler : AutoRegistryNameClashHandler<FlowOnExceptionFlowHandler, NRFlows.FlowExceptionHandlingFlow, NRFlows.WebFlow> {
        public override IEnumerable<string> GetNamesToNameClash(NRFlows.FlowExceptionHandlingFlow clashAgainst, NRFlows.WebFlow parent) {
            return Enumerable.Empty<string>();
        }
    }
}

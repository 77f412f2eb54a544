/*
 * Registers a handler for reference exception handling flows inside a reference web flow. It
 * returns no names, so this handler reports no clash for them.
 */
using System.Collections.Generic;
using System.Linq;

using static ServiceStudio.Model.Flows;

namespace ServiceStudio.Model.NameClashing.NewRuntime {
    using ServiceStudio.Model.NewRuntime;

    public class ReferenceFlowOnExceptionFlowHandler : AutoRegistryNameClashHandler<ReferenceFlowOnExceptionFlowHandler, ReferenceFlowExceptionHandlingFlow, ReferenceWebFlow> {
        public override IEnumerable<string> GetNamesToNameClash(ReferenceFlowExceptionHandlingFlow clashAgainst, ReferenceWebFlow parent) {
            return Enumerable.Empty<string>();
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Model.Flows;

namespace ServiceStudio.Model.NameClashing
{
    /// <summary>
    /// Handles name clash of Reference Flow Exception Handling Flows inside Reference Web Flows
    /// </summary>
    public class ReferenceFlowOnExceptionFlowHandler : AutoRegistryNameClashHandler<ReferenceFlowOnExceptionFlowHandler, ReferenceFlowExceptionHandlingFlow, ReferenceWebFlow>
    {
        /// <summary>
        /// Reference exception handling flows inside a Reference Web Flow impose no name
        /// restrictions, so any name is accepted.
        /// </summary>
        public override IEnumerable<string> GetNamesToNameClash(ReferenceFlowExceptionHandlingFlow clashAgainst, ReferenceWebFlow parent)
        {
            return Enumerable.Empty<string>();
        }
    }
}

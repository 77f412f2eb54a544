/*
 * Makes a process output clash with the names ProcessHandler gathers inside its process, without
 * the fixed names reserved for inputs.
 */
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Variables;
using System.Collections.Generic;

namespace ServiceStudio.Model.NameClashing
{
    /// <summary>
    /// Handles name clash of Process Outputs objects
    /// </summary>
    public sealed class ProcessOutputHandler : AutoRegistryNameClashHandler<ProcessOutputHandler, ProcessOutput, Process>
    {
        public override IEnumerable<string> GetNamesToNameClash(ProcessOutput clashAgainst, Process parent)
        {
            // Because the element is an output, isInputOrOutput is set, so names inside every
            // callback are included.
            return AutoRegistryType<ProcessHandler>.Instance.GetNamesToClashInsideProcess(parent, clashAgainst);
        }
    }
}

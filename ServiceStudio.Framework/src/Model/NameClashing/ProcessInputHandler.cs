/*
 * Makes a process input clash with every name visible to it inside its process, plus four fixed
 * names.
 */
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Variables;
using BridaNia.RuntimeCommon;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.NameClashing
{
    /// <summary>
    /// Handles name clash of Process Inputs objects
    /// </summary>
    public sealed class ProcessInputHandler : AutoRegistryNameClashHandler<ProcessInputHandler, ProcessInput, Process>
    {
        /// <summary>
        /// These four fixed names are reserved for inputs only; ProcessOutputHandler does not add
        /// them.
        /// </summary>
        public IEnumerable<string> GetFixedProcessEntityAttributeNames()
        {
            yield return "Process_Id";
            yield return "Label";
            yield return "Is_Suspended";
            yield return "Created";
        }

        public override IEnumerable<string> GetNamesToNameClash(ProcessInput clashAgainst, Process parent)
        {
            // Reuses the shared ProcessHandler instance. Because the element is an input,
            // isInputOrOutput is true, so names inside every callback are included.
            return AutoRegistryType<ProcessHandler>.Instance.GetNamesToClashInsideProcess(parent, clashAgainst).Concat(GetFixedProcessEntityAttributeNames());
        }
    }
}

using System;
using System.Collections.Generic;
using BridaNia.Model;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Cannot's use name of target node
	/// </summary>
	/// <date>2012.02.06</date>
    /// <process>Model about ESpace content's</process>
	public sealed class AbstractVariableInsideAbstractProcessCallbackHandler : AutoRegistryNameClashHandler< AbstractVariableInsideAbstractProcessCallbackHandler, AbstractVariable, AbstractProcessCallback  > {

		#region INameClashHandler

        /// <summary>
        /// Verify names in Process scope
        /// </summary>
        public override IEnumerable<String> GetNamesToNameClash(AbstractVariable clashAgainst, AbstractProcessCallback parent) {
            // search in the process
            Process parentProcess = clashAgainst.FindParent<Process>();
            // Variables in a process callback share the process-wide scope, so the enclosing
            // Process is found from the variable rather than from the callback parent.
            return ProcessHandler.Instance.GetNamesToClashInsideProcess(parentProcess, clashAgainst);
		}

		#endregion

	}

}

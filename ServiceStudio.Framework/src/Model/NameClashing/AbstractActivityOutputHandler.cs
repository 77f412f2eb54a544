using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.Model.Implementation.Keys;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.ProcessNodes;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Validaes with ActivityOutput name clashing
	/// </summary> 
	/// <date>2010.12.22</date>
    /// <process>Global Processes</process>
	public sealed class AbstractActivityOutputHandler : AutoRegistryNameClashHandler< AbstractActivityOutputHandler, AbstractActivityOutput, AbstractProcessActivity  > {

		#region Public Methods



		/// <summary>
		/// Validate with other aspects
		/// </summary>
		/// <param name="clashAgainst">Object</param>
		/// <param name="parent">Parent object</param>
		/// <returns>List of names do not do unique</returns>
		public override IEnumerable< String > GetNamesToNameClash( AbstractActivityOutput clashAgainst, AbstractProcessActivity parent )
		{
            // Activity outputs are checked against the whole enclosing process, not only the
            // activity, so outputs stay unique across the process.
            Process parentProcess = clashAgainst.FindParent<Process>();
            return ProcessHandler.Instance.GetNamesToClashInsideProcess(parentProcess, clashAgainst);
        }
		#endregion

    }
}

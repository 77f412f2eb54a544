/*
 * Checks a custom action flow in a custom client against the names of all AbstractCustomActionFlow
 * objects in that client.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using static ServiceStudio.Model.Flows;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Validates CustomAction with OtherActions names
	/// </summary>
	/// <date>2010.09.20</date>
    /// <process>UI Patterns</process>
	public sealed class CustomActionFlowHandlerClient : AutoRegistryNameClashHandler< CustomActionFlowHandlerClient, CustomActionFlow, CustomClient> {

		#region Public Methods

		/// <summary>
		/// Callback flows in a client query this same base type, so actions and callbacks are
		/// checked against one shared list.
		/// </summary>
		public override IEnumerable<String> GetNamesToNameClash( CustomActionFlow clashAgainst, CustomClient parent ) {
			return NameClashHandler.GetAllNamesInsideObjOfType< AbstractCustomActionFlow >( parent, clashAgainst );
		}
		#endregion

    }
}

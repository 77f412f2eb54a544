/*
 * Checks a custom callback flow in a custom client against the names of all
 * AbstractCustomActionFlow objects in that client.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using static ServiceStudio.Model.Flows;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Validates CustomCallback with OtherActions names
	/// </summary>
	/// <date>2011.09.14</date>
    /// <process>UI Patterns</process>
	public sealed class CustomCallbackFlowHandlerClient : AutoRegistryNameClashHandler< CustomCallbackFlowHandlerClient, CustomCallbackFlow, CustomClient> {

		#region Public Methods

		/// <summary>
		/// Only the client is searched, not the eSpace, so flows in different clients are not
		/// compared here.
		/// </summary>
		public override IEnumerable<String> GetNamesToNameClash( CustomCallbackFlow clashAgainst, CustomClient parent ) {
			return NameClashHandler.GetAllNamesInsideObjOfType< AbstractCustomActionFlow >( parent, clashAgainst );
		}
		#endregion

    }
}

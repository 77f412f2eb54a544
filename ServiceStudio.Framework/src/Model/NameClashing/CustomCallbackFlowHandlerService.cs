/*
 * Checks a custom callback flow in a custom service against the names of all
 * AbstractCustomActionFlow objects in that service.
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
    /// <process>Business Logic</process>
	public sealed class CustomCallbackFlowHandlerService : AutoRegistryNameClashHandler< CustomCallbackFlowHandlerService, CustomCallbackFlow, CustomService  > {

		#region Public Methods



		/// <summary>
		/// Only the service is searched, not the eSpace, so flows in different services are not
		/// compared here.
		/// </summary>
		public override IEnumerable< String > GetNamesToNameClash( CustomCallbackFlow clashAgainst, CustomService parent )
		{
			return NameClashHandler.GetAllNamesInsideObjOfType< AbstractCustomActionFlow >( parent, clashAgainst );
		}
		#endregion

    }
}

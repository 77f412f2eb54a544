using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Validates Custom Client with OtherClients names
	/// </summary>
	/// <date>2010.09.20</date>
    /// <process>Global Node UI Patterns</process>
	public sealed class CustomClientHandler : AutoRegistryNameClashHandler< CustomClientHandler, CustomClient, ESpace  > { 

        #region Public Methods

        /// <summary>
        /// GetNamesToNameClash
        /// </summary>
        /// <param name="clashAgainst">CustomClient</param>
        /// <param name="parent">ESpace</param>
        /// <returns>IEnumerable String</returns>
        public override IEnumerable< String > GetNamesToNameClash( CustomClient clashAgainst, ESpace parent )
		{
            // Clients also clash with every web reference name; null as the exception means no web
            // reference is skipped.
            return NameClashHandler.GetAllNamesInsideObjOfType<CustomClient>(parent, clashAgainst).Concat(NameClashHandler.GetAllNamesInsideObjOfType<WebReference>(parent, null));
		}
		#endregion

    }
}

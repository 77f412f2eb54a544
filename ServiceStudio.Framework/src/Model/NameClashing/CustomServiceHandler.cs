using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Validates Custom Service with OtherServices names
	/// </summary>
	/// <date>2010.09.20</date>
    /// <process>Model ESpace</process>
	public sealed class CustomServiceHandler : AutoRegistryNameClashHandler< CustomServiceHandler, CustomService, ESpace  > {

		#region Public Methods

		/// <summary>
		/// GetNamesToNameClash
		/// </summary>
		/// <param name="clashAgainst">CustomService</param>
		/// <param name="parent">ESpace</param>
		/// <returns>IEnumerable String</returns>
		public override IEnumerable< String > GetNamesToNameClash( CustomService clashAgainst, ESpace parent )
		{
			// Service names need only differ from other services in the same module.
			return NameClashHandler.GetAllNamesInsideObjOfType< CustomService >( parent, clashAgainst ) ;
		}
		#endregion

    }
}

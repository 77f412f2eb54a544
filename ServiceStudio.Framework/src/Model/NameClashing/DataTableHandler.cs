using System;
using System.Collections.Generic;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// A name of a data table must be singular and unique
	/// </summary>
	/// <date>2011.11.26</date>
    /// <process>Model About ESpace</process>
	public sealed class DataTableHandler : AutoRegistryNameClashHandler< DataTableHandler, DataTable, AbstractDataSet  > {

		#region INameClashHandler

		/// <summary>
		/// Data table names need only differ from other names inside the same data set.
		/// </summary>
		public override IEnumerable<String> GetNamesToNameClash(DataTable clashAgainst, AbstractDataSet parent) {

			return NameClashHandler.GetAllNamesInsideObj(parent, clashAgainst);

		}



		#endregion

	}

}

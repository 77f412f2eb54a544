using System;
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// A name of DataSet operation can't be the same as the one
	/// </summary>
	/// <date>2011.11.26</date>
    /// <process>Model About ESpace</process>
	public sealed class DataSetOperationHandler : AutoRegistryNameClashHandler< DataSetOperationHandler, AbstractTableOperation, DataTable  > {

		#region INameClashHandler

        /// <summary>
        /// Operation names must differ from the other names inside the same data table.
        /// </summary>
        public override IEnumerable<String> GetNamesToNameClash(AbstractTableOperation clashAgainst, DataTable parent) {

            return NameClashHandler.GetAllNamesInsideObj(parent, clashAgainst);

        }



		#endregion

	}

}

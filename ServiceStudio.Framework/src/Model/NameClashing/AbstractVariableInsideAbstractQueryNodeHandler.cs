/*
 * Lists the names a variable inside a query may not use: the eSpace's global scope names, every
 * name already inside the query, and the query's own name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Variables can't use AbstractQuery name
	/// </summary>
	/// <date>2010.12.02</date>
    /// <process>Flows</process>
	public sealed class AbstractVariableInsideAbstractQueryNodeHandler : AutoRegistryNameClashHandler< AbstractVariableInsideAbstractQueryNodeHandler, AbstractVariable, AbstractQuery  > {

		#region Public Methods

        public override IEnumerable<String> GetNamesToNameClash( AbstractVariable clashAgainst, AbstractQuery parent )
		{
            // The three false flags match the simple query handler's call, so both query kinds see
            // the same global set; Concat keeps any duplicates.
            return NameClashHandler.GetGlobalScopeNames(clashAgainst.OwnerESpace, clashAgainst, false, false, false).Concat(NameClashHandler.GetAllNamesInsideObj(parent, clashAgainst)).Concat(parent.Name);
		}

		#endregion

	}

}

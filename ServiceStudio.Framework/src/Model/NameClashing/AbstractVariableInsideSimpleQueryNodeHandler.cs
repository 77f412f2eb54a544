/*
 * Lists the names a variable inside a simple query may not use: global scope names, names inside
 * the query, the query's own name and the name of each of its records.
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
    /// Variables can't use ServiceQuery name or record
    /// </summary>
    /// <date>2010.12.02</date>
    /// <process>Flows</process>
    public sealed class AbstractVariableInsideSimpleQueryNodeHandler : AutoRegistryNameClashHandler<AbstractVariableInsideSimpleQueryNodeHandler, AbstractVariable, SimpleQuery> {


        #region Public Methods

        public override IEnumerable<String> GetNamesToNameClash(AbstractVariable clashAgainst, SimpleQuery parent) {
            // Same as the abstract query rule apart from the final Concat over Records: records
            // named Orders and Lines add exactly those two names, and no records add none.
            return NameClashHandler.GetGlobalScopeNames(clashAgainst.OwnerESpace, clashAgainst, false, false, false).Concat(NameClashHandler.GetAllNamesInsideObj(parent, clashAgainst)).Concat(parent.Name).Concat(parent.Records.Select(rec => rec.Name));
        }

        #endregion


    }

}

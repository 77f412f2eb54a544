using System.Collections.Generic;
using BridaNia.Model;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Name clash for client variable in UI flow mode
	/// </summary>
	/// <date>2011.01.14</date>
    /// <process>Model ESpace</process>
	public sealed class ClientVariableHandler : UniqueObjectNameOfSameTypeAbstractHandler< ClientVariableHandler, ClientVariable  > {

        /// <summary>
        /// Client variables are unique across the whole module, not only within their parent.
        /// </summary>
        protected override IEnumerable<AbstractObject> GetAllObjectOfSameType(ClientVariable clashAgainst, AbstractObject parent) {
            return ((ISSCollection)clashAgainst.OwnerESpace.ClientVariables).AsAbstractObjectEnumerable;
        }

    }

}

/*
 * Offers every entity diagram of the owning eSpace as the same-type candidates, so diagram names
 * are compared across the whole eSpace.
 */
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using static ServiceStudio.Model.Flows;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Name clash for entity diagrams
	/// </summary>
	/// <date>2011.01.14</date>
    /// <process>Model ESpace</process>
	public sealed class EntityDiagramHandler : UniqueObjectNameOfSameTypeAbstractHandler< EntityDiagramHandler, EntityDiagram  > {

        /// <summary>
        /// The explicit ISSCollection cast throws InvalidCastException if EntityDiagrams does not
        /// implement that interface.
        /// </summary>
        protected override IEnumerable<AbstractObject> GetAllObjectOfSameType(EntityDiagram clashAgainst, AbstractObject parent) {
            return ((ISSCollection)clashAgainst.OwnerESpace.EntityDiagrams).AsAbstractObjectEnumerable;
        }

    }

}

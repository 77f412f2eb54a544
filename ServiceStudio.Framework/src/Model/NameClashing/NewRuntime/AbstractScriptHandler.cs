/*
 * Keeps script names unique within an eSpace by comparing against the eSpace's own scripts and the
 * scripts exposed by each of its references. The base class leaves out the script being named.
 */
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.NameClashing.NewRuntime {
    public sealed class AbstractScriptHandler : UniqueObjectNameOfSameTypeAbstractHandler<AbstractScriptHandler, AbstractScript> {
        protected override IEnumerable<AbstractObject> GetAllObjectOfSameType(AbstractScript clashAgainst, AbstractObject parent) {
            ESpace eSpace = clashAgainst.OwnerESpace;
            return eSpace.Scripts.OfType<AbstractScript>().Concat(eSpace.References.SelectMany(r => r.ReferenceScripts));
        }
    }
}

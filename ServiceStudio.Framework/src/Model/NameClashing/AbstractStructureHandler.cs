/*
 * A structure's name clashes with every other named record in its eSpace that has the same
 * IsMetaObject value. The structure itself is excluded. This is the record filter the entity
 * handler uses, without the entity-action names.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;
 
namespace ServiceStudio.Model.NameClashing
{
    public sealed class AbstractStructureHandler : AutoRegistryNameClashHandler<AbstractStructureHandler, AbstractStructure, AbstractObject>
    {
		public override IEnumerable<string> GetNamesToNameClash(AbstractStructure clashAgainst, AbstractObject parent)
        {
            return clashAgainst.OwnerESpace.GetAllChildrenOfType<AbstractNamedRecord>().
                Where(simpleRecord => simpleRecord != clashAgainst && simpleRecord.IsMetaObject == clashAgainst.IsMetaObject).
                Select(simpleRecord => simpleRecord.Name);
        }
    }
}

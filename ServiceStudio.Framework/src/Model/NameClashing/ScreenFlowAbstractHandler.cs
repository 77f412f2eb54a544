/*
 * Base for screen flow handlers. Every IScreenFlow child that GetAllChildrenOfType finds in the
 * owning eSpace is a candidate.
 */
using System.Collections.Generic;
using System.Linq;

using ServiceStudio.Model.Interfaces;

using Flows = ServiceStudio.Model.Flows;

namespace ServiceStudio.Model.NameClashing {
    public abstract class ScreenFlowAbstractHandler<ConcreteType, ScreenFlowType> : UniqueObjectNameOfSameTypeAbstractHandler<ConcreteType, ScreenFlowType>
        where ConcreteType : ScreenFlowAbstractHandler<ConcreteType, ScreenFlowType>, new()
        where ScreenFlowType : AbstractObject, IScreenFlow {

        protected override IEnumerable<AbstractObject> GetAllObjectOfSameType(ScreenFlowType clashAgainst, AbstractObject parent) {
            // The search spans the whole eSpace rather than the parent, so all flow kinds deriving
            // from this class compete in one set of names.
            return clashAgainst.OwnerESpace.GetAllChildrenOfType<IScreenFlow>().Cast<AbstractObject>();
        }
    }
}

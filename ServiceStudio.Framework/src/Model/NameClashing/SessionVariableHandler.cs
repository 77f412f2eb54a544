/*
 * Session variable names must be unique among all session variables of the owning eSpace.
 */
using System.Collections.Generic;

using Flows = ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Model.NameClashing {
    public sealed class SessionVariableHandler : UniqueObjectNameOfSameTypeAbstractHandler<SessionVariableHandler, SessionVariable> {
        protected override IEnumerable<AbstractObject> GetAllObjectOfSameType(SessionVariable clashAgainst, AbstractObject parent) {
            return clashAgainst.OwnerESpace.SessionVariables.AsAbstractObjectEnumerable;
        }
    }
}

/*
 * Base class for handlers of named process activities. Their names clash with the names
 * ProcessHandler reports inside the enclosing process.
 */
using System.Collections.Generic;

namespace ServiceStudio.Model.NameClashing
{
    public abstract class AbstractNamedProcessActivityHandler<ConcreteType, ActivityType> : ObjectWithAbstractElementActionSignaturesAbstractHandler<ConcreteType, ActivityType>
        where ConcreteType : AbstractNamedProcessActivityHandler<ConcreteType, ActivityType>, new()
        where ActivityType : ProcessNodes.AbstractNamedProcessActivity
    {
		public override IEnumerable<string> GetNamesToNameClash(ActivityType clashAgainst, AbstractObject parent)
		{
			// The parent must be a Flows.Process; any other parent makes the cast throw.
			return ProcessHandler.Instance.GetNamesToClashInsideProcess((Flows.Process)parent, clashAgainst);
		}
    }
}

/*
 * Base class for reference activity handlers. A reference activity's name clashes with the names
 * GetAllNamesInsideObjOfType gathers for AbstractReferenceActivity objects in the parent.
 * Subclasses only fix the concrete type and the activity type.
 */
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Flows;

namespace ServiceStudio.Model.NameClashing
{
    public abstract class AbstractReferenceActivityHandler<ConcreteType, ActivityId> : ObjectWithAbstractElementActionSignaturesAbstractHandler<ConcreteType, ActivityId>
        where ConcreteType : AbstractReferenceActivityHandler<ConcreteType, ActivityId>, new()
        where ActivityId : AbstractReferenceActivity
    {
		public override IEnumerable<string> GetNamesToNameClash(ActivityId clashAgainst, AbstractObject parent)
        {
            return NameClashHandler.GetAllNamesInsideObjOfType<AbstractReferenceActivity>(parent, clashAgainst);
        }
    }

}

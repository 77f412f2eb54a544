/*
 * Makes exception names unique within an eSpace. The base class compares the name against the
 * objects returned here, which are every AbstractException in the exception's eSpace, including
 * the exception itself.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.NameClashing
{
    public sealed class AbstractExceptionHandler : UniqueObjectNameOfSameTypeAbstractHandler<AbstractExceptionHandler, AbstractException>
    {
        protected override IEnumerable<AbstractObject> GetAllObjectOfSameType(AbstractException clashAgainst, AbstractObject parent)
        {
            return clashAgainst.OwnerESpace.GetAllChildrenOfType<AbstractException>().Cast<AbstractObject>();
        }
    }
}

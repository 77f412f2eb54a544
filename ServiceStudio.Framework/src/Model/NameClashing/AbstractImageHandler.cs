/*
 * Makes image names unique within an eSpace. The base class compares the name against every
 * AbstractImage in the image's eSpace, including the image itself.
 */
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.NameClashing
{
    public sealed class AbstractImageHandler : UniqueObjectNameOfSameTypeAbstractHandler<AbstractImageHandler, AbstractImage>
    {
        protected override IEnumerable<AbstractObject> GetAllObjectOfSameType(AbstractImage clashAgainst, AbstractObject parent)
        {
            return clashAgainst.OwnerESpace.GetAllChildrenOfType<AbstractImage>().Cast<AbstractObject>();
        }
    }
}

/*
 * Makes theme names unique within an eSpace. The base class compares the name against every
 * AbstractTheme in the theme's eSpace, including the theme itself.
 */
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.NameClashing
{
    public sealed class AbstractThemeHandler : UniqueObjectNameOfSameTypeAbstractHandler<AbstractThemeHandler, AbstractTheme>
    {
        protected override IEnumerable<AbstractObject> GetAllObjectOfSameType(AbstractTheme clashAgainst, AbstractObject parent)
        {
            return clashAgainst.OwnerESpace.GetAllChildrenOfType<AbstractTheme>().Cast<AbstractObject>();
        }
    }
}

/*
 * Site property names must be unique among all site properties of the owning eSpace.
 */
using System.Collections.Generic;

using static ServiceStudio.Model.Variables;

namespace ServiceStudio.Model.NameClashing {
    public sealed class SitePropertyHandler : UniqueObjectNameOfSameTypeAbstractHandler<SitePropertyHandler, SiteProperty> {
        protected override IEnumerable<AbstractObject> GetAllObjectOfSameType(SiteProperty clashAgainst, AbstractObject parent) {
            return clashAgainst.OwnerESpace.SiteProperties.AsAbstractObjectEnumerable;
        }
    }
}

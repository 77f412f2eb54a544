/*
 * Web entry names must be unique among all web entries in the eSpace. They also must not match any
 * name GetAllNamesInsideObj returns for the parent.
 */
using static global::ServiceStudio.Model.Nodes;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Model.NameClashing {
    public sealed class WebEntryHandler : UniqueObjectNameOfSameTypeAbstractHandler<WebEntryHandler, WebEntry> {
        protected override IEnumerable<AbstractObject> GetAllObjectOfSameType(WebEntry clashAgainst, AbstractObject parent) {
            return clashAgainst.OwnerESpace.GetAllChildrenOfType<WebEntry>().Cast<AbstractObject>();
        }
        public override IEnumerable<string> GetNamesToNameClash(WebEntry clashAgainst, AbstractObject parent) {
            // The same-type names come first, then the parent's names, with no duplicate removal.
            return base.GetNamesToNameClash(clashAgainst, parent).Concat(NameClashHandler.GetAllNamesInsideObj(parent, clashAgainst));
        }
    }
}

/*
 * Extends the screen action check from the base class, whose preparation name is "Preparation".
 * When the parent is an old-runtime web block, the names of the block's custom events are added as
 * well.
 */
using System.Collections.Generic;
using System.Linq;

using Flows = ServiceStudio.Model.Flows;

namespace ServiceStudio.Model.NameClashing {
    public sealed class WebScreenActionHandler : AbstractScreenActionFlowAbstractHandler<WebScreenActionHandler, Flows.WebScreenAction> {
        protected override string PreparationName => "Preparation";
        public override IEnumerable<string> GetNamesToNameClash(Flows.WebScreenAction clashAgainst, AbstractNode parent) {
            IEnumerable<string> names = base.GetNamesToNameClash(clashAgainst, parent);

            // Only blocks have custom events, so screens add nothing here.
            if (parent is Nodes.WebBlock) {
                names = names.Concat(NameClashHandler.GetAllNamesInsideObjOfType<WebBlockCustomEvent>(parent, clashAgainst));
            }

            return names;
        }
    }
}

/*
 * Supplies the names a client screen action flow must not clash with. To the base names it adds
 * the module's client action flows and the client actions exposed by every reference. If the
 * parent is a web block, it also adds that block's custom events.
 */
using ServiceStudio.Model.NameClashing;
using static ServiceStudio.Model.NRFlows;
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Model;

namespace ServiceStudio.Framework.Model.NameClashing.NewRuntime
{
    public class ClientScreenActionFlowHandler : AbstractScreenActionFlowAbstractHandler<ClientScreenActionFlowHandler, ClientScreenActionFlow>
    {
        protected override string PreparationName => null;

        public override IEnumerable<string> GetNamesToNameClash(ClientScreenActionFlow clashAgainst, AbstractNode parent)
        {
            var functionNames = clashAgainst.OwnerESpace.ClientActionFlows.Select(act => act.Name);
            var referencedFunctionNames = clashAgainst.OwnerESpace.References.SelectMany(r => r.ReferenceClientActions.Select(act => act.Name));
            // Starts empty, so a non-block parent adds no event names and the concatenation still
            // works.
            var eventNames = Enumerable.Empty<string>();
            if (parent is WebBlock webBlock)
            {
                eventNames = webBlock.CustomEvents.Select(ev => ev.Name);
            }
            // The result is lazy and may hold duplicate names, since Concat does not remove them.
            return base.GetNamesToNameClash(clashAgainst, parent).Concat(functionNames).Concat(referencedFunctionNames).Concat(eventNames);
        }
    }
}

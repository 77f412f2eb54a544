/*
 * Chooses where widget names are checked based on the widget's owner. Reference placeholders are
 * checked against other placeholder widgets in their owner. Widgets in an old-runtime content node
 * are checked against its child objects outside screen actions. Widgets in a new-runtime web
 * content node are checked against GetChildObjectsInScope.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

using ModelInterfaces = ServiceStudio.Model.Interfaces;
using NRNodes = ServiceStudio.Model.NRNodes;

namespace ServiceStudio.Model.NameClashing {
    public sealed class WidgetHandler : AutoRegistryNameClashHandler<WidgetHandler, AbstractWidget, AbstractObject> {
        public override IEnumerable<string> GetNamesToNameClash(AbstractWidget clashAgainst, AbstractObject parent) {
            // This test comes first, so a reference placeholder never reaches the content node
            // branches below.
            if (clashAgainst is WebWidgets.ReferencePlaceholder) {
                //Reference placeholders can only be outside of references placeholders
                return clashAgainst.Owner.AsAbstractObject.GetAllChildrenOfType<ModelInterfaces.IPlaceholderWidget>().Where(obj => obj != clashAgainst).Select(obj => obj.AsAbstractObject.Name);
            }

            // A widget in an old-runtime web block also may not take the block's name. For a
            // screen an empty array is joined, so nothing is added.
            if(clashAgainst.Owner is Nodes.AbstractContentNode clashAgainstContentNode)
                return AbstractContentNodeAbstractHandler.GetNamesToNameClashAgainstChildObjectOutsideScreenActions(clashAgainstContentNode, clashAgainst).Concat(clashAgainstContentNode is Nodes.WebBlock ? new[] { clashAgainstContentNode.Name } : new string[0]);
            else if(clashAgainst.Owner is NRNodes.AbstractWebContentNode NRclashAgainstContentNode)
                return NewRuntime.AbstractContentNodeAbstractHandler.GetChildObjectsInScope(NRclashAgainstContentNode, clashAgainst);

            // Any other owner yields no names, so this handler reports no clash.
            return Enumerable.Empty<string>();
        }
    }
}

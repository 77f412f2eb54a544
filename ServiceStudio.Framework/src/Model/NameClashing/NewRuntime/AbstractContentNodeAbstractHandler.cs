/*
 * Collects the names already taken in a web content node's scope, for checking a child object's
 * name against them. It starts with the eSpace's global scope names and then adds the names of
 * variables, data action flows and datasets from the node. Next come the names of named widgets.
 * Interactive nodes also add the names found inside their screen actions and data actions. The
 * sequences are concatenated without Distinct, so a name that appears in several sources is
 * returned more than once.
 */
using System.Collections.Generic;
using System.Linq;
using static ServiceStudio.Model.NRNodes;
using ServiceStudio.Model.Interfaces;

namespace ServiceStudio.Model.NameClashing.NewRuntime
{
    public static class AbstractContentNodeAbstractHandler
    {
        public static IEnumerable<string> GetChildObjectsInScope(AbstractWebContentNode node, AbstractObject child)
        {
            IEnumerable<string> names = NameClashHandler.GetGlobalScopeNames(node.OwnerESpace, node, false, false, false);
            names = names.Concat(NameClashHandler.GetAllNamesInsideObjOfType<AbstractVariable>(node, child));
            names = names.Concat(NameClashHandler.GetAllNamesInsideObjOfType<global::ServiceStudio.Model.NRFlows.DataScreenActionFlow>(node, child));
            names = names.Concat(NameClashHandler.GetAllNamesInsideObjOfType<global::ServiceStudio.Model.NRNodes.WebScreenDataSet>(node, child));
            // The child itself is skipped so that its own current name does not count as a clash,
            // and widgets with a null name are skipped too.
            names = names.Concat(node.AllWidgets.OfType<IObjectWithWritableName>()
               .Where(namedWidget =>
                    namedWidget.AsAbstractObject != child &&
                    namedWidget.AsAbstractObject.Name != null)
               .Select(namedWidget => namedWidget.AsAbstractObject.Name));

            // Only interactive nodes have screen actions and data actions, so names from inside
            // actions are added only for them.
            if (node is AbstractWebInteractiveContentNode interactiveNode)
            {
                names = names.Concat(interactiveNode.ScreenActions.SelectMany(action => action.GetAllNamesInsideObj(null)));
                names = names.Concat(interactiveNode.DataActions.SelectMany(dataAction => dataAction.GetAllNamesInsideObj(null)));
            }

            return names;
        }
    }
}

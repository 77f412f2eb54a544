/*
 * Builds the lists of existing names that a renamed child object must not clash with inside a
 * screen or block. The public entry points check which node kinds the given node is, and feed each
 * match to the private overload for that kind. Each overload joins global scope names, names of
 * variables inside the node, names of named widgets and a few kind-specific names into one lazy
 * sequence. Concat does not remove duplicates, so a name can appear more than once.
 */
using System.Linq;
using System.Collections.Generic;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Flows;
using static ServiceStudio.Model.Nodes;
using NRAbstractContentNode = ServiceStudio.Model.NRNodes.AbstractContentNode;

namespace ServiceStudio.Model.NameClashing{
    public static class AbstractContentNodeAbstractHandler{
        // Used to verify clashes of a change of name of a screen action's child object, which happens when generating automatic flows
        // We should not check if the child clashes against clashes inside the screen action itself, since those are not going to be generated
        public static IEnumerable<string> GetNamesToNameClashAgainstChildObjectInsideScreenAction(INodeWithScreenActions nodeWithScreenActions, AbstractObject childObj, AbstractContentNodeActionFlow screenAction ){
            var objectNames = global::System.Linq.Enumerable.Empty<string>();

            // The two checks are separate ifs, not else-if, so each kind that matches adds its own
            // names. If neither matches, the result is empty. The screen action, not childObj, is
            // passed as the object to exclude, so widgets whose object is the screen action itself
            // are left out of the widget names.
            if (nodeWithScreenActions is AbstractContentNode widgetsList1)
                objectNames = objectNames.Concat(GetCommonNamesToNameClashAgainstChildObj(widgetsList1, screenAction));

            if (nodeWithScreenActions is NRAbstractContentNode widgetsList2)
                objectNames = objectNames.Concat(GetCommonNamesToNameClashAgainstChildObj(widgetsList2, screenAction));

            return objectNames;
        }

        /// <summary>
        /// Overload for the NR node kind. It adds the names of data sources that report fetch
        /// status. It does not add names from a preparation. A widget is only included if it has a
        /// name and is not the excluded child.
        /// </summary>
        private static IEnumerable<string> GetCommonNamesToNameClashAgainstChildObj(NRAbstractContentNode node, AbstractObject child){
            return NameClashHandler.GetGlobalScopeNames(node.OwnerESpace, node, false, false, false)
                       .Concat(node.GetAllNamesInsideObjOfType<AbstractVariable>(child))
                       .Concat(node.GetAllNamesInsideObjOfType<IViewDataSourceWithDataFetchStatus>(child))
                       .Concat(node.AllWidgets.OfType<IObjectWithWritableName>().Where(namedWidget => namedWidget.AsAbstractObject != child
                                                                                                   && namedWidget.AsAbstractObject.Name != null).Select(namedWidget => namedWidget.AsAbstractObject.Name));
        }

        private static IEnumerable<string> GetCommonNamesToNameClashAgainstChildObj(AbstractContentNode node, AbstractObject child){
            var objectNames = NameClashHandler.GetGlobalScopeNames(node.OwnerESpace, node, false, false, false);
            objectNames = objectNames.Concat(node.GetAllNamesInsideObjOfType<AbstractVariable>(child));

            // The property pattern only matches when the node has a preparation that is not null.
            // For nodes without one, no preparation names are added.
            if (node is IObjectWithPreparation { Preparation: not null } preparationFlow)
                objectNames = objectNames.Concat(preparationFlow.Preparation.AsAbstractObject.GetAllNamesInsideObj(child));

            objectNames = objectNames.Concat(node.AllWidgets.OfType<IObjectWithWritableName>()
                                                       .Where(namedWidget => namedWidget.AsAbstractObject != child && namedWidget.AsAbstractObject.Name != null)
                                                       .Select(namedWidget => namedWidget.AsAbstractObject.Name));

            return objectNames;
        }


        // Used for name clashing inside a Screen Preparation and ClientActions
        public static IEnumerable<string> GetNamesToNameClashAgainstChildObjectOutsideScreenActions(IObjectWithPreparation node, AbstractObject childObj){
            var objectNames = global::System.Linq.Enumerable.Empty<string>();

            if (node is AbstractContentNode widgetsList1)
                objectNames = objectNames.Concat(GetCommonNamesToNameClashAgainstChildObj(widgetsList1, childObj));

            if (node is INodeWithScreenActions nodeWithScreenActions2)
                objectNames = objectNames.Concat(nodeWithScreenActions2.ScreenActions.SelectMany(screenAction => screenAction.GetAllNamesInsideObj()));

            return objectNames;
        }
    }
}

/*
 * Collects the names a variable declared in a screen action flow may not take. It joins the names
 * already inside the flow, the in-scope parameter names of the enclosing node with screen actions,
 * and two extra names chosen by the flow's container and kind. The result is a lazy chain of
 * Concat calls, so duplicates are kept and nothing is read until it is enumerated.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.NRFlows;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Cannot's use name of target node
	/// </summary>
	/// <date>2012.02.06</date>
    /// <process>Model about ESpace content's</process>
	public sealed class AbstractVariableInsideAbstractContentNodeActionFlowHandler : AutoRegistryNameClashHandler< AbstractVariableInsideAbstractContentNodeActionFlowHandler, AbstractVariable, AbstractContentNodeActionFlow  > {

		#region INameClashHandler

        public override IEnumerable<String> GetNamesToNameClash(AbstractVariable clashAgainst, AbstractContentNodeActionFlow parent) {
            // Only a container implementing INodeWithScreenActions supplies parameter names; for
            // any other result, null included, that part stays empty.
            var containerScreenAction = parent.GetParent() as INodeWithScreenActions;

            var parametersNamesInScope = containerScreenAction != null ?
                AbstractContentNodeAbstractHandler.GetNamesToNameClashAgainstChildObjectInsideScreenAction(containerScreenAction, clashAgainst, parent)
                : Enumerable.Empty<string>();

            var localNamesToNameClash = NameClashHandler.GetAllNamesInsideObj(parent, clashAgainst).Concat(parametersNamesInScope);

            // A flow sitting directly inside a web block also reserves the block's own name.
            if (parent.GetParent() is IWebBlock) {
                localNamesToNameClash = localNamesToNameClash.Concat(/*for AjaxWebBlock*/parent.GetParent().Name.ToEnumerable());
            }
            // Data screen action flows reserve the built-in variable name IsDataFetched, so it is
            // in the list for every variable there.
            if (parent is DataScreenActionFlow) {
                localNamesToNameClash = localNamesToNameClash.Concat(/*for BuiltInVariables*/"IsDataFetched".ToEnumerable());
            }

            return localNamesToNameClash;
        }

		#endregion

	}

}

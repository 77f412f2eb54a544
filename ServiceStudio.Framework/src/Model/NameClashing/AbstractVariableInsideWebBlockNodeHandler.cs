/*
 * Gathers the names a variable in a web block may not take: the shared content node names, the
 * block's own name, and the names inside its on-submit action when there is one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Cannot's use name of target node
	/// </summary>
	/// <date>2012.02.06</date>
    /// <process>Model about ESpace content's</process>
	public sealed class AbstractVariableInsideWebBlockNodeHandler : AutoRegistryNameClashHandler< AbstractVariableInsideWebBlockNodeHandler, AbstractVariable, WebBlock  > {

        #region INameClashHandler
        public override IEnumerable<String> GetNamesToNameClash(AbstractVariable clashAgainst, WebBlock parent) {

            //Ajax Webblocks can't use it's own name
            IEnumerable<String> toNameClash = AbstractContentNodeAbstractHandler.GetNamesToNameClashAgainstChildObjectOutsideScreenActions(parent, clashAgainst).Concat(parent.Name);

            // Without an on-submit action only the shared names and the block name are returned;
            // here null is passed as the second argument where other calls pass the variable.
            if (parent.OnSubmitAction != null)
                toNameClash = toNameClash.Concat(NameClashHandler.GetAllNamesInsideObj(parent.OnSubmitAction, null));
            return toNameClash;
        }
        #endregion
    }
}

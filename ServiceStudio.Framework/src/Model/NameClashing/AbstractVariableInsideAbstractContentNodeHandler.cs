/*
 * Delegates the names a variable directly under a content node may not take to
 * AbstractContentNodeAbstractHandler.GetNamesToNameClashAgainstChildObjectOutsideScreenActions.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Cannot's use name of target node
	/// </summary>
	/// <date>2012.02.06</date>
    /// <process>Model about ESpace content's</process>
	public sealed class AbstractVariableInsideAbstractContentNodeHandler : AutoRegistryNameClashHandler< AbstractVariableInsideAbstractContentNodeHandler, AbstractVariable, AbstractContentNode  > {

		#region INameClashHandler

        /// <summary>
        /// Nothing is added here; changing this rule means changing the shared helper, which the
        /// web block variable handler also builds on.
        /// </summary>
        public override IEnumerable<String> GetNamesToNameClash(AbstractVariable clashAgainst, AbstractContentNode parent) {
            return AbstractContentNodeAbstractHandler.GetNamesToNameClashAgainstChildObjectOutsideScreenActions(parent, clashAgainst);
        }

		#endregion

	}

}

/*
 * Base handler for script action targets: an action may not reuse the name of any other
 * IExecuteScriptActionTarget in the eSpace, nor the global scope names when it is a function.
 * Unlike the execute action target handler, it does not split targets by client or server side.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Base class for IExecuteScriptActionTarget object's handler
	/// </summary>
	/// <date>2011.01.31</date>
    /// <process>Flows/Global Variables</process>
    public abstract class ExecuteScriptActionTargetAbstractHandler< ConcreteType, ActionType > : AutoRegistryNameClashHandler< ConcreteType, ActionType, AbstractObject > where ConcreteType : ExecuteScriptActionTargetAbstractHandler<ConcreteType, ActionType>, new() where ActionType : AbstractObject, IExecuteScriptActionTarget {

        #region Public Methods

        /// <summary>
        /// Names are copied into a List at once, so later model changes do not alter the result,
        /// and duplicates stay.
        /// </summary>
        public IEnumerable<String> GetAllNamesForActionClashing(ESpace eSpace, AbstractObject except, bool isFunction) {
            /* USE CASES
             * Scripts can't have the same name of a variable, record, source, structure and action
             */
            var result = new List<String>(eSpace.GetAllChildrenOfType<IExecuteScriptActionTarget>()
                .Where((action) => ((IObject)action).AsAbstractObject != except)
                .Select((action) => ((IObject)action).AsAbstractObject.Name));
            // Only functions also meet global scope names; the last flag is always false here,
            // where the execute action handler passes the action's client-side flag.
            if (isFunction) {
                result.AddRange(NameClashHandler.GetGlobalScopeNames(eSpace, except, true, false, false));
            }          
            return result;
        }

        /// <summary>
        /// The cast to IAction throws InvalidCastException at run time for an ActionType that does
        /// not implement IAction.
        /// </summary>
        public override IEnumerable<String> GetNamesToNameClash(ActionType clashAgainst, AbstractObject parent) {
            return GetAllNamesForActionClashing(clashAgainst.OwnerESpace, clashAgainst, ((IAction)clashAgainst).IsFunction);
        }
        #endregion

    }
}

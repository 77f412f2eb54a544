using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.Model;
using BridaNia.Model.Implementation;
using BridaNia.RuntimeCommon;
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using IObject = ServiceStudio.Model.Interfaces.IObject;

namespace ServiceStudio.Model.NameClashing
{
	/// <summary>
	/// Base class for IExecuteActionTarget object's handler
	/// </summary>
	/// <date>2011.01.17</date>
    /// <process>Flows/Global Node/Global Variables</process>
    public abstract class ExecuteActionTargetAbstractHandler< ConcreteType, ActionType > : AutoRegistryNameClashHandler< ConcreteType, ActionType, AbstractObject> where ConcreteType : ExecuteActionTargetAbstractHandler<ConcreteType, ActionType>, new() where ActionType : AbstractObject, IExecuteActionTarget {

        #region Public Methods
        /// <summary>
        /// Gets all the names used in functions or methods on the eSpace for validations
        /// </summary>
        public IEnumerable<String> GetAllNamesForActionClashing(ESpace eSpace, AbstractObject clashAgainst, bool isFunction) {
            // Only actions on the same side (client or server) as this one are compared, so a
            // client and a server action may share a name.
            bool isClientSideAction = clashAgainst.IsInsideClientSide;
            /* USE CASES
             * A) methods do not clash with global variable names
             * B) functions can't have the same name of a variable, record, source and structure
             * only for functions within the same side
             */
            var result = new List<String>(eSpace.GetAllChildrenOfType<IGlobalExecuteActionTarget>()
                .Where((action) => ((IObject)action).AsAbstractObject != clashAgainst && isClientSideAction == ((IObject)action).AsAbstractObject.IsInsideClientSide)
                .Select((action) => ((IObject)action).AsAbstractObject.Name));
            // Functions also avoid global names such as variables and structures, filtered to the
            // same side; plain methods do not.
            if (isFunction)
                result.AddRange(NameClashHandler.GetGlobalScopeNames(eSpace, clashAgainst, true, false, isClientSideAction));
            return result;
        }

        public override IEnumerable<String> GetNamesToNameClash(ActionType clashAgainst, AbstractObject parent) {
            return GetAllNamesForActionClashing(clashAgainst.OwnerESpace, clashAgainst, ((IAction)clashAgainst).IsFunction);
        }
        #endregion

    }
}

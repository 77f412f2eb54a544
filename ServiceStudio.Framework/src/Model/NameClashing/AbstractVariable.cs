/*
 * Provides two variable handlers, chosen by parent type. In general a variable clashes with the
 * eSpace's global-scope names and the names inside its parent. Inside an activity action it
 * clashes only with the names ProcessHandler reports for the enclosing process.
 */
using System.Linq;
using static ServiceStudio.Model.Flows;

namespace ServiceStudio.Model.NameClashing
{
    public sealed class AbstractVariableHandler : AutoRegistryNameClashHandler<AbstractVariableHandler, AbstractVariable, AbstractObject>
    {
		public override System.Collections.Generic.IEnumerable<string> GetNamesToNameClash(AbstractVariable clashAgainst, AbstractObject parent)
        {
            return NameClashHandler.GetGlobalScopeNames(clashAgainst.OwnerESpace, clashAgainst, false, false, false)
                .Concat(NameClashHandler.GetAllNamesInsideObj(parent, clashAgainst));
        }
    }

    public sealed class AbstractVariableInsideAbstractActivityActionHandler : AutoRegistryNameClashHandler<AbstractVariableInsideAbstractActivityActionHandler, AbstractVariable, AbstractActivityAction>
    {
		public override System.Collections.Generic.IEnumerable<string> GetNamesToNameClash(AbstractVariable clashAgainst, AbstractActivityAction parent)
        {
            // The process is found by walking up from the variable, and the activity action parent
            // is not used. No global-scope or parent names are added here.
            Process process = clashAgainst.FindParent<Process>();
            return ProcessHandler.Instance.GetNamesToClashInsideProcess(process, clashAgainst);
        }
    }

}

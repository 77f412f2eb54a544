/*
 * Computes the names that processes and elements inside them must not take. ProcessAbstractHandler
 * makes a process clash with every other process in its eSpace and with the names implied by
 * Launch actions under its parent. ProcessHandler adds GetNamesToClashInsideProcess, which the
 * input and output handlers call. It walks from the process down to callbacks and activities, then
 * to activity actions, and decides at each level from where the element sits whether that scope's
 * names are visible to it.
 */
using static ServiceStudio.Model.Flows;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.ProcessNodes;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Model.NameClashing
{
    /// <summary>
    /// Handles name clash of Process and Reference Process objects
    /// </summary>
    public abstract class ProcessAbstractHandler<ConcreteType, ProcessType> : ObjectWithAbstractElementActionSignaturesAbstractHandler<ConcreteType, ProcessType>
        where ConcreteType : ProcessAbstractHandler<ConcreteType, ProcessType>, new()
        where ProcessType : AbstractObject, IProcess
    {
        public override IEnumerable<string> GetNamesToNameClash(ProcessType clashAgainst, AbstractObject parent)
        {
            // Collects every IProcess in the owning eSpace except the object being named, compared
            // by reference.
            List<string> processNames = new List<string>(clashAgainst.OwnerESpace.GetAllChildrenOfType<IProcess>()
                .Where(process => process != clashAgainst).Select(process => process.Name));

            // An action named "Launch" plus X under the same parent reserves X for the process.
            // Targets that are AbstractProcessAction are left out.
            processNames.AddRange(GetAdditionalNamesToClash<AbstractProcessAction>(clashAgainst.GetParent(), AllProcessActionPrefixesAndSuffixes));

            return processNames;
        }

        /// <summary>
        /// Holds a single pair, prefix "Launch" with an empty suffix, so "LaunchInvoice" reserves
        /// "Invoice".
        /// </summary>
        public static readonly Pair<string, string>[] AllProcessActionPrefixesAndSuffixes = { Pair.Create("Launch", string.Empty) };

        protected ProcessAbstractHandler()
        {
        }
    }

    public sealed class ProcessHandler : ProcessAbstractHandler<ProcessHandler, Process>
    {
        /// <summary>
        /// Returns the names clashAgainst must avoid inside process. The result is built by Concat
        /// and may contain duplicates.
        /// </summary>
        public IEnumerable<string> GetNamesToClashInsideProcess(Process process, AbstractObject clashAgainst)
        {
            // Three flags describe where clashAgainst sits: it is a process input or output, it is
            // a direct child of the process, or it is somewhere inside a process activity. The
            // checks below use them to choose the visible scopes.
            bool isInputOrOutput = clashAgainst is Variables.AbstractProcessInput || clashAgainst is Variables.AbstractProcessOutput;
            bool isProcessChild = clashAgainst.GetParent() == process;
            bool isInActivity = clashAgainst.IsInside<AbstractProcessActivity>();

            IEnumerable<string> allOtherVariableNames = process.GetDirectChildrenOfType<AbstractVariable>()
                .Where(v => v != clashAgainst)
                .Select(v => v.NameForScope);
            // ProcessId and ActivityId are reserved for every element of the process.
            allOtherVariableNames = allOtherVariableNames.Concat(GetTopLevelProcessRuntimePropertyNames());
            if (isProcessChild)
            {
                // A null activity means process level, where Expired is reserved as well.
                allOtherVariableNames = allOtherVariableNames.Concat(GetTopLevelActivityRuntimePropertyNames(null));
            }

            foreach (AbstractProcessCallback callback in process.GetDirectChildrenOfType<AbstractProcessCallback>())
            {
                if (callback != clashAgainst)
                {
                    // Callback contents count only for inputs and outputs, which see every
                    // callback, or for elements inside that callback.
                    if (isInputOrOutput || clashAgainst.IsChildOf(callback))
                    {
                        allOtherVariableNames = allOtherVariableNames.Concat(GetNamesToClashInsideProcessForCallback(callback, clashAgainst));
                    }
                }
            }

            //anything related to the clashAgainst (activity) (children, parent...)
            foreach (AbstractNamedProcessActivity activity in process.GetDirectChildrenOfType<AbstractNamedProcessActivity>())
            {
                if (activity != clashAgainst)
                {
                    // An activity's own name is reserved for direct process children, for anything
                    // inside any activity, and for elements under that activity.
                    if (isProcessChild || isInActivity || clashAgainst.IsChildOf(activity))
                    {
                        allOtherVariableNames = allOtherVariableNames.Concat(activity.NameForScope);
                    }

                    // Names inside an activity are added only for direct process children or for
                    // elements within it, so an element in a different activity does not see them.
                    if (isProcessChild || clashAgainst.IsChildOf(activity))
                    {
                        allOtherVariableNames = allOtherVariableNames.Concat(GetNamesToClashInsideProcessForActivity(activity, clashAgainst));
                    }
                }
            }

            return allOtherVariableNames;
        }

        IEnumerable<string> GetNamesToClashInsideProcessForActivity(AbstractNamedProcessActivity activity, AbstractObject clashAgainst)
        {
            // isActivityChild means clashAgainst shares the activity's parent. isActivityParent
            // means clashAgainst sits directly in the activity.
            bool isActivityChild = clashAgainst.GetParent() == activity.Parent;
            bool isActivityParent = clashAgainst.GetParent() == activity;

            IEnumerable<string> allOtherVariableNames = activity.GetDirectChildrenOfType<AbstractVariable>()
                .Where(v => v != clashAgainst)
                .Select(v => v.NameForScope);
            // Only elements under this activity get its runtime property, which is Expired for a
            // wait activity.
            if (clashAgainst.IsChildOf(activity))
            {
                allOtherVariableNames = allOtherVariableNames.Concat(GetTopLevelActivityRuntimePropertyNames(activity));
            }

            foreach (AbstractActivityAction actionToClashAgainst in activity.GetDirectChildrenOfType<AbstractActivityAction>())
            {
                if (actionToClashAgainst != clashAgainst)
                {
                    // An action's contents are searched for siblings of the activity, for direct
                    // children of the activity, and for elements inside that action.
                    if (isActivityChild || isActivityParent || clashAgainst.IsChildOf(actionToClashAgainst))
                    {
                        allOtherVariableNames = allOtherVariableNames.Concat(GetNamesToClashInsideProcessForActivityAction(actionToClashAgainst, clashAgainst));
                    }
                }
            }

            return allOtherVariableNames;
        }

        private IEnumerable<string> GetTopLevelProcessRuntimePropertyNames()
        {
            yield return "ProcessId";
            yield return "ActivityId";
        }

        private IEnumerable<string> GetTopLevelActivityRuntimePropertyNames(AbstractNamedProcessActivity activity)
        {
            // Yields Expired at process level (null) and for a WaitActivity. Any other activity
            // yields nothing.
            if (activity == null || activity is WaitActivity)
            {
                yield return "Expired";
            }
        }

        IEnumerable<string> GetNamesToClashInsideProcessForActivityAction(AbstractActivityAction activityAction, AbstractObject clashAgainst)
        {
            // Delegates to NameClashHandler.GetAllNamesInsideObj for the action, passing
            // clashAgainst along.
            return NameClashHandler.GetAllNamesInsideObj(activityAction, clashAgainst);
        }

        IEnumerable<string> GetNamesToClashInsideProcessForCallback(AbstractProcessCallback callback, AbstractObject clashAgainst)
        {
            // Delegates to NameClashHandler.GetAllNamesInsideObj for the callback, passing
            // clashAgainst along.
            return NameClashHandler.GetAllNamesInsideObj(callback, clashAgainst);
        }
    }
}

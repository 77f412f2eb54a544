/*
 * Selects, in the owning module's editor, the object whose key matches the action's parameters.
 * The lookup and the command run inside Safe.Action with silent error handling, tagged
 * Tutorial-SelectObject.
 */
using BridaNia.GuidedTour.Framework.Actions;
using BridaNia.GuidedTour.Framework.Model;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.GuidedTourFramework.Controller;
using ServiceStudio.GuidedTourFramework.Model;
using ServiceStudio.Presenter;
using System.Linq;

namespace ServiceStudio.GuidedTourFramework.Actions
{
    internal class SelectObject : AbstractGuidedTourAction<ITopLevelPresenter, IGuidedTourSession>
    {
        public SelectObject(ITopLevelPresenter topLevelPresenter, IGuidedTourSession guidedTourSession) : base(topLevelPresenter, guidedTourSession) { }

        protected override bool InnerExecute()
        {
            Safe.Action(() =>
            {
                // The owner module is cast to IObjectSignature so its AbstractObject descendants
                // can be walked; keys and ActionParameters are compared as strings, and the first
                // match wins.
                var objToSelect = ((BridaNia.Model.IObjectSignature)TopLevelPresenter.OwnerESpace).GetAllDescendantsOfType<ServiceStudio.Model.AbstractObject>().FirstOrDefault(o => o.Key.ToString() == ActionParameters.ToString());
                // When no key matches, nothing is selected.
                if (objToSelect != null)
                {
                    // A read-only command titled Select object runs in the module's presenter
                    // context and returns a selection result for the found object.
                    Command.ExecuteReadOnly(Runtime.Instance.GetAggregator(TopLevelPresenter.OwnerESpace).GetPresenterContext(), "Select object", () => CommandResult.Select(objToSelect));
                }

            }).ExecuteWithSilentErrorHandling("Tutorial-SelectObject");

            return true;
        }
    }
}

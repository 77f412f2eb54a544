/*
 * Contract for trying to execute a guided tour action result within a session; it returns a bool.
 */
using BridaNia.GuidedTour.Framework;
using ServiceStudio.GuidedTourFramework.Model;

namespace ServiceStudio.GuidedTourFramework.Controller
{
    internal interface IActionsController
    {
        bool TryExecuteGuidedTourAction(IGuidedTourSession guidedTourSession, IGuidedTourActionResult actionResult);
    }
}

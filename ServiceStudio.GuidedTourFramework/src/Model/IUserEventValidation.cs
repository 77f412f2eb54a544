/*
 * Contract for a validation notified of user events along with an untyped parameters object.
 */
using BridaNia.GuidedTour.Framework.Model;

namespace ServiceStudio.GuidedTourFramework.Model
{
    internal interface IUserEventValidation
    {
        void OnUserEventReceived(IGuidedTourUserEvent userEvent, object parameters);
    }
}

/*
 * Contract that runs an action chosen by its GuidedTourAction value and parameters.
 */
namespace BridaNia.GuidedTour.Framework.Model
{
    public interface IGuidedTourActionsManager
    {
        bool InvokeInnerAction(Actions.GuidedTourAction action, object parameters);
    }
}

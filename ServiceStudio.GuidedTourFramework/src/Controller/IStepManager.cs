/*
 * Contract for moving through a session's guided tour steps. It reports current and substep
 * numbers, returns the next or previous step, tells whether the first or last step is reached, and
 * resets its state.
 */
using BridaNia.GuidedTour.Framework.Model;
using ServiceStudio.GuidedTourFramework.Model;

namespace ServiceStudio.GuidedTourFramework.Controller
{
    internal interface IStepManager
    {
        int GetCurrentStepNumber(IGuidedTourSession guidedTourSession);

        int GetSubstepNumber(IGuidedTourSession guidedTourSession, IGuidedTourStep substep);

        IGuidedTourStep GetNextStep(IGuidedTourSession guidedTourSession);

        IGuidedTourStep GetPreviousStep(IGuidedTourSession guidedTourSession);

        /// <summary>
        /// These checks take no session, so they depend on position state held by the manager
        /// itself.
        /// </summary>
        bool IsAtFirstStep();

        bool IsAtLastStep();
        
        void ResetState();
    }
}

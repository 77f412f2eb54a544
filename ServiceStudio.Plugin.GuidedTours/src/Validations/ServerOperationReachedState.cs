/*
 * Validation that a server operation reached a given state.
 */
using BridaNia.GuidedTour.Framework.Validation;
using IGuidedTour = BridaNia.GuidedTour.Framework.Model.IGuidedTour;

namespace ServiceStudio.Plugin.GuidedTours.Validations
{
    public class ServerOperationReachedState : GuidedTourValidationResult
    {
        /// <summary>
        /// The parameter type is written out in full because this class has the same name as the
        /// framework type.
        /// </summary>
        public ServerOperationReachedState(GuidedTourFramework.Validations.ServerOperationReachedState.OperationState state) : base(GuidedTourValidation.ServerOperationReachedState, state) { }
    }
}

/*
 * Registers the mocked tour type and builds a three-step tour from MockStepOne, MockStepTwo and
 * MockStepThree. Unlike the help box and sample apps tours, it lets the user go back through steps
 * and asks for confirmation on close.
 */
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.GuidedTour;

namespace ServiceStudio.Plugin.GuidedTours
{
    internal class MockedGuidedTourOperator : GuidedTourOperator<MockedGuidedTourOperator>
    {
        public override GuidedTourType GuidedTourType => GuidedTourType.MockedGuidedTour;

        public override BridaNia.GuidedTour.Framework.Model.IGuidedTour CreateGuidedTour(IWorkspace workspace, GuidedTourParameters tourParameters)
        {
            return new MockedGuidedTour();
        }
    }

    internal class MockedGuidedTour : BridaNia.GuidedTour.Framework.Model.IGuidedTour
    {
        public bool CanGoBackInSteps => true;
        public bool ShowOnCloseConfirmationDialog => true;
        public bool IsDialogAlwaysOnTop => false;
        public bool IsDialogSticky => false;
        /// <summary>
        /// The order of the array is the order of the steps.
        /// </summary>
        public BridaNia.GuidedTour.Framework.Model.IGuidedTourStep[] Steps { get; } = {
            new Steps.MockStepOne(),
            new Steps.MockStepTwo(),
            new Steps.MockStepThree()
        };
    }
}

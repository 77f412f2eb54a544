using BridaNia.GuidedTour.Framework;

namespace ServiceStudio.Plugin.GuidedTours.Steps
{
    /// <summary>
    /// Basic step without any additional parameters
    /// </summary>
    internal class MockStepThree : GuidedTourStep
    {
        /// <summary>
        /// The base class supplies every other behavior.
        /// </summary>
        public override object CreateStepView()
        {
            return new MockStepThreeView();
        }
    }
}

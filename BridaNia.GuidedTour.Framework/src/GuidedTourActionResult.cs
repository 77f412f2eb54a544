using BridaNia.GuidedTour.Framework.Actions;

namespace BridaNia.GuidedTour.Framework
{
    //Holds the output of an action that a Step should invoke
    public class GuidedTourActionResult : IGuidedTourActionResult
    {
        /// <summary>
        /// Both values are set once in the constructor and are read-only afterwards, so a result
        /// cannot be retargeted after a step returns it.
        /// </summary>
        public GuidedTourAction InnerAction { get; }
        public object InnerActionParameters { get; }

        /// <summary>
        /// Parameters default to null for actions that need no input.
        /// </summary>
        public GuidedTourActionResult(GuidedTourAction innerAction, object innerActionParameters = null)
        {
            InnerAction = innerAction;
            InnerActionParameters = innerActionParameters;
        }
    }
}

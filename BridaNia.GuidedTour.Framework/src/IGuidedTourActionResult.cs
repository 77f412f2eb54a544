namespace BridaNia.GuidedTour.Framework
{
    //Contract for an action that a Step wants to invoke, with its input parameters
    public interface IGuidedTourActionResult
    {
        /// <summary>
        /// None is the enum default and means no action.
        /// </summary>
        Actions.GuidedTourAction InnerAction { get; }
        object InnerActionParameters { get; }
    }
}

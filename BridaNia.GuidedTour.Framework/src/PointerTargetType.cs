namespace BridaNia.GuidedTour.Framework
{
    //Determines where the step target may be located
    public enum PointerTargetType
    {
        /// <summary>
        /// Tells the client where to look for the target element.
        /// </summary>
        React,
        ContextMenu
    }
}

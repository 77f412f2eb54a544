using System;

namespace BridaNia.GuidedTour.Framework
{
    //Trigger to decide when a step should be marked as completed.
    [Flags]
    public enum GuidedTourFinishStepMode
    {
        /// <summary>
        /// Values are powers of two so they can be combined as flags. There is no zero member, so
        /// default(GuidedTourFinishStepMode) has no name.
        /// </summary>
        Manual = 1,
        Automatic = 2
    }
}

/*
 * Holds a tour target's offsets, edge center points and initialized flag. Observers subscribe to
 * change events, which callers raise through NotifyIfSomethingChanged.
 */
using System;
using Avalonia;
using BridaNia.GuidedTour.ViewImplementation.Pointers;

namespace BridaNia.GuidedTour.ViewImplementation
{
    public class GuidedTourPointerTarget
    {
        public bool IsInitialized { get; set; }
        public double LeftOffset { get; set; }
        public double TopOffset { get; set; }
        public PixelPoint CenterRight { get; set; }
        public PixelPoint CenterLeft { get; set; }
        public PixelPoint CenterBottom { get; set; }
        public PixelPoint CenterTop { get; set; }

        // This action notifies the observers that the target has changed its position and size.
        public event Action<bool> PositionOrSizeOrOrientationChanged;
    
        /// <summary>
        /// The flag is passed straight to subscribers; with none attached the call does nothing.
        /// </summary>
        public void NotifyIfSomethingChanged(bool lookAsDifferentTarget)
        {
            PositionOrSizeOrOrientationChanged?.Invoke(lookAsDifferentTarget);
        }
    }
}

/*
 * Declares a contract that takes integer x and y coordinates, with optional offset and orientation
 * kinds, and returns a PixelPoint.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Styling;

namespace BridaNia.GuidedTour.ViewImplementation.Pointers
{
    public interface IGuidedTourPointer
    {
        /// <summary>
        /// Both optional arguments default to None, so callers may pass only the coordinates.
        /// </summary>
        PixelPoint PointerSetup(int x, int y, PointerWindow.OffsetKind offset = PointerWindow.OffsetKind.None,
            PointerWindow.PointerOrientation pointerOrientation = PointerWindow.PointerOrientation.None);
    }
}

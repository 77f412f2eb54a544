/*
 * Shows and places a guided-tour dialog window and its companion pointer window in screen pixels.
 * Fixed dialog placements are computed from the owner rectangle, the dialog rectangle and
 * OwnerBoundsMargin. Pointer placement copies the active pointer's offsets onto a target, turns
 * the target into an anchor point on one of its sides, then moves the pointer window there and,
 * for pointer types with a dialog attached, moves the dialog beside it. Every dialog move goes
 * through SetDialogCoordinates, and the side helpers use a fraction of the dialog's width or
 * height so the pointer meets the dialog edge at 10%, 50% or 90% of its length.
 */
using Avalonia;
using Avalonia.Controls;
using BridaNia.GuidedTour.Framework;
using BridaNia.GuidedTour.ViewImplementation.Pointers;

namespace BridaNia.GuidedTour.ViewImplementation.DialogWindow
{
    public static class DialogWindowExtensions
    {
        /// <summary>
        /// Copies the dialog's Topmost flag onto the pointer window, then shows the pointer owned
        /// by ParentWindow for each of the four named pointer types. Any other type returns the
        /// window without showing it. The return value is always the same instance that was passed
        /// in.
        /// </summary>
        internal static PointerWindow InnerShowPointer(this BaseGuidedTourDialogWindow window, GuidedTourPointer pointer, PointerWindow pointerWindow)
        {
            pointerWindow.Topmost = window.Topmost;
            
            switch (pointer.PointerType)
            {
                case GuidedTourPointer.GuidedTourPointerType.CoachMarkDialogPointer:
                    pointerWindow.Show(window.ParentWindow);
                    break;
                case GuidedTourPointer.GuidedTourPointerType.ArrowPointerWithDialogAttached:
                    pointerWindow.Show(window.ParentWindow);
                    break;
                case GuidedTourPointer.GuidedTourPointerType.CoachMarkFloatingPointer:
                    pointerWindow.Show(window.ParentWindow);
                    break;
                case GuidedTourPointer.GuidedTourPointerType.ArrowFloatingPointer:
                    pointerWindow.Show(window.ParentWindow);
                    break;
                default:
                    return pointerWindow;
            }
            return pointerWindow;
        }
        
        /// <summary>
        /// Returns the dialog itself, typed as Window, after showing it.
        /// </summary>
        internal static Window InnerShowDialog(this BaseGuidedTourDialogWindow window, GuidedTourPointer pointer)
        {
            switch (pointer.PointerType)
            {
                // Floating-pointer dialogs are shown without an owner. All other types are
                // owned by ParentWindow.
                case GuidedTourPointer.GuidedTourPointerType.CoachMarkFloatingPointer:
                case GuidedTourPointer.GuidedTourPointerType.ArrowFloatingPointer:
                    window.Show();
                    break;
                case GuidedTourPointer.GuidedTourPointerType.CoachMarkDialogPointer:
                    window.Show(window.ParentWindow);
                    break;
                case GuidedTourPointer.GuidedTourPointerType.ArrowPointerWithDialogAttached:
                default:
                    window.Show(window.ParentWindow);
                    break;
            }

            return window;
        }
        
        /// <summary>
        /// Each corner or side case insets the dialog from the owner's edges by OwnerBoundsMargin.
        /// For a right or bottom edge, the dialog's width or height is also subtracted so that its
        /// far edge lands inside the margin. Example for TopRight: owner TopRight (1000, 100),
        /// margin 20 and dialog width 300 give (1000 - 20 - 300, 100 + 20) = (680, 120).
        /// </summary>
        internal static void InnerSetDialogStartupLocation(this BaseGuidedTourDialogWindow window, GuidedTourDialogPosition newDialogPosition)
        {
            switch (newDialogPosition)
            {
                case GuidedTourDialogPosition.TopRight:
                    window.SetDialogCoordinates(new PixelPoint((window.OwnerRect.TopRight.X - window.OwnerBoundsMargin)- window.DialogRect.Width, window.OwnerRect.TopRight.Y + window.OwnerBoundsMargin));
                    break;
                case GuidedTourDialogPosition.BottomRight:
                    window.SetDialogCoordinates(new PixelPoint((window.OwnerRect.BottomRight.X - window.OwnerBoundsMargin) - window.DialogRect.Width, (window.OwnerRect.BottomRight.Y - window.OwnerBoundsMargin) - window.DialogRect.Height));
                    break;
                case GuidedTourDialogPosition.BottomLeft:
                    window.SetDialogCoordinates(new PixelPoint(window.OwnerRect.BottomLeft.X + window.OwnerBoundsMargin, (window.OwnerRect.BottomLeft.Y - window.OwnerBoundsMargin) - window.DialogRect.Height));
                    break;
                case GuidedTourDialogPosition.TopLeft:
                    window.SetDialogCoordinates(new PixelPoint(window.OwnerRect.TopLeft.X + window.OwnerBoundsMargin, window.OwnerRect.TopLeft.Y + window.OwnerBoundsMargin));
                    break;
                case GuidedTourDialogPosition.CenterLeft:
                    // Only the Y of the centred rectangle is used, so the dialog is centred
                    // vertically but kept against the left margin.
                    window.SetDialogCoordinates(new PixelPoint(window.OwnerRect.TopLeft.X + window.OwnerBoundsMargin, window.OwnerRect.CenterRect(window.DialogRect).Position.Y));
                    break;
                case GuidedTourDialogPosition.CenterRight:
                    window.SetDialogCoordinates(new PixelPoint((window.OwnerRect.Right - window.OwnerBoundsMargin) - window.DialogRect.Width, window.OwnerRect.CenterRect(window.DialogRect).Position.Y));
                    break;
                default:
                    // Any position not listed, including a plain centre, centres the dialog on
                    // both axes within the owner rectangle.
                    window.SetDialogCoordinates(window.OwnerRect.CenterRect(window.DialogRect).Position);
                    break;
            }
        }

        /// <summary>
        /// A null target leaves both windows where they are.
        /// </summary>
        internal static void InnerSetDialogAndPointerPosition(this BaseGuidedTourDialogWindow window, GuidedTourPointer.GuidedTourPointerType pointerType, GuidedTourPointerTarget? target)
        {
            if (target is null)
                return;
            
            // This overwrites the target's offsets with the active pointer's offsets.
            // ApplyPointerOffsetToTargetCoordinates reads them back, so they must be set before
            // ApplyDialogAndPointerPosition runs.
            target.LeftOffset = window.ActivePointer.PointerPositionLeftOffset;
            target.TopOffset = window.ActivePointer.PointerPositionTopOffset;
            
            window.ApplyDialogAndPointerPosition(pointerType, target);
        }
        
        /// <summary>
        /// Switches the window to Manual startup location, so the assigned Position is the one that
        /// takes effect. Position is written only when it differs from the current value.
        /// </summary>
        private static void SetDialogCoordinates(this BaseGuidedTourDialogWindow window, PixelPoint coordinates)
        {
            if (window.WindowStartupLocation is not WindowStartupLocation.Manual)
            {
                window.WindowStartupLocation = WindowStartupLocation.Manual;
            }
            
            if (window.Position != coordinates)
            {
                window.Position = coordinates;
            }
        }
        
        /// <summary>
        /// Splits the point into X and Y for PointerWindow. With no arguments beyond the point, it
        /// uses no offset and a Left orientation.
        /// </summary>
        private static void SetPointerCoordinates(this BaseGuidedTourDialogWindow window, PixelPoint coordinates, PointerWindow.OffsetKind offset = PointerWindow.OffsetKind.None, PointerWindow.PointerOrientation pointerOrientation = PointerWindow.PointerOrientation.Left)
        {
            window.PointerWindow.SetPointerPosition(coordinates.X, coordinates.Y, offset, pointerOrientation);
        }

        /// <summary>
        /// With no target, coordinates keep their default of (0, 0). With a target, they become the
        /// anchor point on the side that matches the active pointer's position.
        /// </summary>
        private static void ApplyDialogAndPointerPosition(this BaseGuidedTourDialogWindow window, GuidedTourPointer.GuidedTourPointerType pointerType, GuidedTourPointerTarget? target = null, PixelPoint coordinates = new ())
        {
            if (target is not null)
            {
                coordinates = target.ApplyPointerOffsetToTargetCoordinates(window.ActivePointer.PointerPosition);
            }
            
            // Only the pointers with a dialog attached pull the dialog along with them. The floating
            // types move just the pointer window and leave the dialog where it already is.
            bool attachDialogToPointer = pointerType is GuidedTourPointer.GuidedTourPointerType.CoachMarkDialogPointer
                or GuidedTourPointer.GuidedTourPointerType.ArrowPointerWithDialogAttached;

            // The percentage is how far along the dialog edge the pointer meets it. For example,
            // BottomLeft uses 0.1, so the pointer sits one tenth of the dialog's width from its
            // left edge. A position of None moves neither window.
            switch (window.ActivePointer.PointerPosition)
            {
                case GuidedTourPointer.GuidedTourPointerPosition.Bottom:
                    window.SetBottomPositions(0.5, coordinates, attachDialogToPointer);
                    break;
                case GuidedTourPointer.GuidedTourPointerPosition.BottomLeft:
                    window.SetBottomPositions(0.1, coordinates, attachDialogToPointer);
                    break;
                case GuidedTourPointer.GuidedTourPointerPosition.BottomRight:
                    window.SetBottomPositions(0.9, coordinates, attachDialogToPointer);
                    break;
                case GuidedTourPointer.GuidedTourPointerPosition.Top:
                    window.SetTopPositions(0.5, coordinates, attachDialogToPointer);
                    break;
                case GuidedTourPointer.GuidedTourPointerPosition.TopLeft:
                    window.SetTopPositions(0.1, coordinates, attachDialogToPointer);
                    break;
                case GuidedTourPointer.GuidedTourPointerPosition.TopRight:
                    window.SetTopPositions(0.9, coordinates, attachDialogToPointer);
                    break;
                case GuidedTourPointer.GuidedTourPointerPosition.Right:
                    window.SetRightPositions(0.5, coordinates, attachDialogToPointer);
                    break;
                case GuidedTourPointer.GuidedTourPointerPosition.RightBottom:
                    window.SetRightPositions(0.9, coordinates, attachDialogToPointer);
                    break;
                case GuidedTourPointer.GuidedTourPointerPosition.RightTop:
                    window.SetRightPositions(0.1, coordinates, attachDialogToPointer);
                    break;
                case GuidedTourPointer.GuidedTourPointerPosition.Left:
                    window.SetLeftPositions(0.5, coordinates, attachDialogToPointer);
                    break;
                case GuidedTourPointer.GuidedTourPointerPosition.LeftBottom:
                    window.SetLeftPositions(0.9, coordinates, attachDialogToPointer);
                    break;
                case GuidedTourPointer.GuidedTourPointerPosition.LeftTop:
                    window.SetLeftPositions(0.1, coordinates, attachDialogToPointer);
                    break;
                case GuidedTourPointer.GuidedTourPointerPosition.None:
                default:
                    return;
            }
        }
        
        /// <summary>
        /// The pointer sits at the anchor below the target and is oriented Up. An attached dialog
        /// is placed below the pointer, shifted left by the chosen fraction of its width. Example:
        /// anchor (500, 300), width 400, percentage 0.1 and PointerMarginFromDialog 15 put the
        /// dialog at (500 - 40, 300 + 15) = (460, 315).
        /// </summary>
        private static void SetBottomPositions(this BaseGuidedTourDialogWindow window, double percentage, PixelPoint coordinates, bool attachDialogToPointer)
        {
            window.SetPointerCoordinates(coordinates, PointerWindow.OffsetKind.YPositive, PointerWindow.PointerOrientation.Up);

            if (attachDialogToPointer)
            {
                window.SetDialogCoordinates(new PixelPoint(coordinates.X - window.ComputeSideX(percentage), coordinates.Y + window.PointerMarginFromDialog));
            }
        }
        
        /// <summary>
        /// The pointer is oriented Down above the target. An attached dialog is lifted by its full
        /// height plus the margin, so its bottom edge stops short of the anchor. Example: anchor Y
        /// 300, height 200 and margin 15 give Y = 300 - 200 - 15 = 85. X is computed as in
        /// SetBottomPositions.
        /// </summary>
        private static void SetTopPositions(this BaseGuidedTourDialogWindow window, double percentage, PixelPoint coordinates, bool attachDialogToPointer)
        {
            window.SetPointerCoordinates(coordinates, PointerWindow.OffsetKind.YNegative, PointerWindow.PointerOrientation.Down);
            
            if (attachDialogToPointer)
            {
                window.SetDialogCoordinates(new PixelPoint(coordinates.X - window.ComputeSideX(percentage), coordinates.Y - window.ComputeTopOffset() - window.PointerMarginFromDialog));
            }
        }
        
        /// <summary>
        /// The pointer is oriented Left at the target's right side. An attached dialog starts
        /// PointerMarginFromDialog to the right of the anchor and is raised by the chosen fraction
        /// of its height. RightTop uses 0.1, so the pointer meets the dialog near its top.
        /// </summary>
        private static void SetRightPositions(this BaseGuidedTourDialogWindow window, double percentage, PixelPoint coordinates, bool attachDialogToPointer)
        {
            window.SetPointerCoordinates(coordinates, PointerWindow.OffsetKind.XPositive, PointerWindow.PointerOrientation.Left);

            if (attachDialogToPointer)
            {
                window.SetDialogCoordinates(new PixelPoint(coordinates.X + window.PointerMarginFromDialog, coordinates.Y - window.ComputeSideY(percentage)));
            }
        }
        
        /// <summary>
        /// The fractional offsets are cast to int, which truncates toward zero, so 5.7 becomes 5
        /// and -2.9 becomes -2. Each group of positions then adds the midpoint of the matching
        /// target edge. Example: CenterRight (800, 250) with offsets (5.7, 0) gives (805, 250).
        /// </summary>
        private static PixelPoint ApplyPointerOffsetToTargetCoordinates(this GuidedTourPointerTarget targetPosition, GuidedTourPointer.GuidedTourPointerPosition position)
        {
            var offsetLeft = (int)targetPosition.LeftOffset;
            var offsetTop = (int)targetPosition.TopOffset;
            
            switch (position)
            {
                case GuidedTourPointer.GuidedTourPointerPosition.Bottom:
                case GuidedTourPointer.GuidedTourPointerPosition.BottomLeft:
                case GuidedTourPointer.GuidedTourPointerPosition.BottomRight:
                    offsetLeft += targetPosition.CenterBottom.X;
                    offsetTop += targetPosition.CenterBottom.Y;
                    break;
                case GuidedTourPointer.GuidedTourPointerPosition.Top:
                case GuidedTourPointer.GuidedTourPointerPosition.TopLeft:
                case GuidedTourPointer.GuidedTourPointerPosition.TopRight:
                    offsetLeft += targetPosition.CenterTop.X;
                    offsetTop += targetPosition.CenterTop.Y;
                    break;
                case GuidedTourPointer.GuidedTourPointerPosition.Right:
                case GuidedTourPointer.GuidedTourPointerPosition.RightTop:
                case GuidedTourPointer.GuidedTourPointerPosition.RightBottom:
                    offsetLeft += targetPosition.CenterRight.X;
                    offsetTop += targetPosition.CenterRight.Y;
                    break;
                case GuidedTourPointer.GuidedTourPointerPosition.Left:
                case GuidedTourPointer.GuidedTourPointerPosition.LeftTop:
                case GuidedTourPointer.GuidedTourPointerPosition.LeftBottom:
                    offsetLeft += targetPosition.CenterLeft.X;
                    offsetTop += targetPosition.CenterLeft.Y;
                    break;
                // For None, the result is the offsets alone, with no target point added.
                case GuidedTourPointer.GuidedTourPointerPosition.None:
                default:
                    break;
            }
            
            return new PixelPoint(offsetLeft, offsetTop);

        }
        
        /// <summary>
        /// The pointer is oriented Right at the target's left side. An attached dialog is moved
        /// left by its full width plus the margin, so its right edge stops before the anchor. It is
        /// raised by the chosen fraction of its height.
        /// </summary>
        private static void SetLeftPositions(this BaseGuidedTourDialogWindow window, double percentage, PixelPoint coordinates, bool attachDialogToPointer)
        {
            window.SetPointerCoordinates(coordinates, PointerWindow.OffsetKind.XNegative, PointerWindow.PointerOrientation.Right);

            if (attachDialogToPointer)
            {
                window.SetDialogCoordinates(
                    new PixelPoint(
                        coordinates.X - window.ComputeLeftOffset() - window.PointerMarginFromDialog, 
                        coordinates.Y - window.ComputeSideY(percentage)));
            }
            
        }

        /// <summary>
        /// The product is truncated toward zero. For example, a width of 333 at 0.5 gives 166.5,
        /// which becomes 166.
        /// </summary>
        private static int ComputeSideX(this BaseGuidedTourDialogWindow window, double percentage)
        {
            return (int)(window.DialogRect.Width * percentage);
        }
        
        /// <summary>
        /// Works like ComputeSideX, but on the dialog's height.
        /// </summary>
        private static int ComputeSideY(this BaseGuidedTourDialogWindow window, double percentage)
        {
            return (int)(window.DialogRect.Height * percentage);
        }
        
        /// <summary>
        /// Uses the full dialog height, so a Top placement puts the whole dialog above the anchor.
        /// </summary>
        private static int ComputeTopOffset(this BaseGuidedTourDialogWindow window)
        {
            return window.DialogRect.Height;
        }
        
        /// <summary>
        /// Uses the full dialog width, so a Left placement puts the whole dialog to the left of the
        /// anchor.
        /// </summary>
        private static int ComputeLeftOffset(this BaseGuidedTourDialogWindow window)
        {
            return window.DialogRect.Width;
        }
        
        /// <summary>
        /// Returns true when the active pointer has no position. In that case
        /// ApplyDialogAndPointerPosition returns without moving either window.
        /// </summary>
        internal static bool IsPointerPositionNone(this BaseGuidedTourDialogWindow window)
        {
            return window.ActivePointer.PointerPosition is GuidedTourPointer.GuidedTourPointerPosition.None;
        }
    }
}

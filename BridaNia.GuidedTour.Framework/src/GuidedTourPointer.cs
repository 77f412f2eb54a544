namespace BridaNia.GuidedTour.Framework
{
    //The Pointer that points to a target element in a Step
    public class GuidedTourPointer
    {
        public enum GuidedTourPointerType
        {
            None,
            CoachMarkDialogPointer,
            CoachMarkFloatingPointer,
            ArrowPointerWithDialogAttached,
            ArrowFloatingPointer
        }

        public enum GuidedTourPointerPosition
        {
            None,
            TopLeft,
            Top,
            TopRight,
            RightTop,
            Right,
            RightBottom,
            LeftTop,
            Left,
            LeftBottom,
            BottomLeft,
            Bottom,
            BottomRight,
            Center // chosen: the tree holds no value for this
        }

        /// <summary>
        /// Defaults to None, the first member, until a caller sets it.
        /// </summary>
        public GuidedTourPointerType PointerType { get; set; }
        public GuidedTourPointerPosition PointerPosition { get; set; }
        /// <summary>
        /// Offsets are applied on top of the named pointer position, and both default to 0.
        /// </summary>
        public double PointerPositionTopOffset { get; set; }
        public double PointerPositionLeftOffset { get; set; }
    }
}

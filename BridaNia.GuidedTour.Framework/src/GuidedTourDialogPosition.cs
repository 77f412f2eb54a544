namespace BridaNia.GuidedTour.Framework
{
    //Simple enum to describe dialog position relative to the parent container
    public enum GuidedTourDialogPosition
    {
        /// <summary>
        /// Positions are relative to the parent container, and None is the default value.
        /// </summary>
        None,
        TopLeft,
        TopRight,
        BottomRight,
        BottomLeft,
        Center,
        CenterLeft,
        CenterRight,
        BottomCenter // chosen: the tree holds no value for this
    }
}

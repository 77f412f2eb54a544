namespace ServiceStudio.View
{
    /// <summary>
    /// Options available for detecting position
    /// </summary>
    public enum RelativePosition
    {
        /// <summary>
        /// Detects when mouse is over element
        /// </summary>
        Over,

        /// <summary>
        /// Detects when mouse is before element
        /// </summary>
        Before,

        /// <summary>
        /// Detects when mouse is after element
        /// </summary>
        After,
        // chosen: the tree holds no value for this
        Bottom,
        In,
        Top
    }
}

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Represents presenters a zoom controls.
    /// </summary>
    public interface IZoomablePresenter
    {
        /// <summary>
        /// Gets or sets the current zoom value.
        /// </summary>
        double ZoomValue { get; set; }
        
        /// <summary>
        /// Gets a value indicating whether the zoom function is available or not on this presenter.
        /// </summary>
        bool IsZoomEnabled { get; }

        /// <summary>
        /// Gets whether the current zoom value allows zooming in.
        /// </summary>
        bool CanZoomIn { get; }

        /// <summary>
        /// Gets whether the current zoom value allows zooming out.
        /// </summary>
        bool CanZoomOut { get; }

        /// <summary>
        /// Increases the current zoom value.
        /// </summary>
        void ZoomIn();
        /// <summary>
        /// Decreases the current zoom value.
        /// </summary>
        void ZoomOut();
        /// <summary>
        /// Sets the current zoom value to the default value.
        /// </summary>
        void ZoomReset();
    }
}

namespace ServiceStudio.View
{
    /// <summary>
    /// Contract for a small error notice that can be dismissed.
    /// </summary>
    public interface IDiscreetErrorViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IDiscreetErrorView View { get; }

        event DiscreetErrorViewOnClickedForMoreInfoEventHandler OnClickedForMoreInfo;
        event DiscreetErrorViewOnCloseEventHandler OnClose;
        /// <summary>
        /// Raised when the notice needs a different size, for example after its message changes.
        /// </summary>
        event DiscreetErrorViewResizeEventHandler Resize;

        // If this alert has more info to be displayed on clicking the help link
        bool HasMoreInfo { get; set; }
        
        string Message { get; set; }
    }
}

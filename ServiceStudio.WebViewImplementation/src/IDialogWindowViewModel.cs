using ServiceStudio.WebViewImplementation.Framework;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Contract that any viewmodel must implement in order to be hosted by a dialog window.
    /// </summary>
    internal interface IDialogWindowViewModel
    {
        /// <summary>
        /// The content being hosted in the dialog window.
        /// </summary>
        public AbstractExtendedReactView MainContent { get; }

        /// <summary>
        /// The text of the dialog's title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// The height of the dialog's title bar. 
        /// </summary>
        public double TitleBarHeight { get; set; }

        /// <summary>
        /// Flag to signal if the dialog's title bar is visible or not.
        /// </summary>
        public bool IsTitleBarVisible { get; set; }

        /// <summary>
        /// Flag to signal if the dialog's title bar should have a design that evokes recession (when false) or pressure (when true).
        /// </summary>
        public bool IsRecessed { get; set; }
    }
}

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// Provides native OS message boxes.
    /// </summary>
    internal interface INativeMessageWindowProvider
    {
        /// <summary>
        /// Shows an error message to the user using a native OS message dialog.
        /// </summary>
        /// <param name="title">The title of the message box.</param>
        /// <param name="message">The message to display.</param>
        void ShowErrorMessage(string title, string message);
    }
}

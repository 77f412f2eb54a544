namespace ServiceStudio.Presenter {
    /// <summary>
    /// End states separate success opened in the browser or closed from success not opened.
    /// </summary>
    public enum ServerOperationState {
        Running,
        CompletedWithSuccessNotOpenedInBrowser,
        CompletedWithSuccessOpenedInBrowserOrClosed,
        CompletedWithFailure,
        // chosen: the tree holds no value for this
        CANCELLED,
        Completed,
        Pending,
        SUCCESS,
        error,
        success
    }
}

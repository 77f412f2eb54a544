namespace ServiceStudio.Presenter {
    /// <summary>
    /// Phases of a server operation while it runs.
    /// </summary>
    public enum ServerOperationInnerState {
        Uploading,
        Compiling,
        Deploying,
        // chosen: the tree holds no value for this
        Publishing
    }
}

namespace ServiceStudio.Presenter {
    /// <summary>
    /// Phases of a server operation while it runs.
    /// </summary>
    public enum ServerOperationInnerState {
        Uploading,
        Compiling,
        Deploying
    }
}

namespace ServiceStudio.Presenter {

    /// <summary>
    /// Saved tree of presenter focus and layout, matched back to presenters by PresenterId.
    /// </summary>
    public interface IPresenterState {

        bool IsFocused { get; }

        string PresenterId { get; }

        /// <summary>
        /// One entry per child presenter, mirroring the presenter tree.
        /// </summary>
        IPresenterState[] ChildPresentersState { get; }

        /// <summary>
        /// Serializes the presenter state into a string.
        /// </summary>
        string SerializeToString();

        /// <summary>
        /// Overrides the EspaceInstanceId in its own fields and its children fields (recursively).
        /// </summary>
        void OverrideESpaceInstanceId(System.Guid newESpaceInstanceId);
    }
}

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Interface for presenters of records tree views
    /// </summary>
    public interface IRecordEditorTreePresenter : ITreeEditorPresenter<RecordEditorSimpleRecordRepresentation>
    {
        /// <summary>
        /// Raised with the new children when a record node's children change.
        /// </summary>
        event System.Action<IEnumerable<RecordEditorSimpleRecordRepresentation>> ChildrenChanged;
    }
}

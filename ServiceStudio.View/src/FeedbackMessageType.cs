namespace ServiceStudio.View {
	/// <summary>
	/// Selects which feedback message the view shows.
	/// </summary>
	public enum FeedbackMessageType {
		BinaryExceedsMaximumSize,
		CommitReportError,
		CommitReportSuccess,
		// chosen: the tree holds no value for this
		Warning
	}
}

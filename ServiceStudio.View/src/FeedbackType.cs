namespace ServiceStudio.View {

	/// <summary>
	/// Identifies what started the feedback flow, from an automatic error report to feedback the
	/// user chose to send.
	/// </summary>
	public enum FeedbackType {
		Error,
		CriticalError,
		IssueReport,
		VoluntaryFeedback,
		// chosen: the tree holds no value for this
		Crash,
		Support
	}
}

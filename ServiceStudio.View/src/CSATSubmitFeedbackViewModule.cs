using ServiceStudio.UserSettings;

namespace ServiceStudio.View {
	/// <summary>
	/// Represents the abstraction of the Submit Feedback module.
	/// </summary>
	public interface ICSATSubmitFeedbackViewModule {

		/// <summary>
		/// Gets the associated Submit Feedback view.
		/// </summary>
		/// <value>The Submit Feedback view.</value>
		ICSATSubmitFeedbackView View { get; }

		/// <summary>
		/// Occurs when the Submit Feedback info is changed and must be saved.
		/// </summary>
		event CSATSubmitFeedbackViewInfoChangedEventHandler InfoChanged;

		/// <summary>
		/// Occurs when the Submit Feedback message is retrieved on initialization.
		/// </summary>
		event CSATSubmitFeedbackViewGetInitialCSATInfoEventHandler GetInitialCSATInfo;

		/// <summary>
		/// Occurs when the Copy report to clipboard button is clicked.
		/// </summary>
		event CSATSubmitFeedbackViewCopyReportToClipboardEventHandler CopyReportToClipboard;

		/// <summary>
		/// Occurs when the Open Support Case button is clicked.
		/// </summary>
		event CSATSubmitFeedbackViewOpenSupportCaseEventHandler OpenSupportCase;

		/// <summary>
		/// Gets or sets whether we allow the OML attachment or not.
		/// </summary>
		bool IsOMLAttachable { get; set; }

		/// <summary>
		/// Gets or sets the additional input placeholder.
		/// </summary>
		string InputPlaceholder { get; set; }

		/// <summary>
		/// Gets or sets whether the attach screenshot option should be rendered.
		/// </summary>
		bool ShouldRenderAttachScreenshot { get; set; }

		/// <summary>
		/// Gets or sets the selected tab identifier.
		/// </summary>
		VoluntaryFeedbackTab SelectedTabId { get; set; }
	}

	/// <summary>
	/// Represents the available tabs on the submit feedback page. 
	/// </summary>
	public enum VoluntaryFeedbackTab {
		/// <summary>
		/// The numbers are explicit and may be persisted or compared, so keep them stable.
		/// </summary>
		ReportIssue = 0,
		GiveUsFeedback = 1
	}
}

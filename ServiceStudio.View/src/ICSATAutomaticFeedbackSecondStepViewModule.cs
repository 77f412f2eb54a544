using ServiceStudio.UserSettings;

namespace ServiceStudio.View {
	/// <summary>
	/// Represents the abstraction of the Automatic Feedback Second Step module.
	/// </summary>
	public interface ICSATAutomaticFeedbackSecondStepViewModule {

		/// <summary>
		/// Gets the associated Automatic Feedback Second Step view.
		/// </summary>
		/// <value>The Automatic Feedback Second Step view.</value>
		ICSATAutomaticFeedbackSecondStepView View { get; }
		
		/// <summary>
		/// Occurs when the Automatic Feedback info is changed and must be saved.
		/// </summary>
		event CSATAutomaticFeedbackSecondStepViewInfoChangedEventHandler InfoChanged;

		/// <summary>
		/// Occurs when the Automatic Feedback score and additionalInput are retrieved on initialization.
		/// </summary>
		event CSATAutomaticFeedbackSecondStepViewGetInitialCSATInfoEventHandler GetInitialCSATInfo;

		/// <summary>
		/// Gets or sets the score identifier.
		/// </summary>
		/// <value>The score id.</value>
		CSATScoreValue Score { get; set; }

		/// <summary>
		/// Gets or sets the additional input placeholder.
		/// </summary>
		string InputPlaceholder { get;  set; }

		/// <summary>
		/// Gets or sets the display options of the second step.
		/// </summary>
		CSATAutomaticFeedbackSecondStepDisplayOptions DisplayOptions { get; set; }
	}
}

using ServiceStudio.UserSettings;

namespace ServiceStudio.View {
	/// <summary>
	/// Represents the abstraction of the Automatic Feedback First Step module.
	/// </summary>
	public interface ICSATAutomaticFeedbackFirstStepViewModule {

		/// <summary>
		/// Gets the associated Automatic Feedback First Step view.
		/// </summary>
		/// <value>The Automatic Feedback First Step view.</value>
		ICSATAutomaticFeedbackFirstStepView View { get; }

		/// <summary>
		/// Occurs when the score was selected.
		/// </summary>
		event CSATAutomaticFeedbackFirstStepViewSaveScoreEventHandler SaveScore;

		/// <summary>
		/// Occurs when the Unsubscribe button is invoked.
		/// </summary>
		event CSATAutomaticFeedbackFirstStepViewUnsubscribeEventHandler Unsubscribe;
	}
}

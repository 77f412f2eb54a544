using ServiceStudio.UserSettings;

namespace ServiceStudio.View {
	/// <summary>
	/// Represents the abstraction of the Thank you module.
	/// </summary>
	public interface ICSATThankYouViewModule {

		/// <summary>
		/// Gets the associated Thank you view.
		/// </summary>
		/// <value>The Thank you view.</value>
		ICSATThankYouView View { get; }

		/// <summary>
		/// Occurs when the Automatic Feedback is closed.
		/// </summary>
		event CSATThankYouViewCloseEventHandler Close;
	}
}

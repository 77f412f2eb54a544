namespace ServiceStudio.View {
	/// <summary>
	/// Represents the abstraction of a commit message module.
	/// </summary>
	public interface ICommitMessageViewModule {

		/// <summary>
		/// Gets the associated commit message view.
		/// </summary>
		/// <value>The commit message view.</value>
		ICommitMessageView View { get; }

		/// <summary>
		/// Occurs when the message in the view changes and must be saved.
		/// </summary>
		event CommitMessageViewOnMessageChangedEventHandler OnMessageChanged;

		/// <summary>
		/// Upper limit on message length, typed as double to match the view's numeric values.
		/// </summary>
		double MaxChars { get; set; }

		string GetMessage();

		void SetMessage(string message);
	}
}

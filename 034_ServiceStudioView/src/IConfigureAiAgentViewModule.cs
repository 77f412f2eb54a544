using ServiceStudio.UserSettings;

namespace ServiceStudio.View {
	/// <summary>
	/// Module for the AI agent server settings; port and timeout values are held as strings for the
	/// input fields.
	/// </summary>
	public interface IConfigureAiAgentViewModule {
		IConfigureAiAgentView View { get; }

		event ConfigureAiAgentViewCopyUrlClickedEventHandler CopyUrlClicked;
		event ConfigureAiAgentViewStartServerClickedEventHandler StartServerClicked;
		event ConfigureAiAgentViewStopServerClickedEventHandler StopServerClicked;
		event ConfigureAiAgentViewDoneClickedEventHandler DoneClicked;
		event ConfigureAiAgentViewHelpClickedEventHandler HelpClicked;
		event ConfigureAiAgentViewSetUpAgentClickedEventHandler SetUpAgentClicked;
		event ConfigureAiAgentViewAutoStartToggledEventHandler AutoStartToggled;
		event ConfigureAiAgentViewAutoMergeAndPublishSelectedEventHandler AutoMergeAndPublishSelected;
		event ConfigureAiAgentViewReadTimeoutChangedEventHandler ReadTimeoutChanged;
		event ConfigureAiAgentViewWriteTimeoutChangedEventHandler WriteTimeoutChanged;

		string Port { get; set; }
		/// <summary>
		/// MinPort and MaxPort bound the valid port range shown to the user.
		/// </summary>
		string MinPort { get; set; }
		string MaxPort { get; set; }
		/// <summary>
		/// The configured port may differ from Port while the server is running.
		/// </summary>
		string ConfiguredPort { get; set; }
		string UrlTemplate { get; set; }

		bool IsRunning { get; set; }
		bool AutoStartEnabled { get; set; }
		bool AutoMergeAndPublishAllowed { get; set; }
		string ReadTimeout { get; set; }
		string WriteTimeout { get; set; }
		/// <summary>
		/// Minimum value allowed for both the read and the write timeouts.
		/// </summary>
		string MinTimeout { get; set; }

		/// <summary>
		/// Updates the running state and both ports together so the view never shows a mixed state.
		/// </summary>
		void SetServerState(bool isRunning, string port, string configuredPort);
	}
}

using ServiceStudio.UserSettings;


namespace ServiceStudio.View {
	/// <summary>
	/// Represents the abstraction of a Conference announcement module.
	/// </summary>
	public interface IConferenceAnnouncementViewModule {

		/// <summary>
		/// Gets the associated conference announcement view.
		/// </summary>
		/// <value>The conference announcement view.</value>
		IConferenceAnnouncementView View { get; }


		/// <summary>
		/// Occurs when the register now button is clicked in the conference announcement.
		/// </summary>
		event ConferenceAnnouncementViewRegisterNowClickedEventHandler RegisterNowClicked;


		/// <summary>
		/// Occurs when the close button is clicked in the conference announcement.
		/// </summary>
		event ConferenceAnnouncementViewCloseButtonClickedEventHandler CloseButtonClicked;


		/// <summary>
		/// Occurs when the info for the conference announcement is needed.
		/// </summary>
		event ConferenceAnnouncementViewGetInfoEventHandler GetInfo;


		/// <summary>
		/// Refreshes the view info.
		/// </summary>
		void RefreshViewInfo();
	}
}

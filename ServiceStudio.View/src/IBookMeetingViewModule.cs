using ServiceStudio.UserSettings;

namespace ServiceStudio.View {

	/// <summary>
	/// Represents the abstraction of a Book Meeting view.
	/// </summary>
	public interface IBookMeetingViewModule {

		/// <summary>
		/// Gets the associated Book Meeting view.
		/// </summary>
		/// <value>The Book Meeting view.</value>
		IBookMeetingView View { get; }

		/// <summary>
		/// Use case of the book meeting
		/// </summary>
		/// <value>The use case.</value>
		BookMeetingUseCase UseCase { get; set; }
	}
}

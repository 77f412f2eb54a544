using ServiceStudio.View;

namespace ServiceStudio.Presenter.BookMeeting
{
    /// <summary>
    /// Controls where and when a meeting-booking option is shown.
    /// </summary>
    public interface IBookMeetingProvider
    {
        // Displays the book meeting option in the right place based on the different scenarios
        void Display(BookMeetingUseCase useCase);
        /// <summary>
        /// Call this before BookMeeting.
        /// </summary>
        bool CanBookAMeeting();

        void BookMeeting();
    }
}

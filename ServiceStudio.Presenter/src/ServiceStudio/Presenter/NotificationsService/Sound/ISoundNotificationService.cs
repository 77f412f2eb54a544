/*
 * Two notification sounds, Done and Input, and a service that plays one.
 */
namespace ServiceStudio.Presenter.NotificationsService.Sound
{
    public enum NotificationSound
    {
        Done,
        Input
    }

    public interface ISoundNotificationService
    {
        void Play(NotificationSound sound);
    }
}

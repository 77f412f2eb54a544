using System;

namespace ServiceStudio.Presenter.NotificationsService.Sound
{
    /// <summary>
    /// Plays the notification sounds. The view layer registers the actual player (it owns the audio
    /// files); until one is registered, Windows gets a system beep (a short one for Done, a longer
    /// one when the IDE waits for input) and other systems stay silent.
    /// </summary>
    public sealed class SoundNotificationService : ISoundNotificationService
    {
        public static SoundNotificationService Instance { get; } = new SoundNotificationService();

        private SoundNotificationService() { }

        /// <summary>
        /// The view-side player; null falls back to the beep.
        /// </summary>
        public Action<NotificationSound> Player { get; set; }

        public void Play(NotificationSound sound)
        {
            var player = Player;
            try
            {
                if (player != null)
                {
                    player(sound);
                }
                else if (OperatingSystem.IsWindows())
                {
                    Console.Beep(sound == NotificationSound.Input ? 660 : 880, sound == NotificationSound.Input ? 300 : 150);
                }
            }
            catch (Exception)
            {
                // A failing sound must never break the notification that asked for it.
            }
        }
    }
}

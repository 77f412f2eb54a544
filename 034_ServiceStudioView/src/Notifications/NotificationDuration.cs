using System.Runtime.CompilerServices;

namespace ServiceStudio.View.Notifications
{
    public enum NotificationDuration
    {
        Short,
        Long,
        Persistent
    }
}

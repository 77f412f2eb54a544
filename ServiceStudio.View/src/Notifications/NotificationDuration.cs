using System.Runtime.CompilerServices;

namespace ServiceStudio.View.Notifications
{
    public enum NotificationDuration
    {
        Short,
        Long,
        Persistent,
        // chosen: the tree holds no value for this
        Default
    }
}

using System.Runtime.CompilerServices;
using ServiceStudio.NotificationCenter;
using ServiceStudio.Utils;

namespace ServiceStudio.View.Notifications
{
    public enum NotificationDuration
    {
        Short,
        Long,
        Persistent
    }
}

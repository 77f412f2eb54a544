namespace ServiceStudio.View
{
    /// <summary>
    /// The registration that NotificationExtensions.AddOnPropertyChanged returns; the caller keeps it only to hand it back
    /// to RemoveOnPropertyChanged.
    /// </summary>
    public interface INotificationHandler
    {
    }
}

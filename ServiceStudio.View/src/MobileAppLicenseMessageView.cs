/*
 * Reports the acknowledgement state as a boolean when it changes.
 */
namespace ServiceStudio.View
{
    public delegate void MobileAppLicenseMessageViewAcknowledgedChangedEventHandler(bool hasAcknowledged);
}

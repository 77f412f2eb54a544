/*
 * Gives access to the mobile app license message view and its acknowledgement-changed event.
 */
namespace ServiceStudio.View;

public interface IMobileAppLicenseMessageViewModule
{
    IMobileAppLicenseMessageView View { get; }

    event MobileAppLicenseMessageViewAcknowledgedChangedEventHandler AcknowledgedChanged;
}

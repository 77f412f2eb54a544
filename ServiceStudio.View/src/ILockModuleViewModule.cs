/*
 * Exposes the lock module view, lock and cancel events, and two settable default flags.
 */
namespace ServiceStudio.View;

public interface ILockModuleViewModule
{
    ILockModuleView View { get; }

    event LockModuleViewLockButtonClickedEventHandler LockButtonClicked;
    event LockModuleViewCancelButtonClickedEventHandler CancelButtonClicked;

    bool AllowCloneDefaultValue { get; set; }

    bool CountSUsDefaultValue { get; set; }
}

/*
 * Contract that exposes a Drift chat view and its three button-click events, each using the
 * matching parameterless delegate.
 */
namespace ServiceStudio.View;

public interface IDriftChatViewModule
{
    IDriftChatView View { get; }

    event DriftChatViewPrimaryButtonClickEventHandler PrimaryButtonClick;
    event DriftChatViewSecondaryButtonClickEventHandler SecondaryButtonClick;
    event DriftChatViewDismissClickEventHandler DismissClick;
}

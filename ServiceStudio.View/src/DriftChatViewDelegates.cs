/*
 * Parameterless callback signatures for the Drift chat view's primary, secondary and dismiss
 * clicks.
 */
namespace ServiceStudio.View;

public delegate void DriftChatViewPrimaryButtonClickEventHandler();

public delegate void DriftChatViewSecondaryButtonClickEventHandler();

public delegate void DriftChatViewDismissClickEventHandler();

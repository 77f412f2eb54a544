/*
 * Argument-less delegate behind IUIElementInfoProvider.TriggerStateChange.
 */
namespace ServiceStudio.WebViewImplementation.Framework
{
    public delegate void UIElementInfoProviderTriggerStateChangeEventHandler();
}

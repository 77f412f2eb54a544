/*
 * Addresses UI elements by string id to read bounds with pointer orientation, get or set a string
 * value, and move focus. TriggerStateChange carries no arguments.
 */
using System;


namespace ServiceStudio.WebViewImplementation.Framework
{
    public interface IUIElementInfoProvider
    {
        event UIElementInfoProviderTriggerStateChangeEventHandler TriggerStateChange;

        UIElementBounds GetElementBoundsAndPointerOrientation(String id);
        String GetElementValue(String id);
        void SetElementValue(String id, String value);
        void FocusElement(String id);
    }
}

using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.WebViewImplementation.Framework
{
    internal static class MouseHelpers
    {
        // Only the back and forward buttons map to shortcut keys
        public static ShortcutKey GetShortcutKey(MouseButton button)
        {
            switch (button)
            {
                // Other buttons yield None, which callers can treat as no shortcut.
                case MouseButton.Back: return ShortcutKey.MouseBack;
                case MouseButton.Forward: return ShortcutKey.MouseForward;
            }

            return ShortcutKey.None;
        }
    }
}

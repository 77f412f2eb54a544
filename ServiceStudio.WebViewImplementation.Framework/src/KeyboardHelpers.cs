/*
 * Converts the four modifier-key booleans of an input event into an Avalonia KeyModifiers value.
 * It then turns that value into either a display string or a ShortcutKey. Both the boolean
 * description overload and GetShortcutKey route the flags through GetKeyModifiers first, so the
 * two outputs always agree on which modifiers are down.
 */
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using KeyModifiers = Avalonia.Input.KeyModifiers;

namespace ServiceStudio.WebViewImplementation.Framework
{
    internal static class KeyboardHelpers
    {
        public static string GetModifierKeysDescription(bool ctrlDown, bool altDown, bool shiftDown, bool metaDown)
        {
            return GetModifierKeysDescription(GetKeyModifiers(ctrlDown, altDown, shiftDown, metaDown));
        }

        public static string GetModifierKeysDescription(KeyModifiers modifiersOn)
        {
            var modifiers = new List<string>();
            // Order: Ctrl, Alt, Shift, Meta
            if ((modifiersOn & KeyModifiers.Control) == KeyModifiers.Control)
            {
                modifiers.Add("Ctrl");
            }

            if ((modifiersOn & KeyModifiers.Alt) == KeyModifiers.Alt)
            {
                modifiers.Add("Alt");
            }

            if ((modifiersOn & KeyModifiers.Shift) == KeyModifiers.Shift)
            {
                modifiers.Add("Shift");
            }

            if ((modifiersOn & KeyModifiers.Meta) == KeyModifiers.Meta)
            {
                modifiers.Add("Meta");
            }

            // Pieces are added in a fixed Ctrl, Alt, Shift, Meta order whatever order the keys
            // were pressed. For example, Shift and Ctrl down gives "Ctrl+Shift".
            return modifiers.StrCat("+");
        }

        public static ShortcutKey GetShortcutKey(double keyCode, bool ctrlDown, bool altDown, bool shiftDown, bool metaDown)
        {
            // The key code arrives as a double, and the cast truncates toward zero, so 65.0
            // becomes 65.
            var key = (int)keyCode;
            var modifiersOn = GetKeyModifiers(ctrlDown, altDown, shiftDown, metaDown);
            return key.GetShortcutKey(modifiersOn);
        }

        private static KeyModifiers GetKeyModifiers(bool ctrlDown, bool altDown, bool shiftDown, bool metaDown)
        {
            // Starts from None and ORs in one flag per pressed key. For example, Ctrl and Alt down
            // yields Control | Alt.
            var modifiersOn = KeyModifiers.None;

            if (ctrlDown)
                modifiersOn |= KeyModifiers.Control;

            if (altDown)
                modifiersOn |= KeyModifiers.Alt;

            if (shiftDown)
                modifiersOn |= KeyModifiers.Shift;

            if (metaDown)
                modifiersOn |= KeyModifiers.Meta;

            return modifiersOn;
        }
    }
}

/*
 * Looks up the Avalonia key gesture that the shared Gestures table maps to a shortcut key.
 */
using Avalonia.Input;

namespace BridaNia.ServiceStudio.ShortcutKeys {
    public static partial class ShortcutKeyExtensions {

        public static KeyGesture GetGesture(this ShortcutKey shortcutKey) {
            // The success flag is discarded, so a miss returns whatever TryGetValue leaves in
            // gesture.
            Gestures.TryGetValue(shortcutKey, out KeyGesture gesture);

            return gesture;
        }
    }
}

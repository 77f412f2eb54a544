using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Commands {

    public static class ShortcutGroupDescription {

        /// <summary>
        /// Name shown for a shortcut group; None and unknown groups give null, meaning no heading.
        /// </summary>
        public static string GetDisplayName(this ShortcutGroup group) {
            switch (group) {
                case ShortcutGroup.None: return null;
                case ShortcutGroup.General: return "General";
                case ShortcutGroup.BasicShortcuts: return "Basic Development";
                case ShortcutGroup.Navigation: return "Navigation";
                case ShortcutGroup.Search: return "Search";
                case ShortcutGroup.ScreenEditor: return "Screen Editor";
                case ShortcutGroup.FlowEditor: return "Flow Editor";
                case ShortcutGroup.Debug: return "Debug";
                default: return null;
            }
        }
    }
}

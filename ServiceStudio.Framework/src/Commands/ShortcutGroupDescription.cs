/*
 * Maps shortcut groups to display names through an extension method on the enum. None, Neutral and
 * any value without a case give null, so callers must handle a group that has no name.
 */
using BridaNia.ServiceStudio.ShortcutKeys;

namespace ServiceStudio.Commands {

    public static class ShortcutGroupDescription {

        public static string GetDisplayName(this ShortcutGroup group) {
            switch (group) {
                case ShortcutGroup.None: return null;
                case ShortcutGroup.General: return "General";
                // The display text differs from the member name here: BasicShortcuts shows as
                // "Basic Development".
                case ShortcutGroup.BasicShortcuts: return "Basic Development";
                case ShortcutGroup.Navigation: return "Navigation";
                case ShortcutGroup.Search: return "Search";
                case ShortcutGroup.ScreenEditor: return "Screen Editor";
                case ShortcutGroup.FlowEditor: return "Flow Editor";
                case ShortcutGroup.Debug: return "Debug";
                // chosen: the tree holds no value for this
                case ShortcutGroup.Edit: return "Edit";
                case ShortcutGroup.Studio: return "Studio";
                case ShortcutGroup.File: return "File";
                case ShortcutGroup.Common: return "Common";
                case ShortcutGroup.SearchAndNavigation: return "Search and Navigation";
                case ShortcutGroup.Run: return "Run";
                // Neutral has no display name, the same as None.
                case ShortcutGroup.Neutral: return null;
                case ShortcutGroup.Help: return "Help";
                // Member names in upper case still map to title-case text.
                case ShortcutGroup.FORMULA_EDITOR: return "Formula Editor";
                case ShortcutGroup.ExpressionElement: return "Expression Element";
                case ShortcutGroup.ElementActions: return "Element Actions";
                case ShortcutGroup.EDITOR: return "Editor";
                // Any enum value without a case here, including an integer cast outside the enum's
                // range, returns null.
                default: return null;
            }
        }
    }
}

/*
 * Holds fixed label strings as const fields. The C# compiler copies const values into each
 * assembly that uses them, so changing a value takes effect in a dependent assembly only after
 * that assembly is rebuilt. Code that compares strings against these values matches them exactly
 * as written here, with spaces and casing.
 */
namespace ServiceStudio.Presenter
{
    public class InteractionLabel
    {
        public const string CopyMessageToClipboard = "Copy Message To Clipboard";

        /// <summary>
        /// The value differs in wording from its constant name, so search for the name rather than
        /// the text.
        /// </summary>
        public const string EmptySeparator = "Empty separator";

        public const string Delete = "Delete";

        public const string GoBack = "Go Back";

        public const string WhatsNew = "What's New";

        public const string WhatsNewNotification = "What's New Notification";

        public const string GoForward = "Go Forward";

        public const string GoTo = "Go To";

        public const string Help = "Help";

        public const string Install = "Install";
        public const string Checkout = "Checkout";

        public const string HighlightFirstMessage = "Highlight First Message";

        public const string Home = "Home";

        public const string MoveTo = "Move to";

        public const string New = "New";

        public const string NewDependency = "New Dependency";

        /// <summary>
        /// Unlike most entries, this value has no spaces and repeats the constant's name.
        /// OpenESpace, Operator, SearchItem and ShortcutKey follow the same pattern.
        /// </summary>
        public const string NullOperator = "NullOperator";

        public const string Open = "Open";

        public const string OpenApp = "Open App";

        public const string OpenESpace = "OpenESpace";

        public const string OpenInBrowser = "Open in Browser";

        public const string Operator = "Operator";

        public const string Redo = "Redo";

        public const string Retry = "Retry";

        public const string SearchItem = "SearchItem";

        public const string SetAsHome = "Set as Home";

        public const string ShortcutKey = "ShortcutKey";

        public const string ShowErrors = "Show Errors";

        public const string ShowMessages = "Show Messages";

        public const string ShowWarnings = "Show Warnings";

        public const string Undo = "Undo";

        public const string UnsetAsHome = "Unset as Home";

        public const string UpdateCondition = "Update Condition";
    }
}

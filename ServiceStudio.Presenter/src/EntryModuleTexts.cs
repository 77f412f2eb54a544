/// <summary>
/// Defines the fixed strings for the debugger's entry-module selector: the dialog title, name and
/// description, a label for the current module, a menu caption, and a two-placeholder note about
/// modules that sit outside the application.
/// </summary>
internal class EntryModuleTexts
{
    internal const string SELECT_ENTRY_MODULE_DIALOG_DESCRIPTION = "The entry point where the end-user interaction \nbegins.";
    internal const string SELECT_ENTRY_MODULE_DIALOG_NAME = "Entry Module";
    internal const string SELECT_ITEM_INVOKER_NAME = "Select Item Dialog";
    internal const string SELECT_ENTRY_MODULE_DIALOG_TITLE = "Select Entry Module";
    internal const string THIS_MODULE_NAME = "(this module)";
    internal const string SelectEntryModuleMenuText = "Select Entry _Module...";

    /// <summary>
    /// A composite format string: {0} and {1} must be filled through string formatting before the
    /// text is readable.
    /// </summary>
    internal static readonly string NOTE_TEXT = "The {0} module is not part of the application. " +
                                                "Therefore, it won't work with client-server debugging. " +
                                                "Select {1} as the entry module to enable it.";
}

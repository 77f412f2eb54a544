/*
 * Fixed labels, command keys, a default 600 by 500 window size and title prefixes for editor
 * windows, plus a find-and-replace presenter contract.
 */
using ServiceStudio.Presenter;

internal static class EditorWindowDefaults
{
    internal const string OpenInNewWindowLabel = "Open in a new window";
    internal const string DockToMainWindowLabel = "Dock to the main window";
    internal const string CloseLabel = "Close";
    internal const string HelpCommandKey = "help";
    internal const string CloseCommandKey = "close";
    internal const int DefaultWindowWidth = 600;
    internal const int DefaultWindowHeight = 500;
    /// <summary>
    /// Each prefix ends in " - " so the name appended after it is set apart: this prefix plus
    /// "Orders" gives "Aggregate editor window - Orders".
    /// </summary>
    internal const string AggregateEditorWindowTitlePrefix = "Aggregate editor window - ";
    internal const string EditDataEditorWindowTitlePrefix = "Edit Data editor window - ";
    internal const string ViewDataEditorWindowTitlePrefix = "View Data editor window - ";
}
internal interface IFindAndReplacePresenter : IBasePresenter
{
    bool ReplaceEnabled { get; }
    event System.Action ReplaceEnabledChanged;
    ServiceStudio.Presenter.FindAndReplace.FindAndReplaceResults GetFindAndReplaceInfo(bool isFind);
}

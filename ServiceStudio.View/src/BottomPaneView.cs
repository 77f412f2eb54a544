/*
 * Lists the bottom pane kinds and the callbacks for closing, collapsing and switching panes, which
 * identify panes by string id rather than by BottomPaneType.
 */
#region

#endregion

namespace ServiceStudio.View
{
    public enum BottomPaneType { FindResultsPane, FindConsumersPane, VerifyMessagesPane, ServerMessagesPane, ActivityPane, DebuggerPane, Debugging, ExecuteTab /* chosen: the tree holds no value for this */ }

    public delegate void BottomPaneViewCloseAllFindResultsEventHandler();
    public delegate void BottomPaneViewClosePaneEventHandler(string paneId);
    /// <summary>
    /// Returns the whole pane state as one BottomPaneInfo object.
    /// </summary>
    public delegate BottomPaneInfo BottomPaneViewGetBottomPaneInfoEventHandler();
    public delegate void BottomPaneViewIsCollapsedChangedEventHandler(bool isCollapsed);
    public delegate void BottomPaneViewSelectedPaneChangedEventHandler(string paneId);
}

/*
 * Defines the left and right debugger pane tabs, and callbacks that read the concurrent user count
 * and pane widths or report tab and width changes.
 */
#region


using System.Runtime.CompilerServices;

using ServiceStudio.Properties;



#endregion

namespace ServiceStudio.View
{
    public enum DebuggerPaneLeftTab { ThreadsPane, BreakpointsPane, UsersPane }

    public enum DebuggerPaneRightTab { DebugSetupPane, AutoVariables, LocalVariables, WidgetsPane, SessionPane, ClientPane, SitePane, WatchesPane, Start /* chosen: the tree holds no value for this */ }

    /// <summary>
    /// The user count is returned as a double, not an integer type.
    /// </summary>
    public delegate double DebuggerPaneViewGetConcurrentUsersCountEventHandler();
    public delegate void DebuggerPaneViewLeftTabChangedEventHandler(DebuggerPaneLeftTab tab);
    public delegate PanesWidth DebuggerPaneViewGetPanesWidthEventHandler();
    public delegate void DebuggerPaneViewPanesWidthChangedEventHandler(PanesWidth panesWidth);
    public delegate void DebuggerPaneViewRightTabChangedEventHandler(DebuggerPaneRightTab tab);
}

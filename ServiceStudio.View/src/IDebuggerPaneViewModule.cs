/*
 * Declares the contract for the debugger pane. It has events for the pane widths, concurrent user
 * count and tab changes, and commands to refresh widths and users, toggle the debug tab and select
 * a left tab. The pane is also a container for twelve submodules: two tree modules, a toolbar, a
 * start tab, seven grid modules and a breakpoint list module.
 */
namespace ServiceStudio.View
{
    public interface IDebuggerPaneViewModule
    {
        /*—————————————————————————————————————————————————————————————————————————*/
        /* PROPERTIES */
        /*—————————————————————————————————————————————————————————————————————————*/
        IDebuggerPaneView View { get; }

        /// <summary>
        /// GetPanesWidth and PanesWidthChanged pair with RefreshPanesWidth, and
        /// GetConcurrentUsersCount pairs with RefreshConcurrentUsers.
        /// </summary>
        event DebuggerPaneViewGetPanesWidthEventHandler GetPanesWidth;
        event DebuggerPaneViewGetConcurrentUsersCountEventHandler GetConcurrentUsersCount;
        event DebuggerPaneViewPanesWidthChangedEventHandler PanesWidthChanged;
        /// <summary>
        /// Left and right tab changes are separate events, and only a SelectLeftTab command is
        /// declared.
        /// </summary>
        event DebuggerPaneViewLeftTabChangedEventHandler LeftTabChanged;
        event DebuggerPaneViewRightTabChangedEventHandler RightTabChanged;
        
        /*—————————————————————————————————————————————————————————————————————————*/
        /* METHODS */
        /*—————————————————————————————————————————————————————————————————————————*/
        void RefreshPanesWidth();
        void RefreshConcurrentUsers();
        /// <summary>
        /// All three flags are required on every call.
        /// </summary>
        void ToggleDebugTab(bool isDebugging, bool isMobileRuntimeESpace, bool canUseClientVariables);
        void SelectLeftTab(DebuggerPaneLeftTab tab);
        
        /*—————————————————————————————————————————————————————————————————————————*/
        /* SUBMODULES */
        /*—————————————————————————————————————————————————————————————————————————*/
        ITreeViewModule Threads { get; }
        ITreeViewModule Users { get; }
        IToolbarViewModule Toolbar { get; }
        IDebuggerStartTabViewModule DebuggerStartTab { get; }
        IDataGridViewModule Watches { get; }
        IDataGridViewModule Widgets { get; }
        IDataGridViewModule AutoVariables { get; }
        IDataGridViewModule LocalVariables { get; }
        IDataGridViewModule SiteProperties { get; }
        IDataGridViewModule ClientVariables { get; }
        IDataGridViewModule SessionVariables { get; }
        IListViewModule BreakpointList { get; }
    }
}

using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.Framework;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;
using static ServiceStudio.Presenter.Commands.DebuggerCommands;
using ServiceStudio.Model;
using ServiceStudio.ModelFeatures;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Debugger;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Responsible for handling of the ServiceStudio Debugger. 
    /// Communication with the Debugger is performed using Debugger Manager,
    /// exception here being the call stack and threads panes, which are handled by the underlying presenters.
    /// </summary>
    public sealed class DebuggerPanePresenter : AbstractPresenter, IDebuggerPanePresenter, IPendingStateProvider
    {

        #region Fields

        private readonly IDebuggerPaneView paneView;
        private static readonly Icon debuggerRunningIcon = "DebuggerStatusRunning".ToIcon();
        private static readonly Icon debuggerStoppedIcon = "DebuggerStatusStopped".ToIcon();
        private static readonly Icon debuggerPausedIcon = "DebuggerStatusPaused".ToIcon();

        private readonly IBottomPanePresenter parentPresenter;
        private DebuggerPaneLeftTab selectedLeftTab;
        private DebuggerPaneRightTab selectedRightTab;

        private readonly IToolbarPresenter toolbarPresenter;

        /// <summary>
        /// Key used to store/retrieve Debugger Pane's Left Area Width in ApplicationSettings
        /// </summary>       
        private const string LeftAreaWidthSetting = "DebuggerPaneLeftAreaWidth";
        /// <summary>
        /// Key used to store/retrieve Debugger Pane's Right Area Width in ApplicationSettings
        /// </summary>       
        private const string RightAreaWidthSetting = "DebuggerPaneRightAreaWidthSetting";

        private readonly IDebuggerVariablesPresenter watchesPresenter;
        private readonly IDebuggerVariablesPresenter widgetsPresenter;

        private readonly IDebuggerVariablesPresenter autoVariablesPresenter;
        private readonly IDebuggerVariablesPresenter localVariablesPresenter;
        private readonly IDebuggerVariablesPresenter siteProperitiesPresenter;

        private readonly IDebuggerVariablesPresenter clientsVariablesPresenter;
        private readonly IDebuggerVariablesPresenter sessionVariablesPresenter;

        private readonly IDebuggerStartTabPresenter debuggerStartTabPresenter;

        private readonly IBreakpointListPresenter breakpointListPresenter;
        private readonly IThreadTreePresenter allThreadsPresenter;
        private readonly IThreadTreePresenter allUsersPresenter;

        /// <summary>
        /// Variable containers that the user requested to watch,
        /// either in the <see cref="DebuggerPaneRightTab.WatchesPane"/> tab or
        /// when hovering over a variable in an IDE.
        /// </summary>
        private HashSet<VariableContainer> watches = new HashSet<VariableContainer>();

        /// <summary>
        /// Variable containers for the local variables of the selected thread.
        /// </summary>
        private readonly ConcurrentDictionary<VariableContainer, VariableContainer> locals = new ConcurrentDictionary<VariableContainer, VariableContainer>();

        /// <summary>
        /// Variable containers for other automatically evaluated variables of the current and parent stack elements.
        /// </summary>
        private readonly ConcurrentDictionary<VariableContainer, VariableContainer> others = new ConcurrentDictionary<VariableContainer, VariableContainer>();

        #endregion

        #region Constants

        /// <summary>
        /// Message used to display the debugger is running.
        /// </summary>
        private const string DebuggerIsRunningMessage = "The Debugger is running";

        /// <summary>
        /// Message used to display the debugger is stopped.
        /// </summary>
        private const string DebuggerIsStoppedMessage = "The Debugger is stopped";

        /// <summary>
        /// Message used to display a single thread is suspended in the debugger status tooltip bar.
        /// </summary>
        private const string DebuggerSingleThreadSuspendedTooltipMessage = "There is 1 suspended thread";

        /// <summary>
        /// Message used to display several threads are suspended in the debugger status tooltip bar.
        /// </summary>
        private const string DebuggerSeveralThreadsSuspendedTooltipMessage = "There are {0} suspended threads";

        /// <summary>
        /// Message used to display the debugger view is open.
        /// </summary>
        private const string DebuggerIsOpenMessage = "Debugger Pane";

        /// <summary>
        /// Message shown in the widgets tab when there is nothing to display.
        /// </summary>
        private const string EmptyWidgetsMessage = "The Widgets section lists the widgets of the screen being debugged";

        #endregion

        #region Constructor

        /// <summary>
        /// Creates and instantiates Debugger Pane Presenter.
        /// </summary>
        /// <param name="id"></param>
        /// <param name="parentPresenter">The bottom pane presenter, to interact and consult with other bottom panes </param>
        /// <param name="view"></param>
        public DebuggerPanePresenter(string id, IBottomPanePresenter parentPresenter, IDebuggerPaneView view)
                    : base(id, parentPresenter as AbstractPresenter, MergeContext.None, view)
        {
            // The presenter subscribes to the process-wide Settings singleton here, so Dispose
            // must unsubscribe or this instance stays reachable and keeps refreshing a disposed
            // view.
            Settings.Instance.PropertyChanged += Settings_PropertyChanged;
            // Handler is detached in Dispose; switching to the debugger bottom pane re-selects and
            // refreshes the visible variables tab.
            parentPresenter.SelectedPaneChanged += this.OnBottomPaneSelectedPaneChanged;
            this.paneView = view;
            this.parentPresenter = parentPresenter;
            this.toolbarPresenter = PresenterFactory.Current.CreateToolbarPresenter(view.Toolbar.View, ToolbarSize.Small, ToolbarType.WithSubmenu, ToolbarSubMenuPosition.Right);
            
            // All child presenters must exist before the view events are wired and view.Load()
            // runs, because Load can raise GetPanesWidth and tab-change events that reach them.
            debuggerStartTabPresenter = PresenterFactory.Current.CreateDebuggerStartTabPresenter("DebuggerStartTabPresenter", this, view.DebuggerStartTab.View);
            // The thread source is a lambda, so threads are fetched from DebuggerManager each time
            // the tree refreshes rather than once at construction.
            allThreadsPresenter = PresenterFactory.Current.CreateThreadTreePresenter("AllThreadsPresenter", this, view.Threads.View, () => DebuggerManager.GetThreads(this.Aggregator).Cast<IThreadTreeElement>());
            allUsersPresenter = PresenterFactory.Current.CreateThreadTreePresenter("AllUsersPresenter", this, view.Users.View, () => DebuggerManager.GetConcurrentUsers(this.Aggregator).Cast<IThreadTreeElement>());

            // Each variables presenter gets a callback that filters the shared caches by source;
            // Widgets, Session, Client and Site Properties all read from the locals cache, not
            // from others.
            widgetsPresenter = PresenterFactory.Current.CreateDebuggerVariablesPresenter("Widgets", this, view.Widgets.View, OnWidgetsVariablesLocationsNeeded, EmptyWidgetsMessage);
            watchesPresenter = PresenterFactory.Current.CreateDebuggerVariablesPresenter("Watches", this, view.Watches.View, OnWatchesVariablesLocationsNeeded, "You may watch the value of variables and expressions by using the Watch right clicking menu option");
            autoVariablesPresenter = PresenterFactory.Current.CreateDebuggerVariablesPresenter("Auto", this, view.AutoVariables.View, OnAutoVariablesLocationsNeeded, "The Auto section reveals the values of the variables in the current block or its parent block");
            localVariablesPresenter = PresenterFactory.Current.CreateDebuggerVariablesPresenter("Local", this, view.LocalVariables.View, OnLocalVariablesLocationsNeeded, "The Local section lists the local variables and the existing evaluation stack");
            clientsVariablesPresenter = PresenterFactory.Current.CreateDebuggerVariablesPresenter("ClientVariables", this, view.ClientVariables.View, OnClientVariablesLocationsNeeded, "The Client Variables section lists the variables kept by the browser use the keyword 'Client'");
            siteProperitiesPresenter = PresenterFactory.Current.CreateDebuggerVariablesPresenter("SiteProperties", this, view.SiteProperties.View, OnSitePropertiesLocationsNeeded, "The Site Properties section lists the values of properties assigned on the Service Studio Properties tab when setting the eSpace properties, which can then be used with the syntax \"Site.MyConstant\"");
            sessionVariablesPresenter = PresenterFactory.Current.CreateDebuggerVariablesPresenter("SessionVariables", this, view.SessionVariables.View, OnSessionVariablesLocationsNeeded, "The Session Variables section lists the variables used by session");
            breakpointListPresenter = PresenterFactory.Current.CreateBreakpointListPresenter("BreakpointList", this, view.BreakpointList.View);

            // View events are wired only after every presenter field is assigned, since the
            // handlers read those fields.
            view.GetPanesWidth += this.OnDebuggerPaneViewGetPanesWidth;
            view.GetConcurrentUsersCount += this.OnGetConcurrentUsersCount;
            view.PanesWidthChanged += this.OnDebuggerPaneViewPanesWidthChanged;
            view.LeftTabChanged += this.OnDebuggerPaneViewLeftTabChanged;
            view.RightTabChanged += this.OnDebuggerPaneViewRightTabChanged;
            // Load runs last so any event it raises sees a fully built presenter.
            view.Load();
        }

        #endregion

        #region Properties

        /// <summary>
        /// List of debugger variables with all automatically evaluated variables visible in all debugger tabs
        /// </summary>
        [DoNotObfuscate]
        public IEnumerable<VariableContainer> AutoVariables => others.Values;

        /// <summary>
        /// List of debugger variables with local variables visible in the "Locals" tab
        /// </summary>
        [DoNotObfuscate]
        public IEnumerable<VariableContainer> LocalVariables => locals.Values.Where(variable => variable.Source == VariableContainerSource.Local);

        /// <summary>
        /// Gets the debugging device Id
        /// </summary>
        public Guid DebuggerTargetDevice => DebuggerStartTabPresenter.DebuggerTarget;

        internal DebuggerPaneLeftTab LeftTab
        {
            get { return selectedLeftTab; }
            private set { selectedLeftTab = value; }
        }

        internal DebuggerPaneRightTab RightTab
        {
            get { return selectedRightTab; }
            private set { selectedRightTab = value; }
        }
        #endregion
        /// <summary>
        /// Executes the action passed as argument while preventing the settings-properties handler to run
        /// </summary>
        /// <param name="action"></param>
        private void RunWithoutSettingsPropertyChangedHandler(Action action)
        {
            // The handler is removed around our own writes so saving widths does not bounce back
            // into RefreshPanesWidth; the finally re-adds it even if the action throws.
            try
            {
                Settings.Instance.PropertyChanged -= Settings_PropertyChanged;
                action();
            }
            finally
            {
                Settings.Instance.PropertyChanged += Settings_PropertyChanged;
            }
        }

        /// <summary>
        /// Gets debugger pane widths.
        /// </summary>
        /// <returns>Widths of debugger pane.</returns>
        private PanesWidth OnDebuggerPaneViewGetPanesWidth()
        {
            var paneWidth = new PanesWidth();
            paneWidth.leftPaneWidth = Settings.Instance.DebuggerPaneLeftAreaWidth;
            paneWidth.rightPaneWidth = Settings.Instance.DebuggerPaneRightAreaWidth;

            return paneWidth;
        }

        /// <summary>
        /// Gets the number of the Debugger's concurrent users
        /// </summary>
        /// <returns>Number of concurrent users</returns>
        private double OnGetConcurrentUsersCount()
        {
            // Returned as double only to match the view's delegate; the value is always a whole
            // count.
            return DebuggerManager.GetConcurrentUsers(this.Aggregator).Count();
        }

        /// <summary>
        /// Save new width of debugger pane in settings.
        /// </summary>
        /// <param name="widths">New widths.</param>
        private void OnDebuggerPaneViewPanesWidthChanged(PanesWidth widths)
        {
            // Writing the two width settings would otherwise raise PropertyChanged and make the
            // view re-read widths it just reported.
            this.RunWithoutSettingsPropertyChangedHandler(() =>
            {
                Settings.Instance.DebuggerPaneLeftAreaWidth = widths.leftPaneWidth;
                Settings.Instance.DebuggerPaneRightAreaWidth = widths.rightPaneWidth;
            });
        }



        /// <summary>
        /// Debugger Pane Presenter Ensure is open.
        /// </summary>
        public void EnsureIsOpen()
        {
            this.parentPresenter.SelectPane(this.paneView);
            this.paneView.Activate();
        }

        /// <summary>
        /// Sets the breakpoint tab selected and select the breakpoint to focus.
        /// </summary>
        /// <param name="breakpointId"></param>
        public void SetBreakpointsTabSelected(ExtendedBreakpointId breakpointId)
        {
            // LeftTab is set before the refresh so SelectedLeftTabPresenter already points at the
            // breakpoint list.
            LeftTab = DebuggerPaneLeftTab.BreakpointsPane;
            this.parentPresenter.SelectPane(this.paneView);
            // The list is refreshed before SetSelection so the requested breakpoint is among the
            // shown items.
            this.BreakpointListPresenter.RefreshView();
            this.BreakpointListPresenter.SetSelection(breakpointId.ToEnumerable());
            this.paneView.SelectLeftTab(DebuggerPaneLeftTab.BreakpointsPane);
            this.paneView.BreakpointList.View.Activate();

        }

        /// <summary>
        /// Debugger Pane Toggle right tabs.
        /// </summary>
        /// <param name="isDebugging">if set to <c>true</c> [is debugging].</param>
        /// <param name="isMobileRuntimeESpace"></param>
        public void ToggleRightTabs(bool isDebugging, bool isMobileRuntimeESpace)
        {

            // Whether the client-variables tab appears depends on the model feature, independently
            // of debugging state.
            var showClientVariables = ModelFeatures.ModelFeatures.ClientVariables.CanBeUsedInServiceStudio(this.Aggregator);
            this.paneView.ToggleDebugTab(isDebugging, isMobileRuntimeESpace, showClientVariables);
            if (isDebugging)
            {
                this.DebuggerStartTabPresenter.ClearErrorMessage();
            }
            RefreshDebugInteractions();
        }

        /// <summary>
        /// Sets the thread tab selected.
        /// </summary>
        public void SetThreadTabSelected()
        {
            this.LeftTab = DebuggerPaneLeftTab.ThreadsPane;
            this.parentPresenter.SelectPane(this.paneView);
            this.paneView.SelectLeftTab(DebuggerPaneLeftTab.ThreadsPane);
        }

        /// <summary>
        /// Refreshes the debugger start tab to retrieve entry eSpaces.
        /// Sets the provided list if any, and fetched from server elsewhere.
        /// </summary>
        /// <param name="entryESpacesToRefresh"></param>
        public void RefreshEntryESpaces(IEnumerable<EntryESpace>? entryESpacesToRefresh = null)
        {
            this.DebuggerStartTabPresenter.RefreshEntryESpacesCombobox(entryESpacesToRefresh);
        }

        /// <summary>
        /// Adds a watch expression for the specified model.
        /// </summary>
        /// <param name="obj"></param>
        public void AddWatch(IWatchable obj)
        {
            if (obj.IsIndeedWatchable)
            {
                // Only models that report IsIndeedWatchable become watches; other objects are
                // ignored silently.
                VariableContainer container = DebuggerManager.ToVariableContainer(Aggregator, obj).AsWatchVariable();
                AddWatchVariable(container);
            }
        }

        /// <summary>
        /// Adds a watch expression for the specified variable container.
        /// </summary>
        /// <param name="obj"></param>
        public void AddWatch(VariableContainer obj)
        {
            VariableContainer watch = obj.AsWatchVariable();
            AddWatchVariable(watch);
        }

        /// <summary>
        /// Removes the watch.
        /// </summary>
        /// <param name="obj">The object.</param>
        public void RemoveWatch(VariableContainer obj)
        {
            // Removal relies on VariableContainer equality, so an equal container removes the
            // stored watch even if it is a different instance.
            watches.Remove(obj);
        }

        /// <summary>
        /// Removes all watch expressions.
        /// </summary>
        public void RemoveAllWatches()
        {
            watches.Clear();
        }

        /// <summary>
        /// Checks if exist any watch expressions added in the debugger.
        /// </summary>
        public Boolean HasWatches()
        {
            return !watches.IsEmpty();
        }

        /// <summary>
        /// Adds a watch.
        /// </summary>
        /// <param name="variable">The variable.</param>
        private void AddWatchVariable(VariableContainer variable)
        {
            // Adding a duplicate watch leaves the set unchanged but still triggers a
            // re-evaluation.
            watches.Add(variable);
            // The watch is evaluated immediately so it shows a value without waiting for the next
            // stack change.
            DebuggerManager.ReevaluateVariables(Aggregator, variable.ToEnumerable(), 1);
        }

        /// <summary>
        /// Clears the variables.
        /// </summary>
        public void ClearVariables()
        {
            // Watches are kept and only their values cleared, so user-added expressions survive
            // while locals and auto variables are dropped.
            others.Clear();
            locals.Clear();
            watches.Apply(w => w.ClearValue());
            this.autoVariablesPresenter.RefreshView();
            this.localVariablesPresenter.RefreshView();
            this.widgetsPresenter.RefreshView();
            this.sessionVariablesPresenter.RefreshView();

            this.siteProperitiesPresenter.RefreshView();
            this.watchesPresenter.RefreshView();
            this.clientsVariablesPresenter.RefreshView();

        }

        /// <summary>
        /// Sets an override active stack element (used by Tooltip support)
        /// </summary>
        /// <param name="activeStackElement"></param>
        /// <param name="action"></param>
        public void DoWithActiveStackElementOverride(ExtendedStackElement? activeStackElement, Action action)
        {
            // The previous element is restored in finally, so a tooltip evaluation never leaves
            // the override active, even when the action throws.
            ExtendedStackElement? currentElement = this.ActiveStackElement;
            this.ActiveStackElement = activeStackElement;
            try
            {
                action();
            }
            finally
            {
                this.ActiveStackElement = currentElement;
            }
        }

        /// <summary>
        ///  When a stack element is selected/deselected in the debugger, update debugger panel info
        /// </summary>
        /// <param name="activeStackElement"></param>
        /// <param name="keepVariablesIfNull"></param>
        public void OnActiveStackElementChange(ExtendedStackElement activeStackElement, bool keepVariablesIfNull)
        {
            // Stored before the null check, so a null argument still clears ActiveStackElement
            // even when keepVariablesIfNull preserves the variables.
            this.ActiveStackElement = activeStackElement;
            if (activeStackElement != null)
            {
                // Mark-and-sweep: everything is marked unused, the collection remarks the
                // variables still present, and the rest are removed, so containers for unchanged
                // variables keep their identity across steps.
                ClearInUse(others);
                ClearInUse(locals);
                // MarkLocalInUse feeds the locals cache and MarkInUse the others cache.
                DebuggerManager.CollectStackVariables(Aggregator, activeStackElement, MarkLocalInUse, MarkInUse);
                RemoveNotInUse(others);
                RemoveNotInUse(locals);

                // The generation is bumped before reevaluation so each container can tell a value
                // from this stop from a stale one.
                VariableContainer.CurrentEvaluateGeneration += 1;
                // This is a lazy query; it is enumerated twice below, and both passes see the
                // caches as they are at that moment.
                var transientValuesToUpdate = locals.Values.Concat(watches).Concat(others.Values);
                // The last argument is passed as 1 in both reevaluation calls of this class.
                DebuggerManager.ReevaluateVariables(Aggregator, transientValuesToUpdate, 1);
                transientValuesToUpdate.Apply(variable => variable.UpdateEvaluateGeneration());
                RefreshViewSelectedVariables();
            }
            else
            {
                // A null element with keepVariablesIfNull set leaves values on screen, useful when
                // the selection is only briefly lost.
                if (!keepVariablesIfNull)
                {
                    ClearVariables();
                }
            }
        }

        /// <summary>
        ///  Set debugger info error message.
        /// </summary>
        /// <param name="errorDetails"></param>
        /// <param name="errorDescription"></param>
        public void SetDebuggerErrorMessage(string errorDetails, string errorDescription)
        {
            EnsureIsOpen();
            DebuggerStartTabPresenter.SetErrorMessage(errorDetails, errorDescription);
        }

        /// <summary>
        ///  Gets the icon to show in the bottom pane of the debugger and the tooltip 
        /// </summary>
        /// <param name="statusIcon"></param>
        /// <param name="statusTooltip"></param>
        public void GetStatus(out Icon statusIcon, out string statusTooltip)
        {
            int suspendedThreadsCount = DebuggerManager.GetSuspendedThreadsCount(Aggregator);
            // Zero suspended threads shows the running message whether or not a session is
            // connected; only the icon differs, and it is empty with no connected session.
            if (suspendedThreadsCount == 0)
            {
                if (DebuggerManager.HasConnectedDebugSessions(Aggregator))
                {
                    statusIcon = debuggerRunningIcon;
                }
                else
                {
                    statusIcon = Icon.Empty;
                }
                statusTooltip = DebuggerIsRunningMessage;
            }
            else if (suspendedThreadsCount == 1)
            {
                statusTooltip = DebuggerSingleThreadSuspendedTooltipMessage;
                statusIcon = debuggerPausedIcon;
            }
            else
            {
                // For two or more threads the count is formatted in, e.g. 3 gives "There are 3
                // suspended threads".
                statusTooltip = string.Format(DebuggerSeveralThreadsSuspendedTooltipMessage, suspendedThreadsCount);
                statusIcon = debuggerPausedIcon;
            }
        }

        /// <summary>
        ///  Checks if the presenter is the watches presenter
        /// </summary>
        /// <param name="presenter"></param>
        /// <returns></returns>
        public bool IsWatchesPresenter(IPresenter presenter)
        {
            return presenter == this.WatchesPresenter;
        }

        #region IDebuggerPanePresenter members

        // <see cref="IDebuggerPanePresenter.SelectedVariablesPresenter"/>
        public IDebuggerVariablesPresenter SelectedVariablesPresenter
        {
            get
            {
                // Start and any unknown tab map to null, so callers must not dereference the
                // result on those tabs.
                switch (RightTab)
                {
                    case DebuggerPaneRightTab.WatchesPane:
                        return this.WatchesPresenter;
                    case DebuggerPaneRightTab.WidgetsPane:
                        return this.WidgetsPresenter;
                    case DebuggerPaneRightTab.SitePane:
                        return this.SitePropertiesPresenter;
                    case DebuggerPaneRightTab.ClientPane:
                        return this.ClientVariablesPresenter;

                    case DebuggerPaneRightTab.AutoVariables:
                        return this.AutoVariablesPresenter;
                    case DebuggerPaneRightTab.SessionPane:
                        return this.SessionVariablesPresenter;
                    case DebuggerPaneRightTab.LocalVariables:
                        return this.LocalVariablesPresenter;
                    default:
                        return null;
                }
            }
            set
            {
                // GetDebuggerPaneRightTab throws for a presenter that is not one of this pane's
                // tabs, before any state changes.
                RightTab = GetDebuggerPaneRightTab(value);
                SelectVisibleVariablesPresenter();
            }
        }

        // <see cref="IDebuggerPanePresenter.InnerOnKeyPressed"/>
        bool IDebuggerPanePresenter.InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            return InnerOnKeyPressed(key, checkParent);
        }

        /// <summary>
        /// <see cref="IPresenter.RefreshView"/>
        /// </summary>
        protected override void InnerRefreshView()
        {
            // Refreshes are skipped while another bottom pane is shown; selecting the debugger
            // pane later triggers the refresh through OnBottomPaneSelectedPaneChanged.
            if (this.parentPresenter.SelectedPane != this)
            {
                return;
            }
            SelectVisibleVariablesPresenter();
        }

        #endregion

        #region private methods

        private void SelectVisibleVariablesPresenter()
        {
            // An active element whose thread is no longer concurrent or paused is cleared before
            // the tabs refresh, so variables are not shown for a running thread.
            if (this.ActiveStackElement != null && !DebuggerManager.IsConcurrentOrPausedThread(this.ActiveStackElement.Thread))
            {
                DebuggerManager.SetActiveStackElement(Aggregator, null);
            }
            RefreshSelectedLeftTab();
            RefreshViewSelectedVariables();
            RefreshDebugInteractions();
            this.paneView.RefreshConcurrentUsers();
        }

        private void RefreshDebugInteractions()
        {
            var items = this.ApplicableInteractions(Aggregator, InteractionType.DebuggerToolBar).InOrder().ToToolbarPresenterItems();
            this.toolbarPresenter.SetItems(items);
        }

        private DebuggerPaneRightTab GetDebuggerPaneRightTab(IPresenter presenter)
        {
            if (presenter == WatchesPresenter)
            {
                return DebuggerPaneRightTab.WatchesPane;
            }
            if (presenter == WidgetsPresenter)
            {
                return DebuggerPaneRightTab.WidgetsPane;
            }
            if (presenter == SitePropertiesPresenter)
            {
                return DebuggerPaneRightTab.SitePane;
            }
            if (presenter == ClientVariablesPresenter)
            {
                return DebuggerPaneRightTab.ClientPane;
            }
            if (presenter == AutoVariablesPresenter)
            {
                return DebuggerPaneRightTab.AutoVariables;
            }
            if (presenter == SessionVariablesPresenter)
            {
                return DebuggerPaneRightTab.SessionPane;
            }
            if (presenter == LocalVariablesPresenter)
            {
                return DebuggerPaneRightTab.LocalVariables;
            }
            if (presenter == this.DebuggerStartTabPresenter)
            {
                return DebuggerPaneRightTab.Start;
            }
            // Reached only for a presenter that is none of the tabs, including null.
            throw new InvalidOperationException("No debugger right tab associated with " + presenter);
        }
        #endregion

        private IPresenter? SelectedLeftTabPresenter
        {
            get
            {
                switch (LeftTab)
                {
                    case DebuggerPaneLeftTab.BreakpointsPane:
                        return this.BreakpointListPresenter;
                    case DebuggerPaneLeftTab.ThreadsPane:
                        return this.ThreadsPresenter;
                    case DebuggerPaneLeftTab.UsersPane:
                        return this.UsersPresenter;
                    default:
                        return null;
                }
            }
        }

        public IDebuggerVariablesPresenter WatchesPresenter => this.watchesPresenter;

        public IDebuggerVariablesPresenter WidgetsPresenter => this.widgetsPresenter;

        public IDebuggerVariablesPresenter AutoVariablesPresenter => this.autoVariablesPresenter;

        public IDebuggerVariablesPresenter LocalVariablesPresenter => this.localVariablesPresenter;

        public IDebuggerVariablesPresenter SitePropertiesPresenter => this.siteProperitiesPresenter;

        public IDebuggerVariablesPresenter ClientVariablesPresenter => this.clientsVariablesPresenter;

        public IDebuggerVariablesPresenter SessionVariablesPresenter => this.sessionVariablesPresenter;

        public IDebuggerStartTabPresenter DebuggerStartTabPresenter => this.debuggerStartTabPresenter;

        public IBreakpointListPresenter BreakpointListPresenter => this.breakpointListPresenter;

        public IThreadTreePresenter ThreadsPresenter => this.allThreadsPresenter;

        public IThreadTreePresenter UsersPresenter => this.allUsersPresenter;


        /// <summary>
        /// Gets the selected stack element in the debugger thread tree.
        /// (may be <see langword="null"/>)
        /// </summary>
        public ExtendedStackElement? ActiveStackElement { get; private set; }

        /// <summary>
        /// Marks all the containers of the cache as not in use.
        /// </summary>
        private static void ClearInUse(ConcurrentDictionary<VariableContainer, VariableContainer> cache)
        {
            // Only flags are reset here; nothing is removed until RemoveNotInUse runs after
            // collection.
            cache.Values.Apply(variable => variable.InUse = false);
        }

        /// <summary>
        /// Removes the cached containers that were not re-used.
        /// </summary>
        private static void RemoveNotInUse(ConcurrentDictionary<VariableContainer, VariableContainer> cache)
        {
            // ToArray snapshots the unused containers first, so entries are removed without
            // enumerating the dictionary while it changes.
            cache.Values.Where(container => !container.InUse).ToArray()
                        .Apply(unusedContainer => cache.TryRemove(unusedContainer, out _));
        }

        private VariableContainer[] OnWatchesVariablesLocationsNeeded()
        {
            return this.watches.ToArray();
        }

        private void MarkInUse(VariableContainer newValue)
        {
            MarkInUse(others, newValue);
        }

        private void MarkLocalInUse(VariableContainer newValue)
        {
            MarkInUse(locals, newValue);
        }

        /// <summary>
        /// Lookup a variable container in the cache and reuses it.
        /// Otherwise the new instance gets cached.
        /// </summary>
        private static void MarkInUse(ConcurrentDictionary<VariableContainer, VariableContainer> cache, VariableContainer newValue)
        {
            // The cached instance keeps its identity and evaluated value; the freshly collected
            // container is discarded when an equal one is already cached.
            if (cache.TryGetValue(newValue, out VariableContainer cachedVariable))
            {
                cachedVariable.InUse = true;
                return;
            }
            // A new container is stored as both key and value, so later lookups by an equal
            // container return this instance.
            cache[newValue] = newValue;
            newValue.InUse = true;
        }

        private VariableContainer[] OnAutoVariablesLocationsNeeded()
        {
            return others.Values.ToArray();
        }

        private VariableContainer[] OnLocalVariablesLocationsNeeded()
        {
            return locals.Values.Where(variable => variable.Source == VariableContainerSource.Local).ToArray();
        }

        private VariableContainer[] OnWidgetsVariablesLocationsNeeded()
        {
            return locals.Values.Where(variable => variable.Source == VariableContainerSource.Widget).ToArray();
        }

        private VariableContainer[] OnSessionVariablesLocationsNeeded()
        {
            return locals.Values.Where(variable => variable.Source == VariableContainerSource.SessionVariable).ToArray();
        }

        private VariableContainer[] OnClientVariablesLocationsNeeded()
        {
            return locals.Values.Where(variable => variable.Source == VariableContainerSource.ClientVariable).ToArray();
        }

        private VariableContainer[] OnSitePropertiesLocationsNeeded()
        {
            return locals.Values.Where(variable => variable.Source == VariableContainerSource.SiteProperty).ToArray();
        }

        /// <summary>
        /// Changed right tab
        /// </summary>
        private void OnDebuggerPaneViewRightTabChanged(DebuggerPaneRightTab rightPane)
        {
            RightTab = rightPane;
            RefreshViewSelectedVariables();
        }

        private void RefreshViewSelectedVariables()
        {
            // The Start tab has no variables presenter, and SelectedVariablesPresenter would
            // return null for it.
            if (this.RightTab == DebuggerPaneRightTab.Start)
            {
                return;
            }

            var presenter = this.SelectedVariablesPresenter;
            // While recording, the tab activation is logged as a command with the presenter about
            // to be shown.
            if (Runtime.Instance.Recorder.IsActive)
            {
                AutoRegistryType<ActivateDebuggerVariablePane>.Instance.RecordExecutedCommand(Runtime.Instance.Recorder, Aggregator.CommandTarget, presenter);
            }
            presenter.RefreshView();
            presenter.Activate();
        }

        /// <summary>
        /// Changed left tab
        /// </summary>
        /// <param name="leftTab">The selected left tab</param>
        private void OnDebuggerPaneViewLeftTabChanged(DebuggerPaneLeftTab leftTab)
        {
            LeftTab = leftTab;
            RefreshSelectedLeftTab();
        }

        private void RefreshSelectedLeftTab()
        {
            (this.SelectedLeftTabPresenter as AbstractPresenter)?.RefreshView();
        }

        /// <summary>
        /// Settings property changed handler.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="System.ComponentModel.PropertyChangedEventArgs"/> instance containing the event data.</param>
        private void Settings_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // The view re-reads widths only when one of the two width keys changes; other settings
            // are ignored.
            if (e.PropertyName == LeftAreaWidthSetting || e.PropertyName == RightAreaWidthSetting)
            {
                this.paneView.RefreshPanesWidth();
            }
        }

        /// <summary>
        /// Update debugger pane if bottom pane is changed.
        /// </summary>
        /// <param name="selectedBottomPaneType">Type of bottom area.</param>
        public void OnBottomPaneSelectedPaneChanged(BottomPaneType selectedBottomPaneType)
        {
            if (selectedBottomPaneType == BottomPaneType.DebuggerPane)
            {
                SelectVisibleVariablesPresenter();
            }
        }


        public override void Dispose()
        {
            // Both subscriptions made in the constructor are undone here; the view event handlers
            // are not detached in this class.
            base.Dispose();
            parentPresenter.SelectedPaneChanged -= this.OnBottomPaneSelectedPaneChanged;

            Settings.Instance.PropertyChanged -= Settings_PropertyChanged;
        }

        /// <summary>
        /// The pending-state dictionary is built fresh on every call, so counts reflect the caches
        /// at that moment; the breakpoint count is null if the list presenter is not an
        /// IListPresenter.
        /// </summary>
        [SuppressMessage("Style", "IDE0055", Justification = "This is an AutoDebug property, so it is more easily readable with this weird formatting")]
        DiagnosticsInfo IPendingStateProvider.CreatePendingState() => 
            new DiagnosticsInfo()
            {
                Name = this.GetType().Name
                , Properties = new()
                {
                    { "Continue on break is", DebuggerManager.HasConnectedDebugSessions(Aggregator).ToString() }
                    , { "Left Dockbar selected tab", LeftTab.ToString() }
                    , { "Right Dockbar selected tab", RightTab.ToString() }
                    , { "Others Count", others.Count().ToString() }
                    , { "Locals Count", locals.Count().ToString() }
                    , { "Watches Count", watches.Count().ToString() }
                    , { "Breakpoints Count", (breakpointListPresenter as IListPresenter<ExtendedBreakpointId>)?.Items?.Count().ToString() }
                }
            }
        ;
    }
}

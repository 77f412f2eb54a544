/*
 * Implements IDebuggerPanePresenter with no view and no debugger behind it. Most members do
 * nothing or return fixed values: null, empty sequences, false, or true for the refresh methods.
 * The only state that changes is the active stack element and the settable
 * SelectedVariablesPresenter. OnActiveStackElementChange sets the active stack element, and
 * DoWithActiveStackElementOverride swaps it temporarily. DebuggerTargetDevice is read from the
 * first browser adapter factory the plugin provider exposes.
 */
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.DragDrop;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.PluginAPI;

namespace ServiceStudio.Presenter
{
    public class MockDebuggerPanePresenter : IDebuggerPanePresenter
    {
        /// <summary>
        /// Backs ActiveStackElement and changes only through OnActiveStackElementChange and
        /// DoWithActiveStackElementOverride.
        /// </summary>
        private ExtendedStackElement _activeStackElement;
        private readonly IDebuggerStartTabPresenter _debuggerStartTabPresenter;

        #region Methods

        /// <summary>
        /// Nothing to open, since the mock has no pane.
        /// </summary>
        public void EnsureIsOpen() { }

        #endregion Methods

        #region Properties

        public ExtendedStackElement ActiveStackElement
        {
            get => _activeStackElement;
            private set => _activeStackElement = value;
        }

        /// <summary>
        /// Only the first factory counts, and with no factories the result is Guid.Empty.
        /// </summary>
        public Guid DebuggerTargetDevice => PluginProvider.BrowserAdapterFactories.FirstOrDefault()?.GetGuid() ?? Guid.Empty;

        /// <summary>
        /// Handlers are neither stored nor raised, so subscribing has no effect and keeps no
        /// reference to the subscriber.
        /// </summary>
        public event Action<bool> Activated
        {
            add { }
            remove { }
        }

        #endregion Properties

        #region Methods

        public void Activate() { }

        /// <summary>
        /// Saves the current element, sets the override, runs the action, and restores the saved
        /// element in finally even if the action throws. For example, with A active, overriding
        /// with B lets the action see B, and A is active again afterwards. Nested calls unwind in
        /// reverse order.
        /// </summary>
        public void DoWithActiveStackElementOverride(ExtendedStackElement activeStackElement, Action action)
        {
            var current = ActiveStackElement;
            ActiveStackElement = activeStackElement;
            try
            {
                action();
            }
            finally
            {
                ActiveStackElement = current;
            }
        }

        public void OnActiveStackElementChange(ExtendedStackElement activeStackElement, bool keepVariablesIfNull)
        {
            // keepVariablesIfNull has no effect because there are no variables. A null element is
            // stored like any other.
            ActiveStackElement = activeStackElement;
        }

        /// <summary>
        /// The debugger-pane operations below accept their arguments and do nothing.
        /// </summary>
        public void ClearVariables() { }

        public void ToggleRightTabs(bool isDebugging, bool isMobileRuntimeESpace) { }

        public void RefreshEntryESpaces(IEnumerable<EntryESpace> entryESpacesToRefresh = null) { }

        public void SetDebuggerErrorMessage(string errorTitle, string errorDetails) { }

        public void SetBreakpointsTabSelected(ExtendedBreakpointId breakpointId) { }
        public void SetThreadTabSelected() { }

        #endregion Methods

        #region Properties

        public IDebuggerStartTabPresenter DebuggerStartTabPresenter => _debuggerStartTabPresenter;

        /// <summary>
        /// Always empty, so walks over child presenters find nothing here.
        /// </summary>
        public IEnumerable<IPresenter> ChildPresenters => Enumerable.Empty<IPresenter>();

        public bool InnerOnKeyPressed(ShortcutKey key, bool checkParent)
        {
            // Reports every key as not handled, whatever checkParent says.
            return false;
        }

        public void Dispose() { }

        public string LocationNameForTelemetry => nameof(MockDebuggerPanePresenter);

        /// <summary>
        /// Both refresh methods report true without doing any work.
        /// </summary>
        public bool RefreshView()
        {
            return true;
        }

        public bool ForceRefreshView()
        {
            return true;
        }

        #endregion Properties

        #region Members with no view behind them

        /// <summary>
        /// The Id and the telemetry location name are both the class name.
        /// </summary>
        public string Id => nameof(MockDebuggerPanePresenter);

        /// <summary>
        /// The sub-presenters are null, so callers must check before using them.
        /// </summary>
        public IDebuggerVariablesPresenter LocalVariablesPresenter => null;

        public IBreakpointListPresenter BreakpointListPresenter => null;

        public IThreadTreePresenter ThreadsPresenter => null;

        public IEnumerable<VariableContainer> AutoVariables => Enumerable.Empty<VariableContainer>();

        public IEnumerable<VariableContainer> LocalVariables => Enumerable.Empty<VariableContainer>();

        /// <summary>
        /// A plain auto-property: it keeps whatever is set and nothing in this class reads it.
        /// </summary>
        public IDebuggerVariablesPresenter SelectedVariablesPresenter { get; set; }

        /// <summary>
        /// No view exists, so View is null.
        /// </summary>
        public IView View => null;

        /// <summary>
        /// There is no status to show: no icon and no tooltip.
        /// </summary>
        public void GetStatus(out Icon statusIcon, out string statusTooltip)
        {
            statusIcon = default;
            statusTooltip = null;
        }

        /// <summary>
        /// The mock keeps no watches: adding and removing do nothing.
        /// </summary>
        public void AddWatch(IWatchable target) { }

        public void AddWatch(VariableContainer target) { }

        public void RemoveWatch(VariableContainer target) { }

        public void RemoveAllWatches() { }

        /// <summary>
        /// The watch queries answer false to match the no-op watch methods.
        /// </summary>
        public bool HasWatches() => false;

        public bool IsWatchesPresenter(IPresenter presenter) => false;

        /// <summary>
        /// Every link to surrounding presenters, commands and drop targets below is null, so the
        /// mock stands alone in the presenter tree.
        /// </summary>
        public IBaseAggregatorPresenter Aggregator => null;

        public IBaseTopLevelPresenter TopLevelPresenter => null;

        public IPresenter ParentPresenter => null;

        public ICommandTarget CommandTarget => null;

        public IDropTarget DefaultDropTarget => null;

        /// <summary>
        /// No merge context and not read-only, so nothing is marked as merging or locked.
        /// </summary>
        public MergeContext MergeContext => MergeContext.None;

        public bool ReadOnlyMode => false;

        public bool CanDisplayProperties => false;

        /// <summary>
        /// No object kind can be displayed and no object is treated as a root.
        /// </summary>
        public bool CanDisplayKind(AbstractObjectKind kind) => false;

        public bool IsRoot(AbstractObject obj) => false;

        /// <summary>
        /// Returns no special interaction items and no presenter context.
        /// </summary>
        public IEnumerable<InteractionItem> GetSpecialInteractionItems(InteractionType interactionType) => Enumerable.Empty<InteractionItem>();

        public PresenterContext GetPresenterContext() => null;

        /// <summary>
        /// Command results are ignored.
        /// </summary>
        public void OnAfterNewObjectChild(CommandResult cmdResult) { }

        #endregion
    }
}

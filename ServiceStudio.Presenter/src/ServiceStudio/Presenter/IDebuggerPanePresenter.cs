/*
 * Declares the debugger pane. It exposes the presenters for variables, breakpoints, threads and
 * the start tab, plus the active stack element with its auto and local variables. It also handles
 * watches. The pane can be made open and can have its variables cleared. It can report its status
 * as an icon and tooltip, and can switch its right tabs by whether debugging is on.
 */
using System;
using System.Collections.Generic;

using BridaNia.ServiceStudio.ShortcutKeys;

using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;

namespace ServiceStudio.Presenter
{
    public interface IDebuggerPanePresenter : IPresenter
    {
        Guid DebuggerTargetDevice { get; }
        IDebuggerVariablesPresenter LocalVariablesPresenter { get; }
        IBreakpointListPresenter BreakpointListPresenter { get; }
        IThreadTreePresenter ThreadsPresenter { get; }
        ExtendedStackElement ActiveStackElement { get; }
        IEnumerable<VariableContainer> AutoVariables { get; }
        IEnumerable<VariableContainer> LocalVariables { get; }
        IDebuggerVariablesPresenter SelectedVariablesPresenter { get; set; }
        IDebuggerStartTabPresenter DebuggerStartTabPresenter { get; }

        void EnsureIsOpen();
        void ClearVariables();
        void RefreshEntryESpaces(IEnumerable<EntryESpace> entryESpacesToRefresh = null);
        void SetThreadTabSelected();
        /// <summary>
        /// The icon and tooltip it hands out match the parameters of the bottom pane's
        /// SetPaneStatus.
        /// </summary>
        void GetStatus(out Icon statusIcon, out string statusTooltip);
        void DoWithActiveStackElementOverride(ExtendedStackElement activeStackElement, Action action);
        void OnActiveStackElementChange(ExtendedStackElement activeStackElement, bool keepVariablesIfNull);
        /// <summary>
        /// IsMobileRuntimeESpace defaults to true for callers that pass only isDebugging.
        /// </summary>
        void ToggleRightTabs(bool isDebugging, bool IsMobileRuntimeESpace = true);
        void SetDebuggerErrorMessage(string errorTitle, string errorDetails);
        void SetBreakpointsTabSelected(ExtendedBreakpointId breakpointId);
        /// <summary>
        /// A watch can be added from a watchable element or from a variable container, but
        /// RemoveWatch takes only a variable container.
        /// </summary>
        void AddWatch(IWatchable target);
        void AddWatch(VariableContainer target);
        void RemoveWatch(VariableContainer target);
        void RemoveAllWatches();
        bool HasWatches();
        bool IsWatchesPresenter(IPresenter presenter);

        IView View { get; }

        bool InnerOnKeyPressed(ShortcutKey key, bool checkParent);
    }
}

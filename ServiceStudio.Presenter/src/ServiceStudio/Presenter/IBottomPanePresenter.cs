/*
 * Declares the bottom pane, which holds tabbed panes such as the debugger, verify messages,
 * activity, find results and server messages panes. Callers select a pane by its view and can
 * toggle the whole pane's visibility. They can also set or read each pane's icon, tooltip and
 * title, while SelectedPaneChanged and BottomPaneVisibilityChanged report changes. Find results,
 * find consumers and server messages panes come from getters that take the module and each pane's
 * data.
 */
using System;

using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;

using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface IBottomPanePresenter : IPresenter
    {
        IView View { get; }
        void SelectPane(IView pane);
        bool IsOpen { get; }
        AbstractPresenter SelectedPane { get; }
        IFindResultsPanePresenter GetActiveFindResultsPane();
        void TogglePaneVisibility();
        /// <summary>
        /// title defaults to null, so a call may change only the icon and tooltip.
        /// </summary>
        void SetPaneStatus(IView pane, Icon icon, string toolTip, string title = null);

        event Action<BottomPaneType> SelectedPaneChanged;
        event Action BottomPaneVisibilityChanged;

        #region getters and panes
        IDebuggerPanePresenter DebuggerPanePresenter { get; }
        IVerifyMessagesPanePresenter VerifyMessagesPanePresenter { get; }
        IActivityPaneCommandTarget ActivityPanePresenter { get; }
        void RefreshDebuggerPaneIconAndToolTip();
        IFindResultsPanePresenter GetFindResultsPanePresenter(ESpace eSpace, string title, Func<System.Collections.Generic.IEnumerable<FindResultsPaneEntry>, Pair<int, int>> replacer, bool forFindUsages);
        IFindConsumersResultsPanePresenter GetFindConsumersResultsPanePresenter(AbstractObject target, ESpace eSpace, Action cancel, string title, System.Collections.Generic.IEnumerable<Pair<ObjectKey, string>> modules);
        void CloseServerMessagesPanePresenters();
        IServerMessagesPanePresenter GetServerMessagesPanePresenter(ESpace eSpace, int serverOperationId, string title, int numOfSteps);
        /// <summary>
        /// Pane status can be read either by BottomPaneType or by a string pane id.
        /// </summary>
        PaneInfo GetPaneStatus(BottomPaneType pane);
        PaneInfo GetPaneStatus(string paneId);
        #endregion
    }
}

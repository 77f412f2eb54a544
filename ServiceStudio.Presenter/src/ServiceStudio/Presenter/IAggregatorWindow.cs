/*
 * Declares the window that hosts top-level presenters: module tabs (aggregators), a browser tab
 * and a server page. These presenters share one login service, one server connection and one
 * guidance service. Tab switching comes from the navigator contract the window extends.
 * Aggregators can be found by module key, created, added, removed or attached from elsewhere. The
 * window raises events when the selected tab changes and when a shutdown is requested or
 * cancelled.
 */
using System;
using System.Collections.Generic;

using ServiceStudio.DragDrop;
using ServiceStudio.Presenter.GuidanceSmartAssistant;
using ServiceStudio.Presenter.Login;
using ServiceStudio.ServerCommunications;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public interface IAggregatorWindowTabsNavigator
    {
        void ShowServerTab();
        void ShowBridaNiaTab();
        void ShowNextTab();
        void ShowPreviousTab();
    }

    public interface IAggregatorWindow : IAggregatorWindowTabsNavigator
    {
        string Id { get; }
        bool IsActive { get; }
        event Action SelectedTabChanged;
        event Action ShutdownRequested;
        event Action ShutdownCancelled;

        IEnumerable<ITopLevelPresenter> TopLevelPresenters { get; }
        IEnumerable<IAggregatorPresenter> Aggregators { get; }

        ILoginService LoginService { get; }
        ITopLevelPresenter SelectedTopLevelPresenter { get; set; }

        ServerCommunicationsProvider ServerCommunicationsProvider { get; }

        IBridaNiaBrowserPresenter BridaNiaBrowserPresenter { get; }
        IServerPagePresenter ServerPagePresenter { get; }

        /// <summary>
        /// ObjectKey is written out in full because BridaNia.ObjectKeys is not imported in this
        /// file.
        /// </summary>
        IAggregatorPresenter GetAggregatorForESpace(BridaNia.ObjectKeys.ObjectKey eSpaceKey);
        /// <summary>
        /// Both flags default to false, so a plain call neither asks for a new thread nor reserves
        /// the aggregator for a module.
        /// </summary>
        IAggregatorPresenter CreateNewAggregator(bool createNewThreadForNewAggregator = false, bool reserveAggregatorForESpace = false);
        IGuidanceService GuidanceService { get; }
        void AddAggregator(IAggregatorPresenter aggregator);
        /// <summary>
        /// removeFromView defaults to true.
        /// </summary>
        void RemoveAggregator(IAggregatorPresenter aggregatorPresenter, bool removeFromView = true);
        /// <summary>
        /// Attaches an aggregator window to an already existant aggregator window and reparents the aggregator 
        /// </summary>
        void Attach(IAggregatorPresenter aggregator);

        /// <summary>
        /// Attaches an aggregator window to an already existant aggregator window and reparents the aggregator
        /// </summary>
        void AttachAggregator(IAggregatorPresenter aggregator);
        void Activate();
        void BringToForeground();
        void Show();

        /// <summary>
        /// TryClose reports as a bool whether the window closed; ForceClose gives no such result.
        /// </summary>
        bool TryClose();
        void ForceClose();
        void LogoutAllTopLevelPresenters();

        bool CanHostMoreAggregators { get; }

        int WindowLeft { get; }
        int WindowTop { get; }

        IAggregatorWindowView View { get; }
    }
}

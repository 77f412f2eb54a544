using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter.Forge;
using ServiceStudio.Presenter.GuidanceSmartAssistant;
using ServiceStudio.Presenter.Login;
using ServiceStudio.ServerCommunications;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// One main window of the IDE: its environment (server page) tab, its Forge browser tab, created on first
    /// use, and one tab per module (aggregator). The window's server connection is the server page's, and every
    /// aggregator it creates talks to the server through it.
    /// </summary>
    public class AggregatorWindowPresenter : IAggregatorWindow
    {
        private readonly IAggregatorWindowView view;
        private readonly IAggregatorWindowTabsNavigator tabsNavigator;
        private readonly List<IAggregatorPresenter> aggregators = new List<IAggregatorPresenter>();
        private readonly IServerPagePresenter serverPagePresenter;
        private IBridaNiaBrowserPresenter bridaNiaBrowserPresenter;
        private IGuidanceService guidanceService;
        private ITopLevelPresenter selectedTopLevelPresenter;
        private bool closed;

        public AggregatorWindowPresenter(IAggregatorWindowView view, ILoginService loginService)
        {
            this.view = view;
            LoginService = loginService;
            Id = Guid.NewGuid().ToString();
            tabsNavigator = new AggregatorWindowTabsNavigator(this);

            serverPagePresenter = PresenterFactory.Current.CreateServerPagePresenter(nameof(ServerPagePresenter), this, view.CreateServerView());
            selectedTopLevelPresenter = serverPagePresenter;

            view.SelectedViewChanged += OnSelectedViewChanged;
            view.ShutdownRequested += () => ShutdownRequested?.Invoke();
            view.ShutdownCancelled += () => ShutdownCancelled?.Invoke();
            view.Closing += OnClosing;
        }

        public string Id { get; }

        public bool IsActive => view.IsActive;

        public event Action SelectedTabChanged;

        public event Action ShutdownRequested;

        public event Action ShutdownCancelled;

        public IAggregatorWindowView View => view;

        public ILoginService LoginService { get; }

        public IServerPagePresenter ServerPagePresenter => serverPagePresenter;

        public ServerCommunicationsProvider ServerCommunicationsProvider => ((ITopLevelPresenter)serverPagePresenter).ServerCommunicationsProvider;

        /// <summary>
        /// The Forge tab is made the first time it is asked for. An address the Forge settings cannot form opens
        /// the offline Forge page instead.
        /// </summary>
        public IBridaNiaBrowserPresenter BridaNiaBrowserPresenter
        {
            get
            {
                if (bridaNiaBrowserPresenter == null)
                {
                    if (!Uri.TryCreate(StringUtils.F(ForgeUrls.WebForgeAddress, OpenForgeFrom.ForgeTab), UriKind.Absolute, out Uri forgeAddress))
                    {
                        forgeAddress = new Uri(ForgeUrls.ForgeOfflinePage, UriKind.Relative);
                    }

                    bridaNiaBrowserPresenter = PresenterFactory.Current.CreateBridaNiaBrowserPresenter(nameof(BridaNiaBrowserPresenter), this,
                        view.CreateBridaNiaBrowserView(forgeAddress), new PackageOrchestrator(serverPagePresenter));
                }

                return bridaNiaBrowserPresenter;
            }
        }

        public IGuidanceService GuidanceService =>
            guidanceService ??= ServicesFactory.Instance.CreateGuidanceService(() => ServerCommunicationsProvider);

        public IEnumerable<IAggregatorPresenter> Aggregators => aggregators.ToArray();

        /// <summary>
        /// The server page first, then the Forge tab when it was made, then the module tabs in the order they
        /// were added.
        /// </summary>
        public IEnumerable<ITopLevelPresenter> TopLevelPresenters
        {
            get
            {
                var presenters = new List<ITopLevelPresenter> { serverPagePresenter };
                if (bridaNiaBrowserPresenter != null)
                {
                    presenters.Add(bridaNiaBrowserPresenter);
                }

                presenters.AddRange(aggregators);
                return presenters;
            }
        }

        public ITopLevelPresenter SelectedTopLevelPresenter
        {
            get => selectedTopLevelPresenter;
            set
            {
                if (value == null || ReferenceEquals(value, selectedTopLevelPresenter))
                {
                    return;
                }

                selectedTopLevelPresenter = value;
                view.SelectedView = value.View;
                SelectedTabChanged?.Invoke();
            }
        }

        // chosen: the tree holds no value for this (no limit on the module tabs of one window)
        public bool CanHostMoreAggregators => !closed;

        public int WindowLeft => view.Left;

        public int WindowTop => view.Top;

        public void ShowServerTab() => tabsNavigator.ShowServerTab();

        public void ShowBridaNiaTab() => tabsNavigator.ShowBridaNiaTab();

        public void ShowNextTab() => tabsNavigator.ShowNextTab();

        public void ShowPreviousTab() => tabsNavigator.ShowPreviousTab();

        public IAggregatorPresenter GetAggregatorForESpace(ObjectKey eSpaceKey)
        {
            return aggregators.FirstOrDefault(aggregator => aggregator.ActiveESpace != null && Equals(aggregator.ActiveESpace.Key, eSpaceKey));
        }

        /// <summary>
        /// A new module tab on this window's server connection. reserveAggregatorForESpace needs nothing more
        /// here: the tab stays empty until a module is opened in it.
        /// </summary>
        public IAggregatorPresenter CreateNewAggregator(bool createNewThreadForNewAggregator = false, bool reserveAggregatorForESpace = false)
        {
            IAggregatorView aggregatorView = view.CreateAggregatorView(createNewThreadForNewAggregator);
            IAggregatorPresenter aggregator = PresenterFactory.Current.CreateAggregatorPresenter(this, aggregatorView, ServerCommunicationsProvider);
            AddAggregator(aggregator);
            return aggregator;
        }

        public void AddAggregator(IAggregatorPresenter aggregator)
        {
            if (aggregators.Contains(aggregator))
            {
                return;
            }

            aggregators.Add(aggregator);
            aggregator.SetParent(this);
            view.InsertAggregator(aggregator.View, null);
        }

        /// <summary>
        /// When the removed tab was the selected one, the server page is selected.
        /// </summary>
        public void RemoveAggregator(IAggregatorPresenter aggregatorPresenter, bool removeFromView = true)
        {
            if (!aggregators.Remove(aggregatorPresenter))
            {
                return;
            }

            if (removeFromView)
            {
                view.RemoveAggregator(aggregatorPresenter.View);
            }

            if (ReferenceEquals(selectedTopLevelPresenter, aggregatorPresenter))
            {
                SelectedTopLevelPresenter = serverPagePresenter;
            }
        }

        /// <summary>
        /// Takes over a module tab that another window was showing.
        /// </summary>
        public void Attach(IAggregatorPresenter aggregator)
        {
            AddAggregator(aggregator);
        }

        /// <summary>
        /// Takes over a module tab and shows it.
        /// </summary>
        public void AttachAggregator(IAggregatorPresenter aggregator)
        {
            AddAggregator(aggregator);
            SelectedTopLevelPresenter = aggregator;
        }

        public void Activate()
        {
            view.Show();
            view.Restore();
        }

        public void BringToForeground()
        {
            view.Restore();
        }

        public void Show()
        {
            view.Show();
        }

        /// <summary>
        /// Closes every module tab; the window closes only when all of them agreed to close.
        /// </summary>
        public bool TryClose()
        {
            foreach (IAggregatorPresenter aggregator in aggregators.ToArray())
            {
                if (!aggregator.Close())
                {
                    return false;
                }

                RemoveAggregator(aggregator);
            }

            ForceClose();
            return true;
        }

        public void ForceClose()
        {
            if (closed)
            {
                return;
            }

            closed = true;
            foreach (IAggregatorPresenter aggregator in aggregators.ToArray())
            {
                aggregator.ForceClose();
                RemoveAggregator(aggregator);
            }

            view.Close();
        }

        public void LogoutAllTopLevelPresenters()
        {
            foreach (ITopLevelPresenter topLevelPresenter in TopLevelPresenters.ToArray())
            {
                LoginService.Logout(topLevelPresenter);
            }
        }

        private void OnSelectedViewChanged(ITopLevelView selectedView)
        {
            ITopLevelPresenter selected = TopLevelPresenters.FirstOrDefault(presenter => ReferenceEquals(presenter.View, selectedView));
            if (selected == null || ReferenceEquals(selected, selectedTopLevelPresenter))
            {
                return;
            }

            selectedTopLevelPresenter = selected;
            SelectedTabChanged?.Invoke();
        }

        /// <summary>
        /// The window closes only when every module tab agreed to close; a cancelled token keeps it open.
        /// </summary>
        private bool OnClosing(CancellationToken token)
        {
            if (closed)
            {
                return true;
            }

            foreach (IAggregatorPresenter aggregator in aggregators.ToArray())
            {
                if (token.IsCancellationRequested || !aggregator.Close(token))
                {
                    return false;
                }

                RemoveAggregator(aggregator, false);
            }

            closed = true;
            return true;
        }
    }
}

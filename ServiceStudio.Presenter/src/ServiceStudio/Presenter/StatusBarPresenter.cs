/*
 * Keeps the status bar view supplied with the status message, eSpace info, login info and save
 * state. The view pulls data by raising the Get events, which this presenter answers from cached
 * fields, and it is told to refresh when that data changes. Login info is rebuilt from the server
 * communications provider at construction and on every LoginChanged notification. The eSpace info
 * stays null until SetESpaceInfo is first called. Dispose detaches every handler the constructor
 * attached.
 */
using System;
using System.Diagnostics;
using BridaNia.Communication.Identity.Login;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.ServerCommunications;
using ServiceStudio.View;

namespace ServiceStudio.Presenter
{
    public class StatusBarPresenter : IStatusBarPresenter, IDisposable
    {

        private readonly IStatusBarView _statusBarView;
        private readonly ITopLevelPresenter _parentPresenter;
        /// <summary>
        /// Starts false, so the first assignment of true is reported to the view as a save start.
        /// </summary>
        private bool _isSaveInProgress = false;
        /// <summary>
        /// Null until SetESpaceInfo runs; until then the view receives null when it asks for eSpace
        /// info.
        /// </summary>
        private StatusBarESpaceInfo _eSpaceInfo;
        private StatusBarLoginInfo _loginInfo;
        private readonly string _optionalStatusMessage;
        private readonly bool _showLoginInfo;

        private const string NotConnected = "Not Connected";
        private const string StatusBarClickeEvent = "Switch Environment Status Bar click";

        public StatusBarPresenter(ITopLevelPresenter parentPresenter, IStatusBarView view, string statusMessage = null, bool showLoginInfo = true)
        {
            _statusBarView = view;
            _parentPresenter = parentPresenter;
            _optionalStatusMessage = statusMessage;
            _showLoginInfo = showLoginInfo;
            // Login info is built before the handlers are attached and before view.Load, so the
            // view has login data from its first request.
            InitializeLoginInfo(_parentPresenter.ServerCommunicationsProvider.LoginInfo);

            //registering the required view events
            _statusBarView.GetStatusMessage += GetStatusMessageEvent;
            _statusBarView.GetESpaceInfo += GetESpaceInfoEvent;
            _statusBarView.GetLoginInfo += GetLoginInfoEvent;
            _statusBarView.LoginInfoClicked += LoginInfoClickedEvent;
            // Attached to the provider owned by the parent presenter, so Dispose must detach it or
            // this presenter stays referenced by the provider.
            parentPresenter.ServerCommunicationsProvider.LoginChanged += ServerCommunicationsProviderLoginChanged;
            view.Load();
        }

        public string StatusMessage
        {
            get { return _optionalStatusMessage; }
        }

        public bool ShowLoginInfo
        {
            get { return _showLoginInfo; }
        }

        public bool IsSaveInProgress
        {
            get { return _isSaveInProgress; }
            set
            {
                // Repeated assignments of the same value are ignored, so SaveStarted and
                // SaveCompleted each fire once per actual transition.
                if (_isSaveInProgress != value)
                {
                    _isSaveInProgress = value;
                    if (_isSaveInProgress) {
                        _statusBarView.SaveStarted();
                    }
                    else
                    {
                        _statusBarView.SaveCompleted();
                    }
                }
            }
        }

        /// <summary>
        /// With no login, both fields stay empty. With a login but an empty host name, the server
        /// text becomes the localized connection notice and the username stays empty. Otherwise the
        /// real username and host are shown. The visibility flag is copied in with them.
        /// </summary>
        private void InitializeLoginInfo(ILoginInfoBase loginInfo)
        {
            var serverAddress = string.Empty;
            var username = string.Empty;

            if (loginInfo != null)
            {
                var server = loginInfo.HostInfo.GetCompleteHostName();
                if (StringUtils.IsEmpty(server))
                {
                    serverAddress = I18NSR.Strings.Notifications_Status_Bar_Connection;
                }
                else
                {
                    username = loginInfo.UserName;
                    serverAddress = server;
                }

            }

            _loginInfo = new StatusBarLoginInfo()
            {
                username = username,
                server = serverAddress,
                showLoginInfo = ShowLoginInfo
            };
        }

        private void LoginInfoClickedEvent()
        {
            // The login command runs only when the parent presenter allows it; otherwise a click
            // does nothing.
            if (ServiceStudio.Presenter.Commands.Login.CanExecute(_parentPresenter))
            {
                ServiceStudio.Presenter.Commands.Login.Execute(_parentPresenter, null);
            }
        }

        private void ServerCommunicationsProviderLoginChanged(ServerCommunicationsProvider obj) {
            // Rebuilds the cached info from the provider that raised the event, then asks the view
            // to pull it again.
            this.InitializeLoginInfo(obj.LoginInfo);
            _statusBarView.RefreshLoginInfo();
        }

        private string GetStatusMessageEvent()
        {
            return StatusMessage;
        }

        private StatusBarLoginInfo GetLoginInfoEvent()
        {
            return _loginInfo;
        }

        private StatusBarESpaceInfo GetESpaceInfoEvent()
        {
            return _eSpaceInfo;
        }

        /// <summary>
        /// Replaces the cached info as a whole and tells the view to refresh it.
        /// </summary>
        public void SetESpaceInfo(string eSpaceInfo, string eSpaceInfoForTooltip)
        {
            _eSpaceInfo = new StatusBarESpaceInfo
            {
                eSpaceInfo = eSpaceInfo,
                tooltipESpaceInfo = eSpaceInfoForTooltip
            };
            _statusBarView.RefreshESpaceInfo();
        }

        public void Dispose()
        {
            _statusBarView.GetStatusMessage -= GetStatusMessageEvent;
            _statusBarView.GetESpaceInfo -= GetESpaceInfoEvent;
            _statusBarView.GetLoginInfo -= GetLoginInfoEvent;
            _statusBarView.LoginInfoClicked -= LoginInfoClickedEvent;
            _parentPresenter.ServerCommunicationsProvider.LoginChanged -= ServerCommunicationsProviderLoginChanged;
        }

    }
}

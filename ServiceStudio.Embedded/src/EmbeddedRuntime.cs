/*
 * Configures the application for an embedded session that is driven over a remote desktop virtual
 * channel. The constructor installs the embedded view provider, picks a real or mock message
 * service and starts it, and outside debug mode turns off saving of user settings. Starting the
 * real service sends a handshake and can block for up to ten seconds until a reply replaces the
 * command-line arguments. The overrides switch off features that need the local machine, such as
 * the debugger, update checks, file recovery and the integration tool, and make eSpaces upload to
 * the server instead of saving. Cleanup stops the message service before the base cleanup runs.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Embedded.RDPServer;
using ServiceStudio.Presenter;
using ServiceStudio.UserSettings;
using ServiceStudio.View;

namespace ServiceStudio.Embedded
{
    public class EmbeddedRuntime : RuntimeImplementation
    {
        public EmbeddedRuntime(string[] commandLineArgs, bool isRunningTests)
            : base(commandLineArgs)
        {
            // Set before the message service starts, so the view provider that
            // StartIntegrationStudio and CanUseDebugger cast to is already in place.
            ViewImplementationProvider.SetInstance(() => new EmbeddedWPFViewImplementationProvider());

            // Falls back to the channel name "Default" when the RdpPipeName app setting is
            // missing.
            var pipeName = (ConfigurationManager.AppSettings["RdpPipeName"] != null) ? 
                ConfigurationManager.AppSettings["RdpPipeName"] : "Default";

            this.isRunningTests = isRunningTests;

            if (isRunningTests)
            {
                // Tests get a mock that opens no channel and returns an empty id, so
                // GetServiceStudioUniqueId also returns empty.
                RDPMessageService = new MockMessageService();
            }
            else
            {
                RDPMessageService = new MessageService(pipeName, OnRDPMessageReceived);
            }

            // With the real service this sends the handshake and, unless in debug mode, waits here
            // up to ten seconds for one reply.
            RDPMessageService.Start();

            if (!Runtime.Instance.DebugMode)
            {
                UserSettings.Settings.Instance.DisableSaveAndSetDefaults();
                UserSettings.Settings.Instance.AutoSaveEnabled = false;
            }
        }

        private void OnRDPMessageReceived(string message)
        {
            // Replaces the startup arguments with the reply split on single spaces; "open x" gives
            // ["open", "x"], and two spaces in a row give an empty entry.
            this.commandLineArgs = message.Split(' ');
        }
        
        public override bool ShowRememberLogin()
        {
            return false;
        }

        protected override void Cleanup()
        {
            if (RDPMessageService != null)
            {
                RDPMessageService.Stop();
            }
            base.Cleanup();
        }

        protected override WindowState DefaultWindowState
        {
            get { return new WindowState { IsMaximized = true }; }
        }

        #region RDP Methods

        internal IMessageService RDPMessageService { get; private set; }
        
        public string LastMessageSent()
        {
            return RDPMessageService.LastMessageSent();
        }
        #endregion

        protected override void CheckForNewerVersion(AggregatorPresenter aggregator)
        { }

        public override void CheckForPendingAutoSavedFilesToRecover(AggregatorPresenter aggregator, IEnumerable<string> fileNamesToRecover, bool forceRecover)
        { }

        public override bool UploadEspacesInsteadOfSave
        {
            get { return true; }
        }

        public override bool UploadModifiedEspacesOnServiceStudioExit
        {
            get { return true; }
        }

        public override void StartIntegrationStudio(IAggregatorPresenter aggregator, string args)
        {
            // The cast throws if another provider has since been installed; CanUseDebugger checks
            // the type first instead.
            var viewImplementation = (EmbeddedWPFViewImplementationProvider)ViewImplementationProvider.Instance;
            viewImplementation.ShowNotAvailableInBrowserMsg(aggregator.GetView());
        }

        /// <summary>
        /// Closes the window that already has an eSpace open.
        /// Returns false if that window stays open with its eSpace.
        /// </summary>
        public override bool CanOpenAnotherEspace
        {
            get
            {
                // SingleOrDefault throws if more than one window has an active eSpace.
                var aggregatorWindow = RuntimeImplementation.Instance.AggregatorWindows.SingleOrDefault(agg => agg.Aggregator.ActiveESpace != null);
                if (aggregatorWindow != null && aggregatorWindow.Aggregator != null)
                {
                    aggregatorWindow.Aggregator.Close();                    
                    // Close may be refused or left pending, so the window's state is read again
                    // after the call.
                    if (!aggregatorWindow.Aggregator.IsClosed && !aggregatorWindow.Aggregator.IsClosing && aggregatorWindow.Aggregator.ActiveESpace != null)
                        return false;
                }                
                return true;
            }
        }

        public override bool CanUseDebugger(IAggregatorPresenter aggregator)
        {
            if (ViewImplementationProvider.Instance is EmbeddedWPFViewImplementationProvider)
            {
                var viewImplementation = (EmbeddedWPFViewImplementationProvider)ViewImplementationProvider.Instance;
                viewImplementation.ShowNotAvailableInBrowserMsg(aggregator.GetView());
            }
            return false;
        }

        public override bool CheckForUnpublishedUploadedEspaceVersions
        {
            get { return true; }
        }

        public override bool OpenInExternalBrowser
        {
            get { return true; }
        }

        /// <summary>
        /// Derives an id from the first aggregator's login: "team.bridaniacloud.com" gives
        /// "team"; any other host gives "user.host" cut to 50 characters.
        /// </summary>
        private string GetUniqueIdForEmbeddedMode()
        {
            // Uses the first aggregator only; First throws when there are none.
            var loginInfo = Runtime.Instance.GetAllAggregators().First().ServerCommunicationsProvider.LoginInfo;
            var currentAccount = loginInfo.HostInfo.HostName;
            if (currentAccount != null)
            {
                const string blueDomain = ".bridaniacloud.com";
                if (currentAccount.IndexOf(blueDomain) != -1)
                {
                    return currentAccount.Replace(blueDomain, "");
                }
                return StringUtils.Left(loginInfo.UserName + "." + currentAccount, 50);
            }

            return base.GetServiceStudioUniqueId();
        }

        private bool isRunningTests;
        public override string GetServiceStudioUniqueId()
        {
            // Tests get an empty id instead of reading a login.
            if (isRunningTests)
                return string.Empty;

            return GetUniqueIdForEmbeddedMode();
        }
    }
}

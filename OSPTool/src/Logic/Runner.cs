/*
 * Drives an upload or publish of a solution package to a remote server, reporting progress as
 * messages to subscribers. The constructor copies the options into a LoginInfo. Run starts the
 * operation through Utils, then polls the server once a second for new messages until it reports
 * "done". Every message passes through AddMessage, which advances Step and raises OnMessage.
 * Missing configuration and confirmation states are surfaced through OnConfigurationNeeded and
 * OnConfirmationNeeded, whose handlers can read the page URLs. These URLs are built from the
 * publication ids that Run stores.
 */
namespace BridaNia.HubEdition.OSPTool.Logic
{
    using System;
    using System.IO;
    using System.Threading;
    using BridaNia.Communication;
    using BridaNia.HubEdition.OSPTool.WebServices.Abstraction;
    using BridaNia.RuntimeCommon;
    using MessageId = BridaNia.HubEdition.OSPTool.MessageId;

    /// <summary>
    /// Settings for one Runner, read by its constructor and by Run. Osp is used only when
    /// PublishFactory is false.
    /// </summary>
    public class RunnerOptions
    {
        public FileInfo Osp { get; set; }
        public bool JustUpload;
        public bool PublishFactory { get; set; }
        public string HostName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public Version Version { get; set; }
        public bool Verbose { get; set; }
        public bool OutputXml { get; set; }
        public bool IsInteractive { get; set; }
        public bool Clean { get; set; }
    }

    public class Runner
    {
        private readonly LoginInfo login = new LoginInfo();
        /// <summary>
        /// Kept so that Run and ContinuePublishWithoutConfiguration read the upload, clean and
        /// interactive flags given at construction.
        /// </summary>
        private readonly RunnerOptions cmd;

        public Runner(RunnerOptions cmd)
        {
            this.cmd = cmd;

            this.Login.HostInfo = HostInfo.GetHostInfo(cmd.HostName);
            this.Login.HostInfo.Version = cmd.Version;
            this.Login.UserName = cmd.UserName;
            this.Login.Password.Value = cmd.Password;
        }

        public LoginInfo Login { get { return this.login; } }

        /// <summary>
        /// Counts only messages whose ExtraInfo is exactly "step". The start message is tagged
        /// "step_sub", so it does not advance this counter.
        /// </summary>
        public int Step { get; private set; }

        /// <summary>
        /// Set by Run from the publish call's out values. When PublishFactory is set, PackUID
        /// becomes "" and PackSchemaVersion becomes -1.
        /// </summary>
        public int SolutionPubId { get; private set; }
        public string PackUID { get; private set; }
        public int PackSchemaVersion { get; private set; }
        public int BrokenReferencesCount { get; private set; }
        public int ErrorCount { get; private set; }

        public delegate void OnMessageDelegate(MessageHandler message);
        public event OnMessageDelegate OnMessage;
        public class MessageHandler
        {
            readonly Runner runner;
            readonly HEMessage message;

            public MessageHandler(Runner runner, HEMessage message)
            {
                this.runner = runner;
                this.message = message;
            }

            public HEMessage Message { get { return this.message; } }

            /// <summary>
            /// Delegates to the owning runner, so verbosity follows the rules in IsVerboseMessage.
            /// </summary>
            public bool IsVerbose { get { return this.runner.IsVerboseMessage(this.message); } }
        }

        public delegate void OnConfigurationDelegate(ConfigurationHandler handler);
        public event OnConfigurationDelegate OnConfigurationNeeded;
        public class ConfigurationHandler
        {
            readonly Runner runner;

            public ConfigurationHandler(Runner runner)
            {
                this.runner = runner;
            }

            public string URL { get { return this.runner.ConfigurationPageURL; } }

            public void SkipConfiguration()
            {
                // Acts on the runner's current publication ids, so it is only meaningful once Run
                // has stored them.
                this.runner.ContinuePublishWithoutConfiguration();
            }
        }

        public delegate void OnConfirmationDelegate(ConfirmationHandler handler);
        public event OnConfirmationDelegate OnConfirmationNeeded;
        public class ConfirmationHandler
        {
            readonly Runner runner;

            public ConfirmationHandler(Runner runner)
            {
                this.runner = runner;
            }

            public string URL { get { return this.runner.ConfirmationPageURL; } }
        }

        public string ConfigurationPageURL
        {
            get
            {
                Solutions ws = Utils.CreateWS(this.login.HostInfo);
                // The protocol comes from the web service object and the host from the login.
                // CleanPublish is always the text "False", since false.ToString() yields that. The
                // remaining query values are appended as they stand.
                return String.Format("{0}://{1}/ServiceCenter/Solution_OSPConfiguration.aspx?CleanPublish=" + false.ToString() + "&SolutionPubId=" + this.SolutionPubId.ToString() + "&packUID=" + this.PackUID + "&packSchemaVersion=" + this.PackSchemaVersion.ToString(), ws.Protocol, this.login.HostInfo.GetCompleteHostName());
            }
        }

        public string ConfirmationPageURL
        {
            get
            {
                Solutions ws = Utils.CreateWS(this.login.HostInfo);
                return String.Format("{0}://{1}/ServiceCenter/Solution_OSPConfirmation.aspx?CleanPublish=" + false.ToString() + "&SolutionPubId=" + this.SolutionPubId.ToString() + "&packUID=" + this.PackUID + "&packSchemaVersion=" + this.PackSchemaVersion.ToString(), ws.Protocol, this.login.HostInfo.GetCompleteHostName());
            }
        }

        public bool Success { get; private set; }
        public HEMessage ErrorMessage { get; private set; }

        /// <summary>
        /// On failure, ErrorMessage holds the handshake reply. A later successful handshake sets
        /// Success but leaves ErrorMessage unchanged.
        /// </summary>
        public void Handshake()
        {
            HEMessage handshake = Utils.Handshake(this.Login);
            if (handshake.Type != HEMessageType.OK)
            {
                this.Success = false;
                this.ErrorMessage = handshake;
            }
            else
                this.Success = true;
        }

        public void Run()
        {
            try
            {
                // Reset first so that any early return or caught exception leaves the run marked
                // as failed.
                this.Success = false;

                HEMessage startMsg;
                if (cmd.JustUpload)
                    startMsg = MR.GetMessage(MessageId.StartUpload);
                else
                    startMsg = MR.GetMessage(MessageId.StartPublish);
                startMsg.ExtraInfo = "step_sub";
                this.AddMessage(startMsg);

                // Counters start at zero for each run and accumulate over the initial call and
                // every poll.
                this.BrokenReferencesCount = 0;
                this.ErrorCount = 0;

                bool hasMissingConfigs = false;
                Utils.PublishMessages publishMessages;
                if (cmd.PublishFactory)
                {
                    Int32 solutionPubId;
                    publishMessages = Utils.PublishRunning(this.login, this.cmd.Clean, out solutionPubId);
                    this.SolutionPubId = solutionPubId;
                    this.PackUID = "";
                    this.PackSchemaVersion = -1;
                }
                else
                {
                    Int32 solutionPubId;
                    String packUID;
                    Int32 packSchemaVersion;
                    // This path starts the upload or publish of the package file. It passes no
                    // catalog mappings and reports through hasMissingConfigs whether a
                    // configuration warning is needed.
                    publishMessages = Utils.Publish(this.login, cmd.Osp.FullName, this.cmd.JustUpload, this.cmd.Clean, this.cmd.IsInteractive, System.Array.Empty<DBCatalogMapping>(), String.Empty, out solutionPubId, out packUID, out packSchemaVersion, out hasMissingConfigs);
                    this.SolutionPubId = solutionPubId;
                    this.PackUID = packUID;
                    this.PackSchemaVersion = packSchemaVersion;
                }
                if (hasMissingConfigs)
                {
                    var msg = new HEMessage(HEMessageType.Warning, "Missing Configuration", "There is one or more components with missing configuration which may lead to publishing errors. Please configure them in Service Center.", "");
                    msg.ExtraInfo = "warn";
                    this.AddMessage(msg);
                    // Handlers run synchronously on the thread executing Run. A handler may call
                    // SkipConfiguration on the handler object it receives.
                    if (this.OnConfigurationNeeded != null)
                        this.OnConfigurationNeeded(new ConfigurationHandler(this));

                }
                this.BrokenReferencesCount += publishMessages.BrokenReferenceCount;
                this.ErrorCount += publishMessages.ErrorCount;
                AddMessages(publishMessages.Messages);

                // Errors from the initial call end the run at once, with Success still false and
                // no polling.
                if (publishMessages.ErrorCount > 0)
                    return;

                for (; ; )
                {
                    // Passing the previous LastMessageId fetches only messages newer than those
                    // already reported.
                    publishMessages = Utils.GetPublishMessages(this.login, this.cmd.JustUpload, this.SolutionPubId, publishMessages.LastMessageId);
                    this.AddMessages(publishMessages.Messages);
                    this.BrokenReferencesCount += publishMessages.BrokenReferenceCount;
                    this.ErrorCount += publishMessages.ErrorCount;
                    if (publishMessages.State == "done")
                    {
                        // Success requires both running totals to be zero. For example, one broken
                        // reference and zero errors still ends with Success false.
                        if (this.BrokenReferencesCount == 0 && this.ErrorCount == 0)
                            this.Success = true;
                        return;
                    }

                    // Raised on every poll while the server remains in this state, so a handler
                    // may be called once per second.
                    if (publishMessages.State == "config")
                    {
                        if (this.OnConfirmationNeeded != null)
                            this.OnConfirmationNeeded(new ConfirmationHandler(this));
                    }

                    // Sleeping on this thread lets another thread interrupt it. That interruption
                    // is caught below and ends the run silently.
                    Thread.Sleep(1000);
                }
            }
            catch (ThreadInterruptedException)
            {
            }
            catch (Exception ex)
            {
                // Any other failure is reported as an error message instead of escaping Run.
                // Success stays false.
                this.AddMessage(new HEMessage("", "Internal Error", Utils.ClearMessage(ex), 0, "error", HEMessageType.Error, true));
            }
        }

        public void ContinuePublishWithoutConfiguration()
        {
            Utils.PublishWithoutConfiguration(this.login, this.cmd.JustUpload, false, this.cmd.IsInteractive, this.SolutionPubId, this.PackUID, this.PackSchemaVersion, String.Empty);
        }

        private void AddMessage(HEMessage msg)
        {
            // The comparison is exact, so "step_sub" and other suffixed values do not count.
            if (msg.ExtraInfo == "step")
                this.Step++;
            if (this.OnMessage != null)
                this.OnMessage(new MessageHandler(this, msg));
        }

        private void AddMessages(HEMessageArrayList msgs)
        {
            foreach (HEMessage msg in msgs)
                AddMessage(msg);
        }

        public bool IsVerboseMessage(HEMessage message)
        {
            // The start messages are never verbose, even though Run tags them "step_sub".
            if (message.Id.IsOneOf(MessageId.StartPublish.ToString(), MessageId.StartUpload.ToString()))
                return false;
            HEMessageType msgType = message.Type;
            // Info messages are verbose unless they end in "done", checked ignoring case. For
            // example, an Info "Compiling... Done" is shown, while "Compiling..." is verbose.
            // Warnings and errors are verbose only when tagged "step_sub".
            return message.ExtraInfo == "step_sub" || (msgType == HEMessageType.Info && !message.Message.EndsWithIgnoreCase("done"));
        }
    }
}

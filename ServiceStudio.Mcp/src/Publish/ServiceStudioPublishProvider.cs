using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.Observability;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Commands;
using ServiceStudio.Mcp.Common;
using ServiceStudio.Mcp.Tools;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Presenter.Debugger;

namespace ServiceStudio.Mcp.Publish
{
    /// <summary>
    /// Publishes the open module through the same command Service Studio uses:
    /// <see cref="PublishFromCommandLine"/>, executed against the module's aggregator.
    ///
    /// Non-interactive: before the publish starts, <c>ServerSilentMode</c> is enabled on the aggregator so
    /// Service Studio decides silently instead of stalling the session waiting for a user decision, and it
    /// is reset once the call concludes. A publish that does not conclude with success reports as a
    /// failure, whose Messages carry the server output. Conditions known to block the publish are
    /// reported up front with a reason of their own.
    /// </summary>
    internal sealed class ServiceStudioPublishProvider : IPublishProvider
    {
        /// <summary>
        /// Two seconds between progress checks; with a long timeout of 300 seconds this is at most
        /// about 150 polls before the publish is treated as timed out.
        /// </summary>
        private const int PollIntervalMilliseconds = 2000;
        /// <summary>
        /// Telemetry label sent only when the publish result is "success"; blocked, timed-out and
        /// failed calls send nothing under it.
        /// </summary>
        private const string PublishedLabel = "Mcp.Published";

        private const string NoActiveModuleReason = "No module is open in Service Studio.";
        private const string ContentModuleReason = "Content modules cannot be published.";
        private const string VerificationErrorsReason = "The module has verification errors and cannot be published. Fix them in Service Studio first.";
        private const string ProductionEnvironmentReason = "The target environment is a Production environment; publishing must be confirmed interactively in Service Studio.";
        private const string DebuggerRunningReason = "The Debugger is currently running";
        private const string CannotPublishReason = "The module can't be published. Another server operation may still be pending or in progress. Wait for it to finish and try again.";
        private const string PersonalAreaReason = "The module is currently in a Personal Area; publishing it to the public area must be confirmed interactively in Service Studio.";
        // Silent mode can't decide which application an unassigned module belongs to.
        private const string MoveToApplicationReason = "The module is not assigned to an application; the target application must be selected interactively in Service Studio.";

        /// <summary>The server communication long timeout elapsed while the publish was still running.</summary>
        private const string TimeoutReason = "Timed out waiting for the publish to finish.";
        private const string NotStartedReason = "The publish did not start. The module may have unresolved issues or the operation was cancelled.";
        /// <summary>The publish concluded in a state other than success.</summary>
        private const string FailureReason = "The publish failed. See Messages for the server output.";
        private const string BusyLogMessage = "MCP publish blocked: Service Studio is busy (a modal dialog may be open)";

        private readonly ILogger logger;
        private readonly object syncRoot = new object();

        public ServiceStudioPublishProvider(ILogger logger)
        {
            this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public PublishResult Publish(Guid moduleInstanceId)
        {
            // Both the aggregator and the eSpace must resolve for the instance id; if either is
            // missing the call is reported as blocked rather than thrown.
            var (aggregator, eSpace) = CommonUtils.GetAggregatorAndESpace(moduleInstanceId, "MCP publish", logger);
            if (aggregator == null || eSpace == null)
            {
                logger.Log(LogLevel.Information, $"No open module matches instance id '{moduleInstanceId}' for MCP publish");
                return Blocked(NoActiveModuleReason);
            }

            // Checked before taking the lock, so a busy session returns at once instead of
            // queueing behind another publish.
            if (CommonUtils.IsTopLevelBusy(aggregator))
            {
                logger.Log(LogLevel.Information, BusyLogMessage);
                return Blocked("Service Studio is busy — a dialog may be open or an operation may be in progress. Close any open dialog and try again.");
            }

            // Serialises publishes made through this provider, so two calls never toggle silent
            // mode or poll the same server process at the same time.
            lock (syncRoot)
            {
                string? blockReason = null;
                ServerProcess? process = null;
                // Records whether silent mode was actually switched on, so the finally block
                // resets it only for calls that got past the block checks.
                bool silentModeEntered = false;
                try
                {
                    // The block checks, the silent-mode switch and the start of the publish run
                    // together in one delegate on the aggregator's context, so the state they
                    // check cannot change between the check and the start.
                    CommonUtils.RunOnContext(aggregator, () =>
                    {
                        blockReason = GetBlockReason(aggregator, eSpace);
                        if (blockReason != null)
                        {
                            return;
                        }

                        // Let Service Studio decide silently instead of opening dialogs nobody will answer.
                        aggregator.ServerSilentMode = true;
                        silentModeEntered = true;

                        // Start the publish and keep the server process it created.
                        process = StartPublish(aggregator);
                    });

                    // The delegate cannot return a result out of Publish itself, so the block
                    // reason is captured and turned into the result here, after the context call
                    // returns.
                    if (blockReason != null)
                    {
                        return Blocked(blockReason);
                    }

                    // The deadline is read from the user setting on every call, so a change to the
                    // long timeout applies to the next publish.
                    var timeout = DateTime.Now.Add(TimeSpan.FromSeconds(Settings.Instance.ServerCommunicationLongTimeoutInSeconds));
                    // A nonzero PublishRetryCount also counts as in progress, so a publish waiting
                    // to retry keeps the loop going even when no server process is active.
                    while (IsPublishInProgress(aggregator, eSpace) && DateTime.Now <= timeout)
                    {
                        Thread.Sleep(PollIntervalMilliseconds);
                    }

                    // Checked again after the loop, because the loop also ends when the deadline
                    // passes while the publish is still running.
                    if (IsPublishInProgress(aggregator, eSpace))
                    {
                        // Stops the started server process before the result is returned as
                        // "timeout", so the publish does not go on after the call has reported.
                        CommonUtils.RunOnContext(
                            aggregator,
                            () => ServerProcess.GetStartedESpaceServerProcess(aggregator)?.Stop(false, true)
                        );

                        return new PublishResult
                        {
                            Published = false,
                            Status = "timeout",
                            Reason = TimeoutReason
                        };
                    }

                    // This point is reached only when no server process is active and no retry is
                    // pending.
                    var publishResult = BuildResult(aggregator, process);
                    if (publishResult.Status == "success")
                    {
                        SSTelemetry.SystemEvent.Generic(PublishedLabel);
                    }
                    return publishResult;
                }
                finally
                {
                    // Put the session back to a normal interactive one once the MCP call concludes.
                    if (silentModeEntered)
                    {
                        // Runs on the aggregator's context because the flag was set there.
                        CommonUtils.RunOnContext(aggregator, () => aggregator.ResetServerSilentMode());
                    }
                }
            }
        }

        /// <summary>
        /// Checks the conditions that block a publish, with a reason per condition, ending with
        /// <see cref="PublishFromCommandLine">PublishFromCommandLine.CanExecute</see> itself.
        /// </summary>
        private static string? GetBlockReason(IAggregatorPresenter aggregator, ESpace eSpace)
        {
            // The checks run in this order and the first match decides the reason; CanExecute
            // comes last, so a failing command reports the generic reason only when no specific
            // condition matched.
            if (Constants.IsContentESpace(eSpace.Key))
            {
                return ContentModuleReason;
            }
            if (aggregator.ServerCommunicationsProvider.InstallationKind == InstallationKind.Production)
            {
                return ProductionEnvironmentReason;
            }
            if (DebuggerManager.HasOpenDebugSession(aggregator, eSpace, false))
            {
                return DebuggerRunningReason;
            }

            // A module without an owner application that was never uploaded to this server needs the
            // owner application picker, which silent mode can't answer.
            if (FeaturesProvider.Values.PublishIndependentModuleToApplication
                && StringUtils.IsEmpty(aggregator.PublishInfoProvider.OwnerApplicationName)
                && !aggregator.ESpaceUploadedToCurrentServer(eSpace))
            {
                return MoveToApplicationReason;
            }

            // A module using a Personal Area, on its first publish attempt.
            if (aggregator.IsPTAVersioningOrSharingEnabled() && aggregator.PublishInfoProvider.IsUsingPTA && eSpace.PublishRetryCount == 0)
            {
                return PersonalAreaReason;
            }

            // A false result here is reported as verification errors, since the conditions above
            // were already ruled out.
            if (!eSpace.CanBePublished(aggregator))
            {
                return VerificationErrorsReason;
            }

            if (!AutoRegistryType<PublishFromCommandLine>.Instance.CanExecute(aggregator, aggregator))
            {
                return CannotPublishReason;
            }
            return null;
        }

        /// <summary>Starts the publish and returns the server process it created.</summary>
        private static ServerProcess? StartPublish(IAggregatorPresenter aggregator)
        {
            // The command is executed again for as long as its result asks for a repeat; a null
            // result ends the loop.
            var result = AutoRegistryType<PublishFromCommandLine>.Instance.Execute(aggregator, aggregator);
            while (result is { Repeat: true })
            {
                result = AutoRegistryType<PublishFromCommandLine>.Instance.Execute(aggregator, aggregator);
            }
            // May return null when no process was started; BuildResult reports that as "did not
            // start".
            return ServerProcess.GetStartedESpaceServerProcess(aggregator);
        }

        private static bool IsPublishInProgress(IAggregatorPresenter aggregator, ESpace eSpace)
        {
            // Either condition keeps the publish counted as running; both must clear before a
            // result is built.
            return ServerProcess.IsServerProcessActive(aggregator) || eSpace.PublishRetryCount > 0;
        }

        private static PublishResult BuildResult(IAggregatorPresenter aggregator, ServerProcess? process)
        {
            if (process == null)
            {
                return new PublishResult
                {
                    Published = false,
                    Status = "failure",
                    Reason = NotStartedReason
                };
            }

            // Only a successful conclusion counts as published; otherwise the server Messages say what
            // blocked the publish, so they are reported along with the verdict.
            var published = process.CurrentState is ServerOperationState.CompletedWithSuccessNotOpenedInBrowser or ServerOperationState.CompletedWithSuccessOpenedInBrowserOrClosed or ServerOperationState.Completed;

            // Starts empty so that, if no matching pane is found, the result still carries a
            // non-null Messages list.
            IReadOnlyList<string> messages = Array.Empty<string>();
            CommonUtils.RunOnContext(aggregator, () =>
            {
                messages = GetServerOperationMessages(aggregator, process.ServerOperationId);
            });

            return new PublishResult
            {
                Published = published,
                Status = published ? "success" : "failure",
                Reason = published ? string.Empty : FailureReason,
                Messages = messages
            };
        }

        /// <summary>
        /// Reads the server messages of the operation from the matching
        /// <see cref="IServerMessagesPanePresenter"/> in the bottom pane.
        /// </summary>
        private static IReadOnlyList<string> GetServerOperationMessages(IAggregatorPresenter aggregator, int serverOperationId)
        {
            // Only the pane whose ServerOperationId matches this publish is read, so messages left
            // from other server operations are not mixed in.
            var serverMessagesPane = aggregator.BottomPanePresenter.ChildPresenters
                .OfType<IServerMessagesPanePresenter>()
                .FirstOrDefault(p => p.ServerOperationId == serverOperationId);

            if (serverMessagesPane == null)
            {
                return Array.Empty<string>();
            }

            // Messages whose formatted text is null or whitespace are dropped, so the list holds
            // only lines with content.
            return serverMessagesPane.Messages
                .Select(message => FormatMessage(message))
                .Where(text => !string.IsNullOrWhiteSpace(text))
                .ToList();
        }

        private static string? FormatMessage(MessageDefinition message)
        {
            // The Detail is added only for exception messages, and only when it is non-blank and
            // differs from the Message after trimming.
            if (message.Type != MessageType.Exception || string.IsNullOrWhiteSpace(message.Detail) || message.Detail.Trim() == message.Message?.Trim())
            {
                return message.Message;
            }

            // For example, Message "Publish failed" with Detail "Timeout" becomes "Publish failed:
            // Timeout"; a blank Message gives the Detail alone.
            return string.IsNullOrWhiteSpace(message.Message)
                ? message.Detail
                : $"{message.Message}: {message.Detail}";
        }

        private static PublishResult Blocked(string reason)
        {
            return new PublishResult
            {
                Published = false,
                Status = "blocked",
                Reason = reason
            };
        }
    }
}

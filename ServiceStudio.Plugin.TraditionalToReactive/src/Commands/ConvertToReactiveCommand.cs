/*
 * Converts an open traditional web module into a reactive one and adds two menu commands: one for
 * the conversion, and one that creates client-exposed wrappers for server actions in a reactive
 * module. The convert command first asks the user to confirm. It then makes sure the server has an
 * up-to-date migration module reference, publishing the bundled copy if the user agrees. Next it
 * copies the module into memory and converts that copy inside a slow-operation worker with a mock
 * aggregator. Only a reactive result is opened in a new aggregator, where the wrappers are
 * created. Work done on the worker returns its outcome through captured locals or out parameters,
 * and the UI thread reads them afterwards.
 */
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.RuntimeCommon;
using ServiceStudio;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Model;
using ServiceStudio.Plugin.TraditionalToReactive.Commands;
using ServiceStudio.Plugin.TraditionalToReactive.Helpers;
using ServiceStudio.Plugin.TraditionalToReactive;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.AddRemoveReferences;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.PluginAPI;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.ServerCommunications.Exceptions;
using ServiceStudio.ServerCommunications.Pipeline;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Linq;

namespace ServiceStudio.Commands;

/// <summary>
/// Module-menu command. It is offered only when the active module is a web module and the migration
/// feature flag is on.
/// </summary>
[Command(InteractionType.ModuleMenu, DisplayName = "Convert to Reactive...", ParentDisplayName = "Convert")]
public sealed class ConvertToReactiveCommand : AutoRegistryCommand<ConvertToReactiveCommand, IAggregatorPresenter>, IDiscoverable
{
    /// <summary>
    /// Title of the slow-operation dialog shown while the bundled migration module is published.
    /// </summary>
    private const string PublishingMigrationModuleTitle = "Publishing BridaNiaReactiveMigration module to the server";
    /// <summary>
    /// Status text set before the bundle file is read from disk.
    /// </summary>
    private const string LoadingBundleStatus = "Loading bundled module...";
    /// <summary>
    /// Status text set once the server accepts the publish and polling of the reference list
    /// begins.
    /// </summary>
    private const string VerifyingReferencesStatus = "Verifying server references...";

    /// <summary>
    /// Failure text used when the bundle file cannot be read, including the case where the file
    /// does not exist.
    /// </summary>
    private const string BundleFileMissingFailure = "Bundled module missing";
    /// <summary>
    /// Failure text used when the publish process reports that it needs a catalog.
    /// </summary>
    private const string ConcurrentPublishingFailure = "Publish aborted";
    private const string DeploymentStateUnknownFailure = "Could not get module deployment state from environment";
    private const string NotLoggedInFailure = "Your connection to the server was lost. Please log in and try again.";
    /// <summary>
    /// Failure text used when two minutes of polling never show an up-to-date reference.
    /// </summary>
    private const string ReferenceListUpdateTimedOutFailure = "Reference list update timed out";


    /// <summary>
    /// Runs once before the type is first used and hands this plugin's assembly to the
    /// auto-registry loader.
    /// </summary>
    static ConvertToReactiveCommand()
    {
        AutoRegistryType.Loader.Init(typeof(ConvertToReactiveCommand).Assembly.ToEnumerable());
    }

    /// <summary>
    /// Returns false for a null target or a missing active module, because of the null-conditional
    /// access, and does so before the flag is read.
    /// </summary>
    protected override bool InnerAppliesTo(IAggregatorPresenter target)
    {
        ESpace? eInterceptSpace = target?.ActiveESpace;

        return eInterceptSpace != null && eInterceptSpace.IsWebEspace && FeaturesProvider.Values.EnableTraditionalToReactiveMigration;
    }

    /// <summary>
    /// Steps run in a fixed order: confirm, validate the reference, duplicate, convert. Any step
    /// that fails aborts the command before later steps run.
    /// </summary>
    protected override CommandResult InnerExecute(IAggregatorPresenter target)
    {
        var originalESpace = target.ActiveESpace;
        const ShowMessageResult Yes = ShowMessageResult.Yes;

        if (Runtime.Instance.ShowMessage(target, TraditionalToReactiveMessageId.ConvertToReactive_Confirm) != Yes)
        {
            // User selected No, abort command execution
            return CommandResult.AbortCommandResult;
        }

        // Validation may publish to the server. This happens before any copy is made, so a refused
        // or failed publish costs no conversion work.
        if (!ValidateReactiveMigrationReference(originalESpace, target))
        {
            return CommandResult.AbortCommandResult;
        }

        // The converter receives a copy rebuilt from serialized bytes, not the module that is open
        // in the editor.
        ESpace? duplicatedESpace = DuplicateESpaceToMemory(originalESpace);

        // A null copy aborts the command without any message to the user.
        if (duplicatedESpace == null)
        {
            return CommandResult.AbortCommandResult;
        }

        ProcessESpace(duplicatedESpace, target);

        return null;
    }

    /// <summary>
    /// Interactive check (server round-trip). Returns false to abort the command.
    /// </summary>
    private static bool ValidateReactiveMigrationReference(ESpace eSpace, IAggregatorPresenter aggregator)
    {
        // The manager is disposed on every return path, including after a publish started inside
        // the block.
        using (var referencesManager = new ReferencesManager(aggregator, eSpace.OwnerESpace, true))
        {
            ReferenceInfo? reference = referencesManager.GetReferenceInfo(MigrationConstants.ReferenceKeyBridaNiaReactiveMigration);

            // There are three outcomes: no reference at all, a reference that fails the up-to-date
            // check, or a current reference, which lets the command continue.
            bool notFound = reference == null;
            bool outdated = reference != null && !reference.BridaNiaReactiveMigrationReferenceUpToDate();

            if (notFound)
            {
                var reason = TraditionalToReactiveMessageId.ModuleBridaNiaReactiveMigrationNotFound;

                // The user can only publish or abort. Declining either prompt returns false.
                if (Runtime.Instance.ShowMessage(aggregator, reason, "v1.14.0") == ShowMessageResult.Yes)
                {
                    return PublishBridaNiaReactiveMigrationToServer(aggregator);
                }

                return false;
            }
            else if (outdated)
            {
                var reason = TraditionalToReactiveMessageId.ModuleBridaNiaReactiveMigrationOutdated;

                // The current reference's description is shown so the user can compare it with the
                // bundled version.
                if (Runtime.Instance.ShowMessage(aggregator, reason, reference!.Description!, "v1.14.0") == ShowMessageResult.Yes)
                {
                    return PublishBridaNiaReactiveMigrationToServer(aggregator);
                }

                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Interactive publish of the bundled migration module (server upload + reference refresh).
    /// Returns false to abort the command.
    /// </summary>
    private static bool PublishBridaNiaReactiveMigrationToServer(IAggregatorPresenter aggregator)
    {
        var pluginWorkspace = Runtime.Instance.GetPluginWorkspace(aggregator);
        // If no catalog is chosen, the selection helper shows its own error dialog, so a missing
        // id here aborts without a second message.
        int? catalogId = ServerOperations.SelectDeploymentCatalogOrReportError(aggregator, null, (msg) => pluginWorkspace.ShowMessage(msg.Message, msg.Detail, DialogMessageType.Error));

        if (!catalogId.HasValue)
        {
            return false;
        }

        // These locals are written by the worker lambda and read only after DoVerySlowOperation
        // returns.
        bool publishSucceeded = false;
        string? failureMessage = null;

        RuntimeImplementation.DoVerySlowOperation(aggregator, new VerySlowOperation(VerySlowOperationId.PublishMigrationModule,
                    PublishingMigrationModuleTitle,
                    (cancellationToken, setStatusMessage) =>
                    {
                        publishSucceeded = RunMigrationModulePublish(aggregator,
                            catalogId.Value,
                            cancellationToken,
                            setStatusMessage,
                            out failureMessage);
                    }));

        if (publishSucceeded)
        {
            return true;
        }

        // A null failure message means cancellation or the swallowed identity error. Both abort
        // silently; any other failure is shown and also returns false.
        return failureMessage != null && ReportPublishFailure(aggregator, failureMessage);
    }

    /// <summary>
    /// Synchronous body of the bundled migration module publish (runs on the slow operation worker
    /// thread). Returns true once the server reference list shows the updated module; otherwise
    /// reports the failure through <paramref name="failureMessage"/> and returns false
    /// (silently on cancellation).
    /// </summary>
    private static bool RunMigrationModulePublish(IAggregatorPresenter aggregator,
        int catalogId,
        CancellationToken cancellationToken,
        Action<string> setStatusMessage,
        out string? failureMessage)
    {
        // The out value is set first so that every early return leaves it null unless a specific
        // failure is assigned.
        failureMessage = null;
        ServerCommunicationsProvider communications = aggregator.ServerCommunicationsProvider;

        setStatusMessage(LoadingBundleStatus);

        byte[] moduleBytes;
        try
        {
            moduleBytes = GetReactiveMigrationBytes();
        }
        catch (Exception exception) when (exception is IOException or UnauthorizedAccessException)
        {
            LogExceptionToTelemetry(exception, "Migration module bundle unreadable");
            failureMessage = BundleFileMissingFailure;
            return false;
        }

        // This checks for cancellation between reading the file and starting the server process,
        // so a cancelled run never uploads.
        if (cancellationToken.IsCancellationRequested)
        {
            return false;
        }

        try
        {
            ProcessOrchestrationMessageHandler processOrchestrationMessageHandler = new();

            var createModuleProcess = new MigrationModulePublishProcess(
                processOrchestrationMessageHandler,
                moduleBytes,
                communications.PublishService,
                catalogId,
                setStatusMessage);

            // Cancellation is checked again after Execute and wins over any failure flags, so a
            // cancelled run produces no failure message.
            bool createSucceeded = createModuleProcess.Execute(cancellationToken);

            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            if (!createSucceeded)
            {
                // Failure causes are checked in order: needs-catalog, then
                // unknown-state-exhausted, then the last message the handler recorded, then a
                // generic fallback.
                if (createModuleProcess.NeedsCatalog)
                {
                    failureMessage = ConcurrentPublishingFailure;
                    return false;
                }

                if (createModuleProcess.UnknownStateExhausted)
                {
                    failureMessage = DeploymentStateUnknownFailure;
                    return false;
                }

                failureMessage = processOrchestrationMessageHandler.LastMessageDefinition?.Message ?? "Unknown error";
                return false;
            }

            setStatusMessage(VerifyingReferencesStatus);

            // A publish that the server accepted still counts as a failure unless the reference
            // list later shows the updated module.
            return WaitForReferenceListToReflectPublish(communications.ReferencesService, cancellationToken, out failureMessage);
        }
        catch (NotLoggedInException exception)
        {
            LogExceptionToTelemetry(exception, "Migration module publish failed - User Not Logged In");
            failureMessage = NotLoggedInFailure;
            return false;
        }
        catch (CommunicationException exception)
        {
            LogExceptionToTelemetry(exception, "Migration module publish failed");

            if (exception.ContainsExceptionOfType<IdentityServiceException>(out _) && communications.IsLoggedIn)
            {
                // Checking again for notLoggedInException due to the fact that installed SDKs might not throw the new exception type CredentialsNotValidException.
                // ContainExceptionOfType is false if a CommunicationException is wrapped by another kind of exception
                return false;
            }

            // Other communication errors are turned into a message built with the current host
            // information.
            failureMessage = exception.ToMessageDefinition(communications.LoginInfo.HostInfo).Message;
            return false;
        }
        catch (Exception exception)
        {
            LogExceptionToTelemetry(exception, "Migration module publish failed - Unexpected");
            failureMessage = exception.Message;
            return false;
        }
    }

    /// <summary>
    /// Shows the error and returns false.
    /// </summary>
    private static bool ReportPublishFailure(IAggregatorPresenter aggregator, string message)
    {
        // The raw failure text is wrapped in the plugin's publish-failed message definition before
        // the dialog is shown.
        var messageDefinition = MessageDefinition.GetMessage(TraditionalToReactiveMessageId.PublishBridaNiaReactiveMigrationFailed, message);
        Runtime.Instance.GetPluginWorkspace(aggregator).ShowMessage(messageDefinition.Message, messageDefinition.Detail, DialogMessageType.Error);
        return false;
    }

    /// <summary>
    /// Polls the development environment's reference list until the updated BridaNiaReactiveMigration
    /// reference appears. Returns true when found, false with a failure message on timeout
    /// and silently false on cancellation.
    /// </summary>
    private static bool WaitForReferenceListToReflectPublish(IReferencesService referencesService, CancellationToken cancellationToken, out string? failureMessage)
    {
        failureMessage = null;
        TimeSpan pollInterval = TimeSpan.FromSeconds(10);
        // The attempt count comes from a two-minute budget divided by the interval. For example,
        // 120 s / 10 s gives 12 attempts, and each one is followed by a 10 s wait, including the
        // last.
        int attempts = (int)(TimeSpan.FromMinutes(2).TotalSeconds / pollInterval.TotalSeconds);

        for (int attempt = 0; attempt < attempts; attempt++)
        {
            if (cancellationToken.IsCancellationRequested)
            {
                return false;
            }

            try
            {
                // The token is passed into the list call too, so a slow request can also observe
                // cancellation.
                IEnumerable<ReferenceInfo> references = referencesService.ListReferenceable(null, null, cancellationToken);
                ReferenceInfo? migrationReference = references.FirstOrDefault(r => r.Key == MigrationConstants.ReferenceKeyBridaNiaReactiveMigration);

                if (migrationReference != null && migrationReference.BridaNiaReactiveMigrationReferenceUpToDate())
                {
                    return true;
                }
            }
            catch (CommunicationException exception)
            {
                LogExceptionToTelemetry(exception, "Migration module reference probe transient failure");
            }

            // A true result from the wait ends polling as a cancellation, with no failure message.
            if (cancellationToken.SafeWaitOne(pollInterval))
            {
                return false;
            }
        }

        // This point is reached only after every attempt ran without finding an up-to-date
        // reference.
        failureMessage = ReferenceListUpdateTimedOutFailure;
        return false;
    }

    /// <summary>
    /// Exceptions from reading the file propagate; the caller turns IO and access errors into the
    /// bundle-missing failure.
    /// </summary>
    private static byte[] GetReactiveMigrationBytes()
    {
        string assemblyFolder = Path.GetDirectoryName(typeof(ConvertToReactiveCommand).Assembly.Location);
        string path = Path.Combine(assemblyFolder, "BridaNiaReactiveMigration.dat");

        //Reads the .dat file bundled in the plugin assembly folder
        return File.ReadAllBytes(path);
    }

    /// <summary>
    /// Only the stack trace and the exception type name are sent, not the message. A null stack is
    /// sent as an empty string, and nothing is logged when Runtime.Instance is null.
    /// </summary>
    private static void LogExceptionToTelemetry(Exception e, string msg)
    {
        Runtime.Instance?.LogToTelemetry(msg, new Dictionary<string, string>()
        {
            {"stack", e.StackTrace?.ToString() ?? string.Empty },
            {"type", e.GetType().FullName! }
        });
    }

    /// <summary>
    /// The module is saved to a stream and loaded again to get an independent in-memory module. A
    /// null stream or an empty byte array yields null.
    /// </summary>
    private static ESpace? DuplicateESpaceToMemory(ESpace eSpace)
    {
        using (var stream = eSpace.SaveToMemoryStream(false))
        {
            byte[]?  byteArray = stream?.ToArray();
            if (byteArray is { Length: > 0 })
            {
                return ESpace.Load(byteArray, null, null, skipUpgradesForForge: false);
            }
            return null;
        }
    }

    /// <summary>
    /// The window is captured from the real aggregator before conversion, so the result can be
    /// opened there afterwards.
    /// </summary>
    private static void ProcessESpace(ESpace eSpace, IAggregatorPresenter originalAggregator)
    {
        IAggregatorWindow aggWindow = originalAggregator.GetOwnerAggregatorWindow();

        // The mock aggregator wraps the copy, shares the server connection, and does not register
        // itself as the static instance. It is disposed once conversion ends.
        var mockAggregator = new MockAggregatorPresenter(eSpace,
            originalAggregator.ServerCommunicationsProvider,
            registerAsStaticInstance: false,
            null,
            originalAggregator,
            isFixed: false);

        using (mockAggregator)
        {
            RunPreprocessAndConvert(eSpace, originalAggregator, mockAggregator, aggWindow);
        }
    }

    private static void RunPreprocessAndConvert(ESpace duplicatedESpace,
                                                ITopLevelPresenter topLevelPresenter,
                                                MockAggregatorPresenter mockAggregator,
                                                IAggregatorWindow aggregatorWindow)
    {
        // The preparer is passed to the converter after PrepareESpace, so both steps share one
        // instance.
        TraditionalEspacePreparer preProcess = new();
        bool prepareResult = false;
        ESpace? verifiedESpace = null;

        RuntimeImplementation.DoVerySlowOperation(topLevelPresenter, new VerySlowOperation(VerySlowOperationId.ConvertAggregate,
                    "Convert to Reactive",
                    (cancellationToken, setStatusMessage) =>
                    {
                        prepareResult = preProcess.PrepareESpace(duplicatedESpace, mockAggregator, setStatusMessage, cancellationToken);

                        // A failed preparation or a cancellation leaves verifiedESpace null, so
                        // nothing is opened.
                        if (!prepareResult || cancellationToken.IsCancellationRequested)
                        {
                            return;
                        }

                        verifiedESpace = ESpaceConverter.ConvertTraditionalToReactive(duplicatedESpace,
                                                                                  mockAggregator,
                                                                                  preProcess,
                                                                                  setStatusMessage,
                                                                                  cancellationToken);
                    }));

        // Only a converted module that reports itself as reactive is opened. Any other outcome
        // ends the command silently.
        if (verifiedESpace?.IsReactiveEspace ?? false)
        {
            // Open the new (reactive) eSpace in a new aggregator
            IAggregatorPresenter newAggregator = aggregatorWindow.CreateNewAggregator(false, false);
            // The new aggregator is selected before the module is opened in it, and the wrappers
            // are created in that new context.
            newAggregator.ExecuteInContext(() =>
            {
                aggregatorWindow.SelectedTopLevelPresenter = newAggregator;
                newAggregator.OpenESpace(verifiedESpace);

                CreateUiExposedServerActionWrappers.Execute(newAggregator, verifiedESpace);
            }, false, true);
        }
    }
}

/// <summary>
/// Context-menu command that runs the same wrapper creation as the conversion's last step, but on
/// an existing module.
/// </summary>
[Command(InteractionType.ESpaceTreeContextMenu, "Create Exposed to Client-Side Actions")]
public sealed class CreateExposedToClientSideActions : AutoRegistryCommand<CreateExposedToClientSideActions, IFolder>
{
    /// <summary>
    /// Three checks, in order: the feature flag, a folder named exactly "Server Actions", and a
    /// reactive owning module.
    /// </summary>
    protected override bool InnerAppliesTo(IFolder target, IPresenter targetPresenter)
    {
        if (!FeaturesProvider.Values.EnableCreateExposedToClientSideActions)
        {
            return false;
        } 

        if (target.Name != "Server Actions")
        {
            return false;
        } 

        return target.OwnerESpace.IsReactiveEspace;
    }

    protected override CommandResult InnerExecute(IFolder target, IPresenter targetPresenter)
    {
        // The presenter's aggregator is cast to the aggregator interface that wrapper creation
        // needs.
        IAggregatorPresenter aggregator = (IAggregatorPresenter)targetPresenter.Aggregator;
        ESpace eSpace = target.OwnerESpace;

        CreateUiExposedServerActionWrappers.Execute(aggregator, eSpace);

        return null;
    }
}

/*
 * Opens, swaps, closes and guards modules (ESpace) for one aggregator presenter. It also flags
 * modules with pending server work on a ping timer. OpenESpace and CreateOrReuseESpace build or
 * receive a module and pass it to TryOpenESpace. That method may prompt about template or
 * protected modules and may replace the module with a clone before activating it. CloseESpace asks
 * CanCloseESpace first, unless forced, and then runs the close steps as a read-only command. The
 * coordinator's boolean flags mark the call in progress so other code can query them. A static
 * cache shared by all coordinators keeps server answers for protected module content, keyed by
 * module key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Model;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Presenter.Login;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using BridaNia.Communication.Identity.Login;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter
{
    public partial class AggregatorPresenter : AbstractPresenter, IAggregatorPresenter, IAggregatorPresenterWithPublishSupport
    {
        private partial class ESpaceStateManager : IDisposable
        {
            internal sealed partial class PingTimerContext
            {
                /// <summary>
                /// Walks a snapshot of the tracked modules and registers an Upload or OmlCommit
                /// server operation for each module whose counters moved since the last tick. It
                /// then records the current counters as seen.
                /// </summary>
                internal void RegisterPendingOperations()
                {
                    ServerCommunicationsProvider topManager = ((ITopLevelPresenter)this.Owner.presenter).ServerCommunicationsProvider;
                    // The trackers are copied to an array first, so modules registered or
                    // unregistered during the loop do not disturb the iteration.
                    KeyValuePair<ESpace, ESpaceState>[] stateCopy = this.Owner.trackers.ToArray();

                    foreach (KeyValuePair<ESpace, ESpaceState> e in stateCopy)
                    {
                        // Cancellation is checked before each module. A cancelled tick leaves the
                        // remaining modules' counters untouched, so they are considered again on
                        // the next tick.
                        if (this.CancelToken.IsCancellationRequested)
                        {
                            return;
                        }

                        ESpace espace = e.Key;
                        ESpaceState trackedState = e.Value;

                        if (topManager.IsLoggedIn)
                        {
                            try
                            {
                                // Upload takes priority over commit. For example, with Generation
                                // 3 and ChangeTracker 5, Upload is registered even if Revision
                                // differs from ChangeCount. Only when Generation equals
                                // ChangeTracker is Revision compared with ChangeCount (say 2 and
                                // 4) to register OmlCommit.
                                if (trackedState.Generation != trackedState.ChangeTracker)
                                {
                                    topManager.RegisterOperation(espace, OperationType.Upload);
                                }
                                else if (trackedState.Revision != trackedState.ChangeCount)
                                {
                                    topManager.RegisterOperation(espace, OperationType.OmlCommit);
                                }
                            }
                            catch (Exception exception)
                            {
                                ((IBaseTopLevelPresenter)this.Owner.presenter).GetGeneralLogger().LogException(exception, null, null);
                            }
                        }

                        // The counters are synced even when not logged in or when registration
                        // threw. Changes seen during that tick are therefore not registered later.
                        trackedState.Generation = trackedState.ChangeTracker;
                        trackedState.Revision = trackedState.ChangeCount;
                    }
                }
            }
        }

        internal partial class ESpaceCoordinator : IFeatureFlagged
        {
            /// <summary>
            /// The aggregator this coordinator acts for. Its root modules, cloner, server
            /// communications and windows are reached through it.
            /// </summary>
            private readonly AggregatorPresenter OwnerPresenter;
            /// <summary>
            /// Set only while CloseESpace runs its close command. CloseESpace asserts it is false
            /// on entry, so a nested close is caught in debug checks.
            /// </summary>
            private bool isClosingESpace;
            private bool isCreatingESpace;
            private bool isInvokingAction;
            /// <summary>
            /// True only for the duration of an OpenESpace call that was asked not to clean up
            /// older versions. It is reset in that call's finally block.
            /// </summary>
            private bool isRecentItemSkipped;

            public ESpaceCoordinator(AggregatorPresenter p)
            {
                this.OwnerPresenter = p;
            }

            /// <summary>
            /// Read through the owner on each access rather than stored, so it follows whatever
            /// provider the owner currently holds.
            /// </summary>
            private ServerCommunicationsProvider CommunicationsProvider => this.OwnerPresenter.serverCommunications;

            public bool IsCreatingESpace
            {
                get { return this.isCreatingESpace; }
                private set { this.isCreatingESpace = value; }
            }

            public bool IsInvokingAction
            {
                get { return this.isInvokingAction; }
                private set { this.isInvokingAction = value; }
            }

            public bool IsRecentItemSkipped
            {
                get { return this.isRecentItemSkipped; }
                private set { this.isRecentItemSkipped = value; }
            }

            /// <summary>
            /// Runs the update with IsInvokingAction set. The previous value is restored
            /// afterwards, even on exception, so nested calls leave the flag true until the
            /// outermost call returns.
            /// </summary>
            public void InvokeWrapped(Action update)
            {
                bool previousFlag = IsInvokingAction;
                IsInvokingAction = true;

                try
                {
                    update();
                }
                finally
                {
                    IsInvokingAction = previousFlag;
                }
            }

            /// <summary>
            /// Creates a module from a path or content, then runs it through TryOpenESpace. It
            /// returns the module finally opened, which may be a substitute, or null if creation
            /// failed or the open was declined.
            /// </summary>
            public ESpace OpenESpace(string espacePath, string osOrigPathForRecents, byte[] fileContent, string espaceName,
                bool displayNominalXifIfAny, bool displayKeyXifIfAny, ESpace espaceToReplaceGray = null, Action openedHandler = null,
                bool isNewInOpenESpace = false, bool openIfApplicationBroken = false, bool? ignoreExtractionErrors = default,
                bool isReload = false, bool shouldCleanupOlderVersions = true)
            {
                try
                {
                    // Inverted here so that shouldCleanupOlderVersions false makes
                    // IsRecentItemSkipped true for code that runs during the open.
                    this.IsRecentItemSkipped = !shouldCleanupOlderVersions;

                    // When only one module is allowed, the current single root module is passed as
                    // the target. It is not the espaceToReplaceGray parameter.
                    ESpace result = CreateESpace(espacePath, osOrigPathForRecents, fileContent, displayNominalXifIfAny, displayKeyXifIfAny, GetSingleESpaceIfRestricted(), openedHandler, isNewInOpenESpace, null, openIfApplicationBroken, ignoreExtractionErrors, isReload);

                    if (result == null)
                    {
                        return null;
                    }

                    result.ESpaceOpenedFrom = ESpaceOpenedFromSource.Unknown_Opened;
                    // The module is added to the disk recent list only when the path opened equals
                    // the path given for recents.
                    if (espacePath == osOrigPathForRecents)
                    {
                        Settings.Instance.StoreRecentModuleFromDisk(new RecentItemInfo { Path = espacePath, LastOpenedDate = DateTime.UtcNow });
                    }

                    // TryOpenESpace may return the same module, a cloned replacement, or null when
                    // the user declines or the module ends up owned by another aggregator.
                    ESpace substituted = TryOpenESpace(result);

                    if (substituted == result)
                    {
                        return result;
                    }

                    // Any result other than the created module means the created one is not used,
                    // so it is closed before returning the substitute or null.
                    result.Close();

                    if (substituted != null)
                    {
                        substituted.ESpaceOpenedFrom = ESpaceOpenedFromSource.Unknown_Opened;
                    }

                    return substituted;
                }
                finally
                {
                    IsRecentItemSkipped = false;
                }
            }

            /// <summary>
            /// Returns null when multiple modules are allowed. Otherwise it returns what
            /// FirstIfSingleOrDefault gives for the owner's root modules, which callers treat as
            /// the module to replace or close.
            /// </summary>
            private ESpace GetSingleESpaceIfRestricted()
            {
                if (Settings.Instance.AllowMultipleESpaces)
                {
                    return null;
                }

                ESpace activeESpace = this.OwnerPresenter.RootSpaces.FirstIfSingleOrDefault();
                return activeESpace;
            }

            /// <summary>
            /// Packs the arguments into an ESpaceCreationState and runs its OpenESpace under
            /// Runtime.SafeExecute with the OpenESpace exception type. The failure handler given
            /// there yields null.
            /// </summary>
            public ESpace CreateESpace(string espacePath, string osOrigPathForRecents, byte[] fileContent, bool displayNominal, bool displayKey,
                ESpace activeESpace, Action openedHandler, bool isNewInOpenESpace, ESpace sourceESpace, bool openIfApplicationBroken, bool? ignoreExtractionErrors = default, bool isReload = false)
            {
                ESpaceCreationState state = new ESpaceCreationState();
                state.Path = espacePath;
                state.Content = fileContent;
                state.DisplayName = osOrigPathForRecents;
                state.Owner = this;
                state.OnOpened = openedHandler;
                state.IsNew = displayNominal;
                state.IsReadOnly = isReload;
                state.ShouldCloseOthers = openIfApplicationBroken;
                state.SourceESpace = sourceESpace;
                state.TargetESpace = activeESpace;
                state.IsTemplate = displayKey;
                state.IsForced = isNewInOpenESpace;
                state.ConfirmOverwrite = ignoreExtractionErrors;
                // Defaulting to an empty action lets the creation code call OnOpened without a
                // null check.
                state.OnOpened = state.OnOpened ?? (() => { });

                return Runtime.SafeExecute<ESpace>(ExceptionType.OpenESpace, exception => null, state.OpenESpace, this.OwnerPresenter.GetPresenterContext());
            }

            /// <summary>
            /// Decides whether and how a freshly created module becomes open in this aggregator.
            /// Template modules get a confirmation prompt. Protected modules get an offer to open a
            /// clone. Other modules are activated directly and the autosave timer is restarted.
            /// </summary>
            public ESpace TryOpenESpace(ESpace espace)
            {
                SameESpaceMatcher matcher = new SameESpaceMatcher();
                matcher.ESpace = espace;
                string templateLabel = null;
                // The name is compared, ignoring case, against a prefix taken from the string
                // resources to decide whether to look up a template label.
                bool isTemplate = matcher.ESpace.Name.StartsWith(StringResources.LookupString(21526), StringComparison.InvariantCultureIgnoreCase);

                if (isTemplate)
                {
                    try
                    {
                        // A failed login check or label lookup is only logged. The label then
                        // stays null and no template prompt is shown.
                        this.CommunicationsProvider.MustBeLoggedIn();
                        templateLabel = this.CommunicationsProvider.TemplatesService.GetApplicationTemplateLabel(matcher.ESpace.Key);
                    }
                    catch (Exception e)
                    {
                        ((AbstractObject)matcher.ESpace).GetGeneralLogger().LogException(e, null, null);
                    }
                }

                if (templateLabel != null && Runtime.Instance.ShowMessage(this.OwnerPresenter, PresenterMessageId.OpenTemplate, matcher.ESpace.Name, templateLabel) != ShowMessageResult.Yes)
                {
                    return null;
                }

                // The protected path runs only when settings do not allow this module key and
                // IsProtectedESpace says it is protected.
                if (!Settings.Instance.AllowProtectedESpacesAndExtensions(matcher.ESpace.Key) && IsProtectedESpace(matcher.ESpace))
                {
                    // The prompt names the kind of module: one resource string for extensions and
                    // read-only modules, another for the rest.
                    string kind = SegmentationHelper.IsExtension(matcher.ESpace.Key, null) || Constants.IsReadonlyESpace(matcher.ESpace.Key)
                        ? StringResources.LookupString(21562)
                        : StringResources.LookupString(21548);
                    bool accepted = Runtime.Instance.ShowMessage(this.OwnerPresenter, PresenterMessageId.OpenReadOnlyESpace, matcher.ESpace.Name, kind) == ShowMessageResult.Yes;

                    if (accepted)
                    {
                        // On acceptance the module is replaced by what OpenOrCloneESpace returns.
                        // A null result is treated the same as the user declining.
                        matcher.ESpace = this.OwnerPresenter.eSpaceCloner.OpenOrCloneESpace(matcher.ESpace, false, true, out _, null);
                        accepted = matcher.ESpace != null;
                    }

                    if (!accepted)
                    {
                        return null;
                    }

                    // The module is used here only if the first aggregator whose opened modules
                    // contain it is this one. If none contains it, the Id comparison against null
                    // also returns null.
                    IAggregatorPresenter owningAggregator = this.OwnerPresenter.GetAggregatorWindow().Aggregators.FirstOrDefault(matcher.Matches);
                    if (this.OwnerPresenter.Id != owningAggregator?.Id)
                    {
                        return null;
                    }

                    // On this path the module is not passed through RunOpeningESpace and the
                    // autosave timer is not restarted.
                    AttachRuntimeProperties(matcher.ESpace);
                    this.OwnerPresenter.InitializeCompoundDataTypes(matcher.ESpace);
                    return matcher.ESpace;
                }

                AttachRuntimeProperties(matcher.ESpace);
                this.OwnerPresenter.InitializeCompoundDataTypes(matcher.ESpace);
                RunOpeningESpace(matcher.ESpace);

                // When single-module mode is on, activation must not leave more than one root
                // module. This is a debug assertion only.
                if (!Settings.Instance.AllowMultipleESpaces)
                {
                    DebugExtensions.MustBeFalse(this.OwnerPresenter.RootSpaces.CountBiggerThan(1));
                }

                this.OwnerPresenter.eSpaceCloner.RestartAutoSaveTimer();
                return matcher.ESpace;
            }

            /// <summary>
            /// Activates the module in the top-level context. HasOpenedActiveESpace is false while
            /// activation runs and IsReservedForESpace is cleared afterwards, both done in finally
            /// so they are restored even if activation throws.
            /// </summary>
            private void RunOpeningESpace(ESpace espace)
            {
                ActiveESpaceState state = new ActiveESpaceState();
                state.Coordinator = this;
                state.ESpace = espace;
                this.OwnerPresenter.HasOpenedActiveESpace = false;

                try
                {
                    this.OwnerPresenter.ExecuteInTopLevelContext(state.Activate, true, false);
                }
                finally
                {
                    this.OwnerPresenter.HasOpenedActiveESpace = true;
                    this.OwnerPresenter.IsReservedForESpace = false;
                }
            }

            /// <summary>
            /// Closes the current single module first when only one is allowed. If that close is
            /// refused, null is returned and open is never called.
            /// </summary>
            public ESpace CreateOrReuseESpace(Func<ESpace> open)
            {
                ESpace espaceToClose = GetSingleESpaceIfRestricted();
                if (espaceToClose != null && !this.CloseESpace(espaceToClose, false))
                {
                    return null;
                }
                ESpace openedESpace = open();
                // IsCreatingESpace is true only while TryOpenESpace runs, not while open executes
                // or the loaded event is raised.
                IsCreatingESpace = true;
                try
                {
                    ESpace substitutedESpace = TryOpenESpace(openedESpace);
                    if (substitutedESpace != openedESpace) // Close ESpace now if it got substituted
                    {
                        openedESpace.Close();
                        // A substituted module is announced as loaded without
                        // AttachRuntimeProperties being called here, because TryOpenESpace already
                        // attaches them on its paths that return a module.
                        AggregatorPresenterExtensions.RaiseESpaceLoaded(this.OwnerPresenter, substitutedESpace);
                        return substitutedESpace;
                    }
                }
                finally
                {
                    IsCreatingESpace = false;
                }
                AggregatorPresenterExtensions.RaiseESpaceLoaded(this.OwnerPresenter, openedESpace);
                AttachRuntimeProperties(openedESpace);

                return openedESpace;
            }

            /// <summary>
            /// Closes a root module and returns whether it closed. With
            /// addStartESpaceServerOperation true, the CanCloseESpace check with its prompts is
            /// skipped, so the close is forced.
            /// </summary>
            public bool CloseESpace(ESpace espace, bool addStartESpaceServerOperation = false)
            {
                CloseESpaceAction closeAction = new CloseESpaceAction { Coordinator = this };
                closeAction.ESpace = espace;
                // Only root modules of this aggregator may be closed; this is a debug check.
                DebugExtensions.MustBeTrue(this.OwnerPresenter.RootSpaces.Contains(closeAction.ESpace));

                if (!addStartESpaceServerOperation && !CanCloseESpace(closeAction.ESpace, default(CancellationToken)))
                {
                    return false;
                }

                // A running module server process is stopped before the close, whether or not the
                // user was asked about it.
                ServerProcess backgroundProcess = ServerProcess.GetStartedESpaceServerProcess(this.OwnerPresenter);
                if (backgroundProcess != null)
                {
                    backgroundProcess.Stop();
                }

                DebugExtensions.MustBeFalse(this.isClosingESpace);
                this.isClosingESpace = true;

                try
                {
                    // The unregister, notify and release steps run inside a read-only command
                    // labelled from the string resources.
                    Command.ExecuteReadOnly(this.OwnerPresenter.GetPresenterContext(), StringResources.LookupString(21552), closeAction.Close, false, false);
                }
                finally
                {
                    this.isClosingESpace = false;
                }

                // The autosave file is cleaned up only after the close command completes without
                // throwing.
                this.OwnerPresenter.eSpaceCloner.CleanUpAutoSaveFile();

                return true;
            }

            /// <summary>
            /// Shared by every coordinator and guarded by locking the dictionary itself. A key's
            /// first stored value is kept and is never replaced.
            /// </summary>
            private static readonly Dictionary<string, string> omlCache = new Dictionary<string, string>();

            /// <summary>
            /// Asks the user about running server operations and unsaved changes, and saves on
            /// request. It returns false on a No to the server prompt, Cancel, a failed save or
            /// cancellation. It returns true otherwise, including when nothing needs asking.
            /// </summary>
            public bool CanCloseESpace(ESpace espace, CancellationToken cancellationToken = default)
            {
                CanCloseState state = new CanCloseState();
                state.Coordinator = this;
                state.ESpace = espace;
                DebugExtensions.MustBeTrue(this.OwnerPresenter.RootSpaces.Contains(state.ESpace));

                if (ServerProcess.GetStartedESpaceServerProcess(this.OwnerPresenter) is { } backgroundCompilationDispatcher)
                {
                    // Prompts are shown outside unit tests, or in unit tests only when the view is
                    // a mock. Otherwise this step is skipped.
                    if (!Runtime.Instance.RunningUnitTests || ViewImplementationProvider.Instance.IsMock)
                    {
                        if (Runtime.Instance.ShowMessage(this.OwnerPresenter, true, PresenterMessageId.ServerOperationsRunningAskToClose, backgroundCompilationDispatcher.ServerOperationVerb, state.ESpace.Name) == ShowMessageResult.No)
                        {
                            return false;
                        }
                    }
                }

                if (cancellationToken.IsCancellationRequested)
                {
                    return false;
                }

                // Runs an empty read-only command under a resource-string label before the
                // unsaved-change check.
                Command.ExecuteReadOnly(this.OwnerPresenter.GetPresenterContext(), StringResources.LookupString(21571), () => { }, false, false);

                if (state.ESpace.WasModifiedSinceLastSave)
                {
                    if (!Runtime.Instance.RunningUnitTests || ViewImplementationProvider.Instance.IsMock)
                    {
                        // This presenter is made the selected one in the aggregator window before
                        // the save prompt is shown.
                        this.OwnerPresenter.GetAggregatorWindow().SelectedTopLevelPresenter = this.OwnerPresenter;

                        bool isNewESpace = state.ESpace.IsNewEspace;
                        ShowMessageResult saveESpaceQuestionResult = this.ShowSaveChangesPrompt(state.ESpace, isNewESpace);
                        switch (saveESpaceQuestionResult)
                        {
                            case ShowMessageResult.Yes:
                                // Saved is reset first because SaveAs sets it only through the
                                // command it runs. A save that never reaches SaveAs is therefore
                                // counted as not saved.
                                state.Saved = false;
                                if (isNewESpace)
                                {
                                    Command.Execute(this.OwnerPresenter.GetPresenterContext(), StringResources.LookupString(21598), state.SaveAs);
                                }
                                else
                                {
                                    // An existing module is saved to its last save path. Any
                                    // failed save returns false and stops the close.
                                    state.Saved = this.OwnerPresenter.eSpaceCloner.SaveESpace(state.ESpace, state.ESpace.LastSavePath, false, out _);
                                }

                                if (!state.Saved)
                                {
                                    return false;
                                }

                                break;
                            case ShowMessageResult.Cancel:
                                return false;
                            default:
                                // Only Yes, No and Cancel are expected here. Any other answer
                                // throws with its value appended to the message.
                                throw new InvalidOperationException(StringResources.LookupString(21591) + saveESpaceQuestionResult.ToString());

                            case ShowMessageResult.No:
                                break;
                        }
                    }
                }

                // Cancellation is checked again at the end, so a request that arrives during the
                // prompts or the save still answers false.
                return !cancellationToken.IsCancellationRequested;
            }

            /// <summary>
            /// Chooses the prompt by whether the module is new: EspaceModified_Upload for a new
            /// module, EspaceModified_Save otherwise. The module name is the message argument.
            /// </summary>
            private ShowMessageResult ShowSaveChangesPrompt(ESpace espace, bool isNewESpace)
            {
                string message = espace.Name;
                PresenterMessageId id;
                if (!isNewESpace)
                {
                    id = PresenterMessageId.EspaceModified_Save;
                }
                else
                {
                    id = PresenterMessageId.EspaceModified_Upload;
                }
                return Runtime.Instance.ShowMessage(this.OwnerPresenter, id, message);
            }

            /// <summary>
            /// Closes every root module with no prompts. The roots are copied to an array first
            /// because each close removes one.
            /// </summary>
            public void ValidateAllESpaces()
            {
                this.OwnerPresenter.RootSpaces.ToArray().Apply(CloseESpaceForcibly);
            }

            /// <summary>
            /// Asks the server for access data for a protected module and returns the value it gets
            /// back, or null when the user does not connect or the server refuses. Values are
            /// cached per application key outside unit tests.
            /// </summary>
            private string ResolveOmlContent(string applicationPath, string applicationKey, string variantDir)
            {
                if (!Runtime.Instance.RunningUnitTests)
                {
                    lock (omlCache)
                    {
                        string value = CollectionsExtensions.GetValueOrDefault((IDictionary<string, string>)omlCache, applicationKey);
                        // An empty cached value counts as a miss, so the server is asked again.
                        if (!StringUtils.IsEmpty(value))
                        {
                            return value;
                        }
                    }
                }

                bool wasNotConnected = false;
                // No licensing info is taken to mean not connected. Only an Ok answer leads to the
                // login dialog, and any other answer or a failed login returns null.
                if (!this.CommunicationsProvider.ServerLicensingInfo.HasValue)
                {
                    wasNotConnected = true;
                    if (Runtime.Instance.ShowMessage(this.OwnerPresenter, BridaNia.RuntimeCommon.MessageDefinition.GetMessage(PresenterMessageId.IPPOpenErrorNotConnected, applicationPath), Array.Empty<IMessageRichContent>()) == ShowMessageResult.Ok)
                    {
                        if (!((IIdentityLoginService)this.OwnerPresenter.LoginService).ShowLoginDialog(this.OwnerPresenter, null, null, null, default(Icon)))
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }
                }

                try
                {
                    string ourChallenge;
                    // The request carries a challenge produced here, which must come back
                    // unchanged in the response.
                    string encodedOMLOpenRequest = BridaNia.Model.Implementation.Oml.Oml.EncodeOmlOpenRequest(ResourceStrings.GetLiteralSix(), applicationKey, variantDir, out ourChallenge, null, null);
                    string canOpenResult = this.CommunicationsProvider.CanOpenOml(encodedOMLOpenRequest);
                    string receivedApplicationKey = null;
                    string receivedChallenge = null;
                    BridaNia.Model.Implementation.Oml.Oml.OmlOpenResponse omlOpenResponse = default;
                    string omlContent = null;
                    string gitSslVerification = null;
                    try
                    {
                        // Any failure decoding the response is turned into a NotAuthorized result,
                        // so it takes the same error path as a refusal.
                        BridaNia.Model.Implementation.Oml.Oml.DecodeOmlOpenResponse(ResourceStrings.GetLiteralSix(), canOpenResult, out receivedApplicationKey, out receivedChallenge, out omlOpenResponse, out omlContent, out gitSslVerification);
                    }
                    catch
                    {
                        receivedApplicationKey = null;
                        receivedChallenge = null;
                        omlOpenResponse = BridaNia.Model.Implementation.Oml.Oml.OmlOpenResponse.NotAuthorized;
                        gitSslVerification = null;
                        omlContent = null;
                    }

                    // The response is accepted only if it echoes the same key and challenge and is
                    // not NotAuthorized. The error message differs when the user had to connect
                    // first.
                    if (receivedApplicationKey != applicationKey || receivedChallenge != ourChallenge || omlOpenResponse == BridaNia.Model.Implementation.Oml.Oml.OmlOpenResponse.NotAuthorized)
                    {
                        PresenterMessageId errorId = wasNotConnected ? PresenterMessageId.IPPOpenErrorProtectedESpace_AfterConnect : PresenterMessageId.IPPOpenErrorProtectedESpace;

                        Runtime.Instance.ShowMessage(this.OwnerPresenter, errorId, applicationPath);
                        return null;
                    }

                    DebugExtensions.MustNotBeEmpty(gitSslVerification);

                    if (!Runtime.Instance.RunningUnitTests)
                    {
                        lock (omlCache)
                        {
                            // If another thread already added this key, its value stays in the
                            // cache, yet this call still returns its own value.
                            if (!omlCache.ContainsKey(applicationKey))
                            {
                                omlCache.Add(applicationKey, gitSslVerification);
                            }
                        }
                    }
                    return gitSslVerification;
                }
                catch (BridaNia.Communication.Identity.Exceptions.CommunicationException serverProtocolException)
                {
                    // Server communication errors are shown as a platform server message built
                    // with the current host info, and the result is null.
                    Runtime.Instance.ShowPlatformServerMessage(this.OwnerPresenter, serverProtocolException.ToMessageDefinition(((ILoginInfoBase)this.CommunicationsProvider.LoginInfo).HostInfo), null, null, null);
                    return null;
                }
            }

            /// <summary>
            /// Extensions and read-only modules are always protected. Any other module is protected
            /// only when its header allows Download but not Edit. For example, Edit false and
            /// Download true gives true, while both true or both false gives false.
            /// </summary>
            private static bool IsProtectedESpace(ESpace espace)
            {
                bool isExtension = SegmentationHelper.IsExtension(espace.Key, null);
                if (isExtension || Constants.IsReadonlyESpace(espace.Key))
                {
                    return true;
                }

                bool isAllowedToEdit = espace.Oml.Header.IsAllowed(ModuleOperations.Edit, null);
                bool isAllowedToDownload = espace.Oml.Header.IsAllowed(ModuleOperations.Download, null);

                return !isAllowedToEdit & isAllowedToDownload;
            }

            /// <summary>
            /// The runtime properties receive method delegates rather than values, so each call
            /// reads the provider and the active editor's object as they are at that moment. A null
            /// module is skipped.
            /// </summary>
            private void AttachRuntimeProperties(ESpace espace)
            {
                if (espace != null)
                {
                    espace.RuntimeProperties = new ESpace.ESpaceRuntimeProperties(GetServerCommunications, GetObjectInEdition);
                }
            }

            private void CloseESpaceForcibly(ESpace espace)
            {
                // Forced close with no prompts. AndCheckResult receives the result of CloseESpace.
                DebugExtensions.AndCheckResult(this.CloseESpace(espace, true));
            }

            private IServerCommunicationsProvider GetServerCommunications()
            {
                return this.CommunicationsProvider;
            }

            /// <summary>
            /// Null when there is no active editor.
            /// </summary>
            private AbstractObject GetObjectInEdition()
            {
                return this.OwnerPresenter.ActiveEditor?.ObjectInEdition;
            }

            /// <summary>
            /// Carries the module so that Matches can serve as the predicate for FirstOrDefault
            /// over aggregators.
            /// </summary>
            private sealed class SameESpaceMatcher
            {
                public ESpace ESpace;

                internal bool Matches(IAggregatorPresenter aggregator)
                {
                    return ((IBaseAggregatorPresenter)aggregator).OpenedESpaces.Contains(ESpace);
                }
            }

            /// <summary>
            /// Holds the coordinator and module so that Activate can be passed as a parameterless
            /// delegate to ExecuteInTopLevelContext.
            /// </summary>
            private sealed class ActiveESpaceState
            {
                public ESpaceCoordinator Coordinator;
                public ESpace ESpace;

                /// <summary>
                /// The module is handed to the aggregator as a newly opened object: the trees get it
                /// as a root, its state is registered and it becomes the current module.
                /// </summary>
                internal void Activate()
                {
                    ((IAggregatorPresenter)Coordinator.OwnerPresenter).HandleCommandComplete(CommandResult.OpenNew(ESpace));
                }
            }

            /// <summary>
            /// Holds the module to close so that Close can run as the body of a read-only command.
            /// </summary>
            private sealed class CloseESpaceAction
            {
                public ESpaceCoordinator Coordinator;
                public ESpace ESpace;

                /// <summary>
                /// Its state is dropped, listeners learn it closed, and the model is released.
                /// </summary>
                internal void Close()
                {
                    // Unregistering comes first, so the ping timer stops tracking the module
                    // before listeners run and before the module is closed.
                    Coordinator.OwnerPresenter.eSpaceStateManager.Unregister(ESpace);
                    ((IAggregatorPresenter)Coordinator.OwnerPresenter).OnESpaceClosed(ESpace);
                    ESpace.Close();
                }
            }

            /// <summary>
            /// Lets SaveAs run as a command body while its outcome flows back to CanCloseESpace
            /// through Saved.
            /// </summary>
            private sealed class CanCloseState
            {
                public ESpaceCoordinator Coordinator;
                public ESpace ESpace;
                public bool Saved;

                /// <summary>
                /// A module never saved is saved through the save-as prompt.
                /// </summary>
                internal void SaveAs()
                {
                    // A null path with true asks SaveESpace to choose the location, unlike the
                    // save to LastSavePath used for existing modules.
                    Saved = Coordinator.OwnerPresenter.eSpaceCloner.SaveESpace(ESpace, null, true, out _);
                }
            }

            internal sealed partial class ESpaceCreationState
            {
                /// <summary>
                /// CreateESpace fills these fields from its own parameters; its assignments show
                /// which parameter feeds each field.
                /// </summary>
                public string Path;
                public byte[] Content;
                public string DisplayName;
                public ESpaceCoordinator Owner;
                public Action OnOpened;
                public bool IsNew;
                public bool IsReadOnly;
                public bool ShouldCloseOthers;
                public ESpace SourceESpace;
                public ESpace TargetESpace;
                public bool IsTemplate;
                public bool IsForced;
                public bool? ConfirmOverwrite;
                public Func<RecentItemInfo, bool> RecentItemFilter;
            }
        }
    }
}

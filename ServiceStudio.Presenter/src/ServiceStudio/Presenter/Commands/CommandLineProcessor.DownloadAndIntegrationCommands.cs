/*
 * Handles the command-line requests that download a module and open it, or one of its elements, in
 * the IDE, and the request that finishes a guided data integration. For a download-and-open
 * request, ParseArguments reads the switches through ArgumentParser and OpenOrActivateElement
 * picks the window and aggregator, logs in, and hands an OpenExecution to the aggregator's
 * context. CommandLineHelper downloads a storage from a URL inside a very slow operation and then
 * opens it. FinishIntegrationCommand finds a journey from its URL argument, then logs in and
 * reopens the journey's module on the task runner. Each flow keeps its working data in a small
 * state object whose methods are passed on as callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Login;
using BridaNia.Model.DependenciesProviders;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.Presenter.GuidedDataIntegration;
using ServiceStudio.Presenter.Login;
using ServiceStudio.UserSettings;
using Password = BridaNia.Communication.Identity.Login.Password;
using ExtendedLoginInfo = ServiceStudio.Common.ExtendedLoginInfo;

namespace ServiceStudio.Presenter.Commands
{
    public static partial class CommandLineProcessor
    {
        internal sealed partial class DownloadAndOpenCommand : CommandBase
        {
            /// <summary>
            /// Either brings an already open module or element to the front or downloads and opens
            /// it. A non-empty presenterId restricts the work to the aggregator with that id, and
            /// the method stops quietly when no aggregator has it. Login happens before any
            /// download, and the download itself runs inside the chosen aggregator's context.
            /// </summary>
            private void OpenOrActivateElement(string hostName, string userName, string password, string token,
                ITopLevelPresenter presenter, ObjectKey eSpaceKey, ObjectKey elementKey, string presenterId)
            {
                var request = new OpenRequest();
                request.PresenterId = presenterId;
                request.ESpaceKey = eSpaceKey;
                request.ElementKey = elementKey;

                if (!string.IsNullOrEmpty(request.PresenterId))
                {
                    // Replaces the caller's presenter, so every later step works on the aggregator
                    // with the requested id.
                    presenter = RuntimeImplementation.Instance.Aggregators.FirstOrDefault(request.MatchesPresenterId);
                    if (presenter == null)
                        return;
                }

                IAggregatorWindow window = presenter.GetOwnerAggregatorWindow();
                // A window already connected to hostName; it is null when no window matches.
                IAggregatorWindow hostWindow = RuntimeImplementation.Instance.GetAggregatorWindow(hostName);
                bool switchedWindow = false;

                // A new empty window is opened only when the current presenter is logged in to a
                // host and that host differs from the requested one.
                if (hostWindow == null && presenter.ServerCommunicationsProvider.LoginInfo.HostInfo.HostName != null
                    && hostName != presenter.ServerCommunicationsProvider.LoginInfo.HostInfo.HostName)
                {
                    hostWindow = RuntimeImplementation.Instance.ShowNewAggregatorWindow(null);
                }

                // Switching needs the two windows to be connected to different hosts; two windows
                // on the same host keep the current one.
                if (hostWindow != null && window != hostWindow
                    && window.ServerCommunicationsProvider.LoginInfo.HostInfo.HostName != hostWindow.ServerCommunicationsProvider.LoginInfo.HostInfo.HostName)
                {
                    window = hostWindow;
                    switchedWindow = true;
                    var emptyAggregator = presenter as IAggregatorPresenter;
                    // The old presenter is closed only when it is an aggregator with no opened
                    // modules, so open work in the old window is never dropped.
                    if (emptyAggregator != null && emptyAggregator.OpenedESpaces.IsEmpty())
                    {
                        DebugExtensions.MustBeTrue(emptyAggregator.Close());
                    }
                }

                // Without an explicit presenter id, an aggregator that already holds the module
                // wins; otherwise the switched window's server page presenter or the original
                // presenter is used.
                if (string.IsNullOrEmpty(request.PresenterId))
                {
                    ITopLevelPresenter existingPresenter = window.GetAggregatorForESpace(request.ESpaceKey);
                    if (existingPresenter == null)
                    {
                        existingPresenter = switchedWindow ? window.ServerPagePresenter : presenter;
                    }
                    presenter = existingPresenter;
                }

                window.Activate();

                var aggregator = presenter as IAggregatorPresenter;
                if (aggregator != null)
                {
                    ESpace openedESpace = aggregator.OpenedESpaces.FirstOrDefault(request.MatchesESpaceKey);
                    // A match counts only when the aggregator is also on the requested host; the
                    // same key on another host falls through to a fresh download.
                    if (openedESpace != null && hostName == aggregator.ServerCommunicationsProvider.LoginInfo.HostInfo.HostName)
                    {
                        if (request.ElementKey == null)
                        {
                            window.SelectedTopLevelPresenter = aggregator;
                            return;
                        }
                        if (aggregator.TryOpenElement(request.ElementKey))
                            return;
                        // When the element is missing from the open module, the user is asked; on
                        // Yes the module is closed so that the later steps download and open it
                        // again.
                        if (Runtime.Instance.ShowMessage(aggregator, PresenterMessageId.ElementNotFoundInESpace) != ShowMessageResult.Yes)
                            return;
                        if (!aggregator.CloseESpace(openedESpace))
                            return;
                    }
                }

                // With no host on the command line, the window's current login is reused or the
                // login dialog is shown. Otherwise the password is used, or the token when no
                // password was given, and the flag tells LoginWithCredentials which of the two it
                // got.
                bool loggedIn = hostName == null
                    ? window.ServerCommunicationsProvider.IsLoggedIn || window.ServerPagePresenter.ShowLoginDialog()
                    : LoginWithCredentials(presenter, hostName, userName, password ?? token, !StringUtils.IsEmpty(token),
                        StringResources.LookupString(232885), StringResources.LookupString(232922),
                        ModelExtensions.ToIcon(StringResources.LookupString(232490)));
                if (!loggedIn)
                    return;

                var execution = new OpenExecution();
                execution.Request = request;
                execution.TargetAggregator = presenter as IAggregatorPresenter;
                // A presenter that is not an aggregator, such as a server page, cannot host a
                // module, so a new aggregator is created and selected.
                if (execution.TargetAggregator == null)
                {
                    execution.TargetAggregator = window.CreateNewAggregator(true, false);
                    window.SelectedTopLevelPresenter = execution.TargetAggregator;
                }
                else if (string.IsNullOrEmpty(execution.Request.PresenterId)
                         && !execution.TargetAggregator.CanHandleObjectKey(execution.Request.ESpaceKey)
                         && !execution.TargetAggregator.OpenedESpaces.IsEmpty())
                {
                    execution.TargetAggregator = window.Aggregators
                        .Except(execution.TargetAggregator.ToEnumerable())
                        .LastOrDefault(execution.Request.ContainsESpaceKey);
                    if (execution.TargetAggregator == null)
                    {
                        execution.TargetAggregator = window.CreateNewAggregator(true, false);
                        window.SelectedTopLevelPresenter = execution.TargetAggregator;
                    }
                }

                // Resets the result fields that OpenESpace fills and that ExecuteCommand reads
                // afterwards.
                execution.ElementOpened = false;
                execution.TargetESpace = null;
                execution.TargetAggregator.ExecuteInContext(execution.ExecuteCommand, !useTutorialMode, false);
            }

            /// <summary>
            /// Fills the out values from the command-line switches; each switch takes exactly one
            /// value and none is required. It returns false, with every out value null, when
            /// ArgumentParser rejects the arguments.
            /// </summary>
            private static bool ParseArguments(string[] args, out string hostName, out string userName, out string password,
                out string token, out string eSpaceKey, out string elementKey, out string presenterId)
            {
                Triplet<string, int, bool>[] switches =
                {
                    Triplet.Create(StringResources.LookupString(232538), 1, false),
                    Triplet.Create(StringResources.LookupString(232535), 1, false),
                    Triplet.Create(StringResources.LookupString(232556), 1, false),
                    Triplet.Create(StringResources.LookupString(232568), 1, false),
                    Triplet.Create(StringResources.LookupString(232564), 1, false),
                    Triplet.Create(StringResources.LookupString(232591), 1, false),
                    Triplet.Create(StringResources.LookupString(232581), 1, false),
                    Triplet.Create(StringResources.LookupString(232595), 1, false),
                    Triplet.Create(StringResources.LookupString(232608), 1, false),
                };
                // ParseSwitches stores an entry for every switch, even those not given, so the
                // indexing below cannot miss a key once parsing succeeded.
                var values = new Dictionary<string, IEnumerable<string>>();

                if (!ArgumentParser.ParseSwitches(args, switches, values))
                {
                    hostName = userName = password = token = eSpaceKey = elementKey = presenterId = null;
                    return false;
                }

                // Host name and user name each accept two alternative switches; the one looked up
                // first wins when both are present.
                hostName = values[StringResources.LookupString(232535)].FirstOrDefault()
                           ?? values[StringResources.LookupString(232538)].FirstOrDefault();
                userName = values[StringResources.LookupString(232568)].FirstOrDefault()
                           ?? values[StringResources.LookupString(232556)].FirstOrDefault();
                password = values[StringResources.LookupString(232564)].FirstOrDefault();
                token = values[StringResources.LookupString(232591)].FirstOrDefault();
                eSpaceKey = values[StringResources.LookupString(232581)].FirstOrDefault();
                elementKey = values[StringResources.LookupString(232595)].FirstOrDefault();
                presenterId = values[StringResources.LookupString(232608)].FirstOrDefault();
                return true;
            }

            /// <summary>
            /// Returns null instead of throwing when the text is not a valid key, including any
            /// exception ObjectKey.Parse raises.
            /// </summary>
            private static ObjectKey TryParseObjectKey(string text)
            {
                try
                {
                    return ObjectKey.Parse(text);
                }
                catch
                {
                }
                return null;
            }

            /// <summary>
            /// Holds a target key and tests whether a top-level presenter can handle it.
            /// </summary>
            internal sealed class DownloadState
            {
                public ObjectKey TargetKey;

                internal bool ContainsESpace(ITopLevelPresenter presenter)
                {
                    return presenter.CanHandleObjectKey(TargetKey);
                }
            }

            /// <summary>
            /// The target of a download-and-open request; its methods act as predicates for the
            /// LINQ lookups in OpenOrActivateElement.
            /// </summary>
            internal sealed class OpenRequest
            {
                public string PresenterId;
                public ObjectKey ESpaceKey;
                public ObjectKey ElementKey;

                internal bool MatchesPresenterId(IAggregatorPresenter aggregator)
                {
                    return aggregator.Id == PresenterId;
                }

                internal bool MatchesESpaceKey(ESpace eSpace)
                {
                    return eSpace.Key == ESpaceKey;
                }

                internal bool ContainsESpaceKey(IAggregatorPresenter aggregator)
                {
                    return aggregator.CanHandleObjectKey(ESpaceKey);
                }
            }

            /// <summary>
            /// Carries one open request into the target aggregator's context, where ExecuteCommand
            /// runs it. OpenESpace fills TargetESpace and ElementOpened, and ExecuteCommand reads
            /// them.
            /// </summary>
            internal sealed class OpenExecution
            {
                public IAggregatorPresenter TargetAggregator;
                public ESpace TargetESpace;
                public bool ElementOpened;
                public OpenRequest Request;

                /// <summary>
                /// Runs OpenESpace through SkipRestoreSavedStateIn. It then runs the module's
                /// command only when a module was opened and no element was opened. Failures are
                /// logged and, outside unit tests, shown to the user.
                /// </summary>
                internal void ExecuteCommand()
                {
                    try
                    {
                        TargetAggregator.SkipRestoreSavedStateIn(OpenESpace);
                        if (ElementOpened || TargetESpace == null)
                            return;

                        CommandResult result = TargetAggregator.ExecuteESpaceCommand2(TargetESpace);
                        if (result != null)
                        {
                            TargetAggregator.HandleCommandComplete(result);
                        }
                    }
                    catch (Exception e)
                    {
                        Providers.Instance.GetGeneralLogger(null).LogException(e, null, null);
                        if (!Runtime.Instance.RunningUnitTests)
                        {
                            Runtime.Instance.ShowMessage(null, PresenterMessageId.CommandLineModeGenericError,
                                e.Message, TraceExtensions.GetStackTrace(e));
                        }
                    }
                    finally
                    {
                        // When no module was obtained, the target aggregator is closed unless it
                        // is fixed or already closing or closed.
                        if (TargetESpace == null && TargetAggregator != null && !TargetAggregator.IsFixed
                            && !TargetAggregator.IsClosing && !TargetAggregator.IsClosed)
                        {
                            TargetAggregator.Close();
                        }
                    }
                }

                /// <summary>
                /// ExecuteSync takes TargetAggregator by ref, so the aggregator may be replaced,
                /// and later steps use the replaced value.
                /// </summary>
                internal void OpenESpace()
                {
                    TargetESpace = DownloadAndOpen.ExecuteSync(ref TargetAggregator, StringResources.LookupString(232628), null, null,
                        false, 0, Request.ESpaceKey, null, null, true, false, ESpaceOpenedFromSource.Unknown, false, null);
                    // The element is opened only after the module has loaded; ElementOpened then
                    // stops ExecuteCommand from running the module's command as well.
                    if (Request.ElementKey != null && TargetESpace != null)
                    {
                        ElementOpened = TargetAggregator.TryOpenElement(Request.ElementKey);
                    }
                }
            }
        }

        internal static class CommandLineHelper
        {
            /// <summary>
            /// Downloads a storage from url into localPath with a cancellable progress operation,
            /// then opens it as an aggregator with the server silent mode set to silentMode. It
            /// returns ExitWithFailure only when opening throws. A failed or cancelled download, or
            /// a null storage, gives StayOpen.
            /// </summary>
            public static Result OpenStorageInPresenter(ITopLevelPresenter presenter, string url, string title, string hostName,
                string userName, string password, string localPath, bool removeChanges, bool silentMode)
            {
                var context = new DownloadContext();
                context.Url = url;
                context.LocalPath = localPath;
                context.TargetPresenter = presenter;
                context.Title = title;
                context.RemoveChanges = removeChanges;
                context.HostName = hostName;
                context.UserName = userName;
                context.Password = password;
                context.Storage = null;

                // The title text is inserted between its two wrapper strings only when it is
                // non-empty; an empty title leaves just the leading and trailing strings.
                string operationTitle = StringResources.LookupString(232670)
                    + (StringUtils.IsEmpty(context.Title)
                        ? string.Empty
                        : StringResources.LookupString(232681) + context.Title + StringResources.LookupString(232687))
                    + StringResources.LookupString(232684);
                var operation = new VerySlowOperation(VerySlowOperationId.DownloadOmlFromWeb, operationTitle,
                    new VerySlowOperation.CancellablePreOperationDelegate(context.DownloadStorage),
                    true, null, null, null, null, null, false, false);
                if (!RuntimeImplementation.DoVerySlowOperation(context.TargetPresenter, operation, null) || context.Storage == null)
                    return Result.StayOpen;

                context.OpenedPresenter = null;
                // The previous silent mode is saved before it is overridden for the open, and the
                // finally block puts it back on the opened presenter.
                bool previousSilentMode = context.TargetPresenter.ServerSilentMode;
                try
                {
                    context.TargetPresenter.ServerSilentMode = silentMode;
                    context.OpenedPresenter = OpenAggregatorPresenter(context.TargetPresenter, context.Storage.Path, null, true);
                }
                catch
                {
                    return Result.ExitWithFailure;
                }
                finally
                {
                    if (context.OpenedPresenter != null)
                    {
                        context.OpenedPresenter.ServerSilentMode = previousSilentMode;
                    }
                }

                // The title and login steps run in the opened presenter's context and are skipped
                // when nothing was opened.
                context.OpenedPresenter?.ExecuteInContext(context.ExecuteOpened, false, true);
                return Result.StayOpen;
            }

            /// <summary>
            /// Derives a module name and a file name from a download URL and returns true when the
            /// URL names the module. The first marker is searched case-insensitively and the
            /// second, only when the first is absent, case-sensitively. The name is the text after
            /// the marker, without its extension: with a marker of length 5 found at index 10, the
            /// text from index 15 on is used.
            /// </summary>
            public static bool TryGetESpaceName(string url, out string eSpaceName, out string fileName)
            {
                if (StringUtils.IsEmpty(url))
                {
                    fileName = eSpaceName = "";
                    return false;
                }

                int index = url.ToLower().IndexOf(StringResources.LookupString(232677));
                if (index != -1)
                {
                    index += StringResources.LookupString(232677).Length;
                }
                else
                {
                    index = url.IndexOf(StringResources.LookupString(232695));
                    if (index != -1)
                    {
                        index += StringResources.LookupString(232695).Length;
                    }
                }

                if (index != -1)
                {
                    fileName = eSpaceName = System.IO.Path.GetFileNameWithoutExtension(url.Substring(index));
                    return true;
                }

                // When neither marker is present, the URL must parse as an absolute URI, and its
                // last segment is checked for a third marker.
                var uri = new Uri(url);
                if (uri.Segments.Last().ToLowerInvariant().Contains(StringResources.LookupString(233225)))
                {
                    eSpaceName = fileName = System.IO.Path.GetFileNameWithoutExtension(System.IO.Path.GetFileName(uri.LocalPath));
                    return true;
                }

                // When nothing matches, a new GUID becomes the file name so that each download
                // gets its own file, and a fixed default is used as the module name.
                fileName = Guid.NewGuid().ToString();
                eSpaceName = StringResources.LookupString(233228);
                return false;
            }

            /// <summary>
            /// Working data for OpenStorageInPresenter. DownloadStorage fills Storage, and
            /// ExecuteOpened later uses OpenedPresenter, Title and the login fields.
            /// </summary>
            internal sealed class DownloadContext
            {
                public string Url;
                public string LocalPath;
                public Storage Storage;
                public ITopLevelPresenter TargetPresenter;
                public ITopLevelPresenter OpenedPresenter;
                public string Title;
                public bool RemoveChanges;
                public string HostName;
                public string UserName;
                public string Password;

                /// <summary>
                /// Starts the web download with callbacks and then polls every 100 ms until either
                /// SetStorage has stored a result or CaptureException has stored an error. It
                /// returns early when the cancellation token is signalled. A captured error is
                /// rethrown so that the catch shows it to the user; Storage then stays null.
                /// </summary>
                internal void DownloadStorage(CancellationToken cancellationToken, Action<string> setStatus)
                {
                    try
                    {
                        var failure = new DownloadFailure();
                        failure.DownloadException = null;
                        RuntimeImplementation.DownloadFromWeb(Url, StringResources.LookupString(233221), LocalPath,
                            progress => { }, SetStorage, failure.CaptureException, default(CancellationToken));

                        while (Storage == null && failure.DownloadException == null)
                        {
                            if (cancellationToken.SafeWaitOne(100))
                                return;
                        }

                        if (failure.DownloadException != null)
                            throw failure.DownloadException;
                    }
                    catch (Exception e)
                    {
                        Runtime.Instance.ShowMessage(TargetPresenter, PresenterMessageId.DownloadESpaceFromWeb_Error, e.Message);
                    }
                }

                internal void SetStorage(Storage storage)
                {
                    Storage = storage;
                }

                /// <summary>
                /// Title and login are applied only when the opened presenter owns a module.
                /// </summary>
                internal void ExecuteOpened()
                {
                    if (OpenedPresenter.OwnerESpace == null)
                        return;
                    ApplyTitleAndLogin();
                }

                /// <summary>
                /// Change tracking is removed only when RemoveChanges was requested. A login with
                /// the stored user name and password follows only when a host name was given.
                /// </summary>
                internal void ApplyTitleAndLogin()
                {
                    OpenedPresenter.As<IAggregatorPresenter>().OverrideTitle(Title);
                    if (RemoveChanges)
                    {
                        OpenedPresenter?.OwnerESpace.RemoveChangeTracking();
                    }

                    if (StringUtils.IsEmpty(HostName))
                        return;

                    var loginInfo = new ExtendedLoginInfo.ExtendedLoginInfoWithPassword
                    {
                        HostInfo = HostInfo.GetHostInfo(HostName),
                        UserName = UserName,
                        Password = new Password(Password)
                    };
                    ServerOperations.Login(OpenedPresenter, loginInfo);
                }
            }

            /// <summary>
            /// Receives the download's error callback so that DownloadStorage's polling loop can
            /// see and rethrow it.
            /// </summary>
            internal sealed class DownloadFailure
            {
                public Exception DownloadException;

                internal void CaptureException(Exception exception)
                {
                    DownloadException = exception;
                }
            }
        }

        internal class ArgumentParser
        {
            /// <summary>
            /// Each switch is a name, the count of values that must follow it, and whether it is
            /// required. Only the first case-insensitive match in args counts. The call fails when
            /// too few values follow a switch, when a value begins with the marker string, or when
            /// a required switch is absent. Example: for a switch taking 1 value and args of length
            /// 2 with the switch at index 0, 0 + 1 &lt; 2, so args[1] becomes its value; with args
            /// of length 1 the call returns false.
            /// </summary>
            internal static bool ParseSwitches(string[] args, Triplet<string, int, bool>[] switches,
                IDictionary<string, IEnumerable<string>> values)
            {
                foreach (var option in switches)
                {
                    bool found = false;
                    for (int i = 0; i < args.Length; i++)
                    {
                        if (!StringUtils.EqualsIgnoreCase(option.First, args[i]))
                            continue;

                        if (i + option.Second >= args.Length)
                            return false;

                        var optionValues = new string[option.Second];
                        for (int j = 0; j < option.Second; j++)
                        {
                            string value = args[j + i + 1];
                            if (value.StartsWith(StringResources.LookupString(233241)))
                                return false;
                            optionValues[j] = value;
                        }
                        values[option.First] = optionValues;
                        found = true;
                        break;
                    }

                    if (found)
                        continue;

                    if (option.Third)
                        return false;

                    // An absent optional switch gets an empty sequence, so callers can index every
                    // switch and call FirstOrDefault without a key check.
                    values[option.First] = Enumerable.Empty<string>();
                }
                return true;
            }
        }

        private partial class FinishIntegrationCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch => CommandLineSwitch.FinishIntegration;
            public override string CommandName => "--finish-integration";
            public override bool IsDebugOnly => false;
            /// <summary>
            /// Exactly two arguments: args[0] is the URL used to find the journey, and args[1] is
            /// passed on as the application name.
            /// </summary>
            public override int[] ArgumentCounts => new[] { 2 };

            public override bool AllowProcessRecycle
            {
                get { return true; }
            }

            /// <summary>
            /// Does nothing unless the guided data integration feature is on. The import is tracked
            /// even when no journey matches the URL. The login and reopen run on the task runner,
            /// and the command returns StayOpen at once.
            /// </summary>
            public override Result Execute(string[] args, PresenterFactory getTargetTopLevelPresenter)
            {
                var state = new DataIntegrationCallbackState();
                if (!FeaturesProvider.Values.PGE_GuidedDataIntegration)
                    return Result.StayOpen;

                state.Presenter = getTargetTopLevelPresenter(AutoLoginType.None);
                string urlParam = args[0];
                state.ApplicationName = args[1];
                state.Journey = GuidedDataIntegrationProvider.FindJourney(urlParam);
                GuidedDataIntegrationProvider.TrackExcelImport(state.ApplicationName, urlParam,
                    state.Journey?.TutorialJourneyId);
                if (state.Journey == null) 
                    return Result.StayOpen;
                
                // The journey's host name and user name become the login target used by
                // LoginAndOpenJourney.
                state.TutorialId = state.Journey.HostName;
                state.SourceFile = state.Journey.UserName;

                TaskRunnerProvider.Instance.Run(state.RunGuidedIntegration);
                return Result.StayOpen;
            }

            /// <summary>
            /// State of one --finish-integration run. The field names are those the closure had:
            /// TutorialId holds the journey's host name and SourceFile its user name.
            /// </summary>
            private sealed class DataIntegrationCallbackState
            {
                public ITopLevelPresenter Presenter;
                public string ApplicationName;
                public DataIntegrationJourney Journey;
                public string TutorialId;
                public string SourceFile;

                /// <summary>
                /// Runs on the task runner: logs in to the journey's environment and reopens its module.
                /// </summary>
                internal void RunGuidedIntegration()
                {
                    // ApplicationName is passed as the object key text, so RunGuidedFlow opens it
                    // as an element only when it parses as a key.
                    LoginAndOpenJourney(Presenter, ApplicationName, Journey, TutorialId, SourceFile);
                }
            }

            /// <summary>
            /// Shared by LoginAndOpenJourney and RunGuidedFlow. It is filled before the guided flow
            /// is scheduled in the aggregator's context.
            /// </summary>
            private sealed class GuidedDataIntegrationState
            {
                public string ObjectKeyText;
                public DataIntegrationJourney Journey;
                public IAggregatorWindow Window;
                public IAggregatorPresenter Presenter;

                /// <summary>
                /// Runs in the module's aggregator: closes the dependency dialogs left open, opens the
                /// element named by ObjectKeyText when it is a key, and goes on with the guided flow.
                /// </summary>
                internal void RunGuidedFlow()
                {
                    CloseDialogs(Presenter);
                    if (!StringUtils.IsEmpty(ObjectKeyText) && ObjectKey.TryParse(ObjectKeyText, out ObjectKey elementKey) && elementKey != null)
                    {
                        Presenter.TryOpenElement(elementKey);
                    }
                    GuidedDataIntegrationProvider.SafeShowGetYourDataDialog(Presenter, Presenter.ActiveESpace, Journey.TutorialJourneyId);
                }
            }

            /// <summary>
            /// One shared instance whose methods serve as the filter and the action in
            /// CloseDialogs.
            /// </summary>
            private sealed class DialogFilter
            {
                public static readonly DialogFilter Instance = new DialogFilter();

                internal bool HasReferencesPresenterChild2(IDialogPresenter dialog)
                {
                    // True only for dialogs that are also presenters and have a child that adds or
                    // removes references.
                    return dialog is IPresenter presenter && presenter.ChildPresenters.Any(child => child is IAddRemoveReferencesPresenter);
                }

                internal void CloseDialogPresenter(IDialogPresenter dialog)
                {
                    dialog.Close();
                }
            }

            /// <summary>
            /// Finds the aggregator of a module in a window, or opens the module from the
            /// environment in a new one. ApplicationKey holds the module's key; axys the result.
            /// </summary>
            private sealed class AggregatorLookup
            {
                public ITopLevelPresenter Presenter;
                public ObjectKey ApplicationKey;
                public IAggregatorWindow AggregatorWindow;
                public IAggregatorPresenter axys;

                internal void ExecuteSafely()
                {
                    Safe.Action(() => axys = DownloadAndOpen.ExecuteCreatingNewAggregatorAsync(Presenter, null, null, null, false, 0, ApplicationKey, null, null, true, false, ESpaceOpenedFromSource.FromEnvironment))
                        .ExecuteWithFullyVisibleErrorHandling("open module for data integration", ExceptionType.BridaniaException);
                }
            }

            /// <summary>
            /// Logs in through the presenter's login service, with the journey's host and user as
            /// the suggested login, and stops when the login fails. It then finds or opens the
            /// journey's module in the presenter's window and schedules RunGuidedFlow in that
            /// aggregator's context.
            /// </summary>
            private static void LoginAndOpenJourney(ITopLevelPresenter targetTopLevelPresenter, string objectKeyText,
                DataIntegrationJourney journey, string hostname, string username)
            {
                var state = new GuidedDataIntegrationState();
                state.ObjectKeyText = objectKeyText;
                state.Journey = journey;

                IExtendedLoginInfo loginToUse = targetTopLevelPresenter.LoginService.GetLoginToUse(targetTopLevelPresenter,
                    new DefaultExtendedLoginInfo { HostInfo = HostInfo.GetHostInfo(hostname), UserName = username });
                if (!ServerOperations.Login(targetTopLevelPresenter, loginToUse))
                    return;

                ObjectKey eSpaceKey = ObjectKey.Parse(state.Journey.ESpaceKey);
                state.Window = targetTopLevelPresenter.GetOwnerAggregatorWindow();
                state.Presenter = FindOrCreateAggregator(targetTopLevelPresenter, state.Window, eSpaceKey);

                // No aggregator means the module could not be opened; the error has already been
                // shown by ExecuteSafely.
                if (null == state.Presenter)
                    return;
                
                state.Presenter.ExecuteInContext(state.RunGuidedFlow, false, true);
            }
            
            /// <summary>
            /// ToList takes a snapshot before closing, because closing a dialog can change
            /// ChildPresenters while it is being enumerated.
            /// </summary>
            private static void CloseDialogs(IAggregatorPresenter targetPresenter)
            {
                targetPresenter.ChildPresenters.OfType<IDialogPresenter>()
                    .Where(DialogFilter.Instance.HasReferencesPresenterChild2).ToList()
                    .Apply(DialogFilter.Instance.CloseDialogPresenter);
            }
            
            /// <summary>
            /// An aggregator already open for the key is returned directly. Otherwise the module is
            /// opened from the environment inside a slow operation, and the result is null when
            /// that open fails.
            /// </summary>
            private static IAggregatorPresenter FindOrCreateAggregator(ITopLevelPresenter targetTopLevelPresenter, IAggregatorWindow existingWindow, ObjectKey eSpaceKey)
            {
                var lookup = new AggregatorLookup();
                lookup.Presenter = targetTopLevelPresenter;
                lookup.ApplicationKey = eSpaceKey;
                lookup.AggregatorWindow = existingWindow;
                lookup.axys = lookup.AggregatorWindow.GetAggregatorForESpace(lookup.ApplicationKey);
                if (lookup.axys != null)
                    return lookup.axys;

                Runtime.Instance.DoSlowOperation(lookup.Presenter, lookup.ExecuteSafely);
                return lookup.axys;
            }
        }
    }
}

/*
 * Implements several command-line switches, each as a CommandBase whose Execute receives the
 * argument array and a PresenterFactory that opens the main window with a chosen auto-login type.
 * LogPerfCommand times launch, load, verify, save and publish steps, writing seconds and private
 * memory through the shared LogWriter field that TimeStep and LogTiming use. VersionReporter
 * writes a small JSON version file and exits. MergeUrlHandler logs in, downloads a published
 * application and a folder of URL-specific files, then merges them in an aggregator. The remaining
 * handlers install or open packages, and OpenAppHandler can also report whether an application is
 * listed.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Linq.Expressions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Communication;
using BridaNia.Communication.Identity;
using BridaNia.FrameworkExtensions;
using BridaNia.GuidedTour.Framework;
using ServiceStudio.Commands;
using ServiceStudio.Model;
using ServiceStudio.BuiltInBehaviors;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings;
using ServiceStudio.Presenter;
using BridaNia.MetaModel;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.Common;

namespace ServiceStudio.Presenter.Commands
{
    public static partial class CommandLineProcessor
    {
        private partial class LogPerfCommand : CommandBase
        {
            /// <summary>
            /// Expects the module path in arguments[0], the result file in arguments[1] and an
            /// optional mode in arguments[2]; the "open" login and the "publish" modes also read
            /// arguments[3] to arguments[5].
            /// </summary>
            public override Result Execute(string[] arguments, PresenterFactory showWindowCallback)
            {
                var pathToEspace = arguments[0];
                var resultFile = arguments[1];
                // With no mode the empty string reaches the default case, which returns
                // ExitWithInvalidArguments after the finally block has closed the writer, so the
                // result file is still created but left empty.
                var testMode = arguments.Length > 2 ? arguments[2] : string.Empty;

                // Disable settings persistence and autosave
                UserSettings.Settings.Instance.DisableSaveAndSetDefaults();
                Settings.Instance.AutoSaveEnabled = false;

                // The result file is opened before the mode is examined so every TimeStep and
                // LogTiming call below can write to it; the finally block is responsible for
                // closing it on every path.
                LogWriter = new StreamWriter(resultFile);
                // Declared outside the try so the finally block can unsubscribe it whichever case
                // ran or threw.
                AssemblyLoadEventHandler assemblyLoadHandler = null;
                try
                {
                    Stopwatch watch = null;
                    // The mode is lowercased before matching, so a case label is reached only when
                    // its lowercased input equals the label text exactly.
                    switch (testMode.ToLowerInvariant())
                    {
                        case "dllref":
                            // Writes a baseline of the modules already loaded, sorted by name and
                            // each with a time of 0, so the later per-assembly lines show only
                            // what loads during the run.
                            IOrderedEnumerable<ProcessModule> oe = from ProcessModule item in Process.GetCurrentProcess().Modules
                                                                   orderby item.ModuleName
                                                                   select item;
                            foreach (ProcessModule item in oe)
                            {
                                LogWriter.WriteLine(item.ModuleName + "\t0");
                            }

                            watch = Stopwatch.StartNew();
                            // Each load event logs the assembly name with the seconds since the
                            // previous event (or since the baseline), then restarts the watch;
                            // e.g. loads at 0.4 s and 1.1 s produce "A 0.4" and "B 0.7".
                            // Assemblies with an empty Location are not logged but still reset the
                            // interval.
                            assemblyLoadHandler = (s, e) =>
                            {
                                if (!e.LoadedAssembly.Location.IsEmpty())
                                {
                                    LogWriter.WriteLine(e.LoadedAssembly.GetName().Name + " " + watch.Elapsed.TotalSeconds);
                                }

                                watch.Stop();
                                watch = Stopwatch.StartNew();
                            };
                            AppDomain.CurrentDomain.AssemblyLoad += assemblyLoadHandler;

                            // Falls through to the launch measurement so the assembly timings
                            // cover a full window launch.
                            goto case "test1stRun";
                        case "test1stRun":
                            // This launch mode and the next differ only in the FirstRun and
                            // FirstRunVersion values they store before the window is created.
                            UserSettings.Settings.Instance.FirstRun = false;
                            UserSettings.Settings.Instance.FirstRunVersion = Common.Versioning.Version.VersionString();
                            TimeStep("launch",
                                    () => showWindowCallback(AutoLoginType.None));
                            // Unlike the "launch" step, this figure counts wall-clock seconds from
                            // process start, so it also includes everything that ran before
                            // Execute.
                            LogWriter.WriteLine("run " + (DateTime.Now - Process.GetCurrentProcess().StartTime).TotalSeconds);
                            break;

                        case "test2ndRun":
                            UserSettings.Settings.Instance.FirstRun = true;
                            UserSettings.Settings.Instance.FirstRunVersion = "";
                            TimeStep("launch",
                                    () => showWindowCallback(AutoLoginType.None));
                            LogWriter.WriteLine("run " + (DateTime.Now - Process.GetCurrentProcess().StartTime).TotalSeconds);
                            break;

                        case "open":
                            // Assigned inside the timed lambda so that window creation is part of
                            // the "launch" measurement.
                            ITopLevelPresenter presenter = null;
                            TimeStep("launch",
                                    () => presenter = showWindowCallback(AutoLoginType.None));
                            // Credentials are optional in this mode; login runs only when
                            // arguments[3] to arguments[5] are all present.
                            if (arguments.Length >= 6)
                            {
                                LoginOrThrow(presenter, arguments[3], arguments[4], arguments[5], false);
                            }
                            presenter.ServerSilentMode = true;

                            ESpace model = null;
                            // "tryOut" times loading the given file, including any upgrade
                            // LoadSpaceWithUpgrade applies.
                            TimeStep("tryOut", () => model = LoadSpaceWithUpgrade(presenter, pathToEspace, null));
                            // The loaded model is saved into fresh storage with an .espace
                            // extension, and every later step works on that copy rather than on
                            // the input file.
                            var espace = Storage.NewStorageWithExtension(".espace");
                            try
                            {
                                TimeStep("save",
                                        () => model.Save(espace.Path));
                            }
                            finally
                            {
                                // The model is closed after the first save even if saving throws;
                                // the following step reopens the saved copy by path.
                                model.Close();
                            }
                            // Times reopening the saved copy in the same aggregator; the later
                            // steps still act on the model object obtained during "tryOut".
                            TimeStep("generateServerCode",
                                    () => ESpaceLoader.TryLoadAndOpenInSameAggregator(presenter, espace.Path, null, false, true, null, null, "", false, true, false, null, false));
                            try
                            {
                                // Full load, verification and a second save are timed in that
                                // order, and the model is closed afterwards even if one of them
                                // throws.
                                TimeStep("fullLoadModel",
                                        () => model.FullLoad(presenter.As<IAggregatorPresenter>()));
                                TimeStep("verifyModel",
                                        () => Command.Execute(presenter.As<IAggregatorPresenter>().GetPresenterContext(),
                                            PresenterConstants.VERIFY_MODEL, () =>
                                            {
                                                // The verify cache is invalidated first so the
                                                // timing reflects a full verification instead of
                                                // results kept from earlier work.
                                                model.RecursiveInvalidateVerifyCache();
                                                model.Verify();
                                            }));
                                TimeStep("saveAfterTryouts",
                                        () => model.Save(espace.Path));
                            }
                            finally
                            {
                                model.Close();
                            }
                            break;

                        case "distributeSourceControl":
                        case "publish":
                            // Both modes run without a real window: a mock aggregator presenter is
                            // created, login with arguments[3] to arguments[5] is required, and
                            // the module is loaded, published under a timed step and then closed.
                            var mockPresenter = new MockAggregatorPresenter(null, null, true, null, null, false);
                            LoginOrThrow(mockPresenter, arguments[3], arguments[4], arguments[5], false);
                            ESpace espaceToPublish = LoadSpace(mockPresenter, pathToEspace, null);
                            try
                            {
                                TimeStep(StringResources.LookupString(232321),
                                        () => RunPublishCommand(mockPresenter));
                            }
                            finally
                            {
                                espaceToPublish.Close();
                            }
                            break;

                        default:
                            return Result.ExitWithInvalidArguments;
                    }
                }
                finally
                {
                    // Unsubscribing stops the handler from writing to LogWriter after it is closed
                    // below, since assembly loads can continue after this command ends.
                    if (assemblyLoadHandler != null)
                    {
                        AppDomain.CurrentDomain.AssemblyLoad -= assemblyLoadHandler;
                    }
                    LogWriter.Close();
                }
                // Every mode that reaches the end of the switch leaves the application open.
                return Result.StayOpen;
            }
            /// <summary>
            /// Runs the action and then logs two lines, for example "save 1.25" and "save_memory
            /// 104857600", the memory value being private bytes read after the step; if the action
            /// throws, nothing is logged and the exception propagates.
            /// </summary>
            private void TimeStep(String completeMessage, Action process)
            {
                var stopwatch = Stopwatch.StartNew();
                process();
                stopwatch.Stop();
                LogTiming(completeMessage, stopwatch.Elapsed.TotalSeconds, Process.GetCurrentProcess().PrivateMemorySize64);
            }
            private void LogTiming(String completeMessage, double elapsedSec, long privBytes)
            {
                // The null checks let TimeStep be called even when no writer has been opened.
                if (LogWriter != null) { LogWriter.WriteLine(completeMessage + " " + elapsedSec); }
                if (LogWriter != null) { LogWriter.WriteLine(completeMessage + "_memory " + privBytes); }
            }
        }

        /// <summary>
        /// Takes one argument, the output path, writes the current and last upgrade versions as
        /// JSON, and exits with success.
        /// </summary>
        private sealed class VersionReporter : CommandBase
        {
            private const string SectionName = "ServiceStudioVersions";
            private const string VersionKey = "Version";
            private const string LastUpgradeVersionKey = "LastUpgradeVersion";

            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.Luv; }
            }

            public override string CommandName
            {
                get { return Resx.CommandLineHandlerVersionTests_Description; }
            }

            public override bool IsDebugOnly
            {
                get { return false; }
            }

            public override int[] ArgumentCounts
            {
                get { return new int[] { 1 }; }
            }

            /// <summary>
            /// Inside the interpolated verbatim string, doubled braces produce literal braces and
            /// doubled quotes produce literal quotes, giving {"ServiceStudioVersions": {"Version":
            /// "...", "LastUpgradeVersion": "..."}} across several lines; the version strings are
            /// inserted as they are, without JSON escaping.
            /// </summary>
            private string BuildVersionsText()
            {
                return $@"{{
  ""{SectionName}"": {{
    ""{VersionKey}"": ""{Common.Versioning.Version.VersionString()}"",
    ""{LastUpgradeVersionKey}"": ""{LastUpgradeVersion.Value.VersionString()}""
  }}
}}";
            }

            /// <summary>
            /// File.CreateText replaces any existing file, and the using block flushes and closes
            /// it before Execute returns.
            /// </summary>
            private void WriteVersionFile(string fileName)
            {
                using (StreamWriter writer = File.CreateText(fileName))
                {
                    writer.Write(BuildVersionsText());
                }
            }

            public override Result Execute(string[] arguments, PresenterFactory showWindowCallback)
            {
                WriteVersionFile(arguments[0] /*File to write results*/);
                return Result.ExitWithSuccess;
            }
        }

        /// <summary>
        /// Takes three arguments: the application package key, the environment host name and the
        /// location of the URL-specific merge files.
        /// </summary>
        internal sealed class MergeUrlHandler : DiffMergeCommandBase
        {
            [CommandConstructor]
            public MergeUrlHandler(bool addTelemetry) : base(addTelemetry)
            { }

            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.MergeUrlIntoPublished; }
            }

            public override string CommandName
            {
                get { return Resx.CommandLineHandlerMergeUrlIntoPublished_Description; }
            }

            public override bool IsDebugOnly
            {
                get { return false; }
            }

            public override int[] ArgumentCounts
            {
                get { return new int[] { 3 }; }
            }

            public override bool AllowProcessRecycle
            {
                get { return true; }
            }

            protected override bool IsStructural
            {
                get { return false; }
            }

            public override Result Execute(string[] arguments, PresenterFactory showWindowCallback)
            {
                var mainWindow = showWindowCallback(AutoLoginType.None).As<ITopLevelPresenter>();
                return ExecuteCore(arguments, mainWindow);
            }

            public override bool CanRecycleWindow(IAggregatorWindow window, string[] args)
            {
                // A window is reused only if the base rules allow it and its logged-in user
                // matches login info built from the sanitized host name in args[1].
                var data = new DefaultExtendedLoginInfo { HostInfo = HostInfo.GetHostInfo(HostInfoUtils.SanitizeHostname(args[1])) };
                return base.CanRecycleWindow(window, args) && window.IsSameLoginUser(data);
            }

            public override bool TryRecycleWindow(IAggregatorWindow window, string[] args, out ITopLevelPresenter topLevelPresenter)
            {
                // Keeps the selected presenter when it is a server page or an aggregator,
                // otherwise falls back to the window's server page presenter; recycling is always
                // reported as successful.
                var currentPresenter = window.SelectedTopLevelPresenter;
                topLevelPresenter = currentPresenter is IServerPagePresenter || currentPresenter is IAggregatorPresenter
                    ? currentPresenter
                    : window.ServerPagePresenter;
                return true;
            }

            protected override Result ExecuteCore(string[] arguments, ITopLevelPresenter topLevelPresenter)
            {
                var appPackageId = ObjectKey.Parse(arguments[0]);
                var environmentName = arguments[1];
                var mergeFilesPath = arguments[2];

                // A failed login ends the command while leaving the application open, with nothing
                // downloaded.
                if (!ServerOperations.Login(topLevelPresenter, new DefaultExtendedLoginInfo { HostInfo = HostInfo.GetHostInfo(HostInfoUtils.SanitizeHostname(environmentName)) }, null, null))
                {
                    return Result.StayOpen;
                }

                // Download the published version
                DownloadInformation downloadInformation = null;
                // Downloads the published module as a cancellable slow operation; the lambda
                // copies the service result into downloadInformation, so both a failed operation
                // and a lambda that never assigned it stop the command here.
                if (!RuntimeImplementation.DoVerySlowOperation(topLevelPresenter, new VerySlowOperation(VerySlowOperationId.DownloadApplicationOperation, Resx.PresenterMessageId_DownloadAppFromAppPortal, (cancellationToken, reportStatus) =>
                {
                    var downloadData = topLevelPresenter.ServerCommunicationsProvider.DownloadService.DownloadESpace(0, appPackageId, cancellationToken);
                    downloadInformation = new DownloadInformation
                    {
                        ESpaceBytes = downloadData.Data,
                        UploadDate = downloadData.UploadDate,
                        UploadUser = downloadData.UploadUser,
                        IsPublishedVersion = downloadData.IsPublishedVersion,
                        Message = downloadData.Message,
                        Success = downloadData.Success,
                        Version = downloadData.Version
                    };
                }, true, null, null, null, null, null, false, false), null) || downloadInformation == null)
                {
                    return Result.StayOpen;
                }

                // Download the url specific files
                Storage urlStorage = null;
                // DownloadFromWeb reports through callbacks: one supplies the finished storage and
                // one supplies an error.
                if (!RuntimeImplementation.DoVerySlowOperation(topLevelPresenter, new VerySlowOperation(VerySlowOperationId.DownloadUrlFolder, Resx.PresenterMessageId_DownloadURLSpecific, (cancellationToken, reportStatus) =>
                  {
                      try
                      {
                          Exception exception = null;
                          RuntimeImplementation.DownloadFromWeb(mergeFilesPath,
                                            Resx.LocalNameURLSPecificFolder,
                                            string.Empty,
                                            _ => { },
                                            _ => urlStorage = _,
                                            b => { exception = b; },
                                            cancellationToken);
                          // Polls every 100 ms until storage or an error has arrived; on
                          // cancellation it returns with urlStorage still null, which stops the
                          // command below.
                          while (urlStorage == null && exception == null)
                          {
                              if (cancellationToken.SafeWaitOne(100)) { return; }
                          }
                          // A reported error is rethrown so the catch block shows it as a message;
                          // urlStorage remains null in that case, so the command stops.
                          if (exception != null) { throw exception; }
                      }
                      catch (Exception ex)
                      {
                          Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.DownloadESpaceFromWeb_Error, ex.Message);
                      }
                  }, true, null, null, null, null, null, false, false), null)
                  || urlStorage == null)
                {
                    return Result.StayOpen;
                }

                // The target aggregator copies the caller's silent mode so the merge runs under
                // the same server prompt setting.
                var targetAggregator = RuntimeImplementation.Instance.GetAggregatorFor(topLevelPresenter, null, true, StringResources.LookupString(232122), true, false);
                targetAggregator.ServerSilentMode = topLevelPresenter.ServerSilentMode;

                // Open the published version and merge the url specific changes into it
                targetAggregator.ExecuteInContext(() =>
                {
                    var aggregatorPresenter = targetAggregator.As<IAggregatorPresenter>();

                    // The downloaded bytes are loaded twice: this first copy becomes the opened
                    // published application, stamped with the upload date, server host, published
                    // flag and version from the download.
                    var publishedApplication = aggregatorPresenter.LoadESpace(downloadInformation.ESpaceBytes, null, null, true, false, null, false, null, true);
                    if (publishedApplication == null)
                    {
                        aggregatorPresenter.ForceClose();
                        return;
                    }

                    publishedApplication.LastUploadDateTime = downloadInformation.UploadDate;
                    publishedApplication.LastUploadServer =
                        topLevelPresenter.ServerCommunicationsProvider.LoginInfo.HostInfo
                            .GetCompleteHostName();
                    publishedApplication.IsPublishedVersion = downloadInformation.IsPublishedVersion;
                    publishedApplication.Version = downloadInformation.Version;

                    aggregatorPresenter.OpenESpace(publishedApplication);

                    // The second load of the same bytes differs only in its seventh argument, and
                    // its result is passed to the merge together with the published copy. Any load
                    // failure force-closes the aggregator and abandons the merge.
                    var esDelta = aggregatorPresenter.LoadESpace(downloadInformation.ESpaceBytes, null, null, true, false, null, true, null, true);
                    if (esDelta == null)
                    {
                        aggregatorPresenter.ForceClose();
                        return;
                    }

                    // Loads the URL-specific module from the downloaded folder; when the folder
                    // yields no module, the aggregator is closed rather than merging against
                    // nothing.
                    var urlScope = LoadingCommandBase.LoadESpaceScope(aggregatorPresenter, urlStorage.Path, null, null);

                    if (urlScope.HasNoSpace)
                    {
                        aggregatorPresenter.ForceClose();
                        return;
                    }

                    // Merges the URL-specific module into the opened published application,
                    // passing the second loaded copy as the remaining model.
                    CompareAndMergeCommands.CompareAndMerge(aggregatorPresenter, publishedApplication, urlScope.Space, esDelta, false, false, null, null, false, null, null, false, false);
                }, !IsRecyclable, true);

                // Failures inside the aggregator only close it, so the command reports StayOpen
                // either way.
                return Result.StayOpen;
            }
        }

        /// <summary>
        /// Accepts 3, 4 or 7 arguments: object key, package name and environment, then an optional
        /// result file, then login credentials.
        /// </summary>
        private sealed class OpenAppHandler : CommandBase
        {
            public override CommandLineSwitch CommandSwitch => CommandLineSwitch.OpenApp;
            public override string CommandName => Resx.CommandLineHandlerOpenApp_Description;
            public override bool IsDebugOnly => true;
            public override bool AllowProcessRecycle => true;
            public override int[] ArgumentCounts => new[] { 3, 4, 7 };

            public override CommandLineProcessor.Result Execute(string[] arguments, PresenterFactory showWindowCallback)
            {
                var objectKey = ObjectKey.Parse(arguments[0]);
                var appPackageName = arguments[1];
                string environmentName = arguments[2];

                // Any longer form is treated as an automated run: the unit-test flag is set and
                // settings are neither saved nor kept from earlier runs.
                if (arguments.Length != 3)
                {
                    Runtime.Instance.RunningUnitTests = true;
                    Settings.Instance.DisableSaveAndSetDefaults();
                    Settings.Instance.AutoSaveEnabled = false;
                }

                // The window is opened with synchronous auto-login, and the owner window's server
                // page presenter is used for installation.
                IServerPagePresenter presenter = showWindowCallback(AutoLoginType.Synchronous).GetOwnerAggregatorWindow().ServerPagePresenter;
                // With seven arguments, login uses arguments[4] to arguments[6]; arguments[3]
                // stays the result file.
                if (arguments.Length == 7)
                {
                    LoginOrThrow(presenter, arguments[4], arguments[5], arguments[6], false);
                }

                presenter.PackageOrchestrator.InstallPackage(
                    objectKey,
                    appPackageName,
                    null,
                    environmentName,
                    ApplicationInstallationSource.FromCommandLine);

                // The server page is selected only if a login already exists or the user completes
                // the login dialog.
                if (presenter.ServerCommunicationsProvider.IsLoggedIn ||
                    presenter.ShowLoginDialog())
                {
                    presenter.GetOwnerAggregatorWindow().SelectedTopLevelPresenter = presenter;
                }

                // The three-argument form is interactive and leaves the application open; the 4
                // and 7 forms write a result and exit.
                if (arguments.Length == 3)
                {
                    return Result.StayOpen;
                }

                using (var writer = new StreamWriter(arguments[3]))
                {
                    // The name comparison is an exact, case-sensitive string match against every
                    // listed application.
                    if (presenter.ServerCommunicationsProvider.ApplicationManagementService.ListApplications().Any(_ => _.Name == appPackageName))
                    {
                        writer.WriteLine("APPLICATION_FOUND " + appPackageName);
                    }
                    else
                    {
                        writer.WriteLine("APPLICATION_NOT_FOUND");
                    }
                }

                return Result.ExitWithSuccess;
            }
        }

        private partial class PublishHandler : CommandBase
        {
            /// <summary>
            /// Only the switch metadata is declared here: five or six arguments, and debug-only
            /// status follows the runtime's DebugMode at the time it is read.
            /// </summary>
            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.Publish; }
            }

            public override string CommandName
            {
                get { return Resx.CommandLineHandlerPublish_Description; }
            }

            public override bool IsDebugOnly
            {
                get { return Runtime.Instance.DebugMode; }
            }

            public override int[] ArgumentCounts
            {
                get { return new int[] { 5, 6 }; }
            }
        }

        /// <summary>
        /// Accepts a package key and an optional version; with one argument the version stays
        /// empty.
        /// </summary>
        [DoNotObfuscateType]
        internal sealed class OpenPackageHandler : CommandBase
        {
            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.OpenPackageInForge; }
            }

            public override string CommandName
            {
                get { return Resx.CommandLineHandlerOpenPackage_Description; }
            }

            public override bool IsDebugOnly
            {
                get { return false; }
            }

            public override int[] ArgumentCounts
            {
                get { return new int[] { 1, 2 }; }
            }

            public override bool AllowProcessRecycle
            {
                get { return true; }
            }

            public override Result Execute(string[] arguments, PresenterFactory showWindowCallback)
            {
                var packageKey = arguments[0];
                var packageVersion = string.Empty;
                if (arguments.Length == 2)
                {
                    packageVersion = arguments[1];
                }

                var mainWindow = showWindowCallback(AutoLoginType.Synchronous);
                OpenPackageInForge(packageKey, packageVersion, mainWindow);
                return Result.StayOpen;
            }

            /// <summary>
            /// A logged-out user is shown the login dialog first, and cancelling it returns without
            /// opening anything; the key is parsed and its DatabaseValue is handed to the browser
            /// presenter together with the version.
            /// </summary>
            public static void OpenPackageInForge(string packageKey, string packageVersion, ITopLevelPresenter mainWindow)
            {
                var packagesControl = mainWindow.GetOwnerAggregatorWindow().BridaNiaBrowserPresenter;

                if (!mainWindow.ServerCommunicationsProvider.IsLoggedIn)
                {
                    if (!mainWindow.ShowLoginDialog()) { return; }
                }

                packagesControl.OpenPackageInForgeForInstallation(ObjectKey.Parse(packageKey).DatabaseValue(), packageVersion);
            }
        }
    }
}

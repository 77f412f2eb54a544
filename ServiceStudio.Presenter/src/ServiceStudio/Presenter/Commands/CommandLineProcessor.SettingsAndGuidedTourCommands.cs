/*
 * Implements a set of command-line switches as CommandBase subclasses, each declaring its switch,
 * display name, accepted argument counts and debug-only status, and doing its work in Execute.
 * Each Execute first asks the supplied factory for a top-level presenter when it needs one,
 * choosing the auto-login mode, then either changes the shared Settings.Instance, logs into a
 * server, or starts a guided tour. It returns a Result telling the caller whether to keep the
 * process open or to exit with success or failure. The commands that reset, import or read with
 * settings turn auto-save off before touching Settings.Instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Framework;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Model;
using ServiceStudio.PluginAPI.GuidedTour;
using ServiceStudio.Presenter.Login;
using ServiceStudio.Presenter.StartFromAppUseCase;
using ServiceStudio.UserSettings;
using ServiceStudio.Properties;

namespace ServiceStudio.Presenter.Commands
{
    public static partial class CommandLineProcessor
    {
        /// <summary>
        /// Unlocks support-only settings after a password check. It takes an optional "password="
        /// first argument, an optional "-answer" flag and an optional path in the second remaining
        /// position, which is opened afterwards whether or not access was granted.
        /// </summary>
        private class SupportModeCommand2 : CommandBase
        {
            private const string windowTitle = "Service Studio - Support Mode";
            public override CommandLineSwitch CommandSwitch => CommandLineSwitch.Support;
            public override string CommandName => Resources.CommandLine_Process_SupportStudio_CommandLineOption;
            public override bool IsDebugOnly => false;
            public override int[] ArgumentCounts => new int[] { 0, 1, 2 };

            public override Result Execute(string[] args, PresenterFactory topLevelPresenterProvider)
            {
                // No automatic login is requested; nothing in this command contacts a server.
                ITopLevelPresenter topLevelPresenter = topLevelPresenterProvider(AutoLoginType.None);

                List<string> processedArgs = args.ToList();
                // List.Remove returns true only when "-answer" was present. Removing it from the
                // copy shifts later items, so ["password=p","-answer","f"] becomes
                // ["password=p","f"] and processedArgs[1] below is "f".
                bool showMissingDependencies = processedArgs.Remove("-answer");

                // The empty-string fallback keeps StartsWith from running on null when no
                // arguments are given.
                var firstArgument = args.FirstOrDefault() ?? "";
                string password = null;
                if (firstArgument.StartsWith("password="))
                {
                    // Everything after the prefix is the password, so "password=" alone gives an
                    // empty string; that is non-null and skips the prompt below.
                    password = args.First().Substring("password=".Length);
                }

                if (password == null)
                {
                    // The prompt is used only when no inline password was given; a null result
                    // from it leads to the invalid-password message in the else branch.
                    password = ProtectedResourcesAccessController.PromptForPassword(windowTitle, topLevelPresenter);
                }

                if (password != null)
                {
                    // Besides the result, CheckAccess returns the display names of the authorized
                    // resources through the out parameter; they become the message text below.
                    var authorizeResult = ProtectedResourcesAccessController.CheckAccess(ProtectedResourcesAccessController.Mode.Support, 
                        password, out string friendlyNameAuthorizedResources);

                    switch (authorizeResult)
                    {
                        // Full authorization turns on every protected and hidden feature for this
                        // session, and the protected-module predicate is replaced by one that
                        // accepts any key.
                        case ProtectedResourcesAccessController.AccessResult.OkEverythingAuthorized:
                            Settings.Instance.AllowProtectedESpacesAndExtensions = (key) => true;
                            Settings.Instance.ShowHiddenProperties = true;
                            Settings.Instance.AllowTestAction = true;
                            Settings.Instance.ShowHiddenElementsInTree = true;
                            Settings.Instance.AllowModelFeaturesCommands = true;
                            Settings.Instance.AllowProtectedModuleCommands = true;
                            Settings.Instance.AllowShowAllReferersCommand = true;

                            // The three missing-item toggles are set only when "-answer" was
                            // passed and access was fully granted.
                            if (showMissingDependencies)
                            {
                                Settings.Instance.ToggleHideMissingDependency = true;
                                Settings.Instance.ToggleHideMissingEntity = true;
                                Settings.Instance.ToggleHideMissingReference = true;
                            }
                            break;
                        // Both of these results share one branch, which shows a single Ok-button
                        // message that carries the resource names from CheckAccess.
                        case ProtectedResourcesAccessController.AccessResult.InvalidFormat:
                        case ProtectedResourcesAccessController.AccessResult.InvalidPassword:
                            var okButtonInfo = new MessageDefinition.Button(MessageDefinition.ButtonType.Ok, null, null, true);

                            var message = new MessageDefinition(
                                nameof(PresenterMessageId.ProtectedResourcesAuthorizedSuccessfully),
                                MessageType.Question,
                                Resources.CommandLine_Process_SupportMode_AuthorizedSuccessfully_Content,
                                friendlyNameAuthorizedResources,
                                string.Empty,
                                string.Empty,
                                string.Empty,
                                string.Empty,
                                0,
                                false,
                                new MessageDefinition.Button[] { okButtonInfo },
                                MessageDefinition.ButtonType.Ok,
                                MessageDefinition.ButtonType.Ok,
                                false,
                                null
                            );

                            Runtime.Instance.ShowMessage(topLevelPresenter, message);
                            break;
                        default:
                            // Any other AccessResult value throws, so a new member of that enum
                            // needs its own case here.
                            throw new ArgumentOutOfRangeException();
                    }
                }
                else
                {
                    Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.ProtectedResourcesInvalidPassword);
                }

                // At least two arguments must remain after "-answer" is removed; the same value is
                // passed for both path parameters of OpenAggregatorPresenter.
                if (processedArgs.Count > 1)
                {
                    OpenAggregatorPresenter(topLevelPresenter, processedArgs[1], processedArgs[1], true);
                }
                return Result.StayOpen;
            }
        }

        internal partial class QueryTestCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch => CommandLineSwitch.TestQuery;
            public override string CommandName => Resources.CommandLine_Process_TestQuery_CommandLineOption;
            public override int[] ArgumentCounts => new int[] { 6, 7, 8 };

            /// <summary>
            /// Debug-only status follows the runtime's current debug mode instead of being a
            /// constant.
            /// </summary>
            public override bool IsDebugOnly => ServiceStudio.Runtime.Instance.DebugMode;
        }

        /// <summary>
        /// Logs into the environment given as the third argument and shows the application named by
        /// the first two arguments (object key and display name) on the server page.
        /// </summary>
        private sealed class ShowAppCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch => CommandLineSwitch.ShowApp;
            public override string CommandName => Resources.CommandLine_Process_ShowApplication_CommandLineOption;
            public override int[] ArgumentCounts => new int[] { 3 };
            public override bool IsDebugOnly => true;
            public override bool AllowProcessRecycle => true;

            /// <summary>
            /// A running window is reused only when the base check passes and that window is logged
            /// in as the same user for the host parsed from the third argument.
            /// </summary>
            public override bool CanRecycleWindow(IAggregatorWindow window, string[] args)
            {
                DefaultExtendedLoginInfo loginInfo = new DefaultExtendedLoginInfo() { HostInfo = BridaNia.Communication.Identity.HostInfo.GetHostInfo(args[2]) };
                return base.CanRecycleWindow(window, args) && PresenterExtensions.IsSameLoginUser(window, loginInfo);
            }

            public override Result Execute(string[] args, PresenterFactory topLevelPresenterProvider)
            {
                // A malformed key makes Parse fail here, before any login is attempted.
                ObjectKey applicationKey = ObjectKey.Parse(args[0]);
                string applicationName = args[1];
                var hostInfo = BridaNia.Communication.Identity.HostInfo.GetHostInfo(args[2]);
                ITopLevelPresenter topLevelPresenter = topLevelPresenterProvider(AutoLoginType.None);
                ILoginService loginService = topLevelPresenter.LoginService;

                DefaultExtendedLoginInfo loginInfo = new DefaultExtendedLoginInfo() { HostInfo = hostInfo };
                // The login service turns the host-only info into the login actually passed to
                // ServerOperations.Login.
                IExtendedLoginInfo extendedLoginInfo = loginService.GetLoginToUse(topLevelPresenter, loginInfo);

                bool loginResult = ServerOperations.Login(topLevelPresenter, extendedLoginInfo);

                if (loginResult)
                {
                    // Showing the application, activating the window and selecting the server page
                    // all happen only after a successful login.
                    IServerPagePresenter serverPagePresenter = topLevelPresenter.GetOwnerAggregatorWindow().ServerPagePresenter;
                    serverPagePresenter.ShowApplication(applicationKey, applicationName);

                    // The owner window is fetched again; activating it and selecting the server
                    // page brings the shown application to the front.
                    IAggregatorWindow window = topLevelPresenter.GetOwnerAggregatorWindow();
                    window.Activate();
                    window.SelectedTopLevelPresenter = serverPagePresenter;
                }
                else
                {
                    // No connection to environment
                    Runtime.Instance.ShowMessage(topLevelPresenter, PresenterMessageId.CouldLogToOpenApp, applicationName);
                }

                return Result.StayOpen;
            }
        }

        /// <summary>
        /// Starts a guided tour. The arguments are a tour keyword, then optionally an environment
        /// URL and user name, then a use case app type wrapped in begin and end markers.
        /// </summary>
        private class StartGuidedTourCommand : CommandBase
        {
            // arguments keywords
            private const string StartGuidedTourArgumentToDo = "todo";
            private const string StartGuidedTourArgumentUsecase = "usecase";

            private const string DefaultArgumentsSuffix = "default";

            public override CommandLineSwitch CommandSwitch => CommandLineSwitch.StartGuidedTour;

            public override string CommandName => Resources.CommandLine_Process_StartGuidedTourCommand;

            /// <summary>
            /// One argument is just the keyword; three add the environment URL and user name; four
            /// also add the use case app type.
            /// </summary>
            public override int[] ArgumentCounts => new int[] { 1, 3, 4 };

            public override bool IsDebugOnly => false;

            public override bool AllowProcessRecycle => true;

            public override Result Execute(string[] args, PresenterFactory topLevelPresenterProvider)
            {
                ITopLevelPresenter currentPresenter;
                // Only the one-argument form asks for synchronous auto-login; the longer forms log
                // in later, in LaunchTourTask, with the given environment and user.
                switch (args.Length)
                {
                    case 1:
                        currentPresenter = topLevelPresenterProvider(AutoLoginType.Synchronous);
                        break;
                    default:
                        currentPresenter = topLevelPresenterProvider(AutoLoginType.None);
                        break;
                }

                // With the tutorial feature off, the arguments are ignored and the help command's
                // default guided tour is shown instead.
                if (!FeaturesProvider.Values.PGE_SAUCE_Tutorial)
                {
                    ShowDefaultTour(currentPresenter);
                    return Result.StayOpen;
                }
                LaunchTourTask(args, currentPresenter);

                return Result.StayOpen;
            }

            /// <summary>
            /// Runs login and tour selection inside the task runner; the returned task is
            /// discarded, so Execute returns StayOpen without waiting for either.
            /// </summary>
            private static void LaunchTourTask(string[] args, ITopLevelPresenter topLevelPresenter)
            {
                void action()
                {
                    // Only the first argument is read by index; the others use ElementAtOrDefault,
                    // so they are null when the shorter forms are used.
                    string startGuidedTourArgument = args[0]; // 1st argument decides which of Guided Tour is being started  
                    string hostInfoUrl = args.ElementAtOrDefault(1); // 2nd argument is an environment URL 
                    string userName = args.ElementAtOrDefault(2); // 3rd argument is the user name to log in with

                    // 4th argument is the use case app type, wrapped in its markers
                    string appUseCaseAppTypeName = args.ElementAtOrDefault(3)?.Replace(StartFromAppUseCaseProvider.UseCaseAppTypeBegin, "")
                                                                          ?.Replace(StartFromAppUseCaseProvider.UseCaseAppTypeEnd, "") ?? String.Empty;

                    if (startGuidedTourArgument.ToLower() != StartGuidedTourArgumentToDo
                        && appUseCaseAppTypeName.ToLower() != StartGuidedTourArgumentToDo
                        && !String.IsNullOrWhiteSpace(appUseCaseAppTypeName))
                    {
                        StartFromAppUseCaseProvider.TutorialUseCaseAppTypes.TryGetValue(appUseCaseAppTypeName, out UseCaseAppType useCaseAppType);
                        StartFromAppUseCaseProvider.UseCaseAppType = useCaseAppType;
                    }

                    // A failed login ends the action before any tour starts.
                    if (!LoginToServer(topLevelPresenter, hostInfoUrl, userName))
                    {
                        return;
                    }

                    switch (startGuidedTourArgument.ToLower())
                    {
                        case StartGuidedTourArgumentToDo:
                            GuidedTourControllerWrapper.TryStartGuidedTour(topLevelPresenter, GuidedTourType.ToDoTab, null);
                            break;
                        // Start the Start from app use case tutorial
                        case StartGuidedTourArgumentUsecase:
                            OpenTourOrUseCase(topLevelPresenter, appUseCaseAppTypeName);
                            break;
                        // An unrecognised keyword opens the use case from the fourth argument when
                        // one was given, and otherwise lets the controller start whichever guided
                        // tour is available.
                        default: // starts the use case passed in the arguments, or any available guided tour
                            if (!string.IsNullOrEmpty(appUseCaseAppTypeName))
                            {
                                OpenTourOrUseCase(topLevelPresenter, appUseCaseAppTypeName);
                                break;
                            }
                            GuidedTourControllerWrapper.TryStartAnyGuidedTour(topLevelPresenter);
                            break;
                    }
                }

                _ = TaskRunnerProvider.Instance.Run(action);
            }

            /// <summary>
            /// Starts the to-do tab tour when the lowered name equals the looked-up resource
            /// string. Otherwise it maps the name to a use case type and starts a Usecase tour,
            /// with null parameters when the name is not found. Both callers pass a non-null name,
            /// because a missing fourth argument falls back to an empty string.
            /// </summary>
            private static void OpenTourOrUseCase(ITopLevelPresenter topLevelPresenter, string useCaseName)
            {
                string loweredUseCaseName = useCaseName?.ToLower();
                // Only the incoming name is lowered; the looked-up string is compared exactly as
                // returned.
                if (loweredUseCaseName == StringResources.LookupString(229485))
                {
                    GuidedTourControllerWrapper.TryStartGuidedTour(topLevelPresenter, GuidedTourType.ToDoTab, null);
                    return;
                }

                StartFromAppUseCaseProvider.TutorialUseCaseAppTypes.TryGetValue(useCaseName, out UseCaseAppType useCaseAppType);
                GuidedTourParameters guidedTourParameters = useCaseAppType == null
                    ? null : UseCaseGuidedTourMapper.ToGuidedTourParameters(useCaseAppType);

                GuidedTourControllerWrapper.TryStartGuidedTour(topLevelPresenter, GuidedTourType.Usecase, guidedTourParameters);
            }

            /// <summary>
            /// Activates the owner window, then logs in. A missing URL or user name gives a null
            /// login, which is the case for the one-argument form that already requested
            /// synchronous auto-login.
            /// </summary>
            private static bool LoginToServer(ITopLevelPresenter topLevelPresenter, string hostInfoUrl, string userName)
            {
                // The cast requires the aggregator window to implement IPresenter; otherwise it
                // throws InvalidCastException.
                IPresenter presenter = (IPresenter)topLevelPresenter.GetOwnerAggregatorWindow();
                presenter.Activate();
                IExtendedLoginInfo loginToUse = hostInfoUrl is null || userName is null
                    ? null : topLevelPresenter.LoginService.GetLoginToUse(topLevelPresenter,
                                                                          new DefaultExtendedLoginInfo
                                                                          {
                                                                              HostInfo = BridaNia.Communication.Identity.HostInfo.GetHostInfo(hostInfoUrl),
                                                                              UserName = userName
                                                                          });
                bool loginResult = ServerOperations.Login(topLevelPresenter, loginToUse);

                return loginResult;
            }

            /// <summary>
            /// Runs the help menu's show-guided-tour command on the server page, but only if its
            /// CanExecute check passes; the window is activated first either way.
            /// </summary>
            private static void ShowDefaultTour(ITopLevelPresenter topLevelPresenter)
            {
                IAggregatorWindow aggregatorWindow = topLevelPresenter.GetOwnerAggregatorWindow();
                IServerPagePresenter presenter = aggregatorWindow.ServerPagePresenter;
                IPresenter windowPresenter = (IPresenter)aggregatorWindow;
                windowPresenter.Activate();

                if (AutoRegistryType<HelpCommands.ShowGuidedTour>.Instance.CanExecute(presenter, windowPresenter))
                {
                    AutoRegistryType<HelpCommands.ShowGuidedTour>.Instance.Execute(presenter, windowPresenter);
                }
            }
        }

        /// <summary>
        /// Restores default settings and exits without opening any presenter.
        /// </summary>
        private class ResetSettingsCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch => CommandLineSwitch.ResetSettings;
            public override bool IsDebugOnly => true;
            public override string CommandName => string.Empty;

            public override Result Execute(string[] args, PresenterFactory topLevelPresenterProvider)
            {
                Settings settings = Settings.Instance;

                settings.DisableSaveAndSetDefaults();

                // ensure it wont try to save
                settings.AutoSaveEnabled = false;

                // SetDefaults runs last, after both DisableSaveAndSetDefaults and the auto-save
                // switch-off.
                settings.SetDefaults();

                return Result.ExitWithSuccess;
            }
        }

        /// <summary>
        /// Writes the current settings to the file given as the single argument and exits.
        /// </summary>
        private class ExportSettingsCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch => CommandLineSwitch.ExportSettings;
            public override string CommandName => Resources.CommandLine_Process_Export_CommandLineOption;
            public override bool IsDebugOnly => true;
            public override int[] ArgumentCounts => new int[] { 1 };

            public override Result Execute(string[] args, PresenterFactory topLevelPresenterProvider)
            {
                bool isUncPath = IsUncPath(args[0]);
                // UNC paths are rejected before any file is created.
                if (isUncPath) { throw new ArgumentException("We don't support exporting settings to an UNC path"); }

                // File.Create truncates an existing file; the using block disposes the stream even
                // if Export throws.
                using (Stream settingsFile = File.Create(args[0]))
                {
                    Settings.Instance.Export(settingsFile);
                }
                return Result.ExitWithSuccess;
            }
        }

        /// <summary>
        /// Replaces the current settings with those read from the file given as the single
        /// argument, then exits.
        /// </summary>
        private class ImportSettingsCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch => CommandLineSwitch.ImportSettings;
            public override string CommandName => Resources.CommandLine_Process_Import_CommandLineOption;
            public override bool IsDebugOnly => true;
            public override int[] ArgumentCounts => new int[] { 1 };

            public override Result Execute(string[] args, PresenterFactory topLevelPresenterProvider)
            {
                var settings = Settings.Instance;
                // Auto-save is switched off before the settings are replaced.
                settings.AutoSaveEnabled = false;

                using (Stream settingsFile = File.OpenRead(args[0]))
                {
                    // The file is opened and parsed before SetTo runs, so a missing or unreadable
                    // file throws before Settings.Instance changes.
                    Settings.Instance.SetTo(Settings.Read(settingsFile));
                }

                return Result.ExitWithSuccess;
            }
        }

        private partial class GetLastChangedByCommand : CommandBase
        {
            /// <summary>
            /// Reads the model header of the file given as the first argument and reports its
            /// LastChangedBy value in an info message; any exception is shown as an error message
            /// and yields ExitWithFailure.
            /// </summary>
            public override Result Execute(string[] args, PresenterFactory topLevelPresenterProvider)
            {
                Settings settings = Settings.Instance;
                // Settings are set to defaults with saving disabled before the file is read, so
                // this command does not depend on stored user settings.
                settings.DisableSaveAndSetDefaults();
                Settings.Instance.AutoSaveEnabled = false;

                try
                {
                    // Any exception from reading the header, including from AndCheckNotNull, is
                    // caught below.
                    BridaNia.Model.Implementation.Oml.OmlHeader omlHeader = BridaNia.Model.Implementation.Oml.Oml.GetOmlHeader(args[0]).AndCheckNotNull();
                    ServiceStudio.Runtime.Instance.ShowMessage(null, PresenterMessageId.GenericInfo, "The application was copied successfully", $"Original created by user {omlHeader.LastChangedBy}");
                    return Result.ExitWithSuccess;
                }
                catch(Exception e)
                {
                    // The message is shown with a null presenter and carries both the exception
                    // text and its stack trace.
                    ServiceStudio.Runtime.Instance.ShowMessage(null, PresenterMessageId.CommandLineModeGenericError, e.Message, e.StackTrace);
                    return Result.ExitWithFailure;
                }
            }
        }
    }
}

/*
 * Implements command-line commands for the presenter layer. Each is a CommandBase subclass; most
 * declare their switch, usage text, accepted argument counts and flags, and each has an Execute
 * that turns raw arguments into presenter actions. A typical Execute checks the shape of its
 * arguments, gets a top-level presenter from the PresenterFactory with an auto-login type, may log
 * in, then opens a module, element or aggregator and returns Result.StayOpen or
 * Result.ExitWithInvalidArguments. Commands that allow process recycling override CanRecycleWindow
 * to add a same-host-and-user test to the base check, and TryRecycleWindow to pick which presenter
 * of an existing window takes the command.
 */
namespace ServiceStudio.Presenter.Commands {
    using global::BridaNia.Communication;
    using global::BridaNia.Communication.Identity;
    using global::BridaNia.Communication.Identity.Login;
    using global::BridaNia.Communication.Rest;
    using global::BridaNia.FrameworkExtensions;
    using global::BridaNia.ObjectKeys;
    using global::BridaNia.RuntimeCommon;
    using global::ServiceStudio.Common;
    using global::ServiceStudio.Commands;
    using global::ServiceStudio.Model;
    using static global::ServiceStudio.Model.Nodes;
    using global::ServiceStudio.Framework.Recorder;
    using global::ServiceStudio.Presenter.Debugger;
    using global::ServiceStudio.ServerCommunications;
    using global::ServiceStudio.ServerCommunications.API;
    using global::ServiceStudio.UserSettings;
    using global::System;
    using global::System.Collections.Generic;
    using global::System.IO;
    using global::System.Linq;
    using global::System.Threading;
    
    
    public static partial class CommandLineProcessor
    {
        private sealed partial class CreateCommand : CommandBase
        {
            /// <summary>
            /// Returns StayOpen as soon as the background task is queued, so login failures or a
            /// missing template surface inside that task rather than through the returned Result.
            /// </summary>
            public override Result Execute(string[] args, PresenterFactory getPresenter)
            {
                const string PARENT_PATH = "-parentPath";
                const string PARENT_FILENAME = "-parentFilename";
                const string PARENT_TYPE = "-parentType";
                const string PARENT_FOLDERPATH = "-parentFolderPath";
                // Every switch is optional here and is declared to ParseSwitches with the same two
                // values (1 and false); ParseSwitches fills argValues, which the lookups below
                // read by switch name.
                var supportedTokenTypes = new [] { Triplet.Create(PARENT_PATH, 1, false), Triplet.Create(PARENT_FILENAME, 1, false), Triplet.Create(PARENT_TYPE, 1, false), Triplet.Create(PARENT_FOLDERPATH, 1, false) };
                var argValues = new Dictionary<string, IEnumerable<string>>();
                var validArguments = ArgumentParser.ParseSwitches(args, supportedTokenTypes, argValues);
                if (!validArguments)
                {
                    return Result.ExitWithInvalidArguments;
                }
                // The first positional argument is either an object key or a marker string
                // compared against a resource lookup below.
                string objectKeyOrMocked = args[0];
                string moduleName = argValues[PARENT_PATH].FirstOrDefault();
                string path = argValues[PARENT_FILENAME].FirstOrDefault();
                string template = argValues[PARENT_TYPE].FirstOrDefault();
                string templateUrl = argValues[PARENT_FOLDERPATH].FirstOrDefault();
                // A template and a template URL cannot both be given; only one of them is passed
                // on to LoginWithCredentials later.
                if (!StringUtils.IsEmpty(template) && !StringUtils.IsEmpty(templateUrl))
                {
                    return Result.ExitWithInvalidArguments;
                }
                IServerPagePresenter presenter = getPresenter(AutoLoginType.None).GetOwnerAggregatorWindow().ServerPagePresenter;
                // Starts as a no-op; each branch below that reaches the task replaces it with the
                // action to run once connected.
                Action onConnected = () => { };
                presenter.ShowApplications();
                // The argument is lower-cased before comparison, so the marker matches regardless
                // of the letter case used on the command line.
                if (objectKeyOrMocked.ToLowerInvariant() == StringResources.LookupString(234260))
                {
                    // A mock aggregator presenter is built on the server page presenter's
                    // communications provider so the NewApplication command has a target and
                    // presenter to run against.
                    var mock = new MockAggregatorPresenter(null, presenter.ServerCommunicationsProvider, false, presenter.GetOwnerAggregatorWindow(), presenter, false);
                    ICommandTarget target = mock;
                    IPresenter targetPresenter = mock;
                    AutoRegistryType<ApplicationCommands.NewApplication>.Instance.GetDisplayName(target, targetPresenter).WithoutAccelerators();
                    onConnected = delegate {
                        AutoRegistryType<ApplicationCommands.NewApplication>.Instance.Execute(target, targetPresenter);
                    };
                }
                else
                {
                    // An argument that does not parse to an ObjectKey ends the command before any
                    // background work is started.
                    var key = ObjectKey.Parse(objectKeyOrMocked);
                    if (key == null)
                    {
                        return Result.ExitWithInvalidArguments;
                    }
                    onConnected = delegate {
                        // Logs in only if not already logged in; if that login fails the template
                        // check is skipped and nothing more happens in this action.
                        if (!presenter.ServerCommunicationsProvider.IsLoggedIn && !ServerOperations.Login(presenter, null))
                        {
                            return;
                        }
                        // Looks for the parsed key among the server's application templates; an
                        // unknown key raises ArgumentException inside the background task.
                        if (Enumerable.FirstOrDefault(presenter.ServerCommunicationsProvider.TemplatesService.ListApplicationTemplates(), (ApplicationTemplateInfo templateInfo) => templateInfo.Key.Equals(key)) == null)
                        {
                            throw new ArgumentException("The specified Template '" + key + "' does not exist.");
                        }
                    };
                }
                // Runs with CancellationToken.None, so the work cannot be cancelled once queued.
                ServiceStudio.Common.TaskRunner.TaskRunnerProvider.Instance.Run(delegate {
                    if (!StringUtils.IsEmpty(moduleName))
                    {
                        // With no host name in the current login info, the server page presenter
                        // is selected first so the login happens from that page.
                        if (presenter.ServerCommunicationsProvider.LoginInfo.HostInfo.HostName == null)
                        {
                            IAggregatorWindow ownerAggregatorWindow = presenter.GetOwnerAggregatorWindow();
                            ownerAggregatorWindow.SelectedTopLevelPresenter = ownerAggregatorWindow.ServerPagePresenter;
                        }
                        // The fourth argument is whichever of template or templateUrl was given,
                        // and the fifth tells LoginWithCredentials which one it is: true only when
                        // templateUrl is non-empty.
                        if (!LoginWithCredentials(presenter, moduleName, path, template ?? templateUrl, !StringUtils.IsEmpty(templateUrl), null, null, default(Icon)))
                        {
                            // On a failed login the user is shown a message and onConnected never
                            // runs, so no application is created.
                            Runtime.Instance.ShowMessage(presenter, PresenterMessageId.CannotCreateApplicationNotConnected);
                            return;
                        }
                    }
                    // After onConnected, the window is activated and the server page presenter
                    // becomes the selected top-level presenter.
                    onConnected();
                    IAggregatorWindow ownerAggregatorWindow2 = presenter.GetOwnerAggregatorWindow();
                    ownerAggregatorWindow2.Activate();
                    ownerAggregatorWindow2.SelectedTopLevelPresenter = presenter;
                }, CancellationToken.None);
                return Result.StayOpen;
            }
        }
        
    }
    public static partial class CommandLineProcessor
    {
        /// <summary>
        /// Runs a scripted debugger session: logs in, opens a module, replays an XML playback file
        /// while recording events to a file, then rewrites that recording and stops debugging.
        /// </summary>
        private class DebuggerTestCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch
            {
                get
                {
                    return CommandLineSwitch.DebuggerTest;
                }
            }

            public override string CommandName
            {
                get
                {
                    return "<Path> <moduleName> <outputPath> <espaceName> <pluginListJson> [SaveTo <pathToSave>]";
                }
            }

            public override int[] ArgumentCounts
            {
                get
                {
                    // Six arguments are required; a seventh, when present, selects short request
                    // connections.
                    return new[] { 6, 7 };
                }
            }

            public override bool IsDebugOnly
            {
                get
                {
                    // Unlike the other commands here, this value is not a constant but follows the
                    // runtime's DebugMode.
                    return Runtime.Instance.DebugMode;
                }
            }

            public override bool RequiresLoadOfAllModelFeatures
            {
                get
                {
                    return true;
                }
            }

            public override Result Execute(string[] args, PresenterFactory getPresenter)
            {
                // Settings persistence is turned off before anything else, so changes made during
                // the run, including the ones below, are not saved.
                Settings.Instance.DisableSaveAndSetDefaults();
                Settings.Instance.AutoSaveEnabled = false;
                Settings.Instance.LastNewVersionCheckDate = DateTime.Now;
                string path = args[0];
                string playbackPath = args[1];
                string recordingPath = args[2];
                string hostName = args[3];
                string userName = args[4];
                string password = args[5];
                bool shortConnection = false;
                if (args.Length == 7)
                {
                    // Only the exact, case-sensitive text SaveWith enables short connections; any
                    // other seventh argument leaves it false.
                    shortConnection = args[6] == "SaveWith";
                }
                // The playbacker is marked running before the presenter is created and the login
                // happens.
                Runtime.Instance.Playbacker.IsRunning = true;
                ITopLevelPresenter topLevelPresenter = getPresenter(AutoLoginType.None);
                LoginOrThrow(topLevelPresenter, hostName, userName, password, true);
                IAggregatorPresenter aggregator = OpenAggregatorPresenter(topLevelPresenter, path, null, true);
                aggregator.ExecuteInContext(delegate
                {
                    ESpace eSpace = ((ICommandTarget)aggregator).OwnerESpace;
                    // Sets a 20-second thread-removal delay in DebuggerManager for this session.
                    DebuggerManager.RemoveThreadDelay = TimeSpan.FromSeconds(20);
                    try
                    {
                        // SingleOrDefault gives null when no entry is default and throws when more
                        // than one is; such an exception is caught below and logged to the
                        // recording.
                        WebEntry selectedEntryPoint = Enumerable.SingleOrDefault(eSpace.GetAllChildrenOfType<WebEntry>(), (WebEntry entry) => entry.IsDefault);
                        aggregator.EntryPointsList.SetSelectedEntryPointFor(eSpace, new PTAEntryPointsList.EntryPoint(selectedEntryPoint));
                        Settings.Instance.UseShortRequestConnectionInDebugger = shortConnection;
                        // Recording starts before playback so events produced by the replayed
                        // script are captured.
                        Runtime.Instance.Recorder.Start(recordingPath, EventRecordingType.ByKey);
                        Runtime.Instance.Playbacker.Run(System.Xml.Linq.XDocument.Load(playbackPath), aggregator, EventPlaybackType.DebuggerTest);
                    }
                    catch (Exception e)
                    {
                        Runtime.Instance.Recorder.LogError(e);
                    }
                    finally
                    {
                        // The recorder is ended first so the file read on the next line holds the
                        // complete recording.
                        Runtime.Instance.Recorder.End();
                        string contents = File.ReadAllText(recordingPath);
                        // Matches from Location=" through text that contains eap/ up to, but not
                        // including, tempDebuggerDeployPath=", because the lookahead does not
                        // consume it.
                        var locationRegex = new System.Text.RegularExpressions.Regex("Location[=]\\\"(?:.*.eap/).*(?=tempDebuggerDeployPath=\\\")", System.Text.RegularExpressions.RegexOptions.Compiled);
                        // Each match becomes a fixed Location value, so the
                        // tempDebuggerDeployPath=" part that follows is kept after the replaced
                        // text.
                        File.WriteAllText(recordingPath, locationRegex.Replace(contents, "Location=\"ExampleLocationForReadMe.eap/InPluginsFunctionClass.cs"));
                        if (shortConnection)
                        {
                            // Appended after the rewrite, outside any element the recording
                            // already has; since shortConnection is true here, the element text is
                            // True.
                            File.AppendAllText(recordingPath, "<UseShortRequestConnectionsInDebugger>" + shortConnection + "</UseShortRequestConnectionsInDebugger>");
                        }

                        // Debugging is stopped only when the StopDebugging command reports it can
                        // run for this aggregator.
                        if (AutoRegistryType<DebuggerCommands.StopDebugging>.Instance.CanExecute(aggregator, aggregator))
                        {
                            AutoRegistryType<DebuggerCommands.StopDebugging>.Instance.Execute(aggregator, aggregator);
                        }
                    }
                }, false, true);
                return Result.StayOpen;
            }
        }

        /// <summary>
        /// Demo-mode launcher that can log in and open a window identified by a window id, with
        /// optional host, user and password.
        /// </summary>
        private class DemoModeCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch
            {
                get
                {
                    return CommandLineSwitch.DemoMode;
                }
            }

            public override string CommandName
            {
                get
                {
                    return "[WindowId] [HostName] [User] [Password]";
                }
            }

            public override int[] ArgumentCounts
            {
                get
                {
                    // Allowed shapes: none; windowId; host, user, password; windowId, host, user,
                    // password.
                    return new[] { 0, 1, 3, 4 };
                }
            }

            public override bool IsDebugOnly
            {
                get
                {
                    return true;
                }
            }

            public override bool AllowProcessRecycle
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Accepts an existing window only when the base check passes and the window is logged
            /// in as the same user on the same host.
            /// </summary>
            public override bool CanRecycleWindow(IAggregatorWindow window, string[] args)
            {
                string host = string.Empty;
                string userName = string.Empty;
                // With zero or one argument the host and user stay empty, so the comparison is
                // made against an empty login.
                if (args.Length > 1)
                {
                    if (args.Length == 3)
                    {
                        host = args[0];
                        userName = args[1];
                    }
                    else if (args.Length == 4)
                    {
                        host = args[1];
                        userName = args[2];
                    }
                }

                var loginInfo = new DefaultExtendedLoginInfo();
                loginInfo.HostInfo = HostInfo.GetHostInfo(host);
                loginInfo.UserName = userName;
                if (base.CanRecycleWindow(window, args))
                {
                    return PresenterExtensions.IsSameLoginUser(window, loginInfo);
                }

                return false;
            }

            public override Result Execute(string[] args, PresenterFactory getPresenter)
            {
                Settings.Instance.DisableToolTips = true;
                ITopLevelPresenter topLevelPresenter = getPresenter(AutoLoginType.None);
                if (args.Length == 3 || args.Length == 4)
                {
                    // Indexing from the end picks host, user and password for both shapes: with 3
                    // arguments they are args[0..2]; with 4 they are args[1..3].
                    LoginOrThrow(topLevelPresenter, args[args.Length - 3], args[args.Length - 2], args[args.Length - 1], false);
                }

                // The window id is args[0] in the 1- and 4-argument shapes only, and it is passed
                // as both path and name.
                if (args.Length == 1 || args.Length == 4)
                {
                    string windowId = args[0];
                    OpenAggregatorPresenter(topLevelPresenter, windowId, windowId, true);
                }

                return Result.StayOpen;
            }
        }

        /// <summary>
        /// Opens a module named by a single argument, resolving module and file names through
        /// CommandLineHelper.
        /// </summary>
        private sealed class OpenModuleFromUrlCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch
            {
                get
                {
                    return CommandLineSwitch.OpenModuleFromUrl;
                }
            }

            public override string CommandName
            {
                get
                {
                    return "<fileName> <hostName>";
                }
            }

            public override bool IsDebugOnly
            {
                get
                {
                    return true;
                }
            }

            public override int[] ArgumentCounts
            {
                get
                {
                    return new[] { 1 };
                }
            }

            public override bool AllowProcessRecycle
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Always succeeds: the command runs in any window offered, using the presenter chosen
            /// by GetTopLevelPresenter.
            /// </summary>
            public override bool TryRecycleWindow(IAggregatorWindow window, string[] args, out ITopLevelPresenter topLevelPresenter)
            {
                topLevelPresenter = GetTopLevelPresenter(window);
                return true;
            }

            public override Result Execute(string[] args, PresenterFactory getPresenter)
            {
                string text = args[0];
                string hostNameAndPort = string.Empty;
                CommandLineHelper.TryGetESpaceName(text, out string moduleName, out string fileName);
                // If no file name can be taken from the argument, nothing is opened but the
                // process stays open.
                if (StringUtils.IsEmpty(fileName))
                {
                    return Result.StayOpen;
                }

                // Unlike the other openers here, this asks for synchronous auto-login.
                ITopLevelPresenter topLevelPresenter = getPresenter(AutoLoginType.Synchronous);
                // Host, user and port are passed as empty strings, so only the text, module name
                // and file name identify what to open.
                return CommandLineHelper.OpenStorageInPresenter(topLevelPresenter, text, moduleName, hostNameAndPort, string.Empty, string.Empty, fileName, false, true);
            }

            /// <summary>
            /// Prefers the selected presenter when it is a server page or aggregator presenter;
            /// otherwise falls back to the window's server page presenter.
            /// </summary>
            internal static ITopLevelPresenter GetTopLevelPresenter(IAggregatorWindow window)
            {
                ITopLevelPresenter selected = window.SelectedTopLevelPresenter;
                if (selected is IServerPagePresenter || selected is IAggregatorPresenter)
                {
                    return selected;
                }

                return window.ServerPagePresenter;
            }
        }

        /// <summary>
        /// Opens a module named inside a URL, with host, user and host port taken from later
        /// arguments.
        /// </summary>
        private sealed class OpenFromUrlCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch
            {
                get
                {
                    return CommandLineSwitch.OpenFromUrl;
                }
            }

            public override string CommandName
            {
                get
                {
                    return "<http urlToOpen> <hostName> <userName> <hostNameAndPort> <identityPort>";
                }
            }

            public override bool IsDebugOnly
            {
                get
                {
                    return true;
                }
            }

            public override int[] ArgumentCounts
            {
                get
                {
                    return new[] { 5 };
                }
            }

            public override bool AllowProcessRecycle
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Requires the base check plus the same login user, with host from args[2] and user
            /// from args[3].
            /// </summary>
            public override bool CanRecycleWindow(IAggregatorWindow window, string[] args)
            {
                var loginInfo = new DefaultExtendedLoginInfo();
                loginInfo.HostInfo = HostInfo.GetHostInfo(args[2]);
                loginInfo.UserName = args[3];
                if (base.CanRecycleWindow(window, args))
                {
                    return PresenterExtensions.IsSameLoginUser(window, loginInfo);
                }

                return false;
            }

            public override bool TryRecycleWindow(IAggregatorWindow window, string[] args, out ITopLevelPresenter topLevelPresenter)
            {
                topLevelPresenter = OpenModuleFromUrlCommand.GetTopLevelPresenter(window);
                return true;
            }

            /// <summary>
            /// Finds the text after modulekey= (case-insensitive) or, failing that, after the first
            /// services (case-sensitive), and returns its file name without extension.
            /// </summary>
            private static string ExtractFileName(string url)
            {
                string moduleKeyPath = "modulekey=";
                int num = url.ToLower().IndexOf(moduleKeyPath);
                // Example: .../services/MyApp.oml has no modulekey=, so num lands just after
                // services, leaving /MyApp.oml, which becomes MyApp.
                if (num == -1)
                {
                    num = url.IndexOf("services");
                    if (num != -1)
                    {
                        num += "services".Length;
                    }
                }
                else
                {
                    // Example: ...?modulekey=Orders.oml has modulekey= found, so num moves past
                    // its 10 characters, leaving Orders.oml, which becomes Orders.
                    num += moduleKeyPath.Length;
                }

                if (num == -1)
                {
                    // Neither marker was found, so the URL names no module and a plain Exception
                    // is thrown.
                    throw new Exception("Application not found in the URL given.");
                }

                return Path.GetFileNameWithoutExtension(url.Substring(num));
            }

            public override Result Execute(string[] args, PresenterFactory getPresenter)
            {
                string appName = args[0];
                string text = ExtractFileName(appName);
                if (StringUtils.IsEmpty(text))
                {
                    return Result.StayOpen;
                }

                ITopLevelPresenter topLevelPresenter = getPresenter(AutoLoginType.None);
                string mode;
                // Drops a trailing .oml if the extracted name still has one; otherwise the name is
                // used as is.
                if (text.EndsWith(".oml"))
                {
                    mode = StringUtils.RightCut(text, ".oml".Length);
                }
                else
                {
                    mode = text;
                }

                string hostName = args[2];
                string userName = args[3];
                string hostPort = args[4];
                // The presenter's ServerSilentMode decides the silent flag here rather than a
                // fixed value.
                return CommandLineHelper.OpenStorageInPresenter(topLevelPresenter, appName, mode, hostName, userName, hostPort, text, false, topLevelPresenter.ServerSilentMode);
            }
        }

        internal sealed partial class DownloadAndOpenCommand : CommandBase
        {
            /// <summary>
            /// Set once by the constructor and not changed afterwards.
            /// </summary>
            private readonly bool useTutorialMode;

            [CommandConstructor]
            public DownloadAndOpenCommand(bool useTutorialMode)
            {
                this.useTutorialMode = useTutorialMode;
            }

            public override CommandLineSwitch CommandSwitch
            {
                get
                {
                    return CommandLineSwitch.DownloadAndOpen;
                }
            }

            public override string CommandName
            {
                get
                {
                    return "[Id %moduleKey% + modulestream  |  %osService% oml hash  |  %guid%] <hostName> <userName> <isReleasedBeta> <moduleName> <moduleLabel> <baseUrl> <downloadPath>";
                }
            }

            public override bool IsDebugOnly
            {
                get
                {
                    return true;
                }
            }

            public override int[] ArgumentCounts
            {
                get
                {
                    // Only even argument counts from 2 to 12 are accepted.
                    return new[] { 2, 4, 6, 8, 10, 12 };
                }
            }

            public override bool AllowProcessRecycle
            {
                get
                {
                    return true;
                }
            }

            /// <summary>
            /// Host and user are looked up by name in the argument list; the window is reused only
            /// when the base check passes and its login user and host match.
            /// </summary>
            public override bool CanRecycleWindow(IAggregatorWindow window, string[] args)
            {
                var loginInfo = new DefaultExtendedLoginInfo();
                loginInfo.HostInfo = HostInfo.GetHostInfo(FindArgumentValue(args, "hostName"));
                loginInfo.UserName = FindArgumentValue(args, "userName");
                if (base.CanRecycleWindow(window, args))
                {
                    return PresenterExtensions.IsSameLoginUser(window, loginInfo);
                }

                return false;
            }

            /// <summary>
            /// Reuses a window only for a parsable module key: first the selected presenter if it
            /// can handle the key, else the last other aggregator that ContainsESpace accepts.
            /// </summary>
            public override bool TryRecycleWindow(IAggregatorWindow window, string[] args, out ITopLevelPresenter topLevelPresenter)
            {
                var state = new DownloadState();
                string moduleKey = FindArgumentValue(args, "moduleKey");
                try
                {
                    state.TargetKey = ObjectKey.Parse(moduleKey);
                }
                catch
                {
                    topLevelPresenter = null;
                    return false;
                }

                if (window.SelectedTopLevelPresenter.CanHandleObjectKey(state.TargetKey))
                {
                    topLevelPresenter = window.SelectedTopLevelPresenter;
                    return true;
                }

                ITopLevelPresenter topLevelPresenter2 = window.Aggregators
                    .Except<ITopLevelPresenter>(window.SelectedTopLevelPresenter.ToEnumerable())
                    .LastOrDefault(state.ContainsESpace);
                if (topLevelPresenter2 != null)
                {
                    topLevelPresenter = topLevelPresenter2;
                    return true;
                }

                topLevelPresenter = null;
                return false;
            }

            public override Result Execute(string[] args, PresenterFactory getPresenter)
            {
                string moduleKeyText;
                string elementKeyText;
                string hostName;
                string user;
                string localPath;
                string downloadUrl;
                string moduleLabel;
                bool validArguments = ParseArguments(args, out moduleKeyText, out elementKeyText, out hostName, out user, out localPath, out downloadUrl, out moduleLabel);
                if (!validArguments)
                {
                    return Result.ExitWithInvalidArguments;
                }

                // A module key is mandatory even when the arguments otherwise parse.
                if (moduleKeyText == null)
                {
                    return Result.ExitWithInvalidArguments;
                }

                // A local path and a download URL are mutually exclusive: giving both is rejected,
                // while giving neither is allowed.
                bool flag = StringUtils.IsEmpty(localPath);
                if (!flag)
                {
                    if (!StringUtils.IsEmpty(downloadUrl))
                    {
                        return Result.ExitWithInvalidArguments;
                    }
                }

                ITopLevelPresenter topLevelPresenter = getPresenter(AutoLoginType.None);
                ObjectKey moduleKey = ObjectKey.Parse(moduleKeyText);
                ObjectKey elementKey = null;
                if (elementKeyText != null)
                {
                    // The element key is optional and parsed through TryParseObjectKey, unlike the
                    // module key above, which uses ObjectKey.Parse directly.
                    elementKey = TryParseObjectKey(elementKeyText);
                }

                // Opens or activates the element using the local path or download URL, the parsed
                // keys and the module label.
                OpenOrActivateElement(hostName, user, localPath, downloadUrl, topLevelPresenter, moduleKey, elementKey, moduleLabel);
                return Result.StayOpen;
            }
        }
    }
}

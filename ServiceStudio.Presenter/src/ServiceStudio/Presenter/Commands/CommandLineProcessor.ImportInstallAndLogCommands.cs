/*
 * Defines command-line switches as nested CommandBase subclasses: importing CSS into a theme,
 * printing install info, installing applications and sample apps, exporting and importing language
 * resources, turning on trace logging, and logging in. Each class declares its switch, usage text,
 * accepted argument counts and whether it is debug-only. Execute receives the arguments and a
 * PresenterFactory, which it invokes with an AutoLoginType to get the top-level presenter. It
 * returns StayOpen to keep the application running, or ExitWithSuccess for one-shot console runs.
 * The language-resource commands run without a window: they stop settings from being saved, load
 * the eSpace into a MockAggregatorPresenter, do their work inside Command.Execute and dispose the
 * eSpace in a finally block.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.ExtendedLoginInfo;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Editors;
using ServiceStudio.Presenter.Login;
using ServiceStudio.UserSettings;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Login;
using BridaNia.FrameworkExtensions;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using Password = BridaNia.Communication.Identity.Login.Password;

namespace ServiceStudio.Presenter.Commands
{
    public static partial class CommandLineProcessor
    {
        #region [ Auto Import Theme from CSS ]
        /// <summary>
        /// Replaces the stylesheet of the theme that owns the element open in the active editor
        /// with CSS text read from a URL.
        /// </summary>
        private class ImportCssCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.ImportCSSIntoActiveTheme; }
            }

            public override bool IsDebugOnly
            {
                get { return false; }
            }

            public override string CommandName
            {
                get { return "url"; }
            }

            /// <summary>
            /// Exactly one argument, the CSS URL.
            /// </summary>
            public override int[] ArgumentCounts
            {
                get { return new[] { 1 }; }
            }

            public override bool AllowProcessRecycle
            {
                get { return true; }
            }

            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            public override Result Execute(String[] args, PresenterFactory getTopLevelPresenter)
            {
                var cssPath = args[0];
                // AutoLoginType.None means no login is attempted. The "as" cast yields null when
                // the presenter is not an aggregator, and that case gets the same error as a
                // missing eSpace or editor.
                IAggregatorPresenter aggregatorPresenter = getTopLevelPresenter.Invoke(AutoLoginType.None) as IAggregatorPresenter;
                if (aggregatorPresenter == null || aggregatorPresenter.ActiveESpace == null || aggregatorPresenter.ActiveEditor == null)
                    throw new Exception("You need to open the eSpace and select the theme in order to import the css file");
                string cssData = "";
                // A malformed URI makes new Uri throw, and a read can fail. Both cases are
                // rethrown as one exception naming the path, and the original exception is
                // dropped.
                try
                {
                    cssData = CommunicationUtils.ReadData(new Uri(cssPath), null);
                }
                catch (Exception)
                {
                    throw new Exception("Could not open " + cssPath);
                }
                ITheme theActiveThemeToUpdateFromURL = null;
                IEditorPresenter be = aggregatorPresenter.ActiveEditor;

                if (be.ObjectInEdition == null)
                    throw new Exception("No item selected");
                // The theme is taken as the parent of the object being edited, so this works only
                // when an element whose parent is a theme is open in the editor.
                theActiveThemeToUpdateFromURL = be.ObjectInEdition.GetParent() as ITheme;

                if (theActiveThemeToUpdateFromURL == null)
                    throw new Exception("No item selected");

                // Themes that are top-level reference elements are rejected before any change is
                // made.
                if (theActiveThemeToUpdateFromURL is ITopLevelReferenceElement)
                    throw new Exception("You can't import CSS file into a reference use this command into the themeURL");

                // The assignment is made through Command.Execute with the aggregator's presenter
                // context rather than directly on the model.
                ServiceStudio.Commands.Command.Execute(aggregatorPresenter.GetPresenterContext(), "CssImporter.ImportCSS", () =>
                {
                    theActiveThemeToUpdateFromURL.StyleSheet.EffectiveValue = cssData;
                });
                return Result.StayOpen;
            }
        }
        #endregion

        #region [ Debug Info ]
        /// <summary>
        /// Writes a JSON object of installation IDs, the Service Studio and kernel versions, the
        /// auto-update flag and proxy settings to standard output, then exits.
        /// </summary>
        private sealed class InfoCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.Info; }
            }


            /// <summary>
            /// The empty name means this switch shows no argument usage. ArgumentCounts is not
            /// overridden here, so the base class value applies.
            /// </summary>
            public override string CommandName
            {
                get { return String.Empty; }
            }

            public override bool IsDebugOnly
            {
                get { return false; }
            }

            public override Result Execute(string[] args, PresenterFactory getTopLevelPresenter)
            {
                Newtonsoft.Json.Linq.JObject debugInfoJson = new Newtonsoft.Json.Linq.JObject();
                debugInfoJson.Add("ServiceStudioId", BridaNiaInstallation.ServiceStudioId);
                debugInfoJson.Add("InstallerId", BridaNiaInstallation.InstallerId);
                debugInfoJson.Add("ServiceStudioVersion", Versioning.Version.VersionString());
                debugInfoJson.Add("KernelVersion", BridaNia.MetaModel.LastUpgradeVersion.Value.VersionString());
                debugInfoJson.Add("IsAutoUpdateEnabled", UserSettings.Settings.Instance.Global.AutoUpdateEnabled);
                debugInfoJson.Add("FeatureToggleEnabled", true);
                debugInfoJson.Add("USE_PROXY_AUTHENTICATION", UserSettings.Settings.Instance.UseProxyAuthentication);
                debugInfoJson.Add("PROXY_USER_NAME", UserSettings.Settings.Instance.ProxyUserName);
                debugInfoJson.Add("PROXY_PASSWORD", UserSettings.Settings.Instance.ProxyPassword.EncryptedValue);

                // Console.WriteLine calls JObject.ToString, which prints the object as indented
                // JSON.
                Console.WriteLine(debugInfoJson);
                return Result.ExitWithSuccess;
            }
        }

        #endregion

        #region [ Install Application ]

        /// <summary>
        /// Installs an application from a URL, logging in first if needed.
        /// </summary>
        [DoNotObfuscateType]
        // This class is internal because it has to be used via reflection
        internal sealed class InstallApplicationCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.InstallApplication; }
            }

            public override string CommandName
            {
                get { return "url"; }
            }

            public override int[] ArgumentCounts
            {
                get { return new[] { 1 }; }
            }

            public override bool IsDebugOnly
            {
                get { return false; }
            }

            public override bool AllowProcessRecycle
            {
                get { return true; }
            }

            public override Result Execute(String[] args, PresenterFactory getTopLevelPresenter)
            {
                string url = args[0];

                // Synchronous auto-login is requested, so the presenter may already be logged in
                // before PublishFromCommandLine checks IsLoggedIn.
                ITopLevelPresenter topLevelPresenter = getTopLevelPresenter.Invoke(AutoLoginType.Synchronous);
                PublishFromCommandLine(url, topLevelPresenter);

                return Result.StayOpen;
            }

            /// <summary>
            /// Is public static so the same publish flow can be called with an existing presenter.
            /// If the user is not logged in, the login dialog is shown; if that dialog returns
            /// false, nothing is published and no error is raised.
            /// </summary>
            public static void PublishFromCommandLine(string url, ITopLevelPresenter topLevelPresenter)
            {
                if (!topLevelPresenter.ServerCommunicationsProvider.IsLoggedIn)
                {
                    if (!topLevelPresenter.ShowLoginDialog())
                        return;
                }

                // Publishing runs against the server page presenter of the window that owns the
                // given presenter, not against the presenter passed in.
                topLevelPresenter = topLevelPresenter.GetOwnerAggregatorWindow().ServerPagePresenter;
                ApplicationCommands.PublishApplication(topLevelPresenter, url, ApplicationInstallationSource.FromCommandLine);
            }
        }

        #endregion

        #region [ Install Sample App ]

        /// <summary>
        /// Installs a named sample app from Forge using a key token, in the background, after
        /// making sure the user is logged in.
        /// </summary>
        internal sealed class InstallSampleAppCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.InstallSampleApp; }
            }

            public override string CommandName
            {
                get { return "sampleAppName anonymousKey"; }
            }

            public override int[] ArgumentCounts
            {
                get { return new[] { 2 }; }
            }

            public override bool IsDebugOnly
            {
                get { return false; }
            }

            public override bool AllowProcessRecycle
            {
                get { return true; }
            }

            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            public override Result Execute(String[] args, PresenterFactory getTopLevelPresenter)
            {
                string sampleAppName = args[0];
                // Each '+' in the token becomes a space, so "ab+cd" is passed on as "ab cd".
                string keyToken = args[1].Replace('+', ' ');
                ITopLevelPresenter topLevelPresenter = getTopLevelPresenter.Invoke(AutoLoginType.Synchronous);
                // The install runs on the task runner, so Execute returns StayOpen without waiting
                // for it to finish.
                TaskRunnerProvider.Instance.Run(() => InstallSampleApp(topLevelPresenter, sampleAppName, keyToken));

                return Result.StayOpen;
            }

            public static void InstallSampleApp(ITopLevelPresenter topLevelPresenter, string sampleAppName, string keyToken)
            {
                // Exceptions thrown inside the action are handled silently and reported under the
                // command's class name with ExceptionType.Presentation, so they do not reach the
                // task runner.
                ExecutionExtensions.ExecuteWithSilentErrorHandling(
                    ServiceStudio.CrashAPI.Safe.Action(() =>
                    {
                        if (!topLevelPresenter.ServerCommunicationsProvider.IsLoggedIn)
                        {
                            if (!topLevelPresenter.ShowLoginDialog())
                                return;
                        }

                        var plugin = PluginProvider.GetEditor<ServiceStudio.PluginAPI.Editors.ApplicationInfo, ServiceStudio.PluginAPI.Editors.ApplicationInfoEditorContext>();
                        // Any open application-info editor dialog is closed before the sample-app
                        // install starts; the null-conditional call skips this when no editor is
                        // returned.
                        plugin?.CloseDialog();
                        topLevelPresenter.GetOwnerAggregatorWindow().ServerPagePresenter.InstallSampleAppFromForge(sampleAppName, keyToken, null);
                    }),
                nameof(InstallSampleAppCommand),
                ExceptionType.Presentation, null, null);
            }
        }
        #endregion


        #region [ Export Language Resources ]
        /// <summary>
        /// Exports the text resources of an eSpace file for all its locales to a resources file,
        /// then exits.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private class ExportLanguageResourcesCommand : CommandBase
        {       
            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.ExportLanguageResources; }
            }

            public override string CommandName
            {
                get { return "SUBSWITCH path-to-esp [path-to-output-log-file]"; }
            }

            public override bool IsDebugOnly
            {
                get { return true; }
            }

            public override int[] ArgumentCounts
            {
                // Three or four arguments: the eSpace path, an output prefix, a resources suffix
                // and an optional log file.
                get { return new[] { 3, 4 }; }
            }

            public override bool RequiresLoadOfAllModelFeatures
            {
                get { return true; }
            }

            public override Result Execute(string[] args, PresenterFactory getTopLevelPresenter)
            {
                // Settings are reset to defaults and never saved, so this batch run does not
                // change the user's stored settings.
                Settings.Instance.DisableSaveAndSetDefaults();
                Settings.Instance.AutoSaveEnabled = false;

                string path = args[0];
                string outputPrefix = args[1];
                string resourcesSuffix = args[2];

                // Messages go to the console. When a fourth argument is present they also go to
                // that file.
                AbstractMessagesProvider.Instance.RedirectOutputToConsole();

                if (args.Length == 4)
                    AbstractMessagesProvider.Instance.SetOutputFile(args[3], false);

                // The mock aggregator provides the presenter context that loading and
                // Command.Execute need in this windowless run.
                MockAggregatorPresenter mockAggregator = new MockAggregatorPresenter(null, null, true, null, null, false);

                // The eSpace is loaded through LoadSpaceWithUpgrade, while the import command uses
                // LoadSpace. The finally block below disposes it whether or not the export
                // succeeds.
                var esFile = LoadSpaceWithUpgrade(mockAggregator, path, null);
                try
                {
                    CultureInfo[] cultures;

                    // With no locales, an empty culture array is passed to Export. Otherwise
                    // cultures are sorted by name, so locales pt-PT and en-US are exported as
                    // en-US, then pt-PT.
                    if (esFile.Locales.IsEmpty())
                    {
                        cultures = Array.Empty<CultureInfo>();
                    }
                    else
                    {
                        // Export cultures for all locales
                        cultures = esFile.Locales.Select(x => x.Culture).OrderBy(a => a.Name).ToArray();
                    }

                    // The handler is picked from a file name built from the prefix, a looked-up
                    // string, the eSpace name, another looked-up string and the suffix.
                    ITextResourcesHandler handler = TextResourcesHandler.GetHandler(outputPrefix + StringResources.LookupString(231828) + esFile.Name + StringResources.LookupString(231850) + resourcesSuffix);

                    Command.Execute(mockAggregator.GetPresenterContext(), StringResources.LookupString(231847), () =>
                                                                                                                           {
                                                                                                                               // The export only reads the eSpace; the file is not
                                                                                                                               // saved afterwards.
                                                                                                                               handler.Export(mockAggregator, esFile, cultures, outputPrefix);
                                                                                                                           });
                }
                finally
                {
                    ((IDisposable)esFile)?.Dispose();
                }

                return Result.ExitWithSuccess;
            }
        }

        #endregion

        #region [ Import Language Resources ]

        /// <summary>
        /// Imports text resources from a file into an eSpace and saves the eSpace back to the same
        /// path, then exits.
        /// </summary>
        private class ImportLanguageResourcesCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.ImportLanguageResources; }
            }

            public override bool IsDebugOnly
            {
                get { return true; }
            }

            public override string CommandName
            {
                get { return "SUBSWITCH path-to-esp [path-to-output-log-file]"; }
            }

            public override int[] ArgumentCounts
            {
                // Two or three arguments: the eSpace path, the resources path and an optional log
                // file.
                get { return new[] { 2, 3 }; }
            }

            public override bool RequiresLoadOfAllModelFeatures
            {
                get { return true; }
            }

            [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
            public override Result Execute(string[] args, PresenterFactory getTopLevelPresenter)
            {
                string esFile = args[0];
                var resourcesPath = args[1];

                Settings.Instance.DisableSaveAndSetDefaults();

                Settings.Instance.AutoSaveEnabled = false;

                AbstractMessagesProvider.Instance.RedirectOutputToConsole();

                if (args.Length == 3)
                    AbstractMessagesProvider.Instance.SetOutputFile(args[2], false);

                MockAggregatorPresenter mockAggregator = new MockAggregatorPresenter(null, null, true, null, null, false);

                // Loaded without the upgrade step used by the export command.
                ESpace space = LoadSpace(mockAggregator, esFile, null);

                try
                {
                    // Unlike the export, the handler is picked directly from the resources path
                    // given on the command line.
                    ITextResourcesHandler handler = TextResourcesHandler.GetHandler(resourcesPath);

                    Command.Execute(mockAggregator.GetPresenterContext(), StringResources.LookupString(231430),
                        () =>
                        {
                            handler.Import(mockAggregator, space, resourcesPath);
                        }
                    );

                    // The save overwrites the input file and runs only if Import did not throw.
                    // The eSpace is disposed in either case.
                    space.Save(esFile);
                }
                finally
                {
                    if (space != null)
                        ((IDisposable)space).Dispose();
                }

                return Result.ExitWithSuccess;
            }
        }

        #endregion

        #region [ Log ]
        /// <summary>
        /// Turns on verbose tracing and adds a trace listener file, keeping the settings so the
        /// application continues with logging active.
        /// </summary>
        private class LogCommand : CommandBase
        {
            private const string SwitchesFlag = "-switches";

            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.Log; }
            }

            public override string CommandName
            {
                get { return "traceLevels [--trace-level=verbose] [filename]"; }
            }

            public override bool IsDebugOnly
            {
                get { return false; }
            }

            public override int[] ArgumentCounts
            {
                // Accepts no arguments or two.
                get { return new[] {0, 2}; }
            }


            public override Result Execute(String[] args, PresenterFactory getTopLevelPresenter)
            {
                // The listener file is always this fixed name under the resources directory; no
                // argument changes it.
                string oldLogFile = Path.Combine(RuntimeImplementation.Instance.GetResourcesDirectory(true), StringResources.LookupString(231500));

                //Support for /Log(.. -switches)
                bool hasSwitchOnColloned = args.Contains(SwitchesFlag);

                string sSwitches = "TraceAndDebug";

                if (hasSwitchOnColloned)
                {
                    sSwitches = args[1];
                }
                string sFile = oldLogFile;

                // The values are stored in user settings first and then read back. The switch list
                // is split on commas to set verbose levels, then the listener file is added.
                UserSettings.Settings.Instance.SystemDiagnosticsSwitches = sSwitches;
                UserSettings.Settings.Instance.SystemDiagnosticsListenerFile = sFile;
                OSTraceSwitch.SetTraceLevelToVerbose(UserSettings.Settings.Instance.SystemDiagnosticsSwitches.SafeSplit(','));

                OSTraceSwitch.AddSystemDiagnosticsListenerFile(UserSettings.Settings.Instance.SystemDiagnosticsListenerFile);

                return Result.StayOpen;
            }
        }
        #endregion

        #region [ LogPerf ]
        private partial class LogPerfCommand : CommandBase
        {
            private StreamWriter LogWriter;

            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.LogPerf; }
            }

            public override string CommandName
            {
                get { return "path-to-logfile [--sensitivity] [--start auto/disabled]"; }
            }

            public override int[] ArgumentCounts
            {
                // Accepts three or six arguments.
                get { return new[] { 3, 6 }; }
            }

            public override bool IsDebugOnly
            {
                // Debug-only status follows the runtime's DebugMode instead of being a constant.
                get { return Runtime.Instance.DebugMode; }
            }
        }
        #endregion

        #region [ LogIn ]
        /// <summary>
        /// Logs in to a host with a user name and an optional password, then may start the guided
        /// tour and saves settings.
        /// </summary>
        private sealed class LoginCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.Login; }
            }

            public override string CommandName
            {
                get { return "hostUrl user [password]"; }
            }

            public override bool IsDebugOnly
            {
                get { return false; }
            }

            public override int[] ArgumentCounts
            {
                get { return new[] { 2, 3 }; }
            }

            public override bool AllowProcessRecycle
            {
                get { return true; }
            }

            public override Result Execute(String[] args, PresenterFactory getTopLevelPresenter)
            {
                string hostUrl = args[0];
                string user = args[1];

                // No auto-login is requested, because this command performs the login itself.
                ITopLevelPresenter topLevelPresenter = getTopLevelPresenter.Invoke(AutoLoginType.None);

                IExtendedLoginInfo loginToUse;

                // With a password, the login info carries it. Without one, only host and user are
                // given. In both cases LoginService.GetLoginToUse decides which login info is
                // actually used.
                if (args.Length == 3)
                {
                    string password = args[2];

                    ExtendedLoginInfoWithPassword extLogin = new ExtendedLoginInfoWithPassword()
                    {
                        HostInfo = HostInfo.GetHostInfo(hostUrl),
                        UserName = user,
                        Password = new Password(password),
                    };

                    loginToUse = topLevelPresenter.LoginService.GetLoginToUse(topLevelPresenter, extLogin);
                }
                else
                {
                    loginToUse = topLevelPresenter.LoginService.GetLoginToUse(topLevelPresenter, new DefaultExtendedLoginInfo()
                    {
                        HostInfo = HostInfo.GetHostInfo(hostUrl),
                        UserName = user
                    });
                }

                // On a successful login, the guided tour is tried on the task runner, passing
                // whether this is the first session.
                if (ServerOperations.Login(topLevelPresenter, loginToUse, null, null, default(Icon)))
                {
                    TaskRunnerProvider.Instance.Run(() => GuidedTourControllerWrapper.TryStartTourForSession(topLevelPresenter, Runtime.Instance.IsFirstSession));
                }

                // Settings are saved whether or not the login succeeded.
                Settings.Instance.Save(true);
                return Result.StayOpen;
            }
        }
        #endregion
    }
}

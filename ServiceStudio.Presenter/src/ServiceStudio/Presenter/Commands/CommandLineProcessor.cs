/*
 * Turns command-line arguments into actions for the presenter and reports the outcome as a Result.
 * RunCommandLine records telemetry with masked arguments. A lone argument that is not a switch is
 * opened or published as a file. Anything else goes to RunCommandOrReportInvalid, where
 * FindCommand matches the first argument's switch against the commands that EnumerateCommands
 * builds from this class's non-public nested types plus RegisteredCommandTypes. A type registered
 * through RegisterCommandType is only seen by lookups made after the call. The remaining helpers
 * handle login, polling a server process and building argument arrays, and two nested commands
 * handle native builds and authentication redirects.
 */
using BridaNia.Internal.Db;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.CrashAPI;
using BridaNia.Telemetry;
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.AI;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Login;
using ServiceStudio.ServerCommunications;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System;
using System.Diagnostics;
using System.Threading;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Login;
using BridaNia.Model.Concurrency;
using BridaNia.ObjectKeys;
using Password = BridaNia.Communication.Identity.Login.Password;
using ExtendedLoginInfo = ServiceStudio.Common.ExtendedLoginInfo;
namespace ServiceStudio.Presenter.Commands;

public static partial class CommandLineProcessor
{
    // chosen: the tree holds no value for this (argument names as MaskSensitiveArguments' example writes
    // them, lower case; telemetry names as the members read)
    private const string CMD_ARGUMENT_USER = "/user";
    /// <summary>
    /// These are compared with lower-cased arguments in MaskSensitiveArguments, so "/Password" and
    /// "/PASSWORD" also cause the following value to be masked.
    /// </summary>
    private const string CMD_ARGUMENT_PASSWORD = "/password";
    private const string CMD_ARGUMENT_ENVIRONMENT_KEY = "/environmentkey";

    /// <summary>Names of the arguments that follow a switch.</summary>
    private static class CommandLineArguments
    {
        public const string LOGIN_URL = "/url";
        /// <summary>
        /// This reuses the user constant, so a value written after this name is hidden wherever
        /// masked argument lists are logged or shown.
        /// </summary>
        public const string LOGIN_USER_NAME = CMD_ARGUMENT_USER;
    }

    /// <summary>Telemetry of a start from the command line.</summary>
    private static class TelemetryActionTypes
    {
        /// <summary>
        /// This is the action name passed to SSTelemetry.SystemEvent.Generic by RunCommandLine for
        /// every call that has at least one argument.
        /// </summary>
        public const string ExternalApplicationStartup = "ExternalApplicationStartup";
    }

    /// <summary>
    /// These are the keys under which RunCommandLine stores the argument count and the single
    /// masked, space-joined argument line.
    /// </summary>
    private static class ApplicationStartupDataKeys
    {
        public const string AmountOfArguments = "AmountOfArguments";
        public const string CommandLineArguments = "CommandLineArguments";
    }

    /// <summary>
    /// Marks the one constructor of a command that is used when async execution is preferred.
    /// EnumerateCommands picks the constructor without this attribute otherwise.
    /// </summary>
    [AttributeUsage(AttributeTargets.Constructor)]
    sealed class CommandConstructorAttribute : Attribute
    {
    }

    /// <summary>
    /// WaitForServerReady polls the server process for at most 300 seconds, five minutes, before it
    /// throws a TimeoutException.
    /// </summary>
    private const int DefaultTimeoutSeconds = 300;

    /// <summary>
    /// These are command types outside this class. EnumerateCommands merges them with the nested
    /// types, and Distinct means a type registered twice still yields one command.
    /// </summary>
    private static readonly List<System.Type> RegisteredCommandTypes = new List<System.Type>();

    internal static void RegisterCommandType(System.Type commandType)
    {
        // Only CommandBase subtypes are accepted. EnumerateCommands also filters by CommandBase,
        // so a non-command type would never be instantiated there.
        DebugExtensions.MustBeTrue(typeof (CommandBase).IsAssignableFrom(commandType));
        RegisteredCommandTypes.Add(commandType);
    }

    /// <summary>
    /// A new instance of every concrete command is built each time the sequence is enumerated.
    /// Because Select is lazy, FindCommand's FirstOrDefault stops constructing once the matching
    /// command is found.
    /// </summary>
    private static IEnumerable<CommandBase> EnumerateCommands(bool preferAsyncExecution)
    {
        // BindingFlags.NonPublic returns only non-public nested types, so BuildNativeCommand
        // (internal) and AuthCommand (private) are found. A public nested command would be found
        // only through RegisterCommandType. Abstract types are excluded.
        IEnumerable<Type> nestedCommands = typeof (CommandLineProcessor)
                                           .GetNestedTypes(BindingFlags.NonPublic)
                                           .Concat(RegisteredCommandTypes)
                                           .Where(type => typeof (CommandBase).IsAssignableFrom(type) && !type.IsAbstract)
                                           .Distinct();
        return nestedCommands.Select(commandType =>
        {
          // Instance constructors only: a static field initializer adds a type initializer. A command
          // with a single constructor uses it in both modes.
          var constructors = commandType.GetTypeInfo().DeclaredConstructors.Where(ctorInfo => !ctorInfo.IsStatic).ToArray();
          // With preferAsyncExecution true, the constructor carrying CommandConstructorAttribute
          // is chosen; with false, one without it. For example, a command with an attributed and a
          // plain constructor gets the plain one when the flag is false. If nothing matches,
          // Single requires exactly one instance constructor and throws otherwise.
          ConstructorInfo constructorInfoBasedOnPublishMechanism = constructors.FirstOrDefault(ctorInfo => (ctorInfo.GetCustomAttribute<CommandConstructorAttribute>() != null) == preferAsyncExecution) ?? constructors.Single();

          // A [CommandConstructor] takes the flag of LoadingCommandBase (isRecyclable): a command run in
          // a recycled window runs asynchronously there.
          return (CommandBase)constructorInfoBasedOnPublishMechanism.Invoke(constructorInfoBasedOnPublishMechanism.GetParameters().Length == 0 ? null : new object[] { preferAsyncExecution });
        });
    }
    /// <summary>
    /// Get Command Line command to execute, according to command line arguments
    /// </summary>
    /// <param name="commandLineArgs">Array of command line arguments</param>
    /// <param name="validNumberOfArgs">True if valid number of arguments are specified for matched command line switch (e.g. if command line switch is ""-install", accompagning arguments length must be 4 )</param>
    /// <returns>Return command line command to execute or null if not found</returns>
    public static ICommandLineCommand GetCommand(string[] commandLineArgs, bool preferAsyncExecution, out bool validNumberOfArgs)
    {
        // This returns the CommandBase found by FindCommand, typed as ICommandLineCommand.
        // validNumberOfArgs is meaningful only when the result is not null.
        return FindCommand(commandLineArgs, preferAsyncExecution, out validNumberOfArgs);
    }

    private static CommandBase FindCommand(string[] commandLineArgs, bool preferAsyncExecution, out bool validNumberOfArgs)
    {
        // validNumberOfArgs stays false on every early null return below.
        validNumberOfArgs = false;
        if (commandLineArgs.Length < 1) return null;
        // The first argument must parse as a CommandLineSwitch. Otherwise no command is looked up
        // at all.
        if (!CommandLineSwitchExtensions.TryParse(commandLineArgs[0], out CommandLineSwitch commandLineSwitch)) return null;
        var command = EnumerateCommands(preferAsyncExecution).FirstOrDefault(cmd => commandLineSwitch == cmd.CommandSwitch);
        if (command == null) return null;
        // The switch itself is not counted. For example, a switch followed by two key=value pairs
        // gives 2, which is in AuthCommand's list, while a single pair gives 1, which is not.
        validNumberOfArgs = (commandLineArgs.Length-1).IsOneOf(command.ArgumentCounts);
        return command;
    }

    /// <summary>
    /// executionMode is passed on as preferAsyncExecution, so it decides which constructor each
    /// command is built with.
    /// </summary>
    internal static CommandLineProcessor.Result RunCommandLine(string[] args, PresenterFactory presenterFactory, bool executionMode)
    {
        if (args.Length == 0)
        {
            // With no arguments, nothing runs and no telemetry event is sent.
            return Result.StayOpen;
        }

        // Masking happens before the telemetry call, so values after the user, password and
        // environment-key switches are never recorded.
        string message = MaskSensitiveArguments(args).StrCat(" ");

        string commandType = null;
        string commandInitTime = null;
        string commandExecutionTime = null;
        var parameters = new TelemetryParameters();
        parameters.Add(ApplicationStartupDataKeys.AmountOfArguments, args.Count());
        parameters.Add(ApplicationStartupDataKeys.CommandLineArguments, message);
        // The three command fields are still null here. The event's content is the argument count
        // and the masked line in parameters.
        Telemetry.SSTelemetry.SystemEvent.Generic(TelemetryActionTypes.ExternalApplicationStartup, commandType, commandInitTime, commandExecutionTime, parameters);

        // Two or more arguments, or any argument starting with "-", go to command lookup. A lone
        // "-" argument that matches no command ends in the invalid-arguments message.
        if (args.Length == 1 && !args[0].StartsWith("-")) // If there's only one parameter and it's not a command line switch
        {
            var topLevelPresenter = presenterFactory(AutoLoginType.Synchronous);

            // ToLower makes the extension check case-insensitive, so "App.OPACK" is published
            // rather than opened.
            if (args[0].ToLower().EndsWith(".opack"))
            {
                ApplicationCommands.PublishApplication(topLevelPresenter, args[0].ToString(), ApplicationInstallationSource.FromCommandLine);
            }
            else
            {
                // The single argument is passed as both the path and the target. The returned
                // presenter is not used here.
                OpenAggregatorPresenter(topLevelPresenter, args[0], args[0], false);
            }

            return Result.StayOpen;
        }

        return RunCommandOrReportInvalid(args, presenterFactory, executionMode);
    }

    private static Result RunCommandOrReportInvalid(string[] args, PresenterFactory presenterFactory, bool executionMode)
    {
        var command = FindCommand(args, executionMode, out var validNumberOfArgs);
        if (command != null)
        {
            try
            {
                Exception exceptionFromCommandLine = null;
                // The handler keeps only the most recent exception reported through the runtime
                // while the command runs. Returning true is the handler's answer to the event.
                Func<Exception, global::ServiceStudio.CrashAPI.ExceptionType, string, bool> storeExceptionFromCommandLine = (exception, exceptionType, details) =>
                {
                    exceptionFromCommandLine = exception;
                    return true;
                };
                // The subscription is removed in the finally block, so handlers do not pile up
                // across repeated command-line runs.
                RuntimeImplementation.Instance.ExceptionOccurred += storeExceptionFromCommandLine;
                try
                {
                    if (validNumberOfArgs)
                    {
                        var result = command.Execute(args.Skip(1).ToArray(), presenterFactory);
                        // ExitWithInvalidArguments leaves the try and falls through to the full
                        // list of valid switches below, just like an unknown switch.
                        if (result != Result.ExitWithInvalidArguments)
                        {
                            // A command that asks to stay open but had an exception reported
                            // during its run is turned into ExitWithFailure by the catch below.
                            // Exit results are returned as they are, even when an exception was
                            // captured.
                            if (result == Result.StayOpen && exceptionFromCommandLine != null)
                                throw exceptionFromCommandLine;
                            return result;
                        }
                    }
                    else
                    {
                        // For a wrong argument count, the message names only the matched command's
                        // switch and name, not every switch.
                        Runtime.Instance.ShowMessage(null, PresenterMessageId.CommandLineModeInvalidArguments, MaskSensitiveArguments(args).StrCat(" "), CommandLineSwitchExtensions.ToSwitchString(command.CommandSwitch) + " " + command.CommandName);
                        return Result.ExitWithFailure;
                    }
                }
                finally
                {
                    RuntimeImplementation.Instance.ExceptionOccurred -= storeExceptionFromCommandLine;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the command or the rethrow above is logged. The message box
                // is skipped under unit tests, but the result is still ExitWithFailure.
                Providers.Instance.GetGeneralLogger().LogException(ex);
                if (!ServiceStudio.Runtime.Instance.RunningUnitTests)
                {
                    Runtime.Instance.ShowMessage(null, PresenterMessageId.CommandLineModeGenericError, ex.Message, ex.GetStackTrace());
                }

                return Result.ExitWithFailure;
            }
        }

        // Commands with ForceExecute set, such as AuthCommand, are left out of the help list.
        // Enumerating here constructs every command again.
        var validSwitches = CommandLineProcessor.EnumerateCommands(executionMode).Where(cmd => !cmd.ForceExecute).Select(cmd => CommandLineSwitchExtensions.ToSwitchString(cmd.CommandSwitch) + ' ' + cmd.CommandName);

        // DownloadAndOpen is added by hand with a "/<URL>" placeholder. DebugOutput is listed only
        // in debug mode.
        validSwitches = validSwitches.Concat(new[] { CommandLineSwitchExtensions.ToSwitchString(CommandLineSwitch.DownloadAndOpen) + ' ' + "/<URL>" });
        if (Runtime.Instance.DebugMode)
        {
            validSwitches = validSwitches.Concat(new[] { CommandLineSwitchExtensions.ToSwitchString(CommandLineSwitch.DebugOutput) });
        }

        // Entries are sorted by their text and joined one per line in the message.
        validSwitches = validSwitches.OrderBy(@switch => @switch);
        Runtime.Instance.ShowMessage(null, PresenterMessageId.CommandLineModeInvalidArguments, MaskSensitiveArguments(args).StrCat(" "), validSwitches.StrCat(Environment.NewLine));
        return Result.ExitWithFailure;
    }

    private static void WaitForServerReady(IAggregatorPresenter aggregator)
    {
        WaitForServerStart(aggregator, DefaultTimeoutSeconds);
    }

    /// <summary>
    /// The loop runs while IsServerProcessActive is true and the deadline has not passed, checking
    /// every 500 ms. For 300 seconds that is about 600 checks. A final check after the loop throws
    /// if the process is still active.
    /// </summary>
    private static void WaitForServerStart(IAggregatorPresenter aggregator, int timeoutInSeconds)
    {
        DateTime start = DateTime.Now;
        DateTime end = start.AddSeconds(timeoutInSeconds);
        while (ServerProcess.IsServerProcessActive(aggregator) && DateTime.Now <= end)
        {
            const int sleepTimeInMillisecondsBetweenTries = 500;
            Thread.Sleep(sleepTimeInMillisecondsBetweenTries);
        }

        if (ServerProcess.IsServerProcessActive(aggregator))
        {
            throw new TimeoutException("Unable to access the server process because it's being used by another one.");
        }
    }

    /// <summary>
    /// This builds login info through CreateLoginInfo and passes the optional first name, last name
    /// and icon to ServerOperations.Login, returning its success flag.
    /// </summary>
    private static bool LoginWithCredentials(ITopLevelPresenter presenter, string target, string username, string password, bool passwordIsEncryptedForWebServiceRequest, string firstName = null, string lastName = null, Icon icon = default(Icon))
    {
        IExtendedLoginInfo loginInfo = CreateLoginInfo(target, username, password, passwordIsEncryptedForWebServiceRequest);
        return ServerOperations.Login(presenter, loginInfo, firstName, lastName, icon);
    }

    private static IExtendedLoginInfo CreateLoginInfo(string target, string username, string password, bool passwordIsEncryptedForWebServiceRequest)
    {
        IExtendedLoginInfo extendedLoginInfo;
        // The target is sanitized by HostInfoUtils before the host info is built. TryLogin2 does
        // not do this.
        var hostInfo = HostInfo.GetHostInfo(HostInfoUtils.SanitizeHostname(target));
        // An empty password yields login info with no password, so the encryption flag is dropped.
        // Otherwise the password is wrapped and the flag is kept.
        if (StringUtils.IsEmpty(password))
        {
            extendedLoginInfo = new DefaultExtendedLoginInfo
            {
                HostInfo = hostInfo,
                UserName = username
            };
        }
        else
        {
            extendedLoginInfo = new ExtendedLoginInfo.ExtendedLoginInfoWithPassword
            {
                HostInfo = hostInfo,
                UserName = username,
                Password = new Password(password),
                PasswordIsEncryptedForWebServiceRequest = passwordIsEncryptedForWebServiceRequest
            };
        }

        return extendedLoginInfo;
    }

    /// <summary>
    /// This throws a plain Exception naming the target when the silent login returns false.
    /// </summary>
    private static void LoginOrThrow(ITopLevelPresenter presenter, string target, string username, string password, bool allowUntrustedCertificates = false)
    {
        if (TryLogin2(presenter, target, username, password, allowUntrustedCertificates))
        {
            return;
        }

        throw new Exception("Could not login to the server: " + target);
    }

    private static bool TryLogin2(ITopLevelPresenter presenter, string target, string username, string password, bool allowUntrustedCertificates = false)
    {
        // Unlike CreateLoginInfo, the password is always wrapped, even when empty, and the target
        // is used without sanitizing.
        var loginInfo = new ExtendedLoginInfo.ExtendedLoginInfoWithPassword
        {
            HostInfo = HostInfo.GetHostInfo(target),
            UserName = username,
            Password = new Password(password)
        };

        // Silent login shows no dialog. Untrusted certificates are accepted only when the caller
        // asks for it.
        LoginOptions optionsSilent = new LoginOptions{Silent = true, AllowUntrustedCertificates = allowUntrustedCertificates};


        // CancellationToken.None means the login cannot be cancelled from here.
        return presenter.LoginService.TryLogin(presenter, loginInfo, optionsSilent, CancellationToken.None);
    }


    /// <summary>
    /// The mock aggregator is passed both as the target and as the argument of the publish command.
    /// The method then waits, for as long as the user setting's long server timeout allows, until
    /// the server process is no longer active.
    /// </summary>
    private static void RunPublishCommand(MockAggregatorPresenter mockAggregator)
    {
        AutoRegistryCommand<PublishFromCommandLine, IAggregatorPresenter, AnyRuntimeApplier>.Instance.Execute(mockAggregator, mockAggregator);
        WaitForServerStart(mockAggregator, ServiceStudio.UserSettings.Settings.Instance.ServerCommunicationLongTimeoutInSeconds);
    }

    private static IAggregatorPresenter OpenAggregatorPresenter(ITopLevelPresenter presenter, string path, string target, bool allowExternalAppCommunication)
    {
        // This returns the presenter produced by ESpaceLoader with fixed flags.
        // allowExternalAppCommunication is passed through unchanged.
        return ESpaceLoader.LoadAndOpenESpaceAsync(presenter, path, target, false, allowExternalAppCommunication, null, null, string.Empty, false, true, false, null, false);
    }

    /// <summary>
    /// The output has the same length as the input. Each argument right after a user, password or
    /// environment-key switch becomes "****", and the switch itself is kept. For example,
    /// ["/User","bob","/url","h"] becomes ["/User","****","/url","h"].
    /// </summary>
    internal static string[] MaskSensitiveArguments(string[] commandLineArgs)
    {
        var commandLineArgsAnonymized = new string[commandLineArgs.Length];

        var lastPasswordSwitchIdentified = false;
        var lastUserSwitchIdentified = false;
        var lastEnvironmentKeySwitchIdentified = false;

        for (int i = 0; i < commandLineArgs.Length; i++)
        {
            var currentArg = commandLineArgs[i];

            // A set flag means the previous argument was a sensitive switch. With
            // "/user","/password","pw", both "/password" and "pw" are masked, because each switch
            // sets its own flag and only a non-switch clears them.
            if (lastPasswordSwitchIdentified || lastUserSwitchIdentified || lastEnvironmentKeySwitchIdentified)
            {
                commandLineArgsAnonymized[i] = "****";
            }
            else // otherwise just copy the current argument
            {
                commandLineArgsAnonymized[i] = currentArg;
            }

            // The flags are updated after the copy, so they apply to the next argument only. Any
            // argument that is not one of the three switches clears all flags.
            switch (currentArg.ToLower())
            {
                case CMD_ARGUMENT_USER:
                    lastUserSwitchIdentified = true;
                    break;
                case CMD_ARGUMENT_PASSWORD:
                    lastPasswordSwitchIdentified = true;
                    break;
                case CMD_ARGUMENT_ENVIRONMENT_KEY:
                    lastEnvironmentKeySwitchIdentified = true;
                    break;
                default:
                    lastPasswordSwitchIdentified = lastUserSwitchIdentified = lastEnvironmentKeySwitchIdentified = false;
                    break;
            }
        }

        return commandLineArgsAnonymized;
    }

    internal static bool RequiresAllModelFeatures(string[] args)
    {
        // The lookup uses the non-async constructors and ignores whether the argument count is
        // valid. An unknown or unparsable switch gives false.
        var command = FindCommand(args, false, out var validNumberOfArgs);
        return command?.RequiresLoadOfAllModelFeatures ?? false;
    }

    /// <summary>
    /// Gets information whether the given path represents a network share or local disk.
    /// </summary>
    public static bool IsUncPath(string path)
    {
        // Two leading backslashes or two leading slashes count as a network path. For example,
        // @"\\srv\share" is true and @"C:\x" is false.
        if (path.StartsWith(@"\\") || path.StartsWith(@"//"))
        {
            return true;
        }

        return false;
    }

    internal static string[] BuildDownloadAndOpenArgs(string url, string firstValue, string secondValue, string thirdValue, string fourthValue, string optionalValue = null)
    {
        // The array starts with the switch, a resource string and the URL. After that,
        // resource-string names alternate with the given values.
        var arguments = new List<string>
        {
            CommandLineSwitchExtensions.ToSwitchString(CommandLineSwitch.DownloadAndOpen),
            StringResources.LookupString(236485),
            url
        };
        // The optional name/value pair is inserted right after the URL only when optionalValue is
        // not null or empty, giving 13 entries instead of 11.
        arguments.AddRange(!string.IsNullOrEmpty(optionalValue) ? new[] { StringResources.LookupString(236498), optionalValue } : new string[0]);
        arguments.Add(StringResources.LookupString(236526));
        arguments.Add(firstValue);
        arguments.Add(StringResources.LookupString(236513));
        arguments.Add(secondValue);
        arguments.Add(StringResources.LookupString(236543));
        arguments.Add(thirdValue);
        arguments.Add(StringResources.LookupString(236533));
        arguments.Add(fourthValue);
        return arguments.ToArray();
    }

    /// <summary>
    /// An internal class for representing a built native command line arguments.
    /// </summary>
    [DoNotObfuscateType]
    internal sealed partial class BuildNativeCommand : CommandBase
    {
        public override CommandLineSwitch CommandSwitch => CommandLineSwitch.BuildNative;

        /// <summary>
        /// This placeholder is what the invalid-arguments message shows after the switch.
        /// </summary>
        public override string CommandName => "<Solution>";

        public override bool AllowProcessRecycle => true;

        public override bool CanRecycleWindow(IAggregatorWindow window, string[] args)
        {
            // The host is read from index 2, as Execute does, so args must hold at least three
            // entries. The window is recycled only when its login matches credentials built from
            // that host alone.
            var credentials = new DefaultExtendedLoginInfo
            {
                HostInfo = HostInfo.GetHostInfo(args[2])
            };

            return base.CanRecycleWindow(window, args) && window.IsSameLoginUser(credentials);
        }

        public override bool IsDebugOnly => true;

        /// <summary>
        /// The command accepts exactly three parameters after the switch: solution type, solution
        /// name and host.
        /// </summary>
        public override int[] ArgumentCounts => new[] { 3 };

        public override CommandLineProcessor.Result Execute(string[] commandLineParameters, PresenterFactory presenterFactory)
        {
            var solutionType = global::BridaNia.ObjectKeys.ObjectKey.Parse(commandLineParameters[0]);
            var solutionName = commandLineParameters[1];
            var hostInfo = HostInfo.GetHostInfo(commandLineParameters[2]);
            // The presenter is created without auto-login before the mobile application is opened
            // on the given host.
            var presenter = presenterFactory(AutoLoginType.None);

            OpenMobileApplication(solutionType, solutionName, hostInfo, presenter, false, null);
            return Result.StayOpen;
        }
    }

    /// <summary>
    /// An internal class for representing a auth command line.
    /// </summary>
    private class AuthCommand : CommandBase
    {
        /// <summary>
        /// Recycling decisions are traced under the "Auth" switch, including the current process
        /// id.
        /// </summary>
        private static readonly OSTraceSwitch TraceSwitch = new OSTraceSwitch("Auth", null);

        private const string ErrorKey = "error";
        private const string ErrorDescriptionKey = "error_description";

        private readonly string commandName;

        public override CommandLineSwitch CommandSwitch => CommandLineSwitch.Auth;

        public override string CommandName => commandName;

        public override bool IsDebugOnly => false;

        /// <summary>
        /// Zero parameters is the post-logout case handled in Execute. A single parameter is
        /// rejected by the count check.
        /// </summary>
        public override int[] ArgumentCounts => new[] { 0, 2, 3, 4, 5, 6, 7 };

        /// <summary>
        /// ForceExecute keeps this command out of the list of valid switches shown for bad input.
        /// </summary>
        public override bool ForceExecute => true;

        public override bool AllowProcessRecycle => true;

        public override bool TryRecycleWindow(IAggregatorWindow window, string[] args, out ITopLevelPresenter topLevelPresenter)
        {
            var targetPresenter = window.SelectedTopLevelPresenter;

            // The selected presenter is reused only if it is a server page or an aggregator
            // presenter. Otherwise the base rule decides.
            if (targetPresenter is IServerPagePresenter || targetPresenter is IAggregatorPresenter)
            {
                topLevelPresenter = targetPresenter;
                return true;
            }

            return base.TryRecycleWindow(window, args, out topLevelPresenter);
        }

        public override bool CanRecycleWindow(IAggregatorWindow window, string[] args)
        {
            TraceSwitch.WriteLine(() => $"[CanRecycleWindow] Process id is {Process.GetCurrentProcess()?.Id}");
            var isRecycleable = false;
            try
            {
                var queryStringParams = ParseArguments(args);

                string desiredEnvironment = string.Empty;

                // With no parameters, the base check is skipped and only a logout in progress
                // allows recycling.
                if (queryStringParams.Count == 0)
                {
                    // Check if there's a logout in progress so the user can access the initial page.
                    return window.LoginService.IsLogoutInProgress();
                }

                // The environment to match comes from home_url when the "code" flag is true, and
                // from redirect_uri otherwise.
                if (HasSilentFlag(queryStringParams))
                {
                    desiredEnvironment = GetEnvironmentName(queryStringParams);
                }
                else
                {
                    desiredEnvironment = GetTargetUrl(queryStringParams);
                }

                TraceSwitch.WriteLine(() => $"[CanRecycleWindow] Environment requested is: {desiredEnvironment}");

                isRecycleable = LoginRequestsCache.Default.IsLoginInProgressForTargetEnvironment(window, desiredEnvironment);
                TraceSwitch.WriteLine(() => $"[CanRecycleWindow] Can recycle {isRecycleable} for current process id: {Process.GetCurrentProcess()?.Id}");
            }
            catch (Exception ex)
            {
                // Any parse or lookup failure is reported, and isRecycleable stays false.
                IdentityServiceTelemetry.ReportOperationFailure(BridaNia.Communication.Identity.Identity.IdentityService.OperationFailType.CanRecycleWindow, ex);
            }

            // The non-short-circuit & means the base check is evaluated even when isRecycleable is
            // false.
            return base.CanRecycleWindow(window, args) & isRecycleable;
        }

        public override CommandLineProcessor.Result Execute(string[] commandLineParameters, PresenterFactory presenterFactory)
        {
            ITopLevelPresenter aggregator = null;
            try
            {
                // The presenter is created without auto-login, and the window is brought to the
                // front before the parameters are acted on.
                aggregator = presenterFactory(AutoLoginType.None).As<ITopLevelPresenter>();
                var queryStringParams = ParseArguments(commandLineParameters);

                aggregator.GetOwnerAggregatorWindow().Activate();

                // Error in query string, show message and do nothing
                if (queryStringParams.TryGetValue(ErrorKey, out var error))
                {
                    var hasDescription = queryStringParams.TryGetValue(ErrorDescriptionKey, out var errordescription);
                    // The error is thrown so the catch below reports it. The message is the error
                    // value, followed by " (" and the description when one is present.
                    throw new InvalidOperationException(error + (hasDescription ? " (" + errordescription : string.Empty));
                }

                if (queryStringParams.Count == 0)
                {
                    // Clear the pending navigation state.
                    aggregator.LoginService.SetLogoutFinished();
                }
                else if (HasSilentFlag(queryStringParams))
                {
                    aggregator.LoginService.ShowLoginDialog(aggregator);
                }
                else
                {
                    var auth = GetAuthorizationCode(queryStringParams);
                    var redirectEnvironment = GetTargetUrl(queryStringParams);

                    // The redirect is handled on the task runner without waiting, so Execute
                    // returns StayOpen immediately, and failures in that work do not reach the
                    // catch below.
                    TaskRunnerProvider.Instance.Run(() => aggregator.LoginService.HandleExternalAuthorizationRedirect(aggregator, redirectEnvironment, auth));
                }

                return Result.StayOpen;
            }
            catch (Exception ex)
            {
                // Every failure is wrapped as an Unspecified identity-service exception and
                // reported. The error message is shown only if the presenter was created.
                var identityServiceException = new BridaNia.Communication.Identity.Exceptions.IdentityServiceException(BridaNia.Communication.Identity.Identity.IdentityService.OperationFailType.Unspecified, ex);
                IdentityServiceTelemetry.ReportIdentityServiceException(identityServiceException);

                if (aggregator != null)
                {
                    aggregator.LoginService.ShowIdentityServiceErrorMessage(aggregator, identityServiceException);
                }
            }

            return Result.ExitWithFailure;
        }

        private bool HasSilentFlag(Dictionary<string, string> queryStringParams)
        {
            // bool.Parse accepts "true" or "false" in any casing. For example, "code=True" gives
            // true, while "code=abc" throws a FormatException, which the callers' catch blocks
            // handle.
            return queryStringParams.TryGetValue("code", out var exists) && bool.Parse(exists);
        }

        private string GetTargetUrl(Dictionary<string, string> queryStringParams)
        {
            // Every exact, case-sensitive occurrence of the prefix is removed. A missing
            // redirect_uri throws KeyNotFoundException.
            return queryStringParams["redirect_uri"].Replace("serviceStudio://", string.Empty);
        }

        private string GetEnvironmentName(Dictionary<string, string> queryStringParams)
        {
            // The dictionary indexer throws KeyNotFoundException when home_url is absent, so the
            // empty-string fallback applies only to a stored null.
            return queryStringParams["home_url"] ?? string.Empty;
        }

        private string GetAuthorizationCode(Dictionary<string, string> queryStringParams)
        {
            // This returns the auth value as given. A missing key throws KeyNotFoundException.
            return queryStringParams["auth"];
        }

        private Dictionary<string, string> ParseArguments(string[] args)
        {
            // Each argument is split at its first "=", so a value may itself contain "=". A key
            // that appears twice throws.
            return args.ToDictionary(s => s.Split(new[] { '=' }, 2).First(), s => s.Split(new[] { '=' }, 2).Last());
        }
    }
}

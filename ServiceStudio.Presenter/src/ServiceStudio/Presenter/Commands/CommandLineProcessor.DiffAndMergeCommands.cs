/*
 * Implements debug-only command-line switches that compare two model files. The commands dump the
 * differences to a text file, open an interactive diff or merge, or download two versions of a
 * module from a server and merge them. Every command here derives from CommandBase. Most go
 * through LoadingCommandBase.Execute, which wraps ExecuteCore in server silent mode. Diff and
 * merge commands then funnel into DiffMergeCommandBase.ExecuteComparison, whose result decides
 * whether the process exits or the window stays open. The merge commands also write the
 * ShowConflictsOnly user setting before comparing.
 */
#region Imports

using FakeSystemWeb;
using BridaNia.Communication.Identity;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.CrashAPI;
using BridaNia.Telemetry;
using ServiceStudio.Commands;
using ServiceStudio.Common;
using ServiceStudio.Framework;
using ServiceStudio.Framework.Merge;
using ServiceStudio.Framework.Merge.Metrics;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Presenter.Login;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.UserSettings;
using System;
using System.Collections.Immutable;
using System.IO;
using System.Linq;
using ServiceStudio.Properties;
using Constants = BridaNia.RuntimeCommon.Constants;

#endregion

namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// The list of command line switches that we can process
    /// </summary>
    public static partial class CommandLineProcessor
    {
        internal abstract partial class LoadingCommandBase : CommandBase
        {
            /// <summary>
            /// Gets a presenter without auto-login and turns on server silent mode only for the
            /// duration of ExecuteCore. The finally block resets the mode even when ExecuteCore
            /// throws, so a failed command leaves the presenter's normal behaviour in place.
            /// </summary>
            public override CommandLineProcessor.Result Execute(string[] args, PresenterFactory presenterFactory)
            {
                var topLevelPresenter = PresenterExtensions.As<ITopLevelPresenter>(presenterFactory(AutoLoginType.None));
                topLevelPresenter.ServerSilentMode = true;
                try
                {
                    return ExecuteCore(args, topLevelPresenter);
                }
                finally
                {
                    topLevelPresenter.ResetServerSilentMode();
                }
            }
        }

        /// <summary>
        /// Shared body of the two dump switches. It loads a "touched" model (args[0]) and a
        /// reference model (args[1]), builds a MatchTree between them and writes its dump to
        /// args[2]. IsStructural is the only thing the two subclasses change.
        /// </summary>
        private abstract class DumpDiffCommandBase : LoadingCommandBase
        {
            private const string ExtensionTxt = ".txt";

            /// <summary>
            /// Passed to the MatchTree constructor to choose a structural or a regular comparison.
            /// </summary>
            protected abstract bool IsStructural { get; }

            [CommandConstructor]
            public DumpDiffCommandBase(bool useFileListener) : base(useFileListener) { }

            public override string CommandName
            {
                get { return Strings.CompareToModelHelp; }
            }
            public override bool IsDebugOnly
            {
                get { return true; }
            }
            /// <summary>
            /// Exactly three arguments: touched model path, model path and output file path.
            /// </summary>
            public override int[] ArgumentCounts
            {
                get { return new[] { 3 }; }
            }

            public override bool RequiresLoadOfAllModelFeatures
            {
                get { return true; }
            }

            /// <summary>
            /// An aggregator is needed to host the loaded models. If the top-level presenter is not
            /// already one, a new aggregator is created here and force-closed in the finally block.
            /// A reused aggregator is left open.
            /// </summary>
            protected override Result ExecuteCore(string[] args, ITopLevelPresenter topLevelPresenter)
            {
                var createdAggregator = topLevelPresenter is not IAggregatorPresenter;

                // Output paths in UNC form are rejected before any model is loaded. The length
                // check matters because this is the only step that reads args[2] before the model
                // scopes are opened.
                if (args.Length > 2 && IsUncPath(args[2]))
                {
                    throw new ArgumentException(StringResources.LookupString(235497));
                }

                var aggregatorForTouch = createdAggregator
                    ? RuntimeImplementation.Instance.GetAggregatorFor(topLevelPresenter, null, true, Strings.NewAggregatorTouchingWindow, true)
                    : PresenterExtensions.As<IAggregatorPresenter>(topLevelPresenter);

                // A newly created aggregator does not inherit silent mode, so it is copied from
                // the caller; that value is true while running under LoadingCommandBase.Execute.
                if (createdAggregator)
                {
                    ((ITopLevelPresenter)aggregatorForTouch).ServerSilentMode = topLevelPresenter.ServerSilentMode;
                }

                try
                {
                    // The scopes are disposed in reverse order of opening. If either model fails
                    // to load, the command exits with failure before a MatchTree is built.
                    using (var touchedESpace = OpenESpaceScope(aggregatorForTouch, args[0]))
                    {
                        if (touchedESpace.HasNoSpace) { return Result.ExitWithFailure; }

                        // The model is loaded through ReloadESpaceScope with the touched scope
                        // passed in, so the second load is made in relation to the first.
                        using (var modelESpace = ReloadESpaceScope(aggregatorForTouch, args[1], touchedESpace))
                        {
                            if (modelESpace.HasNoSpace) { return Result.ExitWithFailure; }

                            using (var matchTree = new MatchTree((AbstractObject)touchedESpace.Space, (AbstractObject)modelESpace.Space, null, IsStructural, null, false))
                            {
                                // The output file is created, or overwritten if it exists, at the
                                // path after the .txt rule is applied. IndentedWriter wraps the
                                // stream so Dump can write nested levels.
                                using (var streamWriter = File.CreateText(WithTextExtension(args[2])))
                                using (var writer = new IndentedWriter(streamWriter))
                                {
                                    matchTree.Dump(writer);
                                }
                            }
                            return Result.ExitWithSuccess;
                        }
                    }
                }
                finally
                {
                    if (createdAggregator)
                    {
                        aggregatorForTouch.ForceClose();
                    }
                }
            }

            /// <summary>
            /// Returns the output path ending in .txt
            /// </summary>
            private string WithTextExtension(string outputPath)
            {
                // Appends ".txt" unless the path already ends with it. For example, "out" becomes
                // "out.txt" and "out.txt" is kept. The check is case-sensitive, so "out.TXT"
                // becomes "out.TXT.txt".
                string finalOutputPath = outputPath;

                if (!outputPath.EndsWith(ExtensionTxt))
                {
                    finalOutputPath += ExtensionTxt;
                }

                return finalOutputPath;
            }
        }

        private class DumpDiffCommand : DumpDiffCommandBase
        {
            [CommandConstructor]
            public DumpDiffCommand(bool useFileListener) : base(useFileListener) { }

            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.DumpDiff; }
            }

            /// <summary>
            /// False for DumpDiff
            /// </summary>
            protected override bool IsStructural
            {
                get { return false; }
            }
        }

        private class DumpStructuralDiffCommand : DumpDiffCommandBase
        {
            [CommandConstructor]
            public DumpStructuralDiffCommand(bool useFileListener) : base(useFileListener) { }

            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.DumpStructuralDiff; }
            }

            /// <summary>
            /// True for DumpStructuralDiff
            /// </summary>
            protected override bool IsStructural
            {
                get { return true; }
            }
        }

        /// <summary>
        /// Base for the interactive diff and merge switches. ExecuteCore maps the positional
        /// arguments onto ExecuteComparison, using the virtual UsesAggregator, IsAutomatic and
        /// IsStructural flags to select the mode.
        /// </summary>
        internal abstract class DiffMergeCommandBase : LoadingCommandBase
        {
            protected abstract bool IsStructural { get; }

            [CommandConstructor]
            public DiffMergeCommandBase(bool useFileListener) : base(useFileListener) { }

            /// <summary>
            /// args[0] serves as both the first path and its description, and args[1] likewise for
            /// the model. An optional third argument becomes the second-ancestor path, and null
            /// means no ancestor.
            /// </summary>
            private Result RunComparison(string[] args, ITopLevelPresenter topLevelPresenter, string leftName, string rightName)
            {
                return ExecuteComparison(topLevelPresenter, args[0], args[0], args[1], args[1], args.Length > 2 ? args[2] : null, UsesAggregator, IsStructural,
                        leftName, rightName, IsRecyclable, IsAutomatic);
            }

            /// <summary>
            /// True loads both models into one aggregator. False opens the first model in its own
            /// aggregator presenter, which is the mode the merge commands use.
            /// </summary>
            protected virtual bool UsesAggregator
            {
                get { return true; }
            }
            /// <summary>
            /// When true, a MergeAndPublish result is saved without user interaction and the
            /// process exits with success.
            /// </summary>
            protected virtual bool IsAutomatic
            {
                get { return false; }
            }

            /// <summary>
            /// Decides between exiting and staying open after a failure. It is true only when every
            /// aggregator in the presenter's owner window is fixed.
            /// </summary>
            protected static bool IsOwnerWindowFixed(ITopLevelPresenter topLevelPresenter)
            {
                return AreAllAggregatorsFixed(topLevelPresenter.GetOwnerAggregatorWindow());
            }

            /// <summary>
            /// Uses LINQ All, so a window with no aggregators counts as fixed and leads to an exit.
            /// </summary>
            protected static bool AreAllAggregatorsFixed(IAggregatorWindow window)
            {
                return window.Aggregators.All(a => ((ITopLevelPresenter)a).IsFixed);
            }

            protected override Result ExecuteCore(string[] args, ITopLevelPresenter topLevelPresenter)
            {
                return RunComparison(args, topLevelPresenter, null, null);
            }

            /// <summary>
            /// The main comparison flow. It loads the first model (optionsPath), the model to
            /// compare (modelPath) and an optional ancestor. It then runs CompareAndMerge inside
            /// the presenter's context and maps the outcome to a Result. The lambda reports through
            /// pendingResult; if it leaves that null, the checks after the context call decide the
            /// result.
            /// </summary>
            protected static Result ExecuteComparison(ITopLevelPresenter topLevelPresenter, string optionsPath, string optionsDescription, string modelPath, string modelDescription, string secondAncestorPath,
                                            bool usesAggregator, bool isStructural, string leftName, string rightName, bool isRecyclable, bool isAutomatic = false)
            {
                // Set inside the ExecuteInContext lambda, because a return there only leaves the
                // lambda.
                Result? pendingResult = null;
                ESpaceScope mainSpace = null;
                IAggregatorPresenter aggregator = null;

                // An aggregator is created only when the caller requires one and the top-level
                // presenter is not already an aggregator. The created aggregator is force-closed
                // in the finally block inside the lambda.
                var createdAggregator = usesAggregator && topLevelPresenter is not IAggregatorPresenter;
                var presenter = topLevelPresenter;

                if (createdAggregator)
                {
                    presenter = RuntimeImplementation.Instance.GetAggregatorFor(presenter, null, true, Strings.NewAggregatorDiffWindow, true);
                    presenter.ServerSilentMode = topLevelPresenter.ServerSilentMode;
                }

                if (usesAggregator)
                {
                    mainSpace = LoadESpaceScope(PresenterExtensions.As<IAggregatorPresenter>(presenter), optionsPath, optionsDescription, null);
                }
                else
                {
                    // In non-aggregator mode the first model is opened in its own aggregator
                    // presenter. All later steps then run against that presenter, and mainSpace is
                    // only built inside the context, from its owner space.
                    aggregator = OpenAggregatorPresenter(presenter, optionsPath, optionsDescription, usesAggregator, null);
                    presenter = aggregator;
                }

                presenter.ExecuteInContext(() =>
                {
                    if (mainSpace == null)
                    {
                        mainSpace = new ESpaceScope(((ICommandTarget)aggregator).OwnerESpace);
                    }

                    // If the first model did not load, a created aggregator is closed. The window
                    // is read before the close so the fixed-window check still sees it.
                    if (mainSpace.HasNoSpace)
                    {
                        var window = presenter.GetOwnerAggregatorWindow();
                        if (createdAggregator)
                        {
                            PresenterExtensions.As<IAggregatorPresenter>(presenter).ForceClose();
                        }
                        pendingResult = AreAllAggregatorsFixed(window) ? Result.ExitWithFailure : Result.StayOpen;
                        return;
                    }

                    ESpaceScope ancestor = null;
                    try
                    {
                        // The model is loaded with mainSpace passed as the related scope. On
                        // failure the result is failure for a fixed owner window, otherwise
                        // StayOpen.
                        var modelLoadInfo = LoadESpaceScope(PresenterExtensions.As<IAggregatorPresenter>(presenter), modelPath, modelDescription, mainSpace);
                        if (modelLoadInfo.HasNoSpace)
                        {
                            pendingResult = IsOwnerWindowFixed(presenter) ? Result.ExitWithFailure : Result.StayOpen;
                            return;
                        }

                        // The ancestor is loaded only for a non-empty path, with the path also
                        // used as its description. A failed ancestor load ends the comparison the
                        // same way a failed model load does.
                        if (!string.IsNullOrEmpty(secondAncestorPath))
                        {
                            ancestor = LoadESpaceScope(PresenterExtensions.As<IAggregatorPresenter>(presenter), secondAncestorPath, secondAncestorPath, null);
                            if (ancestor.HasNoSpace)
                            {
                                pendingResult = IsOwnerWindowFixed(presenter) ? Result.ExitWithFailure : Result.StayOpen;
                                return;
                            }
                        }

                        var mergeResult = CompareAndMergeCommands.CompareAndMerge(PresenterExtensions.As<IAggregatorPresenter>(presenter), mainSpace.Space, modelLoadInfo.Space, ancestor?.Space,
                            isStructural, isAutomatic, leftName, rightName, false, null, null, false, false);

                        // For MergeAndPublish, a message is always printed. In interactive mode
                        // the lambda returns without a pending result, so the final checks decide.
                        // In automatic mode the merged space is saved over its last save path and
                        // the command exits with success.
                        if (mergeResult == MergeOperationResult.MergeAndPublish)
                        {
                            Console.Out.WriteLine(StringResources.LookupString(235022));
                            if (!isAutomatic)
                            {
                                return;
                            }
                            PresenterExtensions.As<IAggregatorPresenter>(presenter).TrySaveESpaceCopy(mainSpace.Space, mainSpace.Space.LastSavePath, false);
                            pendingResult = Result.ExitWithSuccess;
                            return;
                        }

                        // Printed for any merge result other than MergeAndPublish; pendingResult
                        // stays null.
                        Console.Out.WriteLine(StringResources.LookupString(235049));
                    }
                    finally
                    {
                        if (createdAggregator)
                        {
                            PresenterExtensions.As<IAggregatorPresenter>(presenter).ForceClose();
                        }
                        // Only the aggregator-mode scope is disposed here. In the other mode the
                        // space belongs to the opened aggregator and is closed through CloseESpace
                        // at the end.
                        if (usesAggregator)
                        {
                            mainSpace.Dispose();
                        }
                    }
                }, !isRecyclable, true);

                // A recyclable run always stays open, whatever happened inside the lambda.
                if (isRecyclable)
                {
                    return Result.StayOpen;
                }

                if (pendingResult.HasValue)
                {
                    return pendingResult.Value;
                }
                // With no pending result, a window that is not fully fixed stays open. Otherwise
                // aggregator mode exits with success, and separate-aggregator mode exits only if
                // closing the main space succeeds.
                if (!IsOwnerWindowFixed(topLevelPresenter))
                {
                    return Result.StayOpen;
                }
                if (usesAggregator)
                {
                    return Result.ExitWithSuccess;
                }
                if (!aggregator.CloseESpace(mainSpace.Space))
                {
                    return Result.StayOpen;
                }
                return Result.ExitWithSuccess;
            }
        }

        private class DiffCommand : DiffMergeCommandBase
        {
            [CommandConstructor]
            public DiffCommand(bool useFileListener) : base(useFileListener) { }

            #region implement abstract contract

            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.Diff; }
            }
            public override string CommandName
            {
                get { return Strings.CompareCommandLineHelp; }
            }
            public override bool IsDebugOnly
            {
                get { return true; }
            }
            public override int[] ArgumentCounts
            {
                get { return new[] { 2 }; }
            }
            protected override bool IsStructural
            {
                get { return false; }
            }
            #endregion

        }

        private class StructuralDiffCommand : DiffMergeCommandBase
        {
            [CommandConstructor]
            public StructuralDiffCommand(bool useFileListener) : base(useFileListener) { }

            #region implement abstract contract

            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.StructuralDiff; }
            }

            public override string CommandName
            {
                get { return Strings.StructuralCompareCommandLineHelp; }
            }

            public override bool IsDebugOnly
            {
                get { return true; }
            }

            public override int[] ArgumentCounts
            {
                get { return new[] { 2 }; }
            }

            protected override bool IsStructural
            {
                get
                {
                    return true;
                }
            }

            #endregion

        }

        /// <summary>
        /// Adds the optional "-showConflictsOnly" fourth argument to the merge commands.
        /// </summary>
        internal abstract class ConflictsOptionCommandBase : DiffMergeCommandBase
        {
            protected const string ShowConflictsOnlyOption = "-showConflictsOnly";

            [CommandConstructor]
            public ConflictsOptionCommandBase(bool useFileListener) : base(useFileListener) { }

            protected override Result ExecuteCore(string[] args, ITopLevelPresenter topLevelPresenter)
            {
                // The setting is written on every run: it is true only when a fourth argument
                // exists and equals the option exactly, and false otherwise. A value from an
                // earlier run therefore never carries over.
                ServiceStudio.UserSettings.Settings.Instance.ShowConflictsOnly = args.Length > 3 && args[3] == ShowConflictsOnlyOption;
                return base.ExecuteCore(args, topLevelPresenter);
            }
        }

        internal class MergeCommand : ConflictsOptionCommandBase
        {
            [CommandConstructor]
            public MergeCommand(bool useFileListener) : base(useFileListener) { }

            #region implement abstract contract
            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.Merge; }
            }
            public override string CommandName
            {
                get { return Strings.MergeCommandLineHelp; }
            }
            public override bool IsDebugOnly
            {
                get { return true; }
            }
            public override int[] ArgumentCounts
            {
                // Two arguments run a two-way merge. A third is taken as the ancestor path, and a
                // fourth can only be the conflicts-only flag.
                get { return new[] { 2, 3, 4 }; }
            }
            protected override bool UsesAggregator
            {
                get
                {
                    return false;
                }
            }
            protected override bool IsStructural
            {
                get
                {
                    return false;
                }
            }
            #endregion

        }

        /// <summary>
        /// Same as MergeCommand, but IsAutomatic makes a MergeAndPublish outcome save and exit
        /// without user interaction.
        /// </summary>
        internal class AutomaticMergeCommand : MergeCommand
        {
            [CommandConstructor]
            public AutomaticMergeCommand(bool useFileListener) : base(useFileListener) { }

            #region implement abstract contract

            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.AutomaticMerge; }
            }

            protected override bool IsAutomatic
            {
                get
                {
                    return true;
                }
            }

            #endregion

        }

        private class StructuralMergeCommand : ConflictsOptionCommandBase
        {
            [CommandConstructor]
            public StructuralMergeCommand(bool useFileListener) : base(useFileListener) { }

            #region implement abstract contract
            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.StructuralMerge; }
            }
            public override string CommandName
            {
                get { return Strings.StructuralMergeCommandLineHelp; }
            }
            public override bool IsDebugOnly
            {
                get { return true; }
            }
            public override int[] ArgumentCounts
            {
                get { return new[] { 2, 3, 4 }; }
            }
            protected override bool UsesAggregator
            {
                get
                {
                    return false;
                }
            }
            protected override bool IsStructural
            {
                get
                {
                    return true;
                }
            }
            #endregion

        }

        /// <summary>
        /// Downloads versions of a module from a server, saves each to a temporary zip storage and
        /// merges them through ExecuteComparison. It also supports reusing an existing window when
        /// the same user is logged in to the destination host.
        /// </summary>
        [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        internal class MergeModulesCommand : DiffMergeCommandBase
        {
            [CommandConstructor]
            public MergeModulesCommand(bool useFileListener) : base(useFileListener) { }

            public override CommandLineSwitch CommandSwitch => CommandLineSwitch.MergeModules;

            public override string CommandName => StringResources.LookupString(233780);

            public override bool IsDebugOnly => true;

            protected override bool UsesAggregator => false;

            /// <summary>
            /// Ten arguments are required: host, module name, destination host, source major,
            /// source minor, source host, target major, target minor, and two URL-encoded telemetry
            /// cookies. An optional eleventh argument gives a major version for an ancestor.
            /// </summary>
            public override int[] ArgumentCounts => new[] { 10, 11 };

            public override bool AllowProcessRecycle => true;

            /// <summary>
            /// A window is reused only if the base rule allows it and the window's login user
            /// matches the destination host from args[2].
            /// </summary>
            public override bool CanRecycleWindow(IAggregatorWindow window, string[] args)
            {
                var loginInfo = new DefaultExtendedLoginInfo
                {
                    HostInfo = HostInfo.GetHostInfo(args[2])
                };
                return base.CanRecycleWindow(window, args) && PresenterExtensions.IsSameLoginUser(window, loginInfo);
            }

            protected override bool IsStructural => false;

            /// <summary>
            /// Overrides LoadingCommandBase.Execute, so this command does not turn on server silent
            /// mode. Parsing errors in the four version numbers return ExitWithInvalidArguments
            /// before anything is downloaded.
            /// </summary>
            public override CommandLineProcessor.Result Execute(string[] args, PresenterFactory presenterFactory)
            {
                var topLevelPresenter = PresenterExtensions.As<ITopLevelPresenter>(presenterFactory(AutoLoginType.None));

                var hostInfo = HostInfo.GetHostInfo(args[0]);
                var sourceESpaceName = args[1];
                string destinationTelemetryCookie = null;
                string sourceTelemetryCookie = null;

                if (args.Length > 8)
                {
                    destinationTelemetryCookie = HttpUtility.UrlDecode(args[8]);
                    sourceTelemetryCookie = HttpUtility.UrlDecode(args[9]);
                }

                // The decoded cookies are attached to the destination and source host infos.
                // args[0] gets no cookie and is used for downloading.
                var hostInfoDestination = HostInfo.GetHostInfo(args[2], destinationTelemetryCookie);
                var hostInfoSource = HostInfo.GetHostInfo(args[5], sourceTelemetryCookie);

                var extraMajor = 0;
                if (!int.TryParse(args[3], out var fromMajor)
                    || !int.TryParse(args[4], out var fromMinor)
                    || !int.TryParse(args[6], out var toMajor)
                    || !int.TryParse(args[7], out var toMinor))
                {
                    return Result.ExitWithInvalidArguments;
                }

                // A missing or unparsable eleventh argument leaves extraMajor at 0, which skips
                // the ancestor download. TryParse writes 0 on failure.
                if (args.Length > 10)
                {
                    int.TryParse(args[10], out extraMajor);
                }

                try
                {
                    // Communication errors from the download or the comparison are shown to the
                    // user. The command then exits with failure for a fixed window, otherwise it
                    // stays open.
                    return RunMergeModules(topLevelPresenter, hostInfo, sourceESpaceName, hostInfoDestination, hostInfoSource, fromMinor, toMinor, fromMajor, toMajor, extraMajor, UsesAggregator, IsStructural, IsRecyclable);
                }
                catch (CommunicationException e)
                {
                    Runtime.Instance.ShowMessage(topLevelPresenter, e.ToMessageDefinition(hostInfo));
                    if (IsOwnerWindowFixed(topLevelPresenter))
                    {
                        return Result.ExitWithFailure;
                    }
                    return Result.StayOpen;
                }
            }

            /// <summary>
            /// Downloads the source (fromMajor.fromMinor), the destination (toMajor.toMinor) and,
            /// when extraMajor &gt; 0, an ancestor (extraMajor.fromMinor). All three versions of
            /// the same module come from hostInfo's server. It then logs in to the destination host
            /// and compares the files.
            /// </summary>
            [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
            internal static Result RunMergeModules(ITopLevelPresenter topLevelPresenter,
                                               HostInfo hostInfo,
                                               string sourceESpaceName,
                                               HostInfo hostInfoDestination,
                                               HostInfo hostInfoSource,
                                               int fromMinor,
                                               int toMinor,
                                               int fromMajor,
                                               int toMajor,
                                               int extraMajor,
                                               bool usesAggregator,
                                               bool isStructural,
                                               bool isRecyclable)
            {
                topLevelPresenter.GetOwnerAggregatorWindow().Activate();
                // The provider targets hostInfo rather than the presenter's current server, and
                // the finally block disposes it after the comparison.
                var overridenPlatformServiceProvider = topLevelPresenter.ServerCommunicationsProvider.CreatePlatformServicesCommunicationsProvider(hostInfo);
                try
                {
                    Storage sourceStorage = null;
                    Storage destinationStorage = null;
                    Storage ancestorStorage = null;
                    // Each download is written to its storage only if it was not cancelled, and
                    // later downloads are skipped after a cancellation. For example, cancelling
                    // during the second download leaves the destination storage created but empty.
                    var completed = RuntimeImplementation.DoVerySlowOperation(topLevelPresenter, new VerySlowOperation(VerySlowOperationId.DownloadESpace, Strings.MergeGeneratingFiles + hostInfo.HostName + StringResources.LookupString(233555), (cancellationToken, progress) =>
                    {
                        sourceStorage = Storage.NewStorageWithExtension(Constants.DEFAULT_EXTENSION_ESPACE_ZIP);

                        var sourceBytes = overridenPlatformServiceProvider.DownloadModuleVersion(sourceESpaceName, fromMajor, fromMinor, cancellationToken);
                        
                        if (!cancellationToken.IsCancellationRequested)
                        {
                            sourceStorage.Write((stream) => { stream.Write(sourceBytes, 0, sourceBytes.Length); });

                            destinationStorage = Storage.NewStorageWithExtension(Constants.DEFAULT_EXTENSION_ESPACE_ZIP);

                            var destinationBytes = overridenPlatformServiceProvider.DownloadModuleVersion(sourceESpaceName, toMajor, toMinor, cancellationToken);

                            if (!cancellationToken.IsCancellationRequested)
                            {
                                destinationStorage.Write((stream) => { stream.Write(destinationBytes, 0, destinationBytes.Length); });

                                if (extraMajor > 0)
                                {
                                    ancestorStorage = Storage.NewStorageWithExtension(Constants.DEFAULT_EXTENSION_ESPACE_ZIP);

                                    var ancestorBytes = overridenPlatformServiceProvider.DownloadModuleVersion(sourceESpaceName, extraMajor, fromMinor, cancellationToken);

                                    if (!cancellationToken.IsCancellationRequested)
                                    {
                                        ancestorStorage.Write((stream) => { stream.Write(ancestorBytes, 0, ancestorBytes.Length); });
                                    }
                                }
                            }
                        }
                    }, true));

                    // An operation that did not complete exits with success for a fixed window;
                    // otherwise the window stays open.
                    if (!completed)
                    {
                        if (IsOwnerWindowFixed(topLevelPresenter))
                        {
                            return Result.ExitWithSuccess;
                        }
                        return Result.StayOpen;
                    }

                    // The login is resolved for the destination host, then auto-login or the login
                    // dialog is attempted before the merge UI opens.
                    var login = topLevelPresenter.LoginService;
                    var loginInfoToUse = login.GetLoginToUse(topLevelPresenter, new DefaultExtendedLoginInfo
                    {
                        HostInfo = hostInfoDestination,
                    });

                    topLevelPresenter.LoginService.TryAutoLoginOrShowLoginDialog(topLevelPresenter, loginInfoToUse);

                    // The source download becomes the first model and the destination download the
                    // compared model, described by the source host name. The left and right names
                    // are the destination and source display names. Automatic mode is always off
                    // here.
                    return ExecuteComparison(topLevelPresenter, sourceStorage.Path, null, destinationStorage.Path,
                        hostInfoSource.HostName, ancestorStorage?.Path,
                        usesAggregator, isStructural, hostInfoDestination.DisplayName, hostInfoSource.DisplayName, isRecyclable, false);
                }
                finally
                {
                    ((IDisposable)overridenPlatformServiceProvider)?.Dispose();
                }
            }
        }

        private sealed partial class CreateCommand : CommandBase
        {
            #region implement abstract contract

            public override CommandLineSwitch CommandSwitch
            {
                get { return CommandLineSwitch.Create; }
            }

            public override string CommandName
            {
                get { return Strings.MergeBranchCommandLineHelp; }
            }

            public override bool IsDebugOnly
            {
                get { return true; }
            }

            public override int[] ArgumentCounts
            {
                // Accepted counts are 1, 3, 5 or 7 arguments.
                get { return new[] { 1, 3, 5, 7 }; }
            }

            public override bool AllowProcessRecycle => true;

            /// <summary>
            /// A window is reused only if the base rule allows it and its login user matches the
            /// host and user name taken from the named login arguments.
            /// </summary>
            public override bool CanRecycleWindow(IAggregatorWindow window, string[] args)
            {
                var loginInfo = new DefaultExtendedLoginInfo
                {
                    HostInfo = HostInfo.GetHostInfo(FindArgumentValue(args, CommandLineArguments.LOGIN_URL)),
                    UserName = FindArgumentValue(args, CommandLineArguments.LOGIN_USER_NAME),
                };
                return base.CanRecycleWindow(window, args) && PresenterExtensions.IsSameLoginUser(window, loginInfo);
            }

            #endregion

        }
    }
}

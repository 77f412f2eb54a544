/*
 * Runs some studio command-line commands, maps CommandLineSwitch values to and from their
 * command-line text, and provides comment editing commands. SaveSpaceCommand loads an application
 * file named on the command line, can write a verify file, and saves the result back to the same
 * path. ValidateTutorialModulesCommand loads every module of an application and shows the
 * collected tutorial validation messages in a text editor. CommentCommands edit a comment in
 * place, toggle comment widgets between expanded and collapsed, and mark a comment as a reminder
 * when its text first gains a marker word. Starting an edit and committing the new text share one
 * static sequence id.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ServiceStudio.ProcessWatcher;
using BridaNia.Model;
using BridaNia.Model.Implementation.Enumerations;
using BridaNia.Model.PackageManager;
using BridaNia.Model.Plugins;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.AI;
using ServiceStudio.Common;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Templates;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.Undo;
using ServiceStudio.UserSettings;
using Settings = ServiceStudio.UserSettings.Settings;
using Comment = ServiceStudio.Model.Nodes.Comment;
using System.Runtime.InteropServices;
using ServiceStudio.Framework;

namespace ServiceStudio.Presenter.Commands;
#pragma warning disable IL2026
#pragma warning disable IL3050
    public static partial class CommandLineProcessor
    {
        /// <summary>
        /// Each Execute in this file receives a factory of this type as
        /// createNewMainWindowWithCommand, but neither one calls it.
        /// </summary>
        internal delegate ITopLevelPresenter PresenterFactory(AutoLoginType autoLogin);

        private partial class SaveSpaceCommand : CommandLineCommandBase
        {
            /// <summary>
            /// Usage text shown for the command; the application name is interpolated when the
            /// property is read.
            /// </summary>
            public override string CommandName => $"Upgrades an application to current service studio version. Example: {AppRunner.ServiceStudioName} -upgradeunattended <PathToOAP> <OutputPath> <DatabaseName> [OPTIONAL: -merge <PathToOtherApp>]";

            /// <summary>
            /// Positional arguments are read through the running index i: the application path,
            /// then the verify file name, then either an output path alone or a server connection
            /// followed by output path, database key and database name.
            /// </summary>
            public override CommandLineProcessor.Result Execute(string[] args, CommandLineProcessor.PresenterFactory createNewMainWindowWithCommand)
            {
                int i = 0;
                string appPath = args[i++];
                try
                {
                    // Settings are set to a non-saving default state and autosave is turned off
                    // before any argument is parsed or any eSpace is loaded.
                    Settings.Instance.DisableSaveAndSetDefaults();
                    Settings.Instance.AutoSaveEnabled = false;
                    string verifyFileName = GetStringArgument(args, i++);

                    try
                    {
                        string outputPath = null;
                        DatabaseProviderKey databaseKey = null;
                        string databaseName = null;
                        // No window is created; this MockAggregatorPresenter is passed both to the
                        // server connection parsing and to LoadEspace.
                        MockAggregatorPresenter mockedPresenter = new MockAggregatorPresenter(null, null, true, null, null, false);

                        // The short form applies only when no server connection parses and exactly
                        // three arguments were given. If ParseServerConnection left i at 2,
                        // args[2] becomes the output path unless it names an existing file, in
                        // which case outputPath stays null. Every other case goes to the long
                        // form.
                        if (!ParseServerConnection(args, ref i, mockedPresenter) && args.Length == 3)
                        {
                            if (!File.Exists(args[i]))
                            {
                                outputPath = args[i];
                            }
                        }
                        else
                        {
                            // The argument at this position is read and its value discarded; the
                            // three reads after it depend on i having moved past it.
                            GetStringArgument(args, i++);
                            outputPath = GetStringArgument(args, i++);
                            // When an argument is present it is deserialized into a
                            // DatabaseProviderKey; otherwise GetArgumentOrDefault supplies the
                            // key.
                            databaseKey = GetArgumentOrDefault(args, i++, key => DatabaseProviderKey.Deserialize(key));
                            databaseName = GetStringArgument(args, i++);
                        }

                        // The using block disposes the loaded eSpace even when creating the verify
                        // file or saving throws.
                        using (ESpace esp = LoadEspace(mockedPresenter, appPath, outputPath, databaseKey, databaseName))
                        {
                            if (!verifyFileName.IsEmpty())
                            {
                                // The verify file is written from the loaded eSpace before the
                                // save, so it reflects the model as loaded.
                                VerifyUtils.CreateVerifyFile(esp, verifyFileName, null);
                            }

                            // The eSpace is written back over the input file at appPath, and the
                            // save runs inside SkipCreateVersionsIn.
                            esp.SkipCreateVersionsIn(() => esp.Save(appPath));
                        }
                    }
                    catch (Exception ex)
                    {
                        //Only write exception on verify if there's a verify file name and will kill the process
                        if (!verifyFileName.IsEmpty())
                        {
                            // With a verify file name, a failure is recorded in that file and
                            // reported as ExitWithFailure. This return bypasses the outer catch,
                            // so it is not wrapped.
                            VerifyUtils.CreateVerifyFileAbnormalError(verifyFileName, appPath, ex);
                            return CommandLineProcessor.Result.ExitWithFailure;
                        }
                        else
                        {
                            //Rethrow original Exception so that upper level catch does not mask it
                            throw;
                        }
                    }
                    // Reached only when loading and saving completed without an exception.
                    return CommandLineProcessor.Result.ExitWithSuccess;
                }
                catch (Exception ex)
                {
                    // Wraps everything that escapes, including failures in the early argument
                    // reads and the rethrow above, with the application path prefixed.
                    throw new Exception("UpgradeUnattendedCommand: " + appPath, ex);
                }
            }
        }

        /// <summary>
        /// Declares exactly one argument, the path of an application file, which Execute reads as
        /// args[0].
        /// </summary>
        private class ValidateTutorialModulesCommand : CommandBase
        {
            public override CommandLineSwitch CommandSwitch => CommandLineSwitch.ValidateTutorialModules;
            public override string CommandName => "This command validates tutorial modules in an application.";
            public override bool IsDebugOnly => false;

            public override int[] ArgumentCounts => new int[] {1};

            /// <summary>
            /// Modules are checked one at a time and their problems gathered into a single text. A
            /// module that fails to load adds one error line and does not stop the others. The
            /// command returns ExitWithSuccess whether or not any error was found.
            /// </summary>
            public override CommandLineProcessor.Result Execute(string[] args, CommandLineProcessor.PresenterFactory createNewMainWindowWithCommand)
            {
                string appPath = args[0];
                BridaNia.Model.IModelServices modelServices = Runtime.Instance.ModelServices;
                // Shows a progress text in the editor before the application is read; the final
                // text is opened with a second call at the end.
                Runtime.Instance.OpenTextinEditor("Validating tutorial modules...");
                BridaNia.Model.Applications.IApplication application = modelServices.LoadApplication(File.ReadAllBytes(appPath));
                string currentErrors = string.Empty;
                foreach (var ba in application.Modules)
                {
                    try
                    {
                        // Each module's content is loaded as an eSpace, so a module that is not a
                        // tutorial template bundle is still loaded before it is skipped.
                        var ss = modelServices.LoadESpace(ba.Content, null, null);

                        if (PluginProvider.IsTutorialTemplateBundle(ss))
                        {
                            var validationResult = PluginProvider.ValidateTutorialTempate(ss);
                            // Only a non-empty validation message produces a line, formatted as
                            // the module name, a colon, then the message.
                            if (!validationResult.Message.IsNullOrEmpty())
                            {
                                currentErrors += ba.Name + ": " + validationResult.Message + Environment.NewLine;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        currentErrors += "Error while loading tutorial module: " + ba.Name + Environment.NewLine;
                    }
                }
                // When no module produced a line, the summary text replaces the empty result so
                // the editor never opens blank.
                if (currentErrors.IsNullOrEmpty())
                {
                    currentErrors += "Validation ended. No error was found in the tutorial modules.";
                }

                Runtime.Instance.OpenTextinEditor(currentErrors);

                return Result.ExitWithSuccess;
            }
        }
        /// <summary>
        /// Each member has an explicit numeric value, from 0 for ExitWithSuccess to 5 for
        /// SUCCESSFUL.
        /// </summary>
        public enum Result
        {
            ExitWithSuccess = 0,
            ExitWithFailure = 1,
            ExitWithInvalidArguments = 2,
            StayOpen = 3,
            // chosen: the tree holds no value for this
            KeepAggregatorOpen = 4,
            SUCCESSFUL = 5
        }

        /// <summary>
        /// Flags and hooks a command exposes: whether it must run, whether the process may be
        /// recycled, and whether it can reuse an existing aggregator window for the given
        /// arguments.
        /// </summary>
        public interface ICommandLineCommand
        {
            bool ForceExecute { get; }

            bool AllowProcessRecycle { get; }

            bool CanRecycleWindow(IAggregatorWindow window, string[] args);

            bool TryRecycleWindow(IAggregatorWindow window, string[] args, out ITopLevelPresenter topLevelPresenter);

            bool RequiresLoadOfAllModelFeatures { get; }
        }
    }

    public static class CommandLineSwitchExtensions
    {
        /// <summary>
        /// Built once, when the class is first used, from every CommandLineSwitch value, with keys
        /// compared ignoring case. Two switch texts that differ only in case would make
        /// ToDictionary throw here, just as a missing arm in ToSwitchString does.
        /// </summary>
        private static readonly Dictionary<string, CommandLineSwitch> Map =
            Enum.GetValues<CommandLineSwitch>().ToDictionary(
                static s => s.ToSwitchString(),
                static s => s,
                StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// The argument must include the leading dash: "-LUV" resolves to Luv, while "luv" finds
        /// nothing and returns false.
        /// </summary>
        public static bool TryParse(string arg, out CommandLineSwitch result)
        {
            return Map.TryGetValue(arg, out result);
        }

        /// <summary>
        /// Every CommandLineSwitch value needs an arm here, or the Map initializer throws. The text
        /// carries the leading "-" that the command line gives and TryParse looks up.
        /// </summary>
        public static string ToSwitchString(this CommandLineSwitch @switch)
        {
            // Example: CommandLineSwitch.Luv gives "-" + "luv", which is "-luv". The per-arm
            // casing matters only for display, since Map compares keys ignoring case.
            return "-" + (@switch switch
            {
                CommandLineSwitch.Debug => "debug",
                CommandLineSwitch.OpenFromUrl => "openFromUrl",
                CommandLineSwitch.OpenModuleFromUrl => "openModuleFromUrl",
                CommandLineSwitch.DownloadAndOpen => "downloadandopen",
                CommandLineSwitch.Auth => "auth",
                CommandLineSwitch.Support => "support",
                CommandLineSwitch.Create => "create",
                CommandLineSwitch.Recover => "recover",
                CommandLineSwitch.SilentRecover => "recoverSilent",
                CommandLineSwitch.RecoverCrash => "recoverCrash",
                CommandLineSwitch.Diff => "diff",
                CommandLineSwitch.StructuralDiff => "structuralDiff",
                CommandLineSwitch.DumpDiff => "dumpDiff",
                CommandLineSwitch.DumpStructuralDiff => "dumpStructuralDiff",
                CommandLineSwitch.Merge => "merge",
                CommandLineSwitch.AutomaticMerge => "automaticMerge",
                CommandLineSwitch.StructuralMerge => "structuralmerge",
                CommandLineSwitch.Info => "info",
                CommandLineSwitch.Log => "log",
                CommandLineSwitch.RemoveChangeTracking => "removeChangeTracking",
                CommandLineSwitch.DebugUpgradeVerify => "debugUpgradeVerify",
                CommandLineSwitch.DemoMode => "demomode",
                CommandLineSwitch.LogPerf => "logPerf",
                CommandLineSwitch.StartGuidedTour => "startGuidedTour",
                CommandLineSwitch.OpenApp => "openApplication",
                CommandLineSwitch.OpenPackageInForge => "openPackageInForge",
                CommandLineSwitch.MergeModules => "openModules",
                CommandLineSwitch.ShowApp => "showApplication",
                CommandLineSwitch.Login => "login",
                CommandLineSwitch.InstallApplication => "installApp",
                CommandLineSwitch.MergeUrlIntoPublished => "mergeWithURL",
                CommandLineSwitch.Luv => "luv",
                CommandLineSwitch.Publish => "publish",
                CommandLineSwitch.Run => "run",
                CommandLineSwitch.Partial => "partial",
                CommandLineSwitch.ExportClipboard => "exportClipboard",
                CommandLineSwitch.ImportClipboard => "importClipboard",
                CommandLineSwitch.Refresh => "refresh",
                CommandLineSwitch.RefreshSpecific => "refreshSpecific",
                CommandLineSwitch.Cleanup => "cleanup",
                CommandLineSwitch.DebuggerTest => "debuggerTest",
                CommandLineSwitch.ImportCSSIntoActiveTheme => "importCSS",
                CommandLineSwitch.Clone => "clone",
                CommandLineSwitch.ImportResource => "importResource",
                CommandLineSwitch.ImportSettings => "importSettings",
                CommandLineSwitch.ExportSettings => "exportSettings",
                CommandLineSwitch.ResetSettings => "resetSettings",
                CommandLineSwitch.RunTests => "runTests",
                CommandLineSwitch.ExportLanguageResources => "exportLanguages",
                CommandLineSwitch.ImportLanguageResources => "importLanguages",
                CommandLineSwitch.BuildNative => "buildNative",
                CommandLineSwitch.FinishIntegration => "FinishIntegration",
                CommandLineSwitch.SetLastChangedBy => "setLastChangedBy",
                CommandLineSwitch.GetLastChangedBy => "getLastChangedBy",
                CommandLineSwitch.TestQuery => "testQuery",
                CommandLineSwitch.CheckUpgrade70 => "checkUpgrade70",
                CommandLineSwitch.InstallSampleApp => "installtutorialforge",
                CommandLineSwitch.RestoreQueryConditions => "restoreQueryConditions",
                CommandLineSwitch.UpgradeUnattended => "upgradeunattended",
                CommandLineSwitch.Upgrade => "upgrade",
                CommandLineSwitch.ValidateTutorialModules => "validatetutorialmodules",
                // chosen: the tree holds no value for this (texts as the member names read)
                CommandLineSwitch.DebugOutput => "debugOutput",
                CommandLineSwitch.OPENDEFAULTBROWSER => "openDefaultBrowser",
                CommandLineSwitch.Subpath => "subpath",
                _ => throw new ArgumentOutOfRangeException(nameof(@switch))
            });
        }

        /// <summary>
        /// Only the switches listed here suppress the splash screen. Any other value, including one
        /// added to the enum later and not listed, returns true.
        /// </summary>
        public static bool ShowSplashAtStartup(this CommandLineSwitch @switch)
        {
            switch (@switch)
            {
                case CommandLineSwitch.SilentRecover:
                case CommandLineSwitch.RecoverCrash:
                case CommandLineSwitch.RemoveChangeTracking:
                case CommandLineSwitch.DumpDiff:
                case CommandLineSwitch.DumpStructuralDiff:
                case CommandLineSwitch.DebugUpgradeVerify:
                case CommandLineSwitch.Luv:
                case CommandLineSwitch.Info:
                case CommandLineSwitch.Publish:
                case CommandLineSwitch.Run:
                case CommandLineSwitch.Partial:
                case CommandLineSwitch.ExportClipboard:
                case CommandLineSwitch.ImportClipboard:
                case CommandLineSwitch.Refresh:
                case CommandLineSwitch.RefreshSpecific:
                case CommandLineSwitch.Cleanup:
                case CommandLineSwitch.DebuggerTest:
                case CommandLineSwitch.ImportCSSIntoActiveTheme:
                case CommandLineSwitch.Clone:
                case CommandLineSwitch.ImportResource:
                case CommandLineSwitch.ImportSettings:
                case CommandLineSwitch.ExportSettings:
                case CommandLineSwitch.ResetSettings:
                case CommandLineSwitch.RunTests:
                case CommandLineSwitch.ExportLanguageResources:
                case CommandLineSwitch.ImportLanguageResources:
                case CommandLineSwitch.BuildNative:
                case CommandLineSwitch.FinishIntegration:
                case CommandLineSwitch.SetLastChangedBy:
                case CommandLineSwitch.GetLastChangedBy:
                case CommandLineSwitch.TestQuery:
                case CommandLineSwitch.CheckUpgrade70:
                case CommandLineSwitch.InstallSampleApp:
                case CommandLineSwitch.RestoreQueryConditions:
                case CommandLineSwitch.UpgradeUnattended:
                case CommandLineSwitch.MergeUrlIntoPublished:
                case CommandLineSwitch.Upgrade:
                case CommandLineSwitch.ValidateTutorialModules:
                    return false;
                default:
                    return true;
            }
        }
    }

    public static class CommentCommands
    {
        #region Comment Commands

        /// <summary>
        /// Shared across all presenters: StartCommentEditingOnNewComment sets it,
        /// ChangeComment.InnerExecute clears it, and ChangeCommentText passes it to Command.Execute
        /// and then resets it, so each id is used for one text commit at most.
        /// </summary>
        private static Guid ChangeCommentCommandSequenceId;

        #region Change Comment

        [Command(InteractionType.TextEditorContextMenu,
            displayName: "Change Comment",
            ShortcutKey = ShortcutKeyBuiltInBehaviors.ChangeComment,
            AlternativeShortcutKey = ShortcutKeyBuiltInBehaviors.ChangeCommentAlternativeShortcutKey)]
        public sealed class ChangeComment : AutoRegistryCommand<ChangeComment, Comment>
        {
            protected override bool InnerAppliesTo(Comment target, IPresenter targetPresenter)
            {
                // The presenter is cast to IEditorPresenter, so this throws for any other
                // presenter type. The command is offered only when in-place text editing is
                // supported and the comment is not read-only.
                return ((IEditorPresenter)targetPresenter).SupportsInPlaceTextEditing && !target.IsReadOnly;
            }

            protected override CommandResult InnerExecute(Comment target, IPresenter presenter)
            {
                // Clearing the id before editing keeps an id left over from a newly created
                // comment from being passed with this edit's text commit.
                Guid previous = Guid.Empty;
                ChangeCommentCommandSequenceId = previous;
                ((IEditorPresenter)presenter).StartInPlaceTextEditingOnSelectedObject();
                return null;
            }
        }

        /// <summary>
        /// Nothing executes when the text is unchanged, but the sequence id is cleared in both
        /// cases.
        /// </summary>
        public static void ChangeCommentText(IPresenter presenter, Comment obj, string newText)
        {
            if (obj.Text != newText)
            {
                Command.Execute(presenter.GetPresenterContext(),
                    DisplayNameStringKeys.Comversion_ChangeComments,
                    () =>
                    {
                        // The reminder flag and telemetry run inside the same executed action as
                        // the text assignment. The telemetry reports the first entry of Markers
                        // that occurs anywhere in newText as a plain substring.
                        if (IsComment(obj, newText))
                        {
                            obj.IsReminder = true;

                            TelemetryParameters parameters = new TelemetryParameters();
                            parameters.Add(TelemetryConstants.Toolbox.Comment.Parameters.ReminderType,
                                Markers.FirstOrDefault(reminderName => newText.Contains(reminderName)));

                            SSTelemetry.Command.General(TelemetryConstants.Toolbox.CommandsNames.ToolboxInteraction,
                                TelemetryConstants.Toolbox.Comment.Actions.ChangeReminder, "", "", "", extraInfo: parameters);
                        }
                        obj.Text = newText;
                    },
                    ChangeCommentCommandSequenceId);
            }
            ChangeCommentCommandSequenceId = Guid.Empty;
        }

        #endregion

        #region Start Comment In-Place Editing

        public static void StartCommentEditingOnNewComment(Comment obj, IEditorPresenter presenter)
        {
            DebugExtensions.MustBeTrue(presenter.SupportsInPlaceTextEditing);
            DebugExtensions.MustBe(((AbstractEditorWithSelectionPresenter)presenter).Selection.Single(), obj);
            // The repeat id of the last undo command is stored so that the later ChangeCommentText
            // call passes the same id to Command.Execute. The selection must be exactly this new
            // comment, because editing starts on the selected object.
            ChangeCommentCommandSequenceId =
                UndoManager.GetCommandRepeatIdOfLastCommand(presenter.Aggregator);
            presenter.StartInPlaceTextEditingOnSelectedObject();
        }

        #endregion

        #region Expand / Collapse Comment

        [Command(InteractionType.Menu, ShortcutKey = ShortcutKeyBuiltInBehaviors.ChangeComment)]
        public sealed class ExpandCollapseComment : AutoRegistryCommand<ExpandCollapseComment, ICommentWidget>
        {
            protected override CommandResult InnerExecute(ICommentWidget target, IPresenter presenter)
            {
                var widget = (IWidgetWithDesignMode)target;
                // Expanded becomes Collapsed, and any other mode, Collapsed or otherwise, becomes
                // Expanded. The target must also implement IWidgetWithDesignMode, or the cast
                // throws.
                widget.DesignMode = widget.DesignMode == DesignMode.Expanded ? DesignMode.Collapsed : DesignMode.Expanded;
                return null;
            }

            protected override string GetDisplayName(ICommentWidget target, IPresenter targetPresenter)
            {
                // The label offers the opposite of the current state, read through
                // IExpandableWidget rather than through DesignMode.
                return ((IExpandableWidget)target).IsExpanded ? DesignResources.CollapseComment : DesignResources.ExpandComment;
            }
        }
        #endregion

        [DoNotObfuscate]
        internal static readonly string[] Markers = ["FIXME", "REVIEW", "TODO"];

        /// <summary>
        /// Matches any entry of Markers as a whole word, case-sensitive, because no options are
        /// given. The entries are joined unescaped, so they must contain no regex metacharacters.
        /// </summary>
        private static readonly Regex reminderRegex = new Regex($@"\b({string.Join("|", Markers)})\b");

        private static bool IsComment(Comment obj, string newText)
        {
            if (obj.IsReminder || newText.IsEmpty()) return false;
            if (obj.Text is not null && reminderRegex.IsMatch(obj.Text)) return false;
            return reminderRegex.IsMatch(newText);
        }
        #endregion
    }

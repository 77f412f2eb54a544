/*
 * Provides menu commands, grouped under one "Interaction Session" parent, that drive the shared
 * runtime recorder and playbacker. Two toggle commands start or stop recording into a chosen XML
 * file, each with its own recording type; each is enabled only when the recorder is idle or is
 * recording its own type, so neither can stop a session the other started. Two run commands share
 * a generic base that loads a session file, picks the playback type from the file's content, may
 * clear breakpoints, and is disabled while recording. Three insert commands add validation,
 * selection or open-property entries to an active recording through RecordCommand, while their
 * InnerExecute does nothing. All availability, labels and icons are read from
 * Runtime.Instance.Recorder's IsActive and Type.
 */
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Commands;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Model;
using ServiceStudio.Presenter.Debugger;
using System;
using System.Xml.Linq;

namespace ServiceStudio.Presenter.Commands;


public static class InteractionSessionCommands
{
    #region Parent Commands

    [Command
    (
        InteractionType.ModuleMenu,
        IsReadOnly = true,
        IsRecordable = false,
        ParentDisplayName = "Interaction Session",
        ParentIcon = "ServiceStudio.Presenter/Images/Recorder.ico"
    )]
    public sealed class ToggleRecordSessionByKey :
            AutoRegistryCommand<
                InteractionSessionCommands.ToggleRecordSessionByKey,
                IAggregatorPresenter>
    {
        /// <summary>
        /// Offered only when the InteractionsRecorder feature flag is on and the runtime is in
        /// debug mode. Unlike the by-path toggle, an active eSpace without debug mode is not
        /// enough.
        /// </summary>
        protected override bool InnerAppliesTo(
            IAggregatorPresenter target)
            => ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.InteractionsRecorder
                && Runtime.Instance.DebugMode;

        /// <summary>
        /// Enabled when the recorder is idle, or when the running recording is by key. This lets
        /// the command stop its own session but never a by-path session.
        /// </summary>
        protected override bool InnerCanExecute(
            IAggregatorPresenter target)
            => !Runtime.Instance.Recorder.IsActive
                || Runtime.Instance.Recorder.Type
                    == EventRecordingType.ByKey;

        /// <summary>
        /// "Stop Recording" appears only while a by-key recording is active. During a by-path
        /// recording the label stays "Record Session", and InnerCanExecute disables the command.
        /// </summary>
        protected override string GetDisplayName(
            IAggregatorPresenter target,
            IPresenter targetPresenter)
            => Runtime.Instance.Recorder.IsActive
                ? Runtime.Instance.Recorder.Type == EventRecordingType.ByKey
                    ? "Stop Recording"
                    : "Record Session"
                : "Record Session";

        /// <summary>
        /// The icon follows the same condition as the label, so the stop icon pairs with the "Stop
        /// Recording" text.
        /// </summary>
        protected override Icon GetIcon(
            IAggregatorPresenter target,
            IPresenter targetPresenter)
            => Runtime.Instance.Recorder.IsActive
                && Runtime.Instance.Recorder.Type == EventRecordingType.ByKey
                    ? "ServiceStudio.Presenter/Images/RecorderStop.ico".ToIcon()
                    : "ServiceStudio.Presenter/Images/RecorderByKey.ico".ToIcon();

        protected override CommandResult InnerExecute(
            IAggregatorPresenter target)
        {
            // One command both starts and stops recording, and the recorder's IsActive state picks
            // the branch.
            if (!Runtime.Instance.Recorder.IsActive)
            {
                var saveFilePath = 
                    RuntimeImplementation.Instance.ShowSaveFileDialog(
                        target,
                        "Record Session",
                        Runtime.LastUsedFolder.None,
                        null,
                        filter: Runtime.FileDialogFilter.Xml);

                // A cancelled dialog yields null. Returning here leaves the recorder idle and
                // skips the toolbar refresh.
                if (saveFilePath is null)
                {
                    return null;
                }

                Runtime.Instance.Recorder.Start(
                    saveFilePath!,
                    EventRecordingType.ByKey);
            }
            else
            {
                Runtime.Instance.Recorder.End();
            }

            // Refreshes the main toolbar after starting or stopping, so it can pick up the changed
            // recorder state that GetDisplayName and GetIcon read.
            target.GetOwnerAggregatorWindow()!.ServerPagePresenter.RefreshMainToolBar();

            return null;
        }
    }

    [Command
    (
        InteractionType.ModuleMenu,
        "Record Session (By Path)",
        IsReadOnly = true,
        IsRecordable = false,
        ParentDisplayName = "Interaction Session",
        ParentIcon = "ServiceStudio.Presenter/Images/Recorder.ico"
    )]
    public sealed class ToggleRecordSessionByPath :
            AutoRegistryCommand<
                InteractionSessionCommands.ToggleRecordSessionByPath,
                IAggregatorPresenter>
    {
        /// <summary>
        /// Offered in debug mode, or outside it when the aggregator has an active eSpace, but in
        /// either case only with the feature flag on.
        /// </summary>
        protected override bool InnerAppliesTo(
            IAggregatorPresenter target)
            => ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.InteractionsRecorder
                && (Runtime.Instance.DebugMode
                    || target.ActiveESpace is not null);

        /// <summary>
        /// Mirrors the by-key toggle: it can stop only a by-path recording and is disabled while a
        /// by-key one runs.
        /// </summary>
        protected override bool InnerCanExecute(
            IAggregatorPresenter target)
            => !Runtime.Instance.Recorder.IsActive
                || Runtime.Instance.Recorder.Type
                    == EventRecordingType.ByPath;

        protected override string GetDisplayName(
            IAggregatorPresenter target,
            IPresenter targetPresenter)
            => Runtime.Instance.Recorder.IsActive
                ? Runtime.Instance.Recorder.Type == EventRecordingType.ByPath
                    ? "Stop Recording"
                    : "Record Session (By Path)"
                : "Record Session (By Path)";

        protected override Icon GetIcon(
            IAggregatorPresenter target,
            IPresenter targetPresenter)
            => Runtime.Instance.Recorder.IsActive
                && Runtime.Instance.Recorder.Type == EventRecordingType.ByPath
                    ? "ServiceStudio.Presenter/Images/RecorderStop.ico".ToIcon()
                    : "ServiceStudio.Presenter/Images/RecorderByPath.ico".ToIcon();

        protected override CommandResult InnerExecute(
            IAggregatorPresenter target)
        {
            // Follows the same start-or-stop logic as ToggleRecordSessionByKey and differs only in
            // the dialog title and EventRecordingType.ByPath.
            if (!Runtime.Instance.Recorder.IsActive)
            {
                var saveFilePath = 
                    RuntimeImplementation.Instance.ShowSaveFileDialog(
                        target,
                        "Record Session (by path)",
                        Runtime.LastUsedFolder.None,
                        null,
                        filter: Runtime.FileDialogFilter.Xml);

                if (saveFilePath is null)
                {
                    return null;
                }

                Runtime.Instance.Recorder.Start(
                    saveFilePath!,
                    EventRecordingType.ByPath);
            }
            else
            {
                Runtime.Instance.Recorder.End();
            }

            target.GetOwnerAggregatorWindow()!.ServerPagePresenter.RefreshMainToolBar();

            return null;
        }
    }

    #endregion

    #region Children Commands

    /// <summary>
    /// Generic base for the run commands, where T is the concrete command type required by
    /// AutoRegistryCommand. The two-argument InnerExecute is an overload rather than an override.
    /// Each subclass overrides the parameterless one and forwards its own forceCleanBreakPoints
    /// value.
    /// </summary>
    public class AbstractRunRecordSession<T> :
            AutoRegistryCommand<T, IAggregatorPresenter>
        where T : AutoRegistryCommand<T, IAggregatorPresenter>, new()
    {
        protected override bool InnerAppliesTo(
            IAggregatorPresenter target)
            => ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.InteractionsRecorder
                && (Runtime.Instance.DebugMode
                    || target.ActiveESpace is not null);

        /// <summary>
        /// Playback is refused while any recording is active.
        /// </summary>
        protected override bool InnerCanExecute(
            IAggregatorPresenter target)
            => !Runtime.Instance.Recorder.IsActive;

        protected CommandResult InnerExecute(
            IAggregatorPresenter target,
            bool forceCleanBreakPoints)
        {
            // If the dialog is cancelled, filePath is null, nothing is loaded or played, and null
            // is returned.
            var filePath = 
                RuntimeImplementation.Instance.ShowOpenFileDialog(
                        target,
                        "Select Session File",
                        Runtime.LastUsedFolder.None,
                        null,
                        filter: Runtime.FileDialogFilter.Xml);

            if (filePath is not null)
            {
                // Defaults to CoreTypes. A file whose root has at least one "apply" child switches
                // to ExtendedTypes. For example, a root with two apply elements plays as
                // ExtendedTypes, and a root with none stays CoreTypes.
                EventPlaybackType playbackType = EventPlaybackType.CoreTypes;

                var xmlDoc = XDocument.Load(filePath!);
                if (!xmlDoc.Root.Elements("apply").IsEmpty())
                {
                    playbackType = EventPlaybackType.ExtendedTypes;
                }

                // Breakpoints are removed only if some exist and either the caller forces it or
                // extended playback was chosen. For example, RunRecordedSession passes false, so a
                // CoreTypes file keeps breakpoints while an ExtendedTypes file clears them.
                if ((forceCleanBreakPoints || playbackType == EventPlaybackType.ExtendedTypes)
                    && DebuggerManager.HasBreakpoints(target))
                {
                    DebuggerManager.RemoveAllBreakpoints(target);
                }

                // Passes the already loaded document, so the file is parsed only once for both the
                // type check and playback.
                Runtime.Instance.Playbacker.Run(xmlDoc, target, playbackType);
            }

            return null;
        }
    }

    [Command
    (
        InteractionType.ModuleMenu,
        "Run Session",
        "ServiceStudio.Presenter/Images/RecorderStart.ico",
        BypassCommandExecutionLogic = true,
        ParentDisplayName = "Interaction Session",
        ParentIcon = "ServiceStudio.Presenter/Images/Recorder.ico"
    )]
    public sealed class RunRecordedSession :
            AbstractRunRecordSession<
                InteractionSessionCommands.RunRecordedSession>
    {
        /// <summary>
        /// Passes false, so breakpoints are cleared only when the session file needs extended
        /// playback.
        /// </summary>
        protected override CommandResult InnerExecute(
            IAggregatorPresenter target)
            => this.InnerExecute(target, false);
    }

    [Command
    (
        InteractionType.ModuleMenu,
        "Run Session (clean persisted breakpoints)",
        "ServiceStudio.Presenter/Images/RecorderStart.ico",
        BypassCommandExecutionLogic = true,
        ParentDisplayName = "Interaction Session",
        ParentIcon = "ServiceStudio.Presenter/Images/Recorder.ico"
    )]
    public sealed class RunRecordedSessionWithNoPersistedBreakpoints :
            AbstractRunRecordSession<
                InteractionSessionCommands.RunRecordedSessionWithNoPersistedBreakpoints>
    {
        /// <summary>
        /// Passes true, so any existing breakpoints are removed before playback, whatever the
        /// playback type.
        /// </summary>
        protected override CommandResult InnerExecute(
            IAggregatorPresenter target)
            => this.InnerExecute(target, true);
    }

    #endregion

    #region Record Commands

    [Command
    (
        InteractionType.ModuleMenu,
        "Insert Validation",
        IsReadOnly = true,
        ParentDisplayName = "Interaction Session",
        ParentIcon = "ServiceStudio.Presenter/Images/Recorder.ico"
    )]
    public sealed class InsertValidation :
            AutoRegistryCommand<
                InteractionSessionCommands.InsertValidation,
                IAggregatorPresenter>
    {
        protected override bool InnerAppliesTo(
            IAggregatorPresenter target)
            => ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.InteractionsRecorder
                && (Runtime.Instance.DebugMode
                    || target.ActiveESpace is not null);

        /// <summary>
        /// Enabled only while recording, because the command's only effect is to add an entry to
        /// the active recording.
        /// </summary>
        protected override bool InnerCanExecute(
            IAggregatorPresenter target)
            => Runtime.Instance.Recorder.IsActive;

        /// <summary>
        /// Prompts in order for identifier, expression and message. An empty answer to any prompt
        /// stops without recording, so a validation entry is written only when all three are
        /// non-empty.
        /// </summary>
        protected override void RecordCommand(
            Framework.Recorder.EventRecorder recorder,
            IAggregatorPresenter target,
            IPresenter targetPresenter)
        {
            var id = AbstractPromptInputProvider.Instance!.PromptInput(
                        "Insert Validation",
                        "Valiadation Identifier",
                        string.Empty,
                        target);

            if (id.IsEmpty())
            {
                return;
            }

            var expression = AbstractPromptInputProvider.Instance!.PromptInput(
                                "Insert Validation",
                                "Expression",
                                string.Empty,
                                target);

            if (expression.IsEmpty())
            {
                return;
            }

            var message = AbstractPromptInputProvider.Instance!.PromptInput(
                                "Insert Validation",
                                "Message",
                                string.Empty,
                                target);

            if (message.IsEmpty())
            {
                return;
            }

            recorder.RecordValidationCommand(
                id,
                expression,
                message);
        }

        /// <summary>
        /// Execution does nothing. The entry is produced in RecordCommand, which receives the
        /// recorder.
        /// </summary>
        protected override CommandResult InnerExecute(
            IAggregatorPresenter target)
            => null;
    }

    [Command
    (
        InteractionType.ModuleMenu,
        "Insert Selection",
        IsReadOnly = true,
        ParentDisplayName = "Interaction Session",
        ParentIcon = "ServiceStudio.Presenter/Images/Recorder.ico"
    )]
    public sealed class InsertSelection :
            AutoRegistryCommand<
                InteractionSessionCommands.InsertSelection,
                IAggregatorPresenter>
    {
        protected override bool InnerAppliesTo(
            IAggregatorPresenter target)
            => ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.InteractionsRecorder
                && (Runtime.Instance.DebugMode
                    || target.ActiveESpace is not null);

        protected override bool InnerCanExecute(
            IAggregatorPresenter target)
            => Runtime.Instance.Recorder.IsActive;

        protected override void RecordCommand(
            Framework.Recorder.EventRecorder recorder,
            IAggregatorPresenter target,
            IPresenter targetPresenter)
        {
            // Requires the active editor to be an AbstractEditorWithSelectionPresenter, because
            // the direct cast throws for any other editor type.
            var editorPresenter = 
                (AbstractEditorWithSelectionPresenter)targetPresenter.Aggregator.ActiveEditor!;

            recorder.RecordSelect(
                (AbstractObject)editorPresenter.Selection.FirstIfSingleOrDefault());
        }

        protected override CommandResult InnerExecute(
            IAggregatorPresenter target)
            => null;
    }

    [Command
    (
        InteractionType.ModuleMenu,
        "Insert Open Property",
        IsReadOnly = true,
        ParentDisplayName = "Interaction Session",
        ParentIcon = "ServiceStudio.Presenter/Images/Recorder.ico"
    )]
    public sealed class InsertOpenProperty :
            AutoRegistryCommand<
                InteractionSessionCommands.InsertOpenProperty,
                IAggregatorPresenter>
    {
        protected override bool InnerAppliesTo(
            IAggregatorPresenter target)
            => ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.InteractionsRecorder
                && (Runtime.Instance.DebugMode
                    || target.ActiveESpace is not null);

        protected override bool InnerCanExecute(
            IAggregatorPresenter target)
            => Runtime.Instance.Recorder.IsActive;

        protected override void RecordCommand(
            Framework.Recorder.EventRecorder recorder,
            IAggregatorPresenter target,
            IPresenter targetPresenter)
        {
            // Unlike InsertSelection, this uses a type test instead of a cast. A non-property
            // editor, or a null property pair, records nothing.
            if (targetPresenter.Aggregator.ActiveEditor is IPropertyEditorPresenter editorPresenter)
            {
                var pair = PropertiesService.GetPropertyPair(editorPresenter.SelectedProperty);

                if (pair is not null)
                {
                    recorder.RecordOpenProperty(
                        pair!.First!,
                        pair!.Second);   
                }
            }
        }

        protected override CommandResult InnerExecute(
            IAggregatorPresenter target)
            => null;
    }

    #endregion
}

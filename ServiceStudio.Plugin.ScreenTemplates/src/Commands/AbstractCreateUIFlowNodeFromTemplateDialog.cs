/*
 * Drives a modal template picker for creating a UI flow node. InnerExecute hands the base class a
 * chooser that builds a TemplatesDialog, connects each dialog event to a handler here, shows the
 * dialog, and returns the one choice stored by the CreateScreenClick or CancelClick handlers. When
 * a recording is replayed, InnerRecorderExecute skips the dialog: it waits for pending template
 * loads and turns the recorded "key|name" text into the choice. While the dialog is open, a
 * template request starts a background bundle update check that reports through
 * SetUpdateStatusOnDialog. Preview images come from a lazily built map of key to base64 image,
 * which a refresh replaces.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Plugins;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.PluginAPI.View;
using ServiceStudio.Plugins.Templates.Common;
using ServiceStudio.Plugins.Templates.Common.Model;

namespace ServiceStudio.Plugin.ScreenTemplates.Commands;

/// <summary>
/// Subclasses pick the node kind through TNode and the templates manager passed to the constructor,
/// and override the virtual hooks to change the target flow, the menu option, the Forge link and
/// the feedback link.
/// </summary>
abstract class AbstractCreateUIFlowNodeFromTemplateDialog<TNode, TCommand> : AbstractCreateUIFlowNodeFromTemplate<TNode,
    TCommand>
    where TNode : IUIFlowNode
    where TCommand : CustomCommand<TCommand, IWebFlow>, new()
{
    /// <summary>
    /// Upper bound for replay to wait on all pending template loads; after 90 seconds the recorded
    /// command is aborted instead of run.
    /// </summary>
    private static readonly TimeSpan TimeSpanToWaitForTemplatesToLoad = TimeSpan.FromSeconds(90);
    protected AbstractCreateUIFlowNodeFromTemplateDialog(UIFlowNodeTemplatesManager<TNode> manager) : base(manager)
    {
    }

    /// <summary>
    /// Maps template key to base64 preview image. OnCustomResourceRequested sets it with an extra
    /// "no-preview" entry, and OnRefreshTemplates replaces it from the refreshed templates. The
    /// image handler reads this field on each request, so a replacement applies to later image
    /// loads.
    /// </summary>
    private Lazy<Dictionary<string, string>> previewImageDict = new();

    public override bool IsRecordable => true;

    /// <summary>
    /// Counter passed with the templates to FilterAndConvertScreens. It is reset to 0 when a dialog
    /// opens and incremented on each refresh, so the first load passes 0 and later refreshes pass
    /// 1, 2 and so on.
    /// </summary>
    private int PreviewImageGeneration { get; set; }

    protected override CustomCommandResult InnerRecorderExecute(IUIFlow target, CustomCommandArgs args,
        string? additionalInfo = null)
    {
        // The recorded text is split on '|': index 0 becomes the template key and index 1 the node
        // name.
        var recordedInfo = additionalInfo?.Split('|');

        // Blocks until every template load task tracked by AbstractTemplatesManager has finished,
        // so the recorded key can be resolved against loaded templates; a timeout aborts the
        // command.
        if (!Task.WaitAll(AbstractTemplatesManager.PendingLoadingTasks.Values.ToArray(), TimeSpanToWaitForTemplatesToLoad))
        {
            return CustomCommandResult.AbortCommandResult;
        }

        // Replay bypasses the dialog: the chooser ignores the template list and returns one choice
        // with includeInMenu false and a default screen composition.
        return InnerExecute(target, args, _ => [new(recordedInfo[0], recordedInfo[1],false, default)]);
    }

    protected override CustomCommandResult InnerExecute(IUIFlow target, CustomCommandArgs args)
    {
        // The chooser receives the template list from the base overload and returns whatever the
        // user picked in the dialog.
        return InnerExecute(target, args, templates => ShowTemplatesDialog(args.Workspace, target, templates));
    }

    /// <summary>
    /// By default the node goes into the current flow with no info message. Overrides may pick
    /// another flow, and the returned flow's name is shown in the dialog as the target.
    /// </summary>
    protected virtual IUIFlow GetTargetFlow(IESpace eSpace, IUIFlow currentFlow, out InfoMessageReason infoMessageReason)
    {
        infoMessageReason = InfoMessageReason.None;
        return currentFlow;
    }

    /// <summary>
    /// Handler for the dialog's link to the templates app; it does nothing unless overridden.
    /// </summary>
    protected virtual void OpenTemplatesAppOnForge(IWorkspace workspace)
    {
    }

    /// <summary>
    /// Decides whether the dialog may offer adding the new screen to a menu; the default is false.
    /// </summary>
    protected virtual bool CanIncludeScreenInMenu(IESpace eSpace)
    {
        return false;
    }

    /// <summary>
    /// Answers the dialog's GetTemplates request. It starts a background update check without
    /// awaiting it and returns the current templates converted to descriptions straight away. The
    /// background task reports None when no bundle has updates, Updating while an update runs, and
    /// then Updated, or UpdateError when the synchronous update returns false.
    /// </summary>
    private ScreenDescription[] OnGetTemplates(ITemplatesDialog dialog,
        IWorkspace workspace,
        Lazy<IEnumerable<ScreenTemplate>> templates)
    {
        // Feature-flagged asynchronous path: the update starts only after the loads already
        // pending have finished. This path reports Updated once the awaited update completes.
        if (WorkspaceProvider.Features.IsFeatureEnabled("b6d5775c-bd26-57b1-93f5-2efc03676289"))
        {
            Task.Run(async () =>
            {
                var templateBundleKeys = Manager.CheckUpdatesTemplateBundles(workspace.ServerConnection);
                if (!templateBundleKeys.IsNullOrEmpty())
                {
                    SetUpdateStatusOnDialog(dialog, UpdateListStatus.Updating);

                    var useCase = workspace.GetAppUseCase();

                    await Task.WhenAll(AbstractTemplatesManager.PendingLoadingTasks.Values).ConfigureAwait(false);
                    await Manager.UpdateTemplateBundlesAsync(workspace.ServerConnection, templateBundleKeys, useCase)
                        .ConfigureAwait(false);
                    SetUpdateStatusOnDialog(dialog, UpdateListStatus.Updated);
                }
                else
                {
                    SetUpdateStatusOnDialog(dialog, UpdateListStatus.None);
                }
            });
        }
        else
        {
            // Synchronous update path; its boolean result chooses between Updated and UpdateError.
            Task.Run(() =>
            {
                var templateBundleKeys = Manager.CheckUpdatesTemplateBundles(workspace.ServerConnection);
                if (!templateBundleKeys.IsNullOrEmpty())
                {
                    SetUpdateStatusOnDialog(dialog, UpdateListStatus.Updating);

                    var useCase = workspace.GetAppUseCase();
                    var result = Manager.UpdateTemplateBundles(workspace.ServerConnection, templateBundleKeys, useCase);

                    SetUpdateStatusOnDialog(dialog, result ? UpdateListStatus.Updated : UpdateListStatus.UpdateError);
                }
                else
                {
                    SetUpdateStatusOnDialog(dialog, UpdateListStatus.None);
                }
            });
        }

        // The lazy template list is evaluated here, when the dialog asks for it, not while the
        // dialog is being built.
        return ScreenTemplatesHelper.FilterAndConvertScreens(templates.Value, PreviewImageGeneration);
    }

    /// <summary>
    /// Overridable hook around the dialog's status update. It is called from a Task.Run thread-pool
    /// task, not from the thread that opened the dialog.
    /// </summary>
    protected virtual void SetUpdateStatusOnDialog(ITemplatesDialog dialog, UpdateListStatus updateListStatus)
    {
        dialog.SetUpdateStatus(updateListStatus);
    }

    /// <summary>
    /// Answers RefreshTemplates. It bumps the generation, asks the manager to refresh bundles for
    /// this eSpace kind, reloads the templates, and rebuilds the preview map from them before
    /// converting them for the dialog.
    /// </summary>
    private ScreenDescription[] OnRefreshTemplates(IWorkspace workspace, IESpace targetESpace, IUIFlow targetFlow)
    {
        PreviewImageGeneration++;
        Manager.RefreshTemplateBundles(workspace.ServerConnection, targetESpace.Kind);
        var newTemplates = GetTemplates(workspace, targetFlow, targetESpace.Kind);

        // The map is rebuilt lazily from the refreshed list, so previews follow the templates the
        // dialog now shows.
        previewImageDict = new Lazy<Dictionary<string, string>>(() => newTemplates.ToDictionary(template => template.Key,
            template => template.PreviewImageBase64));
        return ScreenTemplatesHelper.FilterAndConvertScreens(newTemplates, PreviewImageGeneration);
    }

    /// <summary>
    /// Tells the dialog why its list is empty, checked in order: first a missing server connection,
    /// then no templates at all; otherwise templates exist and the list is reported as still
    /// loading. Evaluating the lazy list here may trigger the template load.
    /// </summary>
    private static EmptyListReason OnGetEmptyListReason(IWorkspace workspace,
        Lazy<IEnumerable<ScreenTemplate>> templates)
    {
        if (workspace.ServerConnection is null)
        {
            return EmptyListReason.NotConnected;
        }

        if (!templates.Value.Any())
        {
            return EmptyListReason.ServerWithNoTemplates;
        }

        return EmptyListReason.Loading;
    }

    private static void OnSubmitFeedbackClick(IWorkspace workspace)
    {
        workspace.ShowSubmitFeedback(CSATFeedbackSource.ScreenTemplates, string.Empty);
    }

    /// <summary>
    /// Closes the picker before opening Forge results for the "Templates" category, filtered by the
    /// type of the eSpace that owns the target flow. The cast requires the target to be an
    /// IWebFlow.
    /// </summary>
    private static void OnOpenForgeResults(TemplatesDialog templatesDialog, IWorkspace workspace, IUIFlow targetFlow)
    {
        templatesDialog.Close();

        workspace.OpenForgeCategoryResults(OpenForgeSource.ExistingAppsDevPortal,
            "Templates",
            ((IWebFlow)targetFlow).GetOwnerEspace().ESpaceType);
    }

    /// <summary>
    /// Copies the dialog's parameter pairs into TelemetryParameters. A null array still sends the
    /// event, with empty parameters.
    /// </summary>
    private void OnSendTelemetryEvent(string eventName, TelemetryEventParameters[]? telemetryEventParameters)
    {
        var parameters = new TelemetryParameters();
        if (telemetryEventParameters is not null)
        {
            foreach (var param in telemetryEventParameters)
            {
                parameters.Add(param.parameter, param.info);
            }
        }

        SendTelemetryEvent(eventName, parameters);
    }

    /// <summary>
    /// Builds the handler the dialog calls to load preview images. It installs a lazy key-to-image
    /// map plus a "no-preview" fallback entry. The returned handler decodes the matching base64
    /// entry into a stream, or returns null when the key is unknown or its image is null.
    /// </summary>
    private CustomResourceRequestedHandler OnCustomResourceRequested(Lazy<IEnumerable<ScreenTemplate>> images)
    {
        previewImageDict = new Lazy<Dictionary<string, string>>(() =>
        {
            var previewImages = images.Value.ToDictionary(template => template.Key, template => template.PreviewImageBase64);
            previewImages.Add("no-preview", ScreenTemplatesHelper.DefaultPreviewImageBase64);
            return previewImages;
        }, LazyThreadSafetyMode.ExecutionAndPublication);
        return (templateKey, _) =>
        {
            // Reads the field, not a captured map, so after a refresh the images come from the
            // latest map.
            if (previewImageDict.Value.TryGetValue(templateKey, out var img) && (img is not null))
            {
                return new Resource(new MemoryStream(Convert.FromBase64String(img)), null);
            }
            return null;
        };
    }

    /// <summary>
    /// Hook for the dialog's "let us know" link; it is empty unless overridden.
    /// </summary>
    protected virtual void OnLetUsKnowClicked(TemplatesDialog dialog, IWorkspace workspace)
    {
    }

    /// <summary>
    /// Builds, wires and shows the dialog, then returns one TemplateChoice from the locals that the
    /// click handlers set. The choice is read right after ShowDialog returns, so it reflects
    /// whatever those handlers stored while the dialog was open.
    /// </summary>
    private IEnumerable<TemplateChoice> ShowTemplatesDialog(IWorkspace workspace, IUIFlow target,
        Lazy<IEnumerable<ScreenTemplate>> templates)
    {
           var targetESpace = target.GetESpace();
            var targetTheme = TemplatesHelper.GetApplicableTheme(target);

        // Each new dialog starts its preview generation at zero.
        PreviewImageGeneration = 0;
        ScreenComposition chosenScreenComposition;
        // TargetFlowName and InfoMessageReason both come from GetTargetFlow, so a subclass can
        // tell the user that the node will be created in a different flow.
        var dialog = new TemplatesDialog
        {

            Width = 1140,
            Height = 670,
            MinWidth = 960,
            MinHeight = 600,
            Features = new TemplateDialogFeatures
            {
                IncludeScreenInMenu =
                    WorkspaceProvider.Features.IsFeatureEnabled("5ff056cc-ecf1-5650-be72-f21b0e1db844")
            },
            CanIncludeScreenInMenu = CanIncludeScreenInMenu(targetESpace),
            IsEmailScreen = IsEmailScreen,
            TargetFlowName = GetTargetFlow(targetESpace, target, out var infoMessageReason).Name,
            InfoMessageReason = infoMessageReason,
            IsFeedbackDisabled = WorkspaceProvider.Settings.IsFeedbackDisabled,
        };

        dialog.GetTemplates += () => OnGetTemplates(dialog,workspace, templates);
        dialog.RefreshTemplates += () => OnRefreshTemplates(workspace, targetESpace, target);
        dialog.ViewRenderedWithData += () =>
        {
            var parameters = new TelemetryParameters();
            parameters.Add("eventName", "Screen Templates");
            parameters.Add("espaceType", targetESpace.Kind.ToString());

            SendTelemetryEvent("Screen Templates Loading Ended", parameters);
        };
        dialog.GetEmptyListReason += () => OnGetEmptyListReason(workspace, templates);
        dialog.SubmitFeedbackClick += () => OnSubmitFeedbackClick(workspace);
        dialog.OpenDoc += helpId => workspace.OpenDocumentation((int)helpId);
        dialog.OpenTemplatesAppOnForge += () => OpenTemplatesAppOnForge(workspace);
        dialog.OpenForgeResults += () => OnOpenForgeResults(dialog, workspace, target);
        dialog.SendTelemetryEvent += OnSendTelemetryEvent;
        dialog.LetUsKnowClick += () => OnLetUsKnowClicked(dialog, workspace);

        // Written by the click handlers; a null key after the dialog closes means nothing was
        // chosen.
        string? chosenKey = null;
        var chosenName = string.Empty;
        var includeScreenInMenu = false;
        chosenScreenComposition = default;
        dialog.CreateScreenClick +=
            (key, name, compatible, includeInMenu, screenComposition) =>
            {
                // An incompatible template needs explicit confirmation. If the user declines,
                // nothing is stored and the dialog stays open.
                if (compatible || AllowIncompatibleTemplateCreation(workspace))
                {
                    chosenKey = key;
                    chosenName = name;
                    chosenScreenComposition = screenComposition;
                    includeScreenInMenu = includeInMenu;

                    // Looked up only for telemetry; the title and category are sent as null when
                    // the key is not in the list.
                    var template = templates.Value.FirstOrDefault(t => t.Key == key);

                    var info = Manager.NodeName + " created with template";
                    var parameters = new TelemetryParameters();
                    parameters.Add("screenName", name);
                    parameters.Add("templateKey", key);
                    parameters.Add("templateTitle", template?.Title);
                    parameters.Add("templateCategory", template?.Category);
                    parameters.Add("includeInMenu", includeScreenInMenu);
                    parameters.Add("isTemplatesBundle", targetESpace.IsTemplateBundle);
                    parameters.Add("isTemplateCompatible", compatible);
                    parameters.Add("targetTheme", targetTheme?.GlobalKey);
                    parameters.Add("espaceType", targetESpace.Kind.ToString());

                    SendTelemetryEvent(info, parameters);

                    dialog.Close();
                }
            };
        // Resetting the key makes the returned choice signal cancellation.
        dialog.CancelClick += () =>
        {
            chosenKey = null;
            dialog.Close();
        };
        // Subscribing also installs the preview map built from this dialog's templates.
        dialog.CustomResourceRequested += OnCustomResourceRequested(templates);
        workspace.ShowDialog(dialog, "NewScreenFromTemplate", $"New {Manager.NodeName}");

        // The array always holds exactly one element, and its key is null when the user cancelled
        // or closed the dialog without creating.
        return new[] { new TemplateChoice(chosenKey, chosenName, includeScreenInMenu, chosenScreenComposition) };
    }
    
    /// <summary>
    /// Warns that the screen may look different from its preview; the result is true only when the
    /// user picks "Create Anyway".
    /// </summary>
    private static bool AllowIncompatibleTemplateCreation(IWorkspace workspace)
    {
        var dialogButtons = new[]
        {
            new MessageButton(MessageButtonResult.Ok, "Create Anyway"),
            new MessageButton(MessageButtonResult.Cancel, "Cancel")
        };
        return workspace.ShowMessage("Incompatible Themes",
                "The Screen you are about to create may look different than the preview.", DialogMessageType.Warning,
                dialogButtons) ==
            MessageButtonResult.Ok;
    }
}

/*
 * Email variant of the template dialog command. It lists a bundle's email templates, marks the
 * dialog as an email screen, and treats every template as theme compatible. When the current flow
 * cannot hold emails, it targets a compatible flow of the eSpace, or keeps the current flow and
 * has the dialog say that a compatible flow will be created. The "let us know" link sends
 * free-text feedback as telemetry, and the Forge link opens the email templates app.
 */
using System;
using System.Collections.Generic;
using BridaNia.Model;
using BridaNia.Model.Enumerations;
using BridaNia.Model.UI;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Commands;
using ServiceStudio.PluginAPI.Telemetry;
using ServiceStudio.PluginAPI.View;
using ServiceStudio.Plugins.Templates.Common.Model;

namespace ServiceStudio.Plugin.ScreenTemplates.Commands;

[CustomCommand(DisplayName = "CreateNewEmailFromTemplateCommand")]
class CreateEmailFromTemplateDialog : AbstractCreateUIFlowNodeFromTemplateDialog<IEmail, CreateEmailFromTemplateDialog>
{
    public CreateEmailFromTemplateDialog() : base(EmailTemplatesManager.Instance)
    {
    }

    protected override bool IsEmailScreen => true;

    protected override Func<TemplatesBundle, IEnumerable<ScreenTemplate>> InnerGetTemplates()
    {
        return bundle => bundle.EmailTemplates;
    }

    /// <summary>
    /// Example: if the current flow is incompatible and the eSpace has a compatible flow, that flow
    /// is returned with MoveToCompatibleUIFlow. If the eSpace has none, the current flow is
    /// returned with CreateCompatibleUIFlow.
    /// </summary>
    protected override IUIFlow GetTargetFlow(IESpace eSpace, IUIFlow currentFlow, out InfoMessageReason infoMessageReason)
    {
        if (EmailTemplatesManager.IsCompatible(currentFlow))
        {
            infoMessageReason = InfoMessageReason.None;
            return currentFlow;
        }

        var compatibleFlow = EmailTemplatesManager.GetCompatibleFlow(eSpace);

        infoMessageReason = compatibleFlow is null
            ? InfoMessageReason.CreateCompatibleUIFlow
            : InfoMessageReason.MoveToCompatibleUIFlow;

        return compatibleFlow ?? currentFlow;
    }

    /// <summary>
    /// Reports a match whatever the flow's theme keys are, so email templates are not judged by
    /// theme.
    /// </summary>
    protected override bool IsThemeCompatible(ScreenTemplate template, IReadOnlyCollection<string> flowThemeKeys)
    {
        return true;
    }

    protected override void OnLetUsKnowClicked(TemplatesDialog dialog, IWorkspace workspace)
    {
        workspace.ShowEmailTemplateSubmitFeedbackDialog("EmailTemplatesDialog",
            "Looking for something different?",
            "What email templates are you looking for?",
            "Describe what kind of email template would be useful to your business needs.",
            feedback =>
            {
                // Blank or whitespace feedback returns false and sends no telemetry; only
                // non-blank text is recorded.
                if (string.IsNullOrWhiteSpace(feedback)) return false;

                var info = "What email templates to create next";
                var parameters = new TelemetryParameters();
                parameters.Add("feedback", feedback);
                SendTelemetryEvent(info, parameters);
                return true;
            });
    }

    protected override void OpenTemplatesAppOnForge(IWorkspace workspace)
    {
        workspace.OpenAppOnForge(downloadAndInstallEmailTemplatesAppKey);
    }

    private static string downloadAndInstallEmailTemplatesAppKey = "<email-templates-forge-app-key>";
}

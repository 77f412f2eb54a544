/*
 * Shows the free edition modal dialog, at most one per top-level presenter, for a given scenario
 * or when the count of 1CPs reaches a feature-configured threshold. A static map records the open
 * dialog for each presenter, so a repeated request activates the existing dialog, and the dialog's
 * Closed event removes the entry. In invite scenarios with the feature flag on, the dialog can
 * send team invitations and close itself. Clicking the upgrade link opens a scenario-dependent
 * address and reports telemetry, with errors handled silently.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.Presenter.DialogWindows;
using ServiceStudio.View;

namespace ServiceStudio.Presenter;

public class FreeEditionDialogProvider
{
    private const string FreeEditionDialogString = "FreeEditionDialog";
    private const string GetMoreDoneWithYourTeamString = "Get more done with your team";

    /// <summary>
    /// Keyed by top-level presenter; an entry exists from creation until the dialog's Closed event,
    /// so this map alone prevents duplicate dialogs.
    /// </summary>
    private static readonly IDictionary<ITopLevelPresenter, IDialogPresenter>
        dialogsByTopLevelPresenter = new Dictionary<ITopLevelPresenter, IDialogPresenter>();

    public static void ShowDialog(ITopLevelPresenter topLevelPresenter, FreeEditionScenario freeEditionScenario)
    {
        ShowDialogInternal(topLevelPresenter, freeEditionScenario);
    }

    /// <summary>
    /// Both thresholds come from feature values as text; if one doesn't parse as an integer, its
    /// dialog never shows from here. The deploy check runs first and returns, so when both
    /// thresholds equal the count, only the deploy dialog appears.
    /// </summary>
    public static void ShowDialog(ITopLevelPresenter topLevelPresenter, int numberOfOneCPsInCurrentEnvironment)
    {
        var show1CpsDialog = int.TryParse(FeaturesProvider.Values.J2C_NumberOf1CPsToShowDeployToProductionDialog, out var numberOf1CPsToShowDeployToProductionDialog);
        if (show1CpsDialog && numberOfOneCPsInCurrentEnvironment == numberOf1CPsToShowDeployToProductionDialog)
        {
            ShowDialogInternal(topLevelPresenter, FreeEditionScenario.Deploy1CPsActionLimit);
            return;
        }
        
        var showInviteTeamDialog = int.TryParse(FeaturesProvider.Values.J2C_NumberOf1CPsToShowInviteTeamDialog, out var numberOf1CPsToShowInviteTeamDialog);
        // The invite dialog is also skipped once team members have been invited.
        if (showInviteTeamDialog && numberOfOneCPsInCurrentEnvironment == numberOf1CPsToShowInviteTeamDialog &&
            !TeamMemberInviteService.Instance.HasInvitedTeamMembers2("FreeEditionDialogProvider.ShowDialog", topLevelPresenter))
        {
            ShowDialogInternal(topLevelPresenter, FreeEditionScenario.InviteTeam1CpsActionLimit);
        }
    }

    private static void ShowDialogInternal(ITopLevelPresenter topLevelPresenter, FreeEditionScenario freeEditionScenario)
    {
        // A dialog already open for this presenter is brought forward instead of creating a second
        // one, and the requested scenario is ignored.
        if (dialogsByTopLevelPresenter.TryGetValue(topLevelPresenter, out var dialogPresenter) && dialogPresenter != null)
        {
            dialogPresenter.Activate();
            return;
        }

        // Invite mode needs both an invite scenario and the feature flag; it also decides the
        // dialog title, which is otherwise empty.
        var inviteFromServicestudio = (freeEditionScenario == FreeEditionScenario.InviteTeam1CpsActionLimit ||
                                       freeEditionScenario == FreeEditionScenario.InviteTeamActionLimit ||
                                       freeEditionScenario == FreeEditionScenario.InviteTeam) &&
                                      FeaturesProvider.Values.J2C_InviteFromServiceStudio;
        
        (var presenter, var dialogView, IFreeEditionView freeEditionView) =
            topLevelPresenter.CreateDialog<IFreeEditionView>(FreeEditionDialogString + freeEditionScenario.ToString(), inviteFromServicestudio ? GetMoreDoneWithYourTeamString : string.Empty);
        dialogView.Type = DialogType.Modal;
        // Registered before Display, so a request made while the dialog is showing finds it and
        // activates it.
        dialogsByTopLevelPresenter.Add(topLevelPresenter, presenter);

        freeEditionView.FreeEditionScenario = freeEditionScenario;
        freeEditionView.InviteFromServiceStudio = inviteFromServicestudio;
        freeEditionView.LinkClicked += () => TrackUpgradeNowLinkClick(topLevelPresenter, freeEditionScenario);
        // Invite and close handlers are wired only in invite mode.
        if (inviteFromServicestudio)
        {
            freeEditionView.InviteButtonClicked += (message) => InviteTeamMembersWrapper(topLevelPresenter, freeEditionView, message);
            freeEditionView.CloseDialog += () => presenter.Close();
        }
        
        presenter.Closed += () => dialogsByTopLevelPresenter.Remove(topLevelPresenter);
        TeamMemberInviteService.SendFreeEditionTelemetry(FreeEditionDialogString, freeEditionScenario);
        freeEditionView.Load();
        presenter.Display();
    }

    /// <summary>
    /// Passes the service's success flag and error message back to the view so the dialog can show
    /// the outcome.
    /// </summary>
    private static void InviteTeamMembersWrapper(ITopLevelPresenter topLevelPresenter, IFreeEditionView freeEditionView, string message)
    {
        var inviteTeamMembersResponse = TeamMemberInviteService.Instance.InviteTeamMembers("FreeEditionDialogProvider.InviteTeamMembers", topLevelPresenter, message);
        freeEditionView.OnInvitationResponse(inviteTeamMembersResponse.Success, inviteTeamMembersResponse.ErrorMessage);
    }

    /// <summary>
    /// Errors are caught by ExecuteWithSilentErrorHandling and reported as telemetry rather than
    /// raised to the view.
    /// </summary>
    private static void TrackUpgradeNowLinkClick(ITopLevelPresenter topLevelPresenter, FreeEditionScenario freeEditionScenario)
    {
        Safe.Action(() =>
        {
            // Disable BSG038 - Justification: Going forward we want to keep all cases for the UpgradeNowLink
            #pragma warning disable BSG038
            var url = freeEditionScenario switch
            {
                FreeEditionScenario.InviteTeam1CpsActionLimit or
                    FreeEditionScenario.InviteTeamActionLimit or
                    FreeEditionScenario.InviteTeam => TeamMemberInviteService.Instance.GetCompaniesBaseUrl(LoginEnvironmentChecker.LoginApiType),
                FreeEditionScenario.Deploy1CPsActionLimit =>
                    TeamMemberInviteService.Instance.TryGetActivationCode(topLevelPresenter, out var activationCode)
                        ? string.Format(TeamMemberInviteService.Instance.GetEnvironmentsBaseUrl(LoginEnvironmentChecker.LoginApiType), activationCode)
                        : string.Empty,
                _ => string.Empty
            };
            #pragma warning restore BSG038
            
            // Scenarios with no address open nothing and send no telemetry.
            if (url.IsNullOrEmpty())
                return;

            Runtime.Instance.Open(topLevelPresenter, new Uri(url));
            TeamMemberInviteService.SendFreeEditionTelemetryWithMessage("UpgradeNowLinkClicked", freeEditionScenario, url);
        }).ExecuteWithSilentErrorHandling("UpgradeNowLinkClicked", ExceptionType.Telemetry);
    }
}

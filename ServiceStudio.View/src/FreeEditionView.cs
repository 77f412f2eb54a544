/*
 * Scenario values and handler signatures for the free-edition dialog: close it, click a link, or
 * click invite, which passes the entered emails as one string.
 */
namespace ServiceStudio.View {
	public enum FreeEditionScenario {
		InviteTeamModulesMenu,
		DeployToProduction,
		InviteTeamModulesButton,
		InviteTeamDashboardButton,
		// chosen: the tree holds no value for this
		Deploy1CPsActionLimit,
		InviteTeam,
		InviteTeam1CpsActionLimit,
		InviteTeamActionLimit
	}
	public delegate void FreeEditionViewCloseDialogEventHandler();
	public delegate void FreeEditionViewInviteButtonClickedEventHandler(string emails);

	public delegate void FreeEditionViewLinkClickedEventHandler();
}

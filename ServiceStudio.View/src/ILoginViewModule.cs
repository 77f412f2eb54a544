/*
 * Declares the login module. The view pulls error messages, cached hosts and default login
 * information through Get events. It reports next steps, login, hostname changes, error link
 * clicks, environment management, forgotten passwords, clearing of errors and forgetting a
 * username. The host decides whether environment management is shown and which LoginMethod
 * applies. Methods push error messages, environment error visibility, the process stage, the
 * matching-username result and a full state refresh into the view.
 */
namespace ServiceStudio.View;

public interface ILoginViewModule
{
    ILoginView View { get; }

    event LoginViewGetLoginProcessErrorMessageEventHandler GetLoginProcessErrorMessage;
    event LoginViewGetLoginGlobalErrorMessageEventHandler GetLoginGlobalErrorMessage;
    event LoginViewNextEventHandler Next;
    event LoginViewGetCachedHostsEventHandler GetCachedHosts;
    event LoginViewGetDefaultLoginInfoWithEnvironmentEventHandler GetDefaultLoginInfoWithEnvironment;
    event LoginViewGetDefaultLoginInfoWithUsernameEventHandler GetDefaultLoginInfoWithUsername;
    event LoginViewGetLoginWithEnvironmentInfoEventHandler GetLoginWithEnvironmentInfo;
    event LoginViewGetLoginWithUsernameInfoEventHandler GetLoginWithUsernameInfo;
    event LoginViewLoginErrorLinkClickedEventHandler LoginErrorLinkClicked;
    event LoginViewManageEnvironmentsClickedEventHandler ManageEnvironmentsClicked;
    event LoginViewHostnameChangedEventHandler HostnameChanged;
    event LoginViewForgotPasswordClickedEventHandler ForgotPasswordClicked;
    event LoginViewLoginEventHandler Login;
    event LoginViewClearErrorMessagesEventHandler ClearErrorMessages;
    event LoginViewForgetUsernameEventHandler ForgetUsername;

    bool ShowManageEnvironments { get; set; }

    LoginMethod LoginMethod { get; set; }

    /// <summary>
    /// Both messages travel in one call, so the process error and the global error are always
    /// updated together.
    /// </summary>
    void RefreshErrorMessages(LoginProcessErrorMessage loginProcessErrorMessage, string loginGlobalErrorMessage);

    void SetInvalidEnvironmentErrorVisibility(bool isVisible);

    void SetLoginProcessStage(LoginProcessStage loginProcessStage);

    void ShowLoginWithEnvironmentAndUsername();

    void SetMatchingUsernameFound(bool wasFound);

    void RefreshState();
}

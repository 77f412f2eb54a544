/*
 * Login view callbacks: the view pulls defaults, per-hostname info, cached hosts and error
 * messages from handlers, and reports login, next, hostname changes and link clicks. Two info
 * shapes are used, one for environment login and one for username login.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate void LoginViewLoginEventHandler(LoginWithUsernameInfo loginUserInfo, LoginWithEnvironmentInfo loginEnvironmentInfo);

    public delegate void LoginViewNextEventHandler(LoginWithEnvironmentInfo loginInfo);

    public delegate void LoginViewClearErrorMessagesEventHandler();

    public delegate void LoginViewForgetUsernameEventHandler();

    public delegate void LoginViewLoginErrorLinkClickedEventHandler();

    public delegate void LoginViewManageEnvironmentsClickedEventHandler();

    public delegate void LoginViewForgotPasswordClickedEventHandler(string email);

    public delegate string LoginViewGetLoginGlobalErrorMessageEventHandler();

    public delegate LoginProcessErrorMessage LoginViewGetLoginProcessErrorMessageEventHandler();

    /// <summary>
    /// Looks up environment login info for a given hostname;
    /// LoginViewGetLoginWithUsernameInfoEventHandler does the same for the username form.
    /// </summary>
    public delegate LoginWithEnvironmentInfo LoginViewGetLoginWithEnvironmentInfoEventHandler(string hostname);

    public delegate LoginWithEnvironmentInfo LoginViewGetDefaultLoginInfoWithEnvironmentEventHandler();

    public delegate LoginWithUsernameInfo LoginViewGetLoginWithUsernameInfoEventHandler(string hostname);

    public delegate LoginWithUsernameInfo LoginViewGetDefaultLoginInfoWithUsernameEventHandler();

    /// <summary>
    /// Returns one environment info entry per cached host.
    /// </summary>
    public delegate LoginWithEnvironmentInfo[] LoginViewGetCachedHostsEventHandler();

    public delegate void LoginViewHostnameChangedEventHandler(string hostname);
}

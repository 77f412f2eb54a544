/*
 * Exposes the login screen's script module through the ServiceStudio.View.ILoginView contract. No
 * accessor or method here does work of its own: each forwards to Component, which the ViewAdapter
 * base supplies and which is typed as ILoginViewModuleReact. As a result, handlers end up stored
 * on the module's events and calls go straight to the module. LoginViewModule creates one of these
 * adapters in GetViewAdapter, passing itself and a view name, and caches it; the other constructor
 * takes a LoginView instead.
 */
namespace ServiceStudio.WebViewImplementation
{
    internal class LoginViewAdapter : ViewAdapter<ILoginViewModuleReact>, ServiceStudio.View.ILoginView
    {
        public LoginViewAdapter(LoginView view) : base(view) { }
        /// <summary>
        /// This is the constructor LoginViewModule.GetViewAdapter uses, and it always passes a name
        /// there. The viewName is null only when a caller leaves it out.
        /// </summary>
        public LoginViewAdapter(ILoginViewModuleReact module, string viewName = null) : base(module, viewName) { }

        /// <summary>
        /// Returns the adapter itself, so a caller holding the interface reaches the same object
        /// and the same forwarded events.
        /// </summary>
        public ServiceStudio.View.ILoginView View { get { return this; } }

        /// <summary>
        /// Each event here has explicit add and remove accessors that subscribe the handler on
        /// Component rather than on the adapter. A handler added here is therefore raised when the
        /// module's Properties object is called. For request-style events such as this one, the
        /// handler's return value becomes the return value of the matching Properties method.
        /// </summary>
        public event ServiceStudio.View.LoginViewGetLoginProcessErrorMessageEventHandler GetLoginProcessErrorMessage { add { Component.GetLoginProcessErrorMessage += value; } remove { Component.GetLoginProcessErrorMessage -= value; } }
        public event ServiceStudio.View.LoginViewGetLoginGlobalErrorMessageEventHandler GetLoginGlobalErrorMessage { add { Component.GetLoginGlobalErrorMessage += value; } remove { Component.GetLoginGlobalErrorMessage -= value; } }
        public event ServiceStudio.View.LoginViewNextEventHandler Next { add { Component.Next += value; } remove { Component.Next -= value; } }
        public event ServiceStudio.View.LoginViewGetCachedHostsEventHandler GetCachedHosts { add { Component.GetCachedHosts += value; } remove { Component.GetCachedHosts -= value; } }
        public event ServiceStudio.View.LoginViewGetDefaultLoginInfoWithEnvironmentEventHandler GetDefaultLoginInfoWithEnvironment { add { Component.GetDefaultLoginInfoWithEnvironment += value; } remove { Component.GetDefaultLoginInfoWithEnvironment -= value; } }
        public event ServiceStudio.View.LoginViewGetDefaultLoginInfoWithUsernameEventHandler GetDefaultLoginInfoWithUsername { add { Component.GetDefaultLoginInfoWithUsername += value; } remove { Component.GetDefaultLoginInfoWithUsername -= value; } }
        public event ServiceStudio.View.LoginViewGetLoginWithEnvironmentInfoEventHandler GetLoginWithEnvironmentInfo { add { Component.GetLoginWithEnvironmentInfo += value; } remove { Component.GetLoginWithEnvironmentInfo -= value; } }
        public event ServiceStudio.View.LoginViewGetLoginWithUsernameInfoEventHandler GetLoginWithUsernameInfo { add { Component.GetLoginWithUsernameInfo += value; } remove { Component.GetLoginWithUsernameInfo -= value; } }
        public event ServiceStudio.View.LoginViewLoginErrorLinkClickedEventHandler LoginErrorLinkClicked { add { Component.LoginErrorLinkClicked += value; } remove { Component.LoginErrorLinkClicked -= value; } }
        public event ServiceStudio.View.LoginViewManageEnvironmentsClickedEventHandler ManageEnvironmentsClicked { add { Component.ManageEnvironmentsClicked += value; } remove { Component.ManageEnvironmentsClicked -= value; } }
        public event ServiceStudio.View.LoginViewHostnameChangedEventHandler HostnameChanged { add { Component.HostnameChanged += value; } remove { Component.HostnameChanged -= value; } }
        public event ServiceStudio.View.LoginViewForgotPasswordClickedEventHandler ForgotPasswordClicked { add { Component.ForgotPasswordClicked += value; } remove { Component.ForgotPasswordClicked -= value; } }
        public event ServiceStudio.View.LoginViewLoginEventHandler Login { add { Component.Login += value; } remove { Component.Login -= value; } }
        public event ServiceStudio.View.LoginViewClearErrorMessagesEventHandler ClearErrorMessages { add { Component.ClearErrorMessages += value; } remove { Component.ClearErrorMessages -= value; } }
        public event ServiceStudio.View.LoginViewForgetUsernameEventHandler ForgetUsername { add { Component.ForgetUsername += value; } remove { Component.ForgetUsername -= value; } }

        /// <summary>
        /// Reads and writes the module's auto-properties directly. On the module, setting them runs
        /// no script call; their values are only read out through PropertiesValues.
        /// </summary>
        public bool ShowManageEnvironments { get { return Component.ShowManageEnvironments; } set { Component.ShowManageEnvironments = value; } }
        public ServiceStudio.View.LoginMethod LoginMethod { get { return Component.LoginMethod; } set { Component.LoginMethod = value; } }
        /// <summary>
        /// Like the other methods below, this passes its arguments unchanged to the module, which
        /// hands a script method name and the same arguments to ExecutionEngine.ExecuteMethod.
        /// </summary>
        public void RefreshErrorMessages(ServiceStudio.View.LoginProcessErrorMessage loginProcessErrorMessage, string loginGlobalErrorMessage)
        {
            Component.RefreshErrorMessages(loginProcessErrorMessage, loginGlobalErrorMessage);
        }
        public void SetInvalidEnvironmentErrorVisibility(bool isVisible)
        {
            Component.SetInvalidEnvironmentErrorVisibility(isVisible);
        }
        public void SetLoginProcessStage(ServiceStudio.View.LoginProcessStage loginProcessStage)
        {
            Component.SetLoginProcessStage(loginProcessStage);
        }
        public void ShowLoginWithEnvironmentAndUsername()
        {
            Component.ShowLoginWithEnvironmentAndUsername();
        }
        public void SetMatchingUsernameFound(bool wasFound)
        {
            Component.SetMatchingUsernameFound(wasFound);
        }
        public void RefreshState()
        {
            Component.RefreshState();
        }

        /// <summary>
        /// The explicit implementation keeps IWebView.ViewName off the adapter's public surface. It
        /// returns the ViewName held by the ViewAdapter base.
        /// </summary>
        string ServiceStudio.View.IWebView.ViewName { get { return ViewName; } }
    }
}

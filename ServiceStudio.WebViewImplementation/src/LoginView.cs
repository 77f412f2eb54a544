/*
 * Hosts a LoginViewModule as a React view control and exposes it as ILoginViewModule without
 * adding logic. Fifteen events, two properties and six commands each forward to the module under
 * the same name and with the same arguments. Handlers subscribed here are attached to the module's
 * events, and values set here are stored on the module; the control itself keeps only its cached
 * adapter. View offers the same control through a LoginViewAdapter for callers that work with
 * ILoginView.
 */
namespace ServiceStudio.WebViewImplementation
{
    using ReactViewControl;
    using ServiceStudio.WebViewImplementation.Framework;
    using ServiceStudio.View;

    public class LoginView : ExtendedReactView, ILoginViewModule
    {
        private ILoginView view;
        /// <summary>
        /// Created once on first read and then reused, so repeated reads hand back the same
        /// adapter.
        /// </summary>
        public ILoginView View => view ?? (view = new LoginViewAdapter(this));

        /// <summary>
        /// Each control builds its own module and hands it to the base constructor.
        /// </summary>
        public LoginView()
            : base(new LoginViewModule())
        {
        }

        /// <summary>
        /// Gives typed access to the module supplied in the constructor. The cast expects that
        /// LoginViewModule.
        /// </summary>
        protected LoginViewModule MainModule => (LoginViewModule)base.MainModule;

        /// <summary>
        /// Add and remove go straight to the module's event, so this control stores no delegates. A
        /// handler added here can also be removed from the module directly.
        /// </summary>
        public event LoginViewGetLoginProcessErrorMessageEventHandler GetLoginProcessErrorMessage { add { MainModule.GetLoginProcessErrorMessage += value; } remove { MainModule.GetLoginProcessErrorMessage -= value; } }
        public event LoginViewGetLoginGlobalErrorMessageEventHandler GetLoginGlobalErrorMessage { add { MainModule.GetLoginGlobalErrorMessage += value; } remove { MainModule.GetLoginGlobalErrorMessage -= value; } }
        public event LoginViewNextEventHandler Next { add { MainModule.Next += value; } remove { MainModule.Next -= value; } }
        public event LoginViewGetCachedHostsEventHandler GetCachedHosts { add { MainModule.GetCachedHosts += value; } remove { MainModule.GetCachedHosts -= value; } }
        public event LoginViewGetDefaultLoginInfoWithEnvironmentEventHandler GetDefaultLoginInfoWithEnvironment { add { MainModule.GetDefaultLoginInfoWithEnvironment += value; } remove { MainModule.GetDefaultLoginInfoWithEnvironment -= value; } }
        public event LoginViewGetDefaultLoginInfoWithUsernameEventHandler GetDefaultLoginInfoWithUsername { add { MainModule.GetDefaultLoginInfoWithUsername += value; } remove { MainModule.GetDefaultLoginInfoWithUsername -= value; } }
        public event LoginViewGetLoginWithEnvironmentInfoEventHandler GetLoginWithEnvironmentInfo { add { MainModule.GetLoginWithEnvironmentInfo += value; } remove { MainModule.GetLoginWithEnvironmentInfo -= value; } }
        public event LoginViewGetLoginWithUsernameInfoEventHandler GetLoginWithUsernameInfo { add { MainModule.GetLoginWithUsernameInfo += value; } remove { MainModule.GetLoginWithUsernameInfo -= value; } }
        public event LoginViewLoginErrorLinkClickedEventHandler LoginErrorLinkClicked { add { MainModule.LoginErrorLinkClicked += value; } remove { MainModule.LoginErrorLinkClicked -= value; } }
        public event LoginViewManageEnvironmentsClickedEventHandler ManageEnvironmentsClicked { add { MainModule.ManageEnvironmentsClicked += value; } remove { MainModule.ManageEnvironmentsClicked -= value; } }
        public event LoginViewHostnameChangedEventHandler HostnameChanged { add { MainModule.HostnameChanged += value; } remove { MainModule.HostnameChanged -= value; } }
        public event LoginViewForgotPasswordClickedEventHandler ForgotPasswordClicked { add { MainModule.ForgotPasswordClicked += value; } remove { MainModule.ForgotPasswordClicked -= value; } }
        public event LoginViewLoginEventHandler Login { add { MainModule.Login += value; } remove { MainModule.Login -= value; } }
        public event LoginViewClearErrorMessagesEventHandler ClearErrorMessages { add { MainModule.ClearErrorMessages += value; } remove { MainModule.ClearErrorMessages -= value; } }
        public event LoginViewForgetUsernameEventHandler ForgetUsername { add { MainModule.ForgetUsername += value; } remove { MainModule.ForgetUsername -= value; } }
        /// <summary>
        /// Both properties read and write the module's values on every access, never a copy cached
        /// here. A change made through the module is therefore visible here at once.
        /// </summary>
        public bool ShowManageEnvironments { get { return MainModule.ShowManageEnvironments; } set { MainModule.ShowManageEnvironments = value; } }
        public LoginMethod LoginMethod { get { return MainModule.LoginMethod; } set { MainModule.LoginMethod = value; } }
        /// <summary>
        /// Both arguments pass through unchanged; how null or empty values are handled is decided
        /// by the module.
        /// </summary>
        public void RefreshErrorMessages(LoginProcessErrorMessage loginProcessErrorMessage, string loginGlobalErrorMessage) { MainModule.RefreshErrorMessages(loginProcessErrorMessage, loginGlobalErrorMessage); }
        /// <summary>
        /// Visibility, stage and match flags go to the module exactly as given. None of these
        /// methods check them or keep them in this control.
        /// </summary>
        public void SetInvalidEnvironmentErrorVisibility(bool isVisible) { MainModule.SetInvalidEnvironmentErrorVisibility(isVisible); }
        public void SetLoginProcessStage(LoginProcessStage loginProcessStage) { MainModule.SetLoginProcessStage(loginProcessStage); }
        /// <summary>
        /// ShowLoginWithEnvironmentAndUsername and RefreshState take no arguments, so only the
        /// module decides what they change.
        /// </summary>
        public void ShowLoginWithEnvironmentAndUsername() { MainModule.ShowLoginWithEnvironmentAndUsername(); }
        public void SetMatchingUsernameFound(bool wasFound) { MainModule.SetMatchingUsernameFound(wasFound); }
        public void RefreshState() { MainModule.RefreshState(); }
    }
}

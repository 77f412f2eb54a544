/*
 * Hosts the login screen's script module and connects it to .NET in both directions. Calls from
 * .NET, such as RefreshErrorMessages, pass a camelCase script method name and the arguments to
 * ExecutionEngine.ExecuteMethod. Calls from the script arrive on the Properties object built by
 * CreateNativeObject and are raised as the events declared here. MainJsSource, NativeObjectName
 * and ModuleName give the names the ViewModuleContainer base works with, Events lists the event
 * names, and PropertiesValues supplies the current values of the two settable properties.
 */
using System.Collections.Generic;

namespace ServiceStudio.WebViewImplementation
{
    /// <summary>
    /// The script side of the module as the adapters see it: the view module contract of ServiceStudio.View.
    /// </summary>
    public interface ILoginViewModuleReact : ReactViewControl.IViewModule, global::ServiceStudio.View.ILoginViewModule
    {
    }

    public partial class LoginViewModule : ReactViewControl.ViewModuleContainer, ILoginViewModuleReact
    {
        /// <summary>
        /// Holds the single adapter created by GetViewAdapter; it stays null until the first
        /// request.
        /// </summary>
        private ServiceStudio.View.ILoginView view;
        public virtual ServiceStudio.View.ILoginView View
        {
            get
            {
                // Passes an empty view name. If this getter runs before any other GetViewAdapter
                // call, the cached adapter keeps that empty name from then on.
                return GetViewAdapter("");
            }
        }

        internal ServiceStudio.View.ILoginView GetViewAdapter(string viewName)
        {
            // Creates the adapter on first use and returns the same instance afterwards, so
            // viewName only matters on that first call. For example, GetViewAdapter("a") followed
            // by GetViewAdapter("b") returns one adapter, built with "a".
            return this.view ?? (this.view = new LoginViewAdapter(this, viewName));
        }

        /// <summary>
        /// These are plain auto-properties: setting them calls no script method. Their values are
        /// read each time PropertiesValues is evaluated.
        /// </summary>
        public bool ShowManageEnvironments { get; set; }
        public ServiceStudio.View.LoginMethod LoginMethod { get; set; }
        public void RefreshErrorMessages(ServiceStudio.View.LoginProcessErrorMessage loginProcessErrorMessage, string loginGlobalErrorMessage)
        {
            // The string is the script method's name in camelCase, and the arguments follow in the
            // order given.
            ExecutionEngine.ExecuteMethod(this, "refreshErrorMessages", loginProcessErrorMessage, loginGlobalErrorMessage);
        }
        public void SetInvalidEnvironmentErrorVisibility(bool isVisible)
        {
            ExecutionEngine.ExecuteMethod(this, "setInvalidEnvironmentErrorVisibility", isVisible);
        }
        public void SetLoginProcessStage(ServiceStudio.View.LoginProcessStage loginProcessStage)
        {
            ExecutionEngine.ExecuteMethod(this, "setLoginProcessStage", loginProcessStage);
        }
        public void ShowLoginWithEnvironmentAndUsername()
        {
            ExecutionEngine.ExecuteMethod(this, "showLoginWithEnvironmentAndUsername");
        }
        public void SetMatchingUsernameFound(bool wasFound)
        {
            ExecutionEngine.ExecuteMethod(this, "setMatchingUsernameFound", wasFound);
        }
        public void RefreshState()
        {
            ExecutionEngine.ExecuteMethod(this, "refreshState");
        }
        /// <summary>
        /// These events are raised only through the nested Properties class; nothing else in this
        /// class invokes them.
        /// </summary>
        public event ServiceStudio.View.LoginViewGetLoginProcessErrorMessageEventHandler GetLoginProcessErrorMessage;
        public event ServiceStudio.View.LoginViewGetLoginGlobalErrorMessageEventHandler GetLoginGlobalErrorMessage;
        public event ServiceStudio.View.LoginViewNextEventHandler Next;
        public event ServiceStudio.View.LoginViewGetCachedHostsEventHandler GetCachedHosts;
        public event ServiceStudio.View.LoginViewGetDefaultLoginInfoWithEnvironmentEventHandler GetDefaultLoginInfoWithEnvironment;
        public event ServiceStudio.View.LoginViewGetDefaultLoginInfoWithUsernameEventHandler GetDefaultLoginInfoWithUsername;
        public event ServiceStudio.View.LoginViewGetLoginWithEnvironmentInfoEventHandler GetLoginWithEnvironmentInfo;
        public event ServiceStudio.View.LoginViewGetLoginWithUsernameInfoEventHandler GetLoginWithUsernameInfo;
        public event ServiceStudio.View.LoginViewLoginErrorLinkClickedEventHandler LoginErrorLinkClicked;
        public event ServiceStudio.View.LoginViewManageEnvironmentsClickedEventHandler ManageEnvironmentsClicked;
        public event ServiceStudio.View.LoginViewHostnameChangedEventHandler HostnameChanged;
        public event ServiceStudio.View.LoginViewForgotPasswordClickedEventHandler ForgotPasswordClicked;
        public event ServiceStudio.View.LoginViewLoginEventHandler Login;
        public event ServiceStudio.View.LoginViewClearErrorMessagesEventHandler ClearErrorMessages;
        public event ServiceStudio.View.LoginViewForgetUsernameEventHandler ForgetUsername;

        /// <summary>
        /// Path of the generated script bundle. ModuleName and NativeObjectName below share its
        /// Login prefix.
        /// </summary>
        protected override string MainJsSource { get { return "/ServiceStudio.WebViewImplementation/Generated/Login.view.js"; } }
        protected override string NativeObjectName { get { return "LoginView"; } }
        protected override string ModuleName { get { return "Login.view"; } }
        protected override object CreateNativeObject()
        {
            // Each call returns a new Properties bound to this module. The instances share nothing
            // except the owner.
            return new Properties(this);
        }
        protected override string[] Events
        {
            get
            {
                // Each entry is the camelCase form of a Properties method, fifteen in all, in the
                // same order as IProperties. A new array is built on every read.
                return new string[] { "getLoginProcessErrorMessage", "getLoginGlobalErrorMessage", "next", "getCachedHosts", "getDefaultLoginInfoWithEnvironment", "getDefaultLoginInfoWithUsername", "getLoginWithEnvironmentInfo", "getLoginWithUsernameInfo", "loginErrorLinkClicked", "manageEnvironmentsClicked", "hostnameChanged", "forgotPasswordClicked", "login", "clearErrorMessages", "forgetUsername" };
            }
        }
        protected override KeyValuePair<string, object>[] PropertiesValues
        {
            get
            {
                // The array is built fresh on each read, so each value is the property's value at
                // that moment. Each key is the camelCase form of its property; for example,
                // LoginMethod becomes "loginMethod".
                return new KeyValuePair<string, object>[]
                {
                    new KeyValuePair<string, object>("showManageEnvironments", ShowManageEnvironments),
                    new KeyValuePair<string, object>("loginMethod", LoginMethod)
                };
            }
        }
    }
}

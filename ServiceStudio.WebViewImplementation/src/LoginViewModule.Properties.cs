/*
 * Defines the native object that the script side of the login module calls into;
 * LoginViewModule.CreateNativeObject returns a Properties bound to that module. Each of the
 * fifteen methods raises the event of the same name on the owning module, and the getters hand the
 * handler's result back. The object keeps no state beyond the owner reference, so adding or
 * removing handlers on the module takes effect on the next call.
 */
namespace ServiceStudio.WebViewImplementation
{
    partial class LoginViewModule
    {
        /// <summary>
        /// The fifteen members line up one for one with the camelCase names listed in
        /// LoginViewModule.Events.
        /// </summary>
        internal interface IProperties
        {
            ServiceStudio.View.LoginProcessErrorMessage GetLoginProcessErrorMessage();
            string GetLoginGlobalErrorMessage();
            void Next(ServiceStudio.View.LoginWithEnvironmentInfo loginInfo);
            ServiceStudio.View.LoginWithEnvironmentInfo[] GetCachedHosts();
            ServiceStudio.View.LoginWithEnvironmentInfo GetDefaultLoginInfoWithEnvironment();
            ServiceStudio.View.LoginWithUsernameInfo GetDefaultLoginInfoWithUsername();
            ServiceStudio.View.LoginWithEnvironmentInfo GetLoginWithEnvironmentInfo(string hostname);
            ServiceStudio.View.LoginWithUsernameInfo GetLoginWithUsernameInfo(string hostname);
            void LoginErrorLinkClicked();
            void ManageEnvironmentsClicked();
            void HostnameChanged(string hostname);
            void ForgotPasswordClicked(string email);
            void Login(ServiceStudio.View.LoginWithUsernameInfo loginUserInfo, ServiceStudio.View.LoginWithEnvironmentInfo loginEnvironmentInfo);
            void ClearErrorMessages();
            void ForgetUsername();
        }

        private class Properties : IProperties
        {
            /// <summary>
            /// Set once in the constructor. Every call reads the owner's event delegate as it is at
            /// that moment.
            /// </summary>
            protected LoginViewModule Owner { get; }

            public Properties(LoginViewModule owner)
            {
                Owner = owner;
            }
            public ServiceStudio.View.LoginProcessErrorMessage GetLoginProcessErrorMessage()
            {
                // With no handler subscribed, the null-conditional yields null and the ?? falls
                // back to the type's default. With several handlers, delegate invocation returns
                // the result of the last one.
                return Owner.GetLoginProcessErrorMessage?.Invoke() ?? default(ServiceStudio.View.LoginProcessErrorMessage);
            }
            public string GetLoginGlobalErrorMessage()
            {
                // This getter has no ?? fallback, so with no handler subscribed the caller
                // receives null.
                return Owner.GetLoginGlobalErrorMessage?.Invoke();
            }
            public void Next(ServiceStudio.View.LoginWithEnvironmentInfo loginInfo)
            {
                // With no subscriber, the call is dropped without any effect.
                Owner.Next?.Invoke(loginInfo);
            }
            public ServiceStudio.View.LoginWithEnvironmentInfo[] GetCachedHosts()
            {
                // When nothing is subscribed this returns null, not an empty array, so callers
                // must handle a null list.
                return Owner.GetCachedHosts?.Invoke();
            }
            public ServiceStudio.View.LoginWithEnvironmentInfo GetDefaultLoginInfoWithEnvironment()
            {
                return Owner.GetDefaultLoginInfoWithEnvironment?.Invoke() ?? default(ServiceStudio.View.LoginWithEnvironmentInfo);
            }
            public ServiceStudio.View.LoginWithUsernameInfo GetDefaultLoginInfoWithUsername()
            {
                return Owner.GetDefaultLoginInfoWithUsername?.Invoke() ?? default(ServiceStudio.View.LoginWithUsernameInfo);
            }
            public ServiceStudio.View.LoginWithEnvironmentInfo GetLoginWithEnvironmentInfo(string hostname)
            {
                // The hostname is passed through untouched, null or empty included. The result is
                // whatever the handler returns for it, or the type's default when no handler is
                // subscribed.
                return Owner.GetLoginWithEnvironmentInfo?.Invoke(hostname) ?? default(ServiceStudio.View.LoginWithEnvironmentInfo);
            }
            public ServiceStudio.View.LoginWithUsernameInfo GetLoginWithUsernameInfo(string hostname)
            {
                return Owner.GetLoginWithUsernameInfo?.Invoke(hostname) ?? default(ServiceStudio.View.LoginWithUsernameInfo);
            }
            public void LoginErrorLinkClicked()
            {
                Owner.LoginErrorLinkClicked?.Invoke();
            }
            public void ManageEnvironmentsClicked()
            {
                Owner.ManageEnvironmentsClicked?.Invoke();
            }
            public void HostnameChanged(string hostname)
            {
                Owner.HostnameChanged?.Invoke(hostname);
            }
            public void ForgotPasswordClicked(string email)
            {
                Owner.ForgotPasswordClicked?.Invoke(email);
            }
            public void Login(ServiceStudio.View.LoginWithUsernameInfo loginUserInfo, ServiceStudio.View.LoginWithEnvironmentInfo loginEnvironmentInfo)
            {
                // Both info objects reach the handler exactly as received; this layer checks
                // neither of them.
                Owner.Login?.Invoke(loginUserInfo, loginEnvironmentInfo);
            }
            public void ClearErrorMessages()
            {
                Owner.ClearErrorMessages?.Invoke();
            }
            public void ForgetUsername()
            {
                Owner.ForgetUsername?.Invoke();
            }
        }
    }
}

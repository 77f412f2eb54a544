/*
 * Token-based login info whose token is kept in step with the identity service's token manager.
 * The copying constructor copies the shared fields and clones the token only when the source is
 * also an ExtendedLoginInfoWithTokens; a null token stays null.
 */
using System;
using BridaNia.Communication.Identity.Identity;
using IdentityService = BridaNia.Communication.Identity.Identity.IdentityService;
using BridaNia.Communication.Identity.Login;

namespace ServiceStudio.Common.ExtendedLoginInfo {
    public class ExtendedLoginInfoWithTokens : LoginInfoWithTokens, IExtendedLoginInfo {
        public static readonly ExtendedLoginInfoWithTokens Empty = new ExtendedLoginInfoWithTokens();

        public DateTime LastLogin { get; set; }

        public CompanyInfo CompanyInfo { get; set; }
        
        public string CustomName { get; set; } = string.Empty;

        public ExtendedLoginInfoWithTokens() {
        }

        public ExtendedLoginInfoWithTokens(IExtendedLoginInfo loginInfo) {
            LastLogin = loginInfo.LastLogin;
            CustomName = loginInfo.CustomName;
            HostInfo = loginInfo.HostInfo;
            UserName = loginInfo.UserName;
            DoNotSaveSecret = loginInfo.DoNotSaveSecret;
            CompanyInfo = loginInfo.CompanyInfo;
            
            if (loginInfo as ExtendedLoginInfoWithTokens is { } extendedLoginInfoWithTokens)
                Token = extendedLoginInfoWithTokens.Token?.Clone();
        }
        
        /// <summary>
        /// Fetches the token for this login from the token manager and stores it in Token before
        /// the base class builds the secret, so each request uses the manager's current token.
        /// </summary>
        public override string GetSecretForWebServiceRequest() {
            // Gets the token from token manager
            Token = IdentityService.ServiceCenterIdentityTokenManager.ForServiceStudio.GetTokenForServerCall(this);
            return base.GetSecretForWebServiceRequest();
        }

        public override void ResetSecret() {
            // Removes the token from token manager
            IdentityService.ServiceCenterIdentityTokenManager.ForServiceStudio.TryRemoveTokensByLoginInfo(this);
            Token = null;
        }
        
        /// <summary>
        /// Unlike ResetSecret, this only drops the manager's tokens and leaves the Token field as
        /// it is.
        /// </summary>
        public void RenewSecret() {
            // Removes the token from token manager
            IdentityService.ServiceCenterIdentityTokenManager.ForServiceStudio.TryRemoveTokensByLoginInfo(this);
        }
    }
}

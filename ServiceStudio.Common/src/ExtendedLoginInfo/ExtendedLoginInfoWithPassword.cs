/*
 * Login info with a password secret that also carries last login time, a custom name and company
 * info. The copying constructor takes the shared fields from any IExtendedLoginInfo but copies
 * Secret only when the source is itself an ExtendedLoginInfoWithPassword, so converting a
 * token-based login does not carry a secret over.
 */
using System;
using BridaNia.Communication.Identity.Login;

namespace ServiceStudio.Common.ExtendedLoginInfo {
    public class ExtendedLoginInfoWithPassword :LoginInfoWithPassword , IExtendedLoginInfo {
        public static readonly ExtendedLoginInfoWithPassword Empty = new ExtendedLoginInfoWithPassword();

        public string CustomName { get; set; } = string.Empty;

        public ExtendedLoginInfoWithPassword() {
        }
        public ExtendedLoginInfoWithPassword(IExtendedLoginInfo loginInfo) {
            LastLogin = loginInfo.LastLogin;
            CustomName = loginInfo.CustomName;
            HostInfo = loginInfo.HostInfo;
            UserName = loginInfo.UserName;
            DoNotSaveSecret = loginInfo.DoNotSaveSecret;
            CompanyInfo = loginInfo.CompanyInfo;
            if (loginInfo as ExtendedLoginInfoWithPassword is { } extendedLoginInfoWithPasword) {
                Secret = loginInfo.Secret;
            }
        }

        public DateTime LastLogin { get; set; }

        public CompanyInfo CompanyInfo { get; set; }
    }
}

/*
 * Converts an IExtendedLoginInfo to the concrete password or token type and compares login infos
 * by server. A value counts as null-or-default when it is null or equal to either type's Empty
 * instance.
 */
using BridaNia.Communication.Identity.Login;

namespace ServiceStudio.Common.ExtendedLoginInfo {
    public static class ExtendedLoginInfoExtensions {
        /// <summary>
        /// Checks if it is of type ExtendedLoginInfoWithPassword, if it is not, it converts it
        /// </summary>
        public static ExtendedLoginInfoWithPassword AsExtendedLoginInfoWithPasswordType(this IExtendedLoginInfo loginInfo) {
            // Returns the same object when it already has the wanted type; otherwise builds a new
            // copy through the copying constructor.
            return (loginInfo as ExtendedLoginInfoWithPassword) ?? new ExtendedLoginInfoWithPassword(loginInfo);
        }

        /// <summary>
        /// Checks if it is of type ExtendedLoginInfoWithTokens, if it is not, it converts it
        /// </summary>
        public static ExtendedLoginInfoWithTokens AsExtendedLoginInfoWithTokenType(this IExtendedLoginInfo loginInfo) {
            return (loginInfo as ExtendedLoginInfoWithTokens) ?? new ExtendedLoginInfoWithTokens(loginInfo);
        }
        
        public static bool AreEqualIgnoringAuthProtocolAndUsername(this IExtendedLoginInfo target, IExtendedLoginInfo other) {
            // If either side is null or default, they match only when both are. The same rule then
            // applies to HostInfo. After that, only host name equivalence and port number decide,
            // so user name, custom name and other fields are ignored.
            if (target.IsNullOrDefault() || other.IsNullOrDefault())
                return target.IsNullOrDefault() && other.IsNullOrDefault();
            if (target.HostInfo.IsNullOrDefault() || other.HostInfo.IsNullOrDefault())
                return target.HostInfo.IsNullOrDefault() && other.HostInfo.IsNullOrDefault();
        
            return HostInfoUtils.AreHostnamesEquivalent(target.HostInfo.HostName, other.HostInfo.HostName) &&
                   target.HostInfo.PortNumber == other.HostInfo.PortNumber;
        }
        
        public static bool IsNullOrDefault(this IExtendedLoginInfo loginInfo) {
            return loginInfo == null ||
                   loginInfo.Equals(ExtendedLoginInfoWithPassword.Empty) ||
                   loginInfo.Equals(ExtendedLoginInfoWithTokens.Empty);
        }
    }
}

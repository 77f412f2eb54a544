using System;
using System.Collections.Generic;

namespace ServiceStudio.PluginAPI.Model {
    /// <summary>
    /// Object containing the authentication headers that must be sent to impersonate the logged user when
    /// making GET requests to the Forge.
    /// </summary>
    public class ForgeAuthenticationInfo {

        /// <summary>
        /// gets the dictionary containing tho authentication headers.
        /// </summary>
        public IDictionary<string, string> AuthenticationHeaders { get; }

        /// <summary>
        /// Constructor for ForgeAuthenticationInfo.
        /// </summary>
        /// <param name="authenticationHeaders">The authentication headers to send</param>
        public ForgeAuthenticationInfo(IDictionary<string, string> authenticationHeaders) {
            // The dictionary reference is kept as given, so later changes by the caller are
            // visible here.
            AuthenticationHeaders = authenticationHeaders;
        }
    }
}

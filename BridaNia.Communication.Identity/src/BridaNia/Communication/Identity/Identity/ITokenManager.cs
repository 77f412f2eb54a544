/*
 * Contract for obtaining an IdentityToken for a debugging session from login info and requested
 * scopes.
 */
using System.Collections.Generic;
using BridaNia.Communication.Identity.Login;

namespace BridaNia.Communication.Identity.Identity {
	public interface ITokenManager {
		IdentityToken GetTokenForDebuggingSession(ILoginInfoBase loginInfo,
			string[] requestedScopes, List<string> extraLogs,
			bool strictScopeMatch = false);
	}
}

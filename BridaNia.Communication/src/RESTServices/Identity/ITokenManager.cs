/*
 * Contract for getting an IdentityToken for a debugging session from login info and requested
 * scopes.
 */
using System.Collections.Generic;
using BridaNia.Communication.Login;

namespace BridaNia.Communication.RESTServices.Identity {
	public interface ITokenManager {
		IdentityToken GetTokenForDebuggingSession(ILoginInfoBase loginInfo, string[] requestedScopes, List<string> extraLogs, bool strictScopeMatch = false);
	}
}

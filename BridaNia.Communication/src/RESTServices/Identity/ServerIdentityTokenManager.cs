/*
 * Obtains access tokens from an identity server for a login, reusing a cached token while it is
 * valid and refreshing it with its refresh token once it has expired. It falls back to a fresh
 * resource-owner request when the refresh is rejected with Bad Request or when no token is cached.
 * Authenticate is the entry point the base class calls, and it runs under a process-wide lock, so
 * concurrent callers take turns on the repository and later ones find the token the first one
 * saved. Both request paths save the new token into the inherited repository and turn timeouts,
 * even nested ones, into a communication exception. They also write start and stop trace events,
 * plus optional log lines for the caller.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using BridaNia.Communication.Login;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.Communication.RESTServices.Databases;

namespace BridaNia.Communication.RESTServices.Identity
{
    public sealed class ServerIdentityTokenManager : TokenManager, IDisposable
    {
        private readonly string clientId;
        /// <summary>
        /// Shared by every instance; each HTTP request is bracketed by Start and Stop events, and
        /// failures are traced as Error data.
        /// </summary>
        private static readonly TraceSource traceSource = new("JWTAuthentication");
        /// <summary>
        /// Returned as ServerCallScopes, so the base class's GetTokenForServerCall merges any
        /// caller scopes with these two.
        /// </summary>
        private readonly string[] extraScopes = { "SCOPE_PREFIX", "OFFLINE_SCOPE" };
        /// <summary>
        /// Static, so the lock serializes Authenticate across all instances, even though each
        /// instance has its own repository created by the base constructor.
        /// </summary>
        private static readonly object authenticateSync = new();

        protected override string[] ServerCallScopes => extraScopes;

        // Constructor used in Service Studio
        public ServerIdentityTokenManager(string clientId) => this.clientId = clientId;

        /// <summary>
        /// Builds a new instance on every access, so each caller gets an empty token repository of
        /// its own.
        /// </summary>
        public static ServerIdentityTokenManager ForServiceStudio => new("serviceStudio");

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "We must guarantee that the specific code returned by the Identity Provider is logged.")]
        protected override IdentityToken Authenticate(ILoginInfoBase loginInfo, string[] requestedScopes, List<string>? extraLogs = default)
        {
            lock (authenticateSync)
            {
                // Only the host name and the scopes are logged, not the secret; a null loginInfo
                // or HostInfo gives an empty name here instead of throwing.
                LogAuthenticationAttempt(extraLogs, TraceEventType.Information, "ServerIdentityTokenManager.Authenticate() - LoginInfo: [UserName: " + loginInfo?.HostInfo?.HostName + "] \n RequestedScopes: " + string.Join(" ", requestedScopes));
                // This function is synchronized so that its logic doesn't execute in parallel::
                // the first execution will add a valid token to the token repository and all other executions
                // will find this token in the repository and just re-use it

                if (identityTokenRepository.TryGetTokenByLoginInfoAndScopes(loginInfo!, requestedScopes, out IdentityToken? cachedToken, out _))
                {
                    // An expired token is never returned as is; it is refreshed, and the refreshed
                    // token is saved for the same login.
                    if (cachedToken!.HasExpired())
                    {
                        LogAuthenticationAttempt(extraLogs, TraceEventType.Information, "Cached token has expired.");
                        // We need to use the refresh token to get another access token
                        try
                        {
                            // Only a BadRequestException leads to a full new request; timeouts and
                            // other status codes reach the caller.
                            var refreshedToken = RequestRefreshToken(loginInfo!, cachedToken, extraLogs);
                            return refreshedToken!;
                        }
                        catch (BadRequestException badRequestException)
                        {
                            LogAuthenticationExceptionAttempt(extraLogs, badRequestException, "Refreshing access token failed: " + badRequestException.Message + " - we will attempt to request another token, using OpenId.");
                            // We were not able to refresh our token and we must request a new one
                            IdentityToken newToken = RequestAccessTokenUsingResource(loginInfo!, requestedScopes, extraLogs);
                            return newToken;
                        }
                    }
                    else
                    {
                        LogAuthenticationAttempt(extraLogs, TraceEventType.Information, "Cached token has not expired, return it.");
                        return cachedToken;
                    }
                }
                LogAuthenticationAttempt(extraLogs, TraceEventType.Information, "There was no token in the cache, we will request one.");
                // The token wasn't on the repository and we must request a new one
                return RequestAccessTokenUsingResource(loginInfo!, requestedScopes, extraLogs);
            }
        }

        /// <summary>
        /// Asks for the offline scope plus the caller's scopes, e.g. {"a"} gives
        /// {"OFFLINE_SCOPE","a"}, and then goes through the same locked cache lookup as server
        /// calls.
        /// </summary>
        public override IdentityToken GetTokenForDebuggingSession(ILoginInfoBase loginInfo, string[] extraScopes, List<string> extraLogs,  bool strictScopeMatch = false)
        {
            string[] requestedScopes = MergeScopes(new[] { "OFFLINE_SCOPE" }, extraScopes);
            return Authenticate(loginInfo, requestedScopes, extraLogs);
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "This method is logging exceptions")]
        private IdentityToken RequestAccessTokenUsingResource(ILoginInfoBase loginInfo, string[] requestedScopes, List<string>? extraLogs)
        {
            // Stays empty if the request throws before a response arrives, so the Stop event then
            // carries no status code.
            var status = "";
            IdentityToken? token = null;
            try
            {
                LogAuthenticationAttempt(extraLogs, TraceEventType.Start, "Trying to request an access token from servers with identity provider");
                (var response, ServerIdentityResponses.TokenInfo? tokenInfo, _) = ServerIdentityClient.SynchronousRequestAccessTokenUsingResourceOwnerFlow(clientId, loginInfo.UserName, loginInfo.Secret, string.Join(" ", requestedScopes), loginInfo.HostInfo.HostName); // The ResourceOwnerFlow is for 1st party clients
                // Set before the success check so that the finally block logs the status code even
                // when the request failed.
                status = $"The response to this request was: {response.StatusCode}";
                if (!response.IsSuccessStatusCode)
                {
                    // A 400 response becomes a BadRequestException whose Data holds the request
                    // URI, method, content type and length; any other failure becomes a plain
                    // Exception.
                    if (response.StatusCode == System.Net.HttpStatusCode.BadRequest) // That means the request is wrong, not that the server is offline
                    {
                        throw new BadRequestException(response.StatusCode.GetExceptionMessage())
                        {
                            Data =
                            {
                                { "RequestUri", response.RequestMessage?.RequestUri },
                                { "Method", response.RequestMessage?.Method?.Method },
                                { "ContentType", response.RequestMessage?.Content?.Headers?.ContentType?.MediaType },
                                { "ContentLength", response.RequestMessage?.Content?.Headers?.ContentLength },
                            }
                        };
                    }
                    else
                    {
                        throw new Exception(response.StatusCode.GetExceptionMessage());
                    }
                }
                // Built only after a success status; saving it lets later Authenticate calls made
                // under the lock find it in the cache.
                token = new IdentityToken(tokenInfo!);
                identityTokenRepository.SaveTokenOnRepository(loginInfo, token);
            }
            catch (Exception ex)
            {
                LogAuthenticationExceptionAttempt(extraLogs, ex, "Failed to perform HTTP request.");
                // A BadRequestException or any other failure that isn't a timeout is rethrown by
                // the bare throw below, which keeps its stack trace.
                if (ex.ContainsExceptionOfType<TimeoutException>(out _)) // TimeoutException can be inner exception. When that happens, throw a CommunicationException with the associated WebExceptionStatus code.
                {
                    throw new Communication.Exceptions.CommunicationException(nameof(System.Net.WebExceptionStatus.Timeout), ex);
                }
                throw;
            }
            finally
            {
                // Only the first NumberOfCharsForSensibleInfo (40) characters of the new access
                // token go into the Stop message.
                var addedToken = token != null ? " [" + GetFirstCharactersFromToken(token) : "";
                LogAuthenticationAttempt(extraLogs, TraceEventType.Stop, status + " " + addedToken); // Stop logging
            }
            return token;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1031:Do not catch general exception types", Justification = "This method is logging exceptions")]
        private IdentityToken? RequestRefreshToken(ILoginInfoBase loginInfo, IdentityToken identityToken, List<string>? extraLogs)
        {
            var status = "";
            IdentityToken? token = null;
            try
            {
                // Only the first 40 characters of the expired token's access token are written to
                // the logs.
                string requestRefreshTokenReason = GetFirstCharactersFromToken(identityToken);
                LogAuthenticationAttempt(extraLogs, TraceEventType.Start,$"The cached token [{requestRefreshTokenReason}] has expired. Sending a request to refresh the access token using refresh token [{requestRefreshTokenReason}");
                (var response, ServerIdentityResponses.TokenInfo? tokenInfo, _) = ServerIdentityClient.SynchronousRequestRefreshAccessToken(clientId, identityToken.TokenInfo.RefreshToken, string.Join(" ", identityToken.TokenInfo.Scopes), loginInfo.HostInfo.HostName);
                // The refresh above sends the cached token's stored refresh token and its stored
                // scopes, not the scopes passed to Authenticate.
                status = $"The response to this request was: {response.StatusCode}";
                if (!response.IsSuccessStatusCode)
                {
                    if (response.StatusCode == System.Net.HttpStatusCode.BadRequest) // That means the request is wrong, not that the identity server is offline
                    {
                        // No request details are attached here; Authenticate catches this type and
                        // falls back to a new resource-owner request.
                        throw new BadRequestException(response.StatusCode.GetExceptionMessage());
                    }
                    else
                    {
                        throw new Exception(response.StatusCode.GetExceptionMessage());
                    }
                }
                token = new IdentityToken(tokenInfo!);
                // Stores the refreshed token under the same login info, so the next Authenticate
                // call finds it unexpired.
                identityTokenRepository.SaveTokenOnRepository(loginInfo, token);
            }
            catch (Exception ex)
            {
                LogAuthenticationExceptionAttempt(extraLogs, ex, "Failed to refresh token.");
                if (ex.ContainsExceptionOfType<TimeoutException>(out _)) // TimeoutException can be inner exception. When that happens, throw a CommunicationException with the associated WebExceptionStatus code.
                {
                    throw new Communication.Exceptions.CommunicationException(nameof(System.Net.WebExceptionStatus.Timeout), ex);
                }
                throw;
            }
            finally
            {
                // Logs only the status, with no token prefix, unlike the resource-owner path.
                LogAuthenticationAttempt(extraLogs, TraceEventType.Stop, status); // Stop logging
            }
            return token;
        }

        /// <summary>
        /// The access token must have at least 40 characters, or the range slice throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private string GetFirstCharactersFromToken(IdentityToken identityToken) => identityToken.TokenInfo.AccessToken[..NumberOfCharsForSensibleInfo];

        private void LogAuthenticationAttempt(List<string>? logsList, TraceEventType eventType, string what)
        {
            // Log and add to a list
            traceSource.TraceEvent(eventType, 0, what);
            // The list is optional; when one is given, it collects the same messages so the caller
            // can show them.
            logsList?.Add(what);
        }

        private void LogAuthenticationExceptionAttempt(List<string>? logsList, Exception ex, string what)
        {
            // Logs exception as error
            traceSource.TraceData(TraceEventType.Error, 0, ex);
            // The full exception goes only to the trace source; the list gets a one-line summary
            // of the message, the exception type and its message.
            logsList?.Add($"Server IdentityTokenManager: {what} {ex.GetType()} {ex.Message}");
        }
    }
}

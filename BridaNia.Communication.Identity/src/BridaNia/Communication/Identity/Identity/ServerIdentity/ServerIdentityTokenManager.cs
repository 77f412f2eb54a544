/*
 * Obtains identity tokens for a login through an OAuth2 resource owner password flow, reusing or
 * refreshing tokens kept in a file cache. Authenticate is the entry point: under a lock shared by
 * every instance it asks TokenRepository for a cached token, returns it if still valid, and
 * refreshes it if expired. It falls back to a fresh password request when no token is cached or
 * the refresh is rejected with a bad request. Both network paths cache the new token on success
 * and turn a wrapped timeout into a CommunicationException. They write start and stop events to
 * the trace source and to the caller's optional extraLogs list.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using BridaNia.Communication.Identity.CachedToken;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.Identity.RESTUtils;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.Communication.Rest.Logging;

namespace BridaNia.Communication.Identity.Identity.ServerIdentity;

public sealed class ServerIdentityTokenManager : TokenManager, IDisposable
{
    private static readonly TraceSource Trace = new(TokenManagerLogging.SourceLogKey());

    private readonly string _clientId;
    private readonly string[] _serverCallScopes = { "serviceStudio:read", "serviceStudio:update" };

    /// <summary>
    /// Static, so the lock in Authenticate serializes cache reads and token requests across all
    /// instances of this manager, not just one.
    /// </summary>
    private static readonly object LogAccessToken = new();
    public ServerIdentityTokenManager(string clientId)
    {
        _clientId = clientId;
    }

    protected override string[] ServerCallScopes => _serverCallScopes;

    /// <summary>
    /// Each read builds a new manager bound to this fixed client id; instances share only the
    /// static lock and trace source.
    /// </summary>
    public static ServerIdentityTokenManager ForServiceStudio => new("9504e2a2-ad52-43a6-91b5-16a26787155c");

    protected override IdentityToken Authenticate(ILoginInfoBase loginInfo, string[] requestedScopes, List<string>? extraLogs = null)
    {
        lock (LogAccessToken)
        {
            // Null-conditional access lets the message be built when loginInfo or its HostInfo is
            // null; the later network calls still dereference them.
            TokenLogTrace(extraLogs, TraceEventType.Information, $"Getting token for {loginInfo?.HostInfo?.HostName} with scopes: [{string.Join(", ", requestedScopes)}");

            if (TokenRepository.TryOpenFromCache(loginInfo, requestedScopes, out IdentityToken? token, out ClientCredentials cache, false))
            {

                if (token.HasExpired())
                {
                    TokenLogTrace(extraLogs, TraceEventType.Information, "Found token in the File Cache but it's expired, refreshing...");

                    try
                    {
                        // A bad request during refresh is treated as a rejected refresh token, so
                        // the code falls back to a full resource owner request with the originally
                        // requested scopes; any other exception leaves Authenticate.
                        token = RefreshToken(loginInfo, token, extraLogs);
                    }
                    catch (BadRequestException e)
                    {
                        TokenLogData(extraLogs, e, $"{e.Message}, requesting a new one...");
                        token = RequestAccessTokenUsingResourceOwnerFlow(loginInfo, requestedScopes, extraLogs);
                    }
                }
                else
                {
                    TokenLogTrace(extraLogs, TraceEventType.Information, "Reused token from the File Cache");
                }
                return token;
            }

            TokenLogTrace(extraLogs, TraceEventType.Information,
                "Token not present on the cache, requesting a new one...");

            return RequestAccessTokenUsingResourceOwnerFlow(loginInfo, requestedScopes, extraLogs);
        }
    }

    /// <summary>
    /// Used to Get tokens for the Debugging Session using the method Oauth2 Resource Owner
    /// </summary>
    public override IdentityToken? GetTokenForDebuggingSession(ILoginInfoBase loginInfo, string[]? extraScopes,
        List<string>? extraLogs, bool strictScopeMatch = false)
    {
        // The openid scope is merged with any extra scopes before the cache lookup and the token
        // request.
        string[] requestedScopes = MergeScopes(new[] { "openid" }, extraScopes);
        return Authenticate(loginInfo, requestedScopes, extraLogs);
    }

    /// <summary>
    /// Gets access token using Resource Owner
    /// </summary>
    /// <param name="loginInfo">Username and Password</param>
    /// <param name="requestedScopes">Service Scopes to requested.</param>
    /// <returns>Received Access Token.</returns>
    private IdentityToken? RequestAccessTokenUsingResourceOwnerFlow(
        ILoginInfoBase loginInfo,
        string[] requestedScopes,
        List<string>? extraLogs)
    {
        string stopLog = "";
        IdentityToken? token = null;
        try
        {
            TokenLogTrace(extraLogs, TraceEventType.Start, "Requesting AccessToken.");

            (HttpResponseMessage response, ServerIdentityResponses.TokenInfo? tokenInfo, string responseMessageErrorMessage) =
                ServerIdentityClient.SynchronousRequestAccessTokenUsingResourceOwnerFlow(_clientId, loginInfo.UserName, loginInfo.Secret, string.Join(" ", requestedScopes), loginInfo.HostInfo.HostName);

            stopLog = $@"Request Access Token done. StatusCode: {response.StatusCode}";
            // On success the response body is assumed present, and the new token is written back
            // to the file cache so the next Authenticate call can reuse it.
            if (response.IsSuccessStatusCode)
            {
                token = new IdentityToken(tokenInfo!);
                TokenRepository.TryCacheToken(loginInfo, token, false);
            }
            else if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                // Request details are attached to Data so logs show where a 400 came from;
                // Authenticate does not catch this one, unlike the one thrown by RefreshToken.
                throw new BadRequestException(Utils.GetExceptionMessage(response.StatusCode))
                {
                    Data =
                    {
                        { "RequestUri", response.RequestMessage?.RequestUri },
                        { "Method", response.RequestMessage?.Method?.Method },
                        { "ContentType", response.RequestMessage?.Content?.Headers?.ContentType?.MediaType },
                        { "ContentLength", response.RequestMessage?.Content?.Headers?.ContentLength }
                    }
                };
            }
            else
            {
                throw new Exception(Utils.GetExceptionMessage(response.StatusCode));
            }
        }
        catch (Exception ex)
        {
            TokenLogData(extraLogs, ex, "it was not possible to request Access Token");

            // Timeouts, even nested inside other exceptions, are rethrown as
            // CommunicationException whose message is the Timeout status name; everything else is
            // rethrown unchanged with its original stack.
            if (ex.ContainsExceptionOfType(out TimeoutException? timeoutEx))
            {
                throw new CommunicationException(WebExceptionStatus.Timeout.ToString(), ex);
            }

            throw;
        }
        finally
        {
            // Runs on success and failure alike: stopLog is still empty if the request itself
            // threw, and only a successful token adds its first 40 characters.
            string tokenCut = token != null ? "this is the beginning of " + GetTokenCut(token) : "";
            TokenLogTrace(extraLogs, TraceEventType.Stop, stopLog + " " + tokenCut);
        }
        return token;
    }

    private IdentityToken? RefreshToken(ILoginInfoBase loginInfo, IdentityToken expiredToken, List<string>? extraLogs)
    {
        string stopLog = "";
        IdentityToken? token = null;
        try
        {
            // The refresh sends the stored refresh token and the scopes saved with the expired
            // token, not the scopes requested by Authenticate; the prefix is taken first so the
            // start event identifies which cached token is being replaced.
            string tokenCut = GetTokenCut(expiredToken);
            TokenLogTrace(extraLogs, TraceEventType.Start, $"Requesting AccessToken because the local one {tokenCut} will expire in less than {IdentityToken.TOLERANCE_TO_EXPIRY_FOR_USAGE_SECONDS} seconds.{tokenCut}");

            (HttpResponseMessage response, ServerIdentityResponses.TokenInfo? tokenResponse, string responseMessageErrorMessage) =
                ServerIdentityClient.SynchronousRequestRefreshAccessToken(_clientId,
                expiredToken.TokenInfo.RefreshToken,
                string.Join(" ", expiredToken.TokenInfo.Scopes), loginInfo.HostInfo.HostName);

            stopLog = "Refresh Access Token done. StatusCode: " + response.StatusCode;

            if (response.IsSuccessStatusCode)
            {
                token = new IdentityToken(tokenResponse!);
                TokenRepository.TryCacheToken(loginInfo, token, false);
            }
            else if (response.StatusCode == HttpStatusCode.BadRequest)
            {
                // This BadRequestException is the one Authenticate catches to fall back to a
                // password request.
                throw new BadRequestException(Utils.GetExceptionMessage(response.StatusCode));
            }
            else
            {
                throw new Exception(Utils.GetExceptionMessage(response.StatusCode));
            }
        }
        catch (Exception ex)
        {
            TokenLogData(extraLogs, ex, "it was not possible to refresh the Access Token");

            if (ex.ContainsExceptionOfType(out TimeoutException? timeoutEx))
            {
                throw new CommunicationException(WebExceptionStatus.Timeout.ToString(), ex);
            }

            throw;
        }
        finally
        {
            TokenLogTrace(extraLogs, TraceEventType.Stop, stopLog);
        }
        return token;
    }

    private string GetTokenCut(IdentityToken token)
    {
        // Requires an access token of at least 40 characters, since a shorter one makes the range
        // throw ArgumentOutOfRangeException; only this prefix is ever logged, not the full token.
        return token.TokenInfo.AccessToken[..40];
    }

    private void TokenLogTrace(List<string>? extraLogs, TraceEventType eventType, string msg)
    {
        // Every message goes to the shared trace source with event id 0 and, when the caller
        // passed a list, is also appended to it.
        Trace.TraceEvent(eventType, 0, msg);
        extraLogs?.Add(msg);
    }

    private void TokenLogData(List<string>? extraLogs, Exception ex, string msg)
    {
        // The trace receives the whole exception object, while extraLogs gets a one-line summary
        // of the exception type and message.
        Trace.TraceData(TraceEventType.Error, 0, ex);
        extraLogs?.Add($"{msg}: {ex.GetType()}:{ex.Message}");
    }
}

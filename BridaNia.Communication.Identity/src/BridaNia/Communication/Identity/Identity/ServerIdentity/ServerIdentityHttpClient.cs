/*
 * Sends HTTP requests through IRestService with an Authorization header of the form Bearer plus an
 * access token. The ServerIdentityTokenManager supplies that token for the request's login. Every
 * verb method funnels into MakeRequest, which runs on the thread pool and fetches the token just
 * before each attempt. When a call fails with an unauthorized error, it drops the login's tokens
 * and tries once more. The client holds the token manager it is given, and Dispose passes on to
 * it.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using BridaNia.Communication.Rest;
using BridaNia.Communication.Rest.Exceptions;
using static BridaNia.Communication.Identity.Constants.Common;

namespace BridaNia.Communication.Identity.Identity.ServerIdentity;

/// <summary>
/// The authenticated HTTP client for environments without an external identity service: each request
/// carries a bearer access token of the platform's own identity server (resource-owner flow, see
/// <see cref="ServerIdentityTokenManager"/>). A 401 resets the login's secret-derived token once and retries.
/// </summary>
public sealed class ServerIdentityHttpClient : IHttpClient
{
    /// <summary>
    /// Number of extra attempts after an unauthorized failure: with 1, a request is sent at most
    /// twice.
    /// </summary>
    private const int DefaultMaxRetries = 1;

    /// <summary>
    /// A shared instance built from ServerIdentityTokenManager.ForServiceStudio and the
    /// RestServiceProvider instance, created when the type is initialized.
    /// </summary>
    private static readonly ServerIdentityHttpClient forServiceStudio =
        new ServerIdentityHttpClient(ServerIdentityTokenManager.ForServiceStudio, RESTServices.RestServiceProvider.Instance);

    private readonly ServerIdentityTokenManager tokenManager;
    private readonly IRestService restService;

    public ServerIdentityHttpClient(ServerIdentityTokenManager tokenManager, IRestService restService)
    {
        this.tokenManager = tokenManager;
        this.restService = restService;
    }

    public static ServerIdentityHttpClient ForServiceStudio => forServiceStudio;

    public ServerIdentityTokenManager TokenManager => tokenManager;

    public Task<HttpResponseMessage> Get(AuthenticatedHttpRequestParameters requestParameters) => MakeRequest(HttpMethod.Get, requestParameters);

    public Task<HttpResponseMessage> Post(AuthenticatedHttpRequestParameters requestParameters) => MakeRequest(HttpMethod.Post, requestParameters);

    public Task<HttpResponseMessage> Patch(AuthenticatedHttpRequestParameters requestParameters) => MakeRequest(new HttpMethod("PATCH"), requestParameters);

    public Task<HttpResponseMessage> Put(AuthenticatedHttpRequestParameters requestParameters) => MakeRequest(HttpMethod.Put, requestParameters);

    public Task<HttpResponseMessage> Delete(AuthenticatedHttpRequestParameters requestParameters) => MakeRequest(HttpMethod.Delete, requestParameters);

    private Task<HttpResponseMessage> MakeRequest(HttpMethod method, AuthenticatedHttpRequestParameters requestParameters)
    {
        return Task.Run(() => {
            // Trace: retries 0 is the first try. A 401 is caught since 0 < 1, the tokens are
            // removed and retries becomes 1. On the second try a 401 fails the filter and leaves
            // the task as an exception, as any other exception does at once.
            for (int retries = 0; ; retries++)
            {
                if (requestParameters.CancellationToken.IsCancellationRequested)
                {
                    // A cancelled request completes with a null response rather than a cancelled
                    // task, so callers must check for null.
                    return null;
                }
                // Fetched inside the loop so that after the tokens are removed, the retry asks the
                // manager again instead of reusing the rejected token.
                var token = tokenManager.GetTokenForServerCall(requestParameters.LoginInfo);
                var headers = new Dictionary<string, string> { { AuthorizationHeader, BearerPrefix + token.TokenInfo.AccessToken } };
                var request = new HttpRequestParameters(requestParameters.Uri, requestParameters.RequestBody, headers, requestParameters.Timeout,
                    true, true, requestParameters.IgnoreCertificateValidation, requestParameters.CancellationToken);
                try
                {
                    // The first response returned ends the loop; only an exception can lead to
                    // another attempt.
                    return restService.MakeRequest(request, method);
                }
                catch (Exception exception) when (exception.ContainsExceptionOfType<UnauthorizedException>(out _) && retries < DefaultMaxRetries)
                {
                    // After the removal the loop goes round and sends the request again.
                    tokenManager.TryRemoveTokensByLoginInfo(requestParameters.LoginInfo);
                }
            }
        });
    }

    public void Dispose()
    {
        // Disposes the manager this client was given, which for ForServiceStudio is the shared
        // ServerIdentityTokenManager.ForServiceStudio.
        tokenManager.Dispose();
    }
}

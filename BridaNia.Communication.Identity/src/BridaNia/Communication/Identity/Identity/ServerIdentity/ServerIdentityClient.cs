using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Security.Authentication;
using System.Threading.Tasks;
using BridaNia.Communication.Identity.RESTUtils;

namespace BridaNia.Communication.Identity.Identity.ServerIdentity;

/// <summary>
/// Client responsible for retrieving tokens from the identity server.
/// Supports both developer and end user tokens
/// </summary>
public static class ServerIdentityClient
{
    private const string MODULE_NAME = "server.identity";
    
    /// <summary>
    /// Asynchronous version of <see cref="SynchronousRequestAccessTokenUsingResourceOwnerFlow"/>.
    /// </summary>
    /// <param name="clientId">Client Id/App key.</param>
    /// <param name="username">Username of user.</param>
    /// <param name="password">Password of user.</param>
    /// <param name="scopes">Comma separated list of scopes (should at least include api/everything)</param>
    /// <param name="hostname">Hostname of the server.</param>
    /// <param name="ignoreCertificateValidation">If true it will disable certificate validation for requests. Use this in development only!.</param>
    /// <returns>Tuple containing the original <see cref="HttpResponseMessage"/>, the deserialized <see cref="ServerIdentityResponses.TokenInfo"/> (can be null if request failed) and the response body as string.</returns>
    /// <seealso cref="SynchronousRequestAccessTokenUsingResourceOwnerFlow"/>
    public static async Task<(HttpResponseMessage Response, ServerIdentityResponses.TokenInfo TokenInfo, string responseBodyString)> RequestAccessTokenUsingResourceOwnerFlow(string clientId, string username, string password, string scopes, string hostname, bool ignoreCertificateValidation = false)
    {
        // These fields are sent as application/x-www-form-urlencoded to the token endpoint, and
        // grant_type selects the password flow.
        Dictionary<string, string> postData = new Dictionary<string, string>
        {
            ["grant_type"] = "password",
            ["client_id"] = clientId,
            [StringResources.GetString(34171)] = scopes,
            ["username"] = username,
            ["password"] = password
        };

        // The flag is passed through so the synchronous wrapper can repeat the same request with
        // validation disabled.
        return await RequestAccessToken(postData, hostname, ignoreCertificateValidation);
    }
    /// <summary>
    /// Synchronous request for access token.
    /// <para/>
    /// If the server certificate cannot be validated, the request is retried without certificate validation.
    /// </summary>
    /// <param name="clientId">Client Id/App key.</param>
    /// <param name="username">Username of user.</param>
    /// <param name="password">Password of user.</param>
    /// <param name="scopes">Comma separated list of scopes (should at least include api/everything)</param>
    /// <param name="hostname">Hostname of the server.</param>
    /// <returns>Tuple containing the original <see cref="HttpResponseMessage"/>, the deserialized <see cref="ServerIdentityResponses.TokenInfo"/> (can be null if request failed) and the response body as string.</returns>
    /// <seealso cref="RequestAccessTokenUsingResourceOwnerFlow"/>
    public static (HttpResponseMessage Response, ServerIdentityResponses.TokenInfo TokenInfo, string responseBodyString) SynchronousRequestAccessTokenUsingResourceOwnerFlow(string clientId, string username, string password, string scopes, string hostname)
    {
        try
        {
            // Task.Run moves the async call off the caller's synchronization context, so blocking
            // on it here cannot deadlock a UI or request thread. GetAwaiter().GetResult() rethrows
            // the original exception instead of an AggregateException, which is what lets the
            // catch filter below see the HttpRequestException directly.
            var responseTask = Task.Run(() => RequestAccessTokenUsingResourceOwnerFlow(clientId, username, password, scopes, hostname)).GetAwaiter();
            return responseTask.GetResult();
        }
        catch (HttpRequestException e) when (e.InnerException is AuthenticationException)
        {
            // The retry happens only when the inner exception is an AuthenticationException, which
            // is raised when the TLS handshake or certificate check fails. Any other
            // HttpRequestException propagates unchanged. This second attempt is not guarded, so if
            // it also fails its exception reaches the caller.
            var responseTask = Task.Run(() => RequestAccessTokenUsingResourceOwnerFlow(clientId, username, password, scopes, hostname, true)).GetAwaiter();
            return responseTask.GetResult();
        }
    }
    
    /// <summary>
    /// Asynchronous version of <see cref="SynchronousRequestAccessTokenUsingClientCredentials"/>.
    /// </summary>
    /// <param name="clientId">Client id.</param>
    /// <param name="clientSecret">Client secret/password.</param>
    /// <param name="scopes">Comma separated list of scopes (should at least include api/everything)</param>
    /// <param name="hostname">Hostname of the server.</param>
    /// <returns>Tuple containing the original <see cref="HttpResponseMessage"/>, the deserialized <see cref="ServerIdentityResponses.TokenInfo"/> (can be null if request failed) and the response body as string.</returns>
    /// <seealso cref="SynchronousRequestAccessTokenUsingClientCredentials"/>
    public static async Task<(HttpResponseMessage Response, ServerIdentityResponses.TokenInfo TokenInfo, string responseBodyString)> RequestAccessTokenUsingClientCredentials(string clientId, string clientSecret, string scopes, string hostname)
    {
        // The client secret travels in the form body alongside the client id, not in an
        // Authorization header.
        Dictionary<string, string> postData = new Dictionary<string, string>
        {
            ["grant_type"] = "client_credentials",
            [StringResources.GetString(34119)] = scopes,
            ["client_id"] = clientId,
            ["client_secret"] = clientSecret            
        };

        return await RequestAccessToken(postData, hostname);
    }
    /// <summary>
    /// Synchronous version of <see cref="RequestAccessTokenUsingClientCredentials"/>.
    /// </summary>
    /// <param name="clientId">Client Id/App key.</param>
    /// <param name="clientSecret">Client secret/password.</param>
    /// <param name="scopes">Comma separated list of scopes (should at least include api/everything)</param>
    /// <param name="hostname">Hostname of the server.</param>
    /// <returns>Tuple containing the original <see cref="HttpResponseMessage"/>, the deserialized <see cref="ServerIdentityResponses.TokenInfo"/> (can be null if request failed) and the response body as string.</returns>
    /// <seealso cref="RequestAccessTokenUsingClientCredentials"/>
    public static (HttpResponseMessage Response, ServerIdentityResponses.TokenInfo TokenInfo, string responseBodyString) SynchronousRequestAccessTokenUsingClientCredentials(string clientId, string clientSecret, string scopes, string hostname)
    {
        // There is no retry path here. RequestAccessTokenUsingClientCredentials exposes no
        // ignoreCertificateValidation flag, so this flow always runs with certificate validation
        // on.
        var responseTask = Task.Run(() => RequestAccessTokenUsingClientCredentials(clientId, clientSecret, scopes, hostname)).GetAwaiter();
        return responseTask.GetResult();
    }

    /// <summary>
    /// Asynchronous version of <see cref="SynchronousRequestRefreshAccessToken"/>.
    /// </summary>
    /// <param name="clientId">Client Id/App key.</param>
    /// <param name="refreshToken">Refresh token of the user.</param>
    /// <param name="scopes">Comma separated list of scopes (should at least include api/everything)</param>
    /// <param name="hostname">Hostname of the server.</param>
    /// <param name="ignoreCertificateValidation">If true it will disable certificate validation for requests. Use this in development only!.</param>
    /// <returns>Tuple containing the original <see cref="HttpResponseMessage"/>, the deserialized <see cref="ServerIdentityResponses.TokenInfo"/> (can be null if request failed) and the response body as string.</returns>
    /// <seealso cref="SynchronousRequestRefreshAccessToken"/>
    public static async Task<(HttpResponseMessage Response, ServerIdentityResponses.TokenInfo TokenInfo, string responseBodyString)> RequestRefreshAccessToken(string clientId, string refreshToken, string scopes, string hostname, bool ignoreCertificateValidation = false)
    {
        // The refresh token replaces username and password, and grant_type selects the refresh
        // flow.
        Dictionary<string, string> postData = new Dictionary<string, string>
        {
            ["grant_type"] = "refresh_token",
            ["client_id"] = clientId,
            [StringResources.GetString(33871)] = scopes,
            ["refresh_token"] = refreshToken
        };

        return await RequestAccessToken(postData, hostname, ignoreCertificateValidation);
    }
    /// <summary>
    /// Refreshes a user token.
    /// <para/>
    /// If the server certificate cannot be validated, the request is retried without certificate validation.
    /// </summary>
    /// <param name="clientId">Client Id/App key.</param>
    /// <param name="refreshToken">Refresh token of the user.</param>
    /// <param name="scopes">Comma separated list of scopes (should at least include api/everything)</param>
    /// <param name="hostname">Hostname of the server.</param>
    /// <returns>Tuple containing the original <see cref="HttpResponseMessage"/>, the deserialized <see cref="ServerIdentityResponses.TokenInfo"/> (can be null if request failed) and the response body as string.</returns>
    public static (HttpResponseMessage Response, ServerIdentityResponses.TokenInfo TokenInfo, string responseBodyString) SynchronousRequestRefreshAccessToken(string clientId, string refreshToken, string scopes, string hostname)
    {
        try
        {
            // This uses the same off-context blocking as the resource owner flow. The catch filter
            // relies on GetResult() unwrapping the exception.
            var responseTask = Task.Run(() => RequestRefreshAccessToken(clientId, refreshToken, scopes, hostname)).GetAwaiter();
            return responseTask.GetResult();
        }
        catch (HttpRequestException e) when (e.InnerException is AuthenticationException)
        {
            // Only a certificate or handshake failure leads to this second call with validation
            // disabled. Failures from the retry are not caught.
            var responseTask = Task.Run(() => RequestRefreshAccessToken(clientId, refreshToken, scopes, hostname, true)).GetAwaiter();
            return responseTask.GetResult();
        }
    }

    
    /// <summary>
    /// Asynchronous version of <see cref="SynchronousRequestDebuggingAccessToken"/>.
    /// </summary>
    /// <param name="clientId">Client Id/App key.</param>
    /// <param name="accessToken">Access token of the developer to use to request the debugging token.</param>
    /// <param name="scopes">Comma separated list of scopes (should at least include api/everything)</param>
    /// <param name="hostname">Hostname of the server.</param>
    /// <param name="ignoreCertificateValidation">If true it will disable certificate validation for requests. Use this in development only!.</param>
    /// <returns>Tuple containing the original <see cref="HttpResponseMessage"/>, the deserialized <see cref="ServerIdentityResponses.TokenInfo"/> (can be null if request failed) and the response body as string.</returns>
    /// <seealso cref="SynchronousRequestDebuggingAccessToken"/>
    public static async Task<(HttpResponseMessage Response, ServerIdentityResponses.TokenInfo TokenInfo, string responseBodyString)> RequestDebuggingAccessToken(string clientId, string accessToken, string scopes, string hostname, bool ignoreCertificateValidation = false)
    {
        // The developer's access token is sent in the form body together with one extra fixed
        // field; grant_type selects the personal install flow.
        Dictionary<string, string> postData = new Dictionary<string, string>
        {
            ["grant_type"] = "personal_install_token",
            ["client_id"] = clientId,
            [StringResources.GetString(34263)] = scopes,
            [StringResources.GetString(34257)] = accessToken,
            [StringResources.GetString(34275)] = StringResources.GetString(34288)
        };

        return await RequestAccessToken(postData, hostname, ignoreCertificateValidation);
    }
    /// <summary>
    /// Synchronously requests a debugging access token, given an access token of a developer.
    /// </summary>
    /// <param name="clientId">Client Id/App key.</param>
    /// <param name="accessToken">Access token of the developer to use to request the debugging token.</param>
    /// <param name="scopes">Comma separated list of scopes (should at least include api/everything)</param>
    /// <param name="hostname">Hostname of the server.</param>
    /// <returns>Tuple containing the original <see cref="HttpResponseMessage"/>, the deserialized <see cref="ServerIdentityResponses.TokenInfo"/> (can be null if request failed) and the response body as string.</returns>
    public static (HttpResponseMessage Response, ServerIdentityResponses.TokenInfo TokenInfo, string responseBodyString) SynchronousRequestDebuggingAccessToken(string clientId, string accessToken, string scopes, string hostname)
    {
        try
        {
            // This uses the same off-context blocking as the other synchronous wrappers.
            var responseTask = Task.Run(() => RequestDebuggingAccessToken(clientId, accessToken, scopes, hostname)).GetAwaiter();
            return responseTask.GetResult();
        }
        catch (HttpRequestException e) when (e.InnerException is AuthenticationException)
        {
            // Only an AuthenticationException inside the HttpRequestException triggers this
            // unguarded retry with validation disabled.
            var responseTask = Task.Run(() => RequestDebuggingAccessToken(clientId, accessToken, scopes, hostname, true)).GetAwaiter();
            return responseTask.GetResult();
        }
    }

    /// <summary>
    /// Retrieves an access token.
    /// </summary>
    /// <param name="postData">Parameters to be passed to the server in the token request.</param>
    /// <param name="hostname">Hostname of the server.</param>
    /// <param name="ignoreCertificateValidation">Whether to ignore validation of the server.</param>
    /// <returns>Tuple containing the original <see cref="HttpResponseMessage"/>, the deserialized <see cref="ServerIdentityResponses.TokenInfo"/> (can be null if request failed) and the response body as string.</returns>
    private static async Task<(HttpResponseMessage Response, ServerIdentityResponses.TokenInfo TokenInfo, string responseBodyString)> RequestAccessToken(Dictionary<string, string> postData, string hostname,
        bool ignoreCertificateValidation = false)
    {
        // Every request gets its own client, because the certificate handling is chosen per call.
        // The client is disposed in the finally block below, even when the post throws.
        HttpClient client = Utils.GetHttpClient(ignoreCertificateValidation);

        try
        {
            var content = new FormUrlEncodedContent(postData);
            // A UriBuilder with only Host set is used just to ask whether the host is loopback.
            // Its own scheme and port are not used for the request.
            var uriBuilder = new UriBuilder { Host = hostname };
            // Loopback hosts are contacted over plain http and every other host over https.
            // Changing this affects local development setups that have no TLS endpoint.
            var requestUrl = Utils.BuildUrl((uriBuilder.Uri.IsLoopback) ? Uri.UriSchemeHttp : Uri.UriSchemeHttps, hostname, "/BridaNiaIdentityServer", "/connect/token");
            var response = await client.PostAsync(requestUrl, content);

            // The body is read into a string before the client is disposed, so callers can still
            // inspect it after this method returns.
            var responseBodyString = await response.Content.ReadAsStringAsync();

            // A non-success status code does not throw. It yields a null TokenInfo, while the
            // response and the raw body are still returned so the caller can read the server's
            // error.
            ServerIdentityResponses.TokenInfo deserializeObject = null;
            if (response.IsSuccessStatusCode)
            {
                // Only successful responses are deserialized. A malformed success body makes
                // Json.NET throw out of this method after the client has been disposed.
                deserializeObject = Newtonsoft.Json.JsonConvert.DeserializeObject<ServerIdentityResponses.TokenInfo>(responseBodyString);
            }

            return (response, deserializeObject, responseBodyString);
        }
        finally
        {
            // Disposal runs on both the success and the exception path. The returned
            // HttpResponseMessage outlives the client, so callers should rely on the returned body
            // string rather than re-reading the response content.
            client?.Dispose();
        }
    }
}

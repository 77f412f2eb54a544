/*
 * Gets a refresh token by a password-grant login at the token endpoint of the server that the
 * fixture starts, using a plain HttpClient. It then checks that IdentityServiceClient renews the
 * session with that token and reports a refusal for an unknown one. A refusal shows up as a failed
 * status and null tokens, not as an exception.
 */
using BridaNia.Communication.Identity.DTOs;
using BridaNia.Communication.Identity.Identity;
using BridaNia.Communication.Identity.Identity.IdentityService;

namespace BridaNia.Communication.Tests;

/// <summary>BridaNia.Communication.Identity's OpenID client renewing a session at the stand-in's token endpoint.</summary>
public class IdentityServiceClientTests : IClassFixture<PlatformServerFixture>
{
    /// <summary>
    /// A class fixture, so one server process serves every test in this class.
    /// </summary>
    private readonly PlatformServerFixture server;

    public IdentityServiceClientTests(PlatformServerFixture server)
    {
        this.server = server;
    }

    [Fact]
    public async Task ARefreshTokenRenewsTheSessionAndAnUnknownOneIsRefused()
    {
        var config = new OpenIdConfiguration { TokenEndpoint = "http://" + server.Host + "/BridaNiaIdentityServer/connect/token" };
        string refreshToken;
        using (var http = new HttpClient())
        {
            // Uses the fixture's account, so this login succeeds only against the server the
            // fixture started.
            var login = await http.PostAsync(config.TokenEndpoint, new FormUrlEncodedContent(new Dictionary<string, string>
            {
                ["grant_type"] = "password", ["client_id"] = "ide", ["scope"] = "openid serviceStudio:read",
                ["username"] = PlatformServerFixture.User, ["password"] = PlatformServerFixture.Password,
            }));
            login.EnsureSuccessStatusCode();
            // Newtonsoft reads the token reply; the null-forgiving operator makes a null reply
            // fail on the property access.
            refreshToken = Newtonsoft.Json.JsonConvert.DeserializeObject<OpenIdTokens>(await login.Content.ReadAsStringAsync())!.RefreshToken;
        }

        var renewed = IdentityServiceClient.Instance.RenewAccessToken(config, "ide", refreshToken);
        Assert.True(renewed.HttpMessage.IsSuccessStatusCode);
        var token = new IdentityToken(renewed.Tokens);
        Assert.False(token.HasExpired());
        Assert.False(string.IsNullOrEmpty(token.TokenInfo.AccessToken));
        // A renewal returns a new refresh token rather than the one it was sent.
        Assert.NotEqual(refreshToken, token.TokenInfo.RefreshToken);

        var refused = IdentityServiceClient.Instance.RenewAccessToken(config, "ide", "not-a-token");
        Assert.False(refused.HttpMessage.IsSuccessStatusCode);
        Assert.Null(refused.Tokens);
    }
}

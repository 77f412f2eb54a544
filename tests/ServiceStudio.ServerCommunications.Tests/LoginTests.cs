using BridaNia.Communication.Identity.Exceptions;
using ServiceStudio.ServerCommunications.API;

namespace ServiceStudio.ServerCommunications.Tests;

/// <summary>The IDE's login (060's provider: BeginLogin, then EndAsyncLogin, as 045's LoginService runs them) against the platform stand-in.</summary>
public class LoginTests : IClassFixture<PlatformServerFixture>
{
    private readonly PlatformServerFixture server;

    public LoginTests(PlatformServerFixture server)
    {
        this.server = server;
    }

    [Fact]
    public void LoginSucceedsWithTheRightPasswordAndFailsWithAWrongOne()
    {
        using var provider = IdeHost.NewProvider();

        // The user has agreed to plain HTTP (045 retries so after the HTTPDowngrade question).
        var loginData = provider.BeginLogin(IdeHost.Login(server, PlatformServerFixture.Password), allowUntrustedCertificates: true, permissionToDowngradeToHTTP: true);
        provider.EndAsyncLogin(loginData);

        Assert.True(provider.IsLoggedIn);
        Assert.Equal(InstallationKind.Development, provider.InstallationKind);
        Assert.Equal("11.0.0.1", provider.ServerProperties["Version"]);

        using var other = IdeHost.NewProvider();
        Assert.ThrowsAny<CommunicationException>(() => other.BeginLogin(IdeHost.Login(server, "wrong"), true, true));
        Assert.False(other.IsLoggedIn);
    }
}

/*
 * Runs the IDE's ServiceCenter client against the fixture's server. One test covers login,
 * handshake and licence calls with the right password and a wrong one. The other uploads a module,
 * finds it in the module and version lists, and downloads the same bytes. Each test builds its own
 * client from the shared fixture and disposes it.
 */
using BridaNia.Communication.ServiceCenter;
using BridaNia.Communication.Identity.Exceptions;

namespace BridaNia.Communication.Tests;

/// <summary>BridaNia.Communication's ServiceCenter client (IServiceCenter, as WebServicesFactory makes it for the login) against the platform stand-in.</summary>
public class ServiceCenterTests : IClassFixture<PlatformServerFixture>
{
    private readonly PlatformServerFixture server;

    public ServiceCenterTests(PlatformServerFixture server)
    {
        this.server = server;
    }

    [Fact]
    public void LoginSucceedsWithTheRightPasswordAndFailsWithAWrongOne()
    {
        using IServiceCenter serviceCenter = server.CreateServiceCenter();

        // The handshake properties are read before any login, so they need no credentials.
        Assert.False(string.IsNullOrEmpty(serviceCenter.GetPropertiesForHandshake()["Version"]));
        Assert.Equal("Development", serviceCenter.GetInstallationKind(out string databaseKind, out _));
        Assert.False(string.IsNullOrEmpty(databaseKind));

        // Handshake reports a bad login through its return value and error text, while
        // GetProperties below throws CommunicationException for the same wrong password.
        Assert.True(serviceCenter.Handshake(PlatformServerFixture.User, PlatformServerFixture.Password, "11.0.0.0", "11.0.0.0", out string error));
        Assert.NotEmpty(serviceCenter.GetProperties(PlatformServerFixture.User, PlatformServerFixture.Password));
        serviceCenter.GetLicenseInformation(PlatformServerFixture.User, PlatformServerFixture.Password,
            out ActivationInfo license, out _, out LicensingFeatureInfo namedUsers, out _, out bool trialCommunityInstalled);
        Assert.Equal("Free", license.Edition);
        Assert.False(trialCommunityInstalled);

        Assert.False(serviceCenter.Handshake(PlatformServerFixture.User, "wrong", "11.0.0.0", "11.0.0.0", out error));
        Assert.False(string.IsNullOrEmpty(error));
        Assert.Throws<CommunicationException>(() => serviceCenter.GetProperties(PlatformServerFixture.User, "wrong"));
    }

    [Fact]
    public void AnUploadedModuleIsListedAndDownloadsByteForByte()
    {
        using IServiceCenter serviceCenter = server.CreateServiceCenter();
        // 70,000 bytes from a fixed seed, so each run uploads the same content.
        var content = new byte[70_000];
        new Random(14).NextBytes(content);

        serviceCenter.Upload(PlatformServerFixture.User, PlatformServerFixture.Password, content, 0, "first upload", null, false,
            out int eSpaceId, out int versionId, out bool existsWithDifferentKey);
        Assert.False(existsWithDifferentKey);

        // The predicate form of Single fails unless exactly one listed module has the id returned
        // by Upload.
        ModuleInfo module = Assert.Single(serviceCenter.ListEspaces(PlatformServerFixture.User, PlatformServerFixture.Password), m => m.Id == eSpaceId);
        Assert.Equal(versionId, module.VersionId);
        // Versions are looked up by the module key in its DatabaseValue form; the same form is
        // passed to Download.
        Assert.Contains(serviceCenter.ListVersions(PlatformServerFixture.User, PlatformServerFixture.Password, module.Key.DatabaseValue()), v => v.VersionId == versionId);

        byte[] downloaded = serviceCenter.Download(PlatformServerFixture.User, PlatformServerFixture.Password, versionId, module.Key.DatabaseValue(), CancellationToken.None,
            out _, out string uploadUser, out _, out _, out bool success);
        Assert.True(success);
        Assert.Equal(PlatformServerFixture.User, uploadUser);
        // Array equality compares element by element, so the download must match the upload byte
        // for byte.
        Assert.Equal(content, downloaded);
    }
}

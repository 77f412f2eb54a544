/*
 * Runs the publishing tools, the console OSPToolCom.exe and OSPTool.exe, against the HTTP service
 * that SolutionsServiceFixture starts, checking exit codes, printed output and the packages the
 * service keeps in its data folder. One fixture, and so one service and one data folder, is shared
 * by all tests in the class, which is why each test uses its own package name.
 */
namespace OSPTool.Tests;

public class PublishTests(SolutionsServiceFixture service) : IClassFixture<SolutionsServiceFixture>
{
    [Fact]
    public void ConsolePublishSendsThePackageAndPrintsTheServersProgress()
    {
        string osp = service.MakePackage("Sales.osp", "Sales.oml", "Mailer.xif");

        // The arguments are the package, host with port, user and password; admin and secret are
        // the credentials the fixture gives the service.
        var (exitCode, output) = service.Run("OSPToolCom.exe", "/publish", osp, service.Host, "admin", "secret");

        Assert.Equal(0, exitCode);
        Assert.Contains("Publishing Sales", output);
        Assert.Contains("Publishing Mailer", output);
        Assert.Contains("Solution published : 2 module(s) running.", output);
        Assert.Contains(Directory.GetFiles(service.DataDir), f => f.EndsWith("Sales.osp") && new FileInfo(f).Length == new FileInfo(osp).Length);
    }

    [Fact]
    public void PublishFactoryRepublishesThePublishedModulesAsXml()
    {
        string osp = service.MakePackage("Factory.osp", "Billing.oml");
        // Publishing Billing first gives the factory a module to republish; this call passes no
        // /publish switch.
        Assert.Equal(0, service.Run("OSPTool.exe", osp, service.Host, "admin", "secret").ExitCode);

        var (exitCode, output) = service.Run("OSPTool.exe", "/publishfactory", service.Host, "admin", "secret", "/xml", "/fullcompilations");

        Assert.Equal(0, exitCode);
        Assert.StartsWith("<?xml", output.TrimStart());
        Assert.Contains("<message>Republishing Billing</message>", output);
        Assert.Contains("<detail>full compilation</detail>", output);
    }

    [Fact]
    public void WrongPasswordIsReportedAsAFailedLogin()
    {
        string osp = service.MakePackage("Denied.osp", "Denied.oml");

        var (exitCode, output) = service.Run("OSPToolCom.exe", "/publish", osp, service.Host, "admin", "wrong");

        // -3 comes from the fixture's sbyte cast of the process exit status, and the rejected
        // package must not be stored.
        Assert.Equal(-3, exitCode);
        Assert.Contains("Login failed", output);
        Assert.Contains("InvalidLoginException", output);
        Assert.DoesNotContain(Directory.GetFiles(service.DataDir), f => f.EndsWith("Denied.osp"));
    }

    [Fact]
    public void ServerErrorsInThePublicationGiveThePublishErrorExitCode()
    {
        string notAPackage = Path.Combine(service.Root, "Broken.osp");
        File.WriteAllText(notAPackage, "not a zip");

        var (exitCode, output) = service.Run("OSPToolCom.exe", "/publish", notAPackage, service.Host, "admin", "secret");

        Assert.Equal(-1, exitCode);
        Assert.Contains("Invalid solution", output);
        Assert.Contains("1 errors ocurred.", output);
    }

    /// <summary>
    /// No arguments, a publish without a password, and a factory call without a password all count
    /// as bad arguments; only the console tool's usage text is checked.
    /// </summary>
    [Theory]
    [InlineData("OSPToolCom.exe", new string[0])]
    [InlineData("OSPToolCom.exe", new[] { "/publish", "a.osp", "127.0.0.1" , "admin" })]
    [InlineData("OSPTool.exe", new[] { "/publishfactory", "127.0.0.1", "admin" })]
    public void BadArgumentsExitWith12(string exe, string[] args)
    {
        var (exitCode, output) = service.Run(exe, args);

        Assert.Equal(12, exitCode);
        if (exe == "OSPToolCom.exe")
            Assert.Contains("OSPTool /Publish OSP HOSTNAME USERNAME PASSWORD", output);
    }
}

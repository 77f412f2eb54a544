/*
 * Starts the updater as a separate dotnet process and checks that it exits with a nonzero code and
 * an unsupported operating system error on the system running the tests.
 */
using System.Diagnostics;

namespace SoldaVik.Tests;

public class ProgramTests
{
    [Fact]
    public void UpdateOnThisSystem_IsRefusedAsUnsupported()
    {
        using var process = Process.Start(UpdatesServiceFixture.DotnetStartInfo("SoldaVik.dll", "11", "stable", "installer-1"))!;
        var stderr = process.StandardError.ReadToEndAsync();
        process.StandardOutput.ReadToEnd();
        Assert.True(process.WaitForExit(60_000));

        Assert.NotEqual(0, process.ExitCode);
        Assert.Contains("Unsupported operating system", stderr.Result);
    }
}

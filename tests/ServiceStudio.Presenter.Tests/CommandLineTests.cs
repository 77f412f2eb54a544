/*
 * Checks how command-line arguments reach a command. ProcessArguments rewrites the array by
 * reference and reports whether the splash should show. GetCommand then maps the switch to a
 * command object and reports through its out parameter whether the argument count fits. Each test
 * feeds a literal array through these calls in that order, then checks the resulting array, the
 * splash flag, the command's type name and the count flag.
 */
using System.Diagnostics;
using ServiceStudio;
using ServiceStudio.Presenter.Commands;

namespace ServiceStudio.Presenter.Tests;

/// <summary>
/// The command line as Program.Main reads it: ServiceStudio's CommandLineArgumentsProcessor normalises the arguments and
/// decides on the splash, then ServiceStudio.Presenter's CommandLineProcessor finds the handler of the switch and checks its argument
/// count (the same lookup RunCommandLine dispatches with).
/// </summary>
public class CommandLineTests
{
    private const string HiddenTable =
        "The program stops in RuntimeImplementation's static constructor, at the presenters' hidden string table " +
        "(ServiceStudio.Presenter.StringResources), whose resource is not in the tree.";

    [Fact]
    public void ASwitchReachesItsHandlerWithoutTheSplash()
    {
        var args = new[] { "-exportSettings", "settings.xml" };

        CommandLineArgumentsProcessor.ProcessArguments(ref args, out var showSplash);
        var command = CommandLineProcessor.GetCommand(args, false, out var validNumberOfArgs);

        Assert.False(showSplash);
        Assert.Equal("ExportSettingsCommand", command.GetType().Name);
        Assert.True(validNumberOfArgs);
    }

    [Fact]
    public void AProtocolLinkBecomesItsSwitch()
    {
        var args = new[] { "servicestudio://info" };

        CommandLineArgumentsProcessor.ProcessArguments(ref args, out var showSplash);
        var command = CommandLineProcessor.GetCommand(args, false, out var validNumberOfArgs);

        Assert.Equal(new[] { "-info" }, args);
        Assert.False(showSplash);
        Assert.Equal("InfoCommand", command.GetType().Name);
        Assert.True(validNumberOfArgs);
    }

    [Fact]
    public void AProtocolLinkWithNoTokensStartsLikeALaunchWithNoArgs()
    {
        // %20 decodes to a space, so the link carries no token. The array ends empty and the
        // splash shows, as for a bare start.
        var args = new[] { "servicestudio://%20" };

        CommandLineArgumentsProcessor.ProcessArguments(ref args, out var showSplash);

        Assert.Empty(args);
        Assert.True(showSplash);
    }

    [Fact]
    public void AWrongArgumentCountOrAnUnknownSwitchIsNotRun()
    {
        var missingFile = new[] { "-exportSettings" };
        var unknown = new[] { "-noSuchSwitch" };

        // Only unknown goes through ProcessArguments, so showSplash refers to it. missingFile is
        // handed straight to GetCommand.
        CommandLineArgumentsProcessor.ProcessArguments(ref unknown, out var showSplash);

        // A known switch with too few arguments still yields its command, so a caller must check
        // validNumberOfArgs before running it.
        Assert.NotNull(CommandLineProcessor.GetCommand(missingFile, false, out var validNumberOfArgs));
        Assert.False(validNumberOfArgs);
        Assert.True(showSplash);
        Assert.Null(CommandLineProcessor.GetCommand(unknown, false, out _));
    }

    [Fact(Skip = HiddenTable)]
    public void ExportSettingsFromTheCommandLineWritesTheSettingsFile()
    {
        var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "settings.xml");
        // Runs the real program under xvfb-run, which gives it a virtual display; -a picks a free
        // display number.
        var start = new ProcessStartInfo("xvfb-run", ["-a", "dotnet", Path.Combine(AppContext.BaseDirectory, "ServiceStudio.dll"), "-exportSettings", file]);

        using var program = Process.Start(start);
        // Waits at most two minutes, so a start that hangs fails the test instead of blocking it.
        Assert.True(program.WaitForExit(TimeSpan.FromMinutes(2)));

        Assert.Equal(0, program.ExitCode);
        Assert.True(new FileInfo(file).Length > 0);
    }
}

/*
 * Drives the Windows and macOS update managers end to end against the local updates service
 * started by the class fixture, with test doubles for processes, scheduled tasks, logging and the
 * file system. Each test publishes installers, builds a manager through Manager, runs it and
 * checks the ordered log messages, the sandbox contents and the recorded command lines. The
 * fixture's installer folder is shared by the whole class, so each test publishes under its own
 * component name. Each test instance gets its own temporary root, which Dispose deletes.
 */
using System.Diagnostics;
using SoldaVik.Security;

namespace SoldaVik.Tests;

/// <summary>
/// The update job on Windows and macOS, through the updater's own managers and its environment
/// interfaces, against the updates stand-in.
/// </summary>
public sealed class UpdateFlowTests : IClassFixture<UpdatesServiceFixture>, IDisposable
{
    private readonly UpdatesServiceFixture service;
    /// <summary>
    /// Holds the temp folder, the app folder and every sandbox, so one recursive delete clears
    /// everything a test wrote.
    /// </summary>
    private readonly string root = Path.Combine(Path.GetTempPath(), "soldavik-tests-" + Guid.NewGuid().ToString("N"));
    private readonly TestProcesses processes = new();
    private readonly TestTaskScheduler tasks = new();
    private readonly TestLogger logger = new();
    /// <summary>
    /// Built in the constructor because it needs both the process double and the temp folder path.
    /// </summary>
    private readonly TestFileSystem fileSystem;

    public UpdateFlowTests(UpdatesServiceFixture service)
    {
        this.service = service;
        // The temp folder must exist before the file system double is given it.
        Directory.CreateDirectory(Path.Combine(root, "temp"));
        fileSystem = new TestFileSystem(processes, Path.Combine(root, "temp"));
    }

    public void Dispose() => Directory.Delete(root, recursive: true);

    /// <summary>A Windows component at root/app (updater in app/Updater) reporting the given version.</summary>
    private AbstractUpdaterManager Windows(string component, string version, bool autoUpdate = true)
    {
        // The Updater folder has to exist for the updater path set below to point into a real
        // directory.
        Directory.CreateDirectory(Path.Combine(root, "app", "Updater"));
        processes.UpdaterPath = Path.Combine(root, "app", "Updater", "SoldaVik");
        // The fake processes answer the component info command with this JSON; both version fields
        // carry the given version, and autoUpdate false is what the disabled-updates test relies
        // on.
        processes.ComponentInfo = $$"""{"Auto-Update Enabled": {{(autoUpdate ? "true" : "false")}}, "Id": "user-1", "Installer Id": "installer-1", "Version": "{{version}}", "Last Upgrade Version": "{{version}}"}""";
        // The relative directories are resolved by the manager; the script arguments checked later
        // show the component root coming out as root/app.
        return Manager(os => new WinUpdaterManager(os), new TestSettings
        {
            Component = component, ComponentExecFileName = component,
            ComponentRootDirectory = "../..", ComponentDirectory = "../..", EndpointBase = service.EndpointBase,
        });
    }

    /// <summary>
    /// Returns a manager ready for Run: its paths are computed and its component info is loaded,
    /// and the assert fails the test early if that info cannot be read.
    /// </summary>
    private AbstractUpdaterManager Manager(Func<Services, AbstractUpdaterManager> create, ISettings settings)
    {
        var manager = create(new Services(fileSystem, SoldaVik.UpdatesService.UpdatesService.Instance, SecurityOperationsService.Instance,
            new Parser(), processes, settings, logger, tasks));
        manager.ComputeComponentPaths(Parameters.For(OperatingSystem.Windows, Platform.Windows, "installer-1"));
        Assert.True(manager.TryGetComponentInfo());
        return manager;
    }

    /// <summary>
    /// For example, WinApp gives root/.TEMP_WinApp_11_stable.
    /// </summary>
    private string Sandbox(string component) => Path.Combine(root, $".TEMP_{component}_11_stable");

    [Fact]
    public void Windows_NewerVersion_IsDownloadedHashCheckedExtractedAndHandedToTheUpdateScript()
    {
        var installer = service.Publish("WinApp-11.2.0.5-windows.exe");
        service.Publish("WinApp-11.1.0.0-windows.exe");
        // Stands in for the installer's own extraction by copying the downloaded file into the
        // target folder as payload.
        processes.Install = (file, folder) => { Directory.CreateDirectory(folder); File.Copy(file, Path.Combine(folder, "payload")); };

        Windows("WinApp", "11.0.0.1").Run(Parameters.For(OperatingSystem.Windows, Platform.Windows, "installer-1"), "update-1");

        Assert.Equal(new[] { "SandboxPreparationSucceeded", "DownloadInstaller", "DownloadSucceeded", "HashValidationSucceeded", "ExtractSucceeded", "UpdateScriptLaunched" }, logger.Messages);
        var sandbox = Sandbox("WinApp");
        var downloaded = Path.Combine(sandbox, "WinApp-11.2.0.5-windows.exe");
        var extracted = Path.Combine(sandbox, ".TEMP_UPDATE");
        // Payload bytes equal to the published bytes prove that the file extracted is the one
        // downloaded.
        Assert.Equal(installer, File.ReadAllBytes(Path.Combine(extracted, "payload")));
        // The installer is run silently with its extraction target inside the sandbox.
        Assert.Contains(processes.Launched, l => l.SequenceEqual(new[] { downloaded, $"/ExtractTo=\"{extracted}\"", "/S" }));
        Assert.Contains("cleanup", tasks.Calls);
        Assert.Contains(processes.Launched, l => l.SequenceEqual(new[] { "notify", "WinApp_11_stable" }));

        // The update script is launched last, so it is the final recorded command.
        var script = processes.Launched[^1];
        Assert.EndsWith(".cmd", script[0]);
        Assert.StartsWith("@echo off", File.ReadAllText(script[0]));
        // The script receives the sandbox, a .TEMP_OLD backup folder, the component root, the
        // extracted update, two numeric values, the updater path and the job's version, line,
        // installer id and update id.
        Assert.Equal(new[] { $"\"{sandbox}\"", $"\"{Path.Combine(sandbox, ".TEMP_OLD")}\"", $"\"{Path.Combine(root, "app")}\"", $"\"{extracted}\"",
            "90", "0", $"\"{processes.UpdaterPath}\"", "11", "stable", "installer-1", "update-1" }, script[1..]);
    }

    [Fact]
    public void MacOS_NewerVersion_IsMountedCopiedAndSwappedInByTheUpdateScript()
    {
        // On Apple silicon without "Upgrade ARM" the Intel build is fetched.
        var installer = service.Publish("MacApp-11.3.0.0-macosx.dmg");
        var app = Path.Combine(root, "MacApp.app");
        Directory.CreateDirectory(Path.Combine(app, "Contents", "MacOS"));
        File.WriteAllText(Path.Combine(app, "old"), "old");
        processes.UpdaterPath = Path.Combine(app, "Contents", "MacOS", "SoldaVik");
        processes.ComponentInfo = """{"Id": "user-1", "Installer Id": "installer-1", "Version": "11.0.0.0", "Last Upgrade Version": "11.0.0.0"}""";
        // The new application's updater writes down the telemetry report the script sends it.
        var report = Path.Combine(root, "report");
        // Stands in for mounting and copying: it builds a new MacApp.app holding the payload and
        // an executable updater script that writes its arguments to the report file.
        processes.Install = (image, folder) =>
        {
            var newApp = Path.Combine(folder, "MacApp.app");
            Directory.CreateDirectory(Path.Combine(newApp, "Contents", "MacOS"));
            File.Copy(image, Path.Combine(newApp, "payload"));
            var updater = Path.Combine(newApp, "Contents", "MacOS", "SoldaVik");
            File.WriteAllText(updater, $"#!/bin/bash\necho \"$@\" > '{report}'\n");
            // Without the execute bit the update script could not run this updater.
            File.SetUnixFileMode(updater, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        };
        // The updater process id handed to the manager belongs to a process that has already
        // exited.
        using (var exited = Process.Start("true")!)
        {
            exited.WaitForExit();
            processes.UpdaterProcessId = exited.Id;
        }
        var manager = Manager(s => new OsxUpdaterManager(s), new TestSettings
        {
            Component = "MacApp", ComponentExecFileName = "MacApp", ComponentAppFileName = "MacApp",
            ComponentRootDirectory = "../../..", ComponentDirectory = "..", EndpointBase = service.EndpointBase,
        });

        // Run with an ARM64 platform, which the downloaded file name asserted below reflects with
        // an _arm64 suffix.
        manager.Run(Parameters.For(OperatingSystem.MacOS, Platform.MacOSARM64, "installer-1"), "update-2");

        Assert.Equal(new[] { "SandboxPreparationSucceeded", "DownloadInstaller", "DownloadSucceeded", "HashValidationSucceeded", "ExtractSucceeded", "UpdateScriptLaunched" }, logger.Messages);
        var mountPoint = "/Volumes/MacApp_11_stable";
        // The disk image is attached without browsing at a mount point named after the component,
        // release line and version.
        Assert.Contains(processes.Launched, l => l.SequenceEqual(new[] { "hdiutil", "attach", "-nobrowse", "-mountpoint", mountPoint, $"\"{Path.Combine(Sandbox("MacApp"), "MacApp-11.3.0.0-macosx_arm64.dmg")}\"" }));
        Assert.Contains(processes.Launched, l => l.SequenceEqual(new[] { "rsync", "-a", $"\"{mountPoint}/MacApp.app\"", $"\"{Path.Combine(Sandbox("MacApp"), ".TEMP_UPDATE")}\"" }));
        // The script is run through bash for real, which is why the file checks that follow see
        // its effects.
        Assert.Equal("bash", processes.Launched[^1][0]);
        // The script swapped the applications, removed the sandbox and reported through the new updater.
        Assert.Equal(installer, File.ReadAllBytes(Path.Combine(app, "payload")));
        Assert.False(File.Exists(Path.Combine(app, "old")));
        Assert.False(Directory.Exists(Sandbox("MacApp")));
        Assert.Equal("-t 11 stable installer-1 update-2 UpdateSucceeded 0 The component has been updated.", File.ReadAllText(report).Trim());
    }

    [Fact]
    public void TamperedInstaller_FailsTheHashCheck_AndIsNotInstalled()
    {
        service.Publish("BadApp-11.2.0.0-windows.exe");
        var manager = Windows("BadApp", "11.0.0.0");
        // An installer already in the sandbox is not downloaded again, but still checked.
        Directory.CreateDirectory(Sandbox("BadApp"));
        var tampered = Path.Combine(Sandbox("BadApp"), "BadApp-11.2.0.0-windows.exe");
        // Content that differs from the published bytes, so the hash check must fail.
        File.WriteAllText(tampered, "tampered");

        manager.Run(Parameters.For(OperatingSystem.Windows, Platform.Windows, "installer-1"), "update-3");

        // After the failed hash check the sandbox is cleared instead of extracting.
        Assert.Equal(new[] { "SandboxPreparationSucceeded", "DownloadSkipped", "InvalidHash", "SandboxCleared" }, logger.Messages);
        Assert.False(File.Exists(tampered));
        // The tampered installer is never run.
        Assert.DoesNotContain(processes.Launched, l => l[0] == tampered);
    }

    [Fact]
    public void UpToDateComponent_IsLeftAlone()
    {
        service.Publish("SameApp-11.2.0.0-windows.exe");

        // The reported version equals the only published one, so there is nothing newer to fetch.
        Windows("SameApp", "11.2.0.0").Run(Parameters.For(OperatingSystem.Windows, Platform.Windows, "installer-1"), "update-4");

        Assert.Equal(new[] { "SandboxPreparationSucceeded", "ComponentUpToDate" }, logger.Messages);
        // No sandbox is left behind when nothing is downloaded.
        Assert.False(Directory.Exists(Sandbox("SameApp")));
        Assert.Single(processes.Launched); // the component info command only
    }

    [Theory]
    [InlineData("10.9.0.0", new[] { "SandboxPreparationSucceeded", "FaultyVersionDetected", "DownloadInstaller" })]
    [InlineData("11.0.0.0", new[] { "SandboxPreparationSucceeded", "ComponentUpdatesDisabled" })]
    public void DisabledUpdates_AreOnlyForcedOnAFaultyVersion(string version, string[] firstMessages)
    {
        service.Publish("OffApp-11.2.0.0-windows.exe");
        // Only the target folder is created, enough for extraction to count as done.
        processes.Install = (file, folder) => Directory.CreateDirectory(folder);

        Windows("OffApp", version, autoUpdate: false).Run(Parameters.For(OperatingSystem.Windows, Platform.Windows, "installer-1"), "update-5");

        Assert.Equal(firstMessages, logger.Messages.Take(firstMessages.Length));
        // The forced case runs through to the update script; the disabled case stops at its second
        // message.
        Assert.Equal(firstMessages.Length == 2 ? "ComponentUpdatesDisabled" : "UpdateScriptLaunched", logger.Messages[^1]);
    }

    [Fact]
    public void NewerUpdaterInTheUpdate_TakesOverWithTheContinueSwitch()
    {
        service.Publish("NewApp-11.2.0.0-windows.exe");
        // The extracted update carries its own updater executable and dll.
        processes.Install = (file, folder) =>
        {
            Directory.CreateDirectory(Path.Combine(folder, "Updater"));
            File.WriteAllText(Path.Combine(folder, "Updater", "SoldaVik"), "");
            File.WriteAllText(Path.Combine(folder, "Updater", "SoldaVik.dll"), "");
        };
        var manager = Windows("NewApp", "11.0.0.0");
        var extracted = Path.Combine(Sandbox("NewApp"), ".TEMP_UPDATE");
        // Files under the extracted folder report 1.1 and all others 1.0, so the packaged updater
        // looks newer than the running one.
        fileSystem.ProductVersionOf = file => file.StartsWith(extracted) ? new Version(1, 1) : new Version(1, 0);

        manager.Run(Parameters.For(OperatingSystem.Windows, Platform.Windows, "installer-1"), "update-6");

        Assert.Equal("UpdateWithNewUpdaterLaunched", logger.Messages[^1]);
        // Instead of the update script, the new updater is launched with the job's parameters, the
        // current updater's path and the update id.
        Assert.Equal(new[] { Path.Combine(extracted, "Updater", "SoldaVik"), "-n", "11", "stable", "installer-1", "-a", $"\"{processes.UpdaterPath}\"", "-uid", "update-6" },
            processes.Launched[^1]);
    }
}

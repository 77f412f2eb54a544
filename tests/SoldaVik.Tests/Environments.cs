/*
 * Supplies the environments handed to the updater in tests. Settings carry defaults, and the file
 * system forwards to the real FileSystemEnvironment except for the temporary and common-data
 * folders, resource lookup and product versions. Process launches are recorded and installs are
 * simulated, the scheduler and logger record their calls and message ids, and UpdateParameters are
 * built without running their constructor. A test passes its TestProcesses to TestFileSystem's
 * constructor and sets ComponentInfo, Install and ProductVersionOf before running the updater. It
 * then inspects Launched, Calls and Messages.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using BridaNia.Telemetry.Events;
using SoldaVik.Logging;

namespace SoldaVik.Tests;

/// <summary>The updater's settings, as a test gives them.</summary>
internal sealed class TestSettings : ISettings
{
    public string Component { get; init; } = "";
    public string ComponentInfoCommandLine { get; init; } = "-info";
    public string ComponentExecFileName { get; init; } = "";
    public string ComponentAppFileName { get; init; } = "";
    public string ComponentRootDirectory { get; init; } = "";
    public string ComponentDirectory { get; init; } = "";
    public string FeaturesOverrideDirectory { get; init; } = "";
    public string EndpointBase { get; init; } = "";
    public string EndpointVersion { get; init; } = "v1";
    public string EndpointName { get; init; } = "latest";
    public string EndpointChannel { get; init; } = "stable";
    /// <summary>
    /// The download and certificate validation timeouts default to 30 s and the updater finish
    /// timeout to 90 s; a test can change them through init.
    /// </summary>
    public TimeSpan DownloadTimeout { get; init; } = TimeSpan.FromSeconds(30);
    public TimeSpan UpdaterFinishTimeout { get; init; } = TimeSpan.FromSeconds(90);
    public TimeSpan CertificateValidationTimeout { get; init; } = TimeSpan.FromSeconds(30);
}

/// <summary>
/// The file system of a test: the updater's own implementation, except that the update scripts are
/// read from the updater's assembly (the test host is the entry assembly here), the temporary folder
/// is the test's and product versions are given by the test.
/// </summary>
internal sealed class TestFileSystem : IFileSystemEnvironment
{
    private readonly FileSystemEnvironment real;
    private readonly string tempPath;
    /// <summary>
    /// Consulted for every existing file that is asked about. The default makes each such file 1.0,
    /// so a test sets this to make a component look older or newer.
    /// </summary>
    public Func<string, Version> ProductVersionOf { get; set; } = _ => new Version(1, 0);

    public TestFileSystem(IProcessEnvironment processEnvironment, string tempPath)
    {
        // Most members forward to this instance, built with the same process environment the
        // updater receives.
        real = new FileSystemEnvironment(processEnvironment);
        this.tempPath = tempPath;
    }

    public bool WriteResourceToFile(string resourceName, string targetFile)
    {
        // Reads from FileSystemEnvironment's assembly instead of the entry assembly, which under
        // the test runner is the test host. A missing resource returns false.
        using var resource = typeof(FileSystemEnvironment).Assembly.GetManifestResourceStream(resourceName);
        if (resource == null)
            return false;
        using var file = File.Create(targetFile);
        resource.CopyTo(file);
        return true;
    }

    public string GetTempPath() => tempPath;
    /// <summary>
    /// A missing file reports 0, e.g. no installed component gives major 0. Otherwise the version
    /// comes from ProductVersionOf, and the next line does the same for the minor part.
    /// </summary>
    public int GetFileProductMajorVersion(string file) => FileExists(file) ? ProductVersionOf(file).Major : 0;
    public int GetFileProductMinorVersion(string file) => FileExists(file) ? ProductVersionOf(file).Minor : 0;
    public bool FileExists(string path) => real.FileExists(path);
    public bool FolderExists(string path) => real.FolderExists(path);
    public bool AreSamePath(string path1, string path2) => real.AreSamePath(path1, path2);
    public string CombinePaths(params string[] paths) => real.CombinePaths(paths);
    public string GetFullPath(string relativePathToAssembly) => real.GetFullPath(relativePathToAssembly);
    public string GetParentDirectory(string path) => real.GetParentDirectory(path);
    /// <summary>
    /// Common application data is redirected to the test's temporary folder as well.
    /// </summary>
    public string GetCommonApplicationDataDirectory() => tempPath;
    public void CopyDirectoryPermissions(string sourceDir, string destinationDir) => real.CopyDirectoryPermissions(sourceDir, destinationDir);
    public void CreateFolder(string path, bool markAsHidden = false) => real.CreateFolder(path, markAsHidden);
    public void DeleteEmptyFolders(string path) => real.DeleteEmptyFolders(path);
    public void DeleteFile(string path) => real.DeleteFile(path);
    public void DeleteFileIfExists(string path) => real.DeleteFileIfExists(path);
    public void DeleteFolder(string path) => real.DeleteFolder(path);
}

/// <summary>
/// The processes of a test: the component answers its info command with the given JSON, the
/// installer (Windows) and hdiutil/rsync (macOS) put the given files in place, bash scripts really
/// run, and every other launch is only recorded.
/// </summary>
internal sealed class TestProcesses : IProcessEnvironment
{
    public List<string[]> Launched { get; } = new();
    /// <summary>
    /// Returned as the output of every awaited launch that asks for output, whatever the program
    /// is. The default is an empty JSON object.
    /// </summary>
    public string ComponentInfo { get; set; } = "{}";
    public string UpdaterPath { get; set; } = "";
    public int UpdaterProcessId { get; set; }
    /// <summary>Writes the new component into the given folder, from the installer file.</summary>
    public Action<string, string> Install { get; set; } = (installer, folder) => { };
    /// <summary>
    /// Set when hdiutil attach runs and read by a later rsync, so the two calls must come in that
    /// order.
    /// </summary>
    private string mountedImage = "";

    /// <summary>
    /// Each entry is the program followed by its arguments, e.g. bash then the script path.
    /// </summary>
    private void Record(string fileName, string[] args) => Launched.Add(new[] { fileName }.Concat(args).ToArray());

    public bool LaunchProcessAndAwait(string fileName, out string output, params string[] args)
    {
        Record(fileName, args);
        output = ComponentInfo;
        return true;
    }

    public bool LaunchProcessAndAwait(string fileName, params string[] args)
    {
        Record(fileName, args);
        // The installer is recognised by an /ExtractTo= argument. The folder is taken after the
        // prefix with surrounding quotes trimmed, e.g. /ExtractTo="C:\new" gives C:\new, and
        // Install receives the installer file and that folder.
        var extractTo = args.FirstOrDefault(a => a.StartsWith("/ExtractTo="));
        if (extractTo != null)
            Install(fileName, extractTo["/ExtractTo=".Length..].Trim('"'));
        return true;
    }

    public bool ExecuteShellCommandAndAwait(string commandName, params string[] args)
    {
        Record(commandName, args);
        // For hdiutil attach, the last argument without quotes is remembered as the mounted image.
        // An rsync then installs from that image into its own last argument.
        if (commandName == "hdiutil" && args[0] == "attach")
            mountedImage = args[^1].Trim('"');
        if (commandName == "rsync")
            Install(mountedImage, args[^1].Trim('"'));
        return true;
    }

    public bool ExecuteShellCommand(string commandName, params string[] args)
    {
        Record(commandName, args);
        // Only bash is really run; every other shell command is just recorded.
        if (commandName != "bash")
            return true;
        // As the updater starts it: the arguments joined into one command line.
        using var process = Process.Start(new ProcessStartInfo(commandName, string.Join(" ", args)) { UseShellExecute = false })!;
        // Waits for the script to finish so its changes on disk are in place when the updater
        // continues. The exit code is not checked, and true is returned.
        process.WaitForExit();
        return true;
    }

    public bool LaunchProcess(string fileName, params string[] args)
    {
        Record(fileName, args);
        return true;
    }

    /// <summary>
    /// A notification is recorded as a launch of a program named notify, with the pipe name as its
    /// argument.
    /// </summary>
    public void NotifyProcess(string serverPipeToNotify) => Record("notify", new[] { serverPipeToNotify });
    /// <summary>
    /// Both waits for processes to exit end at once and report success.
    /// </summary>
    public bool WaitForProcessesExit(string processName, params string[] paths) => true;
    public bool WaitForProcessesExit(string processExecPath) => true;
    public int GetCurrentProcessId() => UpdaterProcessId;
    /// <summary>
    /// Answers 1 for any process name and paths.
    /// </summary>
    public int GetNumberOfProcessesRunningInLocation(string processName, params string[] pathsToLook) => 1;
    public string GetCurrentProcessLocation() => UpdaterPath;
    public string GetCurrentProcessName() => "SoldaVik";
    /// <summary>
    /// Derived from UpdaterPath, e.g. /opt/u/SoldaVik gives /opt/u/SoldaVik.dll.
    /// </summary>
    public string GetEntryAssemblyLocation() => UpdaterPath + ".dll";
}

/// <summary>Records the scheduled-task calls.</summary>
internal sealed class TestTaskScheduler : ITaskSchedulerEnvironment
{
    public List<string> Calls { get; } = new();
    /// <summary>
    /// Each call appends a fixed word, so a test can check the sequence of scheduler operations.
    /// UnregisterScheduledTasks returns null.
    /// </summary>
    public void RegisterScheduledTask(UpdateParameters parameters, string overrideInstallerId = null, string overrideTaskName = null) => Calls.Add("register");
    public string UnregisterScheduledTasks(UpdateParameters parameters) { Calls.Add("unregister"); return null; }
    public void CleanupUnusedScheduledTasks() => Calls.Add("cleanup");
    public void UpdateScheduledTaskInstallerId(UpdateParameters parameters, string newInstallerId) => Calls.Add("installerId");
}

/// <summary>Records the ids of the messages the updater logs.</summary>
internal sealed class TestLogger : ILogger
{
    public List<string> Messages { get; } = new();
    public List<Exception> Exceptions { get; } = new();
    /// <summary>
    /// Only the message id is kept, whatever extra information is passed. LogStart also records the
    /// id and returns null for its telemetry operation.
    /// </summary>
    public void LogMessage(Message message, Dictionary<string, string> extraInfo = null) => Messages.Add(message.Id);
    public TelemetryOperation LogStart(Message message) { Messages.Add(message.Id); return null; }
    public void LogStop(Message message, Version oldVersion = null, Version newVersion = null) => Messages.Add(message.Id);
    public void LogException(Exception exception) => Exceptions.Add(exception);
    /// <summary>
    /// Created messages keep the id and text and are always of type Info; msgCode is not used.
    /// </summary>
    public Message CreateMessage(string id, string msgText, string msgCode) => new(id, msgText, MessageType.Info);
}

internal static class Parameters
{
    /// <summary>
    /// The parameters of an update on the given system. Its constructor detects the running system
    /// and refuses any but Windows and macOS, so the fields are set as the constructor sets them.
    /// </summary>
    public static UpdateParameters For(OperatingSystem operatingSystem, Platform platform, string installerId)
    {
        // Allocates the object without running its constructor, which would inspect the running
        // system.
        var parameters = (UpdateParameters)RuntimeHelpers.GetUninitializedObject(typeof(UpdateParameters));
        // Each property is written through its backing field named <Name>k__BackingField, since
        // the properties cannot be set from here. A name with no such field makes GetField return
        // null, and the call then throws.
        void Set(string property, object value) =>
            typeof(UpdateParameters).GetField($"<{property}>k__BackingField", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!
                .SetValue(parameters, value);
        // Major version 11 and channel stable are the same for every test.
        Set(nameof(UpdateParameters.MajorVersion), "11");
        Set(nameof(UpdateParameters.Channel), "stable");
        Set(nameof(UpdateParameters.InstallerId), installerId);
        Set(nameof(UpdateParameters.TempExtractionFolderName), UpdateParameters.DefaultTempExtractionFolderName);
        Set(nameof(UpdateParameters.OperatingSystem), operatingSystem);
        Set(nameof(UpdateParameters.Platform), platform);
        // Only MacOSARM64 gets Arm64 for both architectures; every other platform gets X64.
        Set(nameof(UpdateParameters.OperatingSystemArchitecture), platform == Platform.MacOSARM64 ? Architecture.Arm64 : Architecture.X64);
        Set(nameof(UpdateParameters.ProcessArchitecture), platform == Platform.MacOSARM64 ? Architecture.Arm64 : Architecture.X64);
        return parameters;
    }
}

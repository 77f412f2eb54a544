/*
 * Starts the Solutions HTTP service as a child dotnet process on a free loopback port, with fixed
 * credentials and a fresh data folder under the temp path, and waits until it answers. MakePackage
 * writes zip packages into the same root, Run executes the .NET Framework tools under mono and
 * collects their output, and Dispose kills the service and tries to remove the root.
 */
using System.Diagnostics;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;

namespace OSPTool.Tests;

/// <summary>
/// Starts the Solutions stand-in on a free loopback port (user admin/secret, packages kept in a
/// fresh folder) and runs the OSP tool's programs against it under mono.
/// </summary>
public sealed class SolutionsServiceFixture : IDisposable
{
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "osptool-tests-" + Guid.NewGuid().ToString("N"));
    public string DataDir => Path.Combine(Root, "data");
    public string Host { get; }

    private readonly Process service;

    public SolutionsServiceFixture()
    {
        Directory.CreateDirectory(DataDir);
        // Port 0 lets the OS pick a free port; the listener is stopped at once so that the service
        // can bind the same port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Host = "127.0.0.1:" + port;

        // DOTNET_HOST_PATH, when set, names the dotnet executable running the tests; otherwise
        // dotnet is looked up on the PATH.
        var startInfo = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { UseShellExecute = false };
        foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "SolutionsService.dll"), "--urls", "http://" + Host, "--user", "admin", "--password", "secret", "--data", DataDir, "--stepms", "50" })
            startInfo.ArgumentList.Add(arg);
        service = Process.Start(startInfo)!;

        using var http = new HttpClient();
        var deadline = DateTime.UtcNow.AddSeconds(30);
        while (true)
        {
            // Retries only while the deadline is ahead and the service is still running; after
            // that the exception escapes and the fixture fails to start.
            try
            {
                http.GetAsync("http://" + Host + "/ServiceCenter/Solutions.asmx").Result.EnsureSuccessStatusCode();
                return;
            }
            catch (Exception) when (DateTime.UtcNow < deadline && !service.HasExited)
            {
                Thread.Sleep(200);
            }
        }
    }

    /// <summary>A solution package (a zip) holding the given module files.</summary>
    public string MakePackage(string name, params string[] moduleFiles)
    {
        string path = Path.Combine(Root, name);
        // Create mode makes a new file and throws if one already exists, so package names must
        // differ within a fixture.
        using var zip = ZipFile.Open(path, ZipArchiveMode.Create);
        foreach (var file in moduleFiles)
            using (var writer = new StreamWriter(zip.CreateEntry(file).Open()))
                writer.Write("<module name=\"" + file + "\"/>");
        return path;
    }

    /// <summary>Runs OSPTool.exe or OSPToolCom.exe under mono; returns exit code and output.</summary>
    public (int ExitCode, string Output) Run(string exe, params string[] args)
    {
        var startInfo = new ProcessStartInfo("mono") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
        startInfo.ArgumentList.Add(FindExe(exe));
        foreach (var arg in args)
            startInfo.ArgumentList.Add(arg);
        using var process = Process.Start(startInfo)!;
        // stderr is read asynchronously while stdout is read to the end, so neither pipe can fill
        // up and stall the tool.
        var stderr = process.StandardError.ReadToEndAsync();
        string stdout = process.StandardOutput.ReadToEnd();
        Assert.True(process.WaitForExit(120_000), exe + " did not finish");
        // The cast turns an 8-bit exit status back into a signed value: 255 becomes -1 and 253
        // becomes -3.
        return ((sbyte)process.ExitCode, stdout + stderr.Result);
    }

    /// <summary>The exe in its project's output folder, built in the same configuration as the tests.</summary>
    private static string FindExe(string exe)
    {
        var dir = new DirectoryInfo(AppContext.BaseDirectory);
        // For an output folder such as bin/Release/<framework>, the parent's name gives the
        // configuration, Release, which is reused in the tool's own output path.
        string configuration = dir.Parent!.Name;
        while (!File.Exists(Path.Combine(dir.FullName, "ServiceStudio.slnx")))
            dir = dir.Parent!;
        string project = exe == "OSPTool.exe" ? "OSPTool" : "OSPToolCom";
        return Path.Combine(dir.FullName, project, "bin", configuration, "net48", exe);
    }

    public void Dispose()
    {
        if (!service.HasExited)
            service.Kill();
        service.Dispose();
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }
}

/*
 * Starts the telemetry test service on a free loopback port, storing what it receives under a
 * fresh Root folder, waits until it answers, and runs SubmitFeedback as a child process pointed at
 * that service and at Root's temp folder. Dispose stops the service and deletes Root.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace SubmitFeedback.Tests;

/// <summary>
/// Starts the telemetry stand-in on a free loopback port, keeping what it receives under a fresh
/// folder, and runs the SubmitFeedback program against it.
/// </summary>
public sealed class TelemetryServiceFixture : IDisposable
{
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "submitfeedback-tests-" + Guid.NewGuid().ToString("N"));
    /// <summary>The temporary folder the program sees (its TMPDIR).</summary>
    public string TempDir => Path.Combine(Root, "temp") + Path.DirectorySeparatorChar;
    public string ReceivedDir => Path.Combine(Root, "received");
    public string EndpointUrl { get; }

    private readonly Process service;

    public TelemetryServiceFixture()
    {
        // Creating TempDir also creates Root.
        Directory.CreateDirectory(TempDir);
        // Port 0 lets the system pick a free port; the listener is stopped so the service can bind
        // that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        string baseUrl = $"http://127.0.0.1:{port}";
        EndpointUrl = baseUrl + "/telemetry/v2";
        service = Process.Start(DotnetStartInfo("TelemetryService.dll", "--urls", baseUrl, "--data", ReceivedDir))!;

        using var http = new HttpClient();
        // Polls every 200 ms; any HTTP response, even an error status, means the service is up,
        // because GetAsync only throws when it cannot connect.
        var deadline = DateTime.UtcNow.AddSeconds(30);
        while (true)
        {
            try
            {
                http.GetAsync(baseUrl + "/telemetry/v2/files/" + Guid.Empty).Result.Dispose();
                return;
            }
            catch (Exception) when (DateTime.UtcNow < deadline && !service.HasExited)
            {
                Thread.Sleep(200);
            }
        }
    }

    /// <summary>Runs SubmitFeedback with the given arguments; returns its standard error.</summary>
    public string RunSubmitFeedback(params string[] args)
    {
        var startInfo = DotnetStartInfo("SubmitFeedback.dll", args);
        // The program's temporary folder becomes TempDir, which the outside-folder test relies on.
        startInfo.Environment["TMPDIR"] = TempDir;
        startInfo.Environment["BRIDANIA_TELEMETRY_URL"] = EndpointUrl;
        using var process = Process.Start(startInfo)!;
        // Standard error is read asynchronously while standard output is drained, so neither full
        // pipe can block the child.
        var stderr = process.StandardError.ReadToEndAsync();
        process.StandardOutput.ReadToEnd();
        Assert.True(process.WaitForExit(120_000), "SubmitFeedback did not finish");
        return stderr.Result;
    }

    private static ProcessStartInfo DotnetStartInfo(string dll, params string[] args)
    {
        // Uses the dotnet host named by DOTNET_HOST_PATH when set, otherwise dotnet from the path.
        var startInfo = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
        // The program's dll is expected next to the test assembly.
        startInfo.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, dll));
        foreach (var arg in args)
            startInfo.ArgumentList.Add(arg);
        return startInfo;
    }

    public void Dispose()
    {
        if (!service.HasExited)
            service.Kill();
        service.Dispose();
        Directory.Delete(Root, recursive: true);
    }
}

using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace SoldaVik.Tests;

/// <summary>
/// Starts the updates stand-in on a free loopback port, serving the installers of a fresh folder
/// (release line "stable"; versions below 11.0 are reported as faulty, so forced).
/// </summary>
public sealed class UpdatesServiceFixture : IDisposable
{
    public string InstallersDir { get; } = Path.Combine(Path.GetTempPath(), "soldavik-updates-" + Guid.NewGuid().ToString("N"));
    /// <summary>The address the updater is pointed at through its EndpointBase setting.</summary>
    public string EndpointBase { get; }

    private readonly Process service;

    public UpdatesServiceFixture()
    {
        Directory.CreateDirectory(Path.Combine(InstallersDir, "stable"));
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();

        string baseUrl = $"http://127.0.0.1:{port}";
        EndpointBase = baseUrl + "/updates";
        service = Process.Start(DotnetStartInfo("UpdatesService.dll", "--urls", baseUrl, "--installers", InstallersDir, "--minimum-version", "11.0"))!;
        // The updater waits a random number of seconds before each call; keep it to one second.
        SoldaVik.UpdatesService.UpdatesService.MaxRandomWaitSeconds = 1;

        using var http = new HttpClient();
        var deadline = DateTime.UtcNow.AddSeconds(30);
        while (true)
        {
            try
            {
                http.GetAsync(baseUrl + "/installers/stable/none").Result.Dispose();
                return;
            }
            catch (Exception) when (DateTime.UtcNow < deadline && !service.HasExited)
            {
                Thread.Sleep(200);
            }
        }
    }

    /// <summary>Publishes an installer under the name the service lists it by; returns its bytes.</summary>
    public byte[] Publish(string fileName)
    {
        var bytes = System.Text.Encoding.UTF8.GetBytes("installer " + fileName + " " + Guid.NewGuid());
        File.WriteAllBytes(Path.Combine(InstallersDir, "stable", fileName), bytes);
        return bytes;
    }

    internal static ProcessStartInfo DotnetStartInfo(string dll, params string[] args)
    {
        var startInfo = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true,
            RedirectStandardError = true,
        };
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
        Directory.Delete(InstallersDir, recursive: true);
    }
}

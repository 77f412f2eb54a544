/*
 * Starts the server DLL as a child process on a loopback port chosen by the OS, with one user
 * account. The constructor blocks until the health endpoint answers, so every test sees a running
 * server. Tests build ServiceCenter clients from HostInfo, and Dispose stops the process.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using BridaNia.Communication.Identity;
using BridaNia.Communication.WebServices;
using BridaNia.Communication.ServiceCenter;

namespace BridaNia.Communication.Tests;

/// <summary>
/// Starts the platform stand-in on a free loopback port with one developer account, and hands out
/// the IDE's ServiceCenter clients of its ServiceStudio.asmx.
/// </summary>
public sealed class PlatformServerFixture : IDisposable
{
    public const string User = "dev";
    public const string Password = "s3cret";

    public string Host { get; }

    public HostInfo HostInfo { get; }

    private readonly Process server;

    public PlatformServerFixture()
    {
        // Binding port 0 lets the OS pick a free port; the listener is stopped at once so the
        // server process can bind that port.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Host = "127.0.0.1:" + port;
        HostInfo = new HostInfo { HostName = "127.0.0.1", PortNumber = port };

        // Runs the same dotnet host as the test run when DOTNET_HOST_PATH is set, and otherwise
        // "dotnet" from the path.
        var startInfo = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet") { UseShellExecute = false };
        // ArgumentList passes each value as its own argument, so no quoting is needed.
        foreach (var arg in new[] { Path.Combine(AppContext.BaseDirectory, "PlatformServer.dll"), "--urls", "http://" + Host, "--user", User, "--password", Password })
            startInfo.ArgumentList.Add(arg);
        server = Process.Start(startInfo)!;

        using var http = new HttpClient();
        var deadline = DateTime.UtcNow.AddSeconds(30);
        // Polls every 200 ms; the filter lets the error escape once 30 seconds pass or the process
        // exits, so a failed start fails the fixture instead of looping forever.
        while (true)
        {
            try
            {
                // .Result blocks because a constructor cannot await.
                http.GetAsync("http://" + Host + "/server.api/v1/health").Result.EnsureSuccessStatusCode();
                return;
            }
            catch (Exception) when (DateTime.UtcNow < deadline && !server.HasExited)
            {
                Thread.Sleep(200);
            }
        }
    }

    /// <summary>The IDE's ServiceCenter client, made as the login makes it (platform discovery, HTTP allowed).</summary>
    public IServiceCenter CreateServiceCenter() =>
        WebServicesFactory.CreateServiceCenterWebService(HostInfo, new ServerCommunicationsDefaultBehaviours(), permissionToDowngradeToHTTP: true);

    public void Dispose()
    {
        // Kills the process only while it still runs; the handle is released either way.
        if (!server.HasExited)
            server.Kill();
        server.Dispose();
    }
}

/*
 * Runs an adb server on an OS-chosen loopback port. Connections are served one at a time: each
 * gets one request in adb's four-hex-digit length framing, plus a second shell request after a
 * transport switch, and forward requests are recorded in Forwards. FakeWorkspace is an IWorkspace
 * proxy that runs a wait dialog's operation synchronously and gives default values for everything
 * else.
 */
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;

namespace ServiceStudio.Plugin.ChromeBrowserAdapter.Tests;

/// <summary>
/// An adb server on 127.0.0.1 with one phone whose app has a webview DevTools socket open: it
/// answers the host requests of the adb protocol and records the forwards asked for.
/// </summary>
public sealed class FakeAdbServer : IDisposable
{
    /// <summary>
    /// Port 0 lets the OS choose a free port, which Port reads back after Start.
    /// </summary>
    private readonly TcpListener listener = new(IPAddress.Loopback, 0);
    /// <summary>
    /// Filled from the accept loop's thread under a lock on the list itself.
    /// </summary>
    public readonly List<string> Forwards = new();
    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    public FakeAdbServer()
    {
        listener.Start();
        // The loop ends only when Stop makes AcceptTcpClientAsync throw; that exception stays
        // inside the discarded task.
        _ = Task.Run(async () =>
        {
            while (true)
            {
                using var client = await listener.AcceptTcpClientAsync();
                // Serve is synchronous, so the next client waits until this one has been answered
                // and its connection disposed.
                Serve(client.GetStream());
            }
        });
    }

    private void Serve(NetworkStream stream)
    {
        var request = Read(stream);
        if (request == "host:devices-l")
        {
            // One device, serial SER1, sent as OKAY, then the body length in four hex digits, then
            // the body.
            Reply(stream, "OKAY", "SER1\tdevice product:p model:Pixel_7 device:d transport_id:1\n");
        }
        else if (request.StartsWith("host-serial:SER1:forward:"))
        {
            lock (Forwards) Forwards.Add(request.Substring("host-serial:SER1:forward:".Length));
            // A forward request is answered with two OKAY statuses back to back and no length.
            Write(stream, "OKAYOKAY");
        }
        else if (request == "host:transport:SER1")
        {
            // After the transport switch, the same connection carries a device request; only the
            // shell listing below gets an answer.
            Write(stream, "OKAY");
            if (Read(stream) == "shell:cat /proc/net/unix")
            {
                Write(stream, "OKAY");
                // A listing of unix sockets with one @webview_devtools_remote_4242 entry among
                // others, written raw with no length, so it ends when the connection closes.
                Write(stream, "Num       RefCount Protocol Flags    Type St Inode Path\n" +
                              "0000000000000000: 00000002 00000000 00010000 0001 01 12345 @webview_devtools_remote_4242\n" +
                              "0000000000000000: 00000002 00000000 00010000 0001 01 12346 /dev/socket/zygote\n");
            }
        }
        else
        {
            // Any other request gets a bare OKAY.
            Write(stream, "OKAY");
        }
    }

    private static string Read(NetworkStream stream)
    {
        // The first four bytes give the request length in hex: "host:devices-l" is 14 characters,
        // so it arrives as "000E" followed by the text.
        var length = int.Parse(ReadBytes(stream, 4), System.Globalization.NumberStyles.HexNumber);
        return ReadBytes(stream, length);
    }

    private static string ReadBytes(NetworkStream stream, int count)
    {
        var buffer = new byte[count];
        stream.ReadExactly(buffer);
        return Encoding.UTF8.GetString(buffer);
    }

    /// <summary>
    /// Prefixes the body with its length as four uppercase hex digits, so a 42-character body is
    /// sent as status + "002A" + body.
    /// </summary>
    private static void Reply(NetworkStream stream, string status, string body) => Write(stream, status + body.Length.ToString("X4") + body);

    /// <summary>
    /// Raw UTF-8 with no framing; callers add any status or length themselves.
    /// </summary>
    private static void Write(NetworkStream stream, string text) => stream.Write(Encoding.UTF8.GetBytes(text));

    public void Dispose() => listener.Stop();
}

/// <summary>
/// The host's workspace: wait dialogs run their operation, other dialogs are closed at once.
/// </summary>
public class FakeWorkspace : DispatchProxy
{
    public static ServiceStudio.PluginAPI.IWorkspace Create() => Create<ServiceStudio.PluginAPI.IWorkspace, FakeWorkspace>();

    protected override object Invoke(MethodInfo method, object[] args)
    {
        // The operation is the second argument and is invoked with no arguments; its return value
        // becomes the dialog's result.
        if (method.Name == "ShowWaitDialog" && args[1] is Delegate operation)
        {
            return operation.DynamicInvoke();
        }
        // Value-type returns get their default, such as false or 0, and void and reference returns
        // get null.
        return method.ReturnType.IsValueType && method.ReturnType != typeof(void) ? Activator.CreateInstance(method.ReturnType) : null;
    }
}

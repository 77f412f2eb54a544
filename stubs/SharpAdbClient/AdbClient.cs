// Stand-in for SharpAdbClient's AdbClient (package not served): a small client of the adb server's
// host protocol (requests "<4 hex digits length><text>", replies "OKAY" or "FAIL<4 hex><message>").
// The server is looked for at 127.0.0.1 on the port of ANDROID_ADB_SERVER_PORT, else 5037 (adb's own
// default). Only the members the browser adapter calls are here.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using SharpAdbClient.Exceptions;

namespace SharpAdbClient
{
    public class AdbClient
    {
        public const int DefaultPort = 5037;

        public EndPoint EndPoint { get; }

        public AdbClient()
            : this(new IPEndPoint(IPAddress.Loopback, int.TryParse(Environment.GetEnvironmentVariable("ANDROID_ADB_SERVER_PORT"), out var port) ? port : DefaultPort))
        {
        }

        public AdbClient(EndPoint endPoint)
        {
            EndPoint = endPoint;
        }

        /// <summary>
        /// The devices the server knows, from "host:devices-l" (one "serial state key:value..." line each).
        /// </summary>
        public List<DeviceData> GetDevices()
        {
            using (var socket = Open())
            {
                Request(socket, "host:devices-l");
                var text = ReadString(socket, ReadLength(socket));
                return text.Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(DeviceData.CreateFromAdbData).ToList();
            }
        }

        public void CreateForward(DeviceData device, string local, string remote, bool allowRebind)
        {
            using (var socket = Open())
            {
                Request(socket, $"host-serial:{device.Serial}:forward:{(allowRebind ? "" : "norebind:")}{local};{remote}");
                // The server acknowledges the command and then the forward itself.
                ReadStatus(socket);
            }
        }

        public void RemoveAllForwards(DeviceData device)
        {
            using (var socket = Open())
            {
                Request(socket, $"host-serial:{device.Serial}:killforward-all");
            }
        }

        /// <summary>
        /// Runs a shell command on the device and hands its output, line by line, to the receiver.
        /// </summary>
        public void ExecuteRemoteCommand(string command, DeviceData device, IShellOutputReceiver receiver)
        {
            using (var socket = Open())
            {
                Request(socket, "host:transport:" + device.Serial);
                Request(socket, "shell:" + command);
                using (var reader = new StreamReader(new NetworkStream(socket), Encoding.UTF8))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        receiver?.AddOutput(line);
                    }
                }
                receiver?.Flush();
            }
        }

        private Socket Open()
        {
            var socket = new Socket(SocketType.Stream, ProtocolType.Tcp);
            try
            {
                socket.Connect(EndPoint);
            }
            catch (SocketException e)
            {
                socket.Dispose();
                throw new AdbException("Cannot reach the adb server at " + EndPoint + ": " + e.Message, e);
            }
            return socket;
        }

        private static void Request(Socket socket, string request)
        {
            var body = Encoding.UTF8.GetBytes(request);
            socket.Send(Encoding.ASCII.GetBytes(body.Length.ToString("X4")));
            socket.Send(body);
            ReadStatus(socket);
        }

        private static void ReadStatus(Socket socket)
        {
            var status = ReadString(socket, 4);
            if (status == "OKAY")
            {
                return;
            }
            if (status == "FAIL")
            {
                throw new AdbException(ReadString(socket, ReadLength(socket)));
            }
            throw new AdbException("Unexpected reply from the adb server: " + status);
        }

        private static int ReadLength(Socket socket) => int.Parse(ReadString(socket, 4), NumberStyles.HexNumber);

        private static string ReadString(Socket socket, int length)
        {
            var buffer = new byte[length];
            var read = 0;
            while (read < length)
            {
                var n = socket.Receive(buffer, read, length - read, SocketFlags.None);
                if (n == 0)
                {
                    throw new AdbException("The adb server closed the connection.");
                }
                read += n;
            }
            return Encoding.UTF8.GetString(buffer);
        }
    }
}

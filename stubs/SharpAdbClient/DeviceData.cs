// Stand-in for SharpAdbClient's DeviceData, DeviceState, IShellOutputReceiver, ConsoleOutputReceiver
// and AdbException (package not served): only what the browser adapter uses.
using System;
using System.Linq;
using System.Text;

namespace SharpAdbClient
{
    public enum DeviceState
    {
        Unknown,
        Offline,
        Online,
        Unauthorized
    }

    /// <summary>
    /// A device as the adb server lists it.
    /// </summary>
    public class DeviceData
    {
        public string Serial { get; set; }

        public DeviceState State { get; set; }

        public string Model { get; set; }

        /// <summary>
        /// Reads one line of "host:devices-l": serial, state ("device" means online), then key:value pairs.
        /// </summary>
        public static DeviceData CreateFromAdbData(string data)
        {
            var parts = data.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            var state = parts.Length > 1 ? parts[1] : string.Empty;
            return new DeviceData
            {
                Serial = parts[0],
                State = state == "device" ? DeviceState.Online : state == "offline" ? DeviceState.Offline : state == "unauthorized" ? DeviceState.Unauthorized : DeviceState.Unknown,
                Model = parts.Skip(2).Where(p => p.StartsWith("model:")).Select(p => p.Substring("model:".Length)).FirstOrDefault()
            };
        }

        public override string ToString() => Serial;
    }

    public interface IShellOutputReceiver
    {
        void AddOutput(string line);

        void Flush();
    }

    /// <summary>
    /// Collects a shell command's output; ToString gives it back as text.
    /// </summary>
    public class ConsoleOutputReceiver : IShellOutputReceiver
    {
        private readonly StringBuilder output = new StringBuilder();

        /// <summary>
        /// The logger argument of the package is accepted and not used.
        /// </summary>
        public ConsoleOutputReceiver(object logger = null)
        {
        }

        public void AddOutput(string line) => output.AppendLine(line);

        public void Flush()
        {
        }

        public override string ToString() => output.ToString();
    }
}

namespace SharpAdbClient.Exceptions
{
    public class AdbException : Exception
    {
        public AdbException(string message) : base(message)
        {
        }

        public AdbException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}

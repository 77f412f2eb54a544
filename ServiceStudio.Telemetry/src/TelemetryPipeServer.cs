/*
 * Writes text lines to an outbound named pipe called "OS-IDE-" followed by the id; for example, id
 * 7 gives "OS-IDE-7".
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Tracing;
using System.IO;
using System.IO.Pipes;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using BridaNia.Telemetry;
using BridaNia.Telemetry.Events;
using BridaNia.Telemetry.Extensions;
using Environment = System.Environment;
using Exception = System.Exception;
using Task = System.Threading.Tasks.Task;

namespace ServiceStudio.Telemetry {
    public class TelemetryPipeServer {
        private readonly NamedPipeServerStream server;
        private readonly StreamWriter writer;

        public TelemetryPipeServer(int id) {
            server = new NamedPipeServerStream($"OS-IDE-{id}", PipeDirection.Out);
            // The wait is started but not awaited, so the constructor returns at once and a client
            // may connect later.
            server.WaitForConnectionAsync();
            writer = new StreamWriter(server);
        }

        public void SendMessage(string message) {
            // Messages sent while no client is connected are dropped, not queued. The write and
            // the flush are started without awaiting, and any exceptions they throw synchronously
            // are swallowed.
            if (server.IsConnected) {
                try {
                    writer.WriteLineAsync(message);
                    writer.FlushAsync();
                }
                catch { }
            }
        }
    }
}

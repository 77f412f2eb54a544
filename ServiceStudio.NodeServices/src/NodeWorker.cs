using Newtonsoft.Json;
using ServiceStudio.NodeServices.Messages;
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;

namespace ServiceStudio.NodeServices
{
    /// <summary>
    /// Base class that creates the node.js child process and TCP server
    /// </summary>
    internal abstract class NodeWorker
    {
        private const string JS_BUNDLES_DIR = "jsbundles";
        /// <summary>
        /// Thirty seconds, in milliseconds; it bounds both the wait for node.js to connect and
        /// every blocking read of a reply.
        /// </summary>
        private const int TIMEOUT = 30 * 1000;
        private readonly Lazy<string> NodeJSPath;
        
        protected abstract string NodeExeFilename { get; }
        protected abstract string JSBundleFilename { get; }
        
        /// <summary>
        /// Get the path for the NodeJS distribution
        /// </summary>
        /// <returns>The NodeJS path</returns>
        private string GetNodeJSPath()
        {
            var hubAssemblyFile = Assembly.GetExecutingAssembly().Location;
            var hubAssemblyDir = Path.GetDirectoryName(hubAssemblyFile);
            return Path.Combine(hubAssemblyDir, NodeExeFilename);
        }
        
        /// <summary>
        /// Create the TCP server to communicate with the node.js child process
        /// </summary>
        private void CreateTcpServer()
        {
            var retryCount = 0;
            // Port 0 lets the OS choose a free loopback port; StartHub passes the chosen port to
            // node.js on its command line.
            var zeroPort = new IPEndPoint(IPAddress.Loopback, 0);
            
            do
            {
                try
                {
                    server = new TcpListener(zeroPort);
                    server.Start();
                }
                catch (SocketException)
                {
                    // Up to MAX_RETRIES failures are retried; the fourth failure rethrows the
                    // SocketException.
                    retryCount++;
                    if (retryCount > MAX_RETRIES)
                        throw;
                    
                    server = null;
                }
            } while (server == null);
        }
        
        /// <summary>
        /// Initialization of the node.js child process
        /// </summary>
        /// <returns>The new node.js process instance</returns>
        /// <remarks>
        /// This method will use <see cref="NodeJSPath"/> to get the location of the NodeJS distribution and <see cref="JSBundleFilename"/> to get the name of the compiled bundle
        /// </remarks>
        private Process StartHub()
        {
            // Valid only after server.Start, because the port is not assigned until the listener
            // is bound.
            var endpoint = (IPEndPoint)server.LocalEndpoint;
            var args = new[] {
                JS_BUNDLES_DIR + Path.DirectorySeparatorChar + JSBundleFilename,
                "\"" + endpoint.Address.ToString() + "\"",
                endpoint.Port.ToString()
            };

            // Set up the Node.js process
            return Process.Start(new ProcessStartInfo(NodeJSPath.Value, String.Join(" ", args))
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                // Set the node.js path as the working directory so it can find node_modules
                WorkingDirectory = Path.GetDirectoryName(NodeJSPath.Value),
            });
        }
        
        public NodeWorker()
        {
            NodeJSPath = new Lazy<string>(GetNodeJSPath);
            Respawn();
        }
        
        /// <summary>
        /// Respawn the TCP server and node.JS process
        /// </summary>
        private void Respawn()
        {
            // A listener from an earlier spawn is kept, so a respawned node.js reconnects on the
            // same port.
            if (server == null)
            {
                CreateTcpServer();
            }

            // The process is started before accepting, and the accept is what waits for it to dial
            // back.
            nodeProcess = StartHub();
            var socketTask = server.AcceptSocketAsync();
            if (!socketTask.Wait(TIMEOUT))
            {
                throw new TimeoutException("NodeJS process didn't connect to socket");
            }
            
            // Set up for communication with node.js process
            socket = socketTask.Result;
            var stream = new NetworkStream(socket);
            // The old reader and writer are disposed before replacement; on the first spawn both
            // are null.
            reader?.Dispose();
            reader = new StreamReader(stream);
            // Without this, a silent node.js would block ReadLine forever; a timeout surfaces as
            // an IOException.
            reader.BaseStream.ReadTimeout = TIMEOUT;
            writer?.Dispose();
            writer = new StreamWriter(stream) { AutoFlush = true };
            
            // Wait for a line that signals node.js is ready
            reader.ReadLine();
        }
        
        const int MAX_RETRIES = 3;
        
        Process nodeProcess;
        TcpListener server;
        Socket socket;
        StreamReader reader;
        StreamWriter writer;
        
        private void RespawnIfNeeded()
        {
            // A dead socket or an exited process triggers a fresh spawn before every send, so a
            // crashed helper is restarted transparently.
            if (socket is null || !socket.Connected || nodeProcess.HasExited)
            {
                Respawn();
            }
        }

        /// <summary>
        /// One JSON line out, one line back; there is no locking here and replies are not matched
        /// by id, so callers must not overlap requests.
        /// </summary>
        protected string SendMessageBlocking(BrokerMessage message)
        {
            RespawnIfNeeded();
            var json = JsonConvert.SerializeObject(message, Formatting.None);

            writer.WriteLine(json);
            writer.Flush();

            // Returns null if node.js closes the stream, which DeserializeReply does not guard
            // against.
            try
            {
                return reader.ReadLine();
            }
            catch (IOException)
            {
                // A timed-out read leaves its reply pending on this connection, so the connection
                // is closed and the next send respawns.
                socket.Close();
                throw;
            }
        }

        protected TReply DeserializeReply<TReply>(string jsonReply)
        {
            try
            {
                // Only the reply field is used; the id node.js echoes back is not checked against
                // the request.
                var wrappedReply = JsonConvert.DeserializeObject<BrokerReply<TReply>>(jsonReply);
                return wrappedReply.Reply;
            }
            catch (JsonException e)
            {
                throw new InvalidOperationException($"Could not deserialize JSON. Got reply: '{jsonReply}'", e);
            }
        }
    }
}

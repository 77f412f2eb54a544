using ServiceStudio.NodeServices.API;
using System;
using System.Net.Sockets;
using Newtonsoft.Json;
using ServiceStudio.NodeServices.Messages;
using ServiceStudio.NodeServices;

namespace ServiceStudio.NodeServices
{
    /// <summary>
    /// Entry point that gives access to the shared node.js API instance
    /// </summary>
    public class NodeHub
    {
        public NodeHub() { }

        /// <summary>
        /// Lazy creation defers spawning the node.js process and waiting for its connection until
        /// NodeAPI is first read, and the default Lazy mode runs that startup only once across
        /// threads.
        /// </summary>
        static Lazy<NodeAPI> nodeAPI = new Lazy<NodeAPI>(() => new NodeAPI());
        public static INodeAPI NodeAPI => nodeAPI.Value;
    }
}

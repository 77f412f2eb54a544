/*
 * Runs syntax checks inside a node.js child process. Each check builds a SyntaxCheckMessage and
 * sends it as one JSON line over the blocking channel inherited from NodeWorker. The call waits
 * for the reply line, then unwraps it and returns only its IsValid flag. The class also names the
 * executable and the script bundle that NodeWorker starts.
 */
using Newtonsoft.Json;
using ServiceStudio.NodeServices.Messages;
using System;
using System.Runtime.InteropServices;

namespace ServiceStudio.NodeServices.API {

    public interface INodeAPI
    {
        bool SyntaxCheckES(string js);
        bool SyntaxCheckJSON(string text);
    }

    internal class NodeAPI : NodeWorker, INodeAPI
    {
        private const int EsVersion = 8; // Include ECMA 2017 syntax support.

        /// <summary>
        /// Only Windows names the binary with an extension.
        /// </summary>
        private static readonly string NodeExeFile =
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ?
            "node.exe" : "node";

        const string TypeES = "es";
        const string TypeJSON = "json";
        
        protected override string NodeExeFilename => NodeExeFile;
        protected override string JSBundleFilename => @"node-services-bundle.min.js";

        /// <summary>
        /// Returns the reply line exactly as read, without deserializing it.
        /// </summary>
        public string Echo(string message) => SendMessageBlocking(new EchoMessage {
            Content = message
        });

        public bool SyntaxCheckES(string js)
        {
            var json = SendMessageBlocking(new SyntaxCheckMessage {
                Code = js,
                Type = TypeES,
                Version = EsVersion
            });

            // Any error details in the report are dropped; only the flag is returned.
            return DeserializeReply<SyntaxCheckReport>(json).IsValid;
        }

        public bool SyntaxCheckJSON(string text)
        {
            // Version is left unset here, so the message carries the int default of 0.
            var json = SendMessageBlocking(new SyntaxCheckMessage {
                Code = text,
                Type = TypeJSON
            });

            return DeserializeReply<SyntaxCheckReport>(json).IsValid;
        }
    }
}

/*
 * Base for every command sent to node.js, serialized with an "id" and a "cmd" name.
 */
using Newtonsoft.Json;
using System.Threading;

namespace ServiceStudio.NodeServices.Messages {
    internal abstract class BrokerMessage
    {
        static int idSeed;

        /// <summary>
        /// Interlocked.Increment gives every message its own id across threads, starting at 1.
        /// </summary>
        protected BrokerMessage() => Id = Interlocked.Increment(ref idSeed);

        [JsonProperty(PropertyName = "id")]
        public int Id { get; }

        [JsonProperty(PropertyName = "cmd")]
        public abstract string Command { get; }
    }
}

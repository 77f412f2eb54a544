namespace ServiceStudio.Plugin.REST.UI
{
    /// <summary>
    /// Represents a server with a URL an a description.
    /// </summary>
    public struct Endpoint
    {
        /// <summary>
        /// Server's URL.
        /// </summary>
        public string server { get; set; }

        /// <summary>
        /// Description of the server.
        /// </summary>
        public string description { get; set; }
    }
}

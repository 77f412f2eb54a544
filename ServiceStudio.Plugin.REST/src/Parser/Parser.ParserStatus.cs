namespace ServiceStudio.Plugin.REST.Parser
{
    /// <summary>
    /// Holds some strings for checking the status of parsing swaggers.
    /// </summary>
    class ParserStatus
    {
        /// <summary>
        /// An error while parsing the swagger. The Warning property of the SwaggerModel is filled.
        /// </summary>
        internal const string Error = "Error";

        /// <summary>
        /// The swagger is not valid (not swagger json file) or contains invalid properties.
        /// </summary>
        internal const string Invalid = "Invalid";

        /// <summary>
        /// The $ref property in the swagger specification leads to an invalid location.
        /// </summary>
        internal const string InvalidLocation = "InvalidLocation";

        /// <summary>
        /// A swagger 2.0 version invalid specification.
        /// </summary>
        internal const string Invalid20 = "Invalid20";

        /// <summary>
        /// A swagger 3.0 version invalid specification.
        /// </summary>
        internal const string Invalid30 = "Invalid30";

        /// <summary>
        /// The version specified in the swagger is not 2.0 or any valid 3.0.x
        /// </summary>
        internal const string InvalidVersion = "InvalidVersion";

        /// <summary>
        /// An error while parsing the api referance.
        /// </summary>
        internal const string RemoteError = "RemoteError";

        /// <summary>
        /// The reference could be parsed from ServiceStudio.
        /// </summary>
        internal const string Found = "Found";

        /// <summary>
        /// Low level error while processing the reference.
        /// </summary>
        internal const string ProcessingError = "ProcessingError";
    }
}

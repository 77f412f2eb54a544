using System;

namespace ServiceStudio.Plugin.REST.Parser
{
    /// <summary>
    /// A exception that informs a swagger is missing a property specified by the
    /// openapi specification.
    /// </summary>
    public class InvalidSwaggerException : Exception
    {
        /// <summary>
        /// Creates a new invalid swagger exception with the given message.
        /// </summary>
        /// <param name="message"></param>
        public InvalidSwaggerException(string message)
            : base(message)
        {

        }
    }
}

/*
 * Internal, serializable exception that only carries a message string up to the base Exception.
 */
using System;

namespace ServiceStudio.Plugin.REST.UI.Exceptions
{
    [Serializable]
    class MultipartParseException : Exception
    {
        public MultipartParseException(string message) : base(message) { }
    }
}

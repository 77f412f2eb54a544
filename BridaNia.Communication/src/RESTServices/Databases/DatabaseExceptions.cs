/*
 * Exception types for database service calls: NotFoundException, internal to this assembly, and
 * public BadRequestException, which GetDatabaseByApplicationKey throws when a response holds no
 * embedded database.
 */
using System;

namespace BridaNia.Communication.RESTServices.Databases
{
    [Serializable]
    internal class NotFoundException : Exception
    {
        public NotFoundException()
        {
        }

        public NotFoundException(string message) : base(message)
        {
        }

        public NotFoundException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    [Serializable]
    public class BadRequestException : Exception
    {
        public BadRequestException()
        {
        }

        public BadRequestException(string message) : base(message)
        {
        }
    }
}

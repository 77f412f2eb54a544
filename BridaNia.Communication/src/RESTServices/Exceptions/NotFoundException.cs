/*
 * Exception type, marked serializable, whose three constructors pass an optional message and inner
 * exception straight to the base Exception.
 */
using System;

namespace BridaNia.Communication.RESTServices.Exceptions
{
    [Serializable]
    class NotFoundException : Exception
    {
        public NotFoundException() { }

        public NotFoundException(string message)
            : base(message) { }

        public NotFoundException(string message, Exception innerException)
            : base(message, innerException) { }
    }
}

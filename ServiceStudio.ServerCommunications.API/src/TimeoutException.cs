/*
 * Separate from System.TimeoutException; inside this namespace the bare name resolves here.
 */
using System;

namespace ServiceStudio.ServerCommunications.API
{
    public class TimeoutException : Exception
    {
        public TimeoutException(string message) : base(message)
        {
        }
    }
}

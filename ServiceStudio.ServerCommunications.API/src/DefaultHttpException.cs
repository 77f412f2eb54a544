/*
 * Exception that carries only a message and adds no members.
 */
using System;

namespace ServiceStudio.ServerCommunications.API
{
    public class DefaultHttpException : Exception
    {
        public DefaultHttpException(string message) : base(message)
        {
        }
    }
}

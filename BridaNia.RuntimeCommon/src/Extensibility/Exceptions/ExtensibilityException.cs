/*
 * Exceptions of the extension framework: one signals a read of ExtensibilityContext.Current on a
 * thread with no context, the other carries failures raised while running extensions.
 */
using System;
using BridaNia.RuntimeCommon;

namespace BridaNia.Extensibility.Exceptions
{
    [ST(Extends = "java.lang.RuntimeException")]
    public class IllegalExtensibilityContextException : Exception
    {
        public IllegalExtensibilityContextException()
            : base("Need to create a valid " + typeof(ExtensibilityContext).FullName)
        {
        }
    }

    public class ExtensibilityException : Exception
    {
        public ExtensibilityException()
        {
        }

        /// <summary>
        /// Reads cause.Message for the message, so a null cause throws NullReferenceException
        /// before the base constructor runs.
        /// </summary>
        public ExtensibilityException(Exception cause)
            : base(cause.Message, cause)
        {
        }

        public ExtensibilityException(string message)
            : base(message)
        {
        }

        public ExtensibilityException(string message, Exception cause)
            : base(message, cause)
        {
        }
    }
}

/*
 * Deployment-specific ExtensibilityException; each constructor forwards to the matching base
 * constructor, so the cause-only form takes the cause's message and fails on a null cause.
 */
using System;

namespace BridaNia.Extensibility.Exceptions
{
    public class DeploymentException : ExtensibilityException
    {
        public DeploymentException()
        {
        }

        public DeploymentException(Exception cause)
            : base(cause)
        {
        }

        public DeploymentException(string message)
            : base(message)
        {
        }

        public DeploymentException(string message, Exception cause)
            : base(message, cause)
        {
        }
    }
}

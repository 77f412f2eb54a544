/*
 * Reports communication failures as generic telemetry events, triggered from the constructors of
 * the two exception types below, so an event is sent whenever one of them is created, even if it
 * is never thrown. The shared extension method builds a "CommunicationProblem" event with the
 * message id, the message and two stacks. It skips sending when the direct inner exception is
 * already one of these types or a PingFailedException.
 */
using BridaNia.Communication.Identity.Exceptions;
using ServiceStudio.Common;
using ServiceStudio.Telemetry;
using System;

namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    public static class ServerCommunicationExceptionExtensions
    {
        public static void SendCommunicationExceptionTelemetry(this CommunicationException exception)
        {
            // Only the immediate inner exception is checked, so a reported exception nested two
            // levels deep still produces a second event.
            if (exception.InnerException != null)
            {
                // if the exception is one of our SSCommunicationExceptions,
                // don't send telemetry, so that no repeated entries appear
                if (exception.InnerException is SSCommunicationException ||
                    exception.InnerException is SSCommunicationExceptionWithMessageId ||
                    exception.InnerException is PingFailedException)
                {
                    return;
                }
            }

            // The same string names the event and is also stored as a parameter.
            const string eventName = "CommunicationProblem";
            Telemetry.Data.TelemetryParameters parameters = new Telemetry.Data.TelemetryParameters();
            parameters.Add("eventName", eventName);
            parameters.Add("messageId", exception.MessageId);
            parameters.Add("message", exception.Message);
            parameters.Add("exceptionStack", exception.GetStackTrace());
            // Environment.StackTrace captures the current call stack during construction, which is
            // available even before the exception is thrown.
            parameters.Add("fullStack", Environment.StackTrace);

            SSTelemetry.SystemEvent.Generic(eventName, parameters: parameters);
        }
    }

    public class SSCommunicationException : CommunicationException
    {
        public SSCommunicationException(string message) : base(message)
        {
            this.SendCommunicationExceptionTelemetry();
        }

        public SSCommunicationException(Exception innerException) : base(innerException)
        {
            this.SendCommunicationExceptionTelemetry();
        }

        public SSCommunicationException(string message, Exception innerException) : base(message, innerException)
        {
            // Wrapping an SSCommunicationException here returns early, because the inner exception
            // was already reported when it was created.
            this.SendCommunicationExceptionTelemetry();
        }
    }

    public class SSCommunicationExceptionWithMessageId : CommunicationExceptionWithMessageId
    {
        public SSCommunicationExceptionWithMessageId(BridaNia.RuntimeCommon.MessageId messageId, params string[] msgParams)
            : base(messageId, msgParams)
        {
            this.SendCommunicationExceptionTelemetry();
        }

        public SSCommunicationExceptionWithMessageId(BridaNia.RuntimeCommon.MessageId messageId, Exception innerException, params string[] msgParams)
            : base(messageId, innerException, msgParams)
        {
            // Inner exception filtering applies here too, so wrapping a PingFailedException sends
            // nothing.
            this.SendCommunicationExceptionTelemetry();
        }
    }
}

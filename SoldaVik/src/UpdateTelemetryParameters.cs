/*
 * Immutable carrier for one telemetry record: a message id plus an error code and message, all set
 * once in the constructor.
 */
namespace SoldaVik
{
    internal class UpdateTelemetryParameters
    {
        public string MessageId { get; }
        public string ErrorCode { get; }
        public string ErrorMessage { get; }

        public UpdateTelemetryParameters(string messageId, string errorCode, string errorMessage)
        {
            MessageId = messageId;
            ErrorCode = errorCode;
            ErrorMessage = errorMessage;
        }
    }
}

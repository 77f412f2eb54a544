/*
 * Error code and message pair held by the REST_Error property of both apply-settings responses.
 */
namespace ServiceStudio.ServerCommunications.API
{
    public class ErrorResponse
    {
        public string ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}

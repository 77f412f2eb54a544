/*
 * Response of StartApplySettings: an operation id and a REST error object.
 */
namespace ServiceStudio.ServerCommunications.API
{
    public class StartApplySettingsServerResponse
    {
        public int OperationId { get; set; }
        
        public ErrorResponse REST_Error { get; set; }
    }
}

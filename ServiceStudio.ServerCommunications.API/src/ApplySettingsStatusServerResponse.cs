/*
 * Response shape for GetApplySettingsStatus: a Status string, the four status strings it can be
 * compared against, and a REST error object.
 */
namespace ServiceStudio.ServerCommunications.API
{
    public class ApplySettingsStatusServerResponse
    {
        public const string FinishedWithErrors = "finished_with_errors";
        public const string Finished = "finished";
        public const string NeedsUserIntervention = "needs_user_intervention";
        public const string Running = "running";

        public string Status { get; set; }
        
        public ErrorResponse REST_Error { get; set; }
    }
}

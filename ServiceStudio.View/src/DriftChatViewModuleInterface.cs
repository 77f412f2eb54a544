/*
 * Holds a Drift chat view state whose only field picks one of four engagement event types.
 */
namespace ServiceStudio.View
{
    public struct DriftChatViewState
    {
        public DriftChatEngagementType engagementEventType { get; set; }
    }

    public enum DriftChatEngagementType { 
        PublishSuccessful1CP,
        PublishFailed1CP,
        GenerateNativeApp,
        CreateEntityAttribute
    }
}

/*
 * Engagement event kinds, with one member, which the Engagement display mode stores.
 */
namespace ServiceStudio.View.DriftChats;

public enum EngagementEventType
{
    PublishFailed1CP
}

/*
 * Display mode that stores the engagement event type given at construction, while its playbook id
 * stays at Default.
 */
namespace ServiceStudio.View.DriftChats.DisplayModes;

public class Engagement : DisplayMode
{
    public Engagement(EngagementEventType eventType) =>
        EventType = eventType;

    public EngagementEventType EventType { get; }
}

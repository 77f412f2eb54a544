/*
 * Feedback dialog about system entities: send passes email, entities and functionality as strings;
 * cancel passes nothing.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate void SystemEntitiesFeedbackViewCancelEventHandler();

    public delegate void SystemEntitiesFeedbackViewSendFeedbackEventHandler(string email, string entities, string functionality);
}

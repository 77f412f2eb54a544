/*
 * Contract for the system entities feedback module: its view plus two events, raised to send
 * feedback and to cancel.
 */
using ServiceStudio.Presenter;

namespace ServiceStudio.View
{
    public interface ISystemEntitiesFeedbackViewModule
    {
        ISystemEntitiesFeedbackView View { get; }

        // Events
        event SystemEntitiesFeedbackViewSendFeedbackEventHandler SendFeedback;
        event SystemEntitiesFeedbackViewCancelEventHandler Cancel;
    }
}

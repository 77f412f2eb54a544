/*
 * Feedback form fields as plain text: email, entities and functionality.
 */
namespace ServiceStudio.View
{
    public struct SystemEntitiesFeedbackViewState
    {
        public string email { get; set; }
        public string entities { get; set; }
        public string functionality { get; set; }
    }
}

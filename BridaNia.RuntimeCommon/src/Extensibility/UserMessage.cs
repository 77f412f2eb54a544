/*
 * A text message for the user, with ErrorMessage as the subtype marking the text as an error.
 */
namespace BridaNia.Extensibility
{
    public class UserMessage
    {
        public string Text { get; private set; }

        public UserMessage(string text)
        {
            Text = text;
        }
    }
    public class ErrorMessage : UserMessage
    {
        public ErrorMessage(string text) : base(text)
        {
        }
    }
}

/*
 * Immutable log entry holding an id, text and MessageType, each set once in the constructor and
 * exposed through getters only.
 */
#nullable disable

namespace SoldaVik.Logging
{
    internal class Message
    {
        public Message(string id, string text, MessageType type)
        {
            this.Id = id;
            this.Text = text;
            this.Type = type;
        }

        internal string Id { get; }
        internal string Text { get; }
        internal MessageType Type { get; }
    }
}

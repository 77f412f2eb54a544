using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;

// Self-contained (no other file of this library needed, no .NET 5+ API): the OSP tool (net48)
// compiles this file as well.
namespace BridaNia.RuntimeCommon {

    public enum HEMessageType {
        OK,
        Info,
        Warning,
        DevWarn,
        Error
    }

    /// <summary>
    /// A message of the platform server (publish, upload, login) as the tools report it.
    /// </summary>
    [Serializable]
    public class HEMessage {

        public HEMessage() {
        }

        public HEMessage(string id, string message, string detail, int helpRef, string extraInfo, HEMessageType type, bool submitable) {
            Id = id;
            Message = message;
            Detail = detail;
            HelpRef = helpRef;
            ExtraInfo = extraInfo;
            Type = type;
            Submitable = submitable;
        }

        public HEMessage(HEMessageType type, string message, string detail, string id)
            : this(id, message, detail, 0, null, type, false) {
        }

        public string Id { get; set; }

        public int HelpRef { get; set; }

        public HEMessageType Type { get; set; }

        public bool Submitable { get; set; }

        public string Message { get; set; }

        public string Detail { get; set; }

        public string ExtraInfo { get; set; }

        /// <summary>
        /// "Type: Message - Detail" (the detail part only when there is one).
        /// </summary>
        public override string ToString() {
            return Type + ": " + Message + (string.IsNullOrEmpty(Detail) ? "" : " - " + Detail);
        }
    }

    [Serializable]
    public class HEMessageArrayList : List<HEMessage> {

        public HEMessageArrayList() {
        }

        public HEMessageArrayList(IEnumerable<HEMessage> messages) : base(messages) {
        }

        /// <summary>
        /// One line per message.
        /// </summary>
        public override string ToString() {
            return string.Join(Environment.NewLine, this.Select(m => m.ToString()).ToArray());
        }
    }

    [Serializable]
    public class HEMessageException : Exception {

        public HEMessageException(HEMessage message) : base(message.Message) {
            HEMessage = message;
        }

        /// <summary>
        /// The message's detail gets the inner exception's text appended.
        /// </summary>
        public HEMessageException(HEMessage message, Exception inner) : base(message.Message, inner) {
            HEMessage = message;
            if (inner != null) {
                message.Detail = string.IsNullOrEmpty(message.Detail) ? inner.Message : message.Detail + Environment.NewLine + inner.Message;
            }
        }

        public HEMessage HEMessage { get; private set; }
    }

    public static class HEMessageExtensions {

        public static HEMessageArrayList ToHEMessageArrayList(this IEnumerable<HEMessage> messages) {
            return new HEMessageArrayList(messages);
        }

        /// <summary>
        /// The messages of the given type only.
        /// </summary>
        public static HEMessageArrayList Filter(this IEnumerable<HEMessage> messages, HEMessageType type) {
            return new HEMessageArrayList(messages.Where(m => m.Type == type));
        }

        /// <summary>
        /// The messages as one XML document:
        /// &lt;messages&gt;&lt;message&gt;&lt;id/&gt;&lt;type/&gt;&lt;message/&gt;&lt;detail/&gt;&lt;extraInfo/&gt;&lt;helpRef/&gt;&lt;submitable/&gt;&lt;/message&gt;...&lt;/messages&gt;.
        /// </summary>
        public static string SerializeToXML(this IEnumerable<HEMessage> messages) {
            var root = new XElement("messages",
                messages.Select(m => new XElement("message",
                    new XElement("id", m.Id ?? ""),
                    new XElement("type", m.Type.ToString()),
                    new XElement("message", m.Message ?? ""),
                    new XElement("detail", m.Detail ?? ""),
                    new XElement("extraInfo", m.ExtraInfo ?? ""),
                    new XElement("helpRef", m.HelpRef),
                    new XElement("submitable", m.Submitable))));
            return new XDocument(new XDeclaration("1.0", "utf-8", null), root).Declaration + Environment.NewLine + root.ToString();
        }
    }
}

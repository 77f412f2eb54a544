/*
 * Adapts an HttpResponseMessage to the IMessage shape. The status and reason phrase are mapped to
 * message fields, and the same values are duplicated in a MessageDefinition.
 */
using BridaNia.Communication;
using BridaNia.RuntimeCommon;
using System;
using System.Net.Http;

namespace ServiceStudio.ServerCommunications.API
{
    public class ResponseMessage : IMessage
    {
        const string message = "HttpResponseMessage";

        public string Id { get; set; }
        public MessageType Type { get; set; }
        public string Message { get; set; }
        public string Detail { get; set; }
        public string ExtraInfo { get; set; }
        public int HelpRef { get; set; }
        public bool Submitable { get; set; }
        public MessageDefinition MessageDefinition { get; set; }

        public ResponseMessage()
        {
        }

        public ResponseMessage(HttpResponseMessage result)
        {
            // This is the HttpStatusCode enum name, for example "NotFound" for 404, not the
            // number.
            Id = result.StatusCode.ToString();
            // Any 2xx status becomes Info. Every other status, redirects included, becomes Error.
            Type = result.IsSuccessStatusCode ? MessageType.Info : MessageType.Error;
            Message = message;
            // ReasonPhrase may be null when the server sent none. Detail and the definition then
            // carry null.
            Detail = result.ReasonPhrase;
            ExtraInfo = string.Empty;
            HelpRef = 0;
            Submitable = false;
            // Repeats the values set above, with empty strings for the four remaining text
            // arguments, 0 and false.
            MessageDefinition = new MessageDefinition(
                result.StatusCode.ToString(),
                result.IsSuccessStatusCode ? MessageType.Info : MessageType.Error,
                message,
                result.ReasonPhrase,
                string.Empty, string.Empty, string.Empty, string.Empty, 0, false);
        }
    }
}

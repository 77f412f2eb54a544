/*
 * An immutable message: id, title, body and type are set once by the constructor and exposed only
 * through getters.
 */
using System;

namespace BridaNia.Communication.RESTServices.DTO
{
    public class RestMessage
    {
        private readonly int id;
        private readonly string title;
        private readonly string body;
        private readonly RestMessageType type;

        public int Id
        {
            get { return id; }
        }
        public string Title
        {
            get { return title; }
        }
        public string Body
        {
            get { return body; }
        }
        public RestMessageType Type
        {
            get { return type; }
        }

        public RestMessage(int id, string title, string body, RestMessageType type)
        {
            this.id = id;
            this.title = title;
            this.body = body;
            this.type = type;
        }

        public override string ToString()
        {
            // Produces text like {Id:3,Title:Hi,Type:Info,Body:Text}, using the enum member name
            // for Type; a null title or body shows as empty because string concatenation treats
            // null as empty.
            return "{Id:" + Id + ",Title:" + Title + ",Type:" + Type.ToString() + ",Body:" + Body + "}";
        }
    }
}

/*
 * Base for an operation's input and output messages; it keeps the message name in the
 * Microsoft.Xml form and converts it to System.Xml only when it is first read.
 */
namespace BridaNia.SOAP.Introspection.WebServices
{
    using System;

    using SystemOperationMessage = System.Web.Services.Description.OperationMessage;
    using Microsoft.Xml;

    public abstract class OperationMessage : NamedItem
    {
        private System.Xml.XmlQualifiedName message;
        private Microsoft.Xml.XmlQualifiedName messageFork;

        public System.Xml.XmlQualifiedName Message
        {
            get
            {
                // Converted once and cached, so later reads return the same instance.
                if (message == null)
                {
                    message = ConvertForkToSystem.ConvertQualifiedName(this.messageFork);
                }

                return this.message;
            }
        }

        internal OperationMessage(Converter converter, SystemOperationMessage message)
            : base(converter, message)
        {
            this.messageFork = message.Message;
        }
    }
}

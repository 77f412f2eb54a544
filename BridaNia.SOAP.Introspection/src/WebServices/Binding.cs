/*
 * Wraps WSDL binding objects for callers. Binding records whether SOAP and HTTP binding extensions
 * are present, the first SOAP binding's style and its converted operations, while BindingHeaders
 * lists the SOAP header bindings of one input or output message binding. Qualified names arrive in
 * the Microsoft.Xml form and are converted to System.Xml names through ConvertForkToSystem on
 * first read, then cached.
 */
namespace BridaNia.SOAP.Introspection.WebServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;

    using SystemBinding = System.Web.Services.Description.Binding;
    using SystemOperationBinding = System.Web.Services.Description.OperationBinding;
    using SystemSoapBinding = System.Web.Services.Description.SoapBinding;
    using SystemHttpBinding = System.Web.Services.Description.HttpBinding;
    using SoapBindingStyle = System.Web.Services.Description.SoapBindingStyle;

    public class Binding : NamedItem
    {
        /// <summary>
        /// Kept so internal code can still reach the wrapped binding after conversion.
        /// </summary>
        internal SystemBinding OriginalBinding;

        public bool HasHttpBinding { get; }

        public bool HasSoapBinding { get; }

        private string style;

        public IEnumerable<OperationBinding> Operations { get; }

        private XmlQualifiedName type;

        private Microsoft.Xml.XmlQualifiedName typeFork;

        public XmlQualifiedName Type
        {
            get
            {
                // Converted on the first read and cached; after that the stored Microsoft.Xml name
                // is not read again.
                if (type == null)
                {
                    type = ConvertForkToSystem.ConvertQualifiedName(this.typeFork);
                }

                return this.type;
            }
        }

        public string Style { get { return this.style; } }

        internal Binding(Converter converter, SystemBinding binding) : base(converter, binding)
        {
            this.OriginalBinding = binding;
            this.typeFork = binding.Type;

            var soapBindings = binding.Extensions.OfType<SystemSoapBinding>();
            this.HasSoapBinding = soapBindings.Any();
            if (this.HasSoapBinding)
            {
                // With several SOAP binding extensions only the first one's style is used. Its
                // enum name, such as Rpc or Document, becomes Style, which stays null when there
                // is no SOAP binding.
                SoapBindingStyle? soapStyle = soapBindings.FirstOrDefault()?.Style;
                if (soapStyle != null) this.style = soapStyle.ToString();
            }
            this.HasHttpBinding = binding.Extensions.OfType<SystemHttpBinding>().Any();
            // Operations are converted at once, here in the constructor, not on first access.
            this.Operations = converter.Convert(binding.Operations);
        }
    }

    public class BindingHeader
    {
        private XmlQualifiedName message;

        private Microsoft.Xml.XmlQualifiedName messageFork;

        public string Part { get; }

        public XmlQualifiedName Message
        {
            get
            {
                // Same convert-once-and-cache pattern as Binding.Type.
                if (message == null)
                {
                    message = ConvertForkToSystem.ConvertQualifiedName(this.messageFork);
                }

                return this.message;
            }
        }

        public BindingHeader(Microsoft.Xml.XmlQualifiedName message, string part)
        {
            this.messageFork = message;
            this.Part = part;
        }
    }

    public class BindingHeaders : ConvertedObject, IEnumerable<BindingHeader>
    {
        /// <summary>
        /// Replaced in the constructor by a deferred query, so every enumeration reads the
        /// extensions again and builds new BindingHeader objects, each with its own cached Message.
        /// </summary>
        private readonly IEnumerable<BindingHeader> headers = Enumerable.Empty<BindingHeader>();

        internal BindingHeaders(Converter converter, System.Web.Services.Description.MessageBinding inputOutputBinding) : base(converter, inputOutputBinding)
        {
            this.headers = inputOutputBinding.Extensions.OfType<System.Web.Services.Description.SoapHeaderBinding>().Select(headerBinding => new BindingHeader(headerBinding.Message, headerBinding.Part));
        }

        public IEnumerator<BindingHeader> GetEnumerator()
        {
            foreach (BindingHeader header in this.headers) yield return header;
        }

        /// <summary>
        /// Both enumerators run the same deferred query.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.headers.GetEnumerator();
        }
    }
}

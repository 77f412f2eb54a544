/*
 * Converted set of an operation's messages that can be enumerated over all of them and also
 * exposes input and output separately. The converter produces all three when the collection is
 * built, and both enumerators hand out the same converted sequence.
 */
namespace BridaNia.SOAP.Introspection.WebServices
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Web.Services.Description;

    using SystemOperationMessageCollection = System.Web.Services.Description.OperationMessageCollection;

    public class OperationMessageCollection : ConvertedObject, IEnumerable<OperationMessage>
    {
        public OperationInput Input { get; }
        public OperationOutput Output { get; }

        private readonly IEnumerable<OperationMessage> messages = Enumerable.Empty<OperationMessage>();

        internal OperationMessageCollection(Converter converter, SystemOperationMessageCollection messages) : base(converter, messages)
        {
            this.messages = converter.Convert(messages);
            // Input and Output are converted on their own from messages.Input and messages.Output,
            // apart from the enumerated sequence.
            this.Input = converter.Convert(messages.Input);
            this.Output = converter.Convert(messages.Output);
        }

        public IEnumerator<OperationMessage> GetEnumerator()
        {
            return this.messages.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.messages.GetEnumerator();
        }
    }
}

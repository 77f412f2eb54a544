/*
 * Converted port-type operation; the converter turns its messages into an
 * OperationMessageCollection once, when the operation is built.
 */
namespace BridaNia.SOAP.Introspection.WebServices
{
    using System;

    using SystemOperation = System.Web.Services.Description.Operation;

    public class Operation : NamedItem
    {
        public OperationMessageCollection Messages { get; }

        internal Operation(Converter converter, SystemOperation operation) : base(converter, operation)
        {
            this.Messages = converter.ConvertToCollection(operation.Messages);
        }
    }
}

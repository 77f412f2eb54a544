/*
 * Marks an operation's input message; all data, including the converted message name, comes from
 * OperationMessage.
 */
namespace BridaNia.SOAP.Introspection.WebServices
{
    using System;

    using SystemOperationInput = System.Web.Services.Description.OperationInput;

    public class OperationInput : OperationMessage
    {
        internal OperationInput(Converter converter, SystemOperationInput message) : base(converter, message)
        {
        }
    }
}

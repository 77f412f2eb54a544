/*
 * Marks an operation's output message; its name and converted message name come from
 * OperationMessage.
 */
namespace BridaNia.SOAP.Introspection.WebServices
{
    using System;

    using SystemOperationOutput = System.Web.Services.Description.OperationOutput;

    public class OperationOutput : OperationMessage
    {
        internal OperationOutput(Converter converter, SystemOperationOutput message) : base(converter, message)
        {
        }
    }
}

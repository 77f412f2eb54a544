/*
 * Wraps a fault binding; it stores no data of its own beyond what the ConvertedObject base takes.
 */
namespace BridaNia.SOAP.Introspection.WebServices
{
    using System;

    using SystemFaultBinding = System.Web.Services.Description.FaultBinding;

    public class FaultBinding : ConvertedObject
    {
        internal FaultBinding(Converter converter, SystemFaultBinding faultBinding)
            : base(converter, faultBinding)
        {
        }
    }
}

/*
 * Converted binding of one operation. The converter turns its faults into FaultBinding objects and
 * its input and output message bindings into BindingHeaders, so each side exposes the SOAP headers
 * declared on it.
 */
namespace BridaNia.SOAP.Introspection.WebServices
{
    using System;
    using System.Collections.Generic;

    using SystemOperationBinding = System.Web.Services.Description.OperationBinding;
    using SystemMessageBinding = System.Web.Services.Description.MessageBinding;

    public class OperationBinding : NamedItem
    {
        public IEnumerable<FaultBinding> Faults { get; }
        public BindingHeaders InputHeaders { get; }
        public BindingHeaders OutputHeaders { get; }

        internal OperationBinding(Converter converter, SystemOperationBinding opBinding) : base(converter, opBinding)
        {
            this.Faults = converter.Convert(opBinding.Faults);
            this.InputHeaders = converter.Convert(opBinding.Input);
            this.OutputHeaders = converter.Convert(opBinding.Output);
        }
    }
}

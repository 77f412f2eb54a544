// The outcome and the WSDL and SOAP versions that the "ImportWSDLResult" telemetry event reports (ImportWsdlMetrics, ImportedWSDL.ErrorAndTelemetryMetrics).
using System;

namespace ServiceStudio.Plugin.SOAP.SOAPTelemetry
{
    // Sent as its name; Invalid is reported as Failure (ImportWsdlMetrics).
    public enum ImportWsdlResult
    {
        Success,
        SuccessWithWarnings,
        Failure,
        Invalid
    }

    public enum WsdlVersion
    {
        WSDL_1_1,
        WSDL_2_0
    }

    // Flags: a WSDL with bindings of both versions reports Both (ImportedWSDL.ErrorAndTelemetryMetrics ORs them together).
    [Flags]
    public enum SoapVersion
    {
        None = 0,
        SOAP_1_1 = 1,
        SOAP_1_2 = 2,
        Both = SOAP_1_1 | SOAP_1_2
    }
}

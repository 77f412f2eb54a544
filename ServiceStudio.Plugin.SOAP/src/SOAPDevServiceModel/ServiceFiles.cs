/*
 * Holds the WSDL text together with its schema and import documents, and merges them into one
 * metadata-set string through WsdlImporter. The call runs inside a traced operation. On success
 * the operation ends with basic info. On any exception the error is logged, the operation ends
 * with the exception info, and an InvalidWsdlException is thrown whose message reads "Invalid WSDL
 * (Detail: ...)".
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Common;
using ServiceStudio.Plugin.SOAP.Exceptions;
using BridaNia.SOAP.Introspection.ServiceModel;

namespace ServiceStudio.Plugin.SOAP.SOAPDevServiceModel
{
    public class ServiceFiles
    {
        private static readonly TraceSwitch soapConsumerTraceSwitch = new OSTraceSwitch("SoapConsume", "ServiceFiles.cs");

        public string WSDL { get; set; }

        public List<DocumentObject> Schemas { get; set; }

        public List<DocumentObject> Imports { get; set; }

        public string GetMetadataSetString()
        {
            var frame = TraceHelper.GetFrame(1);
            TraceHelper.StartSoapOperation(frame, soapConsumerTraceSwitch);

            try
            {
                var metadataSetString = WsdlImporter.GetMetadataSetString(
                    WSDL,
                    Schemas.Select(s => s.Document.Content),
                    Imports.Select(s => s.Document.Content));

                soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(frame, soapConsumerTraceSwitch));

                return metadataSetString;
            }
            catch (Exception exception)
            {
                // The detail text comes from SOAPHelper, so the caller's exception message keeps
                // the cause while its type is always InvalidWsdlException.
                string wasteMessage = "Invalid WSDL (Detail: " + SOAPHelper.GetExceptionMessage(exception) + ")";
                soapConsumerTraceSwitch.WriteLine(TraceHelper.GetExceptionInfo(exception) + " got the error '" + wasteMessage + "'.");
                
                soapConsumerTraceSwitch.EndOperation(TraceHelper.GetExceptionInfo(exception));
                throw new InvalidWsdlException(wasteMessage);
            }
        }
    }
}

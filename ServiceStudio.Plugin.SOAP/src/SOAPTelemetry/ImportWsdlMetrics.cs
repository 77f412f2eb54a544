/*
 * Collects counts and flags describing one WSDL import attempt and sends them as a single
 * "ImportWSDLResult" telemetry event. Callers set the properties, attach errors and warnings with
 * SetErrorsAndWarnings, then call SendMetrics. SendMetrics builds the parameters from the values
 * held at that moment. Enum properties become short version strings and the result becomes its
 * name, with Invalid reported as Failure alongside a separate invalid flag. The static helpers
 * build and send a record for a WSDL that could not be read, with every count left at zero.
 */
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Plugin.SOAP.SOAPTelemetry
{
    public class ImportWsdlMetrics
    {
        /// <summary>
        /// Sent as the "ver" parameter of every event; OSSoapVersion below is sent as
        /// "osSoapVersion".
        /// </summary>
        private const string Version = "0.2";
        private const string OSSoapVersion = "Plugin";
        /// <summary>
        /// A single Telemetry instance, created for this assembly, is shared by all metrics objects
        /// and used by SendMetrics.
        /// </summary>
        protected static readonly ServiceStudio.PluginAPI.Telemetry.Telemetry Telemetry = new ServiceStudio.PluginAPI.Telemetry.Telemetry(typeof(ImportWsdlMetrics).Assembly);

        /// <summary>
        /// Every sequence starts empty rather than null, so the derived messages, codes and counts
        /// can be enumerated before anything is assigned.
        /// </summary>
        public ImportWsdlMetrics()
        {
            Errors = Enumerable.Empty<IntrospectionMessage>();
            Warnings = Enumerable.Empty<IntrospectionMessage>();
            SecurityIntegrity = Enumerable.Empty<string>();
            SecurityConfidentiality = Enumerable.Empty<string>();
            SecurityTokenElements = Enumerable.Empty<string>();
        }

        public ImportWsdlResult Result { get; set; }

        public bool IsInvalid => Result == ImportWsdlResult.Invalid;

        public SoapVersion SoapVersion { get; set; }

        public SoapVersion SoapSelectedVersion { get; set; }

        public WsdlVersion WsdlVersion { get; set; }

        public string WSDLUrl { get; set; }

        public int ElementsCreationTime { get; set; }

        public IEnumerable<IntrospectionMessage> Errors { get; private set; }

        /// <summary>
        /// These projections read Errors when enumerated, so they reflect whatever
        /// SetErrorsAndWarnings last stored.
        /// </summary>
        public IEnumerable<string> ErrorMessages => Errors.Select(m => m.Message);

        public IEnumerable<string> ErrorCodes => Errors.Select(m => m.Code);

        /// <summary>
        /// A null Errors counts as zero; Count() walks the sequence each time this is read.
        /// </summary>
        public int ErrorCount => Errors?.Count() ?? 0;

        public IEnumerable<IntrospectionMessage> Warnings { get; private set; }
        
        public IEnumerable<string> WarningMessages => Warnings.Select(m => m.Message);

        public IEnumerable<string> WarningCodes => Warnings.Select(m => m.Code);

        /// <summary>
        /// Like ErrorCount, a null Warnings counts as zero.
        /// </summary>
        public int WarningCount => Warnings?.Count() ?? 0;

        public int NumberOfMethods { get; set; }

        public int NumberOfSelectedMethods { get; set; }

        public int NumberOfSupportedMethods { get; set; }

        public bool IsRefresh { get; set; }

        public int Enumerations { get; set; }

        public int Inheritances { get; set; }

        public int Abstraction { get; set; }

        public int Choice { get; set; }

        public int Any { get; set; }

        public int AnyAttribute { get; set; }

        public int AnyType { get; set; }

        public int AnySimpleType { get; set; }

        public int AnyAtomicType { get; set; }

        public int Recursions { get; set; }

        public int MultidimensionalArrays { get; set; }

        public int SoapArrays { get; set; }

        public int SoapFaults { get; set; }

        public bool WsAddressing { get; set; }

        public int NillAttributes { get; set; }

        public int DefaultValuesAttributes { get; set; }

        public int UnsupportedFeatures { get; set; }

        public int UnsupportedFeaturesPS { get; set; }

        public int UnsupportedFeaturesEE { get; set; }

        public IEnumerable<string> SecurityIntegrity { get; set; }

        public IEnumerable<string> SecurityConfidentiality { get; set; }

        public IEnumerable<string> SecurityTokenElements { get; set; }

        /// <summary>
        /// Maps the detected SOAP version to "1.1", "1.2" or "Both"; any other value yields an
        /// empty string.
        /// </summary>
        public string SoapVersionString
        {
            get
            {
                switch (SoapVersion)
                {
                    case SoapVersion.SOAP_1_1:
                        return "1.1";
                    case SoapVersion.SOAP_1_2:
                        return "1.2";
                    case SoapVersion.Both:
                        return "Both";
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Unlike SoapVersionString, Both has no text here and yields an empty string, as does any
        /// value other than the two versions.
        /// </summary>
        public string SoapVersionSelectedVersionString
        {
            get
            {
                switch (SoapSelectedVersion)
                {
                    case SoapVersion.SOAP_1_1:
                        return "1.1";
                    case SoapVersion.SOAP_1_2:
                        return "1.2";
                    default:
                        return string.Empty;
                }
            }

        }

        /// <summary>
        /// WSDL 1.1 gives "1.1" and 2.0 gives "2.0"; any other value yields an empty string.
        /// </summary>
        public string WsdlVersionString
        {
            get
            {
                switch (WsdlVersion)
                {
                    case WsdlVersion.WSDL_1_1:
                        return "1.1";
                    case WsdlVersion.WSDL_2_0:
                        return "2.0";
                    default:
                        return string.Empty;
                }
            }
        }

        /// <summary>
        /// Invalid is sent under the Failure name, so it is told apart only by the separate
        /// "invalid" parameter; for example, Result Invalid gives result "Failure" with invalid
        /// true, while Result Failure gives "Failure" with invalid false.
        /// </summary>
        public string ResultString => 
            Result == ImportWsdlResult.Invalid ? ImportWsdlResult.Failure.ToString() : Result.ToString();

        /// <summary>
        /// Replaces both sequences as passed; a null here makes the matching count report zero.
        /// </summary>
        public void SetErrorsAndWarnings(IEnumerable<IntrospectionMessage> errors, IEnumerable<IntrospectionMessage> warnings)
        {
            Errors = errors;
            Warnings = warnings;
        }

        public static void SendMetricsOnInvalidWSDL(string wsdlLocation, bool isRefresh)
        {
            var metrics = GetMetricsForInvalidWSDL(wsdlLocation, isRefresh);
            metrics.SendMetrics();
        }

        /// <summary>
        /// Only Result, WSDLUrl and IsRefresh are set; every count stays zero and every sequence
        /// stays empty from the constructor.
        /// </summary>
        public static ImportWsdlMetrics GetMetricsForInvalidWSDL(string wsdlLocation, bool isRefresh)
        {
            var metrics = new ImportWsdlMetrics
            {
                Result = ImportWsdlResult.Invalid,
                WSDLUrl = wsdlLocation,
                IsRefresh = isRefresh,
            };
            return metrics;
        }

        /// <summary>
        /// Parameters are read at send time, so every property must be set before this call.
        /// </summary>
        public void SendMetrics()
        {
            var parameters = GetTelemetryParameters();
            Telemetry.Event("ImportWSDLResult", "ImportWSDLResult", parameters);
        }

        /// <summary>
        /// Sequence-valued entries such as errors, codes and the security lists are added as the
        /// sequences themselves, not copied into arrays here.
        /// </summary>
        public TelemetryParameters GetTelemetryParameters()
        {
            var parameters = new TelemetryParameters
            {
                { "abstraction", Abstraction },
                { "any", Any },
                { "anyAtomicType", AnyAtomicType },
                { "anyAttribute", AnyAttribute },
                { "anySimpleType", AnySimpleType },
                { "anyType", AnyType },
                { "choice", Choice },
                { "defaultValuesAttributes", DefaultValuesAttributes },
                { "elementsCreationTime", ElementsCreationTime },
                { "enumerations", Enumerations },
                { "errorCodes", ErrorCodes },
                { "errorCount", ErrorCount },
                { "errors", ErrorMessages },
                { "inheritances", Inheritances },
                { "invalid", IsInvalid },
                { "isRefresh", IsRefresh },
                { "multidimensionalArrays", MultidimensionalArrays },
                { "nillAttributes", NillAttributes },
                { "numberOfMethods", NumberOfMethods },
                { "numberOfSelectedMethods", NumberOfSelectedMethods },
                { "numberOfSupportedMethods", NumberOfSupportedMethods },
                { "osSoapVersion", OSSoapVersion },
                { "recursions", Recursions },
                { "result", ResultString },
                { "securityConfidentiality", SecurityConfidentiality },
                { "securityIntegrity", SecurityIntegrity },
                { "securityTokenElements", SecurityTokenElements },
                { "soapArrays", SoapArrays },
                { "soapFaults", SoapFaults },
                { "soapSelectedVersion", SoapVersionSelectedVersionString },
                { "soapVersion", SoapVersionString },
                { "unsupportedFeatures", UnsupportedFeatures },
                { "unsupportedFeaturesPS", UnsupportedFeaturesPS },
                { "unsupportedFeaturesEE", UnsupportedFeaturesEE },
                { "ver", Version },
                { "warningCodes", WarningCodes },
                { "warningCount", WarningCount },
                { "warnings", WarningMessages },
                { "ws-addressing", WsAddressing },
                { "wsdlUrl", WSDLUrl },
                { "wsdlVersion", WsdlVersionString },
            };
            return parameters;
        }
    }

    /// <summary>
    /// Serializable code and message for one error or warning found during introspection; ToString
    /// gives "&lt;X,y&gt;" for code "X" with message "y".
    /// </summary>
    [System.Serializable]
    public class IntrospectionMessage
    {
        public IntrospectionMessage()
        {
        }

        /// <summary>
        /// The single-argument constructor sets Message to an empty string rather than null.
        /// </summary>
        public IntrospectionMessage(string code) : this(code, "")
        {
        }
            
        public IntrospectionMessage(string code, string message)
        {
            Message = message;
            Code = code;
        }

        public string Code { get; set; }

        public string Message { get; set; }

        public override string ToString() => $"<{Code},{Message}>";
    }
}

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BridaNia.Telemetry;
using BridaNia.Telemetry.Events;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Telemetry.Events {
    public class TelemetryImportWSDLResult : TelemetryEvent {
        [JsonProperty("ver")]   // Bump this version when a breaking change is applied to event
        private const string Version = "0.2";
        
        [JsonProperty("result")]
        [JsonConverter(typeof(StringEnumConverter))]
        public ImportWSDLResult Result;

        /// <summary>
        /// Private, but JsonProperty still serializes it; set it through Invalid so Result is
        /// recomputed.
        /// </summary>
        [JsonProperty("invalid")]
        private bool invalid;
        [JsonProperty("errors")]
        public IEnumerable<string> Errors;
        [JsonProperty("errorCodes")]
        public IEnumerable<string> ErrorCodes;
        [JsonProperty("errorCount")]
        public int ErrorCount;
        [JsonProperty("warnings")]
        public IEnumerable<string> Warnings;
        [JsonProperty("warningCodes")]
        public IEnumerable<string> WarningCodes;
        [JsonProperty("warningCount")]
        public int WarningCount;
        [JsonProperty("soapVersion")]
        public string SoapVersion;
        [JsonProperty("soapSelectedVersion")]
        public string SoapSelectedVersion;
        /// <summary>
        /// Always sent with the fixed value "Deprecated", which keeps the key present in the
        /// payload.
        /// </summary>
        [JsonProperty("osSoapVersion")]
        const string OSSoapVersion = "Deprecated";
        [JsonProperty("wsdlVersion")]
        public string WsdlVersion;
        [JsonProperty("wsdlUrl")]
        public string WSDLUrl;
        [JsonProperty("numberOfMethods")]
        public int NumberOfMethods;
        [JsonProperty("elementsCreationTime")]
        public int ElementsCreationTime;
        [JsonProperty("numberOfSelectedMethods")]
        public int NumberOfSelectedMethods;
        [JsonProperty("numberOfSupportedMethods")]
        public int NumberOfSupportedMethods;
        /// <summary>
        /// Private and serialized; only the parameterized constructor sets it.
        /// </summary>
        [JsonProperty("isRefresh")]
        private bool Refresh;
        [JsonProperty("enumerations")]
        public int Enumerations;
        [JsonProperty("inheritances")]
        public int Inheritances;
        [JsonProperty("abstraction")]
        public int Abstraction;
        [JsonProperty("choice")]
        public int Choice;
        [JsonProperty("any")]
        public int Any;
        [JsonProperty("anyAttribute")]
        public int AnyAttribute;
        [JsonProperty("anyType")]
        public int AnyType;
        [JsonProperty("anySimpleType")]
        public int AnySimpleType;
        [JsonProperty("anyAtomicType")]
        public int AnyAtomicType;
        [JsonProperty("recursions")]
        public int Recursions;
        [JsonProperty("multidimensionalArrays")]
        public int MultidimensionalArrays;
        [JsonProperty("soapArrays")]
        public int SoapArrays;
        [JsonProperty("soapFaults")]
        public int SoapFaults;
        [JsonProperty("ws-addressing")]
        public bool WsAddressing;
        [JsonProperty("nillAttributes")]
        public int NillAttributes;
        [JsonProperty("defaultValuesAttributes")]
        public int DefaultValuesAttributes;
        [JsonProperty("unsupportedFeatures")]
        public int UnsupportedFeatures;
        [JsonProperty("unsupportedFeaturesPS")]
        public int UnsupportedFeaturesPS;
        [JsonProperty("unsupportedFeaturesEE")]
        public int UnsupportedFeaturesEE;

        /// <summary>
        /// Array of unique security integrity mechanisms (e.g.: "https://www.w3.org/TR/2001/REC-xmldsig-core-20010315"). May be null if there are no security integrity mechanisms.
        /// </summary>
        [JsonProperty("securityIntegrity")]
        public IEnumerable<string> SecurityIntegrity;
        /// <summary>
        /// Array of unique security confidentiality mechanisms (e.g.: "http://www.w3.org/2001/04/xmlenc#Element"). May be null if there are no security confidentiality mechanisms.
        /// </summary>
        [JsonProperty("securityConfidentiality")]
        public IEnumerable<string> SecurityConfidentiality;
        /// <summary>
        /// Array of unique token types that are XSD elements (e.g.: "http://schemas.xmlsoap.org/ws/2005/02/sc/sct"). May be null if there are no token types that are XSD elements.
        /// </summary>
        [JsonProperty("securityTokenElements")]
        public IEnumerable<string> SecurityTokenElements;

        /// <summary>
        /// Flag to determine if the imported wsdl is considered invalid and should change the generic result accordingly
        /// <value>
        /// By default set to false. If set to true, no matter what other errors you set the result will be returned as TelemetryWSDLImportResult.Invalid
        /// </value>
        /// <value>
        /// Until Invalid is false the Result can't be "Invalid" and the Errors and/or warnings will have to be set accordingly to validate the TelemetryWSDLImportResult.Result
        /// </value>
        /// </summary>
        [JsonIgnore]
        public bool Invalid {
            get { return invalid; }
            // Every assignment recomputes Result, so setting it to false can clear an Error
            // result.
            set { invalid = value; UpdateResult(); }
        }


        public TelemetryImportWSDLResult() : base(BridaNia.Telemetry.EventType.WsdlImport) { }
        public TelemetryImportWSDLResult(string soapVersion, string wsdlVersion, bool refresh,
                                        string result = "Success",
                                        bool invalid = false,
                                        int NumberOfMethods = 0,
                                        int Enumerations = 0,
                                        int Inheritances = 0,
                                        int Abstraction = 0,
                                        int Choice = 0,
                                        int Any = 0,
                                        int AnyAttribute = 0,
                                        int Recursions = 0,
                                        int MultidimensionalArrays = 0,
                                        int SoapFaults = 0,
                                        bool WsAddressing = false) : this() {
            // Result is assigned after this from the result argument, and is then forced to Error
            // when invalid is true.
            Invalid = invalid;
            Refresh = refresh;
            // Enum.Parse is case-sensitive and throws ArgumentException for any name not in
            // ImportWSDLResult, so the default "Success" must stay a valid name.
            SetResult(result);
            if (invalid) {
                UpdateResult();
            }
            SetSoapVersion(soapVersion);
            // Collections start empty, not null, so the payload has empty arrays until set.
            SoapSelectedVersion = string.Empty;
            WSDLUrl = string.Empty;

            SetWsdlVersion(wsdlVersion);
            Errors = Enumerable.Empty<string>();
            ErrorCount = 0;
            ErrorCodes = Enumerable.Empty<string>();
            Warnings = Enumerable.Empty<string>();
            WarningCount = 0;
            WarningCodes = Enumerable.Empty<string>();

            SecurityIntegrity = Enumerable.Empty<string>();
            SecurityConfidentiality = Enumerable.Empty<string>();
            SecurityTokenElements = Enumerable.Empty<string>();
        }

        /// <summary>
        /// Only "1.1", "1.2" and "Both" are accepted; any other value leaves the previous
        /// SoapVersion, which is null on a new instance.
        /// </summary>
        public void SetSoapVersion(string sv) {
            if (sv == "1.1" || sv == "1.2" || sv == "Both") {
                SoapVersion = sv;
            }
        }

        /// <summary>
        /// Only "1.1" and "2.0" are accepted; anything else is silently ignored.
        /// </summary>
        public void SetWsdlVersion(string wsdl_v) {
            if (wsdl_v == "1.1" || wsdl_v == "2.0") {
                WsdlVersion = wsdl_v;
            }
        }

        private void SetResult(string res) {
            Result = (ImportWSDLResult) Enum.Parse(typeof(ImportWSDLResult), res);
        }

        /// <summary>
        /// Counts come from the code sequences, not the messages, and Count() throws on a null
        /// sequence; a lazy sequence is also enumerated again when serialized.
        /// </summary>
        public void SetErrorsAndWarnings(IEnumerable<string> errorMessages, IEnumerable<string> errorCodes, IEnumerable<string> warningMessages, IEnumerable<string> warningCodes) {
            Errors = errorMessages;
            ErrorCodes = errorCodes;
            ErrorCount = errorCodes.Count();
            Warnings = warningMessages;
            WarningCodes = warningCodes;
            WarningCount = warningCodes.Count();
            // Recomputes Result from the new counts; for example 0 errors and 2 warnings gives
            // Warning.
            UpdateResult();
        }

        public void SetSecurityInformation(
                    IEnumerable<string> securityIntegrity,
                    IEnumerable<string> securityConfidentiality,
                    IEnumerable<string> securityTokenElements
                ) {
            // A null argument keeps the current value, which is an empty sequence after the
            // parameterized constructor.
            SecurityIntegrity = securityIntegrity != null ? securityIntegrity : SecurityIntegrity;
            SecurityConfidentiality = securityConfidentiality != null ? securityConfidentiality : SecurityConfidentiality;
            SecurityTokenElements = securityTokenElements != null ? securityTokenElements : SecurityTokenElements;
        }
        
        /// <summary>
        /// Updates the result. If there were any errors counted or the flag Ìnvalid is set then the Result will be Error. Else, if there were warnings a Result with warnings will be set, otherwise, and in the complete absence of erros or warnings and with Invalid flag set to false, the Result is set to "Success".
        /// </summary>
        public void UpdateResult() {
            // Errors or Invalid take precedence over warnings, and Success only remains when both
            // counts are zero and Invalid is false.
            if (ErrorCount > 0 || Invalid) {
                this.Result = ImportWSDLResult.Error;
            } else {
                if (WarningCount > 0) {
                    this.Result = ImportWSDLResult.Warning;
                } else {
                    this.Result = ImportWSDLResult.Success;
                }
            }

        }
    }
}

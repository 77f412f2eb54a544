/*
 * Classifies and counts what a WSDL import produced, and packs the counts into a telemetry metrics
 * object. GetImportWsdlMetrics is the central path: it gathers feature counts from
 * actionFeaturesDictionary, SOAP and WSDL versions from the bindings and raw WSDL text, security
 * policy elements from the main document and each import, and errors from this.Errors, which it
 * splits into errors and warnings by numeric code range. The Error class stores codes as decimal
 * strings, and all its classification properties parse them back into integers. Static lookup
 * tables map XML Schema and .NET type names onto TypeKind values, and regexes detect SOAP
 * multidimensional array declarations.
 */
using ServiceStudio.Plugin.SOAP.Features;
using ServiceStudio.Common;
using ServiceStudio.Plugin.SOAP.SOAPDevServiceModel;
using ServiceStudio.Plugin.SOAP.SOAPTelemetry;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Descriptors;
using ServiceStudio.PluginAPI.Model.Integration;
using BridaNia.Model.Plugins;
using BridaNia.RuntimeCommon;
using BridaNia.SOAP.Introspection.ServiceModel;
using BridaNia.SOAP.Introspection.WebServices;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;

namespace ServiceStudio.Plugin.SOAP.Parser {
    public partial class ImportedWSDL {
        /// <summary>
        /// Static, so every ImportedWSDL instance shares one switch, created when the type is first
        /// used.
        /// </summary>
        private static readonly TraceSwitch soapConsumerTraceSwitch = new OSTraceSwitch ("SoapConsume", "ImportedWSDL class");

        private static Regex wsdlImporterEndpointError =
            new Regex (@"(?<ErrorMessage>.*)(XPath to Error Source: \/\/wsdl:definitions)\[@targetNamespace='(?<TargetNamespace>.[^']+)'\]([\s\S]*)",
                RegexOptions.Compiled);

        /// <summary>
        /// Keys are local names of XML Schema built-in types, matched case-sensitively by the
        /// default string comparer, so "Name" and "name" differ. Only byte, short, int,
        /// unsignedByte and unsignedShort map to Integer; long, unsignedInt and unsignedLong map to
        /// LongInteger. Decimal, floating-point and unbounded integer types such as "integer" and
        /// "positiveInteger" fall back to Text, as do durations and partial dates such as gYear.
        /// </summary>
        static readonly Dictionary<string, TypeKind> dataTypeToTypeKind = new Dictionary<string, TypeKind> {
            { "anySimpleType", TypeKind.Text }, 
            { "anyType", TypeKind.Text }, 
            { "anyURI", TypeKind.Text }, 
            { "base64Binary", TypeKind.BinaryData }, 
            { "boolean", TypeKind.Boolean },
            { "byte", TypeKind.Integer },
            { "date", TypeKind.Date },
            { "dateTime", TypeKind.DateTime },
            { "dateTimeStamp", TypeKind.Text },
            { "decimal", TypeKind.Text }, 
            { "double", TypeKind.Text }, 
            { "ENTITIES", TypeKind.Text }, 
            { "ENTITY", TypeKind.Text }, 
            { "float", TypeKind.Text }, 
            { "gDay", TypeKind.Text }, 
            { "gMonth", TypeKind.Text }, 
            { "gMonthDay", TypeKind.Text },
            { "gYear", TypeKind.Text },
            { "gYearMonth", TypeKind.Text }, 
            { "hexBinary", TypeKind.BinaryData },
            { "ID", TypeKind.Text }, 
            { "IDREF", TypeKind.Text }, 
            { "IDREFS", TypeKind.Text }, 
            { "int", TypeKind.Integer },
            { "integer", TypeKind.Text }, 
            { "language", TypeKind.Text }, 
            { "long", TypeKind.LongInteger },
            { "Name", TypeKind.Text }, 
            { "NCName", TypeKind.Text }, 
            { "negativeInteger", TypeKind.Text }, 
            { "NMTOKEN", TypeKind.Text }, 
            { "NMTOKENS", TypeKind.Text }, 
            { "nonNegativeInteger", TypeKind.Text }, 
            { "nonPositiveInteger", TypeKind.Text }, 
            { "normalizedString", TypeKind.Text }, 
            { "NOTATION", TypeKind.Text },
            { "positiveInteger", TypeKind.Text },
            { "QName", TypeKind.Text },
            { "short", TypeKind.Integer },
            { "string", TypeKind.Text },
            { "time", TypeKind.Time },
            { "token", TypeKind.Text },
            { "unsignedByte", TypeKind.Integer }, 
            { "unsignedInt", TypeKind.LongInteger }, 
            { "unsignedLong", TypeKind.LongInteger },
            { "unsignedShort", TypeKind.Integer }, 
            { "yearMonthDuration", TypeKind.Text }, 
            { "dayTimeDuration", TypeKind.Text }, 
            { "duration", TypeKind.Text }, 
            { "anyAtomicType", TypeKind.Text }
        };

        /// <summary>
        /// Keyed by CLR full names, so the lookup string for int is "System.Int32". Signed and
        /// unsigned types up to 16 bits, plus int and char, map to Integer; uint, long and ulong
        /// map to LongInteger. Floating-point values, decimal and Guid are kept as Text.
        /// </summary>
        static readonly Dictionary<string, TypeKind> dotNetTypeToTypeKind = new Dictionary<string, TypeKind> {
            { typeof(bool).FullName, TypeKind.Boolean },
            { typeof(byte).FullName, TypeKind.Integer },
            { typeof(sbyte).FullName, TypeKind.Integer },
            { typeof(char).FullName, TypeKind.Integer },
            { typeof(short).FullName, TypeKind.Integer },
            { typeof(ushort).FullName, TypeKind.Integer },
            { typeof(int).FullName, TypeKind.Integer },
            { typeof(uint).FullName, TypeKind.LongInteger },
            { typeof(long).FullName, TypeKind.LongInteger },
            { typeof(ulong).FullName, TypeKind.LongInteger },
            { typeof(float).FullName, TypeKind.Text },
            { typeof(double).FullName, TypeKind.Text },
            { typeof(decimal).FullName, TypeKind.Text },
            { typeof(string).FullName, TypeKind.Text },
            { typeof(DateTime).FullName, TypeKind.DateTime },
            { typeof(Guid).FullName, TypeKind.Text },
            { typeof(object).FullName, TypeKind.Text },
            { typeof(XmlElement).FullName, TypeKind.Text },
            { typeof(XmlQualifiedName).FullName, TypeKind.Text }
        };

        /// <summary>
        /// Only Time, Date and DateTime have an entry. Each pattern is wrapped in '#' and uses
        /// single-letter month, day and hour fields, so no leading zeros are required.
        /// </summary>
        static readonly Dictionary<TypeKind, String> typeKindToDateFormat = new Dictionary<TypeKind, String> {
            {TypeKind.Time, "#H:m:s#"},
            {TypeKind.Date, "#yyyy-M-d#"},
            {TypeKind.DateTime, "#yyyy-M-d H:m:s#"},
        };

        /// <summary>
        /// Holds what is known about one schema attribute. Setters are internal, so only code in
        /// this assembly fills it in.
        /// </summary>
        private class AttributeInfo {
            public string Default {
                get;
                internal set;
            }

            public XmlQualifiedName Type {
                get;
                internal set;
            }

            public bool TypeIsList {
                get;
                internal set;
            }

            public string Description {
                get;
                internal set;
            }
        }

        /// <summary>
        /// A numbered import message. Code is kept as a string, but every Is* property below parses
        /// it with Int32.Parse, so a code that is not numeric makes those properties throw
        /// FormatException.
        /// </summary>
        public class Error {
            /// <summary>
            /// Formatting with "d" stores the enum's numeric value as a decimal string rather than
            /// its member name, which is what the range checks below expect.
            /// </summary>
            internal Error(ErrorCode errorCode, String message) : this(errorCode.ToString("d"), message, null, null) { }

            /// <summary>
            /// Like the two-argument form, but also carries link text and a documentation link for
            /// the message.
            /// </summary>
            internal Error(ErrorCode errorCode, string message, string docLinkText, string docLink) : this(errorCode.ToString("d"), message, docLinkText, docLink) { }

            /// <summary>
            /// The string overload is the one the enum overloads delegate to. The link arguments
            /// default to null when omitted.
            /// </summary>
            internal Error(String errorCode, String message, string docLinkText = null, string docLink = null) {
                this.Code = errorCode;
                this.Message = message;
                this.DocLinkText = docLinkText;
                this.DocLink = docLink;
            }

            public string Message {
                get;
                set;
            }

            public string Code {
                get;
                set;
            }

            public string DocLinkText {
                get;
            }

            public string DocLink {
                get;
                set;
            }

            /// <summary>
            /// Covers the whole 3000–3999 block. Codes 3000–3004 also satisfy
            /// IsInvalidWsdlLocationError, so one error can answer true to both.
            /// </summary>
            public bool IsCommunicationError {
                get {
                    int code = Int32.Parse (this.Code);
                    return (3000 <= code && code <= 3999);
                }
            }

            /// <summary>
            /// A subset of the communication range: for example, code "3002" is both a location
            /// error and a communication error, while "3005" is only a communication error.
            /// </summary>
            public bool IsInvalidWsdlLocationError {
                get {
                    int code = Int32.Parse (this.Code);
                    return (3000 <= code && code <= 3004);
                }
            }

            /// <summary>
            /// Codes 1000–1999 inclusive.
            /// </summary>
            public bool IsUnexpectedError {
                get {
                    int code = Int32.Parse (this.Code);
                    return (1000 <= code && code <= 1999);
                }
            }

            /// <summary>
            /// The lower bound is the DescriptionMaxSize constant and the upper bound is 2499.
            /// Codes 2500 and above belong to IsWsdlWarning instead.
            /// </summary>
            public bool IsInvalidWsdlError {
                get {
                    int code = Int32.Parse (this.Code);
                    return (DescriptionMaxSize <= code && code <= 2499);
                }
            }

            /// <summary>
            /// Matches exactly one code, 2002.
            /// </summary>
            public bool IsWsdlFetchError {
                get {
                    int code = Int32.Parse (this.Code);
                    return (2002 == code);
                }
            }

            /// <summary>
            /// Codes 2500–2999. GetImportWsdlMetrics uses this test alone to decide whether an
            /// entry is reported as a warning or as an error.
            /// </summary>
            public bool IsWsdlWarning {
                get {
                    int code = Int32.Parse (this.Code);
                    return (2500 <= code && code <= 2999);
                }
            }

            /// <summary>
            /// Casts the parsed number back to ErrorCode and is true only for Err_2021 and
            /// Err_2022.
            /// </summary>
            public bool IsUnsupportedFeatureError {
                get {
                    return ((ErrorCode) Int32.Parse (this.Code)).IsOneOf (ErrorCode.Err_2021, ErrorCode.Err_2022);
                }
            }

        }

        /// <summary>
        /// Attributes are grouped by their original name. If any name occurs more than once, the
        /// structure is flagged as using ordered SOAP elements, and every attribute is given an
        /// Order.
        /// </summary>
        private void CheckDuplicatedAttributes (ICustomStructure structure) {
            var attributes = structure.Attributes;
            if (attributes.GroupBy (attr => SOAPStructureAttributeDescriptor.OriginalNameProperty.GetValue (attr))
                .Any (g => g.Count () > 1)) {
                this.RegisterFeatureUsageInStructureAttributes (structure, Features.Feature.FeatureType.ModelFeature_BridaNia_Plugin_SOAP_OrderInSOAPElements);
                // Every attribute is numbered, not only the duplicated ones, using its position as
                // a string ("0", "1", ...). The positions therefore follow the enumeration order
                // of structure.Attributes.
                for (var i = 0; i < attributes.Count (); i++) {
                    SOAPStructureAttributeDescriptor.OrderProperty.SetValue (attributes.ElementAt (i), i.ToString ());
                }
            }
        }

        /// <summary>
        /// Runs the duplicate-name check on each structure of the client separately. Names are
        /// compared only within one structure, never across structures.
        /// </summary>
        internal void CheckOrderInStructureAttributes (ICustomClient client) {
            foreach (var customStructure in client.Structures) {
                CheckDuplicatedAttributes (customStructure);
            }
        }

        /// <summary>
        /// Set from outside this file and copied unchanged into the metrics by
        /// GetImportWsdlMetrics.
        /// </summary>
        public int ElementsCreationTime {
            get;
            set;
        }

        /// <summary>
        /// Builds a fresh metrics object on each call, so the values sent reflect the import state
        /// at that moment.
        /// </summary>
        public void SendTelemetryEvent () {
            GetImportWsdlMetrics ().SendMetrics ();
        }

        /// <summary>
        /// Gathers every metric from the current import state. It reads Errors, Contracts,
        /// Bindings, Imports and WSDLString, so it should run only after parsing has filled these
        /// in.
        /// </summary>
        public ImportWsdlMetrics GetImportWsdlMetrics () {
            var metrics = new ImportWsdlMetrics ();

            // Indexing with [] cannot hit a missing key here, because
            // GetSelectedActionsFeaturesCount seeds every FeatureType with zero.
            var numberOfFeatures = this.GetSelectedActionsFeaturesCount ();
            metrics.Enumerations = numberOfFeatures [Features.Feature.FeatureType.Enums];
            metrics.Inheritances = numberOfFeatures [Features.Feature.FeatureType.Polymorphism];
            metrics.Choice = numberOfFeatures [Features.Feature.FeatureType.Choices];
            metrics.Recursions = numberOfFeatures [Features.Feature.FeatureType.Recursion];
            metrics.SoapArrays = numberOfFeatures [Features.Feature.FeatureType.SOAPArrays];
            metrics.MultidimensionalArrays = numberOfFeatures [Features.Feature.FeatureType.MultidimensionalArrays];
            metrics.Any = numberOfFeatures [Features.Feature.FeatureType.Any];
            metrics.AnyAttribute = numberOfFeatures [Features.Feature.FeatureType.AnyAttribute];
            metrics.AnyType = numberOfFeatures [Features.Feature.FeatureType.AnyType];
            metrics.AnyAtomicType = numberOfFeatures [Features.Feature.FeatureType.AnyAtomicType];
            metrics.AnySimpleType = numberOfFeatures [Features.Feature.FeatureType.AnySimpleType];
            metrics.Abstraction = numberOfFeatures [Features.Feature.FeatureType.Abstract];

            // unsupported features metrics
            var compatibilityMapping = this.GetCompatibilityMapping ();
            // GetCompatibilityMapping seeds every FeatureCompatibility value the same way, so all
            // three lookups are present even when no features were found.
            metrics.UnsupportedFeatures = compatibilityMapping [Features.Feature.FeatureCompatibility.NotSupported];
            metrics.UnsupportedFeaturesPS = compatibilityMapping [Features.Feature.FeatureCompatibility.NotSupportedInPlatformServer];
            metrics.UnsupportedFeaturesEE = compatibilityMapping [Features.Feature.FeatureCompatibility.NotSupportedInEveryEnvironment];

            // Two different measures: GetSoapVersion may combine flags from all bindings, while
            // the selected version describes only the chosen binding.
            metrics.SoapVersion = this.GetSoapVersion ();
            metrics.SoapSelectedVersion = this.GetSoapSelectedVersion ();
            metrics.WsdlVersion = this.GetWsdlVersion ();

            metrics.WSDLUrl = this.WSDLLocation;

            // Parses the main WSDL and each imported document as XML. Malformed content throws out
            // of this method and so out of the whole metrics build.
            this.UpdateSecurityMetrics (metrics);
            metrics.WsAddressing = this.GetWsAddressing ();

            // Both lists parse each error code through IsWsdlWarning, so each entry lands in
            // exactly one of them.
            var errors = this.Errors.Where (error => !error.IsWsdlWarning).Select(error => new IntrospectionMessage (error.Code, error.Message));
            var warnings = this.Errors.Where (error => error.IsWsdlWarning).Select(error => new IntrospectionMessage (error.Code, error.Message));
            metrics.SetErrorsAndWarnings (errors, warnings);

            // Counts every operation of every contract, selected or not. Selection and support are
            // reported separately on the next lines.
            metrics.NumberOfMethods = this.Contracts.Sum (c => c.Operations.Count ());
            metrics.NumberOfSelectedMethods = this.NumberOfSelectedMethods;
            metrics.NumberOfSupportedMethods = this.NumberOfSupportedMethods;
            metrics.IsRefresh = this.IsRefresh;
            metrics.DefaultValuesAttributes = this.NumberOfDefaultValuesAttributes;
            metrics.NillAttributes = this.NumberOfNillAttributes;
            metrics.SoapFaults = this.GetSOAPFaults ();
            metrics.ElementsCreationTime = this.ElementsCreationTime;
            metrics.Result = this.GetImportWsdlResult ();

            return metrics;
        }

        /// <summary>
        /// True as soon as any binding, selected or not, uses a WS-Addressing message version,
        /// whether SOAP 1.1 or SOAP 1.2.
        /// </summary>
        private bool GetWsAddressing () {
            var bindingTypes = this.Bindings.Select (binding => binding.MessageVersion);

            if (this.HasWsAddressingBindings (bindingTypes))
                return true;

            return false;
        }

        /// <summary>
        /// Adds element to securityList when the document contains at least one node with that
        /// local name. The Contains check keeps each name once, even when it appears in several
        /// documents.
        /// </summary>
        private void GetSecurityMetric (XmlDocument document, List<string> securityList, String element) {
            // local-name() matches the element whatever its namespace prefix, so policy elements
            // from any namespace version are counted.
            var securityItem = document.SelectNodes ($"//*[local-name()='{element}']");
            if (securityItem.Count > 0 && !(securityList.Contains (element)))
                securityList.Add (element);
        }

        /// <summary>
        /// The three lists record which policy element names appear at least once across the main
        /// WSDL and its imports, not how many times they occur.
        /// </summary>
        private void UpdateSecurityMetrics (ImportWsdlMetrics metrics) {
            List<string> securityTokenElementsList = new List<string> ();
            List<string> securityIntegrityList = new List<string> ();
            List<string> securityConfidentialityList = new List<string> ();

            // Imports are checked first and the main WSDL last. Because names are deduplicated,
            // this order only affects the order of names in each list.
            List<string> wsdlAndXsdlist = Imports.Select (import => import.Content).ToList ();
            wsdlAndXsdlist.Add (this.WSDLString);
            foreach (var item in wsdlAndXsdlist) {
                XmlDocument document = new XmlDocument ();
                document.LoadXml (item);

                // Security Tokens
                this.GetSecurityMetric (document, securityTokenElementsList, "UsernameToken");
                this.GetSecurityMetric (document, securityTokenElementsList, "IssuedToken");
                this.GetSecurityMetric (document, securityTokenElementsList, "X509Token");
                this.GetSecurityMetric (document, securityTokenElementsList, "KerberosToken");
                this.GetSecurityMetric (document, securityTokenElementsList, "SpnegoContextToken");
                this.GetSecurityMetric (document, securityTokenElementsList, "SecurityContextToken");
                this.GetSecurityMetric (document, securityTokenElementsList, "SecureConversationToken");
                this.GetSecurityMetric (document, securityTokenElementsList, "SamlToken");
                this.GetSecurityMetric (document, securityTokenElementsList, "RelToken");
                this.GetSecurityMetric (document, securityTokenElementsList, "HttpsToken");
                this.GetSecurityMetric (document, securityTokenElementsList, "KeyValueToken");

                // Signed Element
                this.GetSecurityMetric (document, securityIntegrityList, "SignedElements");
                this.GetSecurityMetric (document, securityIntegrityList, "SignedParts");

                // Encrypted Element
                this.GetSecurityMetric (document, securityConfidentialityList, "EncryptedParts");
                this.GetSecurityMetric (document, securityConfidentialityList, "EncryptedElements");
                this.GetSecurityMetric (document, securityConfidentialityList, "ContentEncryptedElements");
            }
            metrics.SecurityTokenElements = securityTokenElementsList;
            metrics.SecurityIntegrity = securityIntegrityList;
            metrics.SecurityConfidentiality = securityConfidentialityList;
        }

        /// <summary>
        /// HasErrors with at least one supported method gives SuccessWithWarnings, and with none
        /// gives Failure. Without errors, HasWarnings gives SuccessWithWarnings; otherwise the
        /// result is Success.
        /// </summary>
        private ImportWsdlResult GetImportWsdlResult () {
            if (HasErrors) {
                if (NumberOfSupportedMethods > 0)
                    return ImportWsdlResult.SuccessWithWarnings;
                else
                    return ImportWsdlResult.Failure;

            } else // No error
            {
                if (HasWarnings)
                    return ImportWsdlResult.SuccessWithWarnings;
                else // No error -> Success
                    return ImportWsdlResult.Success;
            }
        }

        /// <summary>
        /// A plain substring test on the raw WSDL text. Any document without the WSDL 1.1 namespace
        /// fragment is reported as WSDL 2.0.
        /// </summary>
        private ServiceStudio.Plugin.SOAP.SOAPTelemetry.WsdlVersion GetWsdlVersion () {

            if (this.WSDLString.Contains ("schemas.xmlsoap.org/wsdl"))
                return ServiceStudio.Plugin.SOAP.SOAPTelemetry.WsdlVersion.WSDL_1_1;
            else
                return ServiceStudio.Plugin.SOAP.SOAPTelemetry.WsdlVersion.WSDL_2_0;
        }

        /// <summary>
        /// Builds a flag value: with one SOAP 1.1 binding and one SOAP 1.2 binding the result is
        /// SOAP_1_1 | SOAP_1_2, and with no bindings it stays None.
        /// </summary>
        private ServiceStudio.Plugin.SOAP.SOAPTelemetry.SoapVersion GetSoapVersion () {
            ServiceStudio.Plugin.SOAP.SOAPTelemetry.SoapVersion soapVersion = ServiceStudio.Plugin.SOAP.SOAPTelemetry.SoapVersion.None;
            var bindingTypes = this.Bindings.Select (binding => binding.MessageVersion);

            if (this.HasSOAP11bindings (bindingTypes))
                soapVersion |= ServiceStudio.Plugin.SOAP.SOAPTelemetry.SoapVersion.SOAP_1_1;

            if (this.HasSOAP12bindings (bindingTypes))
                soapVersion |= ServiceStudio.Plugin.SOAP.SOAPTelemetry.SoapVersion.SOAP_1_2;

            return soapVersion;
        }

        /// <summary>
        /// Plain SOAP 1.1 and both of its WS-Addressing variants count as SOAP 1.1.
        /// </summary>
        private bool HasSOAP11bindings (IEnumerable<MessageVersion> messageVersions) {
            return messageVersions.Any (version =>
                version == MessageVersion.Soap11
                || version == MessageVersion.Soap11WSAddressing10
                || version == MessageVersion.Soap11WSAddressingAugust2004);
        }

        /// <summary>
        /// Delegates each version to the single-version overload, so the SOAP 1.2 set is defined in
        /// one place.
        /// </summary>
        private bool HasSOAP12bindings (IEnumerable<MessageVersion> messageVersions) {
            return messageVersions.Any (version => HasSOAP12bindings (version));
        }

        /// <summary>
        /// The four WS-Addressing variants, two for SOAP 1.1 and two for SOAP 1.2. Plain Soap11 and
        /// Soap12 do not count.
        /// </summary>
        private bool HasWsAddressingBindings (IEnumerable<MessageVersion> messageVersions) {
            return messageVersions.Any (version =>
                version == MessageVersion.Soap12WSAddressing10
                || version == MessageVersion.Soap12WSAddressingAugust2004
                || version == MessageVersion.Soap11WSAddressing10
                || version == MessageVersion.Soap11WSAddressingAugust2004);
        }

        /// <summary>
        /// Plain SOAP 1.2 and both of its WS-Addressing variants.
        /// </summary>
        private bool HasSOAP12bindings (MessageVersion version) {
            return version == MessageVersion.Soap12
                || version == MessageVersion.Soap12WSAddressing10
                || version == MessageVersion.Soap12WSAddressingAugust2004;
        }

        /// <summary>
        /// With no selected binding the result is None. Otherwise it is SOAP_1_2 for the 1.2 set
        /// and SOAP_1_1 for any other message version.
        /// </summary>
        private ServiceStudio.Plugin.SOAP.SOAPTelemetry.SoapVersion GetSoapSelectedVersion () {
            if (this.SelectedBinding == null)
                return ServiceStudio.Plugin.SOAP.SOAPTelemetry.SoapVersion.None;

            MessageVersion version = this.SelectedBinding.MessageVersion;
            if (this.HasSOAP12bindings (version))
                return ServiceStudio.Plugin.SOAP.SOAPTelemetry.SoapVersion.SOAP_1_2;

            return ServiceStudio.Plugin.SOAP.SOAPTelemetry.SoapVersion.SOAP_1_1;
        }

        /// <summary>
        /// Counts occurrences, not distinct actions. If two actions each list Enums, the Enums
        /// count is 2, and a feature listed twice for one action adds 2.
        /// </summary>
        private IDictionary<Features.Feature.FeatureType, int> GetSelectedActionsFeaturesCount () {
            var featuresCount = new Dictionary<Features.Feature.FeatureType, int> ();

            // Every FeatureType starts at zero so callers can index the result directly and the +=
            // below never meets a missing key.
            var featureTypes = Enum.GetValues (typeof (Features.Feature.FeatureType)).Cast<Features.Feature.FeatureType> ();
            foreach (var featureType in featureTypes) {
                featuresCount [featureType] = 0;
            }

            foreach (var actionFeatures in actionFeaturesDictionary) {
                foreach (var feature in actionFeatures.Value) {
                    featuresCount [feature] += 1;
                }
            }

            return featuresCount;
        }

        /// <summary>
        /// Each feature occurrence is translated through featuresCompatibilityMapping and counted
        /// under its compatibility level. As with feature counts, a feature found in three actions
        /// adds 3.
        /// </summary>
        private IDictionary<Features.Feature.FeatureCompatibility, int> GetCompatibilityMapping () {
            var metricsCount = new Dictionary<Features.Feature.FeatureCompatibility, int> ();

            var compatibilities = Enum.GetValues (typeof (Features.Feature.FeatureCompatibility)).Cast<Features.Feature.FeatureCompatibility> ();
            foreach (var comp in compatibilities) {
                metricsCount [comp] = 0;
            }

            foreach (var actionFeatures in actionFeaturesDictionary) {
                foreach (var feature in actionFeatures.Value) {
                    metricsCount [this.featuresCompatibilityMapping[feature]] += 1;
                }
            }

            return metricsCount;
        }

        /// <summary>
        /// Sums the declared faults of each operation in every binding in AllBindings. An operation
        /// that appears in two bindings has its faults counted once per binding.
        /// </summary>
        private int GetSOAPFaults () {
            var totalFaults = 0;
            foreach (var item in AllBindings) {
                foreach (OperationBinding operationBinding in item.Operations) {
                    totalFaults += operationBinding.Faults.Count ();
                }
            }
            return totalFaults;
        }

        /// <summary>
        /// SOAP 1.2 encoding namespace URIs, one of which is the 2002 draft namespace.
        /// </summary>
        internal static readonly string[] Encoding12Namespaces = new string[] { "http://www.w3.org/2003/05/soap-encoding", "http://www.w3.org/2002/12/soap-encoding" };
        /// <summary>
        /// SOAP 1.1 arrayType dimensions: the first branch matches a bracket holding a comma, such
        /// as "[3,2]", and the second matches two or more bracket groups in a row, such as
        /// "[2][3]". A single "[2]" matches neither.
        /// </summary>
        internal static readonly Regex MultidimensionalArraysRegex = new Regex (@"(\[([^,]*,[^,]*)+\])|(\[[^\]]*\]\s*){2,}", RegexOptions.Compiled);
        /// <summary>
        /// SOAP 1.2 arraySize: a "*" or number followed by one or more whitespace-separated
        /// numbers, such as "* 3" or "2 3". A lone "5" does not match.
        /// </summary>
        internal static readonly Regex MultidimensionalArrays12Regex = new Regex (@"(\*|\d+)(\s+\d+)+", RegexOptions.Compiled);

        internal partial class SoapArrayDefinition {
            /// <summary>
            /// In soap 1.1 : soap-encoding:Array
            /// soap-encoding:arrayType="tns:ArrayOfString[2]"
            /// soap-encoding:arrayType="baz:Array[3,2]"
            /// </summary>
            public XmlQualifiedName QualifiedName { get; set; }
        }

        /// <summary>
        /// An empty port type QName means the binding declares none, so only the binding name goes
        /// into the message. Otherwise the message names both the missing port type and the
        /// binding.
        /// </summary>
        internal static string GetBindingPortTypeErrorMessage (BridaNia.SOAP.Introspection.WebServices.Binding b) {
            if (b.Type.IsEmpty) {
                return string.Format (PortTypeUndefinedForBindingMessage, b.Name);
            }
            return string.Format (BindingPortTypeNotFoundMessage, b.Type.ToString (), b.Name);
        }
    }
}

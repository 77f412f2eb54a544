/*
 * Defines the typed request and response shapes a SOAP client exchanges with a service in a single
 * XML namespace. They cover tenants, app synchronization, user providers, app dependencies,
 * application listings, referenceable items, module and application downloads, publish checks,
 * module lists and entry points. Two styles are used: message-contract classes, whose public
 * fields become ordered child elements of a named wrapper element, and data-contract classes,
 * whose fields are written by the data contract serializer in explicit order. The classes hold
 * only fields, with no shared state or required call order beyond filling fields before sending
 * and reading them after receipt. Element names come straight from field names, so renaming or
 * reordering a field changes the XML the service must match.
 */
namespace BridaNia.Communication.WebServices.ServiceCenter.Client {
    /// <summary>
    /// Message contract for the tenant listing reply: IsWrapped=true puts the body inside an
    /// EspaceTenantsResponse element in the service namespace. DebuggerStepThrough makes the
    /// debugger skip over these trivial members. EditorBrowsable Advanced hides the type from basic
    /// code-completion lists.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="EspaceTenantsResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class EspaceTenantsResponse {

        /// <summary>
        /// Order 0 makes tenants the first and only child of the wrapper. No Name is given, so the
        /// element is called tenants and must keep that exact casing to match incoming XML.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public global::BridaNia.Communication.WebServices.ServiceCenter.Client.TenantType[] tenants;

        #pragma warning disable CS8618
        public EspaceTenantsResponse() {
        }
        #pragma warning restore CS8618
        
        /// <summary>
        /// Stores the array reference as passed, with no copy or null check, so later edits to the
        /// caller's array show up in this message.
        /// </summary>
        public EspaceTenantsResponse(global::BridaNia.Communication.WebServices.ServiceCenter.Client.TenantType[] tenants) {
            this.tenants = tenants;
        }
    }
    
    /// <summary>
    /// Data-contract body for an app synchronization request, serialized in Order 0 through 5. The
    /// four strings carry EmitDefaultValue=false, so a null string is left out of the XML entirely
    /// rather than written as an empty or nil element. The two decimals lack that flag and are
    /// always written.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public class Apps_SynchronizeAppsRequestBody {
        
        /// <summary>
        /// Order numbers fix the element sequence as username, password, AppKey, the two versions,
        /// then ContentHash, whatever order the fields are declared in. Changing an Order value
        /// changes the sequence the service reads.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string AppKey;
        
        /// <summary>
        /// Always emitted because EmitDefaultValue defaults to true. If never assigned, it goes out
        /// as 0, since decimal defaults to 0, and a receiver cannot tell that apart from a
        /// deliberate 0.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public decimal NewForgeBaseVersion;
        
        /// <summary>
        /// Same rule as the field above: always present in the XML, 0 when unset.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=4)]
        public decimal CurrentForgeBaseVersion;
        
        /// <summary>
        /// Last element at Order 5. When null it is omitted, so a body with no hash has five child
        /// elements instead of six.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=5)]
        public string ContentHash;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves every string null and both decimals at 0. Serializing this instance unchanged
        /// would emit only the two version elements, because the null strings are skipped.
        /// </summary>
        public Apps_SynchronizeAppsRequestBody() {
        }
        #pragma warning restore CS8618
        
        /// <summary>
        /// Parameters are assigned one-to-one to the fields of the same name. The this. prefix is
        /// needed because the parameter names match the field names exactly.
        /// </summary>
        public Apps_SynchronizeAppsRequestBody(string username, string password, string AppKey, decimal NewForgeBaseVersion, decimal CurrentForgeBaseVersion, string ContentHash) {
            this.username = username;
            this.password = password;
            this.AppKey = AppKey;
            this.NewForgeBaseVersion = NewForgeBaseVersion;
            this.CurrentForgeBaseVersion = CurrentForgeBaseVersion;
            this.ContentHash = ContentHash;
        }
    }
    
    /// <summary>
    /// Data-contract reply body for app synchronization. success is always written, so an explicit
    /// false reaches the client. ErrorMessage is dropped from the XML when null, so its absence on
    /// receipt leaves the field null.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public class Apps_SynchronizeAppsResponseBody {
        
        /// <summary>
        /// A bool with default EmitDefaultValue is always serialized. If the element is missing on
        /// deserialization, the field keeps its default of false.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=0)]
        public bool success;
        
        /// <summary>
        /// Omitted when null. When the reply has no error element, this field stays null rather
        /// than becoming an empty string.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string ErrorMessage;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves success false and ErrorMessage null. These are the same values a reply with no
        /// elements would deserialize to.
        /// </summary>
        public Apps_SynchronizeAppsResponseBody() {
        }
        #pragma warning restore CS8618
        
        /// <summary>
        /// Plain field assignment with no check that ErrorMessage is consistent with success.
        /// </summary>
        public Apps_SynchronizeAppsResponseBody(bool success, string ErrorMessage) {
            this.success = success;
            this.ErrorMessage = ErrorMessage;
        }
    }
    
    /// <summary>
    /// Message contract whose wrapper element is GetUserProviders, holding username, password and
    /// SelfEspaceKey in Order 0 to 2. Unlike the data-contract bodies, these members have no
    /// EmitDefaultValue setting, so their output follows the message contract serializer's default
    /// handling.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetUserProviders", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class GetUserProvidersRequest {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        
        /// <summary>
        /// Third element of the wrapper. The capitalized name is what appears on the wire, so it
        /// must stay SelfEspaceKey.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string SelfEspaceKey;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves all three strings null; callers set them before the request is sent.
        /// </summary>
        public GetUserProvidersRequest() {
        }
        #pragma warning restore CS8618
        
        /// <summary>
        /// Assigns the three strings in the same order as their Order values, though assignment
        /// order has no effect on serialization.
        /// </summary>
        public GetUserProvidersRequest(string username, string password, string SelfEspaceKey) {
            this.username = username;
            this.password = password;
            this.SelfEspaceKey = SelfEspaceKey;
        }
    }
    
    /// <summary>
    /// Reply wrapper GetUserProvidersResponse containing one array element, ProviderEspaceList,
    /// whose items are EspaceIdNameAndKey values.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetUserProvidersResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class GetUserProvidersResponse {
        
        /// <summary>
        /// Single body member at Order 0. The element name ProviderEspaceList comes from the field
        /// name.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public global::BridaNia.Communication.WebServices.ServiceCenter.Client.EspaceIdNameAndKey[] ProviderEspaceList;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves the array null until it is assigned or deserialized.
        /// </summary>
        public GetUserProvidersResponse() {
        }
        #pragma warning restore CS8618
        
        public GetUserProvidersResponse(global::BridaNia.Communication.WebServices.ServiceCenter.Client.EspaceIdNameAndKey[] ProviderEspaceList) {
            this.ProviderEspaceList = ProviderEspaceList;
        }
    }
    
    /// <summary>
    /// Wrapper Apps_GetAppDependencies carrying username, password and appkey. The key field here
    /// is lowercase appkey, unlike AppKey in the synchronization and download bodies. XML names are
    /// case-sensitive, so each casing has to stay as it is.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="Apps_GetAppDependencies", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class Apps_GetAppDependenciesRequest {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        
        /// <summary>
        /// Element name appkey, at Order 2, after the two identity strings.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string appkey;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves all fields null.
        /// </summary>
        public Apps_GetAppDependenciesRequest() {
        }
        #pragma warning restore CS8618
        
        /// <summary>
        /// Parameter names match the field names, including the lowercase appkey.
        /// </summary>
        public Apps_GetAppDependenciesRequest(string username, string password, string appkey) {
            this.username = username;
            this.password = password;
            this.appkey = appkey;
        }
    }
    
    /// <summary>
    /// Reply wrapper Apps_GetAppDependenciesResponse with one array of ApplicationInfo. That is the
    /// same item type returned in Apps_ListApplicationsResponse.Applications, so code reading
    /// either reply can share handling of the items.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="Apps_GetAppDependenciesResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class Apps_GetAppDependenciesResponse {
        
        /// <summary>
        /// Only body member, at Order 0.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public global::BridaNia.Communication.WebServices.ServiceCenter.Client.ApplicationInfo[] DependenciesDetails;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves DependenciesDetails null.
        /// </summary>
        public Apps_GetAppDependenciesResponse() {
        }
        #pragma warning restore CS8618
        
        public Apps_GetAppDependenciesResponse(global::BridaNia.Communication.WebServices.ServiceCenter.Client.ApplicationInfo[] DependenciesDetails) {
            this.DependenciesDetails = DependenciesDetails;
        }
    }
    
    /// <summary>
    /// Wrapper Apps_ListApplications with two strings and a bool.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="Apps_ListApplications", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class Apps_ListApplicationsRequest {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        
        /// <summary>
        /// Third element. An unset IncludeIcons is false and is still sent, so the request always
        /// states a choice.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public bool IncludeIcons;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves username and password null and IncludeIcons false.
        /// </summary>
        public Apps_ListApplicationsRequest() {
        }
        #pragma warning restore CS8618
        
        /// <summary>
        /// Straight assignment of the three arguments.
        /// </summary>
        public Apps_ListApplicationsRequest(string username, string password, bool IncludeIcons) {
            this.username = username;
            this.password = password;
            this.IncludeIcons = IncludeIcons;
        }
    }
    
    /// <summary>
    /// Reply wrapper Apps_ListApplicationsResponse holding one ApplicationInfo array named
    /// Applications.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="Apps_ListApplicationsResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class Apps_ListApplicationsResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public global::BridaNia.Communication.WebServices.ServiceCenter.Client.ApplicationInfo[] Applications;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves Applications null.
        /// </summary>
        public Apps_ListApplicationsResponse() {
        }
        #pragma warning restore CS8618
        
        public Apps_ListApplicationsResponse(global::BridaNia.Communication.WebServices.ServiceCenter.Client.ApplicationInfo[] Applications) {
            this.Applications = Applications;
        }
    }
    
    /// <summary>
    /// Wrapper Apps_GetLandingPageAppsForIsolated with only username and password at Order 0 and 1;
    /// no other selector is sent.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="Apps_GetLandingPageAppsForIsolated", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class Apps_GetLandingPageAppsForIsolatedRequest {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        
        #pragma warning disable CS8618
        /// <summary>
        /// Leaves both strings null.
        /// </summary>
        public Apps_GetLandingPageAppsForIsolatedRequest() {
        }
        #pragma warning restore CS8618
        
        public Apps_GetLandingPageAppsForIsolatedRequest(string username, string password) {
            this.username = username;
            this.password = password;
        }
    }
    
    /// <summary>
    /// Reply wrapper with an Applications array of ApplicationInfoForIsolated. That is a different
    /// item type from the Applications array in Apps_ListApplicationsResponse, despite the shared
    /// field name.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="Apps_GetLandingPageAppsForIsolatedResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class Apps_GetLandingPageAppsForIsolatedResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public global::BridaNia.Communication.WebServices.ServiceCenter.Client.ApplicationInfoForIsolated[] Applications;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves Applications null.
        /// </summary>
        public Apps_GetLandingPageAppsForIsolatedResponse() {
        }
        #pragma warning restore CS8618
        
        public Apps_GetLandingPageAppsForIsolatedResponse(global::BridaNia.Communication.WebServices.ServiceCenter.Client.ApplicationInfoForIsolated[] Applications) {
            this.Applications = Applications;
        }
    }
    
    /// <summary>
    /// Data-contract request body with four strings, all marked EmitDefaultValue=false. Example:
    /// setting espaceKey but leaving applicationKey null yields XML with three child elements,
    /// username, password and espaceKey, with no applicationKey element at all.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public class ListReferenceableForIsolatedRequestBody {
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string espaceKey;
        
        /// <summary>
        /// Last element at Order 3; skipped entirely when null.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string applicationKey;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves all four strings null; serialized as is, it would produce an empty body element.
        /// </summary>
        public ListReferenceableForIsolatedRequestBody() {
        }
        #pragma warning restore CS8618
        
        /// <summary>
        /// Assigns the four strings without validation, so a null argument becomes an omitted
        /// element.
        /// </summary>
        public ListReferenceableForIsolatedRequestBody(string username, string password, string espaceKey, string applicationKey) {
            this.username = username;
            this.password = password;
            this.espaceKey = espaceKey;
            this.applicationKey = applicationKey;
        }
    }
    
    /// <summary>
    /// Data-contract reply with RefList and Status, both omitted from the XML when null. A reply
    /// without a RefList element deserializes to a null field, not an empty array.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public class ListReferenceableForIsolatedResponseBody {
        
        /// <summary>
        /// First element, an array of ReferenceType. It is left null when the element is absent.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public global::BridaNia.Communication.WebServices.ServiceCenter.Client.ReferenceType[] RefList;
        
        /// <summary>
        /// Second element. Also null when absent, since it shares the EmitDefaultValue=false rule.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string Status;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves both fields null.
        /// </summary>
        public ListReferenceableForIsolatedResponseBody() {
        }
        #pragma warning restore CS8618
        
        /// <summary>
        /// Assigns both values directly without copying the array.
        /// </summary>
        public ListReferenceableForIsolatedResponseBody(global::BridaNia.Communication.WebServices.ServiceCenter.Client.ReferenceType[] RefList, string Status) {
            this.RefList = RefList;
            this.Status = Status;
        }
    }
    
    /// <summary>
    /// Data-contract request body naming a module by eSpaceGUID and GeneralHash. All four strings
    /// are skipped in the XML when null.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public class DownloadESpaceBasedOnVersionRequestBody {
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string eSpaceGUID;
        
        /// <summary>
        /// Order 3, after eSpaceGUID. A null hash means the element is left out rather than sent
        /// empty.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=3)]
        public string GeneralHash;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves all four strings null.
        /// </summary>
        public DownloadESpaceBasedOnVersionRequestBody() {
        }
        #pragma warning restore CS8618
        
        /// <summary>
        /// Plain assignment of the four string arguments.
        /// </summary>
        public DownloadESpaceBasedOnVersionRequestBody(string username, string password, string eSpaceGUID, string GeneralHash) {
            this.username = username;
            this.password = password;
            this.eSpaceGUID = eSpaceGUID;
            this.GeneralHash = GeneralHash;
        }
    }
    
    /// <summary>
    /// Data-contract reply for a module download. It mixes reference fields that are omitted when
    /// null (eSpace, uploadUser, message) with value fields that are always written (uploadDate,
    /// isPublishedVersion, success).
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public class DownloadESpaceBasedOnVersionResponseBody {
        
        /// <summary>
        /// The data contract serializer writes byte arrays as base64 text. A null array is omitted,
        /// so a failed download may arrive with no eSpace element and leave the field null.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] eSpace;
        
        /// <summary>
        /// Always written. If never set, it serializes as DateTime.MinValue, the default for
        /// DateTime.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public System.DateTime uploadDate;
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string uploadUser;
        
        /// <summary>
        /// Always written; false when unset.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=3)]
        public bool isPublishedVersion;
        
        /// <summary>
        /// A single HEMessage, omitted when null.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=4)]
        public global::BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage message;
        
        /// <summary>
        /// Always serialized, at Order 5, so false is sent explicitly rather than dropped.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=5)]
        public bool success;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves reference fields null, uploadDate at DateTime.MinValue and both bools false.
        /// </summary>
        public DownloadESpaceBasedOnVersionResponseBody() {
        }
        #pragma warning restore CS8618
        
        /// <summary>
        /// Assigns all six values as given; the byte array is stored by reference.
        /// </summary>
        public DownloadESpaceBasedOnVersionResponseBody(byte[] eSpace, System.DateTime uploadDate, string uploadUser, bool isPublishedVersion, global::BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage message, bool success) {
            this.eSpace = eSpace;
            this.uploadDate = uploadDate;
            this.uploadUser = uploadUser;
            this.isPublishedVersion = isPublishedVersion;
            this.message = message;
            this.success = success;
        }
    }
    
    /// <summary>
    /// Data-contract request body naming an application by AppKey, with username and password
    /// before it in Order 0 to 2.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public class DownloadApplicationRequestBody {
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=2)]
        public string AppKey;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves all three strings null.
        /// </summary>
        public DownloadApplicationRequestBody() {
        }
        #pragma warning restore CS8618
        
        /// <summary>
        /// Plain assignment of the three strings.
        /// </summary>
        public DownloadApplicationRequestBody(string username, string password, string AppKey) {
            this.username = username;
            this.password = password;
            this.AppKey = AppKey;
        }
    }
    
    /// <summary>
    /// Data-contract reply for an application download. application is base64 text when present,
    /// message is one HEMessage, and success is always written.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public class DownloadApplicationResponseBody {
        
        /// <summary>
        /// Omitted when null, so the field stays null if the reply carries no payload element.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public byte[] application;
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public global::BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage message;
        
        /// <summary>
        /// Always present in the XML at Order 2; false when unset.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public bool success;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves application and message null and success false.
        /// </summary>
        public DownloadApplicationResponseBody() {
        }
        #pragma warning restore CS8618
        
        /// <summary>
        /// Stores the array and message references as passed.
        /// </summary>
        public DownloadApplicationResponseBody(byte[] application, global::BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage message, bool success) {
            this.application = application;
            this.message = message;
            this.success = success;
        }
    }
    
    /// <summary>
    /// Data-contract request body. It carries two strings that are omitted when null and an int
    /// versionid that is always written.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public class CheckPublishAsyncRequestBody {
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public string username;
        
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=1)]
        public string password;
        
        /// <summary>
        /// Always emitted. An unset versionid goes out as 0.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=2)]
        public int versionid;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves both strings null and versionid at 0.
        /// </summary>
        public CheckPublishAsyncRequestBody() {
        }
        #pragma warning restore CS8618
        
        /// <summary>
        /// Assigns the three arguments without range checks on versionid.
        /// </summary>
        public CheckPublishAsyncRequestBody(string username, string password, int versionid) {
            this.username = username;
            this.password = password;
            this.versionid = versionid;
        }
    }
    
    /// <summary>
    /// Data-contract reply body with a list of HEMessage values and a completed flag.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.Runtime.Serialization.DataContractAttribute(Namespace="http://www.bridania.com")]
    public class CheckPublishAsyncResponseBody {
        
        /// <summary>
        /// Omitted when null. With no messages element, the field is null rather than an empty
        /// array.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, Order=0)]
        public global::BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage[] messages;
        
        /// <summary>
        /// Always written, so a false value is sent explicitly.
        /// </summary>
        [global::System.Runtime.Serialization.DataMemberAttribute(Order=1)]
        public bool completed;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves messages null and completed false.
        /// </summary>
        public CheckPublishAsyncResponseBody() {
        }
        #pragma warning restore CS8618
        
        /// <summary>
        /// Stores the array reference and flag as passed.
        /// </summary>
        public CheckPublishAsyncResponseBody(global::BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage[] messages, bool completed) {
            this.messages = messages;
            this.completed = completed;
        }
    }
    
    /// <summary>
    /// Wrapper ListEspacesForIsolated carrying only username and password at Order 0 and 1.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="ListEspacesForIsolated", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class ListEspacesForIsolatedRequest {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves both strings null.
        /// </summary>
        public ListEspacesForIsolatedRequest() {
        }
        #pragma warning restore CS8618
        
        public ListEspacesForIsolatedRequest(string username, string password) {
            this.username = username;
            this.password = password;
        }
    }
    
    /// <summary>
    /// Reply wrapper ListEspacesForIsolatedResponse with one array of ModuleInfoForIsolated named
    /// eSpaces.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="ListEspacesForIsolatedResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class ListEspacesForIsolatedResponse {
        
        /// <summary>
        /// Single body member; the element name eSpaces keeps its mixed casing.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public global::BridaNia.Communication.WebServices.ServiceCenter.Client.ModuleInfoForIsolated[] eSpaces;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves eSpaces null.
        /// </summary>
        public ListEspacesForIsolatedResponse() {
        }
        #pragma warning restore CS8618
        
        public ListEspacesForIsolatedResponse(global::BridaNia.Communication.WebServices.ServiceCenter.Client.ModuleInfoForIsolated[] eSpaces) {
            this.eSpaces = eSpaces;
        }
    }
    
    /// <summary>
    /// Wrapper GetEntryPoints. Example of the body order: username, password, espaceGUID, then
    /// inPTA, all inside one GetEntryPoints element in the service namespace.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetEntryPoints", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class GetEntryPointsRequest {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=2)]
        public string espaceGUID;
        
        /// <summary>
        /// Fourth element, a bool, so it is false unless set.
        /// </summary>
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=3)]
        public bool inPTA;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves the strings null and inPTA false.
        /// </summary>
        public GetEntryPointsRequest() {
        }
        #pragma warning restore CS8618
        
        /// <summary>
        /// Assigns the four arguments to the matching fields.
        /// </summary>
        public GetEntryPointsRequest(string username, string password, string espaceGUID, bool inPTA) {
            this.username = username;
            this.password = password;
            this.espaceGUID = espaceGUID;
            this.inPTA = inPTA;
        }
    }
    
    /// <summary>
    /// Reply wrapper GetEntryPointsResponse holding an array of Area_Entry_Point named entryPoints.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="GetEntryPointsResponse", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class GetEntryPointsResponse {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public global::BridaNia.Communication.WebServices.ServiceCenter.Client.Area_Entry_Point[] entryPoints;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves entryPoints null.
        /// </summary>
        public GetEntryPointsResponse() {
        }
        #pragma warning restore CS8618
        
        public GetEntryPointsResponse(global::BridaNia.Communication.WebServices.ServiceCenter.Client.Area_Entry_Point[] entryPoints) {
            this.entryPoints = entryPoints;
        }
    }
    
    /// <summary>
    /// Wrapper ListEspaces with only username and password. It has the same shape as
    /// ListEspacesForIsolatedRequest but a different wrapper element name.
    /// </summary>
    [global::System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.0.2")]
    [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
    [global::System.ServiceModel.MessageContractAttribute(WrapperName="ListEspaces", WrapperNamespace="http://www.bridania.com", IsWrapped=true)]
    public class ListEspacesRequest {
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=0)]
        public string username;
        
        [global::System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://www.bridania.com", Order=1)]
        public string password;

        #pragma warning disable CS8618
        /// <summary>
        /// Leaves both strings null.
        /// </summary>
        public ListEspacesRequest() {
        }
        #pragma warning restore CS8618
        
        public ListEspacesRequest(string username, string password) {
            this.username = username;
            this.password = password;
        }
    }
}

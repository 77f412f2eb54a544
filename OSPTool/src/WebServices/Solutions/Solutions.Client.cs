/*
 * SOAP 1.1 client for the platform's Solutions service, plus the data type and completion-argument
 * classes it exchanges. Each operation method sends its arguments through
 * SoapHttpClientProtocol.Invoke, which posts a document/literal wrapped request to Url. Invoke
 * returns the response as an object array: the return value at index 0, then the out parameters in
 * declaration order. The methods cast those entries back to their types and assign the out
 * parameters. The completion-argument classes hold such an array and hand out its entries only
 * after checking the call's error and cancellation state.
 */
#pragma warning disable 1591

namespace BridaNia.HubEdition.OSPTool.WebServices.Solutions {
    using System;
    using System.ComponentModel;
    using System.Web.Services;
    using System.Web.Services.Protocols;
    using System.Xml.Serialization;

    /// <summary>
    /// SOAP 1.1 client of the platform's Solutions.asmx service (namespace http://www.bridania.com),
    /// with the operations the tool calls.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Web.Services.WebServiceBindingAttribute(Name="SolutionsSoap", Namespace="http://www.bridania.com")]
    public class Solutions : System.Web.Services.Protocols.SoapHttpClientProtocol {

        public Solutions() {
            // The global:: qualifier is needed because a bare Properties here would bind to the
            // Properties class below. The endpoint comes from the tool's settings, and Url can be
            // changed on the instance before a call.
            this.Url = global::BridaNia.HubEdition.OSPTool.Properties.Settings.Default.OSPTool_Solutions;
        }

        /// <summary>
        /// The first argument is the SOAPAction header. Literal with Wrapped makes the body one
        /// TestLogin element in the namespace, with Username and Password as child elements, so the
        /// parameter names are part of the wire format and must not be renamed.
        /// </summary>
        [SoapDocumentMethod("http://www.bridania.com/TestLogin", RequestNamespace="http://www.bridania.com", ResponseNamespace="http://www.bridania.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string TestLogin(string Username, string Password) {
            object[] results = this.Invoke("TestLogin", new object[] { Username, Password });
            // The string reply is returned as received; the client draws no success or failure
            // from it.
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://www.bridania.com/Handshake", RequestNamespace="http://www.bridania.com", ResponseNamespace="http://www.bridania.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public bool Handshake(string Username, string Password, string Version, string LastUpgradeVersion, out string Error) {
            // Only the four inputs are sent; Error is an out parameter, so it comes back in the
            // response after the return value.
            object[] results = this.Invoke("Handshake", new object[] { Username, Password, Version, LastUpgradeVersion });
            Error = ((string)(results[1]));
            return ((bool)(results[0]));
        }

        [SoapDocumentMethod("http://www.bridania.com/GetPropertiesForHandshake", RequestNamespace="http://www.bridania.com", ResponseNamespace="http://www.bridania.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Properties[] GetPropertiesForHandshake() {
            // Takes no credentials, so the request body is an empty GetPropertiesForHandshake
            // element.
            object[] results = this.Invoke("GetPropertiesForHandshake", new object[0]);
            return ((Properties[])(results[0]));
        }

        [SoapDocumentMethod("http://www.bridania.com/GetProperties", RequestNamespace="http://www.bridania.com", ResponseNamespace="http://www.bridania.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public Properties[] GetProperties(string Username, string Password) {
            object[] results = this.Invoke("GetProperties", new object[] { Username, Password });
            return ((Properties[])(results[0]));
        }

        /// <summary>
        /// XmlElement with base64Binary makes the file's bytes travel as base64 text inside the
        /// File element, and CatalogMappings is serialized as an array of DBCatalogMapping
        /// elements.
        /// </summary>
        [SoapDocumentMethod("http://www.bridania.com/Publish", RequestNamespace="http://www.bridania.com", ResponseNamespace="http://www.bridania.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string Publish(string Username, string Password, [XmlElement(DataType="base64Binary")] byte[] File, string Filename, bool JustUpload, bool CleanPublish, bool NotInteractive, DBCatalogMapping[] CatalogMappings, string ReuseTablesOnMove, out int SolutionPubId, out string PackUID, out int PackSchemaVersion, out bool NeedsConfiguration) {
            object[] results = this.Invoke("Publish", new object[] { Username, Password, File, Filename, JustUpload, CleanPublish, NotInteractive, CatalogMappings, ReuseTablesOnMove });
            // The four out values follow the return string in the array: results[1] to results[4]
            // map to SolutionPubId, PackUID, PackSchemaVersion and NeedsConfiguration, in the
            // order the signature declares them.
            SolutionPubId = ((int)(results[1]));
            PackUID = ((string)(results[2]));
            PackSchemaVersion = ((int)(results[3]));
            NeedsConfiguration = ((bool)(results[4]));
            return ((string)(results[0]));
        }

        [SoapDocumentMethod("http://www.bridania.com/PublishWithoutConfiguration", RequestNamespace="http://www.bridania.com", ResponseNamespace="http://www.bridania.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public void PublishWithoutConfiguration(string Username, string Password, bool JustUpload, bool CleanPublish, int SolutionPubId, string PackUID, int PackSchemaVersion, bool NotInteractive, string ReuseTablesOnMove) {
            // There is no return value and there are no out parameters, so the result array is
            // ignored, though a SOAP fault still surfaces as an exception from Invoke.
            // SolutionPubId, PackUID and PackSchemaVersion have the names and types of Publish's
            // out values.
            this.Invoke("PublishWithoutConfiguration", new object[] { Username, Password, JustUpload, CleanPublish, SolutionPubId, PackUID, PackSchemaVersion, NotInteractive, ReuseTablesOnMove });
        }

        [SoapDocumentMethod("http://www.bridania.com/PublishRunning", RequestNamespace="http://www.bridania.com", ResponseNamespace="http://www.bridania.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public int PublishRunning(string Username, string Password, string SolutionName, bool JustUpload, bool CleanPublish, out int SolutionPubId) {
            // Returns an int and also reports SolutionPubId through results[1].
            object[] results = this.Invoke("PublishRunning", new object[] { Username, Password, SolutionName, JustUpload, CleanPublish });
            SolutionPubId = ((int)(results[1]));
            return ((int)(results[0]));
        }

        [SoapDocumentMethod("http://www.bridania.com/GetMessages", RequestNamespace="http://www.bridania.com", ResponseNamespace="http://www.bridania.com", Use=System.Web.Services.Description.SoapBindingUse.Literal, ParameterStyle=SoapParameterStyle.Wrapped)]
        public string GetMessages(string Username, string Password, int SolutionPubId, int LastSeenId) {
            // SolutionPubId and LastSeenId are sent as plain integers, and the reply is a single
            // string.
            object[] results = this.Invoke("GetMessages", new object[] { Username, Password, SolutionPubId, LastSeenId });
            return ((string)(results[0]));
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.bridania.com")]
    public class Properties {

        /// <summary>
        /// Serialized as Name and Value child elements of a Properties element in the service
        /// namespace.
        /// </summary>
        public string Name { get; set; }

        public string Value { get; set; }
    }

    /// <remarks/>
    public class DownloadCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        /// <summary>
        /// The response array in Invoke's layout, with the return value at index 0.
        /// </summary>
        private object[] results;

        internal DownloadCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public SolutionPack_File[] Result {
            get {
                // RaiseExceptionIfNecessary throws when the call failed (wrapping Error in a
                // TargetInvocationException) or was cancelled (InvalidOperationException), so
                // results is read only for a completed call.
                this.RaiseExceptionIfNecessary();
                return ((SolutionPack_File[])(this.results[0]));
            }
        }
    }

    /// <remarks/>
    public class GetPropertiesCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal GetPropertiesCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public Properties[] Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((Properties[])(this.results[0]));
            }
        }
    }

    /// <remarks/>
    public class HandshakeCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal HandshakeCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public bool Result {
            get {
                this.RaiseExceptionIfNecessary();
                return ((bool)(this.results[0]));
            }
        }

        public string Error {
            get {
                this.RaiseExceptionIfNecessary();
                // Like Result, this checks first, so Error cannot be read from a failed call
                // either; it is the out value at index 1.
                return ((string)(this.results[1]));
            }
        }
    }

    /// <remarks/>
    public class TestLoginCompletedEventArgs : System.ComponentModel.AsyncCompletedEventArgs {
        private object[] results;

        internal TestLoginCompletedEventArgs(object[] results, System.Exception exception, bool cancelled, object userState) :
                base(exception, cancelled, userState) {
            this.results = results;
        }

        public string Result {
            get {
                this.RaiseExceptionIfNecessary();
                // Index 0 holds TestLogin's string reply.
                return ((string)(this.results[0]));
            }
        }
    }
}

#pragma warning restore 1591

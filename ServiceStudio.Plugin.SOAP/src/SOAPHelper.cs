using BridaNia.Communication.Rest;
using BridaNia.Model;
using BridaNia.Model.Logic.Integrations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Plugin.SOAP.Exceptions;
using ServiceStudio.Plugin.SOAP.Parser;
using ServiceStudio.Plugin.SOAP.SOAPDevServiceModel;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Model.Integration;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace ServiceStudio.Plugin.SOAP
{
    /// <summary>
    /// Static helpers for fetching service definitions, collecting WSDL and schema files, and
    /// classifying XML.
    /// </summary>
    class SOAPHelper
    {
        static readonly System.Diagnostics.TraceSwitch soapConsumerTraceSwitch = new OSTraceSwitch("SoapConsume", "SOAPHelper.cs");

        /// <summary>
        /// This token will be used as the prefix of all metadata with the WSDL and its related files
        /// </summary>
        public const string WsdlMetadataToken = "WsdlServiceMetadata;";

        /// <summary>
        /// The default request timeout in milliseconds. 
        /// This value is chosen because it is the default value of the WCF HTTP Request
        /// </summary>

        public const int DefaultRequestTimeoutInMilliseconds = 100000;

        /// <summary>
        /// Returns the remote service definition. This is used at design-time to simplify the
        /// consumption of a new SOAP service.
        /// </summary>
        /// <param name="wsdlLocation">The service's WSDL location</param>
        /// <param name="workspace">The workspace used to perform the operation</param>
        /// <exception cref="PlatformServerCommunicationException">
        /// Thrown when it was not possible to communicate with the server, due to connection problems
        /// </exception>
        /// <returns>The XML containing all the metadata for the remote service</returns>
        public static string GetRemoteSoapServiceDefinition(Uri wsdlLocation, IWorkspace workspace)
        {
            // Frame 1 is the caller, so the trace names who requested the definition.
            System.Diagnostics.StackFrame stackFrame = TraceHelper.GetFrame(1);
            ServerConnection serverConnection = workspace.ServerConnection;
            soapConsumerTraceSwitch.StartOperation(TraceHelper.GetBasicInfo(stackFrame, soapConsumerTraceSwitch) + $" with wsdlLocation:'{wsdlLocation}' and server connection host name '{serverConnection?.HostName}'.");

            // Generic message, used for every failure except NotFoundException.
            string errorMessage = "There was an error connecting to the server. ";
            try
            {
                // Retries once re-authenticated when the server answers with an invalid-token 500;
                // the trace operation is closed on every path.
                var retValue = serverConnection.AuthenticatedOperation(() => InnerGetRemoteSoapServiceDefinition(wsdlLocation, workspace), ServerConnection.IsInvalidTokenException500);
                soapConsumerTraceSwitch.EndOperation(TraceHelper.GetBasicInfo(stackFrame, soapConsumerTraceSwitch));
                return retValue;
            }
            catch (NotFoundException webEx)
            {
                // A 404 means the SOAP system component endpoint is missing, so the message points
                // at publishing instead of connectivity.
                errorMessage = "Error connecting to the SOAP system component.\nMake sure that the Platform Server is accessible and that System Components were successfully published. ";
                soapConsumerTraceSwitch.WriteLineError(TraceHelper.GetExceptionInfo(webEx));
                soapConsumerTraceSwitch.EndOperation(TraceHelper.GetExceptionInfo(webEx) + " finished without success.");
                throw new PlatformServerCommunicationException(errorMessage, webEx);
            }
            catch (Exception ex)
            {
                soapConsumerTraceSwitch.WriteLineError(TraceHelper.GetExceptionInfo(ex));
                soapConsumerTraceSwitch.EndOperation(TraceHelper.GetExceptionInfo(ex) + " finished without success.");
                // Every failure is rethrown as PlatformServerCommunicationException, keeping the
                // cause as inner exception.
                throw new PlatformServerCommunicationException(errorMessage, ex);
            }
        }

        /// <summary>
        /// Performs the API request to know the remote service definition. This is used at design-time to simplify the
        /// consumption of a new SOAP service.
        /// </summary>
        /// <param name="wsdlLocation">The service's WSDL location</param>
        /// <param name="workspace">The workspace used to perform the operation</param>
        /// <exception cref="PlatformServerCommunicationException">
        /// Thrown when it was not possible to communicate with the server, due to connection problems
        /// </exception>
        /// <returns>The XML containing all the metadata for the remote service</returns>
        private static string InnerGetRemoteSoapServiceDefinition(Uri wsdlLocation, IWorkspace workspace)
        {
            var serverConnection = workspace.ServerConnection;
            // Sends the stored encrypted password, never a plain one.
            var requestData = new SoapServiceDefinitionRequest
            {
                SCLogin = serverConnection.UserName,
                SCPassword = serverConnection.EncryptedPassword,
                WsdlLocation = wsdlLocation.ToString()
            };
            // Uses the short-operations timeout, not DefaultRequestTimeoutInMilliseconds.
            var parameters = new HttpRequestParameters(
                GetSOAPUrl(serverConnection, "GetSoapServiceDefinition"),
                requestData, null, serverConnection.ShortOperationsTimeout);

            return workspace.RestService.Post(parameters).GetStringResult();
        }

        /// <summary>
        /// Gets all metadatas that's associated with the current client and uses the metadata's name as the
        /// content's name so it can be used by StudioMDA.
        /// </summary>
        /// <param name="client">The current client</param>
        /// <param name="namePrefix">A prefix for every file name</param>
        /// <returns>A dictionary with the binary metadata's file names and contents</returns>
        internal static IDictionary<string, byte[]> GetClientFiles(IClient client, string namePrefix = "")
        {
            var files = new Dictionary<string, byte[]>();

            // Querying by the wsdl prefix is safer
            var clientMetadatas = ((IIntegration)client).Metadata.OfType<IBinaryMetadata>().Where((m) => m.Name.StartsWith(WsdlMetadataToken));
            // The token has 20 characters, so "WsdlServiceMetadata;a_xsd" yields "a_xsd", then
            // "a_xsd.xsd".
            int prefixLength = WsdlMetadataToken.Count();

            foreach (var metadata in clientMetadatas)
            {
                string metadataFileName = StringUtils.WithoutInvalidChars(metadata.Name.Substring(prefixLength));

                // Adding file extensions for those files that didn't have one
                if (StringUtils.EndsWithIgnoreCase(metadataFileName, "_xsd"))
                    metadataFileName += ".xsd";
                else if (StringUtils.EndsWithIgnoreCase(metadataFileName, "_wsdl"))
                    metadataFileName += ".wsdl";

                // Add throws ArgumentException if two metadata names reduce to the same file name.
                files.Add(namePrefix + metadataFileName, metadata.Value);
            }

            return files;
        }

        /// <summary>
        /// Gets all metadatas from the ImportedWSDL object and uses the metadata's name as the
        /// content's name so it can be used by StudioMDA.
        /// </summary>
        /// <param name="importedWsdl">The ImportedWSDL object</param>
        /// <param name="namePrefix">A prefix for every file name</param>
        /// <returns>The metadata files (wsdl, schemas and imports)</returns>
        internal static IDictionary<string, byte[]> GetClientFiles(ImportedWSDL importedWsdl, string namePrefix = "")
        {
            var files = new Dictionary<string, byte[]>();

            // The location gets "_location" before cleanup so it cannot collide with a schema or
            // import URI.
            string wsdlLocationFileName = StringUtils.WithoutInvalidChars(importedWsdl.WSDLLocation + "_location") + ".wsdl";
            byte[] wsdlLocationContent = Encoding.UTF8.GetBytes(importedWsdl.WSDLString);
            files.Add(namePrefix + wsdlLocationFileName, wsdlLocationContent);

            foreach (Document document in importedWsdl.Schemas.Concat(importedWsdl.Imports))
            {
                string fileName = document.URI;
                byte[] fileContent = Encoding.UTF8.GetBytes(document.Content);
                // Document URIs are used unchanged as names; a duplicate URI makes Add throw.
                files.Add(namePrefix + fileName, fileContent);
            }

            return files;
        }

        /// <summary>
        /// It returns all unique messages concatenated in the first exception even the innner exceptions.
        /// Without losing the original InnerExceptions information in there are.
        /// </summary>
        /// <param name="e">A simple <see cref="Exception"/> instance.</param>
        internal static string GetExceptionMessage(Exception e)
        {
            List<string> exceptionMessages = new List<string>();

            // With an empty top message no inner messages are gathered; only the type name is
            // returned.
            if (!string.IsNullOrEmpty(e.Message))
            {
                exceptionMessages.Add(e.Message);

                while (e != null)
                {
                    // Skips an inner message equal to or contained in the outer one, so nested
                    // wrappers do not repeat text.
                    if (e.InnerException != null && e.InnerException.Message != e.Message && !e.Message.Contains(e.InnerException.Message))
                    {
                        exceptionMessages.Add(e.InnerException.Message);
                    }
                    e = e.InnerException;
                }
            }

            // e is still the original exception here, because the loop runs only when a message
            // exists.
            if (exceptionMessages.IsEmpty())
            {
                exceptionMessages.Add(e.GetType().Name);
            }

            return string.Join(Environment.NewLine, exceptionMessages);
        }

        /// <summary>
        /// Verifies recursively if one of the <see cref="InvalidOperationException"/> inner exceptions is of the type requested by the caller.
        /// </summary>
        /// <typeparam name="T">The exception type to verify.</typeparam>
        /// <param name="ex">The current <see cref="InvalidOperationException"/> instance.</param>
        internal static bool InvalidOperationExceptionIs<T>(InvalidOperationException ex)
        {
            Exception e = ex;
            // Unwraps only exact InvalidOperationException layers; subclasses stop the walk and
            // are tested against T.
            while ((e != null) && (e.GetType() == typeof(InvalidOperationException)))
                e = e.InnerException;

            // False when the chain ends in null.
            return e is T;
        }

        /// <summary>
        /// Verifies if a url way is valid
        /// </summary>
        /// <param name="url">A <see cref="String"/> with the url.</param>
        /// <returns>true if the url handle is valid; otherwise false.</returns>
        internal static bool CanParseURI(string url)
        {
            try
            {
                // Relative strings throw and return false, since this constructor only accepts
                // absolute URIs.
                new Uri(url);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static string GetServiceBaseUrl(ServerConnection serverConnection)
        {
            return serverConnection.Protocol + "://" + serverConnection.HostName + "/SOAPDevService/rest/SOAPDevService/";
        }

        private static string GetSOAPUrl(ServerConnection serverConnection, string method)
        {
            return GetServiceBaseUrl(serverConnection) + method;
        }

        /// <summary>
        /// The kinds of a xml document
        /// </summary>
        internal enum SOAPDocumentType
        {
            None,
            Wsdl,
            Schema,
            Import
        };

        internal const string xmlSchemaNamespace = "http://www.w3.org/2001/XMLSchema";
        internal const string soapNamespace = "http://schemas.xmlsoap.org/wsdl/";

        internal static SOAPDocumentType GetXmlDocumentType(XmlNode xml)
        {
            // A WSDL definitions child counts as Import, not Wsdl; this check wins over the schema
            // check.
            if (xml.ChildNodes.OfType<XmlNode>().Any(s => s.NamespaceURI == soapNamespace && s.LocalName.ToLower() == "definitions"))
                return SOAPDocumentType.Import;

            // Only direct children are checked, so pass the document itself, not its root element.
            if (xml.ChildNodes.OfType<XmlNode>().Any(s => s.NamespaceURI == xmlSchemaNamespace && s.LocalName.ToLower() == "schema"))
                return SOAPDocumentType.Schema;

            return SOAPDocumentType.None;
        }

        internal static string GetClientOriginalNameTruncated(ICustomClient client)
        {
            string originalName = SOAPClientDescriptor.OriginalNameProperty.GetValue(client);
            // Keeps the first 50 characters; a null original name throws here.
            if (originalName.Length > 50)
                originalName = originalName.Substring(0, 50);
            return originalName;
        }

        /// <summary>
        /// Creates and returns a XmlReader using the specified XML schema
        /// </summary>
        /// <param name="content">An XML schema</param>
        /// <returns>A new XML reader</returns>
        static XmlReader GetXmlReader(string content)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // Whitespace nodes are dropped so ChildNodes holds only meaningful nodes for the type
            // checks.
            settings.IgnoreWhitespace = true;
            return XmlReader.Create(new StringReader(content), settings);
        }

        /// <summary>
        /// Reads a xml document via XmlReader
        /// </summary>
        /// <param name="schema">The xml schema content</param>
        /// <returns>An xml document</returns>
        internal static XmlDocument CreateXmlDocument(string schema)
        {
            XmlDocument xml = new XmlDocument();
            // The reader is not disposed after loading.
            xml.Load(GetXmlReader(schema));
            return xml;
        }
    }
}

/*
 * Implements the Service Center client calls for metrics, login providers, fragment hashsets,
 * application publishing and module upload. Each method wraps one SOAP operation in UseConnection
 * and copies fields of the response body into its return value and out parameters. These methods
 * keep no fields of their own between calls. ArrayFromXMLString is a separate static helper that
 * turns a serialized HEMessage array string into objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using OMTSDK = BridaNia.MetaModel.Framework;

using BridaNia.Communication.Identity;
using BridaNia.Communication.ServiceCenter.Model;
using BridaNia.Communication.ServiceCenter.Reference.ServiceStudio;
using BridaNia.Communication.WebServices;
using BridaNia.Communication.WebServices.ServiceCenter.Client;

using BridaNia.clToInt;
using BridaNia.ObjectKeys;

using BridaNia.RuntimeCommon;

namespace BridaNia.Communication.ServiceCenter
{
    internal partial class ServiceCenter : WebServiceBase<ServiceStudioSoapClient, ServiceStudioSoap>, IServiceCenter
    {
        #region Metrics
        /// <summary>
        /// Month and week ids go through ToIntegerArray before sending, and the server's
        /// ListResults array is wrapped in a Vector.
        /// </summary>
        public Vector<Integer> MetricsSynchronized(int[] months, int[] weeks)
        {
            Integer[] existentHashes = this.UseConnection(hu => hu.Metrics_SynchronizedAsync(ToIntegerArray(months), ToIntegerArray(weeks))).Body.ListResults;
            return new Vector<Integer>(existentHashes);
        }

        /// <summary>
        /// The metrics text is the return value, and the month and week id lists from the same
        /// response come back as out values.
        /// </summary>
        public string Metrics_Fetch(out Integer[] months, out Integer[] weeks)
        {
            Metrics_FetchResponseBody response = this.UseConnection(hu => hu.Metrics_FetchAsync()).Body;
            months = response.ListMonthIDs;
            weeks = response.ListWeekIDs;
            return response.Metrics;
        }
        #endregion

        #region Identity

        /// <summary>
        /// The whole response, not only its Body, goes to AuthProviderExtensions.FromXmlArray,
        /// which builds the provider list.
        /// </summary>
        public List<AuthProvider> GetUserProviders(string version, string keyHash, string providerID)
        {
            GetUserProvidersResponse response = this.UseConnection(hu => hu.GetUserProvidersAsync(version, keyHash, providerID));
            return AuthProviderExtensions.FromXmlArray(response);
        }

        #endregion // Identity

        #region Fragment HashSet


        //HashSet of Fragments
        public int GetHashset_Fragments(string hashset, string signature, string hub, int idDataHub, out string strHashset, out string statusCode, out string fragments, string selectedEspaces)
        {
            GetHashset_FragmentsResponseBody response = this.UseConnection(hu => hu.GetHashset_FragmentsAsync(hashset, signature, hub, idDataHub)).Body;
            strHashset = response.hashset;
            statusCode = response.statusCode;
            fragments = response.fragments;
            // The server's versionId is returned as an int through Convert.ToInt32, after the
            // hashset, status code and fragments are copied to the out parameters.
            return Convert.ToInt32(response.versionId);
        }

        // Similar to the above, but will fetch the "static" variant of the hashstrings
        public int GetHashset_FragmentsPTA(string hashset, string signature, string hub, int idDataHub, out string strHashset, out string statusCode, out string fragments, bool fetchStaticData, string selectedEspaces)
        {
            // Sends selectedEspaces together with the hashset, signature, hub and data hub id. The
            // response is unpacked the same way as in GetHashset_Fragments.
            GetHashset_FragmentsPTAResponseBody response = this.UseConnection(hu => hu.GetHashset_FragmentsPTAAsync(hashset, signature, hub, idDataHub, selectedEspaces)).Body;
            strHashset = response.hashset;
            statusCode = response.statusCode;
            fragments = response.fragments;
            return Convert.ToInt32(response.versionId);
        }
        #endregion // Fragment HashSet

        #region Publishing


        /// <summary>
        /// Turns a serialized HEMessage array string into an array, returning an empty array for
        /// the empty self-closing form and parsing elements one by one otherwise.
        /// </summary>
        private static HEMessage[] ArrayFromXMLString(string xmlErrors)
        {
            // Since the ServiceCenter does not return any XML header describing the class that is being deserialized,
            // the XMLSerializer class cannot handle array types of the inner XML elements very well and throws an
            // exception on deserialization.
            // The workaround was to remove the </ArrayOfHEMessage> and <ArrayOfHEMessage> elements manually until
            // the <HEMessage> entries are left.
            // <HEMessage></HEMessage>
            //   <HEMessage>...</HEMessage>
            //   <HEMessage>...</HEMessage>
            // </HEMessage>
            HEMessage[] messages;
            // Only this exact self-closing spelling counts as empty; any other form, such as one
            // without the space, goes through parsing. A null input throws NullReferenceException
            // here.
            if (xmlErrors.Equals("<ArrayOfHEMessage />"))
            {
                messages = new HEMessage[0];
            }
            else
            {
                // <HEMessage>...</HEMessage>
                // <HEMessage>...</HEMessage>
                // </HEMessage>
                xmlErrors = xmlErrors.Replace("<ArrayOfHEMessage>", "");
                // For
                // "<ArrayOfHEMessage><HEMessage>A</HEMessage><HEMessage>B</HEMessage></ArrayOfHEMessage>",
                // stripping leaves two sibling HEMessage elements with no single root.
                xmlErrors = xmlErrors.Replace("</ArrayOfHEMessage>", "");

                // <HEMessage></HEMessage>  --- duplicated tag
                // <HEMessage>...</HEMessage>
                // <HEMessage>...</HEMessage>
                // </HEMessage>
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(HEMessage));
                // Fragment conformance lets the reader accept several top-level elements now that
                // the wrapper is gone; the default document level would reject the second one.
                using (System.IO.StringReader stringReader = new System.IO.StringReader(xmlErrors))
                using (System.Xml.XmlReader xmlReader = System.Xml.XmlReader.Create(stringReader, new System.Xml.XmlReaderSettings { ConformanceLevel = System.Xml.ConformanceLevel.Fragment }))
                {
                    // The first element is read but never added to the result, so for the A/B
                    // example above only B is returned.
                    HEMessage firstDuplicatedTag = (HEMessage)xmlSerializer.Deserialize(xmlReader);
                    // <HEMessage>...</HEMessage>
                    // <HEMessage>...</HEMessage>
                    // </HEMessage>

                    List<HEMessage> osMessages = new List<HEMessage>();

                    HEMessage nextMessage;

                    // The loop ends when no further element remains or Deserialize returns null; each call moves the shared
                    // reader past the element it read.
                    while (xmlReader.MoveToContent() == System.Xml.XmlNodeType.Element && (nextMessage = (HEMessage)xmlSerializer.Deserialize(xmlReader)) != null)
                    {
                        osMessages.Add(nextMessage);
                    }

                    // If no element follows the first, the result is an empty array.
                    messages = osMessages.ToArray();
                }
            }
            return messages;
        }


        public HEMessage[] PublishPTA(string applicationName, string version, OMTSDK.Serialization.PhyDescriptor_FullApplicationUpdate applicationPhysicalDescriptor, byte[] applicationPackage, string loginKeyToken, bool abortPublish, out string errorMessage, out string errorCode)
        {
            // Sends the descriptor's XmlDef string rather than the descriptor object. The server's
            // messages are returned, and its error text and code go out separately.
            PublishPTAResponseBody response = this.UseConnection(hu => hu.PublishPTAAsync(applicationName, version, applicationPhysicalDescriptor.XmlDef, applicationPackage, loginKeyToken, abortPublish)).Body;
            errorMessage = response.errorMessage;
            errorCode = response.errorCode;
            return response.messages;
        }


        public HEMessage[] PublishPTA_TEMP(string applicationName, string version, OMTSDK.Serialization.PhyDescriptor_FullApplicationUpdate applicationPhysicalDescriptor, byte[] applicationPackage, string loginKeyToken, bool abortPublish, string hubEndpointVersion, out string errorMessage, out string errorCode)
        {
            // Same as PublishPTA, except that hubEndpointVersion is also passed to the
            // PublishPTA_TEMP operation.
            PublishPTA_TEMPResponseBody response = this.UseConnection(hu => hu.PublishPTA_TEMPAsync(applicationName, version, applicationPhysicalDescriptor.XmlDef, applicationPackage, loginKeyToken, abortPublish, hubEndpointVersion)).Body;
            errorMessage = response.errorMessage;
            errorCode = response.errorCode;
            return response.messages;
        }
        #endregion // Publishing

        #region Uploading

        public int Upload(string eSpaceName, string applicationNameRequester, byte[] espacePackage, int uploadedVersionID, string loginKeyToken, ObjectKey newAppKey, bool deprecateVersions, out int versionId, out HEMessage[] messages, out bool keyMismatch)
        {
            // The -1 here and the false below are placeholders; both are overwritten from the
            // response once the call returns. If the call throws, the method ends without a
            // result.
            int eSpaceId = -1;

            keyMismatch = false;

            //Default invoke
            UploadResponseBody response = this.UseConnection(hu => hu.UploadAsync(eSpaceName, applicationNameRequester, espacePackage, uploadedVersionID, loginKeyToken, newAppKey.DatabaseValue(), deprecateVersions)).Body;
            eSpaceId = response.eSpaceId;
            versionId = response.versionId;
            messages = response.messages;
            keyMismatch = response.existsWithDifferentKey;


            // Returns the module id sent by the server; the new version id, the messages and the
            // key mismatch flag have already been set as out values.
            return eSpaceId;
        }
        #endregion //Uploading
    }
}

/*
 * Wraps a generated SOAP client for a remote service and exposes its operations as synchronous
 * methods returning local types. Every operation goes through the inherited MakeCall, which takes
 * a method name, an async lambda that invokes the client, and a selector that picks the result out
 * of the response. Operations that return several values capture them into locals inside the
 * selector and copy them to out parameters after MakeCall returns, because a lambda cannot assign
 * an out parameter. The method name passed to MakeCall also drives the timeout choice in
 * GetReceiveAndSendTimeoutForMethod, and CreateClient fixes how server certificates are checked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel.Security;
using System.Text;
using System.Threading;
using BridaNia.Communication.Identity;
using BridaNia.Communication.WebServices;
using BridaNia.Communication.WebServices.ServiceCenter.Client;
using BridaNia.RuntimeCommon;
using Integer = BridaNia.Communication.WebServices.ServiceCenter.Client.Integer;
using HEMessage = BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage;

namespace BridaNia.Communication.ServiceCenter
{
    internal partial class ServiceCenter : WebServiceBase<ServiceStudioSoapClient, ServiceStudioSoap>, IServiceCenter, IDisposable
    {
        /// <summary>
        /// Fills textStringDictionary with the field texts of the record whose Tag equals
        /// versionString, keyed by field position, so fields "a","b" become {0:"a",1:"b"}. The scan
        /// does not stop at the first hit, so if several records share the tag the last one wins.
        /// It throws InvalidOperationException when no record matches. Dictionary.Add throws if the
        /// dictionary already holds one of the indexes.
        /// </summary>
        void fillMessagesDictionary(AbstractRecord[] error, string versionString, Dictionary<int, string> textStringDictionary)
        {
            while (true)
            {
                AbstractRecord[] records = error;
                AbstractRecord matchingRecord = null;

                for (int j = 0; j < records.Length; j++)
                {
                    if (records[j].Tag == versionString)
                    {
                        matchingRecord = records[j];
                    }
                }

                // Reached only when no record carries the tag; nothing has been added to the
                // dictionary yet at this point.
                if (matchingRecord == null)
                    throw new InvalidOperationException();

                AbstractField[] array2 = matchingRecord.Fields;
                int target_index = 0;
                while (target_index < array2.Length)
                {
                    textStringDictionary.Add(target_index, array2[target_index].Text);
                    target_index++;
                }

                break;
            }
        }

        public ServiceCenter(ServerCommunicationsDefaultBehaviours defaults, HostInfo hostInfo, bool useHttps, bool allowUntrustedCertificates) : base(defaults, hostInfo, useHttps, allowUntrustedCertificates)
        { }

        /// <summary>
        /// Builds a separate instance from the same defaults, host, scheme and certificate setting,
        /// so the copy shares no client state with this one.
        /// </summary>
        public IServiceCenter Clone() => new ServiceCenter(Defaults, HostInfo, UseHttps, AllowUntrustedCertificates);
        /// <summary>
        /// {0} is filled with the scheme (http or https, as discovered) and {1} with the host.
        /// </summary>
        protected override string GetAddressTemplate() => ServiceCenterBase.SC_WEB_SERVICE_NAME;

        /// <summary>
        /// Server certificates are checked by SelfSignedCertificatesValidator instead of the
        /// default chain validation, and AllowUntrustedCertificates is passed to it to decide what
        /// it accepts.
        /// </summary>
        protected override ServiceStudioSoapClient CreateClient() => new ServiceStudioSoapClient(GetDefaultHttpBinding(OSWebServices.DefaultClientBindingName), GetDefaultEndpointAddress())
        {
            ClientCredentials =
            {
                ServiceCertificate =
                {
                    SslCertificateAuthentication = new System.ServiceModel.Security.X509ServiceCertificateAuthentication
                    {
                        CertificateValidationMode = X509CertificateValidationMode.Custom,
                        CustomCertificateValidator = new SelfSignedCertificatesValidator(AllowUntrustedCertificates)
                    }
                }
            }
        };

        /// <summary>
        /// Publishing, bulk and fragment-upload operations get the configured long timeout. Every
        /// other name falls through to the base class value.
        /// </summary>
        protected sealed override int GetReceiveAndSendTimeoutForMethod(string methodName)
        {
            var longReceiveTimeoutMethods = new[]{
                    OSWebServices.ServiceCenterMethods.DoPublishESpace,
                    OSWebServices.ServiceCenterMethods.DoPublishESpaceAndGetInfo,
                    OSWebServices.ServiceCenterMethods.PublishESpacePerVersion,
                    OSWebServices.ServiceCenterMethods.DoPublishESpacePerVersion,
                    OSWebServices.ServiceCenterMethods.GetElementsToPublishPerVersion,
                    OSWebServices.ServiceCenterMethods.Publish,
                    OSWebServices.ServiceCenterMethods.DoPublish,
                    OSWebServices.ServiceCenterMethods.DoPublishAndGetModules,
                    OSWebServices.ServiceCenterMethods.PublishAndGetModules,
                    OSWebServices.ServiceCenterMethods.DoPublishAndGetESpace,
                    OSWebServices.ServiceCenterMethods.PublishAndGetESpace,
                    OSWebServices.ServiceCenterMethods.DoPublishESpacePerVersionAndGetInfo,
                    OSWebServices.ServiceCenterMethods.PublishESpacePerVersionAndGetInfo,
                    OSWebServices.ServiceCenterMethods.GetElementsToPublish,
                    OSWebServices.ServiceCenterMethods.GetElementsToPublishAndGetInfo,
                    OSWebServices.ServiceCenterMethods.SendFragments,
                    OSWebServices.ServiceCenterMethods.DoPublishExtensionVersion,
                    OSWebServices.ServiceCenterMethods.PublishExtensionVersion,
                    OSWebServices.ServiceCenterMethods.PublishBulk,
                    OSWebServices.ServiceCenterMethods.PublishBulkInfo,
                    OSWebServices.ServiceCenterMethods.SendFragmentsBulkInfo,
                    OSWebServices.ServiceCenterMethods.GetElementsToPublishBulk
                };

            // Contains uses default string equality, which is exact and case-sensitive. For
            // example, the DoPublish name gets ServerCommunicationLongTimeoutInSeconds, while the
            // GetESpaceId name gets the base value.
            return longReceiveTimeoutMethods.Contains(methodName) ? Defaults.ServerCommunicationLongTimeoutInSeconds : base.GetReceiveAndSendTimeoutForMethod(methodName);
        }

        /// <summary>
        /// Returns the id field of the response as is. The last argument is default, where other
        /// calls pass a cancellation token.
        /// </summary>
        public int GetESpaceId(string username, string password, string eSpaceKey)
            => MakeCall(
                OSWebServices.ServiceCenterMethods.GetESpaceId,
                async client => await client.GetEspaceIdAsync(username, password, eSpaceKey),
                response => response.GetEspaceIdResult, default);

        /// <summary>
        /// The selector runs inside MakeCall and writes the extra response fields into these
        /// locals. They are copied to the out parameters only after the call returns, so the outs
        /// keep these initial values if the selector never runs.
        /// </summary>
        public byte[] DownloadByName(string username, string password, int versionId, string eSpaceName, CancellationToken cancellationToken, out DateTime uploadDate, out String uploadUser, out Boolean isPublishedVersion, out IMessage message, out Boolean success)
        {
            var isPublishedVersionTmp = false;
            var successTmp = false;
            DateTime uploadDateTmp = default;
            string uploadUserTmp = null;
            HEMessage messageTmp = null;
            var ret = MakeCall(
                OSWebServices.ServiceCenterMethods.DownloadByName,
                async client => await client.DownloadByNameAsync(username, password, versionId, eSpaceName),
                response => { uploadDateTmp = response.Body.uploadDate; uploadUserTmp = response.Body.uploadUser; isPublishedVersionTmp = response.Body.isPublishedVersion; successTmp = response.Body.success; messageTmp = response.Body.message; return response.Body.eSpace; },
                cancellationToken);
            uploadDate = uploadDateTmp; uploadUser = uploadUserTmp; isPublishedVersion = isPublishedVersionTmp; success = successTmp;
            // The server message is converted with the host info only when the response carried
            // one; otherwise the caller gets null.
            message = messageTmp is null ? null : messageTmp.ToMessage(HostInfo);
            return ret;
        }

        /// <summary>
        /// The client method takes the key before the version id, the reverse of this method's own
        /// parameter order, so the two must not be swapped when this is edited.
        /// </summary>
        public byte[] DownloadExtension(string username, string password, int versionId, string extensionKey)
            => MakeCall(
                OSWebServices.ServiceCenterMethods.DownloadExtension,
                async client => await client.DownloadExtensionAsync(username, password, extensionKey, versionId),
                response => response.DownloadExtensionResult, default);

        /// <summary>
        /// Same pattern as DownloadByName, but success is read from DownloadResult and the payload
        /// from the archive field.
        /// </summary>
        public byte[] Download(string username, string password, int versionId, string eSpaceKey, CancellationToken cancellationToken, out DateTime uploadDate, out String uploadUser, out Boolean isPublishedVersion, out IMessage message, out Boolean success)
        {
            var isPublishedVersionTmp = false;
            var successTmp = false;
            DateTime uploadDateTmp = default;
            string uploadUserTmp = null;
            HEMessage messageTmp = null;
            var ret = MakeCall(
                OSWebServices.ServiceCenterMethods.Download,
                async client => await client.DownloadAsync(username, password, versionId, eSpaceKey),
                response => { uploadDateTmp = response.Body.uploadDate; uploadUserTmp = response.Body.uploadUser; isPublishedVersionTmp = response.Body.isPublishedVersion; successTmp = response.Body.DownloadResult; messageTmp = response.Body.message; return response.Body.archive; },
                cancellationToken);
            uploadDate = uploadDateTmp; uploadUser = uploadUserTmp; isPublishedVersion = isPublishedVersionTmp; success = successTmp;
            message = messageTmp is null ? null : messageTmp.ToMessage(HostInfo);
            return ret;
        }

        /// <summary>
        /// Same out-parameter pattern as the other downloads, keyed by a general hash instead of a
        /// version id. The selector never assigns messageTmp, so message here comes from its
        /// initial value.
        /// </summary>
        public byte[] DownloadESpaceBasedOnVersion(string username, string password, string eSpaceKey, string generalHash, CancellationToken cancellationToken, out DateTime uploadDate, out String uploadUser, out Boolean isPublishedVersion, out IMessage message, out Boolean success)
        {
            var isPublishedVersionTmp = false;
            var successTmp = false;
            DateTime uploadDateTmp = default;
            string uploadUserTmp = null;
            HEMessage messageTmp = null;
            var ret = MakeCall(
                OSWebServices.ServiceCenterMethods.DownloadESpaceBasedOnVersion,
                async client => await client.DownloadESpaceBasedOnVersionAsync(username, password, eSpaceKey, generalHash),
                response => { uploadDateTmp = response.Body.uploadDate; uploadUserTmp = response.Body.uploadUser; isPublishedVersionTmp = response.Body.isPublishedVersion; successTmp = response.Body.success; return response.Body.eSpace; },
                cancellationToken);
            uploadDate = uploadDateTmp; uploadUser = uploadUserTmp; isPublishedVersion = isPublishedVersionTmp; success = successTmp;
            message = messageTmp is null ? null : messageTmp.ToMessage(HostInfo);
            return ret;
        }

        /// <summary>
        /// Each tenant from the response is converted with ToTenantInfo. If the response's tenants
        /// array is null, Select throws ArgumentNullException.
        /// </summary>
        public TenantInfo[] EspaceTenants(string username, string password, string eSpaceKey) =>
            MakeCall(
                OSWebServices.ServiceCenterMethods.EspaceTenants,
                async client => await client.EspaceTenantsAsync(username, password, eSpaceKey),
                response => response.tenants).Select(tenant => tenant.ToTenantInfo()).ToArray();

        /// <summary>
        /// A null targetPTA selects the plain operation; any other value, including an empty
        /// string, selects the PTA variant and passes targetPTA along.
        /// </summary>
        public AssemblyInfo GetAssemblyInfo(string username, string password, string eSpaceKey, string consumerName, bool inPTA, string targetPTA)
        {
            Assembly callResult;
            if (targetPTA is null)
            {
                callResult = MakeCall(
                    OSWebServices.ServiceCenterMethods.GetAssemblyInfo,
                    async client => await client.GetAssemblyInfoAsync(username,
                        password,
                        eSpaceKey,
                        consumerName,
                        inPTA),
                    response => response.info);
            }
            else
            {
                callResult = MakeCall(
                    OSWebServices.ServiceCenterMethods.GetAssemblyInfoPTA,
                    async client => await client.GetAssemblyInfoPTAAsync(username,
                        password,
                        eSpaceKey,
                        consumerName,
                        inPTA,
                        targetPTA),
                    response => response.GetAssemblyInfoPTAResult);
            }

            // An Id of 0 means no assembly and yields null. Any exception, whether from a null
            // result or from ToAssemblyInfo, is swallowed and turned into AssemblyInfo.Invalid
            // rather than passed to the caller.
            try
            {
                return callResult.Id == default(int) ? null : callResult.ToAssemblyInfo();
            }
            catch
            {
                return AssemblyInfo.Invalid;
            }
        }

        /// <summary>
        /// The token is passed to MakeCall. If it was cancelled, or if the server returned no list,
        /// the result is replaced by an empty array, so callers always get an array and never null.
        /// </summary>
        public BasicESpaceInfo[] GetPossibleEntryESpaces(string username, string password, string eSpaceKey, CancellationToken cancellationToken = default)
        {
            var entryESpaces = MakeCall(
                    OSWebServices.ServiceCenterMethods.GetPossibleEntryESpaces,
                    async client => await client.GetPossibleEntryESpacesAsync(
                        username,
                        password,
                        eSpaceKey),
                    response => response.consumers, cancellationToken);

            if (cancellationToken.IsCancellationRequested || entryESpaces == null)
                entryESpaces = Array.Empty<EspaceIdNameAndKey>();

            return entryESpaces.ToBasicESpaceInfos();
        }

        /// <summary>
        /// Unlike GetPossibleEntryESpaces, there is no fallback here, so a null consumer list goes
        /// straight to ToBasicESpaceInfos.
        /// </summary>
        public BasicESpaceInfo[] GetConsumers(string username, string password, string producerESpaceKey,
            string referenceableElementKey)
            => MakeCall(
                OSWebServices.ServiceCenterMethods.GetConsumers,
                async client => await client.GetConsumersAsync(username, password,
                    producerESpaceKey, referenceableElementKey),
                response => response.consumersList).ToBasicESpaceInfos();

        /// <summary>
        /// Chooses between the plain and PTA operations on whether targetPTA is null, just as
        /// GetAssemblyInfo does. Both paths map every entry point with ToEntryPointInfo.
        /// </summary>
        public EntryPointInfo[] GetEntryPoints(string username, string password, string eSpaceKey, bool inPTA, string targetPTA)
        {
            if (targetPTA is null)
            {
                return MakeCall(
                        OSWebServices.ServiceCenterMethods.GetEntryPoints,
                        async client => await client.GetEntryPointsAsync(username,
                            password,
                            eSpaceKey,
                            inPTA),
                        response => response.entryPoints)
                    .Select(entryPoint => entryPoint.ToEntryPointInfo()).ToArray();
            }

            return MakeCall(
                    OSWebServices.ServiceCenterMethods.GetEntryPointsPTA,
                    async client => await client.GetEntryPointsPTAAsync(username,
                        password,
                        eSpaceKey,
                        inPTA,
                        targetPTA),
                    response => response.GetEntryPointsPTAResult)
                .Select(entryPoint => entryPoint.ToEntryPointInfo()).ToArray();
        }

        /// <summary>
        /// The return value is the hashset, and versionId receives MakeCall's own result.
        /// statusCode and fragments are copied out of the locals the selector filled, so they stay
        /// null if the selector did not run.
        /// </summary>
        public string GetHashsetFragments(string username, string password, string eSpaceKey, int lastVersionId, string targetPTA, out string versionId, out string statusCode, out string fragments)
        {
            string resultTmp = null;
            string statusCodeTmp = null;
            string fragmentsTmp = null;
            if (targetPTA is null)
            {
                // MakeCall returns the response's versionId directly into the out parameter, while
                // the other three fields go through locals.
                versionId = MakeCall(
                 OSWebServices.ServiceCenterMethods.GetHashsetFragments,
                 async client => await client.GetHashset_FragmentsAsync(username, password, eSpaceKey, lastVersionId),
                 response => { resultTmp = response.Body.hashset; statusCodeTmp = response.Body.statusCode; fragmentsTmp = response.Body.fragments; return response.Body.versionId; });
            }
            else
            {
                versionId = MakeCall(
                 OSWebServices.ServiceCenterMethods.GetHashsetFragmentsPTA,
                 async client => await client.GetHashset_FragmentsPTAAsync(username, password, eSpaceKey, lastVersionId, targetPTA),
                 response => { resultTmp = response.Body.hashset; statusCodeTmp = response.Body.statusCode; fragmentsTmp = response.Body.fragments; return response.Body.versionId; });
            }

            statusCode = statusCodeTmp;
            fragments = fragmentsTmp;
            return resultTmp;
        }

        /// <summary>
        /// Takes no credentials. The return value is the installation kind, and the database kind
        /// and application server type are passed back through out parameters.
        /// </summary>
        public string GetInstallationKind(out string databaseKind, out string applicationServerType)
        {
            string databaseKindTmp = null;
            string applicationServerTypeTmp = null;
            var ret = MakeCall(
                   OSWebServices.ServiceCenterMethods.GetInstallationKind,
                   async client => await client.GetInstallationKindAsync(), response => {
                       databaseKindTmp = response.Body.DatabaseKind;

                       applicationServerTypeTmp = response.Body.ApplicationServerType;
                       return response.Body.InstallationKind;
                   });
            databaseKind = databaseKindTmp;
            applicationServerType = applicationServerTypeTmp;
            return ret;
        }

        /// <summary>
        /// Turns the returned name/value pairs into a dictionary keyed by propertyName.
        /// ToDictionary throws if two properties share a name, and throws if the array is null.
        /// </summary>
        public IDictionary<string, string> GetPropertiesForHandshake()
            => MakeCall(OSWebServices.ServiceCenterMethods.GetPropertiesForHandshake, async client => await client.GetPropertiesForHandshakeAsync(), response => response.properties).ToDictionary(property => property.propertyName, property => property.propertyValue);

        /// <summary>
        /// Same mapping as GetPropertiesForHandshake, with the same duplicate-name rule, but this
        /// call needs credentials.
        /// </summary>
        public IDictionary<string, string> GetProperties(string username, string password) =>
            MakeCall(OSWebServices.ServiceCenterMethods.GetProperties, async client => await client.GetPropertiesAsync(username, password), response => response.GetPropertiesResult).ToDictionary(property => property.propertyName, property => property.propertyValue);

        /// <summary>
        /// Wraps each int in the client's Integer type, so [3, 5] becomes two Integer objects whose
        /// IntegerMember values are 3 and 5, in order.
        /// </summary>
        private static BridaNia.Communication.WebServices.ServiceCenter.Client.Integer[] ConvertToClientVersions(int[] versions) => versions.Select(version => new BridaNia.Communication.WebServices.ServiceCenter.Client.Integer { IntegerMember = version }).ToArray();
        /// <summary>
        /// Inverse of ConvertToClientVersions: it unwraps IntegerMember from each element and keeps
        /// the order.
        /// </summary>
        private static int[] ConvertToServerArray(BridaNia.Communication.WebServices.ServiceCenter.Client.Integer[] versions) => versions.Select(version => version.IntegerMember).ToArray();
    }
}

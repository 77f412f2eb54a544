using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BridaNia.Communication.ServiceCenter;
using BridaNia.Communication.WebServices;
using BridaNia.Communication.WebServices.ServiceCenter.Client;
using BridaNia.Communication.WebServices.ServiceCenter;
using static BridaNia.Communication.Utils.CommonWCCLogic;
using static BridaNia.Communication.Utils.GeneralTypeConversion;
using static BridaNia.Communication.Utils.VersionInfoConversion;
using static BridaNia.Communication.Utils.EspaceInfoConversion;
using static BridaNia.Communication.Utils.ConflictValidationResultConversion;
using static BridaNia.Communication.Utils.HEMessageConversion;
using static BridaNia.Communication.Utils.PublishResultConversion;
using static BridaNia.Communication.Utils.ModuleInfoConversion;
using static BridaNia.Communication.Utils.PersonalAreaInfoConversion;

using VersionInfo = BridaNia.Communication.WebServices.ServiceCenter.Client.VersionInfo;
using Text = BridaNia.Communication.WebServices.ServiceCenter.Client.Text;

namespace BridaNia.Communication.ServiceCenter {
    internal partial class ServiceCenterService : WebServiceBase<ServiceStudioSoapClient, ServiceStudioSoap>, IServiceCenter {
        /// <summary>
        /// Returns an empty dictionary, never null, when the server sends no hashes. The two
        /// database hashes come back as out values alongside the per-entity map, keyed by module
        /// and entity key pair.
        /// </summary>
        public IDictionary<ModuleKeyAndEntityKeyPair, string> GetHighlightingHashesForEntities(string username, string password, IEnumerable<string> moduleKeysForEntities, out string highlightingHashForCurrentDatabase, out string highlightingHashForANSIDB) {
            string hashForCurrentDatabase = string.Empty;
            string hashForANSIDB = string.Empty;

            // Out parameters cannot be assigned inside a lambda, so the response values go to
            // locals that start as empty strings and are copied out after the call.
            var highlightedHashes = MakeCall(
                           nameof(ServiceStudioSoapClient.GetHighlightingHashesForEntities),
                           (client) => client.GetHighlightingHashesForEntitiesAsync(username, password, moduleKeysForEntities.ToList()),
                           (response) => {
                               hashForCurrentDatabase = response.Body.highlightingHashForCurrentDatabase;
                               hashForANSIDB = response.Body.highlightingHashForANSIDB;
                               return response.Body.GetHighlightingHashesForEntitiesResult;
                           }
                        );

            highlightingHashForCurrentDatabase = hashForCurrentDatabase;
            highlightingHashForANSIDB = hashForANSIDB;

            // ToDictionary throws if the server returns the same module and entity key pair twice.
            return highlightedHashes == null
                    ? new Dictionary<ModuleKeyAndEntityKeyPair, string>()
                    : highlightedHashes.ToDictionary(
                                dict => new ModuleKeyAndEntityKeyPair(dict.ModuleKey, dict.EntityKey),
                                dict => dict.Hash
                            );
        }

        /// <summary>
        /// Polls once and returns; completed is false until the server reports the publish of
        /// versionId finished, so callers loop on it and read the messages each time.
        /// </summary>
        public IMessage[] CheckPublishAsync(string username, string password, int versionId, out bool completed) {
            bool outCompleted = false;

            // The out flag is filled inside the response callback, which the compiler cannot treat
            // as definitely assigning the parameter, so it is staged in a local and copied out
            // after the call.
            HEMessage[] heMessagesPublish = MakeCall(
                nameof(ServiceStudioSoapClient.CheckPublishAsync),
                client => client.CheckPublishAsyncAsync(username, password, versionId),
                response => {
                    outCompleted = response.Body.completed;
                    return response.Body.CheckPublishAsyncResult;
                }
            );

            completed = outCompleted;
            return heMessagesPublish.ConvertToMessageArray(HostInfo);
        }

        public PublishResult Start1CP(string username, string password, ModuleVersion moduleVersion, PublishOptions options) {
            return new PublishResult(MakeCall(
                nameof(ServiceStudioSoapClient.Start1CP),
                (client) => client.Start1CPAsync(username, password, options.ToServiceContract(), moduleVersion.ToServiceContract(null)),
                (response) => response.Body.Start1CPResult
            ), HostInfo);
        }

        /// <summary>
        /// catalogId is the call's direct result; the version comparison, fragments and publish id
        /// ride along as out values from the same response.
        /// </summary>
        public void CheckPublishedVersion(string username, string password, bool catalogIdNeeded, bool conflictCheckNeeded, string eSpaceKey, int lastSolvedConflictVersion, byte[] versionHistory, out int catalogId, out IPublishVersionComparison versionComparison, out string fragments, out string publishId) {
            VersionInfo versionInfo = null;
            string fragmentsInner = null;
            string publishIdInner = null;

            catalogId = MakeCall(
                            nameof(ServiceStudioSoapClient.CheckPublishedVersion),
                            (client) => client.CheckPublishedVersionAsync(username, password, catalogIdNeeded, conflictCheckNeeded, eSpaceKey, lastSolvedConflictVersion, conflictCheckNeeded ? versionHistory : null, null),
                            (response) => {
                                versionInfo = response.Body.versionInfo;
                                fragmentsInner = response.Body.fragments;
                                publishIdInner = response.Body.publishId;
                                return response.Body.CheckPublishedVersionResult;
                            }
                        );

            // Built even when the response had no versionInfo, in which case it wraps null.
            versionComparison = new PublishVersionComparison(versionInfo);
            fragments = fragmentsInner;
            publishId = publishIdInner;
        }

        /// <summary>
        /// Same as CheckPublishedVersion, with the pending application key also sent to the server.
        /// </summary>
        public void CheckPublishedVersionForIsolated(string username, string password, bool catalogIdNeeded, bool conflictCheckNeeded, string eSpaceKey, string pendingApplicationKey, int lastSolvedConflictVersion, byte[] versionHistory, out int catalogId, out IPublishVersionComparison versionComparison, out string fragments, out string publishId) {
            VersionInfo versionInfo = null;
            string fragmentsInner = null;
            string publishIdInner = null;

            catalogId = MakeCall(
                nameof(ServiceStudioSoapClient.CheckPublishedVersionForIsolated),
                (client) => client.CheckPublishedVersionForIsolatedAsync(username, password, catalogIdNeeded, conflictCheckNeeded, eSpaceKey, pendingApplicationKey, lastSolvedConflictVersion, conflictCheckNeeded ? versionHistory : null, null),
                (response) => {
                    versionInfo = response.Body.versionInfo;
                    fragmentsInner = response.Body.fragments;
                    publishIdInner = response.Body.publishId;
                    return response.Body.CheckPublishedVersionForIsolatedResult;
                }
            );

            versionComparison = new PublishVersionComparison(versionInfo);
            fragments = fragmentsInner;
            publishId = publishIdInner;
        }

        /// <summary>
        /// Unwraps Text elements into plain strings, in order; ev must not be null.
        /// </summary>
        private static string[] GetStringArray(Text[] ev) {
            return ev.Select(o => o.Value).ToArray();
        }

        /// <summary>
        /// Inverse of GetStringArray: wraps each string in a Text with the same Value.
        /// </summary>
        private static Text[] GetVersionElementArray(IEnumerable<string> ew) {
            return ew.Select(o => new Text { Value = o }).ToList().ToArray();
        }

        /// <summary>
        /// uploadDate and uploadUser are not read from the response, so they always come back as
        /// default(DateTime) and null.
        /// </summary>
        public byte[] DownloadFromPTA(string username, string password, int versionId, string eSpaceKey, string targetPTA,
                                    out DateTime uploadDate, out string uploadUser, out IMessage message, out bool success) {
            DateTime uploadDateInner = default(DateTime);
            string uploadUserInner = null;
            bool successInner = false;
            HEMessage[] messages = null;

            var result = MakeCall(
                    nameof(ServiceStudioSoapClient.DownloadPTA),
                    (client) => client.DownloadPTAAsync(username, password, versionId, eSpaceKey, targetPTA),
                    (response) => {
                        successInner = response.Body.success;
                        messages = response.Body.messages;
                        return response.Body.DownloadPTAResult;
                    }
                );

            uploadDate = uploadDateInner;
            uploadUser = uploadUserInner;
            success = successInner;
            // Only the messages array is converted; success carries whether the download worked.
            message = messages.ConvertToMessage(HostInfo);

            return result;
        }


        /// <summary>
        /// Lists the versions of one module held in the given personal area.
        /// </summary>
        public ModuleInfo[] ListVersionsInPTA(string username, string password, string eSpaceKey, string targetPTA) {
            return MakeCall(
                    nameof(ServiceStudioSoapClient.ListVersionsInPTA),
                    (client) => client.ListVersionsInPTAAsync(username, password, eSpaceKey, targetPTA),
                    (response) => response.Body.ListVersionsInPTAResult
                ).ConvertToArrayInfo();
        }

        public ModuleInfo[] ListEspacesInPTA(string username, string password, string targetPTA) {
            return MakeCall(
                    nameof(ServiceStudioSoapClient.ListEspacesInPTA),
                    (client) => client.ListEspacesInPTAAsync(username, password, targetPTA),
                    (response) => response.Body.ListEspacesInPTAResult
                ).ConvertToArrayInfo();
        }

        public bool ExistsInPTA(string username, string password, string eSpaceKey, string targetPTA) {
            return MakeCall(
                    nameof(ServiceStudioSoapClient.ExistsInPTA),
                    (client) => client.ExistsInPTAAsync(username, password, eSpaceKey, targetPTA),
                    (response) => response.Body.ExistsInPTAResult
                );
        }

        /// <summary>
        /// The conversion is lazy, so each area is converted when the sequence is enumerated, and
        /// again on every further enumeration.
        /// </summary>
        public IEnumerable<PersonalAreaInfo> ListPersonalAreas(string username, string password) {
            return MakeCall(
                        nameof(ServiceStudioSoapClient.ListAreas),
                        (client) => client.ListAreasAsync(username, password),
                        (response) => response.Body.ListAreasResult
                    ).Select(area => area.ConvertToInfo());
        }

        /// <summary>
        /// The bool result and responseText come from the same response; responseText is null if
        /// the response leaves it unset.
        /// </summary>
        public bool DeleteProductLicense(string username, string password, string product_Id, out string responseText) {
            string responseTextInner = null;

            var res = MakeCall(
                        nameof(ServiceStudioSoapClient.DeleteProductLicense),
                        (client) => client.DeleteProductLicenseAsync(username, password, product_Id),
                        (response) => {
                            responseTextInner = response.Body.responseText;
                            return response.Body.DeleteProductLicenseResult;
                        }
                    );

            responseText = responseTextInner;

            return res;
        }

        /// <summary>
        /// Sends the raw license file bytes as given; the server's reply text comes back through
        /// responseText.
        /// </summary>
        public bool UploadProductLicense(string username, string password, byte[] fileContent, out string responseText) {
            string responseTextInner = null;

            var res = MakeCall(
                        nameof(ServiceStudioSoapClient.UploadProductLicense),
                        (client) => client.UploadProductLicenseAsync(username, password, fileContent),
                        (response) => {
                            responseTextInner = response.Body.responseText;
                            return response.Body.UploadProductLicenseResult;
                        }
                    );

            responseText = responseTextInner;

            return res;
        }
    }
}

/*
 * Wraps remote service center operations behind IServiceCenter, each method passing MakeCall an
 * operation name, a lambda that starts the async client call and a lambda that picks values out of
 * the response. When an operation yields several values, the response lambda stores the extras in
 * locals, which are copied to out parameters after MakeCall returns, because C# lambdas cannot
 * assign out parameters. Service contract types are then turned into the program's own types, such
 * as messages, module infos, publish results and dictionaries keyed by module and entity keys,
 * often with HostInfo passed along.
 */
using System;
using BridaNia.ObjectKeys;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using BridaNia.Communication.ServiceCenter;
using BridaNia.Communication.WebServices;
using BridaNia.Communication.WebServices.ServiceCenter.Client;
using BridaNia.Communication.WebServices.ServiceCenter;

using VersionInfo = BridaNia.Communication.WebServices.ServiceCenter.Client.VersionComparison;
using HEMessage = BridaNia.Communication.WebServices.ServiceCenter.Client.HEMessage;
using Text = BridaNia.Communication.WebServices.ServiceCenter.Client.Text;

namespace BridaNia.Communication.ServiceCenter {
    internal partial class ServiceCenter : WebServiceBase<ServiceStudioSoapClient, ServiceStudioSoap>, IServiceCenter {
        /// <summary>
        /// Sends the module keys as Text elements and returns one highlighting hash per entity,
        /// while the two database-wide hashes come back through out parameters.
        /// </summary>
        public IDictionary<ModuleKeyAndEntityKeyPair, string> GetHighlightingHashesForEntities(string username, string password, IEnumerable<string> moduleKeysForEntities, out string highlightingHashForCurrentDatabase, out string highlightingHashForANSIDB) {
            // Starting from empty strings means the out parameters get empty strings rather than
            // null if the response lambda never assigns them.
            string hashForCurrentDatabase = string.Empty;
            string hashForANSIDB = string.Empty;

            var highlightedHashes = MakeCall(
                           "GetHighlightingHashesForEntities",
                           (client) => client.GetHighlightingHashesForEntitiesAsync(username, password, GetVersionElementArray(moduleKeysForEntities)),
                           (response) => {
                               hashForCurrentDatabase = response.Body.HighlightingHashForCurrentDatabase;
                               hashForANSIDB = response.Body.HighlightingHashForANSIDB;
                               return response.Body.HighlightingHashesForEntities;
                           }
                        );

            highlightingHashForCurrentDatabase = hashForCurrentDatabase;
            highlightingHashForANSIDB = hashForANSIDB;

            // A null list from the service gives an empty dictionary; otherwise both key strings
            // of each entry go through ObjectKey.Parse, and ToDictionary throws if two entries
            // parse to the same module and entity pair.
            return highlightedHashes == null
                    ? new Dictionary<ModuleKeyAndEntityKeyPair, string>()
                    : highlightedHashes.ToDictionary(
                                dict => new ModuleKeyAndEntityKeyPair(ObjectKey.Parse(dict.ModuleKey), ObjectKey.Parse(dict.EntityKey)),
                                dict => dict.HighlightingHash
                            );
        }

        /// <summary>
        /// Asks for the state of the publish of versionId; completed reports whether it has
        /// finished, and the returned messages are converted with HostInfo.
        /// </summary>
        public IMessage[] CheckPublishAsync(string username, string password, int versionId, out bool completed) {
            bool outCompleted = false;

            HEMessage[] heMessagesPublish = MakeCall(
                "CheckPublishAsync",
                client => client.CheckPublishAsyncAsync(username, password, versionId),
                response => {
                    outCompleted = response.Body.completed;
                    return response.Body.messages;
                }
            );

            completed = outCompleted;
            return heMessagesPublish.ToMessages(HostInfo);
        }

        /// <summary>
        /// Converts the module version with ToServiceContract(null) and the options with
        /// ToWSPublishOptions, then wraps the raw Start1CP result in a PublishResult together with
        /// HostInfo.
        /// </summary>
        public PublishResult Start1CP(string username, string password, ModuleVersion moduleVersion, PublishOptions options) {
            return new PublishResult(MakeCall(
                "Start1CP",
                (client) => client.Start1CPAsync(username, password, moduleVersion.ToServiceContract(null), options.ToWSPublishOptions()),
                (response) => response.Start1CPResult
            ), HostInfo);
        }

        /// <summary>
        /// The catalog id is the call's direct result, and the version comparison, fragments and
        /// publish id are read from the same response body into locals.
        /// </summary>
        public void CheckPublishedVersion(string username, string password, bool catalogIdNeeded, bool conflictCheckNeeded, string eSpaceKey, int lastSolvedConflictVersion, byte[] versionHistory, out int catalogId, out IPublishVersionComparison versionComparison, out string fragments, out string publishId) {
            VersionInfo versionInfo = null;
            string fragmentsInner = null;
            string publishIdInner = null;

            catalogId = MakeCall(
                            "CheckPublishedVersion",
                            (client) => client.CheckPublishedVersionAsync(username, password, catalogIdNeeded, conflictCheckNeeded, eSpaceKey, lastSolvedConflictVersion, conflictCheckNeeded ? versionHistory : null),
                            (response) => {
                                versionInfo = response.Body.versionComparison;
                                fragmentsInner = response.Body.fragments;
                                publishIdInner = response.Body.PublishId;
                                return response.Body.CatalogId;
                            }
                        );

            // A PublishVersionComparison is built in every case, even when the response carried no
            // comparison and versionInfo is still null.
            versionComparison = new PublishVersionComparison(versionInfo);
            fragments = fragmentsInner;
            publishId = publishIdInner;
        }

        /// <summary>
        /// Works like CheckPublishedVersion but also passes pendingApplicationKey, again sending
        /// the version history only when conflictCheckNeeded is true.
        /// </summary>
        public void CheckPublishedVersionForIsolated(string username, string password, bool catalogIdNeeded, bool conflictCheckNeeded, string eSpaceKey, string pendingApplicationKey, int lastSolvedConflictVersion, byte[] versionHistory, out int catalogId, out IPublishVersionComparison versionComparison, out string fragments, out string publishId) {
            VersionInfo versionInfo = null;
            string fragmentsInner = null;
            string publishIdInner = null;

            catalogId = MakeCall(
                "CheckPublishedVersionForIsolated",
                (client) => client.CheckPublishedVersionForIsolatedAsync(username, password, catalogIdNeeded, conflictCheckNeeded, eSpaceKey, pendingApplicationKey, lastSolvedConflictVersion, conflictCheckNeeded ? versionHistory : null),
                (response) => {
                    versionInfo = response.Body.versionComparison;
                    fragmentsInner = response.Body.fragments;
                    publishIdInner = response.Body.PublishId;
                    return response.Body.CatalogId;
                }
            );

            versionComparison = new PublishVersionComparison(versionInfo);
            fragments = fragmentsInner;
            publishId = publishIdInner;
        }

        /// <summary>
        /// Unwraps each Text element into its TextMember string, in the original order.
        /// </summary>
        private static string[] GetStringArray(Text[] ev) {
            return ev.Select(o => o.TextMember).ToArray();
        }

        /// <summary>
        /// Wraps each string in a Text element so the key list matches the service contract's array
        /// type.
        /// </summary>
        private static Text[] GetVersionElementArray(IEnumerable<string> ew) {
            return ew.Select(o => new Text { TextMember = o }).ToList().ToArray();
        }

        /// <summary>
        /// Returns the downloaded bytes for versionId of the given eSpace from targetPTA, with the
        /// success flag and messages taken from the same response.
        /// </summary>
        public byte[] DownloadFromPTA(string username, string password, int versionId, string eSpaceKey, string targetPTA,
                                    out DateTime uploadDate, out string uploadUser, out IMessage message, out bool success) {
            // These locals hold defaults until the response lambda runs, and whatever they hold
            // afterwards is what the out parameters receive.
            DateTime uploadDateInner = default(DateTime);
            string uploadUserInner = null;
            bool successInner = false;
            HEMessage[] messages = null;

            var result = MakeCall(
                    "DownloadPTA",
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
            // Only the first returned message is converted; a null or empty message array yields a
            // null message.
            message = messages?.FirstOrDefault()?.ToMessage(HostInfo);

            return result;
        }


        /// <summary>
        /// Lists the versions of one eSpace held in targetPTA, converted to ModuleInfo through
        /// ToModuleInfos.
        /// </summary>
        public ModuleInfo[] ListVersionsInPTA(string username, string password, string eSpaceKey, string targetPTA) {
            return MakeCall(
                    "ListVersionsInPTA",
                    (client) => client.ListVersionsInPTAAsync(username, password, eSpaceKey, targetPTA),
                    (response) => response.eSpaceVersions
                ).ToModuleInfos();
        }

        /// <summary>
        /// Lists the eSpaces held in targetPTA, converted the same way as the version list.
        /// </summary>
        public ModuleInfo[] ListEspacesInPTA(string username, string password, string targetPTA) {
            return MakeCall(
                    "ListEspacesInPTA",
                    (client) => client.ListEspacesInPTAAsync(username, password, targetPTA),
                    (response) => response.ListEspacesInPTAResult
                ).ToModuleInfos();
        }

        /// <summary>
        /// Returns the service's answer on whether the eSpace key is present in targetPTA.
        /// </summary>
        public bool ExistsInPTA(string username, string password, string eSpaceKey, string targetPTA) {
            return MakeCall(
                    "ExistsInPTA",
                    (client) => client.ExistsInPTAAsync(username, password, eSpaceKey, targetPTA),
                    (response) => response.ExistsInPTAResult
                );
        }

        /// <summary>
        /// The remote call runs right away, but the Select is deferred, so the PersonalAreaInfo
        /// objects are built only when the caller enumerates the result.
        /// </summary>
        public IEnumerable<PersonalAreaInfo> ListPersonalAreas(string username, string password) {
            return MakeCall(
                        "ListAreas",
                        (client) => client.ListAreasAsync(username, password),
                        (response) => response.ListAreasResult
                    ).Select(area => new PersonalAreaInfo { AreaName = area.Name, OwnerName = area.Username });
        }

        /// <summary>
        /// Returns the service's success flag for deleting the license with product_Id, and hands
        /// back the accompanying response text through an out parameter.
        /// </summary>
        public bool DeleteProductLicense(string username, string password, string product_Id, out string responseText) {
            string responseTextInner = null;

            var res = MakeCall(
                        "DeleteProductLicense",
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
        /// Sends the license file bytes as they are and returns the success flag, with the
        /// service's response text given back through an out parameter.
        /// </summary>
        public bool UploadProductLicense(string username, string password, byte[] fileContent, out string responseText) {
            string responseTextInner = null;

            var res = MakeCall(
                        "UploadProductLicense",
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

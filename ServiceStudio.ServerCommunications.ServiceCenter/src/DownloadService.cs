/*
 * Fetches module (eSpace) and application binaries from the server and wraps each reply in a
 * DownloadData. The two version-based DownloadESpace overloads pick a path by the
 * SoapWSRestMigrationDownloadFeature flag. On the REST path they first look the module up to
 * resolve the version and the published flag, then download the bytes. On the other path a single
 * authenticated ServiceCenterApi call returns the bytes and fills the remaining result fields
 * through out parameters. The hash-based overload and DownloadApplication use only the
 * ServiceCenterApi path, and every call uses the LoginInfo and ServerCommunications inherited from
 * ServiceCenterService.
 */
using BridaNia.Communication;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.ObjectKeys;
using BridaNia.FrameworkExtensions;
using ServiceStudio.ServerCommunications.API;
using System;
using System.Threading;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.Communication.Identity;

namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    public class DownloadService : ServiceCenterService, IDownloadService
    {
        public DownloadService(ServiceCenterCommunications serverCommunicationsBridge) : base(serverCommunicationsBridge) { }

        /// <summary>
        /// Finds the module by its key; on the REST path a versionToDownload of zero or less asks
        /// for the published version.
        /// </summary>
        public DownloadData DownloadESpace(int versionToDownload, ObjectKey eSpaceKey, CancellationToken cancellationToken)
        {
            // These defaults are returned unchanged when the REST path runs, because that path
            // sets neither the upload date nor the user.
            DateTime date = new DateTime();
            string user = null;
            bool isPubVersion = false;
            bool isSuccess = false;
            IMessage outMsg = null;

            byte[] data = null;

            // ------------
            // REST MIGRATION FEATURE - WS WRAPPER
            // ------------
            if (this.ServerCommunications.SoapWSRestMigrationDownloadFeature)
            {
                // The lookup decides the branch. A null result leads to the module-not-found
                // message, and a found module's PublishedVersionId resolves the version and the
                // published flag.
                RestModuleInfo m = ServerCommunications.SafeDo(() =>
                    ServerCommunications.ServerApiService.GetModuleByModuleKey(
                        LoginInfo,
                        eSpaceKey.DatabaseValue(),
                        false,
                        default(CancellationToken)));

                if (m != null)
                {
                    // Example: a request for 0 on a module whose published version is 7 becomes a
                    // download of 7. If PublishedVersionId is null or 0, the lifted comparison is
                    // false and the request stays at 0.
                    if ((versionToDownload <= 0) && (m.PublishedVersionId > 0))
                    {
                        versionToDownload = (int)m.PublishedVersionId;
                    }

                    // A null PublishedVersionId makes this comparison false, so the result is not
                    // marked as published.
                    if (versionToDownload == m.PublishedVersionId)
                    {
                        isPubVersion = true;
                    }

                    data = ServerCommunications.SafeDo(() =>
                        ServerCommunications.ServerApiService.Download(
                            LoginInfo,
                            eSpaceKey.DatabaseValue(),
                            versionToDownload));

                    // Success here means only that the module was found and the download call
                    // returned; the bytes are not checked.
                    isSuccess = true;
                }
                else
                {
                    // The message takes the key's database value as its only argument, and data
                    // stays null with Success false.
                    outMsg = MessageDefinition.GetMessage(
                        ServerCommunications.GetMessageId(CommunicationsMessage.ServerApiModuleNotFound),
                        new String[] { eSpaceKey.DatabaseValue() }).ToIMessage();
                }
            }
            else
            {                             
                // This single call returns the bytes and fills the date, user, published flag,
                // message and success through out parameters. versionToDownload is passed
                // unchanged and is echoed back as is.
                data = ServerCommunications.SafeDoAuthenticatedOperation(
                    LoginInfo,
                    () => ServerCommunications.ServiceCenterApi.Download(
                        LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), 
                        versionToDownload, eSpaceKey.DatabaseValue(), 
                        cancellationToken,
                        out date, out user, out isPubVersion, out outMsg, out isSuccess));
            }

            // Version carries the resolved value on the REST path, for example 7 for a request of
            // 0 in the case above.
            return new DownloadData
            {
                UploadDate = date,
                UploadUser = user,
                IsPublishedVersion = isPubVersion,
                Message = outMsg,
                Success = isSuccess,
                Data = data,
                Version = versionToDownload
            };
        }

        /// <summary>
        /// Follows the same flow as the key overload but finds the module by name. On the REST path
        /// the key used for the download comes from the matching module.
        /// </summary>
        public DownloadData DownloadESpace(int versionToDownload, string eSpaceName, CancellationToken cancellationToken)
        {
            DateTime date = new DateTime();
            string user = null;
            bool isPubVersion = false;
            bool isSuccess = false;
            IMessage outMsg = null;

            byte[] data = null;

            // ------------
            // REST MIGRATION FEATURE - WS WRAPPER
            // ------------
            if (this.ServerCommunications.SoapWSRestMigrationDownloadFeature)
            {
                string eSpaceKey = null;

                // SingleOrDefault gives null when no module has this name and throws when more
                // than one does.
                RestModuleInfo m = ServerCommunications.SafeDo(() =>
                    ServerCommunications.ServerApiService.ListModules(LoginInfo, false, false))
                    .SingleOrDefault(m => m.Name == eSpaceName);

                if (m != null)
                {
                    eSpaceKey = m.Key.ToString();

                    if ((versionToDownload <= 0) && ((m.PublishedVersionId ?? 0) > 0))
                    {
                        versionToDownload = (int)m.PublishedVersionId;
                    }

                    // The ?? 0 counts a missing published version as 0. A request for 0 on a
                    // module with no published version is therefore marked as published.
                    if (versionToDownload == (m.PublishedVersionId ?? 0))
                    {
                        isPubVersion = true;
                    }

                    data = ServerCommunications.SafeDo(() =>
                        ServerCommunications.ServerApiService.Download(
                            LoginInfo,
                            eSpaceKey,
                            versionToDownload));

                    isSuccess = true;
                }
                else
                {
                    outMsg = MessageDefinition.GetMessage(
                        ServerCommunications.GetMessageId(CommunicationsMessage.ServerApiModuleNotFound),
                        new String[] { eSpaceName }).ToIMessage();
                }
            }
            else
            {
                // DownloadByName passes the name straight to the server, so this path does no
                // module lookup.
                data = ServerCommunications.SafeDoAuthenticatedOperation(
                    LoginInfo,
                    () => ServerCommunications.ServiceCenterApi.DownloadByName(
                        LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), 
                        versionToDownload, eSpaceName, 
                        cancellationToken,
                        out date, out user, out isPubVersion, out outMsg, out isSuccess));
            }

            return new DownloadData
            {
                UploadDate = date,
                UploadUser = user,
                IsPublishedVersion = isPubVersion,
                Message = outMsg,
                Success = isSuccess,
                Data = data,
                Version = versionToDownload
            };
        }

        /// <summary>
        /// Asks for the build that matches the given general hash. No version is resolved, so
        /// Version is reported as 0.
        /// </summary>
        public DownloadData DownloadESpace(ObjectKey eSpaceKey, Hash generalHash, CancellationToken cancellationToken)
        {
            DateTime date = new DateTime();
            string user = null;
            bool isPubVersion = false;
            bool isSuccess = false;
            IMessage outMsg = null;

            byte[] buildsZipBinary = ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo,
                () => ServerCommunications.ServiceCenterApi.DownloadESpaceBasedOnVersion(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(),
                                                                                        eSpaceKey.DatabaseValue(),
                                                                                        generalHash.ToString(),
                                                                                        cancellationToken,
                                                                                        out date, out user, out isPubVersion, out outMsg, out isSuccess));

            return new DownloadData
            {
                UploadDate = date,
                UploadUser = user,
                IsPublishedVersion = isPubVersion,
                Message = outMsg,
                Success = isSuccess,
                Data = buildsZipBinary,
                Version = 0
            };
        }

        /// <summary>
        /// Only Data, Message and Success are filled, and the other DownloadData fields keep their
        /// defaults.
        /// </summary>
        public DownloadData DownloadApplication(ObjectKey applicationKey)
        {
            IMessage outMsg = null;
            bool isSuccess = false;

            byte[] applicationsZipBinary = ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo,
                () => ServerCommunications.ServiceCenterApi.DownloadApplication(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(),
                applicationKey.DatabaseValue(),
                out outMsg, out isSuccess));

            return new DownloadData
            {
                Data = applicationsZipBinary,
                Message = outMsg,
                Success = isSuccess
            };
        }

        public object CreatePlatformServicesCommunicationsProvider(HostInfo hostInfo)
        {
            throw new NotImplementedException();
        }
    }
}

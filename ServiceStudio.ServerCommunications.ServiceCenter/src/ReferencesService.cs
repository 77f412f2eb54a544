/*
 * Fetches referenceable modules and single-reference details from the server for the current
 * login. Each call chooses between the newer server API and the older Service Center API according
 * to two virtual flags. Both routes run inside SafeDoAuthenticatedOperation with the current
 * LoginInfo. The extension methods at the end turn either route's result type into the shared
 * ReferenceInfo model, parsing string keys into ObjectKey values.
 */
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.Communication.ServiceCenter;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.ServerCommunications.API;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ReferenceInfo = ServiceStudio.ServerCommunications.API.ReferenceInfo;

namespace ServiceStudio.ServerCommunications.ServiceCenter
{
    /// <summary>
    /// Call auto-generated Service Center services to manage application logic.
    /// </summary>
    public class ReferencesService : ServiceCenterService, IReferencesService
    {
        public ReferencesService(ServiceCenterCommunications serverCommunicationsBridge) : base(serverCommunicationsBridge)
        { }

        IExtendedLoginInfo IReferencesService.LoginInfo
        {
            get { return ServerCommunications.LoginInfo; }
        }

        /// <summary>
        /// Neither flag has a setter or an initializer, so in this class both are always false and
        /// every call takes the Service Center route; a subclass can override them to switch to the
        /// server API.
        /// </summary>
        public virtual bool ListReferenceableMigratedToServerApi { get; }
        public virtual bool GetReferenceDetailsMigratedToServerApi { get; }

        public IEnumerable<ReferenceInfo> ListReferenceable(ObjectKey eSpaceKey, ObjectKey appKey, CancellationToken cancellationToken)
        {
            if (ListReferenceableMigratedToServerApi)
            {
                // Passes the module and app keys to the server API in their database form.
                return ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () => ServerCommunications.ServerApiService.ListReferenceable(LoginInfo, eSpaceKey.DatabaseValue(), appKey.DatabaseValue(), cancellationToken))
                    .Select(module => module.ToReferenceInfo());
            }

            // This route sends only the user name and web-service secret, so eSpaceKey and appKey
            // play no part in it, and the status out value is discarded.
            return ServerCommunications
                .SafeDoAuthenticatedOperation(
                    LoginInfo,
                    () => ServerCommunications.ServiceCenterApi.ListReferenceable(LoginInfo.UserName, LoginInfo.GetSecretForWebServiceRequest(), cancellationToken, out _))
                .Select(reference => reference.ToReferenceInfo());
        }

        private static string GetHostName(BridaNia.Communication.Identity.Login.ILoginInfoBase loginInfo)
        {
            return loginInfo.HostInfo.HostName;
        }

        public ReferenceInfo RefreshReferenceDetails(string referenceKey, string referenceKind, CancellationToken cancellationToken)
        {
            if (GetReferenceDetailsMigratedToServerApi)
            {
                // The server API route does not use referenceKind, and any non-null result is
                // marked as a successful operation.
                var referenceInfo = ServerCommunications.SafeDoAuthenticatedOperation(LoginInfo, () => ServerCommunications.ServerApiService.GetReferenceDetails(LoginInfo, referenceKey, cancellationToken))?.ToReferenceInfo();
                if (referenceInfo == null)
                    return null;

                referenceInfo.IsOperationStatusOk = true;
                return referenceInfo;
            }

            // Declared outside the lambda so the status written by the call inside it can be read
            // after SafeDoAuthenticatedOperation returns.
            string status = null;

            var reference = ServerCommunications.SafeDoAuthenticatedOperation(
                LoginInfo,
                () => ServerCommunications.ServiceCenterApi.GetReferenceDetails(
                    referenceKey,
                    referenceKind,
                    LoginInfo.UserName,
                    LoginInfo.GetSecretForWebServiceRequest(),
                    out status,
                    cancellationToken));

            var info = reference?.ToReferenceInfo();
            if (info == null)
                return null;

            // Only the exact, case-sensitive string "OK" marks success; any other status,
            // including null, gives false.
            info.IsOperationStatusOk = (status == "OK");
            return info;
        }
    }

    public static class ReferencesServiceExtensions
    {
        /// <summary>
        /// Maps a Service Center reference field by field. A null Key stays null and any other Key
        /// is parsed. Icon and AppKey become null whenever IsEmpty reports them empty, so callers
        /// can test those fields against null alone.
        /// </summary>
        public static ReferenceInfo ToReferenceInfo(this BridaNia.Communication.ServiceCenter.ReferenceInfo referenceInfo)
        {
            return new ReferenceInfo()
            {
                Key = referenceInfo.Key == null ? null : ObjectKey.Parse(referenceInfo.Key),
                Name = referenceInfo.Name,
                Kind = referenceInfo.Kind,
                Description = referenceInfo.Description,
                SignatureHash = referenceInfo.SignatureHash,
                SignatureBinary = referenceInfo.SignatureBinary,
                Is_System = referenceInfo.Is_System,
                JQueryVersion = referenceInfo.JQueryVersion,
                Icon = referenceInfo.Icon.IsEmpty() ? null : referenceInfo.Icon,
                RuntimeKind = referenceInfo.RuntimeKind,
                ExtensibilityConfiguration = referenceInfo.ExtensibilityConfiguration,
                AppKey = referenceInfo.AppKey.IsEmpty() ? null : ObjectKey.Parse(referenceInfo.AppKey)
            };
        }

        /// <summary>
        /// Maps a server API module the same way, but leaves Is_System and Icon at their defaults,
        /// takes SignatureBinary from ModuleSignature (null when that is absent) and reads the app
        /// key from ApplicationKey.
        /// </summary>
        public static ReferenceInfo ToReferenceInfo(this ReferenceableModule moduleInfo)
        {
            return new ReferenceInfo()
            {
                Key = moduleInfo.Key == null ? null : ObjectKey.Parse(moduleInfo.Key),
                Name = moduleInfo.Name,
                Kind = moduleInfo.Kind,
                Description = moduleInfo.Description,
                SignatureHash = moduleInfo.SignatureHash,
                SignatureBinary = moduleInfo.ModuleSignature?.Signature,
                JQueryVersion = moduleInfo.JQueryVersion,
                RuntimeKind = moduleInfo.RuntimeKind,
                ExtensibilityConfiguration = moduleInfo.ExtensibilityConfiguration,
                AppKey = moduleInfo.ApplicationKey.IsEmpty() ? null : ObjectKey.Parse(moduleInfo.ApplicationKey)
            };
        }
    }
}

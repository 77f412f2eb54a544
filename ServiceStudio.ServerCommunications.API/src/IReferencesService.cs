/*
 * Contract for listing what a module can reference and for refreshing one reference's details by
 * string key and kind.
 */
using ServiceStudio.Common;
using BridaNia.ObjectKeys;
using System.Collections.Generic;
using System.Security.Claims;
using System.Threading;

namespace ServiceStudio.ServerCommunications.API
{
    public interface IReferencesService
    {
        IExtendedLoginInfo LoginInfo { get; }

        bool ListReferenceableMigratedToServerApi { get; }

        /// <summary>
        /// Omitted tokens default to CancellationToken.None, so such calls cannot be cancelled.
        /// </summary>
        IEnumerable<ReferenceInfo> ListReferenceable(ObjectKey eSpaceKey, ObjectKey appKey, CancellationToken cancellationToken = default);

        ReferenceInfo RefreshReferenceDetails(string referenceKey, string referenceKind, CancellationToken cancellationToken = default);
    }
}

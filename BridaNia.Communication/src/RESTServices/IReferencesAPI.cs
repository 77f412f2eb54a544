/*
 * Lists referenceable modules for given eSpace and application keys, or fetches details for one
 * referenced key. Both take a signature-embedding flag and an optional cancellation token.
 */
namespace BridaNia.Communication.RESTServices;

using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.RESTServices.DTO;
using System.Collections.Generic;
using System.Threading;

public interface IReferencesAPI
{
    IEnumerable<ReferenceableModule> ListReferenceable(
        ILoginInfoBase loginInfo,
        string eSpaceKey,
        string appKey,
        bool embedSignature,
        CancellationToken cancellationToken = default);

    ReferenceableModule GetReferenceDetails(
        ILoginInfoBase loginInfo,
        string referencedKey,
        bool embedSignature,
        CancellationToken cancellationToken = default);
}

/*
 * Looks up one application by ObjectKey for a login; the token defaults to one that never cancels,
 * so callers may omit it.
 */
namespace BridaNia.Communication.RESTServices;

using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.RESTServices.DTO;
using BridaNia.ObjectKeys;
using System.Threading;

public interface IApplicationAPI
{
    ApplicationInfo GetApplicationByKey(ILoginInfoBase loginInfo, ObjectKey key, CancellationToken cancellationToken = default);
}

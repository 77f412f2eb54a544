/*
 * Lists modules with optional application and last-version details, or fetches one module by its
 * key; only the single lookup accepts a cancellation token.
 */
namespace BridaNia.Communication.RESTServices;

using BridaNia.Communication.Identity.Login;
using BridaNia.Communication.RESTServices.DTO;
using System.Collections.Generic;
using System.Threading;

public interface IModuleAPI
{
    IEnumerable<RestModuleInfo> GetModules(ILoginInfoBase loginInfo, bool withAppInfo, bool withLastVersionInfo);

    RestModuleInfo GetModuleByModuleKey(ILoginInfoBase loginInfo, string eSpaceKey, bool withAppInfo, CancellationToken cancellationToken = default);
}

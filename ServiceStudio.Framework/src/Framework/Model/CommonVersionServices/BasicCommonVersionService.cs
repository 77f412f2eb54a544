using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Framework.Model.CommonVersionServices;

/// <summary>
/// The hash-only common version service: yields, in the order of localVersions (newest first),
/// every local version whose GeneralHash is also found in foreignVersions. Dates are not looked at.
/// </summary>
public class BasicCommonVersionService : ICommonVersionService
{
    public IEnumerable<Guid> GetCommonVersions(IList<IVersion> localVersions, IList<IVersion> foreignVersions)
    {
        var foreignHashes = new HashSet<Guid>(foreignVersions.Select(v => v.GeneralHash));
        foreach (var localVersion in localVersions)
        {
            if (foreignHashes.Contains(localVersion.GeneralHash))
                yield return localVersion.GeneralHash;
        }
    }
}

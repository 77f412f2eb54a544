/*
 * Read-only outcome of a publish request: an error flag and messages, eSpace and version ids,
 * three Needs flags, a version comparison and a key.
 */
namespace BridaNia.Communication;
using Newtonsoft.Json;
using System.Collections.Generic;

public interface IPublishRequestResult
{
    bool HasErrors { get; }

    IEnumerable<IMessage> Messages { get; }

    int ESpaceId { get; }

    int VersionId { get; }

    bool NeedsCatalog { get; }

    bool NeedsReplace { get; }

    bool NeedsVersionId { get; }

    IPublishVersionComparison VersionComparison { get; }

    string Key { get; }
}

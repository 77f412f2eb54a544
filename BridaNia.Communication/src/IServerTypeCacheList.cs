/*
 * Contract for an enumerable collection of ServerTypeCache entries that can be added to and
 * removed from.
 */
using System.Collections.Generic;

namespace BridaNia.Communication {
    public interface IServerTypeCacheList : IEnumerable<ServerTypeCache> {
        void Remove(ServerTypeCache cache);
        void Add(ServerTypeCache cache);
    }
}

/*
 * Enumerable collection of ServerTypeCache entries with Add and Remove operations.
 */
using System.Collections;
using System.Collections.Generic;
namespace BridaNia.Communication.Identity {
	public interface IServerTypeCacheList : IEnumerable<ServerTypeCache>, IEnumerable {
		void Remove(ServerTypeCache cache);

		void Add(ServerTypeCache cache);
	}
}

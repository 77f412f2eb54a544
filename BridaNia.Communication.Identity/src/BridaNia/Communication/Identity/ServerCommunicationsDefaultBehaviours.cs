/*
 * Default communication settings that subclasses can override: short and long timeouts in seconds
 * (60 and 600 unless given to the constructor), an exception logger that does nothing, and a
 * ServerTypeCache list shared by the whole process. The shared list guards Add and Remove with a
 * lock on its inner collection. It hands out enumerators over a copy taken under the same lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BridaNia.Communication.Identity
{
    public class ServerCommunicationsDefaultBehaviours
    {
        public const int ServerCommunicationShortTimeoutInSecondsDefaultValue = 60; // 1 minute
        public const int ServerCommunicationLongTimeoutInSecondsDefaultValue = 600; // 10 minutes

        /// <summary>
        /// Every instance returns the same process-wide list unless a subclass overrides this.
        /// </summary>
        public virtual IServerTypeCacheList ServerTypeCacheList => SharedTypeCacheList.Instance;
        public virtual void LogException(Exception exception, string extraInfo = null) { }

        private int _serverCommunicationShortTimeoutInSeconds;
        private int _serverCommunicationLongTimeoutInSeconds;

        public virtual int ServerCommunicationShortTimeoutInSeconds => _serverCommunicationShortTimeoutInSeconds;
        public virtual int ServerCommunicationLongTimeoutInSeconds => _serverCommunicationLongTimeoutInSeconds;

        public ServerCommunicationsDefaultBehaviours()
            : this(ServerCommunicationShortTimeoutInSecondsDefaultValue, ServerCommunicationLongTimeoutInSecondsDefaultValue)
        {
        }

        public ServerCommunicationsDefaultBehaviours(int defaultShortTimeout, int defaultLongTimeout)
        {
            this._serverCommunicationShortTimeoutInSeconds = defaultShortTimeout;
            this._serverCommunicationLongTimeoutInSeconds = defaultLongTimeout;
        }

        private sealed class SharedTypeCacheList : IServerTypeCacheList
        {
            private ICollection<ServerTypeCache> list = new List<ServerTypeCache>();

            private static SharedTypeCacheList singleton;

            public static IServerTypeCacheList Instance
            {
                get { return singleton ?? (singleton = new SharedTypeCacheList()); }
            }

            public void Remove(ServerTypeCache cache)
            {
                lock (list)
                {
                    // ServerTypeCache does not override Equals, so this removes only that same
                    // instance, not another entry for an equal host.
                    list.Remove(cache);
                }
            }

            public void Add(ServerTypeCache cache)
            {
                lock (list)
                {
                    list.Add(cache);
                }
            }

            public IEnumerator<ServerTypeCache> GetEnumerator()
            {
                //just copy the collection so we don't hit an iteration invalidation
                lock (list)
                {
                    // The snapshot reflects the list at this moment; entries added or removed
                    // later do not appear in an enumeration already started.
                    return list.ToList().GetEnumerator();
                }
            }

            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                return GetEnumerator();
            }
        }
    }
}

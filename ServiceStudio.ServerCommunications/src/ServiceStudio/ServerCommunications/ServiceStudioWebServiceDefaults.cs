/*
 * Supplies this application's server-communication defaults. Exceptions go to the general logger,
 * and timeouts are read from user settings. The server type cache list is a stateless view over
 * the settings' MRU server type cache collection, so adds, removals and enumeration act directly
 * on that collection.
 */
using BridaNia.Communication.Identity;
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.UserSettings;
using System;
using System.Collections;
using System.Collections.Generic;

namespace ServiceStudio.ServerCommunications
{
    public class ServiceStudioWebServiceDefaults : BridaNia.Communication.Identity.ServerCommunicationsDefaultBehaviours
    {
        public static ServiceStudioWebServiceDefaults Instance = new ServiceStudioWebServiceDefaults();

        public override void LogException(Exception exception, string extraInfo = null)
        {
            Providers.Instance.GetGeneralLogger().LogException(exception, extraInfo);
        }

        public override IServerTypeCacheList ServerTypeCacheList
        {
            get { return this.serverTypeCacheList; }
        }

        /// <summary>
        /// Read from settings on every get, so a changed setting applies to later calls without
        /// recreating this object.
        /// </summary>
        public override int ServerCommunicationShortTimeoutInSeconds
        {
            get { return Settings.Instance.ServerCommunicationShortTimeoutInSeconds; }
        }

        public override int ServerCommunicationLongTimeoutInSeconds
        {
            get { return Settings.Instance.ServerCommunicationLongTimeoutInSeconds; }
        }

        private IServerTypeCacheList serverTypeCacheList = new MruServerTypeCacheList();

        private class MruServerTypeCacheList :IServerTypeCacheList
        {
            /// <summary>
            /// The non-generic enumerator delegates to the generic one, so both iterate the same
            /// settings collection.
            /// </summary>
            System.Collections.IEnumerator IEnumerable.GetEnumerator()
            {
                return this.GetEnumerator();
            }

            public void Remove(ServerTypeCache cache)
            {
                Settings.Instance.MruServerTypeCache.Remove(cache);
            }

            public void Add(ServerTypeCache cache)
            {
                Settings.Instance.MruServerTypeCache.Add(cache);
            }

            public IEnumerator<ServerTypeCache> GetEnumerator()
            {
                return Settings.Instance.MruServerTypeCache.GetEnumerator();
            }
        }
    }
}

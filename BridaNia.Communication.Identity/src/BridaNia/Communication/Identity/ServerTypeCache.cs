/*
 * Records a HasSSL flag for a host, stamped with local creation time. An entry stays valid for up
 * to seven whole days and matches hosts by HostInfo equality.
 */
using System;
using System.Collections.Generic;

namespace BridaNia.Communication.Identity
{
    public sealed class ServerTypeCache
    {
        private const int MAX_VALID_TIME_IN_DAYS = 7;

        public HostInfo Host { get; set; }
        public bool HasSSL { get; set; }
        public DateTime CreatedOn { get; set; }



        public bool IsValid
        {
            get
            {
                // Counts whole days only: 7 days 23 hours gives 7 and is valid, while 8 days is
                // not. An entry from the serializer's constructor has CreatedOn at
                // DateTime.MinValue and is invalid until CreatedOn is set.
                var days = (DateTime.Now - CreatedOn).Days;
                return days <= MAX_VALID_TIME_IN_DAYS;
            }
        }

        [Obsolete("To be used by XmlSerializer")]
        public ServerTypeCache() { }

        public ServerTypeCache(HostInfo host, bool hasSSL)
        {
            Host = host;
            HasSSL = hasSSL;
            CreatedOn = DateTime.Now;
        }
        public bool IsMatchFor(HostInfo otherHost)
        {
            return Host.Equals(otherHost);
        }

        public sealed class ServerTypeCacheComparer : IComparer<ServerTypeCache>
        {
            public static readonly ServerTypeCacheComparer Instance = new ServerTypeCacheComparer();
            private ServerTypeCacheComparer() { }
            public int Compare(ServerTypeCache x, ServerTypeCache y)
            {
                // Arguments are swapped so that sorting puts the newest entry first.
                return DateTime.Compare(y.CreatedOn, x.CreatedOn);
            }
        }
    }
}

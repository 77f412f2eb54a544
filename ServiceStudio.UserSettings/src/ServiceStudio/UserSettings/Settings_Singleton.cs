/*
 * Holds, per query key, a dictionary mapping Guid keys to sets of Guids, and declares a login-info
 * comparer exposed through one shared static instance.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using System;
using System.Collections.Generic;

namespace ServiceStudio.UserSettings
{
    public sealed class TestQueryHiddenRecordAttributesInfo
    {
        /// <summary>
        /// Leaves QueryKey and HiddenQueryRecordAttributeKeys null; only the keyed constructor
        /// creates the dictionary.
        /// </summary>
        public TestQueryHiddenRecordAttributesInfo()
        {
        }

        public TestQueryHiddenRecordAttributesInfo(string queryKey)
        {
            this.QueryKey = queryKey;
            this.HiddenQueryRecordAttributeKeys = new SerializableDictionary<Guid, HashSet<Guid>>();
        }

        public string QueryKey { get; set; }

        public SerializableDictionary<Guid, HashSet<Guid>> HiddenQueryRecordAttributeKeys { get; set; }
    }
}

internal sealed partial class ExtendedLoginInfoComparer<T> : IComparer<T>
where T : IExtendedLoginInfo
{
    /// <summary>
    /// Private, so code outside this class uses Instance rather than creating comparers.
    /// </summary>
    private ExtendedLoginInfoComparer()
    {
    }
    public static readonly ExtendedLoginInfoComparer<T> Instance = new ExtendedLoginInfoComparer<T>();
}

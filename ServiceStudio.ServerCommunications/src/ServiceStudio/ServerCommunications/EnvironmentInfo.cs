/*
 * Caches the distinct non-empty activation codes and serial numbers from the licensing info of all
 * loaded top-level presenters, ordered by presenter Id. Both caches start out holding a single
 * all-zero default. They only read the presenters after the matching Invalidate method sets the
 * field to null, and the next getter call then rebuilds the field under the type lock.
 * LastActivationCode and LastSerialNumber read through these getters and return the final cached
 * entry.
 */
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using ServiceStudio.Presenter;

namespace ServiceStudio.ServerCommunications
{
    public static class EnvironmentInfo
    {
        public static readonly string DefaultActivationCode = "000000000000000000000000";
        public static readonly string DefaultSerialNumber = "000000000000000000000000";
        private static readonly string[] DefaultActivationCodesWhenNothingLoaded = new[] { DefaultActivationCode };
        private static readonly string[] DefaultSerialNumbersWhenNothingLoaded = new[] { DefaultSerialNumber };
        private static string[] _allActivationCodes = DefaultActivationCodesWhenNothingLoaded;
        private static string[] _allSerialNumbers = DefaultSerialNumbersWhenNothingLoaded;

        public static string LastActivationCode => AllActivationCodes.LastOrDefault();
        public static string LastSerialNumber => AllSerialNumbers.LastOrDefault();
        /// <summary>
        /// Presenters without licensing info are dropped, and ordering by Id makes the sequence,
        /// and so the Last properties, follow presenter Id order.
        /// </summary>
        private static IEnumerable<ServerLicensingInfo> GetLoadedServersLicensingInfo() => ServiceStudio.Runtime.Instance.GetAllBaseTopLevelPresenters()
                .OrderBy(l => l.Id)
                .Select(m => m.ServerCommunicationsProvider.ServerLicensingInfo)
                .Where(n => n.HasValue)
                .Select(o => o.Value);

        public static string[] AllActivationCodes
        {
            get
            {
                // This check runs outside the lock, so the null check is repeated inside because
                // another thread may rebuild the array between the two checks.
                if (null != _allActivationCodes)
                {
                    return _allActivationCodes;
                }

                lock (typeof(EnvironmentInfo))
                {
                    if (null == _allActivationCodes)
                    {
                        _allActivationCodes = GetLoadedServersLicensingInfo()
                            .Select(p => p.ActivationCode)
                            .Where(q => !StringUtils.IsEmpty(q))
                            .Distinct().ToArray();
                    }

                    // Keeps the array non-empty so the Last properties always get an entry; for
                    // example, presenters reporting only empty codes give an empty array, which is
                    // replaced here by the default.
                    if (_allActivationCodes.IsEmpty())
                    {
                        _allActivationCodes = DefaultActivationCodesWhenNothingLoaded;
                    }

                    return _allActivationCodes;
                }
            }
        }

        public static string[] AllSerialNumbers
        {
            get
            {
                if (null != _allSerialNumbers)
                {
                    return _allSerialNumbers;
                }

                lock (typeof(EnvironmentInfo))
                {
                    if (null == _allSerialNumbers)
                    {
                        _allSerialNumbers = GetLoadedServersLicensingInfo()
                            .Select(r => r.Serial)
                            .Where(s => !StringUtils.IsEmpty(s))
                            .Distinct().ToArray();
                    }

                    if (_allSerialNumbers.IsEmpty())
                    {
                        _allSerialNumbers = DefaultSerialNumbersWhenNothingLoaded;
                    }

                    return _allSerialNumbers;
                }
            }
        }

        public static void InvalidateActivationCodesCache()
        {
            lock (typeof(EnvironmentInfo))
            {
                // Only clears the field, and the rebuild happens on the next AllActivationCodes
                // read; serial numbers stay cached until their own invalidation.
                _allActivationCodes = null;
            }
        }

        public static void InvalidateSerialNumbersCache()
        {
            lock (typeof(EnvironmentInfo))
            {
                _allSerialNumbers = null;
            }
        }
    }
}

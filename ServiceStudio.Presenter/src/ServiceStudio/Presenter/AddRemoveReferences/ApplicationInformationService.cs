/*
 * Answers which application a module belongs to, using server data cached for five minutes. Two
 * TimedCache instances wrap server calls: one lists the modules and the other lists referenceable
 * producers for the active eSpace. GetModuleApplicationKey prefers the eSpace's pending
 * application key and falls back to the cached module list. AreFromSameApp compares that key with
 * the application key of the referenceable entry that matches the reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using BridaNia.ObjectKeys;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Presenter.AddRemoveReferences
{
    public class ApplicationInformationService : IApplicationInformationService
    {
        private readonly TimedCache<IEnumerable<ModuleInfo>> _moduleInfo;
        private readonly TimedCache<IEnumerable<ReferenceInfo>> _referencesInfo;

        public ApplicationInformationService(IAggregatorPresenter aggregator)
        {
            _moduleInfo = new TimedCache<IEnumerable<ModuleInfo>>(() => aggregator.ServerCommunicationsProvider.Concrete().ApplicationManagementService.GetModules(), 300000);
            // The loader reads aggregator.ActiveESpace only when it reloads, so the cached list
            // belongs to whichever eSpace was active at the last reload, not necessarily the one
            // passed to AreFromSameApp.
            _referencesInfo = new TimedCache<IEnumerable<ReferenceInfo>>(() => aggregator.ServerCommunicationsProvider.Concrete().ReferencesService.ListReferenceable(aggregator.ActiveESpace.Key, aggregator.ActiveESpace.PendingApplicationKey, default), 300000);
        }

        public string GetModuleDatabaseName(ObjectKey key)
        {
            // Returns the same system database name whatever key is passed.
            return Constants.SystemDatabaseName;
        }

        public bool AreFromSameApp(ESpace espace, Reference reference)
        {
          var localReferenceAppKey = GetModuleApplicationKey(espace);
          var remoteModuleInfo = _referencesInfo.Value.FirstOrDefault(x => x.Key == reference.ReferenceKey);

          // A null local key (null eSpace, or no application) yields false before any comparison
          // is made.
          if (localReferenceAppKey != null)
          {
            // If no referenceable entry has the reference's key, the null-conditional makes the
            // right-hand side null.
            return localReferenceAppKey == remoteModuleInfo?.AppKey;
          }

          return false;
        }

        public ObjectKey GetModuleApplicationKey(ESpace espace)
        {
            if (espace == null)
                return null;

            // SingleOrDefault throws if two modules share the eSpace key.
            return espace.PendingApplicationKey != null ? espace.PendingApplicationKey : _moduleInfo.Value.SingleOrDefault(x => x.Key == espace.Key).ApplicationKey;
        }

        /// <summary>
        /// Holds a lazily loaded value and reloads it through the loader once it is too old.
        /// </summary>
        internal class TimedCache<T>
        {
            private readonly Func<T> _loader;
            private readonly int _timeoutMilliseconds;
            private T _value;
            private DateTime _lastLoad;

            public TimedCache(Func<T> loader, int timeoutMilliseconds = 300000)
            {
                _loader = loader;
                _timeoutMilliseconds = timeoutMilliseconds;
            }

            public T Value
            {
                get
                {
                    // A reload happens when nothing is loaded, when the value is null, or when
                    // more than the timeout has passed; with 300000 ms, a read 301 seconds after
                    // the last load calls the loader again, and a loader returning null is called
                    // on every read.
                    if (_value == null || _lastLoad.Equals(DateTime.MinValue) || (DateTime.Now - _lastLoad).TotalMilliseconds > _timeoutMilliseconds)
                    {
                        // The timestamp is taken before the loader runs, so the age is counted
                        // from the start of the load.
                        _lastLoad = DateTime.Now;
                        _value = _loader();
                    }
                    return _value;
                }
            }
        }
    }
}

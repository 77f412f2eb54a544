using BridaNia.RuntimeCommon;
using ServiceStudio.Common.WeakReferences;
using ServiceStudio.Model;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.UserSettings;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ServiceStudio.Presenter
{
    /// <summary>
    /// Keeps, per loaded module, the cached tenant list and the chosen test tenant; the choice is
    /// saved to user settings when the module unloads and read back when it loads.
    /// </summary>
    public sealed class TestTenantsManager: IDisposable
    {
        private readonly IAggregatorPresenter aggregatorPresenter;

        private readonly IDictionary<ESpace, IEnumerable<BridaNia.Communication.ServiceCenter.TenantInfo>> cachedTenants = new Dictionary<ESpace, IEnumerable<BridaNia.Communication.ServiceCenter.TenantInfo>>();
        private readonly IDictionary<ESpace, int?> tenantIdOverrides = new Dictionary<ESpace, int?>();
        private event Action<ESpace> testTenantChanged;

        public event Action<ESpace> TestTenantChanged
        {
            // Handlers are wrapped with Weak() before being added, so this manager's event does
            // not hold subscribers directly.
            add { testTenantChanged += value.Weak(); }
            remove { testTenantChanged -= value.Weak(); }
        }
        
        public TestTenantsManager(IAggregatorPresenter aggregator)
        {
            aggregatorPresenter = aggregator;
            // Every subscription made here has a matching removal in Dispose; add or remove them
            // in pairs.
            aggregator.ServerCommunicationsProvider.Concrete().LoginChanged += OnLoginChanged;
            ESpaceInstances.ESpaceLoad += OnESpaceLoaded;
            ESpaceInstances.ESpaceUnload += OnESpaceUnloaded;
            ESpace.UserProviderESpaceKeyPropertyDescriptor.ValueChanged += OnUProviderChanged;
        }
        
        public void Dispose()
        {
            aggregatorPresenter.ServerCommunicationsProvider.Concrete().LoginChanged -= OnLoginChanged;
            ESpaceInstances.ESpaceLoad -= OnESpaceLoaded;
            ESpaceInstances.ESpaceUnload -= OnESpaceUnloaded;
            ESpace.UserProviderESpaceKeyPropertyDescriptor.ValueChanged -= OnUProviderChanged;
            
            // Clearing without raising TestTenantChanged means subscribers get no notice of the
            // dropped choices.
            cachedTenants.Clear();
            tenantIdOverrides.Clear();
        }

        private void OnESpaceLoaded(ESpace espace)
        {
            // Unregistered modules are never restored from settings.
            if (ESpaceInstances.IsUnregisteredESpace(espace))
            {
                return;
            }
            //Test tenant override removes online eSpaces when imported from someone
            // else so we only restore when it's opened/loaded the first time.
            RestoreOverridenTenantFor(espace, getPersistedTestTenantFor(espace));
        }

        private void OnESpaceUnloaded(ESpace espace)
        {
            // Saving and dropping state happen only when the module is still registered but no
            // longer loaded.
            var espaceIsJustUnloaded = ESpaceInstances.IsRegisteredButUnloadedESpace(espace);
            if (espaceIsJustUnloaded)
            {
                // The override must be read before the entries are removed below; a missing
                // override is passed as null, which deletes the saved association.
                int? overridenTenant = tenantIdOverrides.GetValueOrDefault(espace);
                persistTestTenantFor(espace, overridenTenant);
                cachedTenants.Remove(espace);
                tenantIdOverrides.Remove(espace);
            }
        }
        
        private void OnLoginChanged(ServerCommunicationsProvider provider)
        {
            // The tenant list belongs to the logged-in user, so every cached list is dropped; the
            // chosen tenants stay and are checked again on the next lookup.
            cachedTenants.Clear();
        }
        
        private void OnUProviderChanged(ESpace activeESpace)
        {
            // A different user provider can have a different tenant set, so only this module's
            // cache is cleared.
            InvalidateTenantsFor(activeESpace);
        }
        
        /// <summary>
        /// Fetches the tenants from the espace.
        ///
        /// Returns empty if no tenants are found or an error occurred.
        /// If an error occurred, it provides a message indicating the error that happened.
        /// </summary>
        private IEnumerable<BridaNia.Communication.ServiceCenter.TenantInfo> getTenantsFor(ESpace activeESpace, out MessageDefinition message)
        {
            var tenants = fetchTenants(aggregatorPresenter, activeESpace, out message);
            
            // A null list only comes from a cancelled login dialog, so nothing is cached or
            // invalidated.
            if (message == null && tenants == null)
            {
                return Enumerable.Empty<BridaNia.Communication.ServiceCenter.TenantInfo>();
            }
            if (message != null || tenants.IsEmpty())
            {
                // Do not store empty tenants, if we fetched no tenants then don't assume the credentials
                // will never have any tenants associated, only clear what we have if something changes and
                // we refetch them
                InvalidateTenantsFor(activeESpace);
            }
            else
            {
                setCachedTenantsFor(activeESpace, tenants);
            }
            return tenants;
        }
        
        public void InvalidateTenantsFor(ESpace activeESpace)
        {
            cachedTenants.Remove(activeESpace);
        }
        
        public IEnumerable<BridaNia.Communication.ServiceCenter.TenantInfo> GetTenantsFor(ESpace activeESpace, out MessageDefinition message)
        {
            return getTenantsFor(activeESpace, out message);
        }
        
        /// <summary>
        /// A cache hit reports no message; errors surface only on a real fetch, and failed fetches
        /// are never cached.
        /// </summary>
        private IEnumerable<BridaNia.Communication.ServiceCenter.TenantInfo> getCachedTenantsFor(ESpace activeESpace, out MessageDefinition message)
        {
            var hasCache = cachedTenants.TryGetValue(activeESpace, out var tenants);
            if (hasCache)
            {
                message = null;
                return tenants;
            }
            
            return getTenantsFor(activeESpace, out message);
        }
        
        private void setCachedTenantsFor(ESpace activeESpace, IEnumerable<BridaNia.Communication.ServiceCenter.TenantInfo> tenants)
        {
            cachedTenants[activeESpace] = tenants;
        }

        /// <summary>
        /// Fetches the test tenant to use for this espace.
        /// You can set this value using <see cref="SetTestTenantFor"/>.
        ///
        /// Falls back to the first tenant of the user's provider.
        /// If no tenants are found due to an error or otherwise, returns null.
        ///
        /// If getting the list of tenants resulted in an error, provides a message for that error in the <paramref name="message"/> parameter.
        /// </summary>
        public int? GetTestTenantFor(ESpace activeESpace, out MessageDefinition message)
        {
            var tenants = getCachedTenantsFor(activeESpace, out message);
            
            var override_ = tenantIdOverrides.GetValueOrDefault(activeESpace);
            // The override is returned only when some fetched tenant has its id. With an empty
            // list All is true, so an override is never returned then.
            if (override_.HasValue && !tenants.All(tenant => tenant.TenantId != override_.Value))
            {
                return override_;
            }

            // make sure the test tenant exists on this espace, otherwise reset the fallback
            // tenant to something.
            // This can happen if someone imports an espace and there's an override but it refers
            // to another test tenant in another tenant.
            int? tenantToFallbackTo = tenants.Any() ? tenants.First().TenantId : null;

            //Even if no override was specified, we want to persist this override and make
            //sure the fallback doesn't change in the future. If the tenants change, we'll
            //just clear this test tenant override and recover from a bad tenant.
            RestoreOverridenTenantFor(activeESpace, tenantToFallbackTo);
            return tenantToFallbackTo;
        }
        
        private void RestoreOverridenTenantFor(ESpace activeESpace, int? tenantId)
        {
            // A null with no existing entry is ignored, so modules that never had a tenant get no
            // entry and no event.
            if (!tenantId.HasValue && !tenantIdOverrides.ContainsKey(activeESpace))
            {
                return;
            }
            
            // A missing entry reads as null, so changing from no entry to a value counts as a
            // change.
            bool hasChanged = tenantId != tenantIdOverrides.GetValueOrDefault(activeESpace);
            tenantIdOverrides[activeESpace] = tenantId;
            
            if (hasChanged)
            {
                testTenantChanged?.Invoke(activeESpace);
            }
        }

        private static void persistTestTenantFor(ESpace activeESpace, int? tenantId)
        {
            if (tenantId is { } validTenantId)
            {
                // Settings are keyed by the module key's Guid, so the association outlives the
                // loaded instance.
                Settings.Instance.OmlTestTenantAssociations[activeESpace.Key.AsGuid] = validTenantId; 
            }
            else
            {
                Settings.Instance.OmlTestTenantAssociations.Remove(activeESpace.Key.AsGuid);
            }
        }

        
        private int? getPersistedTestTenantFor(ESpace activeESpace)
        {
            // The dictionary default of 0 means "not saved", so a stored tenant id of 0 is read
            // back as no tenant.
            var hasPersistedValue = Settings.Instance.OmlTestTenantAssociations.GetValueOrDefault(activeESpace.Key.AsGuid);
            int? persisted = null;
            if (hasPersistedValue != 0)
            {
                persisted = hasPersistedValue;
            }
            
            return persisted;
        }
        
        /// <summary>
        /// Persists the test tenant so that next time the espace is opened it tries to use this value.
        /// This value may be overriden by <see cref="GetTestTenantFor"/> if the user's provider has changed.
        /// </summary>
        public void SetTestTenantFor(ESpace activeESpace, int tenantId)
        {
            RestoreOverridenTenantFor(activeESpace, tenantId);
            // Dropping the cache makes the next GetTestTenantFor fetch again and check the new id
            // against the current tenant list.
            InvalidateTenantsFor(activeESpace);
        }
        
        /// <summary>
        /// Fetch all the tenants associated with the current user.
        ///
        /// Returns empty if no tenants are found or an error occurred.
        /// If an error occurred, it provides a message indicating the error that happened.
        /// </summary>
        private static IEnumerable<BridaNia.Communication.ServiceCenter.TenantInfo> fetchTenants(IAggregatorPresenter gateway, ESpace activeESpace, out MessageDefinition message)
        {
            message = null;
            try
            {
                // If the user cancels the login dialog, null is returned with no message, which
                // callers treat as "no tenants, no error".
                if (!gateway.ServerCommunicationsProvider.IsLoggedIn)
                {
                    if (!gateway.ShowLoginDialog())
                    {
                        return null;
                    }
                }
                
                bool serverReturnedError;
                
                // Tenants are fetched for the user provider module when one is set, otherwise for
                // this module itself.
                var tenants = gateway.ServerCommunicationsProvider.Concrete().EspaceTenants(activeESpace.UserProviderESpaceKey ?? activeESpace.Key, out serverReturnedError);
                if (serverReturnedError)
                {
                    if (activeESpace.UserProviderESpaceKey == null)
                    {
                        //Can happen when there is no UProvider, but a detail eSpace error exit expression triggered
                        message = MessageDefinition.GetMessage(PresenterMessageId.TestTenant_NoEspace, gateway.ServerCommunicationsProvider.LoginInfo.HostInfo.HostName);
                    }
                    else
                    {
                        //The only error that can happen in the server is "The selected eSpace has been modified and must be published before taking this action."
                        message = MessageDefinition.GetMessage(PresenterMessageId.TestTenant_UProviderPublishRequired);
                    }
                    
                    // Error results come back as an empty list with a message, never null.
                    return Enumerable.Empty<BridaNia.Communication.ServiceCenter.TenantInfo>();
                }
                // A null or empty server result becomes an empty list plus a "no tenants" message.
                if(tenants.IsNullOrEmpty())
                {
                    message = MessageDefinition.GetMessage(PresenterMessageId.TestTenant_NoTenants);
                    
                    return Enumerable.Empty<BridaNia.Communication.ServiceCenter.TenantInfo>();
                }
                
                return tenants;
            }
            catch(BridaNia.Communication.Identity.Exceptions.CommunicationException exception)
            {
                // Only communication failures are turned into a message; other exceptions reach
                // the caller.
                message = exception.ToMessageDefinition(gateway.ServerCommunicationsProvider.LoginInfo.HostInfo);
            }

            return Enumerable.Empty<BridaNia.Communication.ServiceCenter.TenantInfo>();
        }
    }
}

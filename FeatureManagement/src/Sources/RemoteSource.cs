/*
 * Fetches a feature toggle set for one user key, optionally scoped by project and environment,
 * from a communications provider and exposes it as a read-only source. The constructor only stores
 * its arguments, and nothing is fetched until Load runs. Data stays null until the first Load
 * completes.
 */
using FeatureManagement.Communication;

using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace FeatureManagement.Sources
{
    public class RemoteSource : IFeaturesSource
    {

        private readonly IFeaturesCommunicationsProvider communicationsProvider;
        /// <summary>
        /// Invoked on every Load rather than once in the constructor, so changes to the caller's
        /// context reach the next request.
        /// </summary>
        private readonly Func<System.Collections.Generic.Dictionary<string, string>> getContext;
        private readonly string userKey;
        private readonly string project;
        private readonly string environment;

        public RemoteSource(IFeaturesCommunicationsProvider communicationsProvider, string userKey, Func<Dictionary<string, string>> getContext, string project = null, string environment = null)
        {
            this.communicationsProvider = communicationsProvider;
            this.getContext = getContext;
            this.userKey = userKey;
            this.project = project;
            this.environment = environment;
        }

        public FeatureToggleSet Data { get; private set; }

        /// <summary>
        /// True because Save always throws.
        /// </summary>
        public bool IsReadonly => true;

        /// <summary>
        /// Exceptions from the request propagate to the provider, which reports them and keeps the
        /// other sources.
        /// </summary>
        public async Task Load()
        {
            // A null context from the delegate is sent as an empty object.
            FeatureToggleSet map = await communicationsProvider.GetFeaturesList(userKey, getContext() ?? new Dictionary<string, string>(), project, environment);
            // Replaces the previous set whole; if the request throws, this assignment never runs
            // and the earlier Data stays.
            Data = map;

        }

        public void Save(FeatureToggleSet values)
        {
            throw new InvalidOperationException("Cannot save values because the remote source is readonly");
        }
    }
}

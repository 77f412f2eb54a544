using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.RuntimeCommon;
namespace BridaNia.MetaModel.ModelFeatures
{
    /// <summary>
    /// Indexes feature usages two ways, by feature and by object key, so both lookups need no scan.
    /// Each usage must be added to and removed from both maps together.
    /// </summary>
    public abstract class BaseModelFeaturesManager<TModelFeatureUsage>
        where TModelFeatureUsage : IModelFeatureUsage
    {
        /// <summary>
        /// Lazy view over live sets; enumerating it while another thread adds or removes usages is
        /// not guarded by any lock here.
        /// </summary>
        public IEnumerable<TModelFeatureUsage> AllUsages => this.usagesByFeature.Values.SelectMany(set => set);

        protected readonly ConcurrentDictionary<ModelFeature, HashSet<TModelFeatureUsage>> usagesByFeature = new ConcurrentDictionary<ModelFeature, HashSet<TModelFeatureUsage>>();
        protected readonly ConcurrentDictionary<ICompoundKey, HashSet<TModelFeatureUsage>> usagesByObject = new ConcurrentDictionary<ICompoundKey, HashSet<TModelFeatureUsage>>();
        protected static readonly HashSet<TModelFeatureUsage> NoUsages = new HashSet<TModelFeatureUsage>();

        public BaseModelFeaturesManager()
        {
        }

        protected virtual void Add(TModelFeatureUsage usage)
        {
            ICompoundKey objectCompoundKey = usage.ObjectCompoundKey;
            // GetOrAdd keeps the per-feature set unique across threads, but HashSet itself is not
            // thread-safe, so every mutation below locks the set.
            HashSet<TModelFeatureUsage> usages = this.usagesByFeature.GetOrAdd(usage.Feature, id => new HashSet<TModelFeatureUsage>());

            lock (usages)
            {
                usages.Add(usage);
            }

            HashSet<TModelFeatureUsage> featuresUsed = this.usagesByObject.GetOrAdd(objectCompoundKey, key => new HashSet<TModelFeatureUsage>());

            lock (featuresUsed)
            {
                featuresUsed.Add(usage);
            }
        }

        protected virtual void Remove(TModelFeatureUsage usage)
        {
            ICompoundKey objectCompoundKey = usage.ObjectCompoundKey;
            // Locks the whole dictionary rather than each set, so a Remove is not serialized
            // against the per-set locks taken in Add.
            lock (this.usagesByFeature)
            {
                if (this.usagesByFeature.TryGetValue(usage.Feature, out HashSet<TModelFeatureUsage> usages))
                {
                    usages.Remove(usage);
                    // Empty sets are dropped so GetAllModelFeaturesUsages lists only features
                    // still in use.
                    if (usages.IsEmpty())
                    {
                        this.usagesByFeature.TryRemove(usage.Feature, out _);
                    }
                }

                if (this.usagesByObject.TryGetValue(objectCompoundKey, out HashSet<TModelFeatureUsage> featuresUsed))
                {
                    featuresUsed.Remove(usage);
                    if (featuresUsed.IsEmpty())
                    {
                        this.usagesByObject.TryRemove(objectCompoundKey, out _);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the shared empty set when nothing is recorded; callers must not modify the
        /// result.
        /// </summary>
        public IEnumerable<TModelFeatureUsage> GetModelFeaturesUsages(CompoundKey key)
            => this.usagesByObject.GetValueOrDefault(key, NoUsages);

        public IEnumerable<TModelFeatureUsage> GetUsages(ModelFeature feature)
            => this.usagesByFeature.GetValueOrDefault(feature, NoUsages);

        public IEnumerable<ModelFeature> GetAllModelFeaturesUsages()
            => this.usagesByFeature.Keys;
    }
}

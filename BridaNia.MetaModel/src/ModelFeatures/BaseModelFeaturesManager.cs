/*
 * Keeps two indexes of model feature usages, one grouped by feature and one by the compound key of
 * the object using it, so usages can be looked up from either side. Subclasses record and drop
 * usages through Add and Remove, which update both indexes together while holding the lock on
 * usagesByFeature. Readers take that same lock and return list copies, so callers never enumerate
 * the live sets. Remove deletes a set from its index once it becomes empty.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using BridaNia.MetaModel.CompoundKeys;
using BridaNia.RuntimeCommon;
namespace BridaNia.MetaModel.ModelFeatures
{
    public abstract class BaseModelFeaturesManager<TModelFeatureUsage>
        where TModelFeatureUsage : IModelFeatureUsage
    {
        /// <summary>
        /// Returns a copy taken under the dictionary lock that Add and Remove hold.
        /// </summary>
        public IEnumerable<TModelFeatureUsage> AllUsages
        {
            get
            {
                lock (this.usagesByFeature)
                {
                    return this.usagesByFeature.Values.SelectMany(set => set).ToList();
                }
            }
        }

        /// <summary>
        /// Besides indexing usages by feature, this dictionary is the lock object for every
        /// mutation and every copy taken by the readers.
        /// </summary>
        protected readonly ConcurrentDictionary<ModelFeature, HashSet<TModelFeatureUsage>> usagesByFeature = new ConcurrentDictionary<ModelFeature, HashSet<TModelFeatureUsage>>();
        protected readonly ConcurrentDictionary<ICompoundKey, HashSet<TModelFeatureUsage>> usagesByObject = new ConcurrentDictionary<ICompoundKey, HashSet<TModelFeatureUsage>>();
        /// <summary>
        /// Shared empty fallback for lookups that find nothing; it is only copied with ToList and
        /// never mutated.
        /// </summary>
        protected static readonly HashSet<TModelFeatureUsage> NoUsages = new HashSet<TModelFeatureUsage>();

        public BaseModelFeaturesManager()
        {
        }

        protected virtual void Add(TModelFeatureUsage usage)
        {
            ICompoundKey objectCompoundKey = usage.ObjectCompoundKey;
            // GetOrAdd keeps the per-feature set unique across threads, but HashSet itself is not
            // thread-safe, so every mutation below holds the same dictionary lock that Remove takes.
            lock (this.usagesByFeature)
            {
                HashSet<TModelFeatureUsage> usages = this.usagesByFeature.GetOrAdd(usage.Feature, id => new HashSet<TModelFeatureUsage>());

                lock (usages)
                {
                    // The set ignores a usage equal to one already recorded, so adding the same
                    // usage twice keeps one entry.
                    usages.Add(usage);
                }

                HashSet<TModelFeatureUsage> featuresUsed = this.usagesByObject.GetOrAdd(objectCompoundKey, key => new HashSet<TModelFeatureUsage>());

                lock (featuresUsed)
                {
                    featuresUsed.Add(usage);
                }
            }
        }

        protected virtual void Remove(TModelFeatureUsage usage)
        {
            ICompoundKey objectCompoundKey = usage.ObjectCompoundKey;
            // Locks the whole dictionary, the same lock Add takes, so a Remove is serialized
            // against Add.
            lock (this.usagesByFeature)
            {
                // A usage that was never recorded is simply not found, and nothing changes.
                if (this.usagesByFeature.TryGetValue(usage.Feature, out HashSet<TModelFeatureUsage> usages))
                {
                    usages.Remove(usage);
                    // Dropping the feature key when its last usage goes means
                    // GetAllModelFeaturesUsages lists only features that still have usages.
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
        /// Returns a copy, empty when nothing is recorded; callers must not modify the
        /// result.
        /// </summary>
        public IEnumerable<TModelFeatureUsage> GetModelFeaturesUsages(CompoundKey key)
        {
            lock (this.usagesByFeature)
            {
                // The caller's CompoundKey is matched against the ICompoundKey keys stored by Add.
                return this.usagesByObject.GetValueOrDefault(key, NoUsages).ToList();
            }
        }

        public IEnumerable<TModelFeatureUsage> GetUsages(ModelFeature feature)
        {
            lock (this.usagesByFeature)
            {
                return this.usagesByFeature.GetValueOrDefault(feature, NoUsages).ToList();
            }
        }

        /// <summary>
        /// Unlike the other readers this takes no lock; ConcurrentDictionary.Keys returns a
        /// point-in-time copy of the features that currently have usages.
        /// </summary>
        public IEnumerable<ModelFeature> GetAllModelFeaturesUsages()
            => this.usagesByFeature.Keys;
    }
}

/*
 * Keeps an eSpace's model-feature usages in step with its objects, using the base class's indexes
 * by feature and by object. Every Add and Remove first records an undo operation, then updates the
 * base indexes, clears the cached verify messages and logs a debug telemetry event; undo and redo
 * call back into these same Add and Remove methods. RecalculateUsages compares what an object
 * reports now against what is stored, and ClearUsages drops every usage of one object. Usages are
 * saved and loaded in two XML fragments, split by whether the feature predates continuous
 * delivery, and Store puts the set of used features into the header.
 */
using BridaNia.Internal.Db;
using ServiceStudio.Merge;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Model.PropertyDescriptors;
using ServiceStudio.Serialization;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Undo;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.ModelFeatures
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using BridaNia.RuntimeCommon;
    using BridaNia.MetaModel.CompoundKeys;
    using BridaNia.MetaModel.ModelFeatures;
    using BridaNia.Model.Implementation.Oml;

    using ServiceStudio.CrashAPI;
    using ServiceStudio.Telemetry.Data;
    using ServiceStudio.Verify;

    using ServiceStudio.Common.Observability;
    using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;

    class ModelFeaturesManager : BaseModelFeaturesManager<ModelFeatureUsage>, IModelFeaturesManager_ForTestsOnly, IModelFeaturesManager
    {
        /// <summary>
        /// Used for the Closed check, the OML header and fragments, and the InstanceId under which
        /// undo operations are registered.
        /// </summary>
        internal ESpace eSpace;
        private readonly ILogger logger;

        public ModelFeaturesManager(ESpace eSpace)
        {
            // Usage add and remove events are logged through this logger at Debug level.
            this.logger = new Logger(
                "d5ce1704-56dd-56e6-9436-c8b445401c8d",
                Runtime.Instance,
                null
            );

            this.eSpace = eSpace;
        }

        #region VerifyMessages

        /// <summary>
        /// Messages built once, paired with the ServerModelFeaturesInfo instance they were built
        /// for; a null array means they must be rebuilt.
        /// </summary>
        private (VerifyMessage[] Cache, global::ServiceStudio.ServerCommunications.API.ServerModelFeaturesInfo? Info) verifyMessagesCache;

        public IEnumerable<VerifyMessage> GetModelFeaturesVerifyMessages(IServerCommunicationsProvider? commProvider)
        {
            if (this.eSpace.Closed)
            {
                // The eSpace is no longer being used, but someone might still be holding a reference to the manager and making requests
                return [];
            }

            var requestInfo = commProvider?.ServerModelFeaturesInfo;
            var (cachedMessages, cachedInfo) = this.verifyMessagesCache;
            // Rebuilds when the cache was cleared or the info is a different instance, compared by
            // reference; e.g. two calls with a null provider both see null info and reuse the
            // first result.
            if (cachedMessages is null || !ReferenceEquals(cachedInfo, requestInfo))
            {
                // Skips usages whose object can't be found, and Distinct keeps one copy of a
                // message that several usages produce.
                cachedMessages =
                    [
                        ..
                        this.AllUsages.Where(usage => usage.Object is not null)
                            .Select(usage => ModelFeatures.GetModelFeatureVerifyMessage(usage, commProvider))
                            .Where(msg => msg is not null)
                            .Distinct()
                    ];
                cachedInfo = requestInfo;
                this.verifyMessagesCache = (cachedMessages, cachedInfo);
            }

            return cachedMessages;
        }

        /// <summary>
        /// Called on every Add and Remove so that the next query rebuilds the messages.
        /// </summary>
        private void InvalidateVerifyMessageCache()
        {
            this.verifyMessagesCache = (null, null);
        }

        #endregion VerifyMessages

        #region Usages management

        void IModelFeaturesManager_ForTestsOnly.AddUsage(ModelFeature feature, AbstractObject obj, PropertyDescriptor? property)
        {
            this.AddUsage(feature, obj, property);
        }

        private void AddUsage(ModelFeature feature, AbstractObject obj, PropertyDescriptor? property = null)
        {
            var usage = new ModelFeatureUsage(feature, obj, property);
            this.Add(usage);
        }

        /// <summary>
        /// Load and undo/redo also come through here, so every path records an operation, updates
        /// the indexes, clears the cache and logs, in that order.
        /// </summary>
        protected override void Add(ModelFeatureUsage usage)
        {
            AddUsageOperation.Create(this, usage);
            base.Add(usage);
            this.InvalidateVerifyMessageCache();
            this.LogUsageToTelemetry(usage, "Add");
        }

        void IModelFeaturesManager_ForTestsOnly.RemoveUsage(ModelFeature feature, AbstractObject obj, PropertyDescriptor? property)
        {
            this.RemoveUsage(feature, obj, property);
        }

        private void RemoveUsage(ModelFeature feature, AbstractObject obj, PropertyDescriptor? property)
        {
            // A new usage that is equal by value to the stored one; removal works because Equals
            // and GetHashCode match on feature, object id and property name.
            this.Remove(new ModelFeatureUsage(feature, obj, property));
        }

        protected override void Remove(ModelFeatureUsage usage)
        {
            RemoveUsageOperation.Create(this, usage);
            base.Remove(usage);
            this.InvalidateVerifyMessageCache();
            this.LogUsageToTelemetry(usage, "Remove");
        }

        private void LogUsageToTelemetry(ModelFeatureUsage usage, string type)
        {
            // The parameters are built inside the callback passed to Log; they hold the feature
            // Uuid and the property name but nothing about the object.
            this.logger.Log(
                LogLevel.Debug,
                "ModelFeatureUsage",
                () => {
                    var parameters = new Dictionary<string, object?>()
                    {
                        { "Type", type },
                        { "Feature", usage.Feature.Uuid.ToString() }
                    };

                    if (usage.PropertyName is {} propertyName)
                    {
                        parameters.Add("Property", propertyName);
                    }

                    return new TelemetryParameters(parameters);
                }
            );
        }
        #endregion Usages management

        #region Search

        public IEnumerable<ModelFeatureUsage> GetModelFeaturesUsages(AbstractObject obj)
        {
            // A null object id sends a null compound key to the base lookup.
            return this.GetModelFeaturesUsages(obj.Id?.CompoundKey);
        }

        #endregion Search

        #region Serialization

        public void Store(OmlHeader header)
        {
            // Copy is important because the entity may be modified by other threads attempting to
            // check the model features (e.g.: verification step) while this thread is serializing it
            var featuresCopy = new HashSet<ModelFeature>(this.GetAllModelFeaturesUsages());
            header.ModelFeatures = featuresCopy;
            // Lists the ids of all known features that predate continuous delivery, not only the
            // ones in use.
            header.KnownPreContinuousDeliveryModelFeatures
                = new HashSet<string>(
                    ModelFeatures
                        .All
                        .Where(f => f.PredatesContinuousDelivery)
                        .Select(f => f.Id)
                );
        }

        public void Load(IXmlDeserializer loader)
        {
            // Header features go in first and built-in features second, so if both have id "X",
            // the map keeps the built-in one.
            var featuresById = new Dictionary<string, ModelFeature>();
            this.eSpace.Oml.Header.ModelFeatures.Apply(f => featuresById[f.Id] = f);
            ModelFeatures.All.Apply(f => featuresById[f.Id] = f);

            this.Load(loader, "ModelFeatures", featuresById, false);
            // The pre-continuous-delivery fragment is optional, while the ModelFeatures fragment
            // is always read.
            if (this.eSpace.Oml.HasFragment("PreCDModelFeatures"))
            {
                this.Load(loader, "PreCDModelFeatures", featuresById, true);
            }
        }

        private void Load(IXmlDeserializer loader, string fragment, Dictionary<string, ModelFeature> featuresById, bool isPreCdFeaturesFragment)
        {
            // Each child goes through Add, with its undo operation, cache clearing and telemetry;
            // an unknown feature is asserted to appear only in the pre-continuous-delivery
            // fragment, and the dummy usage is returned for it.
            loader.LoadChildrenInSeparateFragment(
                fragment,
                () => {
                    var usage = ModelFeatureUsage.Load(loader, featuresById);
                    if (usage is not null)
                    {
                        this.Add(usage);
                        return usage;
                    }

                    DebugExtensions.MustBeTrue(isPreCdFeaturesFragment, $"Uknown model feature found while trying to load the {fragment} fragment");
                    return ModelFeatureUsage.DummyModelFeatureUsage;
                }
            );
        }

        public void Save(IXmlSerializer saver)
        {
            // Order usages by feature, object and property. Avoids noise on VC.
            var orderedByFragmentAndUsage = this.usagesByFeature
                .SelectMany(kvp => kvp.Value).OrderBy(u => u.Feature.Id).ThenBy(u => u.ObjectId.GetObjectKey()).ThenBy(u => u.PropertyName);

            // The LINQ query is deferred, so it runs once for each fragment; each usage goes to
            // exactly one fragment according to PredatesContinuousDelivery.
            saver.SaveChildrenInSeparateFragment("ModelFeatures", orderedByFragmentAndUsage.Where(f => !f.Feature.PredatesContinuousDelivery));
            saver.SaveChildrenInSeparateFragment("PreCDModelFeatures", orderedByFragmentAndUsage.Where(f => f.Feature.PredatesContinuousDelivery));
        }
        #endregion Serialization


        public void RecalculateUsages(AbstractObject obj)
        {
            /*
             * When merging, we don't have the fully merged object in the main eSpace yet,
             * so we can't recalculate usages until we are done merging.
             *
             * If the object is being merged, this method will be called again later during the CallOnLoadedOrGlobal context of the object, at which point merge will be considered finished!
             */
            if (obj.IsMerging && obj.MergeStep.IsOneOf(MergeStep.CreateObjects, MergeStep.MergeProperties, MergeStep.MergeMergeableProperties))
            {
                return;
            }

            // When no usages are stored for this object, every reported usage is added with no
            // comparison.
            if (!this.usagesByObject.TryGetValue(obj.Id.CompoundKey, out HashSet<ModelFeatureUsage> existingUsages))
            {
                AddAllModelFeaturesUsages((feature, prop) => this.AddUsage(feature, obj, prop));
                return;
            }

            /*
             * The already existing usages are modifyied on-the-fly while we add new usages
             * to avoid doing 2 passes over the same data.
             *
             * For that, we need to make a copy of the existing usages so that we can modify
             * the existing collection without failing a ForEach iteration.
             */
            existingUsages = new HashSet<ModelFeatureUsage>(existingUsages);

            // Each reported (feature, property) pair either uses up a matching stored usage or
            // adds a new one, and whatever is left in the copy was not reported. E.g. stored {A, B
            // on p}, reported {A, C}: A is used up, C is added, and B on p is removed.
            AddAllModelFeaturesUsages((feature, prop) =>
            {
                // Matches on the property resolved now, compared with ==, not on the stored
                // PropertyName.
                var usage = existingUsages.FirstOrDefault(u => (u.Feature == feature) && (u.Property == prop));

                // If the usage already exists, therefore no need for changes. Otherwise we create a new one!
                if (usage is not null)
                {
                    existingUsages.Remove(usage);
                }
                else
                {
                    this.AddUsage(feature, obj, prop);
                }
            });

            // Delete all usages that were not touched
            existingUsages.Apply(u => this.Remove(u));

            // Gathers the usages the object reports itself, then adds either the property-less
            // usages of a custom object or the usages a parent custom object reports for this
            // custom property.
            void AddAllModelFeaturesUsages(Action<ModelFeature, PropertyDescriptor?> addUsage)
            {
                obj.AddModelFeaturesUsages(addUsage);

                if (obj is ICustomObject customObject)
                {
                    // Usages of the custom object itself
                    customObject.AddModelFeaturesUsages((feature, prop) =>
                    {
                        // Property-level usages of a custom object are picked up when each of its
                        // CustomProperty objects is recalculated, through the branch below.
                        if (prop is null)
                        {
                            addUsage(feature, null);
                        }
                    });
                    // Returns early, so a custom object never reaches the CustomProperty check.
                    return;
                }

                if (obj is CustomProperty customProp)
                {
                    // Usages of this property, reported by its parent custom object
                    var parent = (ICustomObject)customProp.Parent;
                    parent.AddModelFeaturesUsages((feature, prop) =>
                    {
                        // Reference comparison keeps only the parent's entries for this property;
                        // they are stored against its EffectiveValuePropertyDescriptor.
                        if (ReferenceEquals(prop, customProp.Property))
                        {
                            addUsage(feature, customProp.EffectiveValuePropertyDescriptor);
                        }
                    });
                }
            }
        }

        public void ClearUsages(AbstractObject obj)
        {
            if (this.usagesByObject.TryGetValue(obj.Id.CompoundKey, out HashSet<ModelFeatureUsage> usages))
            {
                // ToArray takes a copy first, so each Remove works from a fixed list rather than
                // the set held in usagesByObject.
                usages.ToArray().Apply(u => this.Remove(u));
            }
        }

        /// <summary>
        /// Explicit interface members that forward to the base class.
        /// </summary>
        IEnumerable<ModelFeatureUsage> IModelFeaturesManager.AllUsages => base.AllUsages;

        IEnumerable<ModelFeature> IModelFeaturesManager.GetAllModelFeaturesUsages() => base.GetAllModelFeaturesUsages();

        IEnumerable<ModelFeatureUsage> IModelFeaturesManager.GetUsages(ModelFeature feature) => base.GetUsages(feature);

        #region Undo

        /// <summary>
        /// Undo removes this exact usage and Redo adds it again, both through the manager's own Add
        /// and Remove; Dispose has nothing to free.
        /// </summary>
        private class AddUsageOperation : Operation
        {
            private readonly ModelFeaturesManager featuresManager;
            private readonly ModelFeatureUsage usage;

            private AddUsageOperation(ModelFeaturesManager featuresManager, ModelFeatureUsage usage)
            {
                this.featuresManager = featuresManager;
                this.usage = usage;
            }

            public static void Create(ModelFeaturesManager featuresManager, ModelFeatureUsage usage)
            {
                // Registered under the eSpace's InstanceId; the operation is built by a factory
                // delegate passed to CreateAndAdd.
                Operation.CreateAndAdd(featuresManager.eSpace.InstanceId, () => new AddUsageOperation(featuresManager, usage));
            }

            public override void Undo()
            {
                this.featuresManager.Remove(this.usage);
            }

            public override void Redo()
            {
                this.featuresManager.Add(this.usage);
            }

            public override void Dispose()
            {
            }

            public override string ToString()
            {
                return $"ModelFeaturesManager.Add {this.usage}";
            }
        }

        /// <summary>
        /// The mirror of AddUsageOperation: Undo adds the usage back and Redo removes it again.
        /// </summary>
        private class RemoveUsageOperation : Operation
        {
            private readonly ModelFeaturesManager featuresManager;
            private readonly ModelFeatureUsage usage;

            private RemoveUsageOperation(ModelFeaturesManager featuresManager, ModelFeatureUsage usage)
            {
                this.featuresManager = featuresManager;
                this.usage = usage;
            }

            public static void Create(ModelFeaturesManager featuresManager, ModelFeatureUsage usage)
            {
                Operation.CreateAndAdd(featuresManager.eSpace.InstanceId, () => new RemoveUsageOperation(featuresManager, usage));
            }

            public override void Undo()
            {
                this.featuresManager.Add(this.usage);
            }

            public override void Redo()
            {
                this.featuresManager.Remove(this.usage);
            }

            public override void Dispose()
            {
            }

            public override string ToString()
            {
                return $"ModelFeaturesManager.Remove {this.usage}";
            }
        }

        #endregion Undo
    }
}

/*
 * Adapts the static FeaturesProvider and the ModelFeatures checks to the plugin-facing
 * IFeaturesProvider interface. The feature checks are passed straight through, and the context is
 * cast to a top-level presenter to reach its server communications provider. The constructor
 * subscribes to the static provider's initialization and save events. Initialization listeners
 * that arrive early are queued in onInitialize until that event fires, and value-update listeners
 * are invoked on every save.
 */
#pragma warning disable 1591
#pragma warning disable 1573
#pragma warning disable 0162
#pragma warning disable 0219
#pragma warning disable 0414
#pragma warning disable 0436
#pragma warning disable 1570
using System;
using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.ModelFeatures;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.Model;
using ServiceStudio.PluginAPI.Services;
using ServiceStudio.Presenter;

namespace ServiceStudio.BuiltInBehaviors.Providers
{
    
    internal class FeaturesService : IFeaturesProvider
    {
        public bool CanBeLoaded(ModelFeature feature)
        {
            return ModelFeatures.ModelFeatures.CanBeLoaded(feature);
        }
        
        public bool CanBeUsedInServiceStudio(ModelFeature feature, IContext context)
        {
            // A null context passes a null provider through. A non-null context that is not an
            // IBaseTopLevelPresenter makes the cast throw InvalidCastException, and the same holds
            // for the two methods below.
            return ModelFeatures.ModelFeatures.CanBeUsedInServiceStudio(feature, ((IBaseTopLevelPresenter)context)?.ServerCommunicationsProvider);
        }
        
        public bool CanBeUsedInServer(ModelFeature feature, IContext context)
        {
            return ModelFeatures.ModelFeatures.CanBeUsedInServer(feature, ((IBaseTopLevelPresenter)context)?.ServerCommunicationsProvider);
        }
        
        public bool CanBeUsedInServerAndServiceStudio(ModelFeature feature, IContext context)
        {
            return ModelFeatures.ModelFeatures.CanBeUsedInServerAndServiceStudio(feature, ((IBaseTopLevelPresenter)context)?.ServerCommunicationsProvider);
        }
        
        public bool IsFeatureEnabled(string featureName) => FeaturesProvider.GetValue<bool>(featureName);
        
        public T GetValue<T>(string featureName) => FeaturesProvider.GetValue<T>(featureName);
        
        public event Action Initialized
        {
            add
            {
                // If the static provider is already initialized, the handler is run at once and
                // never stored, so a late subscriber still gets exactly one call.
                if (FeaturesProvider.IsInitialized)
                {
                    value();
                }
                else
                {
                    onInitialize += value;
                }
            }
            
            remove
            {
                // Handlers added after initialization were never stored, so removing one then has
                // nothing to undo.
                if (!FeaturesProvider.IsInitialized)
                {
                    onInitialize -= value;
                }
            }
        }

        private event Action onInitialize;
        public event Action ValuesUpdated
        {
            add { onUpdate   += value; }
            remove { onUpdate   -= value; }
        }

        private event Action onUpdate;

        public FeaturesService()
        {
            FeaturesProvider.InitializeAndLoad += NotifyInitializationListeners;
            FeaturesProvider.ValuesSaved += NotifyValuesUpdateListeners;
        }
        
        private void NotifyInitializationListeners()
        {
            // Unsubscribing before invoking and clearing onInitialize afterwards make this a
            // one-shot notification: each queued handler runs once and is then released.
            FeaturesProvider.InitializeAndLoad -= NotifyInitializationListeners;
            onInitialize?.Invoke();
            onInitialize = null;
        }
        private void NotifyValuesUpdateListeners()
        {
            // Unlike initialization, these listeners stay subscribed and are called again on every
            // ValuesSaved event.
            onUpdate?.Invoke();
        }
    }
}

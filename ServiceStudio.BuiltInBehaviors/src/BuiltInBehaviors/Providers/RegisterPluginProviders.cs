/*
 * Registers one instance of each of five built-in plugin service implementations when the
 * auto-registry mechanism constructs this type. All the work happens in the constructor.
 */
#pragma warning disable 1591
#pragma warning disable 1573
#pragma warning disable 0162
#pragma warning disable 0219
#pragma warning disable 0414
#pragma warning disable 0436
#pragma warning disable 1570
using BridaNia.Model.UI;
using ServiceStudio.BuiltInBehaviors.Providers;
using ServiceStudio.PluginAPI;
using ServiceStudio.PluginAPI.Features;
using ServiceStudio.PluginAPI.Model.UI;
using ServiceStudio.PluginAPI.Services;

namespace ServiceStudio.BuiltInBehaviors.Providers
{
    
    internal sealed class RegisterPluginProviders : AutoRegistryType<RegisterPluginProviders>
    {
        public RegisterPluginProviders()
        {
            ServicesRegistry.RegisterService<IPictureCommandsProvider>(new PictureCommandsProvider(), false);
            ServicesRegistry.RegisterService<IDataSourceOperationsProvider>(new DataSourceOperationsProvider(), false);
            ServicesRegistry.RegisterService<ISettingsProvider>(new SettingsProvider(), false);
            ServicesRegistry.RegisterService<IResourcesProvider>(new ResourcesProvider(), false);
            // Constructing FeaturesService here is what subscribes it to the static
            // FeaturesProvider events, so initialization listeners can be queued from registration
            // onward.
            ServicesRegistry.RegisterService<IFeaturesProvider>(new FeaturesService(), false);
        }
    }
}

using BridaNia.MetaModel.ModelFeatures;
using ServiceStudio.PluginAPI.Model;

namespace ServiceStudio.PluginAPI.Features;

/// <summary>
/// Reads feature flags and checks whether model features are available in the current context.
/// </summary>
public interface IFeaturesProvider
{
	/// <summary>Verifies if a feature flag (boolean) is enabled</summary>
	/// <param name="featureName">Name of the feature</param>
	/// <returns>True if the feature is enabled; False if the feature is disabled or it cannot be found</returns>
	bool IsFeatureEnabled(string featureName);

	/// <summary>Returns the value of a feature flag (version)</summary>
	/// <param name="featureName">Name of the feature</param>
	/// <typeparam name="T">Type of the Feature</typeparam>
	/// <returns>Value of the Feature</returns>
	T? GetValue<T>(string featureName);

	/// <summary>Checks if the given feature can be loaded</summary>
	/// <param name="feature">Feature traits: type, Key and Default value</param>
	bool CanBeLoaded(ModelFeature feature);

	/// <summary>Checks if the given feature can be used in Service Studio</summary>
	/// <param name="feature">Feature traits: Type, Key and Default value</param>
	/// <param name="context">Current context (ex: Service Studio (Desktop, Browser Based or C#))</param>
	/// <returns>True | False</returns>
	bool CanBeUsedInServiceStudio(ModelFeature feature, IContext context);

	/// <summary>Checks if the given feature can be used in the Runtime</summary>
	/// <param name="feature">Feature traits: Type, Key and Default value</param>
	/// <param name="context">Current context (ex: Service Studio (Desktop, Browser Based or C#))</param>
	/// <returns>True | False</returns>
	bool CanBeUsedInServer(ModelFeature feature, IContext context);

	/// <summary>Checks if the given feature can be used in the both Service Studio and Runtime</summary>
	/// <param name="feature">Feature traits: Type, Key and Default value</param>
	/// <param name="context">Current context (ex: Runtime, Service Studio (Desktop, Browser Based or C#))</param>
	/// <returns>True | False</returns>
	bool CanBeUsedInServerAndServiceStudio(ModelFeature feature, IContext context);

	/// <summary>Triggered when Static Features are initialized</summary>
	event Action Initialized;

	/// <summary>Triggered when Static Features values are updated</summary>
	event Action ValuesUpdated;
}

using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Plugins.AI.Common.Engine {
	/// <summary>
	/// Provides the interface for custom Get Feature Context For Troubleshooting in the case of Error happening.
	/// To be used in conjunction with SuggestionProviderBase,
	/// by providing the different objects containing the Context param in SendExceptionErrorTelemetry
	/// </summary>
	public interface ITelemetryProvider<TContextType> {
		/// <summary>
		/// Gets the information of the custom File and ItemId to better pinpoint for troubleshooting.
		/// </summary>
		TelemetryParameters GetFeatureContextForTroubleshooting(TContextType context);
	}
}

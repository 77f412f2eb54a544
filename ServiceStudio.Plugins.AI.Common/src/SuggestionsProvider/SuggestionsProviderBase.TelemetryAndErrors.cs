/*
 * Adds error reporting and telemetry to the suggestion provider base. HandlePredictionTaskResult
 * runs a delegate that produces the suggestion task and sends any failure to
 * SendExceptionErrorTelemetry. Errors and the initialization event are logged through one static
 * Telemetry instance, tagged with the emitter name that each concrete provider supplies.
 */
using ServiceStudio.Framework.Concurrency;
using System;
using System.Threading.Tasks;
using ServiceStudio.CrashAPI;
using ServiceStudio.PluginAPI.Telemetry;
using System.Reflection;
using ServiceStudio.Plugins.AI.Common.Telemetry;
using Events = ServiceStudio.Plugins.AI.Common.Telemetry.Events;
using PluginAPI = ServiceStudio.PluginAPI;
using BridaNia.RuntimeCommon.Utils;
using ServiceStudio.PluginAPI.Suggestions;
using ServiceStudio.PluginAPI.Common;
using ServiceStudio.Plugins.AI.Common.Engine;

namespace ServiceStudio.Plugins.AI.Common.SuggestionsProvider {
	public abstract class SuggestionsProviderBase<TConcreteProviderType, TApplicableType, TSuggestionType> : PluginAPI.Suggestions.SuggestionsProvider<TConcreteProviderType, TApplicableType, TSuggestionType>
		where TConcreteProviderType : SuggestionsProviderBase<TConcreteProviderType, TApplicableType, TSuggestionType>, new()
		where TSuggestionType : ISuggestion {

		/// <summary>
		/// Static fields of a generic class exist once per closed type, so each concrete provider
		/// gets its own instance tied to its own assembly.
		/// </summary>
		protected static readonly PluginAPI.Telemetry.Telemetry Telemetry = new PluginAPI.Telemetry.Telemetry(typeof(TConcreteProviderType).Assembly);

		protected abstract string TelemetryEventEmitter { get; }
		protected abstract ITelemetryProvider<TApplicableType> TelemetryProvider { get; }
		/// <summary>
		/// The inner handler covers failures of the returned task, while OnError covers exceptions
		/// thrown by the delegate before any task exists.
		/// </summary>
		protected Task<Results<TSuggestionType>> HandlePredictionTaskResult(Func<Task<Results<TSuggestionType>>> result, TApplicableType context) =>
			Safe
			.Function(() => result().WithSilentErrorHandling(GetType().Name, (Exception exc) =>
			{
				SendExceptionErrorTelemetry(exc, context);
			}))
			.OnError(exception =>
			{
				SendExceptionErrorTelemetry(exception, context);
				// When the delegate itself throws, the error handler yields null instead of a
				// task.
				return null;
			})
			.ExecuteWithSilentErrorHandling(GetType().Name);

		protected void SendInitializationTelemetry(TelemetryParameters initializationDetails = null) => 
			Telemetry.Event(
				Events.ProviderInitialized.ToString(),
				TelemetryEventEmitter,
				initializationDetails
			);

		/// <summary>
		/// The flattened message is merged with the feature's context parameters, so
		/// TelemetryProvider is read only when an error is reported.
		/// </summary>
		protected void SendExceptionErrorTelemetry(Exception exception, TApplicableType context) =>
			Telemetry.Event(
				Events.ErrorCreatingSuggestions.ToString(),
				TelemetryEventEmitter,
				new TelemetryParameters 
				{
					{ "message", ExceptionUtils.GetFlattenedErrorMessage(exception) }
				}.Merge(TelemetryProvider.GetFeatureContextForTroubleshooting(context))
			);
	}
}

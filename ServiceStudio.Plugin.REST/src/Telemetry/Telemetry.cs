/*
 * Sends REST plugin telemetry through one shared PluginAPI Telemetry instance tied to the assembly
 * that contains RestClient. Each public method builds an event object through its OnEvent factory
 * and posts it under the event's fixed name, together with the emitter type's simple name. Any
 * exception is caught and logged through OSTrace instead of reaching the caller.
 */
using BridaNia.RuntimeCommon;
using ServiceStudio.Plugin.REST.Parser;
using ServiceStudio.PluginAPI.Telemetry;
using System;
using System.Reflection;

namespace ServiceStudio.Plugin.REST.Telemetry
{
    internal static class Telemetry
    {
        private static readonly PluginAPI.Telemetry.Telemetry Instance = new PluginAPI.Telemetry.Telemetry(Assembly.GetAssembly(typeof(RestClient)));

        /// <summary>
        /// Reports an import that produced nothing usable: no model-creation time, no warnings and
        /// zero total actions, with the client optional.
        /// </summary>
        public static void SendInvalidImportSwaggerResult<T>(
            AbstractSwaggerParser<T> parser,           // mandatory
            Type eventEmitter,
            IRestClient? client = null,
            bool isFromCrash = false,
            bool isRefresh = false)                    // only true when refreshing
            where T : AbstractSwaggerSchema
        {
            // Arguments after modelCreationTimeMs are positional, so isRefresh must come before
            // isFromCrash here to match the parameter order of SendImportSwaggerResult.
            SendImportSwaggerResult(client, parser, modelCreationTimeMs: 0, Warnings.Empty(), eventEmitter, 0, isRefresh, isFromCrash);
        }

        public static void SendImportSwaggerResult<T>(
            IRestClient? client,  // mandatory
            AbstractSwaggerParser<T> parser,           // mandatory
            long modelCreationTimeMs,
            Warnings importWarnings,
            Type eventEmitter,
            int totalActionsCount,
            bool isRefresh,                            // only true when refreshing
            bool isFromCrash = false)
            where T : AbstractSwaggerSchema
        {
            try
            {
                // OnEvent takes isFromCrash before isRefresh, the reverse of this method's own
                // order, which is why the arguments are passed in this order.
                var @event = ImportSwaggerResultEvent.OnEvent(client, parser, modelCreationTimeMs, importWarnings, totalActionsCount, isFromCrash, isRefresh);

                // Only the emitter type's Name is sent, not its full name, so emitters are
                // identified without their namespaces.
                Instance.Event(
                    eventName: ImportSwaggerResultEvent.EventName,
                    eventEmitter: eventEmitter.Name,
                    parameters: @event.ToTelemetryParameters()
                );
            }
            catch (Exception ex)
            {
                // Failures while building or sending the event are logged and swallowed, so
                // telemetry errors never interrupt the caller.
                OSTrace.Error($"{nameof(Telemetry)}: Failed to send telemetry", ex);
            }
        }

        public static void SendChosenRestMethodImportOptionResult(RestActionDescriptor.UIContext.ImportFrom restMethodsImportOptionChosen, Type eventEmitter)
        {
            try
            {
                var @event = ChooseRESTMethodsImportOptionsResultEvent.OnEvent(restMethodsImportOptionChosen);

                Instance.Event(
                    eventName: ChooseRESTMethodsImportOptionsResultEvent.EventName,
                    eventEmitter: eventEmitter.Name,
                    parameters: @event.ToTelemetryParameters()
                );
            }
            catch (Exception ex)
            {
                OSTrace.Error($"{nameof(Telemetry)}: Failed to send telemetry", ex);
            }
        }

        public static void SendAddRESTSingleMethodResult(IRestAction action, Type eventEmitter)
        {
            try
            {
                var @event = AddRESTSingleMethodResultEvent.OnEvent(action);

                Instance.Event(
                    eventName: AddRESTSingleMethodResultEvent.EventName,
                    eventEmitter: eventEmitter.Name,
                    parameters: @event.ToTelemetryParameters()
                );
            }
            catch (Exception ex)
            {
                OSTrace.Error($"{nameof(Telemetry)}: Failed to send telemetry", ex);
            }
        }
    }
}

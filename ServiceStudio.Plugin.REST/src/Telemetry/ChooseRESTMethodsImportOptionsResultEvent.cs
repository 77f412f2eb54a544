/*
 * Records which source the user picked for importing REST methods, as a one-value telemetry event.
 * The constructor is private, so instances come only from OnEvent. ToTelemetryParameters pairs the
 * fixed event name with the chosen value, passed as the enum itself rather than as a string.
 */
using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.Plugin.REST.Telemetry
{
    internal class ChooseRESTMethodsImportOptionsResultEvent
    {
        public const string EventName = "ChooseRESTMethodsImportOptionsResult";

        public RestActionDescriptor.UIContext.ImportFrom RESTMethodsImportOptionChosen { get; private set; }

        private ChooseRESTMethodsImportOptionsResultEvent(RestActionDescriptor.UIContext.ImportFrom restMethodsImportOptionChosen)
        {
            RESTMethodsImportOptionChosen = restMethodsImportOptionChosen;
        }

        public TelemetryParameters ToTelemetryParameters()
            => new TelemetryParameters
            {
                { "eventName", EventName },
                { nameof(RESTMethodsImportOptionChosen), RESTMethodsImportOptionChosen },
            };

        public static ChooseRESTMethodsImportOptionsResultEvent OnEvent(RestActionDescriptor.UIContext.ImportFrom restMethodsImportOptionChosen)
        {
            return new ChooseRESTMethodsImportOptionsResultEvent(restMethodsImportOptionChosen);
        }
    }
}

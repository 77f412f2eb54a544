namespace ServiceStudio.Telemetry.Events {
    /// <summary>
    /// The outcome of a WSDL import (TelemetryImportWSDLResult), parsed from its name.
    /// </summary>
    public enum ImportWSDLResult {
        Success,
        Warning,
        Error
    }
}

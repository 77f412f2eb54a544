/*
 * Declares a connection view that holds a SapConnectionInfo and an IsUpdate flag, and raises
 * events for continue, cancel, help and telemetry.
 */
namespace ServiceStudio.Plugin.SAP.UI
{
    public interface ISapConnectionView
    {
        event SapConnectionViewContinueClickedEventHandler ContinueClicked;
        event SapConnectionViewCancelClickedEventHandler CancelClicked;
        event SapConnectionViewHelpClickedEventHandler HelpClicked;
        event SapConnectionViewSendTelemetryEventEventHandler SendTelemetryEvent;

        bool IsUpdate { get; set; }
        SapConnectionInfo ConnectionInfo { get; set; }

    }

    
    /// <summary>
    /// Returns bool so a listener can answer the view; with several subscribers, only the last
    /// one's result is returned.
    /// </summary>
    public delegate bool SapConnectionViewContinueClickedEventHandler(SapConnectionInfo connectionInfo);
    public delegate void SapConnectionViewCancelClickedEventHandler();
    public delegate void SapConnectionViewHelpClickedEventHandler();
    public delegate void SapConnectionViewSendTelemetryEventEventHandler(string eventName, TelemetryEventParameters[] telemetryParameters);
}

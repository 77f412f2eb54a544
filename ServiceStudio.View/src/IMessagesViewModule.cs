/*
 * Offers the messages view, its initial-info event and settable telemetry data.
 */
namespace ServiceStudio.View;

public interface IMessagesViewModule
{
    IMessagesView View { get; }

    event MessagesViewGetInitialMessagesInfoEventHandler GetInitialMessagesInfo;

    TelemetryInfoLegacy TelemetryData { get; set; }
}

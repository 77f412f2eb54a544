/*
 * The operations a command-line parse can select, returned by IParser as a nullable value.
 */
namespace SoldaVik
{
    internal enum Action
    {
        RegisterTask,
        UnregisterTask,
        Update,
        UpdateWithNewUpdater,
        SendTelemetry
    }
}

/// <summary>
/// Produces a DiagnosticsInfo that describes the current pending state.
/// </summary>
internal interface IPendingStateProvider
{
    DiagnosticsInfo CreatePendingState();
}

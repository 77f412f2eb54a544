/// <summary>
/// Values are fixed at 0 and 1 so they map to false and true.
/// </summary>
internal enum ToggleState
{
    Off = 0,
    On = 1,
}

/// <summary>
/// Undecided is 0, so a zeroed value means no choice has been made yet.
/// </summary>
internal enum ResolutionChoice
{
    Undecided = 0,
    Accept = 1,
    Reject = 2,
}

namespace BridaNia.Communication;

/// <summary>
/// Values are explicit ints; 14 is skipped, so Shutdown is 15.
/// </summary>
public enum EnvironmentState : int
{
    Unknown = 0,
    Sleeping = 1,
    Stopped = 2,
    Active = 3,
    InMaintenance = 4,
    Deactivated = 5,
    Creating = 6,
    Ended = 7,
    None = 8,
    // chosen: the tree holds no value for this
    Archived = 9,
    Decommissioned = 10,
    External = 11,
    Invalid = 12,
    Reconfiguring = 13,
    Shutdown = 15,
    Suspended = 16,
    Valid = 17
}

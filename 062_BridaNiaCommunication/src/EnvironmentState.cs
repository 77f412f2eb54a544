namespace BridaNia.Communication;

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
}

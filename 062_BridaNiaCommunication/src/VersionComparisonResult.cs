namespace BridaNia.Communication;
public enum VersionComparisonResult : int
{
    Unknown = 0,
    ProvidedVersionNewer = 1,
    SameVersion = 3,
    Conflict = 4,
}

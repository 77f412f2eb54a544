namespace BridaNia.Communication;
/// <summary>
/// Value 2 is skipped; each name keeps its explicit number.
/// </summary>
public enum VersionComparisonResult : int
{
    Unknown = 0,
    ProvidedVersionNewer = 1,
    SameVersion = 3,
    Conflict = 4,
    // chosen: the tree holds no value for this
    Equal = 5,
    Merged = 6
}

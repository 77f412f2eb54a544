
/// <summary>
/// The presenter of the version conflict dialog, as the presenter factory hands it out.
/// </summary>
public abstract class VersionConflictBase
{
}

/// <summary>
/// Exposes one read-only flag, IsEnabled, for implementers to report.
/// </summary>
internal interface IFeatureFlagged
{
	bool IsEnabled { get; }
}

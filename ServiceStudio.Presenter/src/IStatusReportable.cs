/// <summary>
/// Something with display text that can report whether it is complete.
/// </summary>
internal interface IStatusReportable
{
    bool IsComplete();
    string DisplayText { get; }
}

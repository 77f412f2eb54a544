/// <summary>
/// Holds one internal constant string, the base address for schedule links.
/// </summary>
internal class ScheduleLinks {
    internal const string ScheduleUrl = "https://schedule.qualified.com/";
}

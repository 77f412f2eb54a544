namespace ServiceStudio.View
{
    /// <summary>
    /// Options for repeating a schedule.
    /// </summary>
    public enum OccursOption
    {
        /// <summary>
        /// WhenPublished does not repeat on a calendar, unlike the other options.
        /// </summary>
        Daily,
        Weekly,
        DayOfMonth,
        WeekDayOfMonth,
        WhenPublished,
        // chosen: the tree holds no value for this
        Monthly,
        MonthlyDayOfWeek,
        OnIdle
    }
}

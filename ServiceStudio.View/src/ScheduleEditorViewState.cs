
/*
 * Carries a schedule editor's state and the choices it offers, bundled in one info struct. The
 * data part holds the chosen recurrence option with selected times, weekdays, days of month and a
 * single day and week-day value. The resources part lists the days of week, times, days and
 * week-of-month words to pick from. Both selections and choices are strings, not numeric indexes.
 */
namespace ServiceStudio.View 
{
    public struct ScheduleEditorViewData
    {
        public OccursOption selectedOption { get; set; }
        public string[] times { get; set; }
        public string[] weekly { get; set; }
        public string[] daysOfMonth { get; set; }
        public string dayOfMonth { get; set; }
        public string weekDayOfMonth { get; set; }
    }

    public struct ScheduleEditorViewResources
    {
        public string[] daysOfWeek { get; set; }
        public string[] times { get; set; }
        public string[] days { get; set; }
        public string[] weeksOfMonthInWords { get; set; }
    }

    public struct ScheduleEditorViewInfo 
    {
        public ScheduleEditorViewData data { get; set; }
        public ScheduleEditorViewResources resources { get; set; }
    }
}

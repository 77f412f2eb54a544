/*
 * Holds the fixed choice lists and warning texts for the schedule editor: week-of-month keys with
 * their looked-up labels, seven day labels, and generated time and day-number lists. The presenter
 * maps between stored keys and shown labels through these collections, so their order and key
 * spelling must match its parsing and formatting code.
 */
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

internal static class ScheduleOptions {

    /// <summary>
    /// Keys are the words stored in the schedule value and values are the texts shown, so loading
    /// maps key to label and saving maps label back to key.
    /// </summary>
    internal static Dictionary<string, string> WeekOfMonthLabels = new Dictionary<string, string> {
        {"First", StringResources.LookupString(37525)},
        {"Second", StringResources.LookupString(37539)},
        {"Third", StringResources.LookupString(37560)},
        {"Fourth", StringResources.LookupString(37558)},
        {"Last", StringResources.LookupString(37570)}
    };

    /// <summary>
    /// These are the same five keys as WeekOfMonthLabels, in display order; each must exist there
    /// because it is used as an indexer key.
    /// </summary>
    internal static List<string> WeeksOfMonth = new List<string> { "First", "Second", "Third", "Fourth", "Last" };

    internal static List<string> DaysOfWeek = new List<string> {
        StringResources.LookupString(37573),
        StringResources.LookupString(37598),
        StringResources.LookupString(37590),
        StringResources.LookupString(37612),
        StringResources.LookupString(37627),
        StringResources.LookupString(37628),
        StringResources.LookupString(36107)
    };

    internal static string NoTimesMessage = StringResources.LookupString(36108);
    internal static string NoWeekdaysMessage = StringResources.LookupString(36129);
    internal static string NoMonthDaysMessage = StringResources.LookupString(36186);

    internal static List<string> BuildTimeOptions() {
        var times = new List<string>();
        var time = new TimeSpan(0, 0, 0);
        var intervalMinutes = 15;
        var interval = new TimeSpan(0, intervalMinutes, 0);
        // 1440 minutes divided by 15 gives 96 slots; TimeSpan text is hh:mm:ss, so keeping five
        // characters yields 00:00, 00:15, up to 23:45.
        var count = 1440 / intervalMinutes;
        for (var i = 0; i < count; i++) {
            times.Add(time.ToString().Left(5));
            time = time.Add(interval);
        }
        return times;
    }

    internal static List<string> BuildDayNumbers() {
        var days = new List<string>();
        for (var day = 1; day < 32; day++) {
            days.Add(day.ToString());
        }
        return days;
    }
}

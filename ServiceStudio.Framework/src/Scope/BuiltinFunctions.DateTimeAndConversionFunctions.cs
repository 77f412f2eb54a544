/*
 * Registers the Date and Time and Data Conversion built-in functions as static factory delegates.
 * Each delegate takes a parent ScopeEntry and an AbstractObject context and returns a new
 * BuiltinFunction. That function carries its category, name, help text, RuntimeKind.All, a row of
 * flags, a return TypeKind, a numeric help reference and an HTML example string. Entries that take
 * arguments also get a BuiltinFunctionParameter array, built with the same parent and context as
 * the function. The fields share no mutable state, so their order does not matter, and each call
 * to a delegate builds a fresh function and parameter objects.
 */
using System;
using BridaNia.MetaModel.Enumerations;
using BridaNia.RuntimeCommon;
using ServiceStudio.Model;

namespace ServiceStudio.Scope
{
    public static partial class BuiltinFunctions
    {
        // Date and Time
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> AddMinutes = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "AddMinutes", "Adds 'n' minutes to 'dt' and returns a valid Date Time.", RuntimeKind.All, true, true, false, true, true, true, TypeKind.DateTime, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "dt", TypeKind.DateTime, false, "The Date Time to add minutes to.", false ),
                new BuiltinFunctionParameter( parent, context, "n", TypeKind.Integer, false, "The number of minutes to add.", false ) },
            15019, "<code>AddMinutes(#1982-05-21 22:20:30#, 1) = #1982-05-21 22:21:30#<br/>AddMinutes(#2001-10-12 23:55:00#, 5) = #2001-10-13 00:00:00#</code>" );

        /// <summary>
        /// The examples are shown in the editor and document the month-end rule: the day is clamped
        /// to the last day of the target month, so Jan 31 + 1 month gives Feb 28 in 2003 and Feb 29
        /// in 2004. Keep these examples consistent with the runtime behaviour.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> AddMonths = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "AddMonths", "Adds 'n' months to 'dt' and returns a valid Date Time.", RuntimeKind.All, true, true, false, true, true, true, TypeKind.DateTime, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "dt", TypeKind.DateTime, false, "The Date Time to add months to.", false ),
                new BuiltinFunctionParameter( parent, context, "n", TypeKind.Integer, false, "The number of months to add.", false ) },
            15019, "<code>AddMonths(#2001-09-14#, 2) = #2001-11-14 00:00:00#<br/>AddMonths(#2001-12-14#, 2) = #2002-02-14 00:00:00#<br/>AddMonths(#2003-01-31#, 1) = #2003-02-28#<br/>AddMonths(#2004-01-31#, 1) = #2004-02-29#</code>" );

        /// <summary>
        /// Overflow into the next unit is expected. 23:59:50 plus 11 seconds crosses midnight into
        /// the next day, and the examples show it.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> AddSeconds = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "AddSeconds", "Adds 'n' seconds to 'dt' and returns a valid Date Time.", RuntimeKind.All, true, true, false, true, true, true, TypeKind.DateTime, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "dt", TypeKind.DateTime, false, "The Date Time to add seconds to.", false ),
                new BuiltinFunctionParameter( parent, context, "n", TypeKind.Integer, false, "The number of seconds to add.", false ) },
            15019, "<code>AddSeconds(#2015-05-21 22:20:30#, 60) = #2015-05-21 22:21:30#<br/>AddSeconds(#2003-10-21 23:59:50#, 11) = #2003-10-22 00:00:01#</code>" );

        /// <summary>
        /// Feb 29 plus 1 year is clamped to Feb 28. Feb 29 plus 4 years stays Feb 29 because the
        /// target year is also a leap year.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> AddYears = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "AddYears", "Adds 'n' years to 'dt' and returns a valid Date Time.", RuntimeKind.All, true, true, false, true, true, true, TypeKind.DateTime, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "dt", TypeKind.DateTime, false, "The Date Time to add years to.", false ),
                new BuiltinFunctionParameter( parent, context, "n", TypeKind.Integer, false, "The number of years to add.", false ) },
            15019, "<code>AddYears(#2001-09-14#, 3) = #2004-09-14 00:00:00#<br/>AddYears(#2004-02-29#, 1) = #2005-02-28 00:00:00#<br/>AddYears(#2004-02-29#, 4) = #2008-02-29 00:00:00#</code>" );

        /// <summary>
        /// The 'd' parameter is typed Date and 't' is typed Time, not DateTime. The editor's type
        /// checking relies on these kinds to accept or convert arguments.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> BuildDateTime = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "BuildDateTime", "Returns a Date Time made up of the Date 'd' and Time 't'.", RuntimeKind.All, true, true, false, true, true, true, TypeKind.DateTime, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "d", TypeKind.Date, false, "The Date to build the Date Time from.", false ),
                new BuiltinFunctionParameter( parent, context, "t", TypeKind.Time, false, null, false ) },
            15019, "<code>BuildDateTime(#2015-07-14#, #12:30:34#) = #2015-07-14 12:30:34#</code>" );

        /// <summary>
        /// This entry and the other two "Curr" entries take no parameter array and pass an empty
        /// example string. They also differ from the parameterised entries in the second flag and
        /// in the flag after the return type. Keep these three aligned with each other when
        /// changing one.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> CurrDate = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "CurrDate", "In client-side calls, it returns the device date." +
            "<br/>In server-side calls, it returns the platform server date." +
            "<br/>In query calls, it returns the platform server date.", RuntimeKind.All, true, false, false, true, true, true, TypeKind.Date, true, 15019, "" );

        /// <summary>
        /// The description states the time zone conversion rule between device and server. The text
        /// is user-facing help, so changing it changes what developers are told about
        /// round-tripping values.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> CurrDateTime = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "CurrDateTime", "In client-side calls, it returns the device date and time. It also returns milliseconds." +
            "<br/>In server-side calls, it returns the platform server date and time." +
            "<br/>In query calls, it returns the platform server date and time." +
            "<br/><br/>Date times in the device are converted in the server to the server time zone." +
            "<br/>Conversely, date times in the server are converted in the device to the device time zone.", RuntimeKind.All, true, false, false, true, true, true, TypeKind.DateTime, true, 15019, "" );

        /// <summary>
        /// Same argument layout as CurrDate and CurrDateTime, but with TypeKind.Time as the return
        /// kind.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> CurrTime = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "CurrTime", "In client-side calls, it returns the device time." +
            "<br/>In server-side calls, it returns the platform server time." +
			"<br/>In query calls, it returns the platform server time.", RuntimeKind.All, true, false, false, true, true, true, TypeKind.Time, true, 15019, "" );

        /// <summary>
        /// Day gives the day of the month, so the example #2015-07-14# yields 14. For the weekday
        /// index, use DayOfWeek. The only parameter is typed DateTime, yet the example passes a
        /// Date literal with no time part, so the documented result does not depend on a Time
        /// component. The flag row is true, true, false, true, true, true, followed by Integer and
        /// false. This matches the other parameterised entries, and it differs from the Curr
        /// entries, which have no parameter array.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> Day = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "Day", "Returns the day of 'dt'.", RuntimeKind.All, true, true, false, true, true, true, TypeKind.Integer, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "dt", TypeKind.DateTime, false, "The Date Time to calculate the day from.", false ) },
            15019, "<code>Day(#2015-07-14#) = 14</code>" );

        /// <summary>
        /// The range 0 (Sunday) to 6 (Saturday) is part of the documented contract. For example,
        /// 2001-09-14 is a Friday and gives 5.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> DayOfWeek = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "DayOfWeek", "Returns the week day of 'dt', ranging from 0 (Sunday) to 6 (Saturday).", RuntimeKind.All, true, true, false, true, true, true, TypeKind.Integer, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "dt", TypeKind.DateTime, false, "The Date Time to calculate the day of the week from.", false ) },
            15019, "<code>DayOfWeek(#2001-09-14#) = 5</code>" );

        /// <summary>
        /// The Time part is discarded before subtracting, so the examples count calendar-day
        /// boundaries. 23:00 to 00:10 the next day is 1, and 00:00:00 to 23:59:59 on the same day
        /// is 0.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> DiffDays = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "DiffDays",
            "Returns the difference in days between 'dt1' and 'dt2'; i.e. how many days have passed between these two dates:<br/><br/>" +
            "- Returns a positive number if 'dt1' is smaller than 'dt2';<br/>" +
            "- Returns a negative number if 'dt1' is bigger than 'dt2';<br/>" +
            "- Returns 0 if the two dates are equal.<br/><br/>" +
            "The Time component you provide in the parameters is ignored. The DiffDays function receives two Date Time parameters, and then replaces the Time component with 00:00:00. " +
            "It calculates the elapsed time in milliseconds from the first date at 00:00:00 to the second date at 00:00:00, and then converts the difference in milliseconds into days.<br/><br/>" +
            "Daylight Saving Time (DST) is ignored. The time zone considered for evaluating this function is always the time zone of the Platform Server, " +
            "regardless of the regional settings of the end-user.<br/><br/>" +
            "The maximum supported value is (2^31)-1 days. This corresponds to approximately 5879489.8 years. " +
            "If DiffDays(dt1, dt2) is bigger than (2^31)-1, you will get an unexpected value.", 
            RuntimeKind.All,
            true,
            true,
            false, 
            true, true, true,
            TypeKind.Integer,
            false,
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "dt1", TypeKind.DateTime, false, "The first Date Time.", false ),
                new BuiltinFunctionParameter( parent, context, "dt2", TypeKind.DateTime, false, "The second Date Time.", false ) },
            15019,
            "<code>DiffDays(#1982-05-19#, #1982-05-21#) = 2<br/>DiffDays(#1982-05-21#, #1982-05-19#) = -2<br/>DiffDays(#2005-05-11 00:00:00#, #2005-05-11 23:59:59#) = 0" +
            "<br/>DiffDays(#2004-09-01#, #2004-10-01#) = 30<br/>DiffDays(#2004-09-01 23:00:00#, #2004-09-02 00:10:00#) = 1<br/>DiffDays(#2004-09-01 23:00:00#, #2004-09-02 23:30:00#) = 1" +
            "<br/>DiffDays(#2014-03-30 00:00:00#, #2014-03-31 00:00:00#) = 1, assuming the GMT+1 time zone (2014 Daylight Saving Time starts in Europe on March 30 of 2014). If your server is in a different time zone, you will get different results." +
            "<br/>DiffDays(#2014-10-25 00:00:00#, #2014-10-26 00:00:00#) = 1, assuming the GMT+1 time zone (2014 Daylight Saving Time ends in Europe on October 26 of 2014). If your server is in a different time zone, you will get different results.</code>" );

        /// <summary>
        /// The result counts whole hours, and a partial hour gives 0. For example, 10:59 to 15:00
        /// the next day is 28h01m and gives 29 per the examples. The sign follows dt2 minus dt1.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> DiffHours = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "DiffHours",
            "Returns the difference in hours between 'dt1' and 'dt2'; i.e. how many hours have passed between these two dates:<br/><br/>" +
            "- Returns a positive number if 'dt1' is smaller than 'dt2';<br/>" +
            "- Returns a negative number if 'dt1' is bigger than 'dt2'.<br/>" +
            "- Returns 0 if the two dates are equal.<br/><br/>" +
            "Daylight Saving Time (DST) is ignored. The time zone considered for evaluating this function is always the time zone of the Platform Server, " +
            "regardless of the regional settings of the end-user.<br/><br/>" +
            "The maximum supported value is (2^31)-1 hours. This corresponds to approximately 244978.74 years. If DiffHours(dt1, dt2) is bigger than (2^31)-1, you will get an unexpected value.", 
            RuntimeKind.All,
            true,
            true,
            false, 
            true, true, true,
            TypeKind.Integer,
            false,
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "dt1", TypeKind.DateTime, false, "The first Date Time.", false ),
                new BuiltinFunctionParameter( parent, context, "dt2", TypeKind.DateTime, false, "The second Date Time.", false ) },
            15019,
            "<code>DiffHours(#1982-05-21 22:20:30#, #1982-05-22 02:00:00#) = 4<br/>DiffHours(#1982-05-22 02:00:00#, #1982-05-21 22:20:30#) = -4" +
            "<br/>DiffHours(#2005-05-11 10:59:00#, #2005-05-11 10:00:00#) = 0<br/>DiffHours(#2005-05-11 10:00:00#, #2005-05-12 10:00:00#) = 24<br/>DiffHours(#2005-05-11 10:59:00#, #2005-05-12 15:00:00#) = 29" +
            "<br/>DiffHours(#2006-03-25 15:00:00#, #2006-03-26 15:00:00#) = 24, assuming the GMT+1 time zone (2006 Daylight Saving Time starts in Europe on March 26 of 2006). If your server is in a different time zone, you will get different results.<br/>" +
            "DiffHours(#2006-10-28 15:00:00#, #2006-10-29 15:00:00#) = 24, assuming the GMT+1 time zone (2006 Daylight Saving Time ends in Europe on October 29 of 2006). If your server is in a different time zone, you will get different results.</code>" );

        /// <summary>
        /// Examples show 22:26:30 to 22:27:20 giving 1 although under a full minute elapsed. The
        /// documented result therefore depends on minute boundaries, not on truncated elapsed
        /// seconds.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> DiffMinutes = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "DiffMinutes",
            "Returns the difference in minutes between 'dt1' and 'dt2'; i.e. how many minutes have passed between these two dates:<br/><br/>" +
            "- Returns a positive number if 'dt1' is smaller than 'dt2';<br/>" +
            "- Returns a negative number if 'dt1' is bigger than 'dt2'.<br/>" +
            "- Returns 0 if the two dates are equal.<br/><br/>" +
            "Daylight Saving Time (DST) is ignored. The time zone considered for evaluating this function is always the time zone of the Platform Server, " +
            "regardless of the regional settings of the end-user.<br/><br/>" +
            "The maximum supported value is (2^31)-1 minutes. This corresponds to approximately 4085.78 years. " +
            "If DiffMinutes(dt1, dt2) is bigger than (2^31)-1, you will get an unexpected value." , 
            RuntimeKind.All,
            true,
            true,
            false, 
            true, true, true,
            TypeKind.Integer,
            false,
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "dt1", TypeKind.DateTime, false, "The first Date Time.", false ),
                new BuiltinFunctionParameter( parent, context, "dt2", TypeKind.DateTime, false, "The second Date Time.", false ) },
            15019,
            "<code>DiffMinutes(#1982-05-21 22:20:30#, #1982-05-21 22:26:00#) = 6<br/>DiffMinutes(#1982-05-21 22:26:00#, #1982-05-21 22:20:30#) = -6<br/>DiffMinutes(#1982-05-21 22:26:00#, #1982-05-21 22:26:59#) = 0" +
            "<br/>DiffMinutes(#1982-05-21 22:26:30#, #1982-05-21 22:27:20#) = 1<br/>DiffMinutes(#1982-05-21 22:26:30#, #1982-05-21 22:27:40#) = 1<br/>DiffMinutes(#2006-05-21 15:00:00#, #2006-05-22 15:00:00#) = 1440" +
            "<br/>DiffMinutes(#2006-03-25 15:00:00#, #2006-03-26 15:00:00#) = 1440, assuming the GMT+1 time zone (2006 Daylight Saving Time starts in Europe on March 26 of 2006). If your server is in a different time zone, you will get different results.<br/>" +
            "DiffMinutes(#2006-10-28 15:00:00#, #2006-10-29 15:00:00#) = 1440, assuming the GMT+1 time zone (2006 Daylight Saving Time ends in Europe on October 29 of 2006). If your server is in a different time zone, you will get different results.</code>" );

        /// <summary>
        /// This is the tightest range of the Diff family. 2147483647 seconds is described as about
        /// 68.10 years, so long spans should use a coarser Diff function.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> DiffSeconds = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "DiffSeconds",
            "Returns the difference in seconds between 'dt1' and 'dt2'; i.e. how many seconds have passed between these two dates:<br/><br/>" +
            "- Returns a positive number if 'dt1' is smaller than 'dt2';<br/>" +
            "- Returns a negative number if 'dt1' is bigger than 'dt2'.<br/>" +
            "- Returns 0 if the two dates are equal.<br/><br/>" +
            "Daylight Saving Time (DST) is ignored. The time zone considered for evaluating this function is always the time zone of the Platform Server, " +
            "regardless of the regional settings of the end-user.<br/><br/>" +
            "The maximum supported value is (2^31)-1 seconds. This corresponds to approximately 68.10 years. " +
            "If DiffSeconds(dt1, dt2) is bigger than (2^31)-1, you will get an unexpected value." , 
            RuntimeKind.All,
            true,
            true,
            false, 
            true, true, true,
            TypeKind.Integer,
            false,
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "dt1", TypeKind.DateTime, false, "The first Date Time.", false ),
                new BuiltinFunctionParameter( parent, context, "dt2", TypeKind.DateTime, false, "The second Date Time.", false ) },
            15019,
            "<code>DiffSeconds(#1982-05-21 22:20:30#, #1982-05-21 22:21:05#) = 35<br/>DiffSeconds(#1982-05-21 22:21:05#, #1982-05-21 22:20:30#) = -35" +
            "<br/>DiffSeconds(#2006-05-21 15:00:00#, #2006-05-22 15:00:00#) = 86400<br/>DiffSeconds(#2006-03-25 15:00:00#, #2006-03-26 15:00:00# ) = 86400, assuming the GMT+1 time zone (2006 Daylight Saving Time starts in Europe on March 26 of 2006). If your server is in a different time zone, you will get different results.<br/>" +
            "DiffSeconds(#2006-10-28 15:00:00#, #2006-10-29 15:00:00#) = 86400, assuming the GMT+1 time zone (2006 Daylight Saving Time ends in Europe on October 29 of 2006). If your server is in a different time zone, you will get different results.</code>" );

        /// <summary>
        /// The extractor functions Hour, Minute, Second, Day, Month and Year all take a single
        /// DateTime and return Integer, with an identical argument layout apart from text.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> Hour = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "Hour", "Returns the hour of 'dt'.", RuntimeKind.All, true, true, false, true, true, true, TypeKind.Integer, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "dt", TypeKind.DateTime, false, "The Date Time to extract the hours from.", false ) },
            15019, "<code>Hour(#1982-05-21 22:20:30#) = 22</code>" );

        /// <summary>
        /// Minute returns only the minute field of 'dt'. In #1982-05-21 22:20:30# that is 20, and
        /// the 30 seconds are not rounded up to 21. Hour documents the same example value and gives
        /// 22, so the two help pages can be checked against each other. The parameter text says
        /// "minutes" while the function name is singular. Change both the description and the
        /// example string together so the shown result keeps matching the text.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> Minute = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "Minute", "Returns the minute of 'dt'.", RuntimeKind.All, true, true, false, true, true, true, TypeKind.Integer, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "dt", TypeKind.DateTime, false, "The Date Time to extract the minutes from.", false ) },
            15019, "<code>Minute(#1982-05-21 22:20:30#) = 20</code>" );

        /// <summary>
        /// Month counts from 1, so #2001-09-14# gives 9 for September. DayOfWeek instead starts at
        /// 0 for Sunday, so code that mixes the two results must not assume the same base. The
        /// example date is the one AddMonths, AddYears, DayOfWeek and DateToDateTime also use. If
        /// it is edited here, those help pages will no longer share a reference date.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> Month = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "Month", "Returns the month of 'dt'.", RuntimeKind.All, true, true, false, true, true, true, TypeKind.Integer, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "dt", TypeKind.DateTime, false, "The Date Time to extract the month from.", false ) },
            15019, "<code>Month(#2001-09-14#) = 9</code>" );

        /// <summary>
        /// NewDate, NewDateTime and NewTime take separate Integer components. Argument order is
        /// positional: year, month, day, then hour, minute, second.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> NewDate = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "NewDate", "Returns a Date made up of year 'y', month 'm' and day 'd'.", RuntimeKind.All, true, true, false, true, true, true, TypeKind.Date, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "y", TypeKind.Integer, false, "The year of the Date.", false ),
                new BuiltinFunctionParameter( parent, context, "m", TypeKind.Integer, false, "The month of the Date.", false ),
                new BuiltinFunctionParameter( parent, context, "d", TypeKind.Integer, false, "The day of the Date.", false ) },
            15019, "<code>NewDate(2002, 6, 3) = #2002-06-03#</code>" );

        /// <summary>
        /// Month is named 'mo' and minute 'mi' so the two 'm' components stay distinct. NewDate and
        /// NewTime each use plain 'm' because only one of the two appears there.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> NewDateTime = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "NewDateTime", "Returns a Date Time made up of year 'y', month 'mo', day 'd', hour 'h', minute 'mi' and second 's'.", RuntimeKind.All, true, true, false, true, true, true, TypeKind.DateTime, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "y", TypeKind.Integer, false, "The year of the Date Time.", false ),
                new BuiltinFunctionParameter( parent, context, "mo", TypeKind.Integer, false, "The month of the Date Time.", false ),
                new BuiltinFunctionParameter( parent, context, "d", TypeKind.Integer, false, "The day of the Date Time.", false ),
                new BuiltinFunctionParameter( parent, context, "h", TypeKind.Integer, false, "The hours of the Date Time.", false ),
                new BuiltinFunctionParameter( parent, context, "mi", TypeKind.Integer, false, "The minutes of the Date Time.", false ),
                new BuiltinFunctionParameter( parent, context, "s", TypeKind.Integer, false, "The seconds of the Date Time.", false ) },
            15019, "<code>NewDateTime(2002, 6, 3, 22, 0, 59) = #2002-06-03 22:00:59#</code>" );

        /// <summary>
        /// This is the Time counterpart of NewDate and returns TypeKind.Time.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> NewTime = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "NewTime", "Returns a Time made up of hour 'h', minute 'm' and second 's'.", RuntimeKind.All, true, true, false, true, true, true, TypeKind.Time, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "h", TypeKind.Integer, false, "The hours of the Time.", false ),
                new BuiltinFunctionParameter( parent, context, "m", TypeKind.Integer, false, "The minutes of the Time.", false ),
                new BuiltinFunctionParameter( parent, context, "s", TypeKind.Integer, false, "The seconds of the Time.", false ) },
            15019, "<code>NewTime(22, 0, 59) = #22:00:59#</code>" );

        /// <summary>
        /// Second returns the seconds field of 'dt' as an Integer. The example #2015-05-21
        /// 22:20:30# yields 30, the last component of the literal. Its example uses a 2015 date,
        /// while Hour and Minute use 1982 with the same clock time. The three extractors therefore
        /// agree on the time fields but not on the date. The help reference 15019 ties this entry
        /// to the Date and Time group, like every entry above Year.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> Second = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "Second", "Returns the seconds of 'dt'.", RuntimeKind.All, true, true, false, true, true, true, TypeKind.Integer, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "dt", TypeKind.DateTime, false, "The Date Time to extract the seconds from.", false ) },
            15019, "<code>Second(#2015-05-21 22:20:30#) = 30</code>" );

        /// <summary>
        /// The Date and Time entries all pass 15019 as the help reference. The Data Conversion
        /// entries below pass 15018 instead.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> Year = (parent, context) => new BuiltinFunction( parent, context, "Date and Time", "Year", "Returns the year of 'dt'.", RuntimeKind.All, true, true, false, true, true, true, TypeKind.Integer, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "dt", TypeKind.DateTime, false, "The Date Time to extract the year from.", false ) },
            15019, "<code>Year(#2015-07-14#) = 2015</code>" );

        // Data Conversion
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> BooleanToInteger = (parent, context) => new BuiltinFunction( parent, context, "Data Conversion", "BooleanToInteger", "Converts Boolean 'b' to an Integer value, either 1 if 'b' is True or 0 if 'b' is False.", 
            RuntimeKind.All, true, true, false, true, true, true, TypeKind.Integer, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "b", TypeKind.Boolean, false, "The value to be converted", false ) },
            15018, "<code>BooleanToInteger(True) = 1<br/>BooleanToInteger(False) = 0</code>" );

        /// <summary>
        /// The output text is exactly "True" or "False", with capitalised words.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> BooleanToText = (parent, context) => new BuiltinFunction( parent, context, "Data Conversion", "BooleanToText", "Converts Boolean 'b' to a Text value, either \"True\" or \"False\".", 
            RuntimeKind.All, true, true, false, true, true, true, TypeKind.Text, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "b", TypeKind.Boolean, false, "The value to be converted", false ) },
            15018, "<code>BooleanToText(True) = \"True\" <br/>BooleanToText(False) = \"False\"</code>" );

        /// <summary>
        /// Conversion entries use the same layout as the date functions: one parameter named after
        /// the source type, and the description "The value to be converted".
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> DateTimeToDate = (parent, context) => new BuiltinFunction( parent, context, "Data Conversion", "DateTimeToDate", "Converts Date Time 'dt' to a Date value dropping the Time component.", 
            RuntimeKind.All, true, true, false, true, true, true, TypeKind.Date, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "dt", TypeKind.DateTime, false, "The value to be converted", false ) },
            15018, "<code>DateTimeToDate(#2013-11-30 22:20:30#) = #2013-11-30#</code>" );

        /// <summary>
        /// The output format comes from environment configuration, so the examples assume the
        /// default "yyyy-MM-dd HH:mm:ss". A Time argument is shown with date 1900-01-01, as in
        /// "1900-01-01 22:20:30".
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> DateTimeToText = (parent, context) => new BuiltinFunction( parent, context, "Data Conversion", "DateTimeToText", "Converts Date Time 'dt' to a Text value in the format specified in the environment configuration (by default, \"yyyy-MM-dd HH:mm:ss\").", 
            RuntimeKind.All, true, true, false, true, true, true, TypeKind.Text, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "dt", TypeKind.DateTime, false, "The value to be converted", false ) },
            15018, "<code>DateTimeToText(#2015-05-21 22:20:30#) = \"2015-05-21 22:20:30\"<br/>DateTimeToText(#2015-05-21#) = \"2015-05-21 00:00:00\"<br/>DateTimeToText(#22:20:30#) = \"1900-01-01 22:20:30\"</code>" );

        /// <summary>
        /// Only the Date part is dropped. For example, #1982-05-21 22:20:30# gives #22:20:30#.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> DateTimeToTime = (parent, context) => new BuiltinFunction( parent, context, "Data Conversion", "DateTimeToTime", "Converts Date Time 'dt' to a Time value dropping the Date component.", 
            RuntimeKind.All, true, true, false, true, true, true, TypeKind.Time, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "dt", TypeKind.DateTime, false, "The value to be converted", false ) },
            15018, "<code>DateTimeToTime(#1982-05-21 22:20:30#) = #22:20:30#</code>" );

        /// <summary>
        /// The added Time component is always midnight, #00:00:00#.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> DateToDateTime = (parent, context) => new BuiltinFunction( parent, context, "Data Conversion", "DateToDateTime", "Converts Date 'd' to a Date Time value, adding the Time component (#00:00:00#).", 
            RuntimeKind.All, true, true, false, true, true, true, TypeKind.DateTime, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "d", TypeKind.Date, false, "The value to be converted", false ) },
            15018, "<code>DateToDateTime(#2001-09-14#) = #2001-09-14 00:00:00#</code>" );

        /// <summary>
        /// The second example passes a DateTime to a Date parameter and shows the time being
        /// dropped. It also relies on the environment's default "yyyy-MM-dd" format.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> DateToText = (parent, context) => new BuiltinFunction( parent, context, "Data Conversion", "DateToText", "Converts Date 'd' to a Text value in the format specified in the environment configuration (by default, \"yyyy-MM-dd\").", 
            RuntimeKind.All, true, true, false, true, true, true, TypeKind.Text, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "d", TypeKind.Date, false, "The value to be converted", false ) },
            15018, "<code>DateToText(#2010-05-17#) = \"2010-05-17\"<br/>DateToText(#2010-05-17 22:30:32#) = \"2010-05-17\"</code>" );

        /// <summary>
        /// Only exactly 0.0 maps to False. Any nonzero value, however small (for example 0.05),
        /// maps to True.
        /// </summary>
        public static readonly Func<ScopeEntry, AbstractObject, ScopeEntry> DecimalToBoolean = (parent, context) => new BuiltinFunction( parent, context, "Data Conversion", "DecimalToBoolean", "Converts Decimal 'd' to a Boolean value. Decimal value of 0.0 is False. Any other value is True.", 
            RuntimeKind.All, true, true, false, true, true, true, TypeKind.Boolean, false, 
            new BuiltinFunctionParameter[] {
                new BuiltinFunctionParameter( parent, context, "d", TypeKind.Decimal, false, "The value to be converted", false ) },
            15018, "<code>DecimalToBoolean(0.0) = False<br/>DecimalToBoolean(0.05) = True</code>" );
    }
}

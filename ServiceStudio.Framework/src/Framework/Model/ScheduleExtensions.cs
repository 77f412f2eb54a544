/*
 * String helpers for schedule messages. They join items into an English list with a final "and",
 * add ordinal suffixes to day numbers, and join time entries with a vertical bar separator.
 */
namespace ServiceStudio.Framework.Model
{
    public static class ScheduleExtensions
    {
        internal static string ToScheduleMessageText(this string[] arr)
        {
            var joinedString = string.Join(", ", arr);
            // For example, ["Mon","Tue"] joins to "Mon, Tue", and replacing the comma gives "Mon
            // and Tue".
            if (arr.Length == 2)
                return joinedString.Replace(",", " and");
            if (arr.Length > 2)
            {
                // The +1 keeps the last comma in the first part: "Mon, Tue, Wed" becomes "Mon,
                // Tue," + " and" + " Wed".
                var lastCommaIndex = joinedString.LastIndexOf(",", System.StringComparison.Ordinal) + 1;
                return joinedString.Substring(0, lastCommaIndex) + " and" + joinedString.Substring(lastCommaIndex);
            }

            return joinedString;
        }
        
        internal static string PrettifyDayOfMonth(this string day)
        {            
            // int.Parse throws on text that is not a number.
            var intDay = int.Parse(day);
            var unit = intDay % 10;
            var tenth = intDay % 100;
            
            // Checking the last two digits sends 11 to 13 to "th": 21 gives 21st, 11 gives 11th,
            // and 112 gives 112th.
            if (unit == 1 && tenth != 11)
            {
                return day + "st";
            }
            
            if (unit == 2 && tenth != 12)
            {
                return day + "nd";    
            }
            
            if (unit == 3 && tenth != 13)
            {
                return day + "rd";
            }
            
            return day + "th";
        }

        internal static string JoinHoursAndMinutes(this string[] arr)
        {
            var joinedString = string.Join(" | ", arr);
            return joinedString;
        }
    }
}

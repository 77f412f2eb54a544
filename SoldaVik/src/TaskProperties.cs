/*
 * Holds fixed author, description and account-name strings as static readonly fields rather than
 * constants, so they are not inlined into callers.
 */
namespace SoldaVik
{
    internal static class TaskProperties
    {
        public static readonly string Author = "Brightway";
        public static readonly string Description = "Keeps your Brightway software up to date. If this task is disabled or stopped, your Brightway software will not be kept up to date, which means that you will not receive new features and product bug fixes automatically.";
        public static readonly string UserId = "SYSTEM";
    }
}

namespace ServiceStudio.Plugin.TraditionalToReactive
{
    internal static partial class MigrationConstants
    {
        /// <summary>
        /// Each read goes through the shared lazy field, so the pattern is built only once.
        /// </summary>
        internal static System.Text.RegularExpressions.Regex ConversionNoticeRegex => conversionNoticeRegex.Value;
    }
}

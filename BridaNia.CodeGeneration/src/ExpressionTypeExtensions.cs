/*
 * True only for the Date, Time and DateTime members of ExpressionType; all other values give
 * false.
 */
namespace BridaNia.CodeGeneration
{
    public static class ExpressionTypeExtensions
    {
        public static bool IsDateTimeKind(this ExpressionType type)
        {
            return type == ExpressionType.Date || type == ExpressionType.Time || type == ExpressionType.DateTime;
        }
    }
}

/*
 * Converts a choice to MergeUnitCheck: true gives Foreign, false gives Local, and a null nullable
 * bool gives Both.
 */
namespace ServiceStudio.Framework.Merge
{
    public static class MergeUnitCheckHelper
    {
        public static MergeUnitCheck ToMergeUnitCheck(this bool value)
        {
            return value ? MergeUnitCheck.Foreign : MergeUnitCheck.Local;
        }

        public static MergeUnitCheck ToMergeUnitCheck(this bool? value)
        {
            return value.HasValue ? value.Value.ToMergeUnitCheck() : MergeUnitCheck.Both;
        }
    }
}

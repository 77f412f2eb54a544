/*
 * States of a merge unit check, numbered explicitly from 0 to 15. Both is 3, the same value as
 * Local | Foreign.
 */
namespace ServiceStudio.Framework.Merge
{
    public enum MergeUnitCheck
    {
        None = 0,
        Local = 1,
        Foreign = 2,
        Both = 3,
        // chosen: the tree holds no value for this
        Checked = 4,
        HasChanges = 5,
        Indeterminate = 6,
        MergeLastVersion = 7,
        MergeUnit = 8,
        NotApplicable = 9,
        NotChecked = 10,
        Partial = 11,
        Resolved = 12,
        UnChecked = 13,
        Unchecked = 14,
        Undecided = 15
    }
}

/*
 * Tri-state check value with Unchecked as zero, so defaults read as unchecked.
 */
#region

#endregion

namespace ServiceStudio.View
{
    public enum CheckBoxValue { Unchecked, Checked, Indeterminate }
}

/*
 * Maps a merge match onto a MergeUnitCheck and relates that check to a MergeContext.
 * GetMergeUnitCheck derives the check from the match's action. IsMergeUnitAllowed turns the check
 * into yes, no or not-applicable for a given context. ToMergeUnitCheckForContext and Invert
 * convert between checks and allowed flags.
 */
using ServiceStudio.Merge;
using ServiceStudio.Framework.Merge;
using ServiceStudio.Presenter;

internal static class MergeUnitCheckExtensions
{
    public static MergeUnitCheck GetMergeUnitCheck(this Match match)
    {
        // When merging of merge units is enabled, no check applies.
        if (match.IsMergeOfMergeUnitsEnabled)
            return MergeUnitCheck.NotApplicable;

        switch (match.MergeAction)
        {
            case MergeAction.UnitInBase:
                return MergeUnitCheck.MergeUnit;
            case MergeAction.UnitInDelivered:
                return MergeUnitCheck.Unchecked;
        }

        // For any other action, the result is MergeLastVersion when it still needs a merge action,
        // and MergeUnit otherwise.
        bool needsTransfer = match.MergeAction.NeedMergeAction();
        return needsTransfer ? MergeUnitCheck.MergeLastVersion : MergeUnitCheck.MergeUnit;
    }

    public static MergeUnitCheck ToMergeUnitCheckForContext(this MergeContext mergeContext, bool? allowed)
    {
        // In the MergeUnit context the flag is negated before conversion; a null flag stays null,
        // because lifted negation of null is null.
        bool? allowedInContext = mergeContext == MergeContext.MergeUnit ? !allowed : allowed;
        return MergeUnitCheckHelper.ToMergeUnitCheck(allowedInContext);
    }

    /// <summary>
    /// Only MergeUnit and MergeLastVersion have opposites; any other value throws.
    /// </summary>
    public static MergeUnitCheck Invert(this MergeUnitCheck self)
    {
        switch (self)
        {
            case MergeUnitCheck.MergeUnit:
                return MergeUnitCheck.MergeLastVersion;
            case MergeUnitCheck.MergeLastVersion:
                return MergeUnitCheck.MergeUnit;
            default:
                throw new ArgumentOutOfRangeException(StringResources.LookupString(197304), $"{self}{StringResources.LookupString(197299)}");
        }
    }

    public static bool? IsMergeUnitAllowed(this Match match, MergeContext mergeContext)
    {
        // Example: an action of UnitInBase gives MergeUnit, so the result is true in the MergeUnit
        // context and false in every other context.
        switch (match.GetMergeUnitCheck())
        {
            case MergeUnitCheck.NotApplicable:
                return null;
            case MergeUnitCheck.Unchecked:
                return false;
            case MergeUnitCheck.MergeUnit:
                return mergeContext == MergeContext.MergeUnit;
            case MergeUnitCheck.MergeLastVersion:
                return mergeContext == MergeContext.MergeLastVersion;
            default:
                throw new ArgumentOutOfRangeException(StringResources.LookupString(197341), $"{StringResources.LookupString(197335)}{match.MergeAction}{StringResources.LookupString(197363)}");
        }
    }
}

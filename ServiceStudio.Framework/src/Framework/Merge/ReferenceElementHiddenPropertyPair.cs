/*
 * Represents a hidden change in a reference element as a fixed Reference element property. The
 * text Reference has changed appears only on the sides the difference flags, and the other side
 * gets an empty string.
 */
using ServiceStudio.Merge;

namespace ServiceStudio.Framework.Merge
{
    public sealed class ReferenceElementHiddenPropertyPair : MergeExtraPropertyPair
    {
        internal const string HiddenChangesPropName = "Reference element";
        internal const string HiddenChangesValue = "Reference has changed";

        public ReferenceElementHiddenPropertyPair(Match match, DifferenceType difference)
            : base(match, HiddenChangesPropName, DifferenceTypeHelper.HasLocalDifferences(difference) ? HiddenChangesValue : string.Empty,
                DifferenceTypeHelper.HasForeignDifferences(difference) ? HiddenChangesValue : string.Empty, difference, false)
        {

        }
    }
}

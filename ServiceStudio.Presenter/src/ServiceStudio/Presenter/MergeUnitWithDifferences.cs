/*
 * Extends a difference element with a map of children keyed by Match. The property returns the
 * live dictionary, so callers add children to it directly.
 */
using ServiceStudio.Framework.Merge.Metrics;
using ServiceStudio.Merge;
using System.Collections.Generic;

namespace ServiceStudio.Presenter
{
    public class MergeUnitWithDifferences : ElementWithDifferences, IMergeUnitWithDifferences
    {
        private readonly Dictionary<Match, IMergeElementWithDifferences> childrenWithDifferences = new Dictionary<Match, IMergeElementWithDifferences>();
        public Dictionary<Match, IMergeElementWithDifferences> ChildrenWithDifferences { get => childrenWithDifferences; }
    }
}

using System.Collections.Generic;

namespace ServiceStudio.Model
{
    using Match = ServiceStudio.Merge.Match;

    /// <summary>
    /// For each comparison, some parts of the comparer are different.
    /// There are two options:
    /// - build one Comparer per comparison
    /// - have one Comparer that knows the context of the comparison (and can adapt). This is what we have here.
    /// </summary>
    public sealed class MatchComparer : IComparer<Match>
    {
        private enum CompareContext
        {
            Merge,

            AddRemoveReferences
        }

        private CompareContext context;

        private MatchComparer(CompareContext context)
        {
            this.context = context;
        }

        public static readonly MatchComparer ForMerge = new MatchComparer(CompareContext.Merge);
        public static readonly MatchComparer ForAddRemoveReferences = new MatchComparer(CompareContext.AddRemoveReferences);

        public int Compare(Match left, Match right)
        {
            if (this.context == CompareContext.Merge)
            {
                // In a merge, matches are ordered by any one of their objects.
                return AbstractObjectComparer.ForMerge.Compare(left.AnyObject, right.AnyObject);
            }

            // When adding or removing references, the foreign object is preferred and the local
            // one is used only when no foreign object exists.
            return AbstractObjectComparer.ForAddRemoveReferences.Compare(left.ForeignObject ?? left.LocalObject, right.ForeignObject ?? right.LocalObject);
        }
    }
}

/*
 * Exposes decorated LCSAtom sequences for the left and right sides, plus a three-way sequence.
 */
using System.Collections.Generic;

namespace ServiceStudio.Merge.LCS
{
    public interface IDiffTextService
    {
        IEnumerable<LCSAtom> Get3WayDecoratedSequence();
        IEnumerable<LCSAtom> DecoratedLeftSequence { get; }
        IEnumerable<LCSAtom> DecoratedRightSequence { get; }
    }
}

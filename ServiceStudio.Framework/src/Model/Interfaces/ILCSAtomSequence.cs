/*
 * Anything that can be split into LCS atoms at a chosen minimum detail level.
 */
using System.Collections.Generic;
using ServiceStudio.Merge.LCS;

namespace ServiceStudio.Model.Interfaces
{
    public interface ILCSAtomSequence
    {
        IEnumerable<LCSAtom> GetAtoms(LCSStringMinimumDetailLevel detailLevel);
    }
}

/*
 * Computes diff mappings between a left and a right sequence of LCS atoms.
 */
using System.Collections.Generic;
using ServiceStudio.Merge.LCS;

namespace ServiceStudio.Framework.Merge.LCS
{
    public interface IDiffMappingService
    {
        IEnumerable<DiffMapping> ComputeDiffMappings(IEnumerable<LCSAtom> leftLCSSequenceToMap, IEnumerable<LCSAtom> rightLCSSequenceToMap);
    }
}

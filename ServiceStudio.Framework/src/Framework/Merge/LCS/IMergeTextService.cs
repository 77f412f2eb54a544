/*
 * Declares a text-merge contract returning a conflict flag, two merged strings and the
 * IMappedLines that conflict.
 */
using System.Collections.Generic;

namespace ServiceStudio.Framework.Merge.LCS
{
    public interface IMergeTextService
    {
        bool HasConflictingDifferences();
        string GetMergedText();
        string GetBaseTextMergedWithNonConflictingDifferences();
        IEnumerable<IMappedLines> GetLinesInConflict();
    }
}

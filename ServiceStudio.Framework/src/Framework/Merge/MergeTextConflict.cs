/*
 * Records one text conflict as line ranges on the left and right sides plus a resolved flag. After
 * construction only IsResolved can change.
 */
namespace ServiceStudio.Framework.Merge
{
    public class MergeTextConflict : IMappedLines
    {
        public MergeTextConflict(int leftStartLine, int leftEndLine, int rightStartLine, int rightEndLine, bool isResolved)
        {
            LeftStartLine = leftStartLine;
            LeftEndLine = leftEndLine;
            RightStartLine = rightStartLine;
            RightEndLine = rightEndLine;
            IsResolved = isResolved;
        }

        /// <summary>
        /// A conflict copied from mapped lines always starts out unresolved.
        /// </summary>
        public MergeTextConflict(IMappedLines mappedLines)
            : this(mappedLines.LeftStartLine, mappedLines.LeftEndLine, mappedLines.RightStartLine, mappedLines.RightEndLine, false)
        {
        }

        public int LeftStartLine { get; }
        public int LeftEndLine { get; }
        public int RightStartLine { get; }
        public int RightEndLine { get; }
        public bool IsResolved { get; set; }
    }
}

/*
 * Line-range pairing for merges: start and end lines on the left and right, plus conflict lookup
 * by right range.
 */
namespace ServiceStudio.Framework.Merge {
    using ServiceStudio.Merge;

    public interface IElementWithTextConflicts {
        MergeTextConflict GetMergeTextConflict(int rightStartLine, int rightEndLine);
    }

    public interface IMappedLines {
        int LeftStartLine { get; }
        int LeftEndLine { get; }
        int RightStartLine { get; }
        int RightEndLine { get; }
    }
}

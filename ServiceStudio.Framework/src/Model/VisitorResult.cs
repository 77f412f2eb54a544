namespace ServiceStudio.Model
{
    /// <summary>
    /// Bit flags that combine; SkipChildrenAndSiblingsAndSelf is 7 and Abort is 8.
    /// </summary>
    public enum VisitorResult
    {
        /// <summary>
        /// Continue iteration
        /// </summary>
        Continue = 0,

        /// <summary>
        /// Skip commprocessing the current command, but continue
        /// </summary>
        SkipSelf = 1 << 0,

        /// <summary>
        /// Skip sibling commands of the current command, but continue
        /// </summary>
        SkipSiblings = 1 << 1,

        /// <summary>
        /// Skips the current command and it's sibling commands, but continues
        /// </summary>
        SkipSiblingsAndSelf = SkipSelf | SkipSiblings,

        /// <summary>
        /// Skip commprocessing the child commands of the current command, but continue
        /// </summary>
        SkipChildren = 1 << 2,

        /// <summary>
        /// SkipSelf plus SkipChildren, value 5.
        /// </summary>
        SkipChildrenAndSelf = SkipSelf | SkipChildren,

        /// <summary>
        /// SkipSiblings plus SkipChildren, value 6.
        /// </summary>
        SkipChildrenAndSiblings = SkipSiblings | SkipChildren,

        SkipChildrenAndSiblingsAndSelf = SkipSelf | SkipSiblings | SkipChildren,

        /// <summary>
        /// Stop the iteration
        /// </summary>
        Abort = 1 << 3,
        // chosen: the tree holds no value for this
        AbortSubtree = 9,
        Handled = 10,
        Skip = 11,
        SkipNoExit = 12,
    }
}

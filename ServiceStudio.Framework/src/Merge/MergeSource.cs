namespace ServiceStudio.Merge
{
    using System.Diagnostics.CodeAnalysis;

    /// <summary>
    /// Represents a source of an object for merge operations.
    /// All sources are bi-directional by default, unless specified otherwise.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1717:OnlyFlagsEnumsShouldHavePluralNames")]
    public enum MergeSource
    {
        /// <summary>
        /// The source is the local element, that is both read (as destination) and written (as source) by the merge operation
        /// </summary>
        Local,

        /// <summary>
        /// The source is the foreign element, that is both read (as destination) and written (as source) by the merge operation
        /// </summary>
        Foreign,

        /// <summary>
        /// The source is the common ancestor element, that is read by the merge operation
        /// </summary>
        Base,
        // chosen: the tree holds no value for this
        MergeWithPublished = 1 << 2
    }
}

namespace ServiceStudio.Merge
{
    /// <summary>
    /// Which of the merged modules hold a matched element.
    /// </summary>
    public enum MatchType
    {
        InBothESpaces,
        InLocalESpaceOnly,
        InForeignESpaceOnly,
        InBaseESpaceOnly,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        None = 4,
        Match = 5,
        Normal = 6,
        NotInBaseESpace = 7,
        // chosen: the tree holds no value for this
        CONFLICT = 8,
        Exists = 9,
        Missing = 12,
        MissingInLeft = 13,
        MissingInRight = 14,
        NEW = 15
    }
}

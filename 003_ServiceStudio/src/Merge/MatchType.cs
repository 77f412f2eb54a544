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
        InBaseESpaceOnly
    }
}

namespace ServiceStudio.View
{
    /// <summary>
    /// What a group of allowed interactions of the data set editor is for; None for groups of no particular kind.
    /// </summary>
    public enum DSAllowedInteractionGroupType
    {
        // chosen: the tree holds no value for this (the default member for groups of no particular kind)
        None,
        CustomQueryRecordKeyAllowedInteractions
    }
}

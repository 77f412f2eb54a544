namespace ServiceStudio.View
{
    /// <summary>
    /// Defines the possible sizes for an input component.
    /// </summary>
    public enum InputSize
    {
        /// <summary>
        /// Lower-case member names are kept as they are, because their text form may be matched by
        /// name elsewhere.
        /// </summary>
        normal,
        small,
        // chosen: the tree holds no value for this
        Short
    }
}

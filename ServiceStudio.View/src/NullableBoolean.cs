namespace ServiceStudio.View
{
    /// <summary>
    /// Tri-state flag where Null is the first member and so the default value.
    /// </summary>
    public enum NullableBoolean
    {
        /// <summary>
        /// Null
        /// </summary>
        Null,

        /// <summary>
        /// True
        /// </summary>
        True,

        /// <summary>
        /// False
        /// </summary>
        False
    }
}

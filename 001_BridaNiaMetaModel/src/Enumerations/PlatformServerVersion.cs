namespace BridaNia.MetaModel.Enumerations
{
    /// <summary>
    /// All comes last, so numeric comparisons against the versions must treat it separately.
    /// </summary>
    public enum PlatformServerVersion
    {
        V11,
        V12,
        All
    }
}

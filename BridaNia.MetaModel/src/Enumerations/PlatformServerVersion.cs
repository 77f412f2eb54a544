namespace BridaNia.MetaModel.Enumerations
{
    /// <summary>
    /// All comes last, so numeric comparisons against the versions must treat it separately.
    /// </summary>
    public enum PlatformServerVersion
    {
        V11,
        V12,
        All,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        O12 = 3,
        PlatformServerTechPreview2 = 4,
        PlatformServerTechPreview1 = 5,
        // chosen: the tree holds no value for this
        BridaNia11 = 6,
        Phoenix = 7
    }
}

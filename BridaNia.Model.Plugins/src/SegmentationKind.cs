namespace BridaNia.Model.Plugins
{
    /// <summary>
    /// Unknown is also the result for strings that fail to parse in SegmentationUtil.
    /// </summary>
    public enum SegmentationKind
    {
        WebResponsive,
        Mobile,
        Service,
        Unknown,
        CrossDevice,
        MobileLibrary,
        ReactiveLibrary,
        WebResponsiveLibrary,
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
        Gold = 17,
        Silver = 18,
        Bronze = 19,
        Platinum = 20,
        Copper = 21,
        Diamond = 22,
        Steel = 23,
        None = 11,
        // chosen: the tree holds no value for this
        OneExperience = 24,
        Other = 25
    }
}

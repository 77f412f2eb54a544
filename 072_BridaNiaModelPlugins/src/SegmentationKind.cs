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
        WebResponsiveLibrary
    }
}

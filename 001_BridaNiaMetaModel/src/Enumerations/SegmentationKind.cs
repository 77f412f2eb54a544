namespace BridaNia.MetaModel.Enumerations
{
    using BridaNia.FrameworkExtensions;

    /// <summary>
    /// Unknown sits in the middle at value 3, so the default value is WebResponsive, not Unknown.
    /// </summary>
    [DisplayNameMethod(typeof(SegmentationKindExtensions), nameof(SegmentationKindExtensions.DisplayName))]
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
        /// <summary>
        /// Module-header kinds: MultitenancySupport is what a header without a kind (or with the
        /// legacy flag false) reads as, OpenSegment what the legacy flag true reads as.
        /// </summary>
        MultitenancySupport,
        OpenSegment,
        Producer,
        /// <summary>
        /// The kind stored for an application that has none.
        /// </summary>
        None,
        /// <summary>
        /// The kind of an extension, and of a reference to something that is no module.
        /// </summary>
        BridaNia,
        // Used by ServiceStudio.Framework (003) and missing here; numbers past those in use.
        Unsecured = 13,
        RegularModule = 14,
        Normal = 15,
        Backoffice = 16,
        Gold = 17,
        Silver = 18,
        Bronze = 19,
        Platinum = 20,
        Copper = 21,
        Diamond = 22,
        Steel = 23,
        ActionsLibraries = 24,
        SYSTEM = 25,
        Perceptive = 26,
    }
}

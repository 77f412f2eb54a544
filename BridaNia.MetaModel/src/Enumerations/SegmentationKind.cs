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
        // Used by ServiceStudio.Framework and missing here; numbers past those in use.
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
        // chosen: the tree holds no value for this
        Aggregate = 27,
        Application = 28,
        BridaniaModule = 29,
        Consumer = 30,
        Core = 31,
        Decisions = 32,
        Default = 33,
        Extension = 34,
        ExtensionUI = 35,
        Extensions = 36,
        ExternalLibraries = 37,
        Forge = 38,
        Framework = 39,
        Frontoffice = 40,
        Functional = 41,
        HyperApp = 42,
        Integration = 43,
        Integrations = 44,
        Library = 45,
        LowCode = 46,
        MobileApp_Deprecated = 47,
        ODCMulti_Business = 48,
        Phone = 49,
        Plugin = 50,
        Portable = 51,
        Processes = 52,
        Reactive = 53,
        ReactiveWeb = 54,
        SimpleMobile = 55,
        SimpleTablet = 56,
        Standard = 57,
        Tablet = 58,
        TwoExperiences = 59,
        UnknownClient = 60,
        User = 61,
        Wearable = 62,
        Web = 63,
        Workflow = 64,
        // chosen: the tree holds no value for this
        NativeReactiveLibrary = 65,
        NativeReactiveMobile = 66,
        // The model API's kinds that were missing here, with the model API's numbers (ServiceStudio.Framework casts by number).
        // chosen: the tree holds no value for this
        ExtensibilityLibrary = 67,
        UI = 68,
        Traditional = 69,
        PhoneGap = 70,
        DesignPatterns = 71
    }
}

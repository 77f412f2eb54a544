namespace BridaNia.MetaModel.Enumerations
{
    using System;

    /// <summary>
    /// Each single kind is one bit, so kinds combine with bitwise OR and are tested with masks.
    /// </summary>
    [Flags]
    public enum RuntimeKind : long
    {
        None = 0,
        WebResponsive = 1,
        Mobile = 2,
        Service = 4,
        Reactive = 8,
        MobileLibrary = 16,
        ReactiveLibrary = 32,
        WebResponsiveLibrary = 64,

        WebOrMobile = WebResponsive | Mobile,
        WebOrMobileOrReactive = WebResponsive | Mobile | Reactive,
        WebOrService = WebResponsive | Service,
        MobileOrReactive = Mobile | Reactive,

        /// <summary>
        /// The Any groups add the library variant of each kind, while the groups above cover only
        /// applications.
        /// </summary>
        AnyMobile = Mobile | MobileLibrary,
        AnyReactive = Reactive | ReactiveLibrary,
        AnyWeb = WebResponsive | WebResponsiveLibrary,
        /// <summary>
        /// Equals 2 | 32 | 16 | 8, which is 58.
        /// </summary>
        AnyMobileOrReactive = Mobile | ReactiveLibrary | MobileLibrary | Reactive,
        AnyWebOrMobileOrReactive = WebResponsive | WebResponsiveLibrary | ReactiveLibrary | MobileLibrary | Mobile | Reactive,
        AnyWebOrService = WebResponsive | WebResponsiveLibrary | Service,
        AnyLibrary = WebResponsiveLibrary | MobileLibrary | ReactiveLibrary,
        /// <summary>
        /// Complement of 112, so it also sets every unused high bit, not only the named non-library
        /// kinds.
        /// </summary>
        AnyNotLibrary = ~AnyLibrary,
        /// <summary>
        /// All 64 bits set, which is -1 as a long.
        /// </summary>
        Any = unchecked((long)0xFFFFFFFFFFFFFFFF),
        /// <summary>
        /// The runtime of the CrossDevice segmentation kind (see SegmentationKindExtensions.ToRuntimeKind).
        /// </summary>
        CrossDevice = Reactive,
        /// <summary>
        /// Every runtime, another name for Any.
        /// </summary>
        All = Any,
        /// <summary>
        /// Not a runtime: the element takes the runtime from its application's setting. A bit of its own.
        /// </summary>
        UseApplicationSetting = 1L << 7
    }
}

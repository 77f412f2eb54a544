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
        UseApplicationSetting = 1L << 7,
        // Used by ServiceStudio.Framework (003) and missing here; numbers past those in use (free bits).
        CSFlow = 1L << 8,
        DownloadNode = 1L << 9,
        EmailScreen = 1L << 10,
        ExecuteClientAction = 1L << 11,
        Channel = 1L << 12,
        SMS = 1L << 13,
        Interface = 1L << 14,
        ReferenceWebFlow = 1L << 15,
        ReferenceWebScreen = 1L << 16,
        DotNet = 1L << 18,
        SendEmail = 1L << 19,
        TriggerEvent = 1L << 20,
        ESPACE_INTERNAL = 1L << 21,
        ExtensionLogic = 1L << 22,
        RecordListToExcel = 1L << 23,
        PlatformDependent = 1L << 24,
        REFERENCEPROCESS = 1L << 25,
        ServiceStudioServiceActionReferenced = 1L << 26,
        UI_WEB = 1L << 27,
        /// <summary>
        /// Phone, Tablet, Watch and TV: the device (mobile and reactive) applications, which 003 InitialObjects gives the system roles.
        /// </summary>
        Phone = MobileOrReactive,
        Server = 1L << 29,
        Tablet = MobileOrReactive,
        /// <summary>
        /// The traditional web runtime, another name for WebResponsive (003 InitialObjects gives its modules the system roles).
        /// </summary>
        Traditional = WebResponsive,
        TV = MobileOrReactive,
        Watch = MobileOrReactive,
        SMSDestination = 1L << 34,
        ServerVersion = 1L << 35,
        Theme = 1L << 36,
        Timer = 1L << 37,
        MobileUIFlow = 1L << 38,
        ScreenFlow = 1L << 39,
        ServerOnly = 1L << 40,
        WebBlock = 1L << 41,
        Emails = 1L << 42,
        ExtensionApi = 1L << 43,
        SERVICE_STUDIO_HUMAN_ACTIVITY = 1L << 44,
        LogicWeb = 1L << 45,
        UI = 1L << 46,
        SynchronousServerOnly = 1L << 47,
        ScreenOnly = 1L << 48,
        /// <summary>
        /// The traditional web runtime, another name for WebResponsive (Web | WebResponsiveLibrary adds its libraries).
        /// </summary>
        Web = WebResponsive,
        /// <summary>
        /// The reactive web runtime, another name for Reactive.
        /// </summary>
        ReactiveWeb = Reactive,
        /// <summary>
        /// The runtimes of 003's NR (new runtime) web widgets (AbstractNRWebWidgetKind): they sit on the NR screens and
        /// blocks, whose flows take (RuntimeKind)58 (NRFlows), the reactive and mobile applications and libraries.
        /// </summary>
        NonReactiveWEB = AnyMobileOrReactive,
        /// <summary>
        /// The browser channel of the traditional web (003 Flows.WebFlow, beside the SMS flows' Channel | SMS): web
        /// responsive applications and libraries. Reactive and mobile modules get NRFlows.WebFlow instead (ESpace.CreateUIFlow).
        /// </summary>
        RuntimeKind_Browser = AnyWeb,
        /// <summary>
        /// The runtimes with client-side logic: mobile and reactive, applications and libraries.
        /// </summary>
        Client = AnyMobileOrReactive,
        /// <summary>
        /// Client variables live in the client-side runtimes.
        /// </summary>
        ClientVariable = Client,
        /// <summary>
        /// Session variables live in the server sessions of the (non-reactive) web runtimes.
        /// </summary>
        SessionVariable = AnyWeb,
        ServiceStudio = 1L << 49,
        /// <summary>
        /// The application runtimes (libraries aside), where the platform's users and roles live (003 AbstractRoleKind).
        /// </summary>
        Platform = WebResponsive | Mobile | Service | Reactive,
        Image = 1L << 51,
        /// <summary>
        /// Scripts run in every runtime with a web browser front end (each such screen gets one, see SupportsWebBrowser).
        /// </summary>
        JavaScript = AnyWebOrMobileOrReactive,
        Container = 1L << 53,
        ReferenceFlowExceptionHandling = 1L << 54,
        OnPremiseServer = 1L << 55,
        CloudServer = 1L << 56,
        ReferenceScript = 1L << 57,
        RefreshQuery = 1L << 58,
        GenericWebhookActionsRuntime = 1L << 59,
        Transition = 1L << 60,
        /// <summary>
        /// The runtimes of 003's NRFlows.WebFlow (the reactive and mobile UI flow), as NRFlows' client action flows ((RuntimeKind)58).
        /// </summary>
        WebFlow = AnyMobileOrReactive,
        /// <summary>
        /// The runtimes of 003 CustomService (the plugins' exposed REST/SOAP APIs): the application runtimes, libraries
        /// aside (was a free bit that no module has, so every exposed API was refused). chosen: the tree holds no value for this
        /// </summary>
        CUSTOM_SERVICE = WebResponsive | Mobile | Service | Reactive,
    }
}

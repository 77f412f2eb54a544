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
        // Used by ServiceStudio.Framework and missing here: aliases of the runtimes above where ServiceStudio.Framework pins them, else
        // numbers past those in use (free bits).
        /// <summary>
        /// The runtime of ServiceStudio.Framework Nodes.ApplicationPhone, the entry node of the SMS flows (its only parent is SMSFlow): the SMS runtimes.
        /// </summary>
        CSFlow = SMS,
        /// <summary>
        /// Both ServiceStudio.Framework Download nodes: Nodes.Download (traditional web preparations and screen actions, AnyWeb) and NRNodes.Download (client screen actions, (RuntimeKind)58).
        /// </summary>
        DownloadNode = AnyWebOrMobileOrReactive,
        /// <summary>
        /// ServiceStudio.Framework NRNodes.EmailScreen sits in NRFlows.WebFlow ((RuntimeKind)58); its traditional twin Nodes.EmailScreen returns (RuntimeKind)1, the application alone, so libraries are left out. chosen: the tree holds no value for this
        /// </summary>
        EmailScreen = MobileOrReactive,
        /// <summary>
        /// ServiceStudio.Framework ExecuteClientAction is allowed only in the client action, client screen action and client exception flows: the client-side runtimes.
        /// </summary>
        ExecuteClientAction = Client,
        /// <summary>
        /// The message channels of the traditional web: ServiceStudio.Framework SMSFlow is Channel | SMS, beside Flows.WebFlow (RuntimeKind_Browser).
        /// </summary>
        Channel = AnyWeb,
        /// <summary>
        /// The SMS flows and their nodes (ServiceStudio.Framework SMSFlow, GoToSMSDestination) belong to the traditional web, as the SMS system events OnDeliveryReport and OnMobileTerminatedMessage ((RuntimeKind)65).
        /// </summary>
        SMS = AnyWeb,
        /// <summary>
        /// ServiceStudio.Framework NewRuntime.ReferenceTheme (a reference to a reactive/mobile theme), as its NewRuntime reference sibling ReferenceWebBlock ((RuntimeKind)58).
        /// </summary>
        Interface = AnyMobileOrReactive,
        /// <summary>
        /// ServiceStudio.Framework NewRuntime.ReferenceWebFlow, the reference to an NRFlows.WebFlow (WebFlow), as the ReferenceWebBlock inside it ((RuntimeKind)58).
        /// </summary>
        ReferenceWebFlow = WebFlow,
        /// <summary>
        /// ServiceStudio.Framework NewRuntime.ReferenceWebScreen, allowed only under a NewRuntime.ReferenceWebFlow (ReferenceWebFlow).
        /// </summary>
        ReferenceWebScreen = AnyMobileOrReactive,
        /// <summary>
        /// ServiceStudio.Framework Nodes.QueueInteractiveSMS, an SMS flow node marked DotNetOnly as SMSFlow is (Channel | SMS): the SMS runtimes. chosen: the tree holds no value for this
        /// </summary>
        DotNet = SMS,
        /// <summary>
        /// Both ServiceStudio.Framework SendEmail nodes: Nodes.SendEmail (traditional server action flows) and NRNodes.SendEmail (server actions of the reactive/mobile modules); service modules left out. chosen: the tree holds no value for this
        /// </summary>
        SendEmail = AnyWebOrMobileOrReactive,
        /// <summary>
        /// ServiceStudio.Framework NRNodes.TriggerEvent is allowed in the client screen action and client exception flows ((RuntimeKind)58) and in the traditional Flows.WebScreenAction (AnyWeb).
        /// </summary>
        TriggerEvent = AnyWebOrMobileOrReactive,
        /// <summary>
        /// ServiceStudio.Framework SystemClientActions.OnApplicationReady, as its twin OnApplicationResume ((RuntimeKind)10).
        /// </summary>
        ESPACE_INTERNAL = MobileOrReactive,
        /// <summary>
        /// ServiceStudio.Framework SystemActions.OnMobileOriginatedMessage, an SMS system event, as its siblings OnMobileTerminatedMessage, OnSessionStart and OnDeliveryReport ((RuntimeKind)65).
        /// </summary>
        ExtensionLogic = AnyWeb,
        /// <summary>
        /// ServiceStudio.Framework Nodes.RecordListToExcel is allowed in every server-side action flow (client flows aside), which every module kind holds.
        /// </summary>
        RecordListToExcel = Any,
        /// <summary>
        /// ServiceStudio.Framework ReferenceFlowExceptionHandlingFlow (traditional), allowed only under the traditional ReferenceWebFlow (UI_WEB).
        /// </summary>
        PlatformDependent = UI_WEB,
        /// <summary>
        /// ServiceStudio.Framework ReferenceProcess, the reference to a Process, whose kind returns (RuntimeKind)-113 (AnyNotLibrary).
        /// </summary>
        REFERENCEPROCESS = AnyNotLibrary,
        /// <summary>
        /// ServiceStudio.Framework ReferenceServiceAPIMethod: the application runtimes, libraries aside (its IsAllowedInRuntimeKind lets in the Users library alone).
        /// </summary>
        ServiceStudioServiceActionReferenced = Platform,
        /// <summary>
        /// ServiceStudio.Framework ReferenceWebFlow (traditional), the reference to a Flows.WebFlow (RuntimeKind_Browser); its reactive twin uses ReferenceWebFlow.
        /// </summary>
        UI_WEB = RuntimeKind_Browser,
        /// <summary>
        /// Phone, Tablet, Watch and TV: the device (mobile and reactive) applications, which ServiceStudio.Framework InitialObjects gives the system roles.
        /// </summary>
        Phone = MobileOrReactive,
        Server = 1L << 29,
        Tablet = MobileOrReactive,
        /// <summary>
        /// The traditional web runtime, another name for WebResponsive (ServiceStudio.Framework InitialObjects gives its modules the system roles).
        /// </summary>
        Traditional = WebResponsive,
        TV = MobileOrReactive,
        Watch = MobileOrReactive,
        /// <summary>
        /// ServiceStudio.Framework Nodes.SMSDestination, allowed only in the SMS preparation and SMS screen action flows: the SMS runtimes.
        /// </summary>
        SMSDestination = SMS,
        /// <summary>
        /// ServiceStudio.Framework SystemActions.OnBeginWebRequest, a traditional web system event, as its siblings OnSessionStart and OnDeliveryReport ((RuntimeKind)65).
        /// </summary>
        ServerVersion = AnyWeb,
        /// <summary>
        /// Shared by ServiceStudio.Framework Theme and ReferenceTheme (traditional, IESpace.CreateWebTheme) and NewRuntime.Theme (reactive/mobile, CreateMobileTheme); themes of libraries exist (NewRuntime.Theme reads IsLibraryEspace).
        /// </summary>
        Theme = AnyWebOrMobileOrReactive,
        /// <summary>
        /// ServiceStudio.Framework Timer, a module-level server job like Process ((RuntimeKind)-113): libraries aside. chosen: the tree holds no value for this
        /// </summary>
        Timer = AnyNotLibrary,
        MobileUIFlow = 1L << 38,
        /// <summary>
        /// ServiceStudio.Framework Nodes.WebExternalSite (MobileUIFlow | ScreenFlow), allowed only in the traditional Flows.WebFlow (RuntimeKind_Browser).
        /// </summary>
        ScreenFlow = RuntimeKind_Browser,
        ServerOnly = 1L << 40,
        /// <summary>
        /// ServiceStudio.Framework ReferenceWebBlock (traditional), allowed only under the traditional ReferenceWebFlow (UI_WEB); its NewRuntime twin returns (RuntimeKind)58.
        /// </summary>
        WebBlock = UI_WEB,
        /// <summary>
        /// ServiceStudio.Framework SendEmailActivity (Emails | ExtensionApi), a process activity: the runtimes of its parent Process ((RuntimeKind)-113).
        /// </summary>
        Emails = AnyNotLibrary,
        ExtensionApi = 1L << 43,
        /// <summary>
        /// ServiceStudio.Framework HumanActivity, a process activity: the runtimes of its parent Process ((RuntimeKind)-113).
        /// </summary>
        SERVICE_STUDIO_HUMAN_ACTIVITY = AnyNotLibrary,
        /// <summary>
        /// ServiceStudio.Framework Nodes.WebBlock (LogicWeb | UI), allowed only in the traditional Flows.WebFlow.
        /// </summary>
        LogicWeb = AnyWeb,
        /// <summary>
        /// The runtimes with a user interface; ServiceStudio.Framework Nodes.WebBlock (LogicWeb | UI) says its value is multiplatform from the model perspective. chosen: the tree holds no value for this
        /// </summary>
        UI = AnyWebOrMobileOrReactive,
        /// <summary>
        /// Only ServiceStudio.Framework Nodes.AjaxRefresh (with ServerOnly and ScreenOnly), allowed only in the traditional Flows.WebScreenAction.
        /// </summary>
        SynchronousServerOnly = AnyWeb,
        /// <summary>
        /// Only ServiceStudio.Framework Nodes.AjaxRefresh (with ServerOnly and SynchronousServerOnly), allowed only in the traditional Flows.WebScreenAction.
        /// </summary>
        ScreenOnly = AnyWeb,
        /// <summary>
        /// The traditional web runtime, another name for WebResponsive (Web | WebResponsiveLibrary adds its libraries).
        /// </summary>
        Web = WebResponsive,
        /// <summary>
        /// The reactive web runtime, another name for Reactive.
        /// </summary>
        ReactiveWeb = Reactive,
        /// <summary>
        /// The runtimes of ServiceStudio.Framework's NR (new runtime) web widgets (AbstractNRWebWidgetKind): they sit on the NR screens and
        /// blocks, whose flows take (RuntimeKind)58 (NRFlows), the reactive and mobile applications and libraries.
        /// </summary>
        NonReactiveWEB = AnyMobileOrReactive,
        /// <summary>
        /// The browser channel of the traditional web (ServiceStudio.Framework Flows.WebFlow, beside the SMS flows' Channel | SMS): web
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
        /// The application runtimes (libraries aside), where the platform's users and roles live (ServiceStudio.Framework AbstractRoleKind).
        /// </summary>
        Platform = WebResponsive | Mobile | Service | Reactive,
        /// <summary>
        /// ServiceStudio.Framework Image and ReferenceImage: the runtimes with a user interface, libraries included (Image reads IsLibraryEspace); service modules left out. chosen: the tree holds no value for this
        /// </summary>
        Image = AnyWebOrMobileOrReactive,
        /// <summary>
        /// Scripts run in every runtime with a web browser front end (each such screen gets one, see SupportsWebBrowser).
        /// </summary>
        JavaScript = AnyWebOrMobileOrReactive,
        Container = 1L << 53,
        /// <summary>
        /// ServiceStudio.Framework NewRuntime.ReferenceFlowExceptionHandlingFlow, the reactive/mobile twin of the traditional one (PlatformDependent).
        /// </summary>
        ReferenceFlowExceptionHandling = AnyMobileOrReactive,
        /// <summary>
        /// Only ServiceStudio.Framework Nodes.QueueSMS (OnPremiseServer | CloudServer), an SMS flow node: the SMS runtimes. chosen: the tree holds no value for this
        /// </summary>
        OnPremiseServer = SMS,
        /// <summary>
        /// Only ServiceStudio.Framework Nodes.QueueSMS (OnPremiseServer | CloudServer), an SMS flow node: the SMS runtimes. chosen: the tree holds no value for this
        /// </summary>
        CloudServer = SMS,
        /// <summary>
        /// ServiceStudio.Framework ReferenceScript, the reference to a Script: scripts run in every runtime with a web browser front end (JavaScript).
        /// </summary>
        ReferenceScript = JavaScript,
        /// <summary>
        /// ServiceStudio.Framework RefreshQuery is allowed in the traditional Flows.WebScreenAction (AnyWeb) and in NRFlows.ClientScreenActionFlow ((RuntimeKind)58).
        /// </summary>
        RefreshQuery = AnyWebOrMobileOrReactive,
        /// <summary>
        /// Only ServiceStudio.Framework Script (Server | Mobile | GenericWebhookActionsRuntime): scripts run in every runtime with a web browser front end, as ReferenceScript. chosen: the tree holds no value for this
        /// </summary>
        GenericWebhookActionsRuntime = JavaScript,
        /// <summary>
        /// ServiceStudio.Framework Nodes.WebDestination is allowed in the traditional web preparations and screen actions (AnyWeb) and in the client screen action and client exception flows ((RuntimeKind)58).
        /// </summary>
        Transition = AnyWebOrMobileOrReactive,
        /// <summary>
        /// The runtimes of ServiceStudio.Framework's NRFlows.WebFlow (the reactive and mobile UI flow), as NRFlows' client action flows ((RuntimeKind)58).
        /// </summary>
        WebFlow = AnyMobileOrReactive,
        /// <summary>
        /// The runtimes of ServiceStudio.Framework CustomService (the plugins' exposed REST/SOAP APIs): the application runtimes, libraries
        /// aside (was a free bit that no module has, so every exposed API was refused). chosen: the tree holds no value for this
        /// </summary>
        CUSTOM_SERVICE = WebResponsive | Mobile | Service | Reactive,
    }
}

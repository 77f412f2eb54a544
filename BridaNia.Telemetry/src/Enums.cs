namespace BridaNia.Telemetry
{
    /// <summary>
    /// The component that publishes an event (sent as "comp").
    /// </summary>
    public enum Component
    {
        ServiceStudio,
        OSPTool,
        SoldaVik,
    }

    /// <summary>
    /// The release channel an event is sent under (sent as "channel").
    /// </summary>
    public enum Channel
    {
        Stable,
        AppDesigner,
        Telemetry,
    }

    /// <summary>
    /// The telemetry service an event goes to. Production is another name for Prod.
    /// </summary>
    public enum APIEnvironment
    {
        Dev,
        Prod,
        Sandbox,
        Production = Prod,
    }

    /// <summary>
    /// The kind of an event (sent as "evtType").
    /// </summary>
    public enum EventType
    {
        Error,
        Hang,
        FileUpload,
        UserFeedback,
        ManualUserFeedback,
        Operation,
        SystemEvent,
        System,
        UInterface,
        UserInteraction,
        Statistics,
        Command,
        SessionState,
        LoginEnvironment,
        FeatureTogglesChanged,
        Merge,
        WsdlImport,
        ULS,
        SoldaVik,
    }

    /// <summary>
    /// The kind of an extension; its lower-case name is the key under "exts".
    /// </summary>
    public enum ExtensionType
    {
        OS,
        Device,
        Display,
        PSContext,
        OMLInfo,
        ESpaceInfo,
        ServiceStudioContext,
        Terminal,
        FailedExtension,
    }

    /// <summary>
    /// The kind of machine described by the device extension.
    /// </summary>
    public enum DeviceType
    {
        Unknown,
        Desktop,
        Laptop,
        Server,
    }
}

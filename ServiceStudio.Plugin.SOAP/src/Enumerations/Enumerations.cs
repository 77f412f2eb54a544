// The enumerations of the SOAP model objects' properties (stored through the descriptors' EnumProperty<T>),
// written from their uses in this plugin; member names are the ones the descriptors list.
namespace ServiceStudio.Plugin.SOAP.Enumerations
{
    public enum Nillable
    {
        No,
        Yes
    }

    public enum DefaultValueBehavior
    {
        Send,
        SendNil,
        DontSend
    }

    public enum WildcardType
    {
        Any
    }

    public enum InputPlacement
    {
        BodyPlacement,
        HeaderPlacement
    }

    public enum OutputPlacement
    {
        BodyPlacement,
        HeaderPlacement
    }

    public enum ProcessContents
    {
        Strict,
        Lax,
        Skip
    }

    public enum CallbackType
    {
        Unknown,
        OnRequest
    }

    public enum AuthenticationType
    {
        None,
        BasicAuthentication
    }

    public enum IntegratedAuthentication
    {
        DontSend,
        Send
    }
}

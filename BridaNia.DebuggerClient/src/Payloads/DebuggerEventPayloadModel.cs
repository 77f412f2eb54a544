/*
 * Command kinds with fixed numeric values, and an interface for event payloads that expose a
 * settable Username.
 */
using Newtonsoft.Json;

namespace BridaNia.DebuggerClient.Payloads
{
    /// <summary>
    /// None is the zero value, so an unset DebugCommandType field reads as None.
    /// </summary>
    public enum DebugCommandType
    {
        None = 0,
        ContinueThread = 1,
        StepInto = 2,
        StepOver = 3,
        StepOut = 4,
        Stop = 5,
        Suspend = 6
    }
}

namespace BridaNia.DebuggerClient
{
    public interface IDebuggerWithUsernameEvent
    {
        string Username { get; set; }
    }
}

/*
 * Declares a result struct and callback types for asking whether debugging can start and which
 * targets are supported, and for reporting a target change by id.
 */
namespace ServiceStudio.View
{
    public struct DebuggerStartingOptions
    {
        public bool canStartDebugging { get; set; }

        public string cannotStartDebuggingReason { get; set; }        
    }

    public delegate DebuggerStartingOptions DebuggerStartTabViewGetDebuggerStartingOptionsEventHandler();

    public delegate DebuggerTarget[] DebuggerStartTabViewGetSupportedTargetsEventHandler();

    public delegate void DebuggerStartTabViewTargetChangedEventHandler(string targetId);
}

using static ServiceStudio.PluginAPI.Debugger.DebuggerAdapter;
using BridaNia.RuntimeCommon;
using System;
using System.Collections.Generic;
using BridaNia.ObjectKeys;
using BreakpointId = BridaNia.RuntimeCommon.BreakpointId;
using System.Threading.Tasks;

namespace ServiceStudio.PluginAPI.Debugger
{
    /// <summary>
    /// Drives one debug session. Breakpoint and step calls act on the session started by
    /// StartDebugSession, and thread ids come from received debugger events. DebugSessionToken
    /// keeps concurrent sessions apart.
    /// </summary>
    public interface IDebuggerAdapter
    {
        /// <summary>
        /// Unique identifier for the debug session.
        /// Multiple debug sessions can coexist, their traces do not influence each
        /// other.
        /// 
        /// It is part of the Browser's URL when attaching.
        /// </summary>
        string DebugSessionToken { get; }

        /// <summary>
        /// The currently attached browser.
        /// </summary>
        IBrowser Browser { get; }

        /// <summary>
        ///  Event raised when an event has occurred in the debugged process
        /// </summary>
        event Action<DebuggerEvent> DebuggerEventReceived;

        /// <summary>
        /// Event raised when the debug session is ready to accept commands.
        /// </summary>
        public event Action<DebugSessionReadyEvent> DebugSessionReadyEventReceived;

        /// <summary>
        /// Starts a debug session with the parameters specified
        /// </summary>
        /// <param name="debugSessionParams">Information parameters about the debug session</param>
        public Task StartDebugSession(DebugSessionParameters debugSessionParams);

        /// <summary>
        /// Stops the debug session
        /// </summary>
        ///<param name="willReconnect">Determines if this stop is for a reconnect.</param>
        public void StopDebugSession(bool willReconnect);

        /// <summary>
        /// Adds a breakpoint to the trace to be debugged
        /// </summary>
        /// <param name="breakpoint">Breakpoint information</param>
        public void AddBreakpoint(BreakpointId breakpoint);

        /// <summary>
        /// Adds a sequence of breakpoints to the trace to be debugged
        /// </summary>
        /// <param name="breakpoints">Sequence of breakpoints to add</param>
        public void AddBreakpoints(IEnumerable<BreakpointId> breakpoints);

        /// <summary>
        /// Clears all breakpoints currently set in the debug trace
        /// </summary>
        public void ClearBreakpoints();

        /// <summary>
        /// Continue the execution after a step/breakpoint for a specific thread
        /// </summary>
        /// <param name="threadId">Id of the thread to continue execution</param>
        public void ContinueThread(string threadId);

        /// <summary>
        /// Continues the execution of the debug flow until it reaches the breakpoint provided or another that is available to be debugged
        /// </summary>
        /// <param name="threadId">Id of the thread to continue execution</param>
        /// <param name="breakpoint">Breakpoint to stop the execution</param>
        public void ContinueThreadToBreakpoint(string threadId, BreakpointId breakpoint);

        /// <summary>
        /// Removes a breakpoint from the debug session during/after the debug session starts
        /// </summary>
        /// <param name="breakpoint">Breakpoint to remove</param>
        public void RemoveBreakpoint(BreakpointId breakpoint);

        /// <summary>
        /// Enable or disable break on all errors setting
        /// </summary>
        /// <param name="breakOnAllErrors">Whether break on all errors should be enabled or not</param>
        public void EnableBreakOnAllErrors(bool breakOnAllErrors);

        /// <summary>
        /// Perform a step into operation
        /// </summary>
        /// <param name="threadId">Id of the thread to perform the operation</param>
        public void StepInto(string threadId);

        /// <summary>
        /// Perform a step out operation
        /// </summary>
        /// <param name="threadId">Id of the thread to perform the operation</param>
        public void StepOut(string threadId);

        /// <summary>
        /// Perform a step over operation
        /// </summary>
        /// <param name="threadId">Id of the thread to perform the operation</param>
        public void StepOver(string threadId);

        /// <summary>
        /// Stop the selected thread from being debugged any further
        /// </summary>
        /// <param name="threadId">Id of the thread to stop the debug process</param>
        public void StopThread(string threadId);

        /// <summary>
        /// Suspend debugging on all threads
        /// </summary>
        public void SuspendAllThreads();

        /// <summary>
        /// Evaluates the value of the variables/properties provided
        /// </summary>
        /// <param name="threadId">Id of the thread to perform the evaluation</param>
        /// <param name="vars">Variables/properties to evaluate</param>
        /// <param name="functionObjectKey">ObjectKey of the function to provide context for evaluation</param>
        public void Evaluate(string threadId, int stackLevel, int detailLevel, IEnumerable<IVariableContainer> vars, ObjectKey functionObjectKey);

        /// <summary>
        /// Gets the client side stack trace, when the server call is a response to a client request.
        /// It uses the browser operations to get the client side stack.
        /// If the debugger adapter is not connected to a browser, or the browser is paused, it throws an exception.
        /// </summary>
        /// <param name="callContextId">ID of the call context.</param>
        /// <param name="threadName">Name of the thread to which the call context belongs.</param>
        /// <returns>List with the client stack elements.</returns>
        public IEnumerable<StackElement> GetClientSideStack(int callContextId, out string threadName);
    }
}

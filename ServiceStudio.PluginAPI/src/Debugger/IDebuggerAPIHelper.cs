using BridaNia.ObjectKeys;
using System;
using System.Collections.Generic;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.PluginAPI.Debugger
{
    /// <summary>
    /// Utility class for all operations available on the debugger API
    /// </summary>
    public interface IDebuggerAPIHelper
    {
        /// <summary>
        /// The value that represents an invalid version.
        /// </summary>
        int InvalidVersion { get; }

        /// <summary>
        /// Adds a breakpoint to the debugging list of breakpoints
        /// </summary>
        /// <param name="breakpoint">Breakpoint location format (ObjectKey.Line)</param>
        public void AddBreakpoint(string breakpoint);

        /// <summary>
        /// Adds a list of breakpoints to the debugging process.
        /// </summary>
        /// <param name="breakpoint">List of breakpoints</param>
        public void AddBreakpoints(IEnumerable<string> breakpoint);

        /// <summary>
        /// Adds the module containing the ObjectKey to the list of debuggable modules (module containing breakpoints).
        /// </summary>
        /// <param name="key">ObjectKey containing the module to be used</param>
        public void AllowBreakpointsFromModule(ObjectKey key);

        /// <summary>
        /// Clears all breakpoints
        /// </summary>
        public void ClearBreakpoints();

        /// <summary>
        /// Continues the process from the current breakpoints
        /// </summary>
        /// <param name="callContextId">The call context to which we should invoke the operation.</param>
        public void Continue(int callContextId);

        /// <summary>
        /// Continues the process from the current breakpoints, until it reaches the specified one
        /// </summary>
        /// <param name="breakpoint">Breakpoint to stop as format ObjectKey.Line</param>
        /// <param name="callContextId">The call context to which we should invoke the operation.</param>
        public void ContinueToBreakpoint(string breakpoint, int callContextId);

        /// <summary>
        /// Removes a given breakpoint from the execution trace
        /// </summary>
        /// <param name="breakpoint">Breakpoint identifier as format ObjectKey.Line</param>
        public void RemoveBreakpoint(string breakpoint);

        /// <summary>
        /// Starts a scheduler debugging session
        /// </summary>
        public void StartSession();

        /// <summary>
        /// Stops the scheduler debugging session
        /// </summary>
        public void StopSession();

        /// <summary>
        /// Steps to next runtime instruction, navigating inside inner actions 
        /// </summary>
        /// <param name="callContextId">The call context to which we should invoke the operation.</param>
        public void StepInto(int callContextId);

        /// <summary>
        /// Steps out of the current flow, meaning we go to prior action call the one being executed (parent stack).
        /// </summary>
        /// <param name="callContextId">The call context to which we should invoke the operation.</param>
        public void StepOut(int callContextId);

        /// <summary>
        /// Steps over inner calls (such as inner actions not required to be debugged)
        /// </summary>
        /// <param name="callContextId">The call context to which we should invoke the operation.</param>
        public void StepOver(int callContextId);

        /// <summary>
        /// Returns the ID of the call context being run, if any.
        /// If there's no call context being run, it returns PluginAPI Debugger API InvalidVersion value.
        /// </summary>
        /// <returns>ID of the call context being run, or InvalidVersion value.</returns>
        public int CallContextId();

        /// <summary>
        /// Gets the latest stack with the following format <Action.Line, Call Stack Index>
        /// If no new stack is available, doesn't return a stack.
        /// </summary>
        /// <param name="callContextId">The call context against which to get the stack.</param>
        /// <returns>Call stack</returns>
        IEnumerable<LocalState> GetCallStack(int callContextId);

        /// <summary>
        /// Retrieves the evaluable children of a given VariableContainer
        /// </summary>
        /// <param name="variable">Evaluable variable</param>
        /// <param name="callContextId">The call context against which to perform the operation.</param>
        /// <param name="stackLevel">The ID of the element of the Call Stack - a blockIndex+callIndex combination.</param>
        /// <param name="actionKey">Object key of the property (may not be the function where the breakpoint occurred)</param>
        /// <param name="detailLevel">Level of details of parameters (for structures) retrieved.</param>
        public void EvaluateVariable(IVariableContainer variable, int callContextId, int stackLevel, ObjectKey actionKey, int detailLevel);

        /// <summary>
        /// Gets the current version of the debugger plugin
        /// </summary>
        /// <returns>Debugger plugin version, or InvalidVersion if the plugin is not available or the request times out</returns>
        public int GetDebuggerVersion(TimeSpan timeout);

        /// <summary>
        /// Formats the specified URL to be sent to the runtime.
        /// </summary>
        public Uri FormatDebugUrl(Uri url);

        /// <summary>
        /// Enables/Disables the break on all exceptions setting
        /// </summary>
        /// <param name="isEnabled">Is break on all exceptions enabled</param>
        public void BreakOnAllExceptions(bool isEnabled);

        /// <summary>
        /// Returns if the debugger is currently paused on an exception
        /// </summary>
        /// <returns>Is paused on a break on all exceptions</returns>
        public bool IsPausedOnException();

        /// <summary>
        /// Gets the exception message of the current exception that the process is paused on
        /// </summary>
        /// <param name="callContextId">The call context against which to get the exception message.</param>
        /// <returns>The exception message, or empty string if the process isn't paused on an exception</returns>
        public string GetExceptionMessage(int callContextId);

        /// <summary>
        /// Gets the start function name of the call context (usually the debug thread name)
        /// </summary>
        /// <param name="callContextId">The call context against which to get the thread start name.</param>
        /// <returns>The start function name</returns>
        public string GetThreadStartName(int callContextId);
    }
}

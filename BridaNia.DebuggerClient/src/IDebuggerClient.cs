/*
 * Contract for a debugger backend client. Every call except StartDebugSession and GetIsRunning
 * takes a debugSessionToken, plus a thread or breakpoint id where the command targets one.
 * RestDebuggerService implements it over HTTP and returns the result string each call gets back.
 */
using System;

namespace BridaNia.DebuggerClient
{
    /// <summary>
    /// Inherits IDisposable, so an instance can be held in a using block.
    /// </summary>
    public interface IDebuggerClient : IDisposable
    {
        string AddBreakpoints(string debugSessionToken, string breakpointsIds);
        string ClearBreakpoints(string debugSessionToken);
        string ContinueThread(string debugSessionToken, string threadId);
        string Evaluate(string debugSessionToken, string threadId, string vars);
        string RemoveBreakpoint(string debugSessionToken, string breakpointId);
        string RunTo(string debugSessionToken, string threadId, string breakpointId);
        string StartDebugSession(string authToken, string eSpaceUID, string username, string password, bool breakOnAllErrors, string breakpointsIds);
        string SetHandleExceptionMode(string debugSessionToken, bool breakOnAllErrors);
        string StepInto(string debugSessionToken, string threadId);
        string StepOut(string debugSessionToken, string threadId);
        string StepOver(string debugSessionToken, string threadId);
        string Stop(string debugSessionToken, string threadId);
        void StopDebugSession(string debugSessionToken, bool willReconnect);
        string SuspendAllThreads(string debugSessionToken);
        void OnBeforeDeploy(string debugSessionToken);
        bool GetIsRunning();
    }
}

/*
 * Drives a debugging session for code running in a browser page. Debugger commands and browser
 * callbacks are queued through a task runner, which calls into the API helper and reports progress
 * as DebuggerEvent objects through DebuggerEventReceived. StartDebugSession stores breakpoints,
 * allowed modules and the break-on-all-errors flag, hooks the browser's Paused, Resumed, Navigated
 * and ConnectionLost events, and sends that stored state to the page; each later navigation inside
 * the same app sends it again once the page's debugger module answers with a valid version. A
 * pause builds a ThreadData from the call stack and keeps it in pausedThread until a step or
 * continue command clears it and resumes the browser. The expectingResumedEvent flag marks resumes
 * the adapter started itself; any other resume ends the session.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.RuntimeCommon.ObfuscationProperties;
using ServiceStudio.PluginAPI.Telemetry;

namespace ServiceStudio.PluginAPI.Debugger
{
    public class DebuggerAdapterV3 : DebuggerAdapter, IDebuggerAdapter
    {
        /// <summary>
        /// File name compared with the last path segment of a navigated URL; OnNavigated does not
        /// restart the session when the page lands there.
        /// </summary>
        protected const string ErrorPage = "_error.html";

        protected readonly IDebuggerAPIHelper apiHelper;
        /// <summary>
        /// Wait passed to GetDebuggerVersion after each in-app navigation; the constructor falls
        /// back to DebuggerModuleLoadTimeout when the caller gives none.
        /// </summary>
        protected readonly TimeSpan timeout;
        protected readonly Uri appUrl;
        protected readonly bool inPTA;
        protected readonly ILoggingService loggingService;
        protected readonly ITelemetryService telemetryService;
        /// <summary>
        /// Commands, pause handling, session start and session stop are all handed to this runner;
        /// the constructor creates a SingleTaskRunner when none is given.
        /// </summary>
        protected readonly ISingleTaskRunner taskRunner;
        
        /// <summary>
        /// Local copy of the session's breakpoints, kept so the private StartDebugSession can send
        /// them again to a new page. Single add or remove calls change it under lock(this); a fresh
        /// start replaces the whole set.
        /// </summary>
        protected HashSet<BreakpointId> breakpoints = new HashSet<BreakpointId>();
        /// <summary>
        /// Module keys whose breakpoints may stop execution; InnerOnDebuggerPaused keeps a pause
        /// only when a stack breakpoint's ESpaceKey is in this set, and ForceStopDebugSession
        /// passes the set with its StopDebugSessionEvent.
        /// </summary>
        protected HashSet<ObjectKey> allowedModules = new HashSet<ObjectKey>();
        /// <summary>
        /// True once the private StartDebugSession has called StartSession; while true, the public
        /// StartDebugSession only merges new parameters. StopDebugSession sets it back to false.
        /// </summary>
        protected bool isSessionRunning;
        /// <summary>
        /// Event id counter, post-incremented by each pause and each forced stop, so starting from
        /// 0 the first pause gets id 0 and a stop right after gets id 1.
        /// </summary>
        protected int eventId;
        protected bool breakOnAllErrors;
        /// <summary>
        /// Thread data of the current pause: set by InnerOnDebuggerPaused, read by step and
        /// continue commands for its CallContextId, and set to null once those commands have raised
        /// their event.
        /// </summary>
        protected ThreadData pausedThread;
        /// <summary>
        /// Set just before the adapter calls Browser.Continue and cleared when the matching Resumed
        /// event arrives; a Resumed event while it is false ends the session.
        /// </summary>
        protected bool expectingResumedEvent;

        /// <summary>
        /// Only apiHelper, browser and appUrl are needed; the logging and telemetry services may be
        /// null, and each use of them goes through the ?. operator.
        /// </summary>
        public DebuggerAdapterV3(IDebuggerAPIHelper apiHelper, IBrowser browser, Uri appUrl, bool inPTA = false,
                TimeSpan? timeout = null, ILoggingService loggingService = null, ITelemetryService telemetryService = null, ISingleTaskRunner taskRunner = null)
        {
            this.apiHelper = apiHelper;
            Browser = browser;
            this.appUrl = appUrl;
            this.inPTA = inPTA;
            this.timeout = timeout ?? DebuggerModuleLoadTimeout;
            this.loggingService = loggingService;
            this.telemetryService = telemetryService;
            isSessionRunning = false;
            this.taskRunner = taskRunner ?? new SingleTaskRunner();
        }

        /// <summary>
        /// Copied from the parameters on a fresh start and passed into each ThreadData built on a
        /// pause.
        /// </summary>
        public string DebugSessionToken { get; private set; }

        public IBrowser Browser { get; private set; }

        // only one debugging session can be started at a time
        // DebugSessionReadyEvent is received before DebuggerEventReceived and is
        // only used by the Service Studio for visual debugging
        public event Action<DebuggerEvent> DebuggerEventReceived;
        /// <summary>
        /// Subscriptions are discarded, so handlers added here are never called by this adapter.
        /// </summary>
        public event Action<DebugSessionReadyEvent> DebugSessionReadyEventReceived { add { } remove { } }

        /// <summary>
        /// The local set changes at once under the lock, while the call to the page is queued; each
        /// breakpoint is sent in its ToString(false) form.
        /// </summary>
        public void AddBreakpoint(BreakpointId breakpoint)
        {
            lock (this)
            {
                breakpoints.Add(breakpoint);
            }
            ExecuteCommand(() => apiHelper.AddBreakpoint(breakpoint.ToString(false)));
        }

        /// <summary>
        /// Unlike AddBreakpoint, both the local set update and the call to the page run inside the
        /// queued command.
        /// </summary>
        public void AddBreakpoints(IEnumerable<BreakpointId> breakpoints)
        {
            ExecuteCommand(() => InnerAddBreakpoints(breakpoints));
        }

        private void InnerAddBreakpoints(IEnumerable<BreakpointId> breakpoints)
        {
            lock (this)
            {
                this.breakpoints.AddRange(breakpoints);
            }
            apiHelper.AddBreakpoints(breakpoints.Select(b => b.ToString(false)));
        }

        /// <summary>
        /// Virtual; the base adds the keys to allowedModules under the lock and then sends each key
        /// with its own AllowBreakpointsFromModule call.
        /// </summary>
        protected virtual void InnerAllowModules(IEnumerable<ObjectKey> modulesKeys)
        {
            lock (this)
            {
                allowedModules.AddRange(modulesKeys);
            }
            modulesKeys.Apply(key => apiHelper.AllowBreakpointsFromModule(key));
        }

        public void ClearBreakpoints()
        {
            lock (this)
            {
                breakpoints.Clear();
            }
            ExecuteCommand(() => apiHelper.ClearBreakpoints());
        }

        /// <summary>
        /// Works on the call context of the stored pausedThread; sendContinue true makes
        /// InnerExecuteCommand raise the continue event and resume the browser after the API call.
        /// </summary>
        public void ContinueThread(string threadId)
        {
            ExecuteCommand(() =>
            {
                InvokeIfValidThreadState(nameof(ContinueThread), () =>
                {
                    apiHelper.Continue(pausedThread.CallContextId);
                });

            }, true);
        }

        /// <summary>
        /// Asks the page to run to the given breakpoint within the paused call context; the three
        /// step commands below follow the same pattern with their own API call.
        /// </summary>
        public void ContinueThreadToBreakpoint(string threadId, BreakpointId breakpoint)
        {
            ExecuteCommand(() =>
            {
                InvokeIfValidThreadState(nameof(ContinueThreadToBreakpoint), () => apiHelper.ContinueToBreakpoint(breakpoint.ToString(false), pausedThread.CallContextId));
            }, true);
        }

        public void StepInto(string threadId)
        {
            ExecuteCommand(() =>
            {
               InvokeIfValidThreadState(nameof(StepInto),()=> apiHelper.StepInto(pausedThread.CallContextId));
            }, true);
        }

        public void StepOut(string threadId)
        {
            ExecuteCommand(() =>
            {
                InvokeIfValidThreadState(nameof(StepOut), () => apiHelper.StepOut(pausedThread.CallContextId));
            }, true);
        }

        public void StepOver(string threadId)
        {
            ExecuteCommand(() =>
            {
                InvokeIfValidThreadState(nameof(StepOver), () => apiHelper.StepOver(pausedThread.CallContextId));
            }, true);
        }

        // not supported in client-side debugging
        public void StopThread(string threadId)
        {
            throw new InvalidOperationException("StopThread is not supported");
        }

        /// <summary>
        /// Queued on the runner: ends the session in the page, disconnects the browser without a
        /// reload and clears isSessionRunning, so the next public StartDebugSession takes the
        /// fresh-start path.
        /// </summary>
        public void StopDebugSession(bool willReconnect)
        {
            taskRunner.Run(() =>
            {
                apiHelper.StopSession();

                // disconnect without reloading the page
                Browser.Disconnect();

                isSessionRunning = false;
            });
        }

        public void SuspendAllThreads()
        {
            loggingService?.LogMessage("SuspendAllThreads is not supported on client side.");
            throw new InvalidOperationException("SuspendAllThreads is not supported on client side.");
        }

        /// <summary>
        /// Queued like other commands; the start paths call InnerEnableBreakOnAllErrors directly
        /// since they already run on the runner.
        /// </summary>
        public void EnableBreakOnAllErrors(bool breakOnAllErrors)
        {
            ExecuteCommand(() => InnerEnableBreakOnAllErrors(breakOnAllErrors));
        }

        private void InnerEnableBreakOnAllErrors(bool breakOnAllErrors)
        {
            // The field keeps the latest choice, so the next page load sends the same setting
            // to the page.
            this.breakOnAllErrors = breakOnAllErrors;
            apiHelper.BreakOnAllExceptions(breakOnAllErrors);
        }

        /// <summary>
        /// Runs on the caller's thread, not through the task runner.
        /// </summary>
        public void Evaluate(string callContextId, int stackLevel, int detailLevel, IEnumerable<IVariableContainer> vars,
            ObjectKey functionObjectKey)
        {
            InnerEvaluate(callContextId, stackLevel, detailLevel, vars, functionObjectKey);
        }

        /// <summary>
        /// callContextId is parsed once per variable, so a value that is not an integer throws
        /// FormatException on the first variable, and an empty vars list evaluates nothing.
        /// </summary>
        private void InnerEvaluate(string callContextId, int stackLevel, int detailLevel, IEnumerable<IVariableContainer> vars,
            ObjectKey functionObjectKey)
        {
            loggingService?.LogMessage("Variables will be evaluated.");
            // ToList takes a snapshot of vars before the loop starts.
            foreach (var variable in vars.ToList())
            {
                loggingService?.LogMessage($"Evaluating {variable.Path}.");
                InnerEvaluateSingleVariable(variable, int.Parse(callContextId), stackLevel, functionObjectKey, detailLevel);
            }
        }

        /// <summary>
        /// Virtual; the base passes the variable, call context, stack level, function key and
        /// detail level straight to the API helper.
        /// </summary>
        protected virtual void InnerEvaluateSingleVariable(IVariableContainer variable, int callContextId, int stackLevel, ObjectKey functionObjectKey, int detailLevel )
        {
            apiHelper.EvaluateVariable(variable, callContextId, stackLevel, functionObjectKey, detailLevel);
        }

        /// <summary>
        /// Same split as AddBreakpoint: the local set changes under the lock at once, the page call
        /// is queued.
        /// </summary>
        public void RemoveBreakpoint(BreakpointId breakpoint)
        {
            lock (this)
            {
                breakpoints.Remove(breakpoint);
            }
            ExecuteCommand(() => apiHelper.RemoveBreakpoint(breakpoint.ToString(false)));
        }

        /// <summary>
        /// Handler for Browser.Paused; the work is queued so the stack is read and events are
        /// raised on the task runner.
        /// </summary>
        private void OnDebuggerPaused()
        {
            taskRunner.Run(() => InnerOnDebuggerPaused());
        }

        /// <summary>
        /// Virtual; the base ignores the given stack and asks the API helper for the name by call
        /// context id.
        /// </summary>
        protected virtual string GetThreadStartName(IEnumerable<LocalState> callStack, int callContextId)
        {
            return apiHelper.GetThreadStartName(callContextId);
        }

        /// <summary>
        /// Virtual factory for one stack row; the base copies the element's module name, element
        /// name and type, breakpoint type and FunctionLeft, and takes the parsed breakpoints as
        /// given.
        /// </summary>
        protected virtual StackElement CreateStackElement(LocalState element, int stackLevel, Breakpoint functionId, Breakpoint currBreakpoint,
            Breakpoint prevBreakpoint)
        {
            return new StackElement(stackLevel, element.ESpaceName, element.ElementName, functionId, element.ElementType, currBreakpoint,
                prevBreakpoint, element.BreakpointType,element.FunctionLeft);
        }

        /// <summary>
        /// Reads a call context's stack from the page and turns each LocalState into a StackElement
        /// whose stack level is its index; a null stack from the helper gives an empty list. Each
        /// of the three ids goes through BreakpointId.TryParse and is kept only if the result is a
        /// Breakpoint, otherwise null. For a stack [f1 at bp1, f2 at bp2] this gives levels 0 and
        /// 1, with bp1.Context = f1 and bp2.Context = f2.
        /// </summary>
        public IEnumerable<StackElement> GetClientSideStack(int callContextId, 
            out string threadName)
        {
            IEnumerable<LocalState> callStack = apiHelper.GetCallStack(callContextId)
                                                ?? Enumerable.Empty<LocalState>();
            List<StackElement> stackElements = new List<StackElement>();

            callStack.Apply((element, idx) => {      // convert JSON elements into StackElement objects
                BreakpointId.TryParse(element.FunctionId, out BreakpointId fidObject);
                Breakpoint functionId = fidObject as Breakpoint;

                BreakpointId.TryParse(element.CurrentBreakpoint, out BreakpointId currBpObject);
                Breakpoint currBreakpoint = currBpObject as Breakpoint;

                BreakpointId.TryParse(element.PreviousBreakpoint, out BreakpointId prevBreakpointObject);
                Breakpoint prevBreakpoint = prevBreakpointObject as Breakpoint;

                if (currBreakpoint != null)
                {
                    // Links the hit breakpoint to the function it lies in before the row is built,
                    // so the stored breakpoint carries that context.
                    currBreakpoint.Context = functionId;
                }

                stackElements.Add(CreateStackElement(element, idx, functionId, currBreakpoint, prevBreakpoint));
                
            });

            threadName = GetThreadStartName(callStack, callContextId);

            
            return stackElements;
        }
        
        /// <summary>
        /// Decides whether a pause belongs to the session. If the stack is empty or holds no
        /// breakpoint from an allowed module, the browser is resumed and no event is raised.
        /// Otherwise a new ThreadData with the next event id is stored in pausedThread, and
        /// ExceptionThrownEvent or AtBreakpointEvent is raised depending on whether the page paused
        /// on an exception.
        /// </summary>
        private void InnerOnDebuggerPaused()
        {
            loggingService?.LogMessage("(PAUSED) Received paused event.");
            
            int callContextId = apiHelper.CallContextId();
            loggingService?.LogMessage($"(PAUSED) CallContextId: {callContextId}.");

            
            string threadName = "";
            ObjectKey eSpaceKey = ObjectKey.Dummy;

            var callStack = GetClientSideStack(callContextId, out threadName);
            // LastOrDefault picks the match with the highest stack level: with levels 0 to 2 where
            // levels 0 and 2 hold allowed breakpoints, level 2 is chosen.
            var breakpointStackElement = callStack.Where(s => s.Breakpoint != null && allowedModules.Contains(s.Breakpoint.ESpaceKey)).LastOrDefault();
            var breakpoint = breakpointStackElement!= null? breakpointStackElement.Breakpoint :null;
           
            if (callStack == null || callStack.IsEmpty())
            {
                loggingService?.LogMessage("(PAUSED) There are no stack elements in the callStack.");
                // ResumeExecution sets expectingResumedEvent first, so the Resumed event this
                // causes does not end the session.
                ResumeExecution();
                return;
            }

            if (breakpoint == null)
            {
                loggingService?.LogMessage("(PAUSED) There is no stack element with breakpoint in the callStack.");
                ResumeExecution();
                return;
            }
            eSpaceKey = breakpoint.ESpaceKey;

            // The module key comes from the chosen breakpoint; eventId++ gives this pause its own
            // id, which the later ContinueEvent or ThreadEndEvent reuses.
            pausedThread = new ThreadData(eSpaceKey, callContextId.ToString(), threadName, null,
                eventId++, inPTA, DebugSessionToken, isInteractive: true, callStack!=null? callStack.ToList():new List<StackElement>(), true);
            // Step and continue commands read the call context from this property.
            pausedThread.CallContextId = callContextId;
            if (apiHelper.IsPausedOnException())
            {
                string message = apiHelper.GetExceptionMessage(pausedThread.CallContextId);
                loggingService?.LogMessage($"(PAUSED) Paused at an Exception with message '{message}'.");
                DebuggerEventReceived(new ExceptionThrownEvent(message, pausedThread, pausedThread.EventId));
            }
            else
            {
                DebuggerEventReceived(new AtBreakpointEvent(BreakpointType.None, string.Empty, pausedThread, pausedThread.EventId));
            }

            loggingService?.LogMessage($"(PAUSED) Breakpoint: {breakpoint.ToString()}.");
        }

        /// <summary>
        /// On a running session the new breakpoints, module key and error flag are merged in and
        /// sent at once, keeping the existing ones. On a fresh start the stored sets are replaced
        /// by the parameters, the browser's debugger is enabled, and the private StartDebugSession
        /// sends everything to the page. The returned task is the runner's task for this work.
        /// </summary>
        public Task StartDebugSession(DebugSessionParameters debugSessionParams)
        {
            return taskRunner.Run(() =>
                    {
                        loggingService?.LogMessage("Starting debug session with params: "+debugSessionParams?.ToString());
                        if (isSessionRunning)// if session is already running just update the parameters
                        {
                            loggingService?.LogMessage("Session already running");
                            InnerAddBreakpoints(debugSessionParams.Breakpoints);
                            InnerAllowModules(debugSessionParams.ESpaceKey.ToEnumerable());
                            InnerEnableBreakOnAllErrors(debugSessionParams.BreakOnAllErrors);
                            return;
                        }
                        // not running previously
                        loggingService?.LogMessage("Starting new Client debug session");

                        // Handlers are removed and added again on every fresh start, and
                        // StopDebugSession never removes them. A stop then a start on the same
                        // Browser keeps one handler for each event.
                        Browser.ConnectionLost -= OnDebuggerStopped;
                        Browser.Paused -= OnDebuggerPaused;
                        Browser.Resumed -= OnDebuggerResumed;
                        Browser.Navigated -= OnNavigated;
                        Browser.ConnectionLost += OnDebuggerStopped;
                        Browser.Paused += OnDebuggerPaused;
                        Browser.Resumed += OnDebuggerResumed;
                        Browser.Navigated += OnNavigated;

                        // The stored state is replaced rather than merged, so breakpoints and
                        // modules left over from an earlier session are dropped on a fresh start.
                        DebugSessionToken = debugSessionParams.DebugSessionToken;

                        breakpoints = debugSessionParams.Breakpoints.LegacyToHashSet();
                        allowedModules = debugSessionParams.ESpaceKey.ToEnumerable().LegacyToHashSet();
                        breakOnAllErrors = debugSessionParams.BreakOnAllErrors;

                        Browser.EnableDebugger();
                        StartDebugSession();
                    });
        }

        /// <summary>
        /// Handler for Browser.Navigated. A URL that UrlsBelongsToSameApp does not match, or the
        /// error page, is ignored. Otherwise the runner waits up to timeout for the page's debugger
        /// module version; InvalidVersion force-stops the session with ApplicationLoadFailed, any
        /// other version sends the stored state to the new page again.
        /// </summary>
        private void OnNavigated(Uri url)
        {
            loggingService?.LogMessage($"(NAVIGATED) Navigated to url: {url.AbsoluteUri}");
            bool stopDebuggerSession = false;
            if (UrlsBelongsToSameApp(appUrl, url))
            {
                //if the user triggered the error, we don't want to start the session
                if (url.AbsolutePath.Split('/').LastOrDefault() == ErrorPage)
                {
                    return;
                }
                taskRunner.Run(() =>
                {
                    if (apiHelper.GetDebuggerVersion(timeout) == apiHelper.InvalidVersion)
                    {
                        loggingService?.LogMessage("(NAVIGATED) Failed to load the Debugger module.");
                        ForceStopDebugSession(GetErrorMessage(ErrorMessageIds.ApplicationLoadFailed, out stopDebuggerSession));
                        return;
                    }

                    StartDebugSession();
                });
            }
        }

        /// <summary>
        /// Called by the public start and by OnNavigated, so the whole stored state is sent again
        /// after each in-app navigation.
        /// </summary>
        private void StartDebugSession()
        {
            // Update flag to make this method call safe (i.e. we will not try to Run this method again, in parallel)
            isSessionRunning = false;

            // (To be able to deal with new page transitions) Initialize the currently active breakpoints, modules & flags
            InnerAddBreakpoints(breakpoints);
            InnerAllowModules(allowedModules);
            InnerEnableBreakOnAllErrors(breakOnAllErrors);

            //call api
            apiHelper.StartSession();

            // Although it's confusing, we are telling the "Session" to start, and then resume JavaScript execution.
            // The StartSession() RestApi call will initialize required resources (by default, paused), and then the Debugger is
            // responsible for resuming the target web app execution (hence, the Browser.Continue() method).
            
            // Mark the session as "Running"
            isSessionRunning = true;
        }

        /// <summary>
        /// Only queues the command; the caller returns before it runs and gets no task to wait on.
        /// </summary>
        private void ExecuteCommand(Action command, bool sendContinue = false)
        {
            taskRunner.Run(() => InnerExecuteCommand(command, sendContinue));
        }

        /// <summary>
        /// With sendContinue the command is followed by an event and a resume. With no paused
        /// thread the browser is only resumed; if the page is paused on an exception,
        /// ThreadEndEvent is raised, otherwise ContinueEvent, both carrying the pause's event id.
        /// </summary>
        private void InnerExecuteCommand(Action command, bool sendContinue = false)
        {
            command();

            // manual step/continue command, generate event and resume client-side code
            if (sendContinue)
            {
                if (pausedThread == null)
                {
                    loggingService?.LogMessage("There is no paused thread to be continued.");
                    ResumeExecution(); // just in case
                    return;
                }

                if (apiHelper.IsPausedOnException())
                {
                    DebuggerEventReceived(new ThreadEndEvent(false, pausedThread, pausedThread.EventId));
                }
                else
                {
                    DebuggerEventReceived(new ContinueEvent(pausedThread, pausedThread.EventId));
                }
                // Cleared before resuming, so a step issued before the next pause finds no paused
                // thread: InvokeIfValidThreadState skips it and reports the state, then the
                // browser is resumed again.
                pausedThread = null;

                // resume client-side debugger
                loggingService?.LogMessage("Resuming client-side execution.");
                ResumeExecution();
            }
        }
        /// <summary>
        /// Browser.Continue is called only here, so the flag is always set before the resume that
        /// OnDebuggerResumed will see.
        /// </summary>
        private void ResumeExecution()
        {
            expectingResumedEvent = true;
            Browser.Continue();
        }

        /// <summary>
        /// Each expected resume uses up the flag once; an unexpected one force-stops the session
        /// with UnexpectedDebuggerResume.
        /// </summary>
        private void OnDebuggerResumed()
        {
            lock (this)
            {
                if (!expectingResumedEvent)
                {
                    // if client-side code is resumed not as result of our command
                    // we will assume that client wants to stop debugging
                    // (happens when client navigates to a new page)

                    ForceStopDebugSession(GetErrorMessage(ErrorMessageIds.UnexpectedDebuggerResume, out _));
                    return;
                }
                expectingResumedEvent = false;
            }
        }

        /// <summary>
        /// StopDebugSession only hands the stop to the task runner, and the StopDebugSessionEvent
        /// is raised right after that call returns, carrying the allowed modules and the next event
        /// id.
        /// </summary>
        protected void ForceStopDebugSession(ErrorMessage reason)
        {
            StopDebugSession(false);

            DebuggerEventReceived(new StopDebugSessionEvent(reason, allowedModules, eventId++));
        }

        /// <summary>
        /// Handler for Browser.ConnectionLost; the browser's message becomes the stop reason.
        /// </summary>
        protected void OnDebuggerStopped(ErrorMessage message)
        {
            ForceStopDebugSession(message);
        }

        // debug methods

        [DoNotObfuscate]
        internal Task<T> EvaluateScript<T>(string script)
        {
            // Runs a script in the page on the task runner and returns its typed result as a task.
            return taskRunner.Run(() => (Browser as IScriptsExecutor).Evaluate<T>(script));
        }

        [DoNotObfuscate]
        internal void ExecuteScript(string script)
        {
            taskRunner.Run(() => Browser.Execute(script));
        }
        [DoNotObfuscate]
        internal bool IsConnected
        {
            get
            {
                return Browser.IsConnected;
            }
        }
        [DoNotObfuscate]
        internal IDebuggerAPIHelper ApiHelper
        {
            get
            {
                return apiHelper;
            }
        }

        /// <summary>
        /// Guards step and continue commands: with no paused thread or no API helper the command is
        /// skipped, and the adapter state is sent as telemetry under the command's name and written
        /// to the log instead.
        /// </summary>
        private void InvokeIfValidThreadState(string commandTitle, Action command)
        {
            if (pausedThread == null || apiHelper==null)
            {
                var stateAsTelemetryParameters = GetCurrentAdapterStateAsTelemetryParameters();

                telemetryService?.SendTelemetry(commandTitle, nameof(DebuggerAdapterV3), stateAsTelemetryParameters);

                LogCurrentAdapterState(stateAsTelemetryParameters);

                return;
            }
            command?.Invoke();
        }

        private void LogCurrentAdapterState(TelemetryParameters currentAdapterStateAsTelemetryParameters)
        {
            loggingService?.LogMessage("Logging current adapter state");

            foreach (var telemetryParameter in currentAdapterStateAsTelemetryParameters)
            {
                loggingService?.LogMessage($"[{telemetryParameter.Key}] - {telemetryParameter.Value}");
            }
        }

        /// <summary>
        /// Snapshot of the adapter's fields as key/value pairs; the ?. reads give null when no
        /// thread is paused, and both sets are joined into comma-separated text.
        /// </summary>
        private TelemetryParameters GetCurrentAdapterStateAsTelemetryParameters()
        {
            return new TelemetryParameters
            {
                    { "pausedThreadIsNull", pausedThread is null },
                    { "pausedThreadCallContextId", pausedThread?.CallContextId },
                    { "pausedThreadEventId", pausedThread?.EventId },
                    { "pausedThreadThreadId", pausedThread?.ThreadId },
                    { "pausedThreadThreadName", pausedThread?.ThreadName },

                    { "apiHelperIsNull", apiHelper == null},

                    { "timeoutInMilliseconds", timeout.TotalMilliseconds},

                    { "appUrl", appUrl?.ToString()},
                    { "inPTA", inPTA},

                    { "isSessionRunning", isSessionRunning},

                    { "eventId", eventId},

                    { "breakOnAllErrors", breakOnAllErrors},
                    
                    { "breakpoints", string.Join(", ", breakpoints)},
                    { "allowedModules", string.Join(", ", allowedModules)},
                    
                    { "ErrorPage", ErrorPage},
            };
        }
    }
}

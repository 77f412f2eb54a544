/*
 * Turns debugger data into VariableContainer objects for the debugger pane. Watchable model
 * elements, scope entries and expression identifiers each become a container, and
 * CollectStackVariables gathers the containers for one suspended stack frame from its breakpoint
 * scope, client, session, site and timer variables, plus auto variables. Per-aggregator,
 * per-eSpace session state lives in the shared SessionStates dictionary, and the lookups here run
 * under a lock on it; test failure context and cache resets read that state. Other helpers focus
 * the active stack element, choose entry eSpaces, delete browser temp directories and route
 * actions to thread adapters.
 */
#nullable disable
#pragma warning disable CS8618

#region usings

using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Presenter;
using ServiceStudio.Common.Observability;
using ServiceStudio.Expressions;
using ServiceStudio.Expressions.ExpressionElements;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Nodes;
using static ServiceStudio.Model.TestFlows;
using static ServiceStudio.Model.TestNodes;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.Scope;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;
#endregion
namespace ServiceStudio.Presenter.Debugger
{
    public partial class DebuggerManager
    {
        /// <summary>
        /// Builds a container from a scope entry that is not itself a watchable element, so the
        /// caller supplies the eSpace. When the entry is not a ServiceStudio.Scope.ScopeEntry, the
        /// owner object is null, and that null is also what GetVariableContainerSource receives.
        /// </summary>
        public static VariableContainer ToVariableContainer(IAggregatorPresenter aggregator, IWatchableScopeEntry scopeEntry, ESpace espace)
        {
            // Every watchable entry is a scope entry, which knows the element it stands for.
            AbstractObject ownerObject = (scopeEntry as ServiceStudio.Scope.ScopeEntry)?.OwnerObject;
            return VariableContainer.Create(aggregator, espace, scopeEntry.Icon, ownerObject, scopeEntry.Name,
                                            GetVariableContainerSource(ownerObject));
        }

        /// <summary>
        /// Precondition: obj reports IsIndeedWatchable and is an IObject, or the cast throws
        /// InvalidCastException. The eSpace and icon come from the underlying abstract object,
        /// while the name comes from the watchable.
        /// </summary>
        public static VariableContainer ToVariableContainer(IAggregatorPresenter aggregator, IWatchable obj)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(obj.IsIndeedWatchable);
            var obj_ = ((IObject) obj).AsAbstractObject;
            return VariableContainer.Create(aggregator, obj_.OwnerESpace, obj_.Icon, obj_, obj.Name, GetVariableContainerSource(obj_));
        }

        #region VariableContainer retrieval

        /// <summary>
        /// IMPORTANT: Navigates to and evaluates ALL levels of the variable container until reaching the selected
        /// child; therefore can be very slow for containers with a lot of children as it's blocking the 
        /// Service Studio UI
        /// </summary>
        public static VariableContainer ToVariableContainer(IAggregatorPresenter aggregator, IWatchable obj, string childPropertyName)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustBeTrue(obj.IsIndeedWatchable);
            var obj_ = ((IObject) obj).AsAbstractObject;
            // Builds the container for the whole object and forces evaluation of every level, so
            // Children is filled before the search below.
            VariableContainer rootVC = ToVariableContainer(aggregator, obj);
            rootVC.ForceFullEvaluation();

            // SingleOrDefault gives null when no child has that name and throws
            // InvalidOperationException if two children share it.
            VariableContainer matchVC = rootVC.Children.SingleOrDefault(_ => _.Name == childPropertyName);
            // The result is a fresh container on the same root object, named by the child's full
            // name and with a default source, not the evaluated child itself. It is null when
            // nothing matched.
            return (matchVC != null)
                ? VariableContainer.Create(aggregator, obj_.OwnerESpace, obj_.Icon, obj_, matchVC.FullName, default(VariableContainerSource))
                : null;
        }

        public static VariableContainer ToVariableContainer(IAggregatorPresenter aggregator,
                                                            IdentifierPart identifier,
                                                            AbstractExpression ownerExpression,
                                                            Icon icon)
        {

            // Identifiers that do not resolve to a watchable variable make this overload return
            // null, so callers must handle null.
            var variable = ResolveWatchable(identifier);

            if (variable == null)
                return null;


            // The display name is the identifier's text in the expression's scope with all
            // whitespace removed. For example, "Customer . Name" becomes "Customer.Name".
            string name
                = StringUtils.WithoutWhiteSpace(AbstractExpression.GetExpressionElementText(ownerExpression.Scope,
                                                                                            identifier));

            // The owner object is passed as null and the resolved variable is set as RootObject
            // afterwards. The icon comes from the caller, not from the variable.
            var result
                = VariableContainer.Create(aggregator, ownerExpression.OwnerESpace, icon, null, name,
                                           GetVariableContainerSource(variable.AsAbstractObject));
            result.RootObject = variable.AsAbstractObject;
            return result;
        }

        #endregion

        #region Stack variables collection

        /// <summary>
        /// Gathers the variables of one stack frame. containerAction receives scope and global
        /// variables, and autoVariableAction receives the return value and auto variables. The
        /// scope and global part runs only when the frame's function resolves to a model element,
        /// but auto variables can still be reported without it.
        /// </summary>
        internal static void CollectStackVariables(IAggregatorPresenter aggregator, ExtendedStackElement extendedStackElem,
                                                   Action<VariableContainer> containerAction,
                                                   Action<VariableContainer> autoVariableAction)
        {
            // The collector holds the presenter and containerAction, so its Add methods used below
            // forward each variable to that action.
            var collector = new StackVariableCollector();
            collector.ContainerAction = containerAction;
            collector.Presenter = aggregator;

            StackElement stackElem = extendedStackElem.OwnerStackElement;

            // Each Try lookup can yield null when the id maps to no model element, and each later
            // step checks the value it depends on.
            ESpace espace = stackElem.FunctionId.TryGetESpace(collector.Presenter);
            AbstractObject functionObj = stackElem.FunctionId.TryGetObject(collector.Presenter);
            AbstractObject breakpointObj
                = (stackElem.Breakpoint == null) ? null : stackElem.Breakpoint.TryGetObject(collector.Presenter);
            AbstractObject previousBreakpointObj
                = (stackElem.PreviousBreakpoint == null) ? null : stackElem.PreviousBreakpoint.TryGetObject(collector.Presenter);

            if (functionObj != null)
            {
                if (breakpointObj != null)
                {
                    // Each child of the breakpoint's scope is checked in turn. A watchable owner
                    // element is preferred. Otherwise a watchable scope entry is wrapped using the
                    // frame's eSpace. Children that are neither are skipped.
                    foreach (ScopeEntry entry in ((ScopeEntry) breakpointObj.Scope).Children)
                    {
                        var watchable = entry.OwnerObject as IWatchable;
                        var watchableEntry = entry as IWatchableScopeEntry;
                        if ((watchable != null) && watchable.IsIndeedWatchable)
                        {
                            collector.ContainerAction(ToVariableContainer(collector.Presenter, watchable));
                        }
                        else if (watchableEntry != null)
                        {
                            collector.ContainerAction(ToVariableContainer(collector.Presenter, watchableEntry, espace));
                        }
                    }

                    // When the breakpoint element is itself a data set, the data set is added as a
                    // container too.
                    var dataSet = breakpointObj as AbstractDataSet;
                    if (dataSet != null)
                    {
                        collector.ContainerAction(ToVariableContainer(collector.Presenter, (IWatchable) dataSet));
                    }
                }

                // Client variables are added only when the feature is usable and either there is
                // no breakpoint element or it is inside client-side logic.
                if (ServiceStudio.ModelFeatures.ModelFeatures.ClientVariables.CanBeUsedInServiceStudio(collector.Presenter))
                {
                    if ((breakpointObj == null) || breakpointObj.IsInsideClientSide)
                    {
                        espace.ClientVariables.Where(v => v.IsIndeedWatchable)
                              .Apply(collector.AddClientVariable);
                    }
                }

                // Server-side globals appear when there is no breakpoint element or it is not
                // client-side. With no breakpoint element and the client feature on, both client
                // and server sets are listed.
                if ((breakpointObj == null) || !breakpointObj.IsInsideClientSide)
                {
                    espace.SessionVariables.Where(v => v.IsIndeedWatchable)
                          .Apply(collector.AddSessionVariable);
                    espace.SiteProperties.Where(p => p.IsIndeedWatchable)
                          .Apply(collector.AddSiteProperty);
                    espace.Timers.Where(t => t.IsIndeedWatchable)
                          .Apply(collector.AddTimer);
                }
            }

            // On a Return breakpoint, the value returned by the function that just finished is
            // reported as an auto variable before the others.
            if (stackElem.BreakpointType == BreakpointType.Return)
            {
                autoVariableAction(VariableContainer.CreateReturnValueVariable(collector.Presenter, espace, stackElem.ReturnedFunction));
            }

            if (breakpointObj != null)
            {
                // A visitor walks the breakpoint element and reports its auto variables.
                breakpointObj.Accept(new CollectAutoVariables(collector.Presenter, autoVariableAction));
            }

            // Variables of the previous breakpoint are added only when both elements have the very
            // same parent (reference equality). An example is two consecutive steps inside the
            // same flow.
            if ((previousBreakpointObj != null) &&
                (breakpointObj != null) &&
                ReferenceEquals(previousBreakpointObj.GetParent(), breakpointObj.GetParent()))
            {
                previousBreakpointObj.Accept(new WatchableVariableCollector(collector.Presenter, autoVariableAction));
            }
        }

        /// <summary>
        /// Wraps the node in an ExpandAction and runs it through InvokeWithErrorReporting, so
        /// failures are reported rather than thrown. CollapseElement below mirrors this with a
        /// CollapseAction.
        /// </summary>
        internal static void ExpandElement(IAggregatorPresenter aggregator, IExpandable element)
        {
            var expandAction = new ExpandAction();
            expandAction.Node = element;
            InvokeWithErrorReporting<bool>(aggregator, expandAction.Expand);
        }

        internal static void CollapseElement(IAggregatorPresenter aggregator, IExpandable element)
        {
            var collapseAction = new CollapseAction();
            collapseAction.Node = element;
            InvokeWithErrorReporting<bool>(aggregator, collapseAction.Collapse);
        }

        #endregion

        #region break on handled exception and disable warning managing

        /// <summary>
        /// The flag travels on an ExceptionModeState, and its ConnectSession runs through
        /// ExecuteSafely with the same presenter.
        /// </summary>
        public static void SetHandleExceptionMode(IAggregatorPresenter aggregator, bool breakOnAllErrors)
        {
            var exceptionMode = new ExceptionModeState();
            exceptionMode.Presenter = aggregator;
            exceptionMode.BreakOnAllErrors = breakOnAllErrors;
            ExecuteSafely(exceptionMode.Presenter, exceptionMode.ConnectSession);
        }
        #endregion

        /// <summary>
        /// Does nothing for a null stack element or when the frame's function no longer resolves to
        /// a model element.
        /// </summary>
        public static void SetFocusOn(IAggregatorPresenter aggregator, ExtendedStackElement extendedStackElem)
        {
            if (extendedStackElem == null)
                return;

            StackElement stackElem = extendedStackElem.OwnerStackElement;

            AbstractObject sourceObj = stackElem.FunctionId.TryGetObject(aggregator);

            if (sourceObj == null)
                return;

            string sourceObjText = global::StringResources.LookupString(247536);
            // Typed null, so the telemetry call gets no extra parameters.
            const TelemetryParameters noParams = null;

            SendDebuggerTelemetry(sourceObjText, aggregator, sourceObj, noParams);

            // With a breakpoint, the editor navigates to the function and selects the breakpoint
            // element. If that element is unresolved, the editor only navigates. Without a
            // breakpoint, the function object itself is selected.
            if (stackElem.Breakpoint != null)
            {
                LogOperation(StringUtils.F(global::StringResources.LookupString(246029), DescribeBreakpoint(stackElem.Breakpoint, aggregator)));

                AbstractObject specBlock = stackElem.Breakpoint.TryGetObject(aggregator);
                if (specBlock != null)
                {
                    // Climbs parents until an element the user can see in the editor is reached,
                    // so the selection lands on a visible node.
                    while (!specBlock.IsUserVisible)
                    {
                        specBlock = specBlock.GetParent();
                    }

                    NavigationCommands.NavigateTo(aggregator.Concrete(), sourceObj);

                    NavigationCommands.Select(aggregator.Concrete(), specBlock, null);
                }
                else
                {
                    NavigationCommands.NavigateTo(aggregator.Concrete(), sourceObj);
                }
            }
            else
            {
                LogOperation(StringUtils.F(global::StringResources.LookupString(246029), sourceObj));

                NavigationCommands.Select(aggregator.Concrete(), sourceObj, null);
            }
        }

        #region Test Execution Failure Context Retrieval

        /// <summary>
        /// Precondition: no test case is current, so nested calls fail the MustNotBeSet check. The
        /// finally block clears the field even when the action throws.
        /// </summary>
        public static void SetCurrentTestCaseIn(AbstractTestCase testCase, Action action)
        {
            global::BridaNia.RuntimeCommon.DebugExtensions.MustNotBeSet(currentTestCase);
            currentTestCase = testCase;
            try
            {
                action();
            }
            finally
            {
                currentTestCase = null;
            }
        }

        public static Triplet<AbstractObject, AbstractAssert, IEnumerable<VariableContainer>> GetTestExecutionFailureContext(IAggregatorPresenter aggregator, AbstractTestCase testCase)
        {
            // Single requires exactly one debugging session for the test's eSpace and throws when
            // there are none or several.
            var projectTestsModuleData = GetESpaceStates(aggregator, testCase.OwnerESpace.Key).Single(session => session.IsDebugging);

            var assert = CollectionsExtensions.GetValueOrDefault(projectTestsModuleData.VariablesByTestCase, testCase);
            // Returns the model element recorded for the test case, then the assert and the
            // variable containers from the stored pair. Each part is null when nothing was
            // recorded for that case.
            return Triplet.Create(CollectionsExtensions.GetValueOrDefault(projectTestsModuleData.ModelsByTestCase, testCase), (assert == null) ? null : assert.First, (assert == null) ? null : assert.Second);
        }
        #endregion

        #region IExtensionHandler implementation
        /// <summary>
        /// Resets internal caches that are specific to an ESpace
        /// </summary>
        public static void OnESpaceChanged(IAggregatorPresenter aggregator, ESpace eSpace)
        {
            // Clears both per-test-case maps in every session for this aggregator and eSpace.
            GetESpaceStates(aggregator, eSpace.Key).Apply(session => { session.VariablesByTestCase.Clear(); session.ModelsByTestCase.Clear(); });
        }

        public static void OnESpaceUnload(IAggregatorPresenter aggregator, ESpace eSpace)
        {
            // Unloading an eSpace stops its debug session, passing false for all three flags.
            StopDebugSession(aggregator, eSpace, false, false, false);
        }

        #endregion
            
        #region Entry-point ESpace configuration

        /// <summary>
        /// Returns an empty list without querying, with isOperationCancelled false, when there is
        /// no active eSpace, it is new, or the user is not logged in.
        /// </summary>
        public static IEnumerable<EntryESpace> GetEntryESpaces(IAggregatorPresenter aggregator, bool isVerySlowOperation, out bool isOperationCancelled)
        {
            var loader = new EntryESpaceLoader();
            loader.Presenter = aggregator;
            loader.EntryESpaces = new List<EntryESpace>();
            loader.ESpace = loader.Presenter.ActiveESpace;

            isOperationCancelled = false;

            if ((loader.ESpace == null) ||
                loader.ESpace.IsNewEspace ||
                !loader.Presenter.ServerCommunicationsProvider.IsLoggedIn /* not possible to qry before logging in */)
            {
                return loader.EntryESpaces;
            }

            if (isVerySlowOperation)
            {
                // On the very slow path the loader fills EntryESpaces itself during the operation,
                // and this method does not sort that list.
                var operationState = new CancellableOperationState();
                operationState.IsDone = false;

                var loadEntryESpacesVerySlowOp = new VerySlowOperation(VerySlowOperationId.GetEntryESpacesForDebugging, global::StringResources.LookupString(246034),
                                                                       loader.LoadEntryESpaces, false, operationState.MarkDone,
                                                                       null, null, null, null, false, false);

                RuntimeImplementation.DoVerySlowOperation(loader.Presenter, loadEntryESpacesVerySlowOp, null);

                isOperationCancelled = operationState.IsDone;
            }
            else
            {
                // On the ordinary slow path the server result is ordered by name before it is
                // returned.
                loader.EntryESpaces =
                    ServiceStudio.Runtime.Instance.DoSlowOperation<IEnumerable<EntryESpace>>(loader.Presenter, loader.GetEntryESpaces2)
                        .OrderBy<EntryESpace, string>(entry => entry.Name);
            }

            return loader.EntryESpaces;
        }

        /// <summary>
        /// No-op when entry is null or there is no active eSpace. Otherwise it records the entry's
        /// key and name for the active eSpace.
        /// </summary>
        public static void SetEntryESpace(IAggregatorPresenter aggregator, EntryESpace entry, bool refreshDebuggerPane, IEnumerable<EntryESpace> entryESpaces = null)
        {
            if (entry == null)
                return;

            var espace = (aggregator != null) ? aggregator.ActiveESpace : null;
            if (espace == null)
                return;

            aggregator.EntryPointsList.SetEntryESpaceFor(espace, entry.Key, entry.Name);
            
            // The pane is refreshed only on request, with the supplied list, which may be null.
            if (refreshDebuggerPane)
            {
                GetDebuggerPane(aggregator).RefreshEntryESpaces(entryESpaces);
            }
        }
        #endregion

        /// <summary>
        /// Filters the shared concurrentUsers collection lazily, so the sequence reflects its
        /// contents at the time it is enumerated.
        /// </summary>
        public static IEnumerable<ConcurrentUser> GetConcurrentUsers(IAggregatorPresenter aggregator)
        {
            // The users that the debug session of this aggregator reported as logged in.
            return concurrentUsers.Where(user => user.Aggregator == aggregator);
        }

        #region ToolBar Command applicability 

        /// <summary>
        /// The command applies everywhere except in the debugger pane, where at least one open
        /// debug session is required.
        /// </summary>
        public static bool DebuggerToolBarCommandApplicability(IAggregatorPresenter target, IPresenter targetPresenter)
        {
            return !(targetPresenter is IDebuggerPanePresenter) || 
                    DebuggerManager.HasOpenDebugSessions(target);
        }

        #endregion


        public static void ClearSessionBrowserTempDirs()
        {
            // Each recorded directory is deleted with telemetry. It is dropped from BrowserTmpDirs
            // only if it no longer exists afterwards, so directories that survive stay listed.
            foreach (var tmpDir in BrowserTmpDirs)
            {
                var deleter = new DirectoryDeleter();
                deleter.DirectoryPath = tmpDir;
                ExecuteWithTelemetry(deleter.DeleteDirectory, global::StringResources.LookupString(246092));
                if (!Directory.Exists(deleter.DirectoryPath))
                {
                    BrowserTmpDirs.Remove(deleter.DirectoryPath);
                }
            }
        }

        public static void ClearAllBrowserTempDirs()
        {
            // Deletes the whole TempDirectory tree when it exists. Unlike
            // ClearSessionBrowserTempDirs, it leaves BrowserTmpDirs untouched.
            ExecuteWithTelemetry(() => { if (Directory.Exists(TempDirectory)) Directory.Delete(TempDirectory, true); }, global::StringResources.LookupString(246120));
        }

        #region private methods

        #region ExtendedThreadData

        /// <summary>
        /// True when the thread is in either activeThreads or concurrentThreads.
        /// </summary>
        internal static bool IsConcurrentOrPausedThread(ExtendedThreadData threadData)
        {
            return activeThreads.Contains(threadData) ||
                   concurrentThreads.Contains(threadData);
        }
        #endregion

        #region debugger control related plumbing

        static IDebuggerPanePresenter GetDebuggerPane(IAggregatorPresenter aggregator)
        {
            return aggregator.BottomPanePresenter.DebuggerPanePresenter;
        }
        #endregion

        static void ApplyToThreadAdapters(ExtendedThreadData threadData, Action<IDebuggerAdapter, string> adapterAction)
        {
            // The default flag is true, which sets RefreshView on the invocation.
            ApplyToThreadAdaptersWithFlag(threadData, adapterAction, true);
        }

        static void ApplyToThreadAdaptersWithFlag(ExtendedThreadData threadData, Action<IDebuggerAdapter, string> adapterAction, bool flag)
        {
            // The invocation carries the thread, refresh flag and adapter action, and
            // NotifyThreadAggregator hands it to the thread's aggregator.
            var invocation = new ThreadAdapterInvocation();
            invocation.Thread = threadData;
            invocation.RefreshView = flag;
            invocation.MessageAction = adapterAction;
            NotifyThreadAggregator(invocation.Thread, invocation.HandleRemoveThread);
        }

        /// <summary>
        /// Null-safe: a missing stack element is never suspended at any breakpoint.
        /// </summary>
        static bool IsStackElementSuspendedAt(StackElement stackElem, BreakpointId breakpointId)
        {
            return
                (stackElem != null) &&
                stackElem.IsSuspendedAt(breakpointId);
        }

        static void SetActiveStackElement2(IAggregatorPresenter aggregator, ExtendedStackElement extendedStackElem, bool isUserAction)
        {
            // Precondition: threads of concurrent users must never become the active stack
            // element.
            if (extendedStackElem != null)
            {
                global::BridaNia.RuntimeCommon.DebugExtensions.MustBeFalse(extendedStackElem.Thread.IsFromConcurrentUser());
            }

            // The pane is told about the change before any visual update. The update is skipped
            // while a command is completing and when the element did not change. Otherwise both
            // the old and the new element are shown.
            var debuggerPane = GetDebuggerPane(aggregator);
            var oldActElem = debuggerPane.ActiveStackElement;
            debuggerPane.OnActiveStackElementChange(extendedStackElem, isUserAction);

            if (ServiceStudio.Commands.Command.IsInsideCommandComplete(aggregator))
               return;

            // there should be a seamless visual transition between old and new active stack element

            if (ReferenceEquals(oldActElem, extendedStackElem))
                return;

            ShowStackElement(oldActElem);

            ShowStackElement(extendedStackElem);
        }

        static void ApplyToESpaceStates(IAggregatorPresenter aggregator, Action<DebuggerConnection> sessionAction, bool applyToAll = false)
        {
            // The state object carries the presenter, the flag and the action used by the filters
            // and the invocation below.
            var applyState = new ApplyStatesState();
            applyState.Presenter = aggregator;
            applyState.IsCurrentOnly = applyToAll;
            applyState.SessionAction = sessionAction;

            lock (SessionStates)
            { 
                // Sessions of the matching states are filtered to available ones and copied into
                // an array, then the action runs on each while the lock on SessionStates is still
                // held.
                SessionStates.Values.Where(applyState.IsPresenterMatch)
                    .SelectMany<SessionState, DebuggerConnection>(state => state.Sessions)
                    .Where(applyState.IsAvailable)
                    .ToArray().Apply(applyState.Invoke);
            }
        }

        [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        internal static IEnumerable<DebuggerConnection> GetESpaceStates(IAggregatorPresenter aggregator, ObjectKey eSpaceKey)
        {
            lock (SessionStates)
            {
                // States are keyed by the pair of aggregator and eSpace key. A missing state
                // yields an empty sequence rather than null.
                SessionStates.TryGetValue(Pair.Create(aggregator, eSpaceKey), out SessionState sessionState);

                return (sessionState == null) ?
                    Enumerable.Empty<DebuggerConnection>() : sessionState.Sessions;
            }
        }

        static DebuggerConnection GetStateForThread(IAggregatorPresenter aggregator, ThreadData threadData)
        {
            // The thread's eSpace key and InPTA flag select the state. The SessionState out value
            // is discarded.
            return GetOrCreateState(aggregator, threadData.ESpaceKey, threadData.InPTA, out SessionState dummy);
        }

        static DebuggerConnection GetStateForESpace(IAggregatorPresenter aggregator, ObjectKey eSpaceKey, bool inPTA)
        {
            return GetOrCreateState(aggregator, eSpaceKey, inPTA, out SessionState dummy);
        }

        /// <summary>
        /// The inPTA flag becomes the lookup's Create setting. The found or created SessionState is
        /// returned through the out parameter.
        /// </summary>
        static DebuggerConnection GetOrCreateState(IAggregatorPresenter aggregator, ObjectKey eSpaceKey, bool inPTA, out SessionState sessionState)
        {
            var lookup = new SessionLookup();
            lookup.Presenter = aggregator;
            lookup.Key = eSpaceKey;
            lookup.Create = inPTA;
            // Cache starts null, so sessionState stays null unless the lookup stores a state in
            // it.
            lookup.Cache = null;

            // The lookup runs under the SessionStates lock with tracing. lookup.Cache is read after the
            // call to expose the SessionState that was found or created.
            DebuggerConnection connection = lookup.Presenter.GetGeneralLogger().LockWithTrace<DebuggerConnection>(
                    global::StringResources.LookupString(246128),
                    SessionStates,
                    lookup.TryGetSession);
            sessionState = lookup.Cache;
            return connection;
        }
        #endregion
    }
}

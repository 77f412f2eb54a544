/*
 * Shared static helpers of the debugger manager, plus the visitor that reacts to debugger events.
 * Events reach DebuggerEventVisitor through RecordDebuggerEvent, which also registers each event's
 * name with the playback recorder while it collects. The visitor either registers stopped threads
 * or lets them continue, and it drives the UI refresh through the stack-element and object-view
 * helpers. Breakpoints persist in user settings as string/enabled pairs: SaveBreakpoints writes
 * them, and LoadBreakpoints reads them back to rebuild the active and disabled sets the two
 * methods share. Actions wrapped by ExecuteSafely stop every debug session when they fail, and the
 * telemetry helpers attach eSpace and object details to debugger events.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Xml.Linq;
using System.Xml.Serialization;
using ServiceStudio.Commands;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using static ServiceStudio.Model.Variables;
using ServiceStudio.Presenter.Commands;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.Properties;
using static ServiceStudio.Runtime;
using ServiceStudio.ServerCommunications;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;
using Newtonsoft.Json;
using ServiceStudio.ServerCommunications.API;
using Timer = ServiceStudio.Model.Timer;
using ServiceStudio.Expressions.ExpressionElements;
using BridaNia.RuntimeCommon;
using System.Collections.Concurrent;
using BridaNia.Communication.Rest;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using BridaNia.MetaModel.Enumerations;
using BridaNia.Model;
using BridaNia.Model.DependenciesProviders;
using BridaNia.Model.Presenter;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Expressions;
using ServiceStudio.Framework;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.PluginAPI;
using ServiceStudio.Telemetry.Data;
using ServiceStudio.ProcessWatcher;
using ServiceStudio.Telemetry;

namespace ServiceStudio.Presenter.Debugger
{
    public partial class DebuggerManager
    {
        #region Shared
        /// <summary>
        /// Dispatches the event to the visitor's matching Visit overload; a failure inside the
        /// visitor is ignored, so event recording below still runs.
        /// </summary>
        private static void RecordDebuggerEvent(DebuggerEvent debuggerEvent, IAggregatorPresenter presenter, IDebuggerEventVisitor visitor)
        {
            Runtime.SafeExecute(ExceptionType.IgnoreException,
                () => debuggerEvent.Accept(visitor),
                presenter.GetPresenterContext());

            // While a playback runs in Collect mode, the event is serialized to XML only to learn
            // its root element name, which is registered as an occurrence of that event.
            if (Runtime.Instance.Playbacker.IsRunning)
            {
                if (Runtime.Instance.Playbacker.Type == EventPlaybackType.Collect)
                {
                    using (TextWriter textWriter = new StringWriter())
                    {
                        new XmlSerializer(debuggerEvent.GetType()).Serialize(textWriter, debuggerEvent);

                        var xelement = XElement.Parse(textWriter.ToString());

                        Runtime.Instance.Playbacker.RegisterEventOccurrence(xelement.Name.ToString());
                    }
                }
            }
        }

        /// <summary>
        /// Maps an object to the variable group it belongs to by its runtime type. The first
        /// matching case wins, and any other type gives VariableContainerSource.Error.
        /// </summary>
        private static VariableContainerSource GetVariableContainerSource(AbstractObject obj)
        {
            switch (obj)
            {
                case ClientVariable _:
                    return VariableContainerSource.ScreenVariables;
                case SessionVariable _:
                    return VariableContainerSource.SessionVariable;
                case SiteProperty _:
                    return VariableContainerSource.Application;
                case Timer _:
                    return VariableContainerSource.Timer;
                case AbstractWidget _: case IWebBlock _:
                    return VariableContainerSource.Widget;
                default:
                    return VariableContainerSource.Error;
            }
        }

        /// <summary>
        /// Returns the watchable object behind an identifier, or null. An output parameter refers
        /// to it directly. A local variable qualifies only when its display value equals one of
        /// three looked-up names, and then the watchable is what the rest of the compound
        /// identifier refers to.
        /// </summary>
        private static IWatchable ResolveWatchable(IdentifierPart identifierPart)
        {
            switch (identifierPart.Reference.Type)
            {
                case ExpressionElementReferenceType.OutputParameter:
                    return identifierPart.ReferedObject as IWatchable;
                case ExpressionElementReferenceType.LocalVariable:
                    var displayValue = identifierPart.Reference.DisplayValue;
                    if (displayValue == StringResources.LookupString(245781) || displayValue == StringResources.LookupString(245805) || displayValue == StringResources.LookupString(245792))
                    {
                        var identifier = identifierPart as CompoundIdentifier;
                        // When the part is not a CompoundIdentifier, the null-conditional yields
                        // null instead of throwing.
                        return identifier?.Rest.ReferedObject as IWatchable;
                    }
                    return null;
                default:
                    return null;
            }
        }

        /// <summary>
        /// A breakpoint is identified by the pair of its owning eSpace key and its object key, so
        /// objects from different eSpaces never share an id.
        /// </summary>
        private static ExtendedBreakpointId ToExtendedBreakpointId(IBreakpointable breakpointable)
        {
            return new ExtendedBreakpointId(breakpointable.AsAbstractObject.OwnerESpace.Key, breakpointable.AsAbstractObject.Key);
        }

        private static void ApplyToConcurrentUsers(IAggregatorPresenter presenter)
        {
            // The users reported for this aggregator are dropped, so the next report replaces them.
            concurrentUsers.RemoveWhere(user => user.Aggregator == presenter);
        }

        /// <summary>
        /// Wraps the action as a function returning true, so it shares the error handling of
        /// InvokeWithErrorReporting; the returned value is discarded.
        /// </summary>
        [DebuggerNonUserCode]
        internal static void ExecuteSafely(IAggregatorPresenter presenter, Action action)
        {
            InvokeWithErrorReporting(presenter, () =>
            {
                action();
                return true;
            });
        }

        /// <summary>
        /// Runs the function; on any exception it stops all debug sessions, shows a
        /// communication-error message that carries the exception text, logs the exception, and
        /// returns default(TResult), which is false for the bool that ExecuteSafely uses.
        /// </summary>
        private static TResult InvokeWithErrorReporting<TResult>(IAggregatorPresenter presenter, Func<TResult> func)
        {
            try
            {
                return func();
            }
            catch (Exception error)
            {
                StopAllDebugSessions(presenter);

                var errorMsg = MessageDefinition.GetMessage(DebuggerCommunicationsMessageId.Debugger_CommunicationError, error.Message);
                Runtime.Instance.ShowMessage(presenter, errorMsg);

                presenter.GetGeneralLogger().LogException(error, StringResources.LookupString(245817));
                return default;
            }
        }

        /// <summary>
        /// Rewrites the stored breakpoint list from scratch: each active breakpoint is saved as its
        /// string form with an enabled flag, which is true unless the breakpoint is also in
        /// DisabledBreakpoints. LoadBreakpoints parses that string form back, so ToString and
        /// TryParse must stay in step.
        /// </summary>
        private static void SaveBreakpoints()
        {
            var breakpoints = Settings.Instance.Breakpoints;

            breakpoints.Clear();

            Settings.Instance.Breakpoints.AddRange(ActiveBreakpoints.Select(breakpoint => new Pair<string, bool>(breakpoint.ToString(), !DisabledBreakpoints.Contains(breakpoint))));

            Settings.Instance.Save(true);
        }

        /// <summary>
        /// Rebuilds both breakpoint sets from settings. Entries that fail to parse are skipped.
        /// Every parsed entry goes into the active set, and entries saved as disabled also go into
        /// the disabled set; a breakpoint saved as disabled is therefore in both sets.
        /// </summary>
        private static void LoadBreakpoints()
        {
            var breakpoints = ActiveBreakpoints;

            breakpoints.Clear();
            DisabledBreakpoints.Clear();

            foreach (var breakpoint in Settings.Instance.Breakpoints)
            {
                var isBreakpoint = ExtendedBreakpointId.TryParse(breakpoint.First, out var parsedId);

                if (!isBreakpoint)
                    continue;

                // TryParse always builds an ExtendedBreakpointId.
                var result = (ExtendedBreakpointId)parsedId;

                var isEnabled = breakpoint.Second;
                DebugExtensions.AndCheckResult(breakpoints.Add(result));
                if (isEnabled)
                    continue;

                DebugExtensions.AndCheckResult(DisabledBreakpoints.Add(result));
            }
        }

        /// <summary>
        /// The server messages panes are closed only when no server process is active for this
        /// presenter.
        /// </summary>
        private static void CloseServerMessagesPanes(IAggregatorPresenter presenter)
        {
            if (!ServerProcess.IsServerProcessActive(presenter))
            {
                presenter.Concrete().BottomPanePresenter.CloseServerMessagesPanePresenters();
            }
        }

        /// <summary>
        /// Unattended presenters have no UI to refresh. The editors are copied to an array first,
        /// so the refresh runs over a snapshot.
        /// </summary>
        private static void RefreshDebuggerPane(IAggregatorPresenter presenter)
        {
            if (presenter.IsUnattended)
            {
                return;
            }

            presenter.MultipleEditorsPresenter.Editors.ToArray().Apply(editor => editor.ForceRefreshView());

            presenter.BottomPanePresenter.RefreshDebuggerPaneIconAndToolTip();
        }

        /// <summary>
        /// The refresh runs as a read-only command in the presenter context; it is skipped for a
        /// null object or an unattended presenter.
        /// </summary>
        private static void ExecuteObjectCommand(IAggregatorPresenter presenter, AbstractObject obj)
        {
            if (obj != null && !presenter.IsUnattended)
            {
                Command.ExecuteReadOnly(presenter.GetPresenterContext(), StringResources.LookupString(245855), () => RefreshObjectView(obj), false, false);
            }
        }

        /// <summary>
        /// Refreshes the object and then, recursively, its directly loaded children; the walk stops
        /// at any object whose owning eSpace is not loaded.
        /// </summary>
        private static void RefreshObjectView(AbstractObject obj)
        {
            if (obj.OwnerESpace.IsLoaded)
            {
                obj.ForceViewRefresh();

                obj.DirectLoadedChildren.Apply(RefreshObjectView);
            }
        }

        /// <summary>
        /// Opens the object a breakpoint belongs to. TryGetObject may return null, and
        /// ExecuteObjectCommand then does nothing.
        /// </summary>
        private static void ShowBreakpointObject(IAggregatorPresenter presenter, Breakpoint breakpoint)
        {
            if (breakpoint != null)
            {
                ExecuteObjectCommand(presenter, breakpoint.TryGetObject(presenter));
            }
        }

        /// <summary>
        /// Opens the object at the breakpoint of the given stack frame, using the aggregator that
        /// owns the frame's thread.
        /// </summary>
        private static void ShowStackElement(ExtendedStackElement stackElement)
        {
            if (stackElement != null)
            {
                ShowBreakpointObject(stackElement.Thread.Aggregator, stackElement.OwnerStackElement.Breakpoint);
            }
        }

        /// <summary>
        /// Writes to the console only when the debugger console-log feature is on; the trace switch
        /// always receives the line.
        /// </summary>
        public static void LogOperation(string description)
        {
            if (ServiceStudio.Common.FeatureManagement.FeaturesProvider.Values.WriteDebuggerLogsOnConsole)
            {
                Console.WriteLine(description);
            }

            DebugTraceSwitch.WriteLine(description);
        }

        private static void LogFormatted(string className, string methodName, string extraInfo = "")
        {
            LogOperation(StringUtils.F(StringResources.LookupString(245882), className, methodName, extraInfo));
        }

        /// <summary>
        /// Sends a debugger telemetry event whose name is a fixed prefix followed by the
        /// perspective. Nothing is sent when there is no presenter or active eSpace. Parameters
        /// passed in by the caller are added to and reused rather than copied.
        /// </summary>
        private static void SendDebuggerTelemetry(string perspective, IAggregatorPresenter presenter, ICommandTarget target = null, TelemetryParameters telemetryParameters = null)
        {
            // Adds the object's side (client or server) and its three pretty names. It reads the
            // enclosing telemetryParameters, which is non-null by the time this is called.
            void AddAffectedObjectTelemetryParameters(AbstractObject activeObject, bool isClientWebscreenVar)
            {
                if (activeObject == null)
                {
                    return;
                }

                // The object counts as client side when it is inside client code or when the
                // caller flagged it as a client web screen variable.
                var isActiveObjectInClientSide = activeObject.IsInsideClientSide | isClientWebscreenVar;
                var prettyNamesOfActiveObject = SSTelemetryHelpers.PrettyNamesOfObject(activeObject);

                telemetryParameters.Add(StringResources.LookupString(245911), isActiveObjectInClientSide ? StringResources.LookupString(245927) : StringResources.LookupString(245934));
                telemetryParameters.Add(StringResources.LookupString(245944), prettyNamesOfActiveObject.Item3);
                telemetryParameters.Add(StringResources.LookupString(245937), prettyNamesOfActiveObject.Item1);
                telemetryParameters.Add(StringResources.LookupString(245966), prettyNamesOfActiveObject.Item2);
            }

            if (presenter?.ActiveESpace == null)
            {
                return;
            }

            if (telemetryParameters == null)
            {
                telemetryParameters = new TelemetryParameters();
            }

            telemetryParameters.Add(StringResources.LookupString(245914), presenter.ActiveESpace.ESpaceType.GetSSTelemetryEspaceType());

            switch (target)
            {
                case AbstractObject abstractObject:
                    AddAffectedObjectTelemetryParameters(abstractObject, false);
                    break;
                case VariableContainer variableContainer:
                    // A container without its own object falls back to its root variable's object;
                    // if both are missing, the local function returns without adding anything.
                    var containerObject = variableContainer.Object ?? variableContainer.RootVariable?.Object;
                    // On the new runtime, variables whose parent is a web screen or a client web
                    // block are reported as client side.
                    var clientWebscreenVar = presenter.ActiveESpace.IsNewRuntime && (containerObject?.GetParent() is IWebScreen || containerObject?.GetParent() is IClientWebBlock);
                    AddAffectedObjectTelemetryParameters(containerObject, clientWebscreenVar);
                    break;
            }

            SSTelemetry.SystemEvent.Debugger(StringResources.LookupString(245979) + perspective, null, telemetryParameters);
        }

        /// <summary>
        /// Builds a log line from the breakpoint's string form. The belonging object's display and
        /// tag names are added only when the object resolves, and a fixed suffix always closes the
        /// line.
        /// </summary>
        private static string DescribeBreakpoint(Breakpoint breakpoint, IAggregatorPresenter presenter)
        {
            var breakpointInfo = StringUtils.F(StringResources.LookupString(245975), breakpoint);
            var belongingObject = breakpoint.TryGetObject(presenter);

            if (belongingObject != null)
            {
                breakpointInfo += StringUtils.F(StringResources.LookupString(246010), belongingObject.DisplayName, belongingObject.TagName);
            }

            return breakpointInfo + StringResources.LookupString(246529);
        }

        /// <summary>
        /// Runs the action and, when it throws, sends a telemetry event with the browser temp
        /// directory counts taken before and after the action and the exception's type and message.
        /// The exception is not rethrown. A count is null when BrowserTmpDirs is null.
        /// </summary>
        private static void ExecuteWithTelemetry(Action action, string eventName)
        {
            var browserTempDirsBeforeAction = BrowserTmpDirs?.Count;
            try
            {
                action();
            }
            catch (Exception ex)
            {
                try
                {
                    SSTelemetry.SystemEvent.Debugger(eventName, null,
                        new TelemetryParameters
                        {
                            { TelemetryKeys.BrowserChromeTempPathCountBefore, browserTempDirsBeforeAction },
                            { TelemetryKeys.BrowserChromeTempPathCountAfter, BrowserTmpDirs?.Count },
                            { TelemetryKeys.ExceptionType, ex.GetType().ToString() },
                            { TelemetryKeys.ExceptionMessage, ex.Message }
                        });
                }
                catch (Exception)
                {
                    // We do not want to crash because of a telemetry logging issue
                }
            }
        }

        /// <summary>
        /// Picks the device size for emulation. Web-runtime eSpaces start from PhoneDefault and
        /// others start from DesktopFree; a default screen that owns widgets overrides this with
        /// its own size.
        /// </summary>
        private static DeviceEmulationParameters GetDeviceEmulationParameters(ESpace eSpace)
        {
            var isNewRuntime = eSpace.RuntimeKind.IsOneOf(RuntimeKind.Web);

            var resolution = isNewRuntime ? MultiDeviceSize.PhoneDefault : MultiDeviceSize.DesktopFree;

            resolution = eSpace.DefaultScreen is IWidgetOwner
                ? MultiDeviceCommands.GetWidgetOwnerDeviceSize((IWidgetOwner) eSpace.DefaultScreen)
                : resolution;

            // Each supported size is paired with an alternate size: PhoneDefault with
            // PhoneChangedToLandscape and back, and Tablet with Laptop and back. For example, a
            // Tablet default screen gives (Tablet, Laptop, true, ...). Any other size, such as
            // DesktopFree, returns null, so no emulation parameters are produced.
            switch (resolution)
            {
                case MultiDeviceSize.PhoneDefault:
                    return new DeviceEmulationParameters(
                        (int) resolution,
                        (int) MultiDeviceSize.PhoneChangedToLandscape,
                        true,
                        StringResources.LookupString(246610));

                case MultiDeviceSize.PhoneChangedToLandscape:
                    return new DeviceEmulationParameters(
                        (int) resolution,
                        (int) MultiDeviceSize.PhoneDefault,
                        true,
                        StringResources.LookupString(246610));

                case MultiDeviceSize.Tablet:
                    return new DeviceEmulationParameters(
                        (int) resolution,
                        (int) MultiDeviceSize.Laptop,
                        true,
                        StringResources.LookupString(246610));

                case MultiDeviceSize.Laptop:
                    return new DeviceEmulationParameters(
                        (int) resolution,
                        (int) MultiDeviceSize.Tablet,
                        true,
                        StringResources.LookupString(246610));
            }

            return null;
        }

        /// <summary>
        /// Finds the thread's child element for the top stack frame and makes it active. It returns
        /// null when none matches. Stack.First throws on an empty stack, so callers check the stack
        /// first.
        /// </summary>
        private static ExtendedStackElement SelectStackElement(IAggregatorPresenter presenter, ExtendedThreadData threadData)
        {
            var stackElement = threadData.ChildrenElements.SingleOrDefault(element => element.OwnerStackElement == threadData.OwnerThreadData.Stack.First());

            SetActiveStackElement(presenter, stackElement);

            return stackElement;
        }

        /// <summary>
        /// Prefers the entry registered for the active eSpace in the presenter's entry-points list.
        /// When none matches, it falls back to the first entry, or to EntryESpace.Empty when the
        /// sequence is empty.
        /// </summary>
        internal static EntryESpace GetEntryESpace(IAggregatorPresenter presenter, IEnumerable<EntryESpace> entryESpaces)
        {
            var active = FindEntryESpace(presenter, entryESpaces);

            if (active != null)
            {
                return active;
            }

            return entryESpaces == null || !entryESpaces.Any()
                ? EntryESpace.Empty
                : entryESpaces.First();
        }

        internal static List<EntryESpace> CreateEntryESpaceList(ESpace eSpace)
        {
            return new List<EntryESpace> { CreateEntryESpace(eSpace) };
        }

        /// <summary>
        /// A null eSpace yields EntryESpace.Empty instead of an entry with a missing key.
        /// </summary>
        internal static EntryESpace CreateEntryESpace(ESpace eSpace)
        {
            return eSpace != null
                ? new EntryESpace(eSpace.Key, StringResources.LookupString(246763))
                : EntryESpace.Empty;
        }

        private static EntryESpace FindEntryESpace(IAggregatorPresenter presenter, IEnumerable<EntryESpace> entryESpaces)
        {
            var entryESpaceKey = presenter.EntryPointsList.GetEntryESpaceKeyFor(presenter.ActiveESpace);
            return entryESpaces.FirstOrDefault(entry => entry.Key == entryESpaceKey);
        }
        #endregion

        [BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscate]
        internal sealed partial class DebuggerEventVisitor : IDebuggerEventVisitor
        {
            /// <summary>
            /// Presenter whose threads and UI the visitor updates, fixed at construction.
            /// </summary>
            private IAggregatorPresenter presenter;

            private IAggregatorPresenter Presenter
            {
                get { return presenter; }
                set { presenter = value; }
            }

            /// <summary>
            /// Process handle of the thread most recently added by a breakpoint or a break-on-error
            /// event; it is logged with its window handle.
            /// </summary>
            internal IProcessHandle ProcessHandle { get; set; }

            public DebuggerEventVisitor(IAggregatorPresenter presenter)
            {
                Presenter = presenter;
            }

            /// <summary>
            /// A thread with an empty stack has nothing to show, so it is continued if it is
            /// already known and otherwise ignored. A thread whose top frame belongs to no eSpace
            /// that this presenter can resolve is also ignored. Otherwise the thread is registered
            /// as stopped.
            /// </summary>
            public void Visit(AtBreakpointEvent e)
            {
                LogEvent(e, StringResources.LookupString(246757));

                var threadData = e.ThreadData;

                if (threadData.Stack.IsEmpty())
                {
                    var thread = GetThreads(Presenter).SingleOrDefault(t => t.OwnerThreadData.Equals(threadData));
                    if (thread == null)
                    {
                        return;
                    }

                    Continue(thread);
                    return;
                }

                if (DebuggerExtensions.TryGetESpace(threadData.StackTop.FunctionId, Presenter) == null)
                {
                    return;
                }

                AddThread(Presenter, threadData);
                ProcessHandle = GetThreadProcessHandle(Presenter, threadData);

                LogEvent(e, StringUtils.F(StringResources.LookupString(246774), threadData.ThreadName, ProcessHandle?.WindowHandle));
            }

            /// <summary>
            /// Break on all errors: the thread that threw is shown stopped at the frame where the
            /// exception happened (its top frame is selected and its element opened), and the
            /// debugger pane is refreshed so the thread and its message appear there.
            /// </summary>
            private void ShowException(ExceptionThrownEvent e, ThreadData threadData)
            {
                // The empty-stack check matters because SelectStackElement reads the first stack
                // frame.
                var thread = GetThreads(Presenter).SingleOrDefault(t => t.OwnerThreadData.Equals(threadData));
                if (thread == null || threadData.Stack.IsEmpty())
                {
                    return;
                }

                var stackElement = SelectStackElement(Presenter, thread);
                ShowStackElement(stackElement);
                RefreshDebuggerPane(Presenter);
                LogEvent(e, e.Message ?? string.Empty);
            }

            /// <summary>
            /// With break on all errors set, the throwing thread is registered as stopped and shown
            /// in the presenter context. Otherwise a thread that is already known is continued, so
            /// an exception never leaves it paused.
            /// </summary>
            public void Visit(ExceptionThrownEvent e)
            {
                LogEvent(e, StringResources.LookupString(246307));

                var threadData = e.ThreadData;

                if (Settings.Instance.BreakOnAllErrors)
                {
                    AddThread(Presenter, threadData);
                    ProcessHandle = GetThreadProcessHandle(Presenter, threadData);

                    LogEvent(e, StringUtils.F(StringResources.LookupString(246332), threadData.ThreadName, ProcessHandle?.WindowHandle));

                    // The display work runs through ExecuteInContext, because this visit only
                    // records the thread.
                    Presenter.ExecuteInContext(() => ShowException(e, threadData), true, false);
                    return;
                }

                // SingleOrDefault gives null for an unknown thread, which is then left alone. It
                // would throw if two registered threads matched the same thread data.
                var thread = GetThreads(Presenter).SingleOrDefault(t => t.OwnerThreadData.Equals(threadData));
                if (thread == null)
                {
                    return;
                }

                LogEvent(e, StringUtils.F(StringResources.LookupString(246377), thread.OwnerThreadData.ThreadName));

                Continue(thread);
            }
        }
    }
}

/*
 * Defines the debugger commands as nested command classes. Their Command attributes place them in
 * menus, toolbars, context menus, breakpoint lists or shortcuts. All but StartDebugger derive from
 * DebuggerCommand, which disables a command while no eSpace is active and allows repeated
 * invocation. ThreadCommand adds the requirement of an active thread, and UserInteractionCommand
 * replaces enablement with a guard against nested execution and recording. Each command decides
 * visibility in InnerAppliesTo and enablement in InnerCanExecute, then delegates the work to
 * DebuggerManager with the aggregator presenter. The private extension helpers at the top give the
 * add, toggle and continue-to-here commands their exclusion of comments, If branches and
 * placeholder arguments.
 */
using BridaNia.ObjectKeys;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using BridaNia.Communication.Identity.Exceptions;
using BridaNia.Model.Presenter;
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Model;
using ServiceStudio.Model.Interfaces;
using ServiceStudio.Presenter.Debugger;
using ServiceStudio.ServerCommunications;
using ServiceStudio.ServerCommunications.API;
using ServiceStudio.Telemetry;
using ServiceStudio.UserSettings;
using ServiceStudio.View;
using ServiceStudio.View.Debugger;
using ServiceStudio.PluginAPI.Debugger;
using ServiceStudio.Framework.Recorder;
using ServiceStudio.Commands;
using ServiceStudio.Properties;
using DebuggerExtensions = ServiceStudio.Presenter.Debugger.DebuggerExtensions;

namespace ServiceStudio.Presenter.Commands
{
    /// <summary>
    /// The class is static and non-nested so that the three helpers below can be extension methods,
    /// which C# allows only in such classes. The nested command classes call them as instance-style
    /// methods on IBreakpointable, IWatchable and AbstractObject.
    /// </summary>
    public static class DebuggerCommands
    {
        /// <summary>
        /// The set of excluded widget kinds must stay in sync with the breakpointable check below.
        /// Here the watchable itself is not required to be user-visible.
        /// </summary>
        static bool IsNotCommentWidgetOrIfBranchOrPlaceholderArgumentWidget(this IWatchable watchable)
        {
            // Unlike the breakpoint filter further down, this check reads no BreakpointTarget and
            // takes no visibility into account. Only the three excluded kinds fail. For example,
            // an ordinary widget passes here whether or not it has anything to break on.
            if (watchable is ICommentWidget || watchable is IIfBranchWidget)
            {
                return false;
            }

            return !(watchable is IPlaceholderArgumentWidget);
        }

        /// <summary>
        /// Returns false when the object is not breakpointable at all. The out value is then null.
        /// </summary>
        static bool IsValidBreakpointable(this AbstractObject obj, out IBreakpointable breakpointable)
        {
            // The 'as' cast turns any object that does not implement IBreakpointable into null,
            // which falls through to false. The callers in this file pass out _, so they use only
            // the boolean result and never this value.
            breakpointable = obj as IBreakpointable;
            if (breakpointable != null)
            {
                // Delegates to the same filter that the add, toggle and continue-to-here commands
                // use. Caret-position commands therefore apply identical exclusions to the widget
                // under the caret before they look at its parent.
                return breakpointable.IsNotCommentWidgetOrIfBranchOrPlaceholderArgument();
            }

            return false;
        }

        /// <summary>
        /// A breakpoint is only offered for objects that have a breakpoint target and are
        /// user-visible. Comments, If branches and placeholder arguments never qualify, even though
        /// they implement the interface.
        /// </summary>
        static bool IsNotCommentWidgetOrIfBranchOrPlaceholderArgument(this IBreakpointable breakpointable)
        {
            // The type tests come first. Comments, If branches and placeholder arguments are
            // rejected before BreakpointTarget is read or the object is cast to IObject.
            if (breakpointable is ICommentWidget || breakpointable is IIfBranchWidget || breakpointable is IPlaceholderArgumentWidget)
            {
                return false;
            }

            // A null target means there is nothing the debugger could stop on. Because this check
            // runs before the visibility test, callers that pass the filter can give
            // BreakpointTarget straight to HasBreakpoint or AddBreakpoint.
            if (breakpointable.BreakpointTarget == null)
            {
                return false;
            }

            // The cast assumes every IBreakpointable also implements IObject. Otherwise it throws
            // InvalidCastException.
            return ((IObject)breakpointable).AsAbstractObject.IsUserVisible;
        }

        /// <summary>
        /// Base for every debugger command. It disables all of them while no eSpace is open, and
        /// allows repeated invocation so a shortcut such as step can be pressed several times in a
        /// row.
        /// </summary>
        public abstract class DebuggerCommand<ConcreteCommandType, TargetType> : AutoRegistryCommand<ConcreteCommandType, TargetType>
            where ConcreteCommandType : DebuggerCommand<ConcreteCommandType, TargetType>, new()
            where TargetType : class, ICommandTarget
        {
            /// <summary>
            /// The active eSpace is tested before the inherited rules run, so with no open eSpace
            /// the base check is never consulted. Subclasses that override this two-argument
            /// overload without calling base, such as RemoveAllBreakpoints, lose the eSpace
            /// requirement.
            /// </summary>
            protected override bool InnerCanExecute(TargetType target, IPresenter targetPresenter)
            {
                if (targetPresenter.Aggregator.ActiveESpace == null)
                {
                    return false;
                }

                return base.InnerCanExecute(target, targetPresenter);
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, TargetType target, IPresenter targetPresenter, InteractionType interactionType)
            {
                // The base customization runs first, so setting the repeat flag afterwards cannot
                // be overwritten by it. BreakOnAllErrors relies on the same order when it adds its
                // check mark.
                base.CustomizeInteractionItem(interactionItem, target, targetPresenter, interactionType);
                interactionItem.AllowsRepeatedInvocation = true;
            }
        }

        /// <summary>
        /// Derives from ServerCommand rather than DebuggerCommand. It therefore inherits neither
        /// the eSpace guard nor the repeated-invocation flag, and it performs its own eSpace check
        /// in InnerCanExecute.
        /// </summary>
        [Command(InteractionType.DebuggerMenu, Icon = "ServiceStudio.Presenter/Images/DebuggerRunning.ico", IsReadOnly = true, ShortcutDescription = "Debug in Public Area", ShortcutGroup = ShortcutGroup.Debug, ShortcutPosition = 2, ThrowExceptionOnAccessDenied = false)]
        public sealed class StartDebugger : ServerCommand<StartDebugger, IAggregatorPresenter>
        {
            /// <summary>
            /// The initial message handed to VerySlowOperation together with the StartSession
            /// callback and the StartDebugging operation id.
            /// </summary>
            private const string StartingDebugSessionMessage = "Starting debug session...";

            protected override string GetDisplayName(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                // Builds the tooltip from resource pieces. When the entry eSpace is another one,
                // the result is base text, separator, entry eSpace name, opening suffix and end
                // text. Otherwise it is base text and end text. For example, a module whose entry
                // eSpace is a separate application shows that application's name.
                var displayName = Resources.StartDebuggerCommandMessageTooltip;
                if (target.ActiveESpace != null)
                {
                    var entryPointsList = target.EntryPointsList;
                    // The target name is appended only when the entry eSpace differs from the one
                    // being edited. Debugging a module then shows which application will actually
                    // be opened.
                    if (entryPointsList.GetEntryESpaceKeyFor(target.ActiveESpace) != target.ActiveESpace.Key)
                    {
                        displayName += Resources.CommandNameSeparatorStartDialog + entryPointsList.GetEntryESpaceNameFor(target.ActiveESpace) + Resources.CommandOpeningDebugNameTooltip;
                    }
                }
                // The end text is appended on every path, including when no eSpace is active and
                // the entry point list was never read.
                displayName += Resources.CommandNameEndStartDialog;
                return displayName;
            }

            protected override bool InnerCanExecute(IAggregatorPresenter target)
            {
                // A null active eSpace disables the command before the entry point list or the
                // debugger status is consulted.
                var displayedESpace = target.ActiveESpace;
                if (displayedESpace == null)
                {
                    return false;
                }

                // Computed before the status checks but used only in the final condition. The
                // command is disabled whenever no entry eSpace key is found for the active eSpace.
                var webEntryKey = target.EntryPointsList.GetEntryESpaceKeyFor(target.ActiveESpace);
                // Item1 of the status tuple is the flag that the debugger can run. Content eSpaces
                // are never debuggable, even with a valid entry point.
                if (!DebuggerManager.GetDebuggerStatus(target).Item1 || BridaNia.RuntimeCommon.Constants.IsContentESpace(displayedESpace.Key))
                {
                    return false;
                }

                // Only one session per eSpace, and none while a server process for the eSpace is
                // already started. Without an entry eSpace there is nothing to open in the
                // browser.
                return !DebuggerManager.HasOpenDebugSession(target, target.ActiveESpace, false) &&
                       ServerProcess.GetStartedESpaceServerProcess(target) == null &&
                       webEntryKey != null;
            }

            /// <summary>
            /// Logs in, captures the eSpace, then starts the session inside a very slow operation.
            /// Communication failures in that operation are shown as a message instead of
            /// propagating. Every path returns null, so the command produces no result object.
            /// </summary>
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                // Returning null on a failed login keeps the menu state unchanged. No session
                // attempt is made without credentials.
                if (!ServerOperations.Login(target))
                {
                    return null;
                }

                // Captured before the slow operation starts, so the session targets the eSpace
                // active at invocation even if the user switches tabs meanwhile.
                ESpace startedESpace = target.ActiveESpace.AndCheckNotNull();

                // Runs inside the slow operation with the operation's cancellation token, which it
                // forwards to StartDebugSession. It takes the entry eSpace name and key from
                // startedESpace, not from whatever eSpace is active when the callback runs. The
                // session target is the public area, matching this command's shortcut description.
                void StartSession(CancellationToken cToken, Action<string> setMsg)
                {
                    // The negated setting means that when the user opts out of opening the
                    // browser, a flag is passed that opens the session without one.
                    DebuggerManager.StartDebugSession(target, startedESpace, target.EntryPointsList.GetEntryESpaceNameFor(startedESpace), target.EntryPointsList.GetEntryESpaceKeyFor(startedESpace), false, DebugSessionTarget.PublicArea, !Settings.Instance.OpenInBrowser, HandleMessage, cToken);
                }

                try
                {
                    var operation = new VerySlowOperation(VerySlowOperationId.StartDebugging, StartingDebugSessionMessage, StartSession);

                    // The operation is run with the aggregator presenter. Only a
                    // CommunicationException escaping it is caught below. Any other exception type
                    // leaves this method.
                    RuntimeImplementation.DoVerySlowOperation(target, operation);
                }
                catch (CommunicationException error)
                {
                    // The host info from the current login is handed to ToMessageDefinition, so
                    // the shown message is built for the server the login just used.
                    global::ServiceStudio.Runtime.Instance.ShowMessage(target, error.ToMessageDefinition(target.ServerCommunicationsProvider.LoginInfo.HostInfo));
                }

                // The same null is returned whether the session started, reported errors through
                // HandleMessage, or failed with a communication error.
                return null;


                // Called with every message from session start. Fatal and other errors are logged.
                // Only plain errors, and messages that mean the debugger will not start, reach the
                // debugger pane, so warnings and info are not shown there.
                void HandleMessage(MessageDefinition message)
                {
                    // Logging runs before the pane check and independently of it. For example, an
                    // Error is both logged and shown in the pane. A Fatal message is logged, and
                    // it reaches the pane only if DebuggerWillNotBeStarted accepts it. A message
                    // of another type that DebuggerWillNotBeStarted accepts is shown but not
                    // logged.
                    LogEnvironmentException(target, message);

                    if (IsExpectedErrorMessage(message))
                    {
                        // ShowErrorInPane yields a delegate that is invoked at once, with the
                        // message detail as the first argument and the description as the second.
                        DebuggerManager.ShowErrorInPane(target).Invoke(message.Detail, message.Description);
                    }
                }
            }

            static void LogEnvironmentException(IAggregatorPresenter target, MessageDefinition message)
            {
                // IsOneOf matches either listed type. Messages of any other type return before an
                // exception object is built.
                bool shouldLogAsEnvironmentIssue = message.Type.IsOneOf(MessageType.Fatal, MessageType.Error);

                if (!shouldLogAsEnvironmentIssue)
                {
                    return;
                }

                // The exception is never thrown. It wraps the server message so the general logger
                // can record it like a crash.
                Exception exception = new($"{Constants.BackendEnvironmentExceptionTag}{Constants.BackendEnvironmentExceptionMessagePrefix}{message.Id}{Constants.SeparatorBetweenItemues}{message.Detail}");

                // Gives the never-thrown exception a stack trace at this point, so the log shows
                // where the message arrived.
                ExceptionDispatchInfo.SetCurrentStackTrace(exception);

                // The logged text concatenates the backend environment tag, the message prefix,
                // the message id, a separator and the detail, with nothing in between. The id
                // therefore always precedes the detail in the log entry.
                target.GetGeneralLogger().LogException(exception);
            }

            static bool IsExpectedErrorMessage(MessageDefinition message)
            {
                // The Error type alone is enough to qualify. Fatal and every other type qualify
                // only when DebuggerWillNotBeStarted reports that the debugger will not start
                // because of this message.
                return message.Type == MessageType.Error || DebuggerInfo.DebuggerWillNotBeStarted(message);
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                // Returns the public-area debug shortcut from the user's key mappings, so
                // remapping that key in the mappings changes this command too.
                return mappings.DebugPublicAreaShortcutKey;
            }
        }

        /// <summary>
        /// Appears on both the debugger toolbar and the debugger menu. It stops every open session
        /// through StopAllDebugSessions, not only a session of the active eSpace.
        /// </summary>
        [Command(InteractionType.DebuggerToolBar | InteractionType.DebuggerMenu, "S_top debugging", IsReadOnly = true, Icon = "ServiceStudio.Presenter/Images/StopDebugging.ico", ThrowExceptionOnAccessDenied = false, ShortcutDescription = "Stop Debug", ShortcutGroup = ShortcutGroup.Debug, ShortcutPosition = 3)]
        public sealed class StopDebugging : DebuggerCommand<StopDebugging, IAggregatorPresenter>
        {
            protected override bool InnerCanExecute(IAggregatorPresenter target)
            {
                // Sessions are counted across the aggregator. Stopping is enabled when any session
                // is open and some eSpace is active, even if the open session belongs to another
                // eSpace.
                bool anyDebugSession = DebuggerManager.HasOpenDebugSessions(target);
                if ((target.ActiveESpace != null) && anyDebugSession)
                {
                    // Stopping is blocked while a started server process is running for the
                    // eSpace, the same rule StartDebugger uses.
                    return ServerProcess.GetStartedESpaceServerProcess(target) == null;
                }

                return false;
            }

            protected override bool InnerAppliesTo(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                // InnerAppliesTo hides the command and InnerCanExecute only disables it. Both
                // reject the case where a server process for the eSpace has been started, so in
                // that state the command is hidden rather than greyed out.
                bool targetPresenterIsDebugger = DebuggerManager.DebuggerToolBarCommandApplicability(target, targetPresenter);

                if (target.ActiveESpace != null &&
                    targetPresenterIsDebugger)
                {
                    return ServerProcess.GetStartedESpaceServerProcess(target) == null;
                }

                return false;
            }

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                try
                {
                    // Telemetry is sent before the sessions are stopped, so the event is recorded
                    // even when StopAllDebugSessions then throws a communication error.
                    SSTelemetry.SystemEvent.Debugger(Constants.CommandExecutedMessage, Constants.CommandStopDebugQuickKey);
                    DebuggerManager.StopAllDebugSessions(target);
                }
                catch (CommunicationException error)
                {
                    // Unlike StartDebugger, the failure is shown as a platform server message tied
                    // to the active eSpace rather than as a plain message.
                    global::ServiceStudio.Runtime.Instance.ShowPlatformServerMessage(target, error.ToMessageDefinition(target.ServerCommunicationsProvider.LoginInfo.HostInfo), target.ActiveESpace);
                }
                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.StopDebugShortcutKey;
            }

            public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
            {
                // A second key bound to the same stop action, read from the same mappings object
                // as the main shortcut.
                return mappings.StopDebugAlternativeShortcutKey;
            }
        }
        
        /// <summary>
        /// Hands suspension to DebuggerManager. It is enabled with an open session, an active
        /// eSpace and no started server process, and it is hidden under the same toolbar rule as
        /// StopDebugging.
        /// </summary>
        [Command(InteractionType.DebuggerToolBar | InteractionType.DebuggerMenu, "_Suspend running server threads", IsReadOnly = true, Icon = "ServiceStudio.Presenter/Images/SuspendCurrentRequests.ico", ThrowExceptionOnAccessDenied = false)]
        public sealed class SuspendCurrentRequests : DebuggerCommand<SuspendCurrentRequests, IAggregatorPresenter>
        {
            protected override bool InnerCanExecute(IAggregatorPresenter target)
            {
                bool anyDebugSession = DebuggerManager.HasOpenDebugSessions(target);
                if ((target.ActiveESpace != null) && (ServerProcess.GetStartedESpaceServerProcess(target) == null) && anyDebugSession)
                {
                    // The active thread is looked up only after the cheaper session, eSpace and
                    // server process checks have passed.
                    ExtendedThreadData activeThread = DebuggerManager.GetActiveThread(target);

                    // Suspend acts only on server threads. A client-side active thread disables
                    // it.
                    return !DebuggerExtensions.IsClientSideThread(activeThread);
                }

                return false;
            }

            protected override bool InnerAppliesTo(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                bool targetPresenterApplies = DebuggerManager.DebuggerToolBarCommandApplicability(target, targetPresenter);

                if ((target.ActiveESpace != null) && targetPresenterApplies)
                {
                    return ServerProcess.GetStartedESpaceServerProcess(target) == null;
                }

                return false;
            }

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                try
                {
                    // Same handling as StopDebugging: a communication failure becomes a platform
                    // server message for the active eSpace, and null is returned either way.
                    DebuggerManager.SuspendCurrentRequests(target);
                }
                catch (CommunicationException error)
                {
                    global::ServiceStudio.Runtime.Instance.ShowPlatformServerMessage(target, error.ToMessageDefinition(target.ServerCommunicationsProvider.LoginInfo.HostInfo), target.ActiveESpace);
                }
                return null;
            }
        }

        /// <summary>
        /// Handles both a breakpointable object and a text selection inside one through
        /// GetBreakpointableFromCommandTarget. It applies only while no breakpoint exists, the
        /// opposite condition of the remove commands.
        /// </summary>
        [Command(InteractionType.AllEditorContextMenus, "Add Breakpoint", IsReadOnly = true, IsAvailableInMerge = false, ShortcutDescription = "Add/remove breakpoint", ShortcutGroup = ShortcutGroup.Debug, ShortcutPosition = 4)]
        public sealed class AddBreakpointToObject : DebuggerCommand<AddBreakpointToObject, ICommandTarget>
        {
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                // Shares the add/remove key with the remove commands. The add command requires no
                // breakpoint and RemoveBreakpointFromObject requires one, so for the same object
                // at most one of the two applies to the key.
                return mappings.AddRemoveBreakpointShortcutKey;
            }

            protected override bool InnerAppliesTo(ICommandTarget commandTarget)
            {
                // Resolves the target with the same helper as InnerExecute, so visibility and
                // execution concern the same object.
                IBreakpointable breakpointable = GetBreakpointableFromCommandTarget(commandTarget);

                if (breakpointable != null && breakpointable.IsNotCommentWidgetOrIfBranchOrPlaceholderArgument())
                {
                    // HasBreakpoint is asked about the breakpoint target, not about the object, so
                    // objects that share a breakpoint target get the same answer.
                    return !DebuggerManager.HasBreakpoint(breakpointable.BreakpointTarget);
                }

                return false;
            }

            protected override CommandResult InnerExecute(ICommandTarget commandTarget, IPresenter targetPresenter)
            {
                IBreakpointable breakpointableObj = GetBreakpointableFromCommandTarget(commandTarget);

                // Execute only re-checks for null. The visibility filter and the
                // existing-breakpoint check were applied in InnerAppliesTo.
                if (breakpointableObj != null)
                {
                    // The breakpoint is added through the aggregator of the presenter that invoked
                    // the command.
                    DebuggerManager.AddBreakpoint(targetPresenter.Aggregator(), breakpointableObj.BreakpointTarget);
                }
                return null;
            }

            static IBreakpointable GetBreakpointableFromCommandTarget(ICommandTarget commandTarget)
            {
                // Accepts either the breakpointable object itself or a text selection inside one.
                // Any other target yields null, so the command does not apply.
                AbstractObject abstractObject = commandTarget switch
                {
                    IBreakpointable breakpointable => breakpointable as AbstractObject,
                    ITextSelectionCommandTarget textSelectionTarget => textSelectionTarget.Object,
                    _ => null
                };

                // The second cast also covers text selections. For example, a selection inside an
                // object that is not breakpointable produces null here, and the command does not
                // apply.
                return abstractObject as IBreakpointable;
            }
        }

        /// <summary>
        /// Shared by EnableOrDisableBreakpointForObject and TextEnableOrDisableBreakpointForObject,
        /// which differ only in how they obtain the IBreakpointable. Each method accepts null and
        /// treats it as not applicable, as an empty name or as a no-op.
        /// </summary>
        public static class EnableOrDisableBreakpointForObjectMediator
        {
            public static bool InnerAppliesTo(IBreakpointable target)
            {
                if ((target != null) && target.IsNotCommentWidgetOrIfBranchOrPlaceholderArgument())
                {
                    // Applies only where a breakpoint already exists, the mirror of
                    // AddBreakpointToObject, so the add and toggle entries are never offered
                    // together for one object.
                    return DebuggerManager.HasBreakpoint(target.BreakpointTarget);
                }

                return false;
            }

            public static string GetDisplayName(IBreakpointable target, IPresenter targetPresenter)
            {
                if (target != null)
                {
                    // The label names the action, not the state. A disabled breakpoint shows the
                    // enable text and an enabled one shows the disable text.
                    return DebuggerManager.BreakpointIsDisabled(target.BreakpointTarget) ? Resources.CommandEnableBreakpointTooltip : Resources.CommandDisableBreakpointTooltip;
                }

                return string.Empty;
            }

            public static CommandResult InnerExecute(IBreakpointable target, IPresenter targetPresenter)
            {
                if (target != null)
                {
                    // A toggle: the current disabled state selects the opposite call. Two
                    // executions in a row therefore return the breakpoint to its starting state.
                    if (DebuggerManager.BreakpointIsDisabled(target.BreakpointTarget))
                    {
                        DebuggerManager.EnableBreakpoint(targetPresenter.Aggregator(), target.BreakpointTarget);
                    }
                    else
                    {
                        DebuggerManager.DisableBreakpoint(targetPresenter.Aggregator(), target.BreakpointTarget);
                    }
                }
                return null;
            }

            public static ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                // The same key is used by every toggle command in this class, whether the target
                // is an object, a selection, a caret or a text widget.
                return mappings.DisableEnableBreakpointShortcutKey;
            }
        }

        /// <summary>
        /// Object form of the toggle. All rules live in the mediator, so changing them there
        /// changes the text selection form as well.
        /// </summary>
        [Command(InteractionType.AllEditorContextMenus, IsReadOnly = true, IsAvailableInMerge = false, ShortcutDescription = "Disable/enable breakpoint", ShortcutGroup = ShortcutGroup.Debug, ShortcutPosition = 5)]
        public sealed class EnableOrDisableBreakpointForObject : DebuggerCommand<EnableOrDisableBreakpointForObject, IBreakpointable>
        {
            protected override bool InnerAppliesTo(IBreakpointable target)
            {
                return EnableOrDisableBreakpointForObjectMediator.InnerAppliesTo(target);
            }

            protected override string GetDisplayName(IBreakpointable target, IPresenter targetPresenter)
            {
                return EnableOrDisableBreakpointForObjectMediator.GetDisplayName(target, targetPresenter);
            }

            protected override CommandResult InnerExecute(IBreakpointable target, IPresenter targetPresenter)
            {
                return EnableOrDisableBreakpointForObjectMediator.InnerExecute(target, targetPresenter);
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return EnableOrDisableBreakpointForObjectMediator.GetShortcutKey(mappings);
            }
        }

        [Command(InteractionType.AllEditorContextMenus, IsReadOnly = true, IsAvailableInMerge = false, ShortcutDescription = "Disable/enable breakpoint", ShortcutGroup = ShortcutGroup.Debug, ShortcutPosition = 5)]
        public sealed class TextEnableOrDisableBreakpointForObject : DebuggerCommand<TextEnableOrDisableBreakpointForObject, ITextSelectionCommandTarget>
        {
            protected override bool InnerAppliesTo(ITextSelectionCommandTarget target)
            {
                // The selected object is cast with 'as'. A selection inside an object that is not
                // breakpointable therefore reaches the mediator as null, and the command does not
                // apply.
                return EnableOrDisableBreakpointForObjectMediator.InnerAppliesTo(target.Object as IBreakpointable);
            }

            protected override string GetDisplayName(ITextSelectionCommandTarget target, IPresenter targetPresenter)
            {
                return EnableOrDisableBreakpointForObjectMediator.GetDisplayName(target.Object as IBreakpointable, targetPresenter);
            }

            protected override CommandResult InnerExecute(ITextSelectionCommandTarget target, IPresenter targetPresenter)
            {
                return EnableOrDisableBreakpointForObjectMediator.InnerExecute(target.Object as IBreakpointable, targetPresenter);
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return EnableOrDisableBreakpointForObjectMediator.GetShortcutKey(mappings);
            }
        }

        /// <summary>
        /// Caret form. The target is a caret position inside a widget, and the breakpoint is placed
        /// on that widget's parent, not on the widget under the caret.
        /// </summary>
        [Command(InteractionType.ContextMenu, "Add Breakpoint", IsReadOnly = true, IsAvailableInMerge = false)]
        public sealed class AddBreakpointToCaretPosition : DebuggerCommand<AddBreakpointToCaretPosition, WidgetCaretPosition>
        {
            protected override bool InnerAppliesTo(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                // The caret widget must itself pass the visibility checks, but the breakpoint goes
                // on its parent control. The parent's target must be a widget, so Execute can cast
                // without checking.
                if (target.Widget.IsValidBreakpointable(out _))
                {
                    // The parent is cast with 'as'. A parent that is not breakpointable makes the
                    // command not apply without further checks.
                    var controlWidget = target.Widget.GetParent() as IBreakpointable;

                    if ((controlWidget != null) && (controlWidget.BreakpointTarget != null) && (controlWidget.BreakpointTarget is AbstractWidget))
                    {
                        return !DebuggerManager.HasBreakpoint(controlWidget.BreakpointTarget);
                    }
                }

                return false;
            }

            protected override CommandResult InnerExecute(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                // The cast relies on InnerAppliesTo having verified that the parent is
                // breakpointable.
                DebuggerManager.AddBreakpoint(targetPresenter.Aggregator(), ((IBreakpointable)target.Widget.GetParent()).BreakpointTarget);

                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                // Same add/remove key as the object form, so the key works identically whether the
                // user acts on an object or on a caret.
                return mappings.AddRemoveBreakpointShortcutKey;
            }
        }

        /// <summary>
        /// Uses the caret applicability rules of AddBreakpointToCaretPosition but requires an
        /// existing breakpoint. It then toggles the parent's breakpoint just as the mediator does
        /// for objects.
        /// </summary>
        [Command(InteractionType.ContextMenu, IsReadOnly = true, IsAvailableInMerge = false)]
        public sealed class EnableOrDisableBreakpointForCaretPosition : DebuggerCommand<EnableOrDisableBreakpointForCaretPosition, WidgetCaretPosition>
        {
            protected override bool InnerAppliesTo(WidgetCaretPosition target)
            {
                if (target.Widget.IsValidBreakpointable(out _))
                {
                    IBreakpointable controlWidget = target.Widget.GetParent() as IBreakpointable;

                    if ((controlWidget != null) && (controlWidget.BreakpointTarget != null) && (controlWidget.BreakpointTarget is AbstractWidget))
                    {
                        // Requires an existing breakpoint, so for the same caret this toggle and
                        // AddBreakpointToCaretPosition do not apply at the same time.
                        return DebuggerManager.HasBreakpoint(controlWidget.BreakpointTarget);
                    }
                }

                return false;
            }

            protected override string GetDisplayName(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                // Assumes InnerAppliesTo already confirmed that the parent is breakpointable.
                // Otherwise the cast throws.
                return DebuggerManager.BreakpointIsDisabled(((IBreakpointable)target.Widget.GetParent()).BreakpointTarget) ? Resources.CommandEnableBreakpointTooltip : Resources.CommandDisableBreakpointTooltip;
            }

            protected override CommandResult InnerExecute(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                // The same unchecked cast as in GetDisplayName. It relies on InnerAppliesTo having
                // accepted the parent before execution.
                IBreakpointable breakpointable = (IBreakpointable)target.Widget.GetParent();

                if (DebuggerManager.BreakpointIsDisabled(breakpointable.BreakpointTarget))
                {
                    DebuggerManager.EnableBreakpoint(targetPresenter.Aggregator(), breakpointable.BreakpointTarget);
                }
                else
                {
                    DebuggerManager.DisableBreakpoint(targetPresenter.Aggregator(), breakpointable.BreakpointTarget);
                }

                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DisableEnableBreakpointShortcutKey;
            }
        }

        /// <summary>
        /// Used while a widget's text is being edited. The breakpoint goes on the edited widget
        /// itself, unlike the caret commands, which use the parent.
        /// </summary>
        [Command(InteractionType.ContextMenu, "Add Breakpoint", IsReadOnly = true, IsAvailableInMerge = false)]
        public sealed class AddBreakpointToTextWidgetInEditMode : DebuggerCommand<AddBreakpointToTextWidgetInEditMode, IWidgetWithEditableTextInEditModeCommandTarget>
        {
            protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target)
            {
                if (target.WidgetWithEditableText is IBreakpointable widget)
                {
                    // The null test is redundant after the pattern match, but kept. The target
                    // check is repeated even though the helper already requires it.
                    if ((widget != null) && widget.IsNotCommentWidgetOrIfBranchOrPlaceholderArgument() && (widget.BreakpointTarget != null))
                    {
                        return !DebuggerManager.HasBreakpoint(widget.BreakpointTarget);
                    }
                }

                return false;
            }

            protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                // The cast is not checked here. InnerAppliesTo returns true only after the same
                // type test on WidgetWithEditableText has succeeded.
                DebuggerManager.AddBreakpoint(targetPresenter.Aggregator(), ((IBreakpointable)target.WidgetWithEditableText).BreakpointTarget);

                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.AddRemoveBreakpointShortcutKey;
            }
        }

        /// <summary>
        /// Edit-mode form of the toggle. It applies the same filter as the edit-mode add command
        /// but requires an existing breakpoint.
        /// </summary>
        [Command(InteractionType.ContextMenu, IsReadOnly = true, IsAvailableInMerge = false)]
        public sealed class EnableOrDisableBreakpointForTextWidgetInEditMode : DebuggerCommand<EnableOrDisableBreakpointForTextWidgetInEditMode, IWidgetWithEditableTextInEditModeCommandTarget>
        {
            protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target)
            {
                if (target.WidgetWithEditableText is IBreakpointable widget)
                {
                    if ((widget != null) && widget.IsNotCommentWidgetOrIfBranchOrPlaceholderArgument() && (widget.BreakpointTarget != null))
                    {
                        return DebuggerManager.HasBreakpoint(widget.BreakpointTarget);
                    }
                }

                return false;
            }

            protected override string GetDisplayName(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                // The label follows the disabled-state rule shared by every toggle in this class.
                return DebuggerManager.BreakpointIsDisabled(((IBreakpointable)target.WidgetWithEditableText).BreakpointTarget) ? Resources.CommandEnableBreakpointTooltip : Resources.CommandDisableBreakpointTooltip;
            }

            protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                // The cast relies on InnerAppliesTo having matched WidgetWithEditableText as
                // IBreakpointable.
                IBreakpointable breakpointable = (IBreakpointable)target.WidgetWithEditableText;

                if (DebuggerManager.BreakpointIsDisabled(breakpointable.BreakpointTarget))
                {
                    DebuggerManager.EnableBreakpoint(targetPresenter.Aggregator(), breakpointable.BreakpointTarget);
                }
                else
                {
                    DebuggerManager.DisableBreakpoint(targetPresenter.Aggregator(), breakpointable.BreakpointTarget);
                }

                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DisableEnableBreakpointShortcutKey;
            }
        }

        [Command(InteractionType.AllEditorContextMenus, "Remove Breakpoint", IsReadOnly = true, IsAvailableInMerge = false)]
        public sealed class RemoveBreakpointFromObject : DebuggerCommand<RemoveBreakpointFromObject, IBreakpointable>
        {
            protected override bool InnerAppliesTo(IBreakpointable target)
            {
                // No visibility filter here, unlike add. A breakpoint that already exists can
                // always be removed.
                return target.BreakpointTarget != null && DebuggerManager.HasBreakpoint(target.BreakpointTarget);
            }

            protected override CommandResult InnerExecute(IBreakpointable target, IPresenter targetPresenter)
            {
                // Removes through the aggregator, using the same breakpoint target that
                // HasBreakpoint was asked about.
                DebuggerManager.RemoveBreakpoint(targetPresenter.Aggregator(), target.BreakpointTarget);
                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                // Shares the add/remove key. See AddBreakpointToObject for why only one of the
                // pair applies to a given object.
                return mappings.AddRemoveBreakpointShortcutKey;
            }
        }

        /// <summary>
        /// Unlike the caret add and toggle commands, it does not pass the caret widget through
        /// IsValidBreakpointable. Only the parent and its widget target are tested.
        /// </summary>
        [Command(InteractionType.ContextMenu, "Remove Breakpoint", IsReadOnly = true, IsAvailableInMerge = false)]
        public sealed class RemoveBreakpointFromCaretPosition : DebuggerCommand<RemoveBreakpointFromCaretPosition, WidgetCaretPosition>
        {
            protected override bool InnerAppliesTo(WidgetCaretPosition target)
            {
                IBreakpointable controlWidget = target.Widget.GetParent() as IBreakpointable;

                if ((controlWidget != null) && (controlWidget.BreakpointTarget != null) && (controlWidget.BreakpointTarget is AbstractWidget))
                {
                    return DebuggerManager.HasBreakpoint(controlWidget.BreakpointTarget);
                }

                return false;
            }

            protected override CommandResult InnerExecute(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                // Unchecked cast of the parent, which InnerAppliesTo accepted as IBreakpointable
                // with a widget target.
                DebuggerManager.RemoveBreakpoint(targetPresenter.Aggregator(), ((IBreakpointable)target.Widget.GetParent()).BreakpointTarget);
                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.AddRemoveBreakpointShortcutKey;
            }
        }

        [Command(InteractionType.ContextMenu, "Remove Breakpoint", IsReadOnly = true, IsAvailableInMerge = false)]
        public sealed class RemoveBreakpointFromTextWidgetInEditMode : DebuggerCommand<RemoveBreakpointFromTextWidgetInEditMode, IWidgetWithEditableTextInEditModeCommandTarget>
        {
            protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target)
            {
                if (target.WidgetWithEditableText is IBreakpointable widget)
                {
                    // Only text widgets qualify. A null breakpoint target is passed straight to
                    // HasBreakpoint.
                    if ((widget != null) && (widget is ITextWidget))
                    {
                        return DebuggerManager.HasBreakpoint(widget.BreakpointTarget);
                    }
                }

                return false;
            }

            protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                // The cast relies on InnerAppliesTo having matched the widget as IBreakpointable
                // and ITextWidget.
                DebuggerManager.RemoveBreakpoint(targetPresenter.Aggregator(), ((IBreakpointable)target.WidgetWithEditableText).BreakpointTarget);

                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.AddRemoveBreakpointShortcutKey;
            }
        }

        /// <summary>
        /// Acts on entries in the breakpoints list rather than on model objects, so no
        /// applicability filter is needed.
        /// </summary>
        [Command(InteractionType.BreakpointListContextMenu | InteractionType.Button, "Remove Breakpoint", "ServiceStudio.Common/Images/Delete.ico", IsReadOnly = true)]
        public sealed class RemoveBreakpoint : DebuggerCommand<RemoveBreakpoint, ExtendedBreakpointId>
        {
            /// <summary>
            /// Delete removes the selected list entry, and the editor's add/remove key is accepted
            /// as the alternative, so the key used in editors also works in the list.
            /// </summary>
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DeleteShortcutKey;
            }

            protected override CommandResult InnerExecute(ExtendedBreakpointId target, IPresenter targetPresenter)
            {
                // The list entry is itself the breakpoint id, so it is removed directly without
                // going through a model object or a breakpoint target.
                DebuggerManager.RemoveBreakpoint(targetPresenter.Aggregator(), target);
                return null;
            }

            public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.AddRemoveBreakpointShortcutKey;
            }
        }

        /// <summary>
        /// List form of the toggle. It takes an ExtendedBreakpointId instead of a model object,
        /// with the same label and disabled-state rule.
        /// </summary>
        [Command(InteractionType.BreakpointListContextMenu, IsReadOnly = true, IsAvailableInMerge = false)]
        public sealed class EnableOrDisableBreakpoint : DebuggerCommand<EnableOrDisableBreakpoint, ExtendedBreakpointId>
        {
            protected override string GetDisplayName(ExtendedBreakpointId target, IPresenter targetPresenter)
            {
                return DebuggerManager.BreakpointIsDisabled(target) ? Resources.CommandEnableBreakpointTooltip : Resources.CommandDisableBreakpointTooltip;
            }

            protected override CommandResult InnerExecute(ExtendedBreakpointId target, IPresenter targetPresenter)
            {
                if (DebuggerManager.BreakpointIsDisabled(target))
                {
                    DebuggerManager.EnableBreakpoint(targetPresenter.Aggregator(), target);
                }
                else
                {
                    DebuggerManager.DisableBreakpoint(targetPresenter.Aggregator(), target);
                }

                return null;
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DisableEnableBreakpointShortcutKey;
            }
        }

        [Command(InteractionType.BreakpointListContextMenu | InteractionType.DebuggerMenu, "_Remove All Breakpoints", IsReadOnly = true)]
        public sealed class RemoveAllBreakpoints : DebuggerCommand<RemoveAllBreakpoints, ICommandTarget>
        {
            /// <summary>
            /// Overrides the two-argument check without calling base, so the active eSpace
            /// requirement of DebuggerCommand does not apply. Only the existence of breakpoints on
            /// the aggregator matters, and the target is ignored.
            /// </summary>
            protected override bool InnerCanExecute(ICommandTarget target, IPresenter targetPresenter)
            {
                return DebuggerManager.HasBreakpoints(targetPresenter.Aggregator());
            }

            protected override CommandResult InnerExecute(ICommandTarget target, IPresenter targetPresenter)
            {
                DebuggerManager.RemoveAllBreakpoints(targetPresenter.Aggregator());

                return null;
            }
        }

        [Command(InteractionType.BreakpointListContextMenu | InteractionType.DebuggerMenu, "_Enable All Breakpoints", IsReadOnly = true)]
        public sealed class EnableAllBreakpoints : DebuggerCommand<EnableAllBreakpoints, ICommandTarget>
        {
            /// <summary>
            /// Also overrides without calling base. It is enabled while at least one breakpoint is
            /// disabled, so it greys out once none is left to enable.
            /// </summary>
            protected override bool InnerCanExecute(ICommandTarget target, IPresenter targetPresenter)
            {
                return DebuggerManager.HasDisabledBreakpoints(targetPresenter.Aggregator());
            }

            protected override CommandResult InnerExecute(ICommandTarget target, IPresenter targetPresenter)
            {
                DebuggerManager.EnableAllBreakpoints(targetPresenter.Aggregator());

                return null;
            }
        }
        
        [Command(InteractionType.BreakpointListContextMenu | InteractionType.DebuggerMenu, "Disable _All Breakpoints", IsReadOnly = true)]
        public sealed class DisableAllBreakpoints : DebuggerCommand<DisableAllBreakpoints, ICommandTarget>
        {
            /// <summary>
            /// Mirror of EnableAllBreakpoints: enabled while at least one breakpoint is enabled,
            /// without the eSpace requirement.
            /// </summary>
            protected override bool InnerCanExecute(ICommandTarget target, IPresenter targetPresenter)
            {
                return DebuggerManager.HasEnabledBreakpoints(targetPresenter.Aggregator());
            }

            protected override CommandResult InnerExecute(ICommandTarget target, IPresenter targetPresenter)
            {
                DebuggerManager.DisableAllBreakpoints(targetPresenter.Aggregator());

                return null;
            }
        }

        [Command(InteractionType.AllEditorContextMenus, "Add To Debug Watches", IsReadOnly = true, IsAvailableInMerge = false, ThrowExceptionOnAccessDenied = false)]
        public sealed class AddWatchToObject : DebuggerCommand<AddWatchToObject, IWatchable>
        {
            /// <summary>
            /// IWatchable targets include objects without a breakpoint target, because the watch
            /// filter reads no BreakpointTarget.
            /// </summary>
            protected override bool InnerAppliesTo(IWatchable target, IPresenter targetPresenter)
            {
                // Watches are offered only while a debug session is open. Whether the object can
                // really be watched decides enablement, not visibility.
                if (!DebuggerManager.HasOpenDebugSessions(targetPresenter.Aggregator()))
                {
                    return false;
                }

                return target.IsNotCommentWidgetOrIfBranchOrPlaceholderArgumentWidget();
            }

            protected override bool InnerCanExecute(IWatchable target)
            {
                return target.IsIndeedWatchable;
            }

            protected override CommandResult InnerExecute(IWatchable target, IPresenter targetPresenter)
            {
                // The watch is added through the aggregator of the invoking presenter, the same
                // route the other watch commands use.
                DebuggerManager.AddWatch(targetPresenter.Aggregator(), target);

                return null;
            }
        }

        /// <summary>
        /// Watches the caret widget's parent, like the caret breakpoint commands. Unlike them, the
        /// caret widget itself is not filtered.
        /// </summary>
        [Command(InteractionType.ContextMenu, "Add To Debug _Watches", IsReadOnly = true, IsAvailableInMerge = false, ThrowExceptionOnAccessDenied = false)]
        public sealed class AddWatchToCaretPosition : DebuggerCommand<AddWatchToCaretPosition, WidgetCaretPosition>
        {
            protected override bool InnerAppliesTo(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                if (!DebuggerManager.HasOpenDebugSessions(targetPresenter.Aggregator()))
                {
                    return false;
                }

                if (target.Widget.GetParent() is IWatchable watchableWidget)
                {
                    // The parent must be a widget. Execute repeats the cast unchecked.
                    return watchableWidget is AbstractWidget;
                }

                return false;
            }

            protected override bool InnerCanExecute(WidgetCaretPosition target)
            {
                // Unchecked cast. InnerAppliesTo confirmed by pattern match that the parent is
                // IWatchable before enablement is asked.
                return ((IWatchable)target.Widget.GetParent()).IsIndeedWatchable;
            }

            protected override CommandResult InnerExecute(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                DebuggerManager.AddWatch(targetPresenter.Aggregator(), (IWatchable)target.Widget.GetParent());

                return null;
            }
        }

        /// <summary>
        /// Edit-mode form. It applies only when the edited widget is a text widget, and it watches
        /// that widget through AsAbstractWidget.
        /// </summary>
        [Command(InteractionType.ContextMenu, "Add To Debug _Watches", IsReadOnly = true, IsAvailableInMerge = false, ThrowExceptionOnAccessDenied = false)]
        public sealed class AddWatchToTextWidgetInEditMode : DebuggerCommand<AddWatchToTextWidgetInEditMode, IWidgetWithEditableTextInEditModeCommandTarget>
        {
            protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                if (!DebuggerManager.HasOpenDebugSessions(targetPresenter.Aggregator()))
                {
                    return false;
                }

                // Unlike the edit-mode breakpoint commands, no IBreakpointable or exclusion filter
                // is applied, only the ITextWidget test.
                return (target.WidgetWithEditableText is ITextWidget);
            }

            protected override bool InnerCanExecute(IWidgetWithEditableTextInEditModeCommandTarget target)
            {
                return target.WidgetWithEditableText.AsAbstractWidget.IsIndeedWatchable;
            }

            protected override CommandResult InnerExecute(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                DebuggerManager.AddWatch(targetPresenter.Aggregator(), (IWatchable)target.WidgetWithEditableText.AsAbstractWidget);

                return null;
            }
        }

        /// <summary>
        /// Adds a variable row from a debugger variables pane to the watches. It needs no
        /// open-session check of its own, because variable rows come from the debugger panes.
        /// </summary>
        [Command(InteractionType.ContextMenu, "Add To Debug _Watches", IsReadOnly = true, ThrowExceptionOnAccessDenied = false)]
        public sealed class AddWatch : DebuggerCommand<AddWatch, VariableContainer>
        {
            protected override bool InnerAppliesTo(VariableContainer target, IPresenter targetPresenter)
            {
                bool canBeWatched = target.CanBeWatched;
                if (canBeWatched)
                {
                    // A presenter that is not a variables pane makes the command not apply, even
                    // for a variable that can be watched.
                    if (targetPresenter is IDebuggerVariablesPresenter)
                    {
                        // Offered from variable panes other than the watches pane, which already
                        // lists watched values.
                        return !DebuggerManager.IsWatchesPresenter(targetPresenter);
                    }
                }

                return false;
            }

            protected override CommandResult InnerExecute(VariableContainer target, IPresenter targetPresenter)
            {
                DebuggerManager.AddWatch(targetPresenter.Aggregator(), target);

                return null;
            }
        }

        /// <summary>
        /// Ctrl+C is fixed in the attribute, while the alternative copy key comes from the user's
        /// mappings.
        /// </summary>
        [Command(InteractionType.ContextMenu, "_Copy Value", "ServiceStudio.Common/Images/Copy.ico", ShortcutKey = ShortcutKey.Ctrl_C, IsReadOnly = true)]
        public sealed class CopyValue : DebuggerCommand<CopyValue, VariableContainer>
        {
            protected override bool InnerAppliesTo(VariableContainer target, IPresenter targetPresenter)
            {
                // Only basic values with non-empty display text can be copied. FullValue is
                // copied, not the possibly shortened Value.
                return target.Type == VariableType.Basic && !target.Value.IsEmpty();
            }

            protected override CommandResult InnerExecute(VariableContainer target, IPresenter targetPresenter)
            {
                Runtime.Instance.CopyToClipboard(null, target.FullValue, null);
                return null;
            }

            public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.CopyAlternativeShortcutKey;
            }
        }

        [Command(InteractionType.ContextMenu, "_Remove Watch", "ServiceStudio.Common/Images/Delete.ico", IsReadOnly = true, ThrowExceptionOnAccessDenied = false)]
        public sealed class RemoveWatch : DebuggerCommand<RemoveWatch, VariableContainer>
        {
            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                // Both Delete and its alternative remove the selected top-level watch.
                return mappings.DeleteShortcutKey;
            }

            public override ShortcutKey GetAlternativeShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.DeleteAlternativeShortcutKey;
            }

            protected override bool InnerAppliesTo(VariableContainer target, IPresenter targetPresenter)
            {
                // Only top-level watches can be removed. Child rows of an expanded watch have a
                // parent.
                return (target.Parent == null && DebuggerManager.IsWatchesPresenter(targetPresenter));
            }

            protected override CommandResult InnerExecute(VariableContainer target, IPresenter targetPresenter)
            {
                // The row itself is passed to RemoveWatch, so the row shown in the watches pane
                // identifies the watch.
                DebuggerManager.RemoveWatch(targetPresenter.Aggregator(), target);

                return null;
            }
        }

        /// <summary>
        /// Menu form, targeting the aggregator directly. The context-menu form below targets a
        /// variable row in the watches pane.
        /// </summary>
        [Command(InteractionType.DebuggerMenu, "Remove All _Watches", IsReadOnly = true, ThrowExceptionOnAccessDenied = false)]
        public sealed class RemoveAllWatchesDebuggerMenu : DebuggerCommand<RemoveAllWatchesDebuggerMenu, IAggregatorPresenter>
        {
            protected override bool InnerCanExecute(IAggregatorPresenter target)
            {
                // Overrides only the one-argument check. It is enabled while the aggregator has at
                // least one watch.
                return DebuggerManager.HasWatches(target);
            }

            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                DebuggerManager.RemoveAllWatches(target);

                return null;
            }
        }

        [Command(InteractionType.ContextMenu, "Remove All Watches", IsReadOnly = true, ThrowExceptionOnAccessDenied = false)]
        public sealed class RemoveAllWatches : DebuggerCommand<RemoveAllWatches, VariableContainer>
        {
            protected override bool InnerAppliesTo(VariableContainer target, IPresenter targetPresenter)
            {
                // The clicked row is ignored. Only the presenter decides visibility, so any row of
                // the watches pane offers the entry.
                return DebuggerManager.IsWatchesPresenter(targetPresenter);
            }

            protected override bool InnerCanExecute(VariableContainer target, IPresenter targetPresenter)
            {
                // Overrides the two-argument check without calling base, so no active eSpace is
                // required, only an existing watch.
                return DebuggerManager.HasWatches(targetPresenter.Aggregator());
            }

            protected override CommandResult InnerExecute(VariableContainer target, IPresenter targetPresenter)
            {
                DebuggerManager.RemoveAllWatches(targetPresenter.Aggregator());

                return null;
            }
        }

        /// <summary>
        /// Base for commands that act on the active thread. It checks that a thread exists and
        /// passes it to the abstract overload, so subclasses do not look it up themselves.
        /// </summary>
        public abstract class ThreadCommand<ConcreteType, TargetType> : DebuggerCommand<ConcreteType, TargetType>
            where ConcreteType : ThreadCommand<ConcreteType, TargetType>, new()
            where TargetType : class, ICommandTarget
        {
            /// <summary>
            /// Receives the active thread, guaranteed non-null by InnerCanExecute.
            /// </summary>
            protected abstract void InnerExecute(ExtendedThreadData thread, TargetType target);

            protected override bool InnerCanExecute(TargetType target, IPresenter targetPresenter)
            {
                // Adds to the eSpace check that a thread must be active. Without one, stepping or
                // continuing has nothing to act on.
                return base.InnerCanExecute(target, targetPresenter) && DebuggerManager.GetActiveThread(targetPresenter.Aggregator()) != null;
            }

            protected override CommandResult InnerExecute(TargetType target, IPresenter targetPresenter)
            {
                // The thread is fetched again at execution instead of being kept from the
                // enablement check, so it is the thread active at the moment of execution.
                InnerExecute(DebuggerManager.GetActiveThread(targetPresenter.Aggregator()), target);
                return null;
            }
        }

        [Command(InteractionType.DebuggerToolBar | InteractionType.DebuggerMenu, "_Abort Running Server Threads", IsReadOnly = true, Icon = "ServiceStudio.Presenter/Images/AbortRequest.ico")]
        public sealed class AbortRequest : ThreadCommand<AbortRequest, IAggregatorPresenter>
        {
            protected override void InnerExecute(ExtendedThreadData thread, IAggregatorPresenter target)
            {
                // Aborts the active thread that ThreadCommand supplies.
                DebuggerManager.Abort(thread);
            }

            protected override bool InnerCanExecute(IAggregatorPresenter target)
            {
                ExtendedThreadData activeThread = DebuggerManager.GetActiveThread(target);
                // GetActiveThread may return null here. The extension method is called before the
                // base check that rejects a null thread.
                return !activeThread.IsClientSideThread() && base.InnerCanExecute(target);
            }

            protected override bool InnerAppliesTo(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                // Visibility follows the shared toolbar rule, like the other thread commands.
                return DebuggerManager.DebuggerToolBarCommandApplicability(target, targetPresenter);
            }
        }

        /// <summary>
        /// The ShortcutPosition values 6 to 9 list step into, step out, step over and continue in
        /// that order within the Debug group.
        /// </summary>
        [Command(InteractionType.DebuggerToolBar | InteractionType.DebuggerMenu, "_Continue", IsReadOnly = true, Icon = "ServiceStudio.Presenter/Images/ContinueRequest.ico", ShortcutDescription = "Continue request", ShortcutGroup = ShortcutGroup.Debug, ShortcutPosition = 9)]
        public sealed class ContinueRequest : ThreadCommand<ContinueRequest, IAggregatorPresenter>
        {
            protected override void InnerExecute(ExtendedThreadData thread, IAggregatorPresenter target)
            {
                // Resumes the active thread. Enablement comes from ThreadCommand, which needs an
                // active eSpace and an active thread.
                DebuggerManager.Continue(thread);
            }

            protected override bool InnerAppliesTo(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                return DebuggerManager.DebuggerToolBarCommandApplicability(target, targetPresenter);
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.ContinueRequestShortcutKey;
            }
        }

        [Command(InteractionType.DebuggerToolBar | InteractionType.DebuggerMenu, "Step _Over", IsReadOnly = true, Icon = "ServiceStudio.Presenter/Images/StepOver.ico", ShortcutDescription = "Step over", ShortcutGroup = ShortcutGroup.Debug, ShortcutPosition = 8)]
        public sealed class StepOver : ThreadCommand<StepOver, IAggregatorPresenter>
        {
            protected override void InnerExecute(ExtendedThreadData thread, IAggregatorPresenter target)
            {
                // Steps over on the active thread passed in by ThreadCommand.
                DebuggerManager.StepOver(thread);
            }

            protected override bool InnerAppliesTo(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                return DebuggerManager.DebuggerToolBarCommandApplicability(target, targetPresenter);
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.StepOverShortcutKey;
            }
        }


        [Command(InteractionType.DebuggerToolBar | InteractionType.DebuggerMenu, "Step _Into", IsReadOnly = true, Icon = "ServiceStudio.Presenter/Images/StepInto.ico", ShortcutDescription = "Step into", ShortcutGroup = ShortcutGroup.Debug, ShortcutPosition = 6)]
        public sealed class StepInto : ThreadCommand<StepInto, IAggregatorPresenter>
        {
            protected override void InnerExecute(ExtendedThreadData thread, IAggregatorPresenter target)
            {
                // Steps into on the active thread passed in by ThreadCommand.
                DebuggerManager.StepInto(thread);
            }

            protected override bool InnerAppliesTo(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                return DebuggerManager.DebuggerToolBarCommandApplicability(target, targetPresenter);
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.StepIntoShortcutKey;
            }
        }

        [Command(InteractionType.DebuggerToolBar | InteractionType.DebuggerMenu, "Step O_ut", IsReadOnly = true, Icon = "ServiceStudio.Presenter/Images/StepOut.ico", ShortcutDescription = "Step out", ShortcutGroup = ShortcutGroup.Debug, ShortcutPosition = 7)]
        public sealed class StepOut : ThreadCommand<StepOut, IAggregatorPresenter>
        {
            protected override void InnerExecute(ExtendedThreadData thread, IAggregatorPresenter target)
            {
                // Steps out on the active thread passed in by ThreadCommand.
                DebuggerManager.StepOut(thread);
            }

            protected override bool InnerAppliesTo(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                return DebuggerManager.DebuggerToolBarCommandApplicability(target, targetPresenter);
            }

            public override ShortcutKey GetShortcutKey(ShortcutKeysMappings mappings)
            {
                return mappings.StepOutShortcutKey;
            }
        }

        /// <summary>
        /// No InnerCanExecute override, so the toggle follows the DebuggerCommand rule and is
        /// disabled while no eSpace is active.
        /// </summary>
        [Command(InteractionType.DebuggerToolBar | InteractionType.DebuggerMenu, "_Break On All Exceptions", IsReadOnly = true, Icon = "ServiceStudio.Framework/Images/ExceptionHandler.ico")]
        public sealed class BreakOnAllErrors : DebuggerCommand<BreakOnAllErrors, IAggregatorPresenter>
        {
            protected override CommandResult InnerExecute(IAggregatorPresenter target)
            {
                var setting = Settings.Instance;
                // The setting is flipped first, then the new value is pushed to the debugger, so
                // the two stay in agreement. The menu check mark reads the same setting.
                setting.BreakOnAllErrors = !Settings.Instance.BreakOnAllErrors;
                DebuggerManager.SetHandleExceptionMode(target, Settings.Instance.BreakOnAllErrors);

                return null;
            }

            protected override void CustomizeInteractionItem(InteractionItem interactionItem, IAggregatorPresenter target, IPresenter targetPresenter, InteractionType interactionType)
            {
                base.CustomizeInteractionItem(interactionItem, target, targetPresenter, interactionType);
                // The check mark is read from the setting whenever the item is customized, so it
                // matches the value pushed to the debugger by InnerExecute.
                interactionItem.IsChecked = Settings.Instance.BreakOnAllErrors;
            }
        }

        [Command(InteractionType.AllEditorContextMenus, "Continue To _Here", IsReadOnly = true, IsAvailableInMerge = false, ThrowExceptionOnAccessDenied = false)]
        public sealed class ContinueToObjectBreakpoint : ThreadCommand<ContinueToObjectBreakpoint, IBreakpointable>
        {
            protected override bool InnerAppliesTo(IBreakpointable target, IPresenter targetPresenter)
            {
                if (!DebuggerManager.HasOpenDebugSessions(targetPresenter.Aggregator()))
                {
                    return false;
                }

                // The breakpoint filter also requires a breakpoint target and user visibility. No
                // breakpoint has to exist on the object for the command to apply.
                return target.IsNotCommentWidgetOrIfBranchOrPlaceholderArgument();
            }

            protected override void InnerExecute(ExtendedThreadData thread, IBreakpointable target)
            {
                // Runs the active thread until it reaches this object's breakpoint target.
                DebuggerManager.ContinueToBreakpoint(thread, target.BreakpointTarget);
            }
        }

        [Command(InteractionType.ContextMenu, "Continue To _Here", IsReadOnly = true, IsAvailableInMerge = false, ThrowExceptionOnAccessDenied = false)]
        public sealed class ContinueToCaretPositionBreakpoint : ThreadCommand<ContinueToCaretPositionBreakpoint, WidgetCaretPosition>
        {
            protected override bool InnerAppliesTo(WidgetCaretPosition target, IPresenter targetPresenter)
            {
                if (!DebuggerManager.HasOpenDebugSessions(targetPresenter.Aggregator()))
                {
                    return false;
                }

                // The parent must be breakpointable with a widget target, as in the caret
                // breakpoint commands. The caret widget itself is not checked.
                if (target.Widget.GetParent() is IBreakpointable breakpointableObj)
                {
                    if (breakpointableObj is not null && breakpointableObj.BreakpointTarget != null)
                    {
                        return breakpointableObj.BreakpointTarget is AbstractWidget;
                    }
                }

                return false;
            }

            protected override void InnerExecute(ExtendedThreadData thread, WidgetCaretPosition target)
            {
                // Unchecked cast of the parent, accepted as IBreakpointable by InnerAppliesTo.
                DebuggerManager.ContinueToBreakpoint(thread, ((IBreakpointable)target.Widget.GetParent()).BreakpointTarget);
            }
        }

        [Command(InteractionType.ContextMenu, "Continue To _Here", IsReadOnly = true, IsAvailableInMerge = false, ThrowExceptionOnAccessDenied = false)]
        public sealed class ContinueToTextWidgetInEditModeBreakpoint : ThreadCommand<ContinueToTextWidgetInEditModeBreakpoint, IWidgetWithEditableTextInEditModeCommandTarget>
        {
            protected override bool InnerAppliesTo(IWidgetWithEditableTextInEditModeCommandTarget target, IPresenter targetPresenter)
            {
                if (!DebuggerManager.HasOpenDebugSessions(targetPresenter.Aggregator()))
                {
                    return false;
                }

                if (target.WidgetWithEditableText is IBreakpointable widget)
                {
                    if (widget != null)
                    {
                        // Only text widgets qualify. Neither the exclusion filter nor a breakpoint
                        // target is required here.
                        return widget is ITextWidget;
                    }
                }

                return false;
            }

            protected override void InnerExecute(ExtendedThreadData thread, IWidgetWithEditableTextInEditModeCommandTarget target)
            {
                // Passes the widget itself rather than its BreakpointTarget, unlike the other
                // continue-to variants.
                DebuggerManager.ContinueToBreakpoint(thread, (IBreakpointable)target.WidgetWithEditableText);
            }
        }

        /// <summary>
        /// Ctrl+A is fixed in the attribute. It applies to thread and stack-frame nodes in debugger
        /// context menus, and it activates and focuses the resolved frame.
        /// </summary>
        [Command(InteractionType.AllDebuggerContextMenus, IsReadOnly = true, IsAvailableInMerge = false, ShortcutKey = ShortcutKey.Ctrl_A)]
        public sealed class SetActiveThreadTreeElement : DebuggerCommand<SetActiveThreadTreeElement, IThreadTreeElement>
        {
            /// <summary>
            /// Resolves a tree element to a stack frame. A frame is used directly. A thread maps to
            /// the child frame matching its current stack top. Anything else, a thread with no
            /// stack top, or a frame whose function cannot be found, yields null.
            /// </summary>
            ExtendedStackElement GetElement(IThreadTreeElement target, IPresenter targetPresenter)
            {
                // A frame node is used as it is. Only targets that are not frames go on to the
                // thread lookup.
                ExtendedStackElement stackElement = target as ExtendedStackElement;
                if (stackElement == null)
                {
                    ExtendedThreadData threadData = target as ExtendedThreadData;

                    if (threadData != null)
                    {
                        // A thread with no stack top leaves stackElement null, so the command does
                        // not apply to it.
                        if (threadData.OwnerThreadData.StackTop != null)
                        {
                            // SingleOrDefault throws if more than one child element refers to the
                            // same stack top. It yields null when none does, which then makes the
                            // command not apply.
                            stackElement = threadData.ChildrenElements.SingleOrDefault((elem) => elem.OwnerStackElement.Equals(threadData.OwnerThreadData.StackTop));
                        }
                    }
                }

                if (stackElement == null)
                {
                    return null;
                }

                // Stack frames whose function cannot be resolved in the loaded model are treated
                // as not navigable. That keeps GetDisplayName and GetIcon from dereferencing a
                // null object.
                if (DebuggerExtensions.TryGetObject(stackElement.OwnerStackElement.FunctionId, targetPresenter.Aggregator()) == null)
                {
                    return null;
                }

                return stackElement;
            }

            protected override bool InnerAppliesTo(IThreadTreeElement target, IPresenter targetPresenter)
            {
                // GetElement runs again in GetDisplayName, GetIcon and InnerExecute. Each call
                // resolves the element afresh, with nothing cached between them.
                return GetElement(target, targetPresenter) != null;
            }

            protected override string GetDisplayName(IThreadTreeElement target, IPresenter targetPresenter)
            {
                // Safe to dereference only because the framework calls this after InnerAppliesTo
                // returned true, which required both the element and its object to be non-null.
                return Resources.CommandDebuggingCallTo + DebuggerExtensions.TryGetObject(GetElement(target, targetPresenter).OwnerStackElement.FunctionId, targetPresenter.Aggregator()).DisplayName;
            }

            protected override Model.Icon GetIcon(IThreadTreeElement target, IPresenter targetPresenter)
            {
                // The icon comes from the same resolved function object whose display name forms
                // the label.
                return  DebuggerExtensions.TryGetObject(GetElement(target, targetPresenter).OwnerStackElement.FunctionId, targetPresenter.Aggregator()).Icon;
            }

            protected override CommandResult InnerExecute(IThreadTreeElement target, IPresenter targetPresenter)
            {
                var stackElement = GetElement(target, targetPresenter).AndCheckNotNull(Resources.CantGetSelectedDebugCallStackElementAssertInfo);
                // Frames from another user's thread are only focused, never made the active stack
                // element, so their execution context is not switched.
                if (!stackElement.Thread.IsFromConcurrentUser())
                {
                    DebuggerManager.SetActiveStackElement(targetPresenter.Aggregator(), stackElement);
                }

                // Focus is set in both cases, after any change of the active stack element.
                DebuggerManager.SetFocusOn(targetPresenter.Aggregator(), stackElement);
                // Selecting a thread node, rather than a frame, also expands it so its call stack
                // becomes visible.
                if (target is ExtendedThreadData)
                {
                    var node = ((IThreadTreePresenter)targetPresenter).GetNode(target, true).AndCheckNotNull(Resources.CreateEditorAssertInfo);
                    // The expansion is assigned only when the node is collapsed, so an already
                    // expanded node is left untouched.
                    if (!node.IsExpanded)
                    {
                        node.IsExpanded = true;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Base for commands raised by pane interactions and recorded through EventRecorder. It
        /// removes enablement checks and guards against nested execution and nested recording.
        /// </summary>
        public abstract class UserInteractionCommand<ConcreteType, TargetType> : DebuggerCommand<ConcreteType, TargetType>
            where ConcreteType : UserInteractionCommand<ConcreteType, TargetType>, new()
            where TargetType : class, ICommandTarget
        {
            /// <summary>
            /// True only for the duration of ExecuteUserInteraction. It is instance state, so the
            /// guard relies on each concrete command type being used through one shared instance,
            /// which the new() constraint and auto-registry pattern suggest but do not prove here.
            /// </summary>
            bool executedFromUserInteraction = false;

            /// <summary>
            /// Subclasses put their work here. It runs only inside the guard of InnerExecute.
            /// </summary>
            protected abstract CommandResult ExecuteUserInteraction(TargetType target, IPresenter targetPresenter);
            public void RecordExecutedCommand(EventRecorder recorder, ICommandTarget target, IPresenter targetPresenter)
            {
                // Public entry that lets callers record with a general ICommandTarget. The cast to
                // TargetType throws InvalidCastException for a target of another type, and
                // recording still passes through the guarded RecordCommand.
                RecordCommand(recorder, (TargetType)target, targetPresenter);
            }
            /// <summary>
            /// Suppresses recording of commands triggered from inside the interaction itself, so a
            /// replay does not run them twice.
            /// </summary>
            protected override void RecordCommand(EventRecorder recorder, TargetType target, IPresenter targetPresenter)
            {
                if (!this.executedFromUserInteraction)
                {
                    // Base recording runs only outside an interaction. Subclasses that override
                    // this method and call base keep the suppression.
                    base.RecordCommand(recorder, target, targetPresenter);
                }
            }

            /// <summary>
            /// Sealed to always return true. User interaction commands skip the base check for an
            /// active eSpace, so they stay runnable whenever they apply.
            /// </summary>
            protected sealed override bool InnerCanExecute(TargetType target, IPresenter targetPresenter)
            {
                return true;
            }
            /// <summary>
            /// Sealed so every subclass shares this re-entrancy guard. While ExecuteUserInteraction
            /// runs, a nested call to the same command instance returns null instead of running
            /// again, and RecordCommand skips recording. The finally clears the flag even when the
            /// interaction throws, so the command is never stuck in a "running" state.
            /// </summary>
            protected sealed override CommandResult InnerExecute(TargetType target, IPresenter targetPresenter)
            {
                if (this.executedFromUserInteraction)
                {
                    return null;
                }

                try
                {
                    this.executedFromUserInteraction = true;
                    // The flag is set before the subclass runs, so a call that re-enters through
                    // InnerExecute sees it and returns null.
                    return ExecuteUserInteraction(target, targetPresenter);
                }
                finally
                {
                    this.executedFromUserInteraction = false;
                }
            }
        }

        [Command(0, "Activate Debugger Variable Pane", IsReadOnly = true, IsAvailableInMerge = false)]
        public sealed class ActivateDebuggerVariablePane : UserInteractionCommand<ActivateDebuggerVariablePane, IAggregatorPresenter>
        {
            /// <summary>
            /// Makes the invoking variables pane the selected one in its parent debugger pane.
            /// </summary>
            protected override CommandResult ExecuteUserInteraction(IAggregatorPresenter target, IPresenter targetPresenter)
            {
                // Both casts throw if the command is invoked from a presenter that is not a
                // variables pane, or whose parent is not a debugger pane. The caller must supply
                // such a presenter.
                var debuggerVariablesPresenter = (IDebuggerVariablesPresenter)targetPresenter;
                ((IDebuggerPanePresenter)debuggerVariablesPresenter.ParentPresenter).SelectedVariablesPresenter = debuggerVariablesPresenter;

                return null;
            }
        }

        [Command(0, "Expand Variable", IsReadOnly = true, IsAvailableInMerge = false)]
        public sealed class ExpandVariable : UserInteractionCommand<ExpandVariable, VariableContainer>
        {
            /// <summary>
            /// Expanding or collapsing a leaf changes nothing, so only variables with children are
            /// recorded. The base guard against nested execution still applies.
            /// </summary>
            protected override void RecordCommand(EventRecorder recorder, VariableContainer target, IPresenter targetPresenter)
            {
                if (target.HasChildren)
                {
                    // Calls base, so a variable with children is still not recorded while an
                    // interaction is running.
                    base.RecordCommand(recorder, target, targetPresenter);
                }
            }

            protected override CommandResult ExecuteUserInteraction(VariableContainer target, IPresenter targetPresenter)
            {
                // GetItem matches by reference equality, so the variable must be the exact
                // instance shown in this presenter's grid, not an equal copy.
                DataGridItem<VariableContainer> item = ((IDebuggerVariablesPresenter)targetPresenter).GetItem((elem) => elem == target);
                // The grid item, not the variable, is passed to ExpandElement together with the
                // aggregator.
                DebuggerManager.ExpandElement(targetPresenter.Aggregator(), item);

                return null;
            }
        }

        [Command(0, "Collapse Variable", IsReadOnly = true, IsAvailableInMerge = false)]
        public sealed class CollapseVariable : UserInteractionCommand<CollapseVariable, VariableContainer>
        {
            /// <summary>
            /// Same rule as ExpandVariable: a leaf variable produces no recorded event.
            /// </summary>
            protected override void RecordCommand(EventRecorder recorder, VariableContainer target, IPresenter targetPresenter)
            {
                if (target.HasChildren)
                {
                    // Calls base, so the guard against recording during an interaction still
                    // applies.
                    base.RecordCommand(recorder, target, targetPresenter);
                }
            }

            protected override CommandResult ExecuteUserInteraction(VariableContainer target, IPresenter targetPresenter)
            {
                // Looks up the grid row by reference, as ExpandVariable does, and then collapses
                // it through the aggregator.
                DataGridItem<VariableContainer> item = ((IDebuggerVariablesPresenter)targetPresenter).GetItem((elem) => elem == target);
                DebuggerManager.CollapseElement(targetPresenter.Aggregator(), item);

                return null;
            }
        }
    }
}

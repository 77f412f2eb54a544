/*
 * Runs editor commands as serialized, undoable units for each top-level presenter, and builds the
 * menu and shortcut items that invoke commands. Every Execute and ExecuteReadOnly overload goes
 * through ConcurrencyManager.ExecuteSerialized. That method registers a CommandExecutionContext
 * for the source presenter, nests it under any context already running there, and hands it to
 * SafeExecute. SafeExecute raises the before-start hooks, InnerSafeExecute brackets the command
 * body with UndoManager start and end calls and rolls back on failure, and InnerEndRefresh raises
 * CommandComplete so views refresh. The monitor on typeof(Command) guards the shared static state,
 * and several steps release and retake it around user code with ExitCriticalSection and
 * EnterCriticalSection, so those steps need the monitor already held. A feature flag chooses
 * between a scheme where threads wait on the monitor and one that takes eSpace read or write locks
 * before entering it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BridaNia.Communication.Rest;
using BridaNia.Communication.Rest.Exceptions;
using BridaNia.Model.Presenter;
using BridaNia.RuntimeCommon;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.Common.Observability;
using ServiceStudio.Common.WeakReferences;
using ServiceStudio.CrashAPI;
using ServiceStudio.Framework.Messages;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Undo;

namespace ServiceStudio.Commands
{
    /// <summary>
    /// Holds only static members, so its registry, hooks and running contexts are shared by every
    /// top-level presenter that uses it.
    /// </summary>
    public static class Command
    {
        /// <summary>
        /// Ending of the display names of commands that open more information; callers strip it
        /// to name the command's target in a message.
        /// </summary>
        // chosen: the tree holds no value for this
        public const string TellMeMoreCommandsTrailingPadding = "...";

        // Names of commands (their command classes live in the upper layers), for [SupportsCommand] and [CommandShortcut]
        // on model classes.
        public const string Cut = nameof(Cut);
        public const string Copy = nameof(Copy);
        public const string CutWithDescendants = nameof(CutWithDescendants);
        public const string CopyWithDescendants = nameof(CopyWithDescendants);
        public const string Delete = nameof(Delete);
        public const string EditXmlValue = nameof(EditXmlValue);
        public const string RemoveFormatting = nameof(RemoveFormatting);
        public const string GoToDefinition = nameof(GoToDefinition);
        public const string FindUsages = nameof(FindUsages);

        /// <summary>
        /// Each inner step opens and closes a named operation on this switch, so traces show how
        /// start, body, end and refresh nest.
        /// </summary>
        private static readonly TraceSwitch CommandsTraceSwitch = new OSTraceSwitch("Commands", string.Empty);
        /// <summary>
        /// Writes an Information line every time the typeof(Command) monitor is entered or left
        /// through EnterCriticalSection and ExitCriticalSection, and around InnerEndCommand.
        /// </summary>
        private static readonly Logger CommandLogger = new Logger("8c7ef629-c056-540d-b4d7-4e21699d71f5", Runtime.Instance, null, null);
        /// <summary>
        /// Minimum gap between memory figures appended to the "End Command" log line; in a burst of
        /// base commands within 10 seconds, only the first one logs memory.
        /// </summary>
        private static readonly TimeSpan TimeBetweenMemoryFootprintCaptures = TimeSpan.FromSeconds(10);

        /// <summary>
        /// Hooks supplied by higher layers through the properties and events below. Each is null
        /// until set, and the code that reads them tests for null, except checkExecutingInUIThread,
        /// whose getter passes it through AndCheckNotNull.
        /// </summary>
        private static Action<PresenterContext, CommandResult> commandComplete;
        private static Action beforeCommandStart;
        private static Action processPendingEventsInUIThread;
        private static Func<int, bool> checkUIThreadExecutingContinuationFrom;
        private static Action<Action> beforeCommandStartWrapper;
        private static Func<ICommand, InteractionItemOrder?> getParameterizedCommandOrder;
        private static Func<bool> checkExecutingInUIThread;

        /// <summary>
        /// Starting at MinValue makes the first base command log memory, because any current time
        /// is more than 10 seconds past it.
        /// </summary>
        private static DateTime lastMemoryFootprintCapture = DateTime.MinValue;

        /// <summary>
        /// For each single interaction type, the auto-registered commands that apply to it. The
        /// static constructor gives every type from InteractionType.All.Split() an empty set, so
        /// indexing by such a type never misses a key.
        /// </summary>
        private static readonly Dictionary<InteractionType, HashSet<ICommand>> commands = new Dictionary<InteractionType, HashSet<ICommand>>();

        /// <summary>
        /// Event pump that the UI thread runs in the old concurrency scheme while it waits for
        /// another thread's command, once for every 100 ms wait that times out.
        /// </summary>
        public static Action ProcessPendingEventsInUIThread
        {
            set => processPendingEventsInUIThread = value;
        }

        /// <summary>
        /// Called during the UI-thread wait with the blocking context's originator thread id;
        /// returning true ends the wait, and the new command then runs with that context as its
        /// parent.
        /// </summary>
        public static Func<int, bool> CheckUIThreadExecutingContinuationFrom
        {
            set => checkUIThreadExecutingContinuationFrom = value;
        }

        /// <summary>
        /// Optional wrapper that receives the before-start handlers as one action and decides how
        /// to run them; when it is unset, the handlers are called directly.
        /// </summary>
        public static Action<Action> BeforeCommandStartWrapper
        {
            set => beforeCommandStartWrapper = value;
        }

        /// <summary>
        /// ExecuteRollback uses this only when the WrapEditCommandsInDelayedVerySlowOperations
        /// feature is on. It receives the source top-level presenter and an action that performs
        /// the rollback under the monitor.
        /// </summary>
        public static Action<IBaseTopLevelPresenter, Action> RollbackWrapper { get; set; }

        /// <summary>
        /// InnerEndRefresh raises this after each command unless the context skips view refresh.
        /// Handlers run with the Command monitor released and get the presenter context and the
        /// result, which is null when the command produced none.
        /// </summary>
        public static event Action<PresenterContext, CommandResult> CommandComplete
        {
            // Adding and removing both wrap the handler with Weak() and take the typeof(Command)
            // lock, which is the monitor the raising code holds when it reads the field.
            add
            {
                lock (typeof(Command))
                {
                    commandComplete += value.Weak();
                }
            }
            remove
            {
                lock (typeof(Command))
                {
                    commandComplete -= value.Weak();
                }
            }
        }

        /// <summary>
        /// Raised before a base command starts, but not for a nested one, and not while a
        /// before-start round is already running up the context chain; CallBeforeCommandStart
        /// raises it too. A throwing handler stops the command before InnerStartCommand runs.
        /// </summary>
        public static event Action BeforeCommandStart
        {
            add
            {
                lock (typeof(Command))
                {
                    beforeCommandStart += value.Weak();
                }
            }
            remove
            {
                lock (typeof(Command))
                {
                    beforeCommandStart -= value.Weak();
                }
            }
        }

        /// <summary>
        /// The old scheme's wait loop calls this getter directly, so the hook must be installed
        /// before any command has to wait.
        /// </summary>
        public static Func<bool> CheckExecutingInUIThread
        {
            get => checkExecutingInUIThread.AndCheckNotNull();
            set => checkExecutingInUIThread = value;
        }

        /// <summary>
        /// Both delegates are read under the lock and invoked after it is released, so handlers run
        /// without the Command monitor held. A subscription change made during the call affects
        /// only later rounds.
        /// </summary>
        public static void CallBeforeCommandStart()
        {
            Action commandStart;
            Action<Action> commandStartWrapper;
            lock (typeof(Command))
            {
                commandStart = beforeCommandStart;
                commandStartWrapper = beforeCommandStartWrapper;
            }
            if (commandStart != null)
            {
                if (commandStartWrapper != null)
                {
                    commandStartWrapper(commandStart);
                }
                else
                {
                    commandStart();
                }
            }
        }

        /// <summary>
        /// Unlike the other events, these handlers are stored as given, without Weak(). With
        /// several subscribers, invoking the multicast delegate returns only the last handler's
        /// value.
        /// </summary>
        public static event Func<ICommand, InteractionItemOrder?> GetParameterizedCommandOrder
        {
            add
            {
                lock (typeof(Command))
                {
                    getParameterizedCommandOrder += value;
                }
            }
            remove
            {
                lock (typeof(Command))
                {
                    getParameterizedCommandOrder -= value;
                }
            }
        }

        /// <summary>
        /// Returns null when no handler is subscribed; the handler runs while the Command lock is
        /// held.
        /// </summary>
        internal static InteractionItemOrder? GetOrderForParameterizedCommand(ICommand parameterizedCommand)
        {
            lock (typeof(Command))
            {
                return getParameterizedCommandOrder?.Invoke(parameterizedCommand);
            }
        }

        /// <summary>
        /// Creating an empty set per single interaction type lets Register and
        /// GetAutoRegisterCommandsFor index the dictionary without checking for a missing key.
        /// </summary>
        static Command()
        {
            foreach (var currentInteractionType in InteractionType.All.Split())
            {
                commands.Add(currentInteractionType, new HashSet<ICommand>());
            }
        }

        /// <summary>
        /// The command must be an AutoRegistryType. It is added to the set of every single
        /// interaction type it applies to, and a command that applies to none is not stored. The
        /// bool from HashSet.Add, which is false for a command already in the set, goes to
        /// AndCheckResult.
        /// </summary>
        internal static void Register(ICommand command)
        {
            command.MustBe<AutoRegistryType>();
            lock (AutoRegistryType.AutoRegistryTypeLock)
            {
                foreach (var currentInteractionType in InteractionType.All.Split())
                {
                    if (command.AppliesTo(currentInteractionType))
                    {
                        commands[currentInteractionType].Add(command).AndCheckResult();
                    }
                }
            }
        }

        /// <summary>
        /// Unions the sets of every single type contained in the requested flags into a new
        /// HashSet, so a command registered under two of them appears once. The copy also lets
        /// callers enumerate after the lock is released.
        /// </summary>
        internal static IEnumerable<ICommand> GetAutoRegisterCommandsFor(InteractionType interactionType)
        {
            lock (AutoRegistryType.AutoRegistryTypeLock)
            {
                var result = new HashSet<ICommand>();
                foreach (var currentInteractionType in interactionType.Split())
                {
                    result.AddRange(commands[currentInteractionType]);
                }
                return result;
            }
        }

        /// <summary>
        /// Flattens all sets into an array without removing duplicates, so a command that applies
        /// to three interaction types appears three times.
        /// </summary>
        public static IEnumerable<ICommand> GetAllAutoRegisterCommands()
        {
            lock (AutoRegistryType.AutoRegistryTypeLock)
            {
                return commands.Values
                    .SelectMany(cmds => cmds)
                    .ToArray();
            }
        }

        /// <summary>
        /// The context is looked up for this top-level presenter only; a presenter with no
        /// registered context gives false.
        /// </summary>
        public static bool IsInsideCommand(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                var context = ConcurrencyManager.GetCurrentCommandExecutionContext(aggregator);
                return context?.IsInsideCommand == true;
            }
        }

        public static bool IsInsideCommandComplete(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                var context = ConcurrencyManager.GetCurrentCommandExecutionContext(aggregator);
                return context?.IsInsideCommandComplete == true;
            }
        }

        /// <summary>
        /// True only when the presenter's current context is inside a command and is flagged
        /// read-only; a missing context gives false.
        /// </summary>
        public static bool IsInsideReadOnlyCommand(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                var context = ConcurrencyManager.GetCurrentCommandExecutionContext(aggregator);
                return context is {IsInsideCommand: true, IsReadOnly: true};
            }
        }
        /// <summary>
        /// True only when the presenter's current context is inside a command and is flagged
        /// nested; a missing context gives false.
        /// </summary>
        public static bool IsInsideNestedCommand(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                var context = ConcurrencyManager.GetCurrentCommandExecutionContext(aggregator);
                return context is {IsInsideCommand: true, IsNested: true};
            }
        }

        /// <summary>
        /// Undoes the aggregator's last finished command as a command of its own, with the usual
        /// end and refresh steps. The write locks on all loaded eSpaces are taken first, outside
        /// the Command lock. The repeat id must equal the one UndoManager holds for the last
        /// command, and no command may be running on the aggregator. The context built here has no
        /// parent and is never put in the per-presenter map.
        /// </summary>
        public static void RollbackLastCommand(IBaseTopLevelPresenter aggregator, Guid commandRepeatId)
        {
            var eSpaces = GetLoadedESpaces(aggregator).ToArray();
            eSpaces.EnterWriteLock();
            var downgradedESpace = false;
            try
            {
                lock (typeof(Command))
                {
                    IsInsideCommand(aggregator).MustBeFalse();
                    commandRepeatId.MustBeEqualTo(UndoManager.GetCommandRepeatIdOfLastCommand(aggregator));
                    // Arguments are the current thread, no parent, not read-only, the repeat id,
                    // global-state check and view refresh both kept, and no description.
                    var context = new CommandExecutionContext(Thread.CurrentThread.ManagedThreadId, null, aggregator.GetPresenterContext(), false, commandRepeatId, false, false, null);
                    UndoManager.CancelCommandReopeningExpirationTime(aggregator);
                    // For a base context, InnerStartCommand returns UndoManager.OnStartedCommand's
                    // answer, and MustBeTrue asserts it before the rollback goes ahead.
                    InnerStartCommand("Rollback Last Command", context).MustBeTrue();
                    UndoManager.RollbackCommand(aggregator, aggregator);
                    // Marking the context as rolled back makes InnerEndCommand skip OnEndedCommand
                    // and makes the cleanup skip the eSpaces' delayed actions.
                    context.WasRolledBack = true;
                    InnerEndCommand(context);
                    // Before CommandComplete handlers run, each write lock is swapped for an
                    // upgradeable read lock. The read lock is taken before the write lock is
                    // dropped, so this thread holds some lock throughout, and the flag tells the
                    // finally block which kind to release.
                    InnerEndRefresh(context, null, () =>
                    {
                        downgradedESpace = true;
                        eSpaces.EnterUpgradeableReadLock();
                        eSpaces.ExitWriteLock();
                    });
                }
            }
            finally
            {
                // If something failed before the downgrade, the write locks are still held, and
                // those are released instead.
                if (downgradedESpace)
                {
                    eSpaces.ExitUpgradeableReadLock();
                }
                else
                {
                    eSpaces.ExitWriteLock();
                }
            }
        }

        /// <summary>
        /// Only sets ShouldRollback on the current context. InnerSafeExecute acts on it once the
        /// command body returns, and only for a non-nested context.
        /// </summary>
        public static void RollbackCurrentCommand(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                IsInsideCommand(aggregator).MustBeTrue();
                ConcurrencyManager.GetCurrentCommandExecutionContext(aggregator).ShouldRollback = true;
            }
        }

        #region Command Description

        /// <summary>
        /// Fails unless a command is running on the aggregator.
        /// </summary>
        public static string GetCurrentCommandDescription(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                IsInsideCommand(aggregator).MustBeTrue();
                return UndoManager.GetCurrentCommandDescription(aggregator);
            }
        }

        /// <summary>
        /// An empty description is refused before the running-command check, and the text is
        /// normalized with ToCommandDescription, as SafeExecute does.
        /// </summary>
        public static void ChangeCurrentCommandDescription(IBaseTopLevelPresenter aggregator, string description)
        {
            lock (typeof(Command))
            {
                description.MustNotBeEmpty();
                IsInsideCommand(aggregator).MustBeTrue();
                UndoManager.SetCurrentCommandDescription(aggregator, description.ToCommandDescription());
            }
        }

        /// <summary>
        /// Passes the running context's source and target top-level presenters to UndoManager, not
        /// the aggregator argument.
        /// </summary>
        public static void ResetCurrentCommandBeginState(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                IsInsideCommand(aggregator).MustBeTrue();
                var context = ConcurrencyManager.GetCurrentCommandExecutionContext(aggregator);
                UndoManager.ResetCurrentCommandBeginState(context.PresenterContext.SourceTopLevelPresenter, context.PresenterContext.TargetTopLevelPresenter);
            }
        }

        #endregion

        #region Control

        /// <summary>
        /// Guid.Empty is the repeat id when the caller has none.
        /// </summary>
        [DebuggerNonUserCode]
        public static CommandResult Execute(PresenterContext presenterContext, string description, Func<CommandResult> adHocCommand)
        {
            return ConcurrencyManager.ExecuteSerialized(presenterContext, false, description, adHocCommand, Guid.Empty);
        }

        [DebuggerNonUserCode]
        public static CommandResult ExecuteReadOnly(PresenterContext presenterContext, string description, Func<CommandResult> adHocCommand)
        {
            return ConcurrencyManager.ExecuteSerialized(presenterContext, true, description, adHocCommand, Guid.Empty);
        }

        /// <summary>
        /// skipGlobalStateCheck suppresses UndoManager.CheckGlobalState in InnerEndCommand, and
        /// skipViewRefresh suppresses the CommandComplete event in InnerEndRefresh.
        /// </summary>
        [DebuggerNonUserCode]
        public static CommandResult Execute(
            PresenterContext presenterContext,
            string description,
            Func<CommandResult> adHocCommand,
            Guid commandRepeatId,
            bool skipGlobalStateCheck = false,
            bool skipViewRefresh = false)
            => ConcurrencyManager.ExecuteSerialized(presenterContext, false, description, adHocCommand, commandRepeatId, skipGlobalStateCheck, skipViewRefresh);

        [DebuggerNonUserCode]
        public static CommandResult ExecuteReadOnly(PresenterContext presenterContext, string description, Func<CommandResult> adHocCommand, Guid commandRepeatId)
            => ConcurrencyManager.ExecuteSerialized(presenterContext, true, description, adHocCommand, commandRepeatId);


        /// <summary>
        /// The Action overloads wrap the action in a Func that returns default, a null
        /// CommandResult, so no Repeat and no after-command action follow.
        /// </summary>
        [DebuggerNonUserCode]
        public static void Execute(PresenterContext presenterContext, string description, Action adHocCommand) =>
            ConcurrencyManager.ExecuteSerialized(presenterContext, false, description, () =>
            {
                adHocCommand();
                return default;
            }, Guid.Empty);

        /// <summary>
        /// Under the new concurrency mechanism, the serialized call is wrapped in
        /// ExecuteWithCleanPermissions for every eSpace loaded when the call starts. Otherwise this
        /// matches the plain Action overload.
        /// </summary>
        public static void ExecuteFromAsyncCode(PresenterContext presenterContext, string description, Action adHocCommand)
        {
            if(FeaturesProvider.Values.NewModelConcurrencyMechanism)
            {
                ExecuteWithCleanPermissions(presenterContext, () =>
                {
                    ConcurrencyManager.ExecuteSerialized(presenterContext, false, description, () =>
                    {
                        adHocCommand();
                        return default;
                    }, Guid.Empty);
                });
                return;
            }

            ConcurrencyManager.ExecuteSerialized(presenterContext, false, description, () =>
            {
                adHocCommand();
                return default;
            }, Guid.Empty);
        }

        [DebuggerNonUserCode]
        public static void ExecuteReadOnly(
            PresenterContext presenterContext,
            string description,
            Action adHocCommand,
            bool skipGlobalStateCheck = false,
            bool skipViewRefresh = false)
            => ConcurrencyManager.ExecuteSerialized(presenterContext, true, description, () =>
            {
                adHocCommand();
                return default;
            }, Guid.Empty, skipGlobalStateCheck, skipViewRefresh);

        /// <summary>
        /// Read-only counterpart of ExecuteFromAsyncCode that also passes the skip flags through.
        /// </summary>
        public static void ExecuteReadOnlyFromAsyncCode(PresenterContext presenterContext, string description, Action adHocCommand, bool skipGlobalStateCheck = false, bool skipViewRefresh = false)
        {
            if (FeaturesProvider.Values.NewModelConcurrencyMechanism)
            {
                ExecuteWithCleanPermissions(presenterContext, () =>
                {
                    ConcurrencyManager.ExecuteSerialized(presenterContext, true, description, () =>
                    {
                        adHocCommand();
                        return default;
                    }, Guid.Empty, skipGlobalStateCheck, skipViewRefresh);
                });
                return;
            }

            ConcurrencyManager.ExecuteSerialized(presenterContext, true, description, () =>
            {
                adHocCommand();
                return default;
            }, Guid.Empty, skipGlobalStateCheck, skipViewRefresh);
        }

        /// <summary>
        /// Builds a chain with one wrapper per loaded eSpace and runs it once. With eSpaces A then
        /// B, action first becomes A.ExecuteWithCleanPermissions(original) and then
        /// B.ExecuteWithCleanPermissions of that, so B's wrapper is the outermost. With no loaded
        /// eSpaces, the action runs bare.
        /// </summary>
        private static void ExecuteWithCleanPermissions(PresenterContext presenterContext, Action action)
        {
            presenterContext.ApplyToLoadedESpaces(eSpace =>
            {
                // The copy is required because the lambda captures the variable action, which is
                // reassigned on the next line; without it the wrapper would call itself.
                var currentAction = action;
                action = () => eSpace.ExecuteWithCleanPermissions(currentAction);
            });

            action();
        }

        [DebuggerNonUserCode]
        public static void Execute(PresenterContext presenterContext, string description, Action adHocCommand, Guid commandRepeatId)
            => ConcurrencyManager.ExecuteSerialized(presenterContext, false, description, () =>
                {
                    adHocCommand();
                    return default;
                }, commandRepeatId);

        [DebuggerNonUserCode]
        public static void ExecuteReadOnly(PresenterContext presenterContext, string description, Action adHocCommand, Guid commandRepeatId)
            => ConcurrencyManager.ExecuteSerialized(presenterContext, true, description, () =>
                {
                    adHocCommand();
                    return default;
                }, commandRepeatId);

        /// <summary>
        /// Opens undo tracking and reports whether a base command was started. A nested context
        /// opens a sub-command and returns false. Among the callers shown, only RollbackLastCommand
        /// uses the result.
        /// </summary>
        private static bool InnerStartCommand(string description, CommandExecutionContext context)
        {
            const string operationName = nameof(InnerStartCommand);
            try
            {
                CommandsTraceSwitch.StartOperation(operationName);

                // A non-nested context that is still within a CommandComplete round up its chain
                // first tells UndoManager that the refresh has ended.
                if (!context.IsNested && context.IsInsideAnyCommandComplete)
                {
                    UndoManager.OnEndedRefresh(context.PresenterContext.SourceTopLevelPresenter, context.PresenterContext.TargetTopLevelPresenter);
                }

                if (context.IsNested)
                {
                    UndoManager.OnStartedSubCommand(context.PresenterContext.SourceTopLevelPresenter, context.PresenterContext.TargetTopLevelPresenter, context.IsReadOnly, description);
                    return false;
                }

                // The last argument tells UndoManager whether the parent context is raising
                // CommandComplete right now.
                return UndoManager.OnStartedCommand(context.PresenterContext.SourceTopLevelPresenter, context.PresenterContext.TargetTopLevelPresenter, context.IsReadOnly, description, context.CommandRepeatId, context.Parent?.IsInsideCommandComplete == true);
            }
            finally
            {
                CommandsTraceSwitch.EndOperation(operationName);
            }
        }

        /// <summary>
        /// Applies only to writable base commands. For the source aggregator, and the target
        /// aggregator when the presenters differ, each loaded eSpace runs its delayed actions
        /// (unless the command was rolled back) and then EndCommandCleanup. UndoManager then
        /// verifies that aggregator.
        /// </summary>
        private static void EndCommandCleanup(CommandExecutionContext context)
        {
            foreach (var aggregatorAndESpaces in GetAggregatorsAndESpacesToApplyCommandCleanup(context))
            {
                var wasRolledBack = context?.WasRolledBack ?? false;
                foreach (var eSpace in aggregatorAndESpaces.Value)
                {
                    if (!wasRolledBack)
                    {
                        // Some delayed actions from EslmxNodeDefinition require ESpace permissions
                        eSpace.ExecuteDelayedActions();
                    }
                    eSpace.EndCommandCleanup(wasRolledBack);
                }
                // UndoManager.WasRolledback is static and is set only around Verify, so it
                // reflects this command during verification and is false otherwise.
                UndoManager.WasRolledback = wasRolledBack;
                UndoManager.Verify(aggregatorAndESpaces.Key);
                UndoManager.WasRolledback = false;
            }
        }

        /// <summary>
        /// Variant for callers without a context: it cleans every loaded eSpace of one aggregator
        /// and verifies it, but does not set UndoManager.WasRolledback.
        /// </summary>
        public static void EndCommandCleanup(bool wasRolledBack, IBaseTopLevelPresenter aggregator)
        {
            foreach (var eSpace in GetLoadedESpaces(aggregator))
            {
                if (!wasRolledBack)
                {
                    // Some delayed actions from EslmxNodeDefinition require ESpace permissions
                    eSpace.ExecuteDelayedActions();
                }
                eSpace.EndCommandCleanup(wasRolledBack);
            }

            UndoManager.Verify(aggregator);
        }

        /// <summary>
        /// Aggregators with no loaded eSpaces are left out. For example, a command whose source and
        /// target windows differ, where only the source has loaded eSpaces, yields a single entry.
        /// </summary>
        private static IDictionary<IBaseAggregatorPresenter, IEnumerable<ESpace>> GetAggregatorsAndESpacesToApplyCommandCleanup(CommandExecutionContext context)
        {
            var result = new Dictionary<IBaseAggregatorPresenter, IEnumerable<ESpace>>();

            if (context.IsReadOnly || context.IsNested)
            {
                return result;
            }

            var sourceAggregator = context.PresenterContext.SourceAggregator();
            var sourceAggregatorLoadedESpaces = GetLoadedESpaces(sourceAggregator);
            if (!sourceAggregatorLoadedESpaces.IsEmpty())
            {
                result.Add(sourceAggregator, sourceAggregatorLoadedESpaces);
            }

            // With the same top-level presenter on both sides, the target lookup is skipped, which
            // also keeps Dictionary.Add from being given the same key twice.
            if (context.PresenterContext.SourceTopLevelPresenter == context.PresenterContext.TargetTopLevelPresenter)
            {
                return result;
            }

            var targetAggregator = context.PresenterContext.TargetAggregator();
            var targetAggregatorLoadedESpaces = GetLoadedESpaces(targetAggregator);
            if (!targetAggregatorLoadedESpaces.IsEmpty())
            {
                result.Add(targetAggregator, targetAggregatorLoadedESpaces);
            }

            return result;
        }

        /// <summary>
        /// Closes undo tracking after the command body or after a rollback.
        /// releaseCurrentCommandContext goes to UndoManager.OnEndedCommand, only for a base command
        /// that was not rolled back, so the new mechanism can unregister the context inside that
        /// call. When it is not used, ExecuteSerialized unregisters the context in its finally
        /// block.
        /// </summary>
        private static void InnerEndCommand(CommandExecutionContext context, Action releaseCurrentCommandContext = null)
        {
            const string operationName = nameof(InnerEndCommand);
            try
            {
                CommandLogger.Log(LogLevel.Information, $"Enter - {nameof(InnerEndCommand)} ({operationName})");

                CommandsTraceSwitch.StartOperation(operationName);

                EndCommandCleanup(context);

                // A rolled-back command gets neither OnEndedCommand nor OnEndedSubCommand here.
                if (!context.WasRolledBack)
                {
                    if (context.IsNested)
                    {
                        UndoManager.OnEndedSubCommand(context.PresenterContext.SourceTopLevelPresenter, context.PresenterContext.TargetTopLevelPresenter);
                    }
                    else
                    {
                        UndoManager.OnEndedCommand(context.PresenterContext.SourceTopLevelPresenter, context.PresenterContext.TargetTopLevelPresenter, false, releaseCurrentCommandContext);
                    }
                }

                // Global state is checked once per base command, for the source and, when it
                // differs, the target top-level presenter.
                if (!context.SkipGlobalStateCheck && !context.IsNested)
                {
                    UndoManager.CheckGlobalState(context.PresenterContext.SourceTopLevelPresenter);
                    if (context.PresenterContext.SourceTopLevelPresenter != context.PresenterContext.TargetTopLevelPresenter)
                    {
                        UndoManager.CheckGlobalState(context.PresenterContext.TargetTopLevelPresenter);
                    }
                }
            }
            finally
            {
                CommandsTraceSwitch.EndOperation(operationName);
                CommandLogger.Log(LogLevel.Information, $"Exit - {nameof(InnerEndCommand)} ({operationName})");
            }
        }

        /// <summary>
        /// Marks the context as inside command complete and runs onBeforeViewRefresh, which may
        /// downgrade eSpace locks. It then raises CommandComplete with the monitor released, so
        /// handlers can start commands of their own. In finally the flag is cleared, and
        /// UndoManager learns the refresh ended unless the context is nested or an outer context is
        /// still in its own refresh.
        /// </summary>
        private static void InnerEndRefresh(CommandExecutionContext context, CommandResult result, Action onBeforeViewRefresh)
        {
            // Set before onBeforeViewRefresh runs, so a command started from it or from a handler
            // sees IsInsideAnyCommandComplete.
            context.IsInsideCommandComplete = true;
            const string operationName = nameof(InnerEndRefresh);
            onBeforeViewRefresh?.Invoke();
            try
            {
                CommandsTraceSwitch.StartOperation(operationName);

                if (!context.SkipViewRefresh && commandComplete != null)
                {
                    // The delegate is read while the monitor is still held, so a handler that
                    // unsubscribes does not change the invocation in progress.
                    var eventToCall = commandComplete;
                    ExitCriticalSection(operationName);
                    try
                    {
                        eventToCall(context.PresenterContext, result);
                    }
                    finally
                    {
                        // Retaking the monitor in finally restores the caller's hold even when a
                        // handler throws.
                        EnterCriticalSection(operationName);
                    }
                }
            }
            finally
            {
                context.IsInsideCommandComplete = false;
                if (!context.IsNested && !context.IsInsideAnyCommandComplete)
                {
                    UndoManager.OnEndedRefresh(context.PresenterContext.SourceTopLevelPresenter, context.PresenterContext.TargetTopLevelPresenter);
                }

                CommandsTraceSwitch.EndOperation(operationName);
            }
        }

        /// <summary>
        /// Runs start, body, optional rollback and end for one pass. An AbortCommandException found
        /// anywhere in the exception chain is a controlled stop. A read-only command just takes its
        /// CommandResult, a writable nested command rethrows so its base command rolls back, and a
        /// writable base command rolls back here. Any other exception leaves without
        /// InnerEndCommand, and SafeExecute then ends the command.
        /// </summary>
        private static CommandResult InnerSafeExecute(string description, Func<CommandResult> command, CommandExecutionContext context, Action releaseCurrentCommandContext)
        {
            // Allow R/W command to be Repeated if last action was a Rollback
            context.WasRolledBack = false;

            CommandResult result;
            try
            {
                InnerStartCommand(description, context);
                result = ActualCommandExecution(command, context);

                if (!context.IsNested && context.ShouldRollback) // rollback was requested inside the command
                {
                    context.ShouldRollback = false;
                    ExecuteRollback(context, () => { UndoManager.RollbackCommand(context.PresenterContext.SourceTopLevelPresenter, context.PresenterContext.TargetTopLevelPresenter); });

                    context.WasRolledBack = true;
                }
            }
            catch (Exception exception)
            {
                var abortCommandException = exception.GetFirstExceptionOfType<AbortCommandException>();
                if (abortCommandException == null)
                {
                    throw;
                }

                if (!context.IsReadOnly)
                {
                    if (context.IsNested)
                    {
                        throw;
                    }

                    ExecuteRollback(context, () => { UndoManager.RollbackCommand(context.PresenterContext.SourceTopLevelPresenter, context.PresenterContext.TargetTopLevelPresenter); });
                    context.WasRolledBack = true;
                }
                result = abortCommandException.CommandResult;
            }

            // When the result asks for a repeat, the release callback is withheld so the context
            // stays registered for the next pass.
            InnerEndCommand(context, result?.Repeat == true ? null : releaseCurrentCommandContext);
            return result;
        }

        /// <summary>
        /// The command body runs with the Command monitor released, so other threads can query
        /// state or wait meanwhile. The monitor is retaken in finally before the caller goes on.
        /// </summary>
        private static CommandResult ActualCommandExecution(Func<CommandResult> command, CommandExecutionContext context)
        {
            const string operationName = nameof(ActualCommandExecution);
            ExitCriticalSection(operationName);
            try
            {
                CommandsTraceSwitch.StartOperation(operationName);
                return command();
            }
            finally
            {
                EnterCriticalSection(operationName);
                CommandsTraceSwitch.EndOperation(operationName);
            }
        }

        /// <summary>
        /// Wraps one command pass with logging, error handling and the refresh phase, then calls
        /// itself again with the same context while the result asks for Repeat. The caller must
        /// hold the Command monitor, because several steps release and retake it.
        /// </summary>
        private static CommandResult SafeExecute(string description, Func<CommandResult> command, CommandExecutionContext context, Action onBeforeViewRefresh = null, Action releaseCurrentCommandContext = null)
        {
            // This should be called before any exception handling mechanism is put in place, so
            // that if it throws it does not compromise the current state (start command,
            // ESpace ownership, etc.)
            if (!context.IsNested && !context.IsInsideAnyBeforeCommandStart)
            {
                // The flag stops commands started by before-start handlers from raising the
                // before-start hooks again.
                context.IsInsideBeforeCommandStart = true;
                try
                {
                    if (beforeCommandStart != null)
                    {
                        var commandStart = beforeCommandStart;
                        var commandStartWrapper = beforeCommandStartWrapper;
                        const string operationName = nameof(SafeExecute);
                        // The monitor is released while the handlers run and retaken in finally.
                        ExitCriticalSection(operationName);
                        try
                        {
                            if (commandStartWrapper != null)
                            {
                                commandStartWrapper(commandStart);
                            }
                            else
                            {
                                commandStart();
                            }
                        }
                        finally
                        {
                            EnterCriticalSection(operationName);
                        }
                    }
                }
                finally
                {
                    context.IsInsideBeforeCommandStart = false;
                }
            }

            // A description that StringUtils.IsEmpty rejects ends the call here, after the
            // before-start hooks have already run.
            if (StringUtils.IsEmpty(description))
            {
                throw new InvalidOperationException("The command must have a description!");
            }
            description = description.ToCommandDescription();

            // This text is for logs only. A nested read-only command "Rename" is logged as "Rename
            // [ReadOnly] [Nested]", and "[Rolled Back]" and memory data may be appended at the
            // end.
            var innerDescription = description;
            if (context.IsReadOnly)
            {
                innerDescription += " [ReadOnly]";
            }
            if (context.IsNested)
            {
                innerDescription += " [Nested]";
            }

            var targetTopLevelPresenter = context.PresenterContext.TargetTopLevelPresenter;
            var logger = targetTopLevelPresenter.GetGeneralLogger();

            CommandsTraceSwitch.StartOperation($"Begin {innerDescription}");
            logger.LogOperation("Begin Command", innerDescription);

            var skipEndRefresh = false;
            CommandResult result = null;
            try
            {
                // A nested command's exceptions pass straight up to its base command.
                if (context.IsNested)
                { // Nested commands just propagate any UnrecoverableException
                    result = InnerSafeExecute(description, command, context, releaseCurrentCommandContext);
                }
                else
                {
                    // A base command runs under Runtime.SafeExecute with ExceptionType.Gui, whose
                    // handler supplies null as the result.
                    result = Runtime.SafeExecute<CommandResult>(ExceptionType.Gui, _ => null, () =>
                    {
                        try
                        {
                            return InnerSafeExecute(description, command, context, releaseCurrentCommandContext);
                        }
                        // When the Gui thread aborts the execution, it will happen on a child toplevel presenter whose command rolled back already and this catch will try to rollback again
                        catch (UnrecoverableException)
                        {
                            // skipEndRefresh keeps the finally block from refreshing a command
                            // that has already been ended here.
                            skipEndRefresh = true;
                            UndoManager.OnEndedCommand(context.PresenterContext.SourceTopLevelPresenter, context.PresenterContext.TargetTopLevelPresenter, true);
                            throw;
                        }
                        catch (Exception originalException)
                        {
                            // Any other failure rolls back a writable command and ends it. If
                            // either step fails as well, the involved eSpaces of the source
                            // aggregator, plus the target aggregator's when the presenters differ,
                            // are attached to an UnrecoverableException that wraps the original
                            // error.
                            try
                            {
                                if (!context.IsReadOnly)
                                {
                                    ExecuteRollback(context, () => { UndoManager.RollbackCommand(context.PresenterContext.SourceTopLevelPresenter, context.PresenterContext.TargetTopLevelPresenter, originalException); });
                                    context.WasRolledBack = true;
                                }

                                InnerEndCommand(context);
                            }
                            catch (Exception innerException)
                            {
                                logger.LogException(innerException);
                                skipEndRefresh = true;

                                // This shouldn't be done with ESpaces that are locked by some base command/command complete
                                var involvedESpaces = context.PresenterContext.SourceAggregator().
                                    OpenedESpaces;
                                if (context.PresenterContext.SourceTopLevelPresenter !=
                                    context.PresenterContext.TargetTopLevelPresenter)
                                {
                                    involvedESpaces = involvedESpaces.Concat(context.PresenterContext.
                                                                                     TargetAggregator()
                                                                                     .OpenedESpaces);
                                }

                                throw new UnrecoverableException(originalException, involvedESpaces);
                            }
                            throw;
                        }
                    }, context.PresenterContext);
                }
            }
            finally
            {
                // A rolled-back command must return no objects.
                if (context.WasRolledBack && result != null)
                {
                    result.Objects.MustBeEmpty();
                }

                if (!skipEndRefresh)
                {
                    InnerEndRefresh(context, result, result?.Repeat == true ? null : onBeforeViewRefresh);
                    // Each finished nested command increases UndoManager's command generation.
                    if (context.IsNested)
                    {
                        UndoManager.IncreaseCommandGeneration();
                    }
                }
            }

            if (context.WasRolledBack)
            {
                innerDescription += " [Rolled Back]";
            }

            // Memory data is appended only for base commands and at most once per
            // TimeBetweenMemoryFootprintCaptures.
            if (!context.IsNested && DateTime.Now - lastMemoryFootprintCapture > TimeBetweenMemoryFootprintCaptures)
            {
                innerDescription += " " + SystemInformation.GetMemoryInformation();
                lastMemoryFootprintCapture = DateTime.Now;
            }

            CommandsTraceSwitch.EndOperation($"End {innerDescription}");
            logger.LogOperation("End Command  ", innerDescription);

            // A repeat reuses the context, description and callbacks, and each pass goes through
            // before-start, start, end and refresh again.
            return result?.Repeat == true ? SafeExecute(description, command, context, onBeforeViewRefresh, releaseCurrentCommandContext) : result;
        }

        #endregion

        #region Access

        /// <summary>
        /// Builds the item before customization. A shortcut-key item carries the fixed name
        /// "ShortcutKey" and only telemetry, enabled, custom and visible data. A menu item also
        /// gets icon, shortcut, text, order, parent text and icon, and the toolbar setting, and its
        /// text must be non-empty.
        /// </summary>
        private static InteractionItem GetDefaultInteractionItem(ICommand command, ICommandTarget target, IPresenter targetPresenter,
            InteractionType interactionType, bool forShortcutKey)
        {
            InteractionItem result;
            if (forShortcutKey)
            {
                result = new InteractionItem(interactionType, "ShortcutKey")
                {
                    TelemetryLabel = command.GetType().Name,
                    IsEnabled = command.CanExecute(target, targetPresenter),
                    HasCustomCommand = command.IsCustomCommand,
                    IsVisible = command.IsVisible
                };
            }
            else
            {
                var displayName = command.GetType().Name;
                result = new InteractionItem(interactionType, displayName)
                {
                    Icon = command.GetIcon(target, targetPresenter),
                    ShortcutKey = command.GetCurrentPlatformShortcutKey(target, targetPresenter),
                    IsEnabled = command.CanExecute(target, targetPresenter),
                    Text = command.GetDisplayName(target, targetPresenter).AndCheckNotEmpty(),
                    Order = command.Order,
                    ParentItemText = command.GetParentDisplayName(target, targetPresenter),
                    ParentItemIcon = command.GetParentIcon(target, targetPresenter),
                    HasCustomCommand = command.IsCustomCommand,
                    IsVisible = command.IsVisible,
                    OnlyShowIconInToolbar = command.GetOnlyShowIconInToolbar(target, targetPresenter)
                };
            }

            // Only set the Action to none disabled commands (MUCH faster)
            if (result.IsEnabled)
            {
                // Target, Action and a second read of IsVisible are set only for enabled items, so
                // a disabled item keeps a null Action.
                result.IsVisible = command.IsVisible;
                result.Target = target;
                // Items shown inside a modal dialog run the command through Runtime.SafeExecute
                // with ExceptionType.ModalDialog and the target presenter's aggregator context;
                // other items call Execute directly.
                if ((interactionType & InteractionType.NestedInModalDialog) != 0)
                {
                    result.Action = () => Runtime.SafeExecute(ExceptionType.ModalDialog, () => command.Execute(target, targetPresenter), targetPresenter.Aggregator.GetPresenterContext());
                }
                else
                {
                    result.Action = () => command.Execute(target, targetPresenter);
                }
            }

            return result;
        }

        /// <summary>
        /// Customization runs after the default item is built, and its exceptions are routed
        /// through Runtime.SafeExecute with ExceptionType.Command.
        /// </summary>
        public static InteractionItem GetInteractionItem(ICommand command, ICommandTarget target, IPresenter targetPresenter, InteractionType interactionType, bool forShortcutKey)
        {
            var interactionItem = GetDefaultInteractionItem(command, target, targetPresenter, interactionType, forShortcutKey);
            // Custom commands on new-runtime eSpaces show text and icon together unless the item
            // is icon-only in the toolbar.
            if (command.IsCustomCommand && target.OwnerESpace.IsNewRuntime && !interactionItem.OnlyShowIconInToolbar)
            {
                interactionItem.AlwaysShowBothTextAndIcon = true;
            }

            Runtime.SafeExecute(ExceptionType.Command, () =>
            {
                command.CustomizeInteractionItem(interactionItem, target, targetPresenter, interactionType);
            }, targetPresenter?.GetPresenterContext());

            return interactionItem;
        }

        /// <summary>
        /// Access requires both AppliesTo and CanExecute. On denial the method returns false, or
        /// throws InvalidOperationException naming the command, target and presenter types, with
        /// "null" for any that is missing.
        /// </summary>
        internal static bool CheckAccess(ICommand command, ICommandTarget target, IPresenter targetPresenter, bool throwExceptionOnAccessDenied)
        {
            if (!command.AppliesTo(target, targetPresenter) ||
                !command.CanExecute(target, targetPresenter))
            {
                if (throwExceptionOnAccessDenied)
                {
                    throw new InvalidOperationException($"The command is not allowed to be executed ({command?.GetType().FullName ?? "null"}|{target?.GetType().FullName ?? "null"}|{targetPresenter?.GetType().FullName ?? "null"})");
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Only a non-null presenter can say no. A read-only presenter rejects commands without
        /// MayApplyToReadOnlyPresenters, and a merge context rejects commands not available in
        /// merge.
        /// </summary>
        internal static bool MayApplyTo(ICommand command, ICommandTarget target, IPresenter targetPresenter)
        {
            // When the window is ReadOnly or merging, we disable all non-read-only commands
            if (targetPresenter != null && ((targetPresenter.ReadOnlyMode && !command.MayApplyToReadOnlyPresenters) || (targetPresenter.MergeContext.IsMerge() && !command.IsAvailableInMerge)))
            {
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Reads the context map under the lock; GetCommandExecutionContext below reads it without
        /// one.
        /// </summary>
        internal static CommandExecutionContext GetCurrentContext(IBaseTopLevelPresenter topLevelPresenter)
        {
            lock (typeof(Command))
            {
                return ConcurrencyManager.GetCurrentCommandExecutionContext(topLevelPresenter);
            }
        }

        /// <summary>
        /// Clears both event handler lists, the rollback wrapper and every registered context. The
        /// other hooks and the command registry keep their values.
        /// </summary>
        internal static void ResetForUnitTests()
        {
            lock (typeof(Command))
            {
                commandComplete = null;
                beforeCommandStart = null;
                RollbackWrapper = null;
                ConcurrencyManager.ResetForUnitTests();
            }
        }

        /// <summary>
        /// Uses the same monitor as the lock statements, so every call must be paired with
        /// ExitCriticalSection on the same thread.
        /// </summary>
        public static void EnterCriticalSection(string operationName)
        {
            Monitor.Enter(typeof(Command));
            CommandLogger.Log(LogLevel.Information, $"Enter - Command Lock ({operationName})");
        }

        /// <summary>
        /// Monitor.Exit throws SynchronizationLockException when the thread does not hold the
        /// monitor, so this is valid only inside a lock or after EnterCriticalSection.
        /// </summary>
        public static void ExitCriticalSection(string operationName)
        {
            CommandLogger.Log(LogLevel.Information, $"Exit - Command Lock ({operationName})");
            Monitor.Exit(typeof(Command));
        }

        /// <summary>
        /// Records a task id on the running context, so the old scheme's wait loop lets commands
        /// from that task run nested in it instead of waiting. Returns false when no command is
        /// running on the presenter, and TryAdd leaves an id that is already recorded unchanged.
        /// </summary>
        public static bool AllowTaskToExecuteInCurrentCommand(IBaseTopLevelPresenter topLevelPresenter, int taskId)
        {
            lock (typeof(Command))
            {
                var currentContext = ConcurrencyManager.GetCurrentCommandExecutionContext(topLevelPresenter);
                if (currentContext is not {IsInsideCommand: true})
                {
                    return false;
                }

                currentContext.AllowedTasks.TryAdd(taskId, true);
                return true;
            }
        }

        /// <summary>
        /// Uses the id of the task running this code; outside any task there is no id, and the
        /// result is false.
        /// </summary>
        public static bool AllowTaskToExecuteInCurrentCommand(IBaseTopLevelPresenter topLevelPresenter)
        {
            if (!Task.CurrentId.HasValue)
            {
                return false;
            }

            return AllowTaskToExecuteInCurrentCommand(topLevelPresenter, Task.CurrentId.Value);
        }

        #region ConcurrencyManager

        internal static CommandExecutionContext GetCommandExecutionContext(IBaseTopLevelPresenter topLevelPresenter)
        {
            return ConcurrencyManager.GetCurrentCommandExecutionContext(topLevelPresenter);
        }

        /// <summary>
        /// Maps each source top-level presenter to the context running on it. A nested command
        /// replaces its parent's entry and puts the parent back when it ends.
        /// </summary>
        private static class ConcurrencyManager
        {
            private static Dictionary<IBaseTopLevelPresenter, CommandExecutionContext> currentCommandExecutionContexts = new Dictionary<IBaseTopLevelPresenter, CommandExecutionContext>();

            private static readonly TimeSpan ProcessPendingEventsInUIThreadInterval = TimeSpan.FromMilliseconds(100);

            /// <summary>
            /// Returns null when the presenter has no running command, and takes no lock itself.
            /// </summary>
            [DebuggerNonUserCode]
            public static CommandExecutionContext GetCurrentCommandExecutionContext(IBaseTopLevelPresenter topLevelPresenter) =>
                currentCommandExecutionContexts.GetValueOrDefault(topLevelPresenter);

            public static void ResetForUnitTests()
            {
                lock (typeof(Command))
                {
                    currentCommandExecutionContexts.Clear();
                }
            }

            /// <summary>
            /// Runs a command for the source presenter, nested under a command already running
            /// there when one is allowed. It returns the command's result after running the
            /// result's ActionToInvokeAfterCommandEnds.
            /// </summary>
            public static CommandResult ExecuteSerialized(
                PresenterContext presenterContext,
                bool commandIsReadOnly,
                string description,
                Func<CommandResult> command,
                Guid commandRepeatId,
                bool skipGlobalStateCheck = false,
                bool skipViewRefresh = false)
            {
                CommandResult result;
                // Old scheme: a thread whose presenter is busy with another thread's command waits
                // on the monitor until that base context ends and PulseAll wakes it.
                if (!FeaturesProvider.Values.NewModelConcurrencyMechanism)
                {
                    lock (typeof(Command))
                    {
                        var originatorThreadId = Thread.CurrentThread.ManagedThreadId;
                        CommandExecutionContext currentContext;
                        while (true)
                        {
                            currentContext = GetCurrentCommandExecutionContext(presenterContext.SourceTopLevelPresenter);
                            // A call from the thread that started the running command is
                            // re-entrant and becomes nested.
                            if (currentContext == null || currentContext.OriginatorThreadId == originatorThreadId)
                            {
                                // No current command, or originated by the same thread, don't wait
                                break;
                            }

                            // A task registered through AllowTaskToExecuteInCurrentCommand enters
                            // as nested even when it runs on another thread.
                            if (Task.CurrentId is { } currentTaskId && currentContext.AllowedTasks.TryGetValue(currentTaskId, out _))
                            {
                                // Current task is allowed to execute in this context
                                break;
                            }

                            var processPendingEventsInUIThreadLocalCopy = processPendingEventsInUIThread;
                            // The UI thread waits in 100 ms slices. Monitor.Wait returns false
                            // when a slice times out, and the event pump then runs, so the
                            // interface keeps processing events. Other threads wait until pulsed.
                            if (CheckExecutingInUIThread() && processPendingEventsInUIThreadLocalCopy != null)
                            {
                                const bool stopWaitingForPendingEvents = true;
                                if (checkUIThreadExecutingContinuationFrom?.Invoke(currentContext.OriginatorThreadId) == stopWaitingForPendingEvents)
                                {
                                    break;
                                }

                                if (!Monitor.Wait(typeof(Command), ProcessPendingEventsInUIThreadInterval))
                                {
                                    processPendingEventsInUIThreadLocalCopy();
                                }
                            }
                            else
                            {
                                Monitor.Wait(typeof(Command));
                            }
                        }

                        // A nested command may not span two top-level presenters, nor nest in a
                        // command that does. When no command runs on the source but the target
                        // differs, the target must not have a running command either.
                        if (currentContext != null)
                        {
                            presenterContext.TargetTopLevelPresenter.MustBeEqualTo(presenterContext.SourceTopLevelPresenter);
                            currentContext.PresenterContext.TargetTopLevelPresenter.MustBeEqualTo(currentContext.PresenterContext.SourceTopLevelPresenter);
                        }
                        else if (presenterContext.TargetTopLevelPresenter != presenterContext.SourceTopLevelPresenter)
                        {
                            GetCurrentCommandExecutionContext(presenterContext.TargetTopLevelPresenter).MustNotBeSet();
                        }

                        var context = new CommandExecutionContext(originatorThreadId, currentContext, presenterContext, commandIsReadOnly, commandRepeatId, skipGlobalStateCheck, skipViewRefresh, null);
                        try
                        {
                            // Dictionary.Add throws on an existing key, so a second base context
                            // cannot be registered for the same presenter; a nested context
                            // overwrites the entry instead.
                            if (context.Parent == null)
                            {
                                currentCommandExecutionContexts.Add(context.PresenterContext.SourceTopLevelPresenter, context);
                            }
                            else
                            {
                                currentCommandExecutionContexts[context.PresenterContext.SourceTopLevelPresenter] = context;
                            }

                            result = SafeExecute(description, command, context);
                        }
                        finally
                        {
                            // Checks that the entry still points at this context; a mismatch is
                            // reported through Runtime.SafeExecute with
                            // ExceptionType.EspaceWriteLocksLeftOpen.
                            Runtime.SafeExecute(ExceptionType.EspaceWriteLocksLeftOpen, () => GetCurrentCommandExecutionContext(presenterContext.SourceTopLevelPresenter).MustBeEqualTo(context), presenterContext);

                            // Replace this presenter with the previous context in the list or remove it if this was a base context
                            if (context.Parent == null)
                            {
                                currentCommandExecutionContexts.Remove(context.PresenterContext.SourceTopLevelPresenter);
                            }
                            else
                            {
                                currentCommandExecutionContexts[context.PresenterContext.SourceTopLevelPresenter] = context.Parent;
                            }

                            // Only the end of a base context frees the presenter, so only then are
                            // waiting threads woken.
                            if (context.Parent == null)
                            {
                                Monitor.PulseAll(typeof(Command));
                            }
                        }
                    }
                }
                else
                {
                    // New scheme: eSpace locks are taken before the Command monitor, and there is
                    // no wait loop. Read-only commands hold upgradeable read locks and writable
                    // ones hold write locks. downgradeWasCalled records whether the write locks
                    // were swapped for upgradeable reads before view refresh, so ExitESpaceLock
                    // releases the kind actually held.
                    bool downgradeWasCalled = false;

                    void OnESpaceLoaded(ESpace eSpace)
                    {
                        if (commandIsReadOnly)
                        {
                            eSpace.EnterUpgradeableReadLock();
                        }
                        else
                        {
                            eSpace.EnterWriteLock();
                        }
                    }

                    void ExitESpaceLock(ESpace eSpace)
                    {
                        if (commandIsReadOnly)
                        {
                            eSpace.ExitUpgradeableReadLock();
                        }
                        else
                        {
                            if (downgradeWasCalled)
                            {
                                eSpace.ExitUpgradeableReadLock();
                            }
                            else
                            {
                                eSpace.ExitWriteLock();
                            }
                        }
                    }

                    // Subscribing before the loaded eSpaces are locked means an eSpace loaded
                    // during the command is locked too, and the final ApplyToLoadedESpaces pass
                    // releases it.
                    presenterContext.ESpaceLoaded += OnESpaceLoaded;
                    try
                    {
                        // releasedCommandContext makes sure the context is unregistered once,
                        // either by the callback UndoManager receives or by the finally block.
                        // exitedLocksOnESpaces keeps the catch block from releasing the locks a
                        // second time.
                        var releasedCommandContext = false;
                        var exitedLocksOnESpaces = false;
                        presenterContext.ApplyToLoadedESpaces(OnESpaceLoaded);
                        try
                        {
                            lock (typeof(Command))
                            {
                                var originatorThreadId = Thread.CurrentThread.ManagedThreadId;
                                // Unlike the old scheme, nothing waits for a command from another
                                // thread here; any existing context simply becomes the parent.
                                var currentContext = GetCurrentCommandExecutionContext(presenterContext.SourceTopLevelPresenter);
                                if (currentContext != null)
                                {
                                    presenterContext.TargetTopLevelPresenter.MustBeEqualTo(presenterContext.SourceTopLevelPresenter);
                                    currentContext.PresenterContext.TargetTopLevelPresenter.MustBeEqualTo(currentContext.PresenterContext.SourceTopLevelPresenter);
                                }
                                else if (presenterContext.TargetTopLevelPresenter != presenterContext.SourceTopLevelPresenter)
                                {
                                    GetCurrentCommandExecutionContext(presenterContext.TargetTopLevelPresenter).MustNotBeSet();
                                }

                                var context = new CommandExecutionContext(originatorThreadId, currentContext, presenterContext, commandIsReadOnly, commandRepeatId, skipGlobalStateCheck, skipViewRefresh, description);
                                try
                                {
                                    if (context.Parent == null)
                                    {
                                        currentCommandExecutionContexts.Add(context.PresenterContext.SourceTopLevelPresenter, context);
                                    }
                                    else
                                    {
                                        currentCommandExecutionContexts[context.PresenterContext.SourceTopLevelPresenter] = context;
                                    }

                                    // The first callback runs before the CommandComplete handlers
                                    // and downgrades each write lock by entering the upgradeable
                                    // read lock before exiting the write lock. The second callback
                                    // unregisters the context from inside InnerEndCommand.
                                    result = SafeExecute(description, command, context, () =>
                                    {
                                        if (!commandIsReadOnly)
                                        {
                                            downgradeWasCalled = true;
                                            presenterContext.ApplyToLoadedESpaces(eSpace =>
                                            {
                                                eSpace.EnterUpgradeableReadLock();
                                                eSpace.ExitWriteLock();
                                            });
                                        }
                                    },
                                    () =>
                                    {
                                        releasedCommandContext = true;

                                        Runtime.SafeExecute(ExceptionType.EspaceWriteLocksLeftOpen, () => GetCurrentCommandExecutionContext(presenterContext.SourceTopLevelPresenter).MustBeEqualTo(context, "Concurrency Mechanism issue"), presenterContext);

                                        // Replace this presenter with the previous context in the list or remove it if this was a base context
                                        if (context.Parent == null)
                                        {
                                            currentCommandExecutionContexts.Remove(context.PresenterContext.SourceTopLevelPresenter);
                                        }
                                        else
                                        {
                                            currentCommandExecutionContexts[context.PresenterContext.SourceTopLevelPresenter] = context.Parent;
                                        }
                                    });
                                }
                                finally
                                {
                                    // Covers passes where UndoManager never called the release
                                    // callback, such as a nested command, a rolled-back one, or
                                    // one that threw.
                                    if (!releasedCommandContext)
                                    {
                                        releasedCommandContext = true;

                                        Runtime.SafeExecute(ExceptionType.EspaceWriteLocksLeftOpen, () => GetCurrentCommandExecutionContext(presenterContext.SourceTopLevelPresenter).MustBeEqualTo(context, "Concurrency Mechanism issue"), presenterContext);

                                        // Replace this presenter with the previous context in the list or remove it if this was a base context
                                        if (context.Parent == null)
                                        {
                                            currentCommandExecutionContexts.Remove(context.PresenterContext.SourceTopLevelPresenter);
                                        }
                                        else
                                        {
                                            currentCommandExecutionContexts[context.PresenterContext.SourceTopLevelPresenter] = context.Parent;
                                        }
                                    }

                                    // The locks are released while the Command monitor is still
                                    // held, before waiting threads are pulsed.
                                    presenterContext.ApplyToLoadedESpaces(ExitESpaceLock);

                                    exitedLocksOnESpaces = true;
                                    // Waiting threads are woken only when a base context ends.
                                    if (context.Parent == null)
                                    {
                                        Monitor.PulseAll(typeof(Command));
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // Releases the locks when a failure happened before the finally block
                            // released them, then rethrows the original exception.
                            if (!exitedLocksOnESpaces)
                            {
                                presenterContext.ApplyToLoadedESpaces(ExitESpaceLock);
                            }

                            throw;
                        }

                        try
                        {
                            // Runs outside the Command monitor and after every eSpace lock is
                            // released. An AbortCommandException thrown here becomes a result
                            // through TryHandleAbortCommandException; other exceptions are
                            // rethrown.
                            result?.ActionToInvokeAfterCommandEnds?.Invoke();
                        }
                        catch (Exception ex)
                        {
                            return TryHandleAbortCommandException(ex, presenterContext) ?? result;
                        }
                        return result;
                    }
                    finally
                    {
                        presenterContext.ESpaceLoaded -= OnESpaceLoaded;
                    }
                }

                // Same after-command handling for the old scheme, also run after the monitor is
                // released.
                try
                {
                    result?.ActionToInvokeAfterCommandEnds?.Invoke();
                }
                catch (Exception ex)
                {
                    return TryHandleAbortCommandException(ex, presenterContext) ?? result;
                }
                return result;
            }

            /// <summary>
            /// Try to handle the exception by handle the commandResult.
            /// Only try to handle if it's a <see cref="AbortCommandException"/>.
            /// </summary>
            /// <exception cref="Exception">The exception recived.</exception>
            private static CommandResult TryHandleAbortCommandException(Exception exception, PresenterContext presenterContext)
            {
                // Non-abort exceptions are rethrown. With the
                // ConcurrencyManager_HandleAbortCommandException feature off, this returns null,
                // and the caller returns the command's own result. Otherwise a feedback message is
                // shown when no command is running on the target presenter, and the abort's
                // CommandResult is returned; the caller falls back to its own result if that is
                // null.
                var abortCommandException = exception.GetFirstExceptionOfType<AbortCommandException>();
                if (abortCommandException == null)
                {
                    throw exception;
                }

                if (!FeaturesProvider.Values.ConcurrencyManager_HandleAbortCommandException)
                {
                    return null;
                }

                var aggregator = presenterContext.TargetTopLevelPresenter;

                // If not is inside a command and has a feed back message, show the message.
                if (!IsInsideCommand(aggregator) && abortCommandException.CommandResult?.FeedbackMessage != null)
                {
                    Runtime.Instance.ShowMessage(aggregator, abortCommandException.CommandResult?.FeedbackMessage);
                }

                return abortCommandException.CommandResult;
            }
        }

        #endregion

        /// <summary>
        /// When a command is running on the aggregator, renames it and runs the action inside it
        /// with the Command lock held. Otherwise it returns false with a null result and does not
        /// run the action. A null action gives a null result.
        /// </summary>
        private static bool TryExecuteIfInsideCommand(IBaseTopLevelPresenter aggregator, string description, Func<CommandResult> action, out CommandResult result)
        {
            lock (typeof(Command))
            {
                var context = ConcurrencyManager.GetCurrentCommandExecutionContext(aggregator);
                if (context is not { IsInsideCommand: true })
                {
                    result = null;
                    return false;
                }
                description.MustNotBeEmpty();
                UndoManager.SetCurrentCommandDescription(aggregator, description.ToCommandDescription());
                result = action?.Invoke();
                return true;
            }
        }

        /// <summary>
        /// Presenters that are not aggregators yield an empty sequence. The Where query is lazy, so
        /// IsLoaded is checked each time the result is enumerated.
        /// </summary>
        private static IEnumerable<ESpace> GetLoadedESpaces(IBaseTopLevelPresenter aggregator)
        {
            return (aggregator as IBaseAggregatorPresenter)?.OpenedESpaces.Where(e => e.IsLoaded) ?? Enumerable.Empty<ESpace>();
        }

        /// <summary>
        /// With the feature on and a wrapper set, the monitor is released while the wrapper runs
        /// and is held only around the rollback action itself. It is retaken in finally so the
        /// caller's hold is restored. Otherwise the rollback runs directly under the monitor the
        /// caller already holds.
        /// </summary>
        private static void ExecuteRollback(CommandExecutionContext context, Action rollbackAction)
        {
            var rollbackWrapper = RollbackWrapper;
            if (FeaturesProvider.Values.WrapEditCommandsInDelayedVerySlowOperations && rollbackWrapper is not null)
            {
                ExitCriticalSection(nameof(ExecuteRollback));
                try
                {
                    rollbackWrapper(context?.PresenterContext?.SourceTopLevelPresenter, () =>
                    {
                        EnterCriticalSection(nameof(ExecuteRollback));
                        try
                        {
                            rollbackAction();
                        }
                        finally
                        {
                            ExitCriticalSection(nameof(ExecuteRollback));
                        }
                    });
                }
                finally
                {
                    EnterCriticalSection(nameof(ExecuteRollback));
                }
            }
            else
            {
                rollbackAction();
            }
        }
    }
}

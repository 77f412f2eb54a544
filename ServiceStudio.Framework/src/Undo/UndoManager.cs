/*
 * Keeps per-presenter undo and redo history and the command currently open for each presenter,
 * with many entry points locking typeof(Command) around these shared tables. OnStartedCommand
 * either reopens the last ended command when the same input repeats soon enough or creates a new
 * CommandData. Model changes then arrive through Add, OnNew and OnDelete and go to the open
 * command whose presenter has the owning eSpace opened. OnEndedCommand discards empty commands and
 * otherwise pushes the command onto the presenter's undo list and parks it as pending close until
 * the next start, undo or clear. Undo and Redo move commands between the newest-first undo lists
 * and one shared redo list, replay them under eSpace write locks, then verify the eSpaces and
 * check their consistency.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Diagnostics.CodeAnalysis;
using ServiceStudio.Commands;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Common;
using ServiceStudio.Common.Observability;
using ServiceStudio.CrashAPI;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using BridaNia.RuntimeCommon;
using BridaNia.Model.Presenter;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;
using DoNotObfuscateAttribute = BridaNia.RuntimeCommon.ObfuscationProperties.DoNotObfuscateAttribute;
using DebugExtensions = BridaNia.RuntimeCommon.DebugExtensions;


namespace ServiceStudio.Undo
{
    public static partial class UndoManager
    {
        /// <summary>
        /// Thrown by OnNew, OnDelete and both Add overloads when no open command has the owning
        /// eSpace opened in its presenter.
        /// </summary>
        internal const string NoCommandIsOpenMessage = "No command is open. The model cannot be changed outside the scope of a command!";

        /// <summary>
        /// Backing delegate for CommandComplete; InnerEnd invokes it with the presenter id, command
        /// id and duration after each command ends.
        /// </summary>
        private static Action<string, Guid, TimeSpan> commandComplete;

        /// <summary>
        /// Read and written here only through WasRolledback under the typeof(Command) lock.
        /// </summary>
        private static bool wasRolledback;

        public static event Action<string, Guid, TimeSpan> CommandComplete
        {
            add
            {
                // Handlers are added and removed under the same lock the rest of the manager uses.
                lock (typeof (Command))
                {
                    commandComplete += value;
                }
            }
            remove
            {
                lock (typeof(Command))
                {
                    commandComplete -= value;
                }
            }
        }

        public static bool IsLatestSaveState(IBaseTopLevelPresenter aggregator)
        {
            // TryGetValue leaves 0 for a presenter with no entry, so it counts as saved. Example:
            // after a reset to 0, two commands end (2), undoing both gives 0 and true, and undoing
            // one more gives -1 and false.
            OperationsCountAfterSave.TryGetValue(aggregator, out var operationsCountAfterLastSave);
            return operationsCountAfterLastSave == 0;
        }

        /// <summary>
        /// Resets operations count after save for the provided aggregator.
        /// </summary>
        /// <param name="aggregator">The aggregator for which to reset operations count.</param>
        public static void ResetOperationsCount(IBaseTopLevelPresenter aggregator)
        {
            // Keeps the undo list, so undoing past this point drives the count below zero.
            OperationsCountAfterSave[aggregator] = 0;
        }

        private static IEnumerable<ESpace> GetOpenedESpaces(IBaseTopLevelPresenter baseTopLevelPresenter)
        {
            // Presenters that are not IBaseAggregatorPresenter contribute no eSpaces, so Verify,
            // CheckGlobalState and the per-eSpace command lookups pass over them.
            return (baseTopLevelPresenter as IBaseAggregatorPresenter)?.OpenedESpaces ?? Enumerable.Empty<ESpace>();
        }

        [DebuggerNonUserCode]
        internal static void Log(Func<string> description)
        {
            // The message delegate runs only when the switch is on, so no string is built
            // otherwise.
            if (UndoTraceSwitch.IsOn())
            {
                UndoTraceSwitch.WriteLine( description() );
            }
        }

        [DebuggerNonUserCode]
        private static void LogMajorStep(string aggregatorId, string title, string description)
        {
            // An empty description drops the colon. Example: aggregator id A, title "Ended
            // Command" and description "Rename" give "[A]Ended Command: Rename".
            if ( StringUtils.IsEmpty(description) )
            {
                UndoTraceSwitch.WriteLine( "[" + aggregatorId + "]" + title );
                return;
            }
            UndoTraceSwitch.WriteLine( "[" + aggregatorId + "]" + title + ": " + description );
            
       }

        /// <summary>
        /// Switch named Undo; EnableTraceSwitch raises it to verbose.
        /// </summary>
        private static readonly TraceSwitch UndoTraceSwitch = new OSTraceSwitch("Undo", string.Empty);

        private const string LOGGER_ID = "475f3c70-4894-52b5-b378-de37ab14ecb2";
        /// <summary>
        /// Used here only by CanUndo to trace why an undo is refused.
        /// </summary>
        private static readonly Logger UndoManagerLogger = new Logger(LOGGER_ID, Runtime.Instance);

        /// <summary>
        /// Each presenter's finished commands, newest first because AddToUndoCommands uses
        /// AddFirst; each list is created with MaximumUndoStackSize.
        /// </summary>
        static readonly Dictionary<IBaseTopLevelPresenter, MRUList<CommandData>> commandsToUndo = new Dictionary<IBaseTopLevelPresenter, MRUList<CommandData>>();

        /// <summary>
        /// One list shared by all presenters and filtered by Aggregator reference; Undo appends
        /// each undone command, so a presenter's last entry is the next one Redo replays.
        /// </summary>
        static readonly C5.HashedLinkedList<CommandData> commandsToRedo = new C5.HashedLinkedList<CommandData>();

        /// <summary>
        /// Text of the last ended or rolled-back command, quoted in the rollback error when no
        /// command is found.
        /// </summary>
        private static string lastEndedCommandInfo = "";

        /// <summary>
        /// At most one open command per presenter: OnStartedCommand throws if one exists, and
        /// InnerEnd and InnerRollback remove it.
        /// </summary>
        static readonly Dictionary<IBaseTopLevelPresenter, CommandData> currentCommands = new Dictionary<IBaseTopLevelPresenter, CommandData>();

        /// <summary>
        /// Net number of commands added to a presenter's undo list since its last reset: +1 in
        /// AddToUndoCommands, -1 for each undone and each reopened command.
        /// </summary>
        private static readonly Dictionary<IBaseTopLevelPresenter, int> OperationsCountAfterSave = new Dictionary<IBaseTopLevelPresenter, int>();
        
        /// <summary>
        /// The last non-empty ended command of each presenter, which TryReopen can still join until
        /// ClosePreviousCommand, InnerRollback or ClearHistory removes it.
        /// </summary>
        static readonly Dictionary<IBaseTopLevelPresenter, CommandData> commandsPendingClose = new Dictionary<IBaseTopLevelPresenter, CommandData>();

        /// <summary>
        /// Bumped at every command start, sub command start and end, undo and redo;
        /// ResetForUnitTests sets it back to 0.
        /// </summary>
        static long currentCommandGeneration = 0;

        /// <summary>
        /// True while Undo, Redo or a rollback replays operations; OnNew and OnDelete return early
        /// then, so the replay records nothing into a command.
        /// </summary>
        static bool insideUndoOrRedo = false;

        public static long CurrentCommandGeneration
        {
            get
            {
                lock (typeof(Command))
                {
                    return currentCommandGeneration;
                }
            }
        }

        static internal string GetCurrentCommandDescription(IBaseTopLevelPresenter aggregator)
        {
            // The indexer throws KeyNotFoundException when the presenter has no open command.
            return currentCommands[aggregator].Description;
        }

        static internal void SetCurrentCommandDescription(IBaseTopLevelPresenter aggregator, string description)
        {
            currentCommands[aggregator].SetDescription(description);
        }

        static internal void ResetCurrentCommandBeginState(IBaseTopLevelPresenter sourceAggregator, IBaseTopLevelPresenter targetAggregator)
        {
            // Captures the begin state again for both presenters, once when they are the same.
            currentCommands[sourceAggregator].StoreBeginState();
            if (!ReferenceEquals(sourceAggregator, targetAggregator))
            {
                currentCommands[targetAggregator].StoreBeginState();
            }
        }

        [DebuggerNonUserCode]
        internal static void IncreaseCommandGeneration()
        {
            currentCommandGeneration++;
        }

        public static bool InsideUndoOrRedo
        {
            get
            {
                lock (typeof(Command))
                {
                    return insideUndoOrRedo;
                }
            }
        }

        public static bool WasRolledback
        {
            get
            {
                lock (typeof(Command))
                {
                    return wasRolledback;
                }
            }
            set
            {
                lock (typeof(Command))
                {
                    wasRolledback = value;
                }
            }
        }

        /// <summary>
        /// Checks each loaded eSpace opened in the presenter and throws InvalidGlobalStateException
        /// with a CheckGlobalStateErrors code on the first inconsistency. Checks run in a fixed
        /// order, so an eSpace with outdated cache properties reports that code even if it would
        /// fail later checks too.
        /// </summary>
        [DoNotObfuscate]
        internal static void CheckGlobalState(IBaseTopLevelPresenter aggregator)
        {
            // Materialized so the catch block can attach the full list to any failure.
            var openedESpaces = GetOpenedESpaces(aggregator).Where(e => e.IsLoaded).ToList();
            // Tracks the eSpace in progress for the error report; null if the failure comes before
            // the first one.
            ESpace eSpaceBeingChecked = null;

            try
            {
                foreach (var eSpace in openedESpaces)
                {
                    eSpaceBeingChecked = eSpace;
                    if (eSpace.HasOutdatedCacheProperties)
                    {
                        var objectsWithOutdatedCachePropertiesKeys = eSpace.ObjectsWithOutdatedCacheProperties.Select(o => o.Key.ToString()).StrCat(", ");
                        throw new InvalidGlobalStateException((int)CheckGlobalStateErrors.ESpaceHasOutdatedCacheProperty, $"eSpace has outdated cache properties: ({objectsWithOutdatedCachePropertiesKeys})");
                    }
                    if (eSpace.HasNonUserStateExpressionsWithPendingRebind)
                    {
                        var expressionsPendingRebindKeys = eSpace.ExpressionsPendingRebind.Select( e => e.Key.ToString() ).StrCat(", ");
                        throw new InvalidGlobalStateException((int)CheckGlobalStateErrors.ESpaceHasExpressionWithPendingRebind, $"eSpace has expressions with pending rebind: ({expressionsPendingRebindKeys})");
                    }
                    // The per-entry verify cache scan runs only in debug mode or with a debugger
                    // attached, and not while profiling; otherwise only the eSpace-level
                    // VerifyCache flag is checked.
                    if ( ( Runtime.Instance.DebugMode || System.Diagnostics.Debugger.IsAttached ) && !ProfileMode.IsActive )
                    {
                        // The eSpace lock is held for the scan and released in finally, also when
                        // an unverified entry throws.
                        eSpace.EnterLockESpace();
                        try
                        {
                            // The loop body throws, so only the first unverified entry is
                            // reported, with its object key attached.
                            foreach (var vc in eSpace.AllVerifyCaches.Where(vc => !vc.IsVerified))
                            {
                                throw new InvalidGlobalStateException((int)CheckGlobalStateErrors.ESpaceHasVerifyCacheEntryNotVerified,
                                                                      "Verify cache entry not verified")
                                    .AddExtraInfo("CheckGlobalState.VerifyCache", vc.ObjectKey);
                            }
                        }
                        finally
                        {
                            eSpace.ExitLockESpace();
                        }
                    }
                    else if ( !eSpace.VerifyCache.IsVerified )
                    {
                        throw new InvalidGlobalStateException((int)CheckGlobalStateErrors.ESpaceHasVerifyCacheNotVerified, "eSpace verify cache is not verified");
                    }
                    // Duplicates are judged by UniqueId.
                    if ( eSpace.AnonymousStructures.Select(anonStruct => anonStruct.UniqueId).HasDuplicates() )
                    {
                        throw new InvalidGlobalStateException((int)CheckGlobalStateErrors.ESpaceHasDuplicateAnonymousStructures, "eSpace has duplicate Anonymous Structures");
                    }
                    if ( eSpace.AnonymousStructures.Any(rj => rj.CanBeDeleted) )
                    {
                        throw new InvalidGlobalStateException((int)CheckGlobalStateErrors.ESpaceHasUnusedAnonymousStructures, "eSpace has unused Anonymous Structures");
                    }

                    // Listed once and reused by both checks; the singleton check runs first, so by
                    // the second check every SingletonAnonymousStructure is known to be non-null.
                    var namedRecordsWithNeedsCompoundTypes = eSpace.AllNamedRecords.Where(r => r.NeedsCompoundTypes).ToList();
                    if ( namedRecordsWithNeedsCompoundTypes.Any(r => r.SingletonAnonymousStructure == null) )
                    {
                        throw new InvalidGlobalStateException((int)CheckGlobalStateErrors.ESpaceHasMissingAnonymousStructures, "eSpace has missing Anonymous Structures");
                    }
                    if ( namedRecordsWithNeedsCompoundTypes.Any(r => r.SingletonAnonymousStructure!.ListType == null) )
                    {
                        throw new InvalidGlobalStateException((int)CheckGlobalStateErrors.ESpaceHasMissingAnonymousStructureLists, "eSpace has missing Anonymous Structure lists");
                    }
                }
            }
            catch ( Exception e )
            {
                // Every exception, not only InvalidGlobalStateException, leaves with the eSpace
                // list and the current eSpace attached; throw keeps the original stack.
                e.AddExtraInfo("CheckGlobalState.ESpaces", openedESpaces);
                e.AddExtraInfo("CheckGlobalState.ESpaceBeingProcessed", eSpaceBeingChecked);
                throw;
            }
        }

        internal static void Verify(IBaseTopLevelPresenter aggregator)
        {
            // Re-verifies each loaded eSpace; Undo and Redo call this before CheckGlobalState.
            foreach (var eSpace in GetOpenedESpaces(aggregator).Where(e => e.IsLoaded))
            {
                eSpace.Verify();
            }
        }

        /// <summary>
        /// Undoes the previous commands.
        /// </summary>
        /// <param name="count">How many commands to undo.</param>
        public static void Undo(IBaseTopLevelPresenter aggregator, [SuppressMessage("Microsoft.Reliability", "CA2000:DisposeObjectsBeforeLosingScope", MessageId = "0")] int count = 1)
        {
            // Keeps the redo list, so the undone commands can be redone.
            Undo(aggregator, count, false);
        }

        static void ClearUndoStack(IBaseTopLevelPresenter aggregator)
        {
            // Disposes every command on the presenter's undo list and drops the list; does nothing
            // when there is none.
            var commands = GetCommandsToUndo(aggregator);
            if(commands != null)
            {
                commands.Apply(c => c.Dispose());
                commandsToUndo.Remove(aggregator).AndCheckResult();   
            }
        }

        static void ClearRedoStack(IBaseTopLevelPresenter aggregator)
        {
            // Copied to an array first because the filtered view enumerates commandsToRedo, which
            // the removals change.
            GetCommandsToRedo(aggregator).ToArray().Apply(command =>
            {
                command.Dispose(); commandsToRedo.Remove(command).AndCheckResult();
            });
        }

        static void SendUndoTelemetry(string description, Guid targetCommandRepeatId)
        {
            SSTelemetry.Command.Undo(description, targetCommandRepeatId);
        }

        /// <summary>
        /// Undoes the previous commands.
        /// </summary>
        /// <param name="count">How many commands to undo.</param>
        /// <param name="clearRedoStack">Should the redo stack be cleared?</param>
        public static void Undo(IBaseTopLevelPresenter aggregator, int count, bool clearRedoStack)
        {

            // Flow: ask the undo handlers, then under the lock check, bump generation and change
            // trackers, and close the pending command. It then replays the newest count commands
            // in reverse, verifies and checks the eSpaces, and restores presenter state.
            var presenterContext = aggregator.GetPresenterContext();
            var logger = aggregator.GetGeneralLogger();
            logger.LogOperation("Begin Undo", count.ToString(), null);

            // Handlers run before the lock is taken; a refusal returns before the try, so no End
            // Undo entry is logged.
            if (!ShouldProceedWithUndo(aggregator, GetCommandsToUndo(aggregator), count))
            {
                return;
            }

            try
            {
                lock (typeof(Command))
                {
                    Runtime.SafeExecute(ExceptionType.UndoException, () =>
                    {
                        // Checked again inside the lock; an empty list or an open command that has
                        // not ended makes the undo throw.
                        if (!CanUndo(aggregator))
                        {
                            throw new InvalidOperationException("Undo not possible");
                        }

                        IncreaseCommandGeneration();

                        ESpace[] openedESpaces = GetOpenedESpaces(aggregator).ToArray();

                        foreach (ESpace eSpace in openedESpaces)
                        {
                            // Every opened eSpace gets its change tracker bumped once for the undo
                            // as a whole.
                            eSpace.IncreaseChangeTracker();
                        }
                    
                        // The pending command is closed before its effects are undone, which
                        // snapshots its remaining new objects for Redo and keeps TryReopen from
                        // joining onto it.
                        ClosePreviousCommand(aggregator);
                        if (clearRedoStack)
                        {
                            // With clearRedoStack, existing redo entries are dropped before the
                            // undo, and the commands undone below are disposed instead of becoming
                            // redoable.
                            ClearRedoStack(aggregator);
                        }

                        DebugExtensions.MustBeFalse(insideUndoOrRedo);
                        // All opened eSpaces are write-locked for the replay. On success the
                        // upgradeable read lock is taken before the write lock is released, so
                        // RestorePresenterState runs without another writer slipping in. The
                        // finally releases whichever lock is then held.
                        openedESpaces.EnterWriteLock();
                        var success = false;
                    
                        insideUndoOrRedo = true;

                        try
                        {
                            int operationsCountAfterSaveAggregatorValue;
                            
                            IPresenterState endState = null;
                            MRUList<CommandData> commands = GetCommandsToUndo(aggregator);
                            if (commands != null)
                            {
                                for (int i = 0; i < count; i++)
                                {
                                    // Pops the newest command on each pass.
                                    CommandData command = commands.First().AndCheckNotNull();
                                    commands.RemoveFirst();

                                    // One less command since the save for each undone command; see
                                    // IsLatestSaveState.
                                    operationsCountAfterSaveAggregatorValue =
                                        OperationsCountAfterSave[aggregator];
                                    OperationsCountAfterSave[aggregator] =
                                        operationsCountAfterSaveAggregatorValue - 1;
                                    
                                    LogMajorStep(aggregator.Id, "Undo Command", command.Description);
                                    command.Undo();
                                    SendUndoTelemetry(command.Description, command.CommandRepeatId);
                                    if (clearRedoStack)
                                    {
                                        command.Dispose();
                                    }
                                    else
                                    {
                                        commandsToRedo.Add(command);
                                    }
                                    // Ends with the begin state of the oldest command undone.
                                    // Example: with count 3 and list C3, C2, C1, the presenter
                                    // returns to C1's begin state.
                                    endState = command.BeginState;
                                }
                            }

                            // Both checks run under the write lock; if either throws, success
                            // stays false and the finally releases the write lock.
                            Verify(aggregator);
                            CheckGlobalState(aggregator);
                            openedESpaces.EnterUpgradeableReadLock();
                            openedESpaces.ExitWriteLock();
                            success = true;

                            // endState stays null when count is 0 or the presenter has no undo
                            // list.
                            if (aggregator is IBaseAggregatorPresenter aggregatorPresenter)
                            {
                                aggregatorPresenter.RestorePresenterState(endState);
                            }
                        }
                        finally
                        {
                            // Cleared even on failure, so later OnNew and OnDelete record again.
                            insideUndoOrRedo = false;
                            if (success)
                            {
                                openedESpaces.ExitUpgradeableReadLock();
                            }
                            else
                            {
                                openedESpaces.ExitWriteLock();
                            }
                        }
                    }, presenterContext);
                }
            }
            finally
            {
                logger.LogOperation("End Undo", null, null);
            }
        }

        static void SendRedoTelemetry(string description, Guid targetCommandRepeatId)
        {
            SSTelemetry.Command.Redo(description, targetCommandRepeatId);
        }

        /// <summary>
        /// Redoes the next commands.
        /// </summary>
        /// <param name="count">How many commands to redo.</param>
        public static void Redo(IBaseTopLevelPresenter aggregator, int count)
        {
            // Mirrors Undo, without the handler check and without closing a pending command.
            var presenterContext = aggregator.GetPresenterContext();
            var logger = aggregator.GetGeneralLogger();
            logger.LogOperation("Begin Redo", count.ToString(), null);
            try
            {
                lock (typeof(Command))
                {
                    Runtime.SafeExecute(ExceptionType.RedoException, () =>
                    {
                        if (!CanRedo(aggregator))
                        {
                            throw new InvalidOperationException("Redo not possible");
                        }

                        IncreaseCommandGeneration();

                        ESpace[] openedESpaces = GetOpenedESpaces(aggregator).ToArray();

                        foreach (ESpace eSpace in openedESpaces)
                        {
                            eSpace.IncreaseChangeTracker();
                        }
                                            
                        // A pending command only comes from InnerEnd, which also clears the
                        // presenter's redo entries, so a possible redo should never find one.
                        DebugExtensions.MustBeFalse(commandsPendingClose.ContainsKey(aggregator));
                        DebugExtensions.MustBeFalse(insideUndoOrRedo);
                        openedESpaces.EnterWriteLock();
                        var success = false;
                    
                        insideUndoOrRedo = true;

                        try
                        {
                            IPresenterState endState = null;
                            // Reversed so the most recently undone command is redone first, and
                            // copied before the removals. Example: undoing C3 then C2 leaves C3,
                            // C2 in the list, and Redo with count 1 replays C2.
                            foreach (CommandData command in GetCommandsToRedo(aggregator).Reverse().Take(count).ToArray())
                            {
                                commandsToRedo.Remove(command).AndCheckResult();
                                
                                LogMajorStep(aggregator.Id, "Redo Command", command.Description);
                                command.Redo();
                                SendRedoTelemetry(command.Description, command.CommandRepeatId);
                                // Goes back onto the undo list and into the save count, but not
                                // into commandsPendingClose, so a redone command is not reopened.
                                AddToUndoCommands(aggregator, command);
                                // The presenter ends at the end state of the last command redone.
                                endState = command.EndState;
                            }

                            Verify(aggregator);
                            CheckGlobalState(aggregator);
                            openedESpaces.EnterUpgradeableReadLock();
                            openedESpaces.ExitWriteLock();
                            success = true;

                            if (aggregator is IBaseAggregatorPresenter aggregatorPresenter)
                            {
                                aggregatorPresenter.RestorePresenterState(endState);
                            }
                        }
                        finally
                        {
                            insideUndoOrRedo = false;
                            if (success)
                            {
                                openedESpaces.ExitUpgradeableReadLock();
                            }
                            else
                            {
                                openedESpaces.ExitWriteLock();
                            }
                        }
                    }, presenterContext);
                }
            }
            finally
            {
                logger.LogOperation("End Redo", null, null);
            }
        }
        
        /// <summary>
        /// Returns ordered collection of CommandIds related to the CommandActions that would be undo for a given aggregator.
        /// Most recent command id will be first, then the second most recent id, and so on...
        /// </summary>
        public static IEnumerable<Guid> GetIdOfCommandsToUndo(IBaseTopLevelPresenter aggregator, int count)
        {
            // The cast lets ?? choose between the presenter's list and an empty sequence; order is
            // newest first.
            return ((IEnumerable<CommandData>)commandsToUndo.GetValueOrDefault(aggregator) ?? Enumerable.Empty<CommandData>())
                                 .Take(count)
                                 .Select(command => command.CommandId);
        }

        /// <summary>
        /// Returns ordered collection of CommandIds related to the CommandActions that would be redo for a given aggregator.
        /// Most recent command id will be first, then the second most recent id, and so on...
        /// First redo is "the last change done when the last undo happened", not the one before that last change.
        /// </summary>
        public static IEnumerable<Guid> GetIdOfCommandsToRedo(IBaseTopLevelPresenter aggregator, int count)
        {
            // Same order Redo uses: the last undone command comes first.
            return commandsToRedo.Where(command => ReferenceEquals(command.Aggregator, aggregator))
                .Reverse()
                .Take(count)
                .Select(command => command.CommandId);
        }

        #region Commands

        static void IncreaseChangeTracker(CommandData command, ESpace eSpace)
        {
            // Only the first change reported in a command bumps a tracker; ReOpen clears the flag
            // again.
            if ( ! command.ChangeTrackerIncreased )
            {
                command.ChangeTrackerIncreased = true;
                eSpace.IncreaseChangeTracker();
            }
        }

        /// <summary>
        /// Per-eSpace fallback ids keyed by eSpace InstanceId, handed out by GetCurrentCommandId
        /// when no open command covers the eSpace.
        /// </summary>
        internal static readonly Dictionary<Guid, Guid> alternativeCommandId = new Dictionary<Guid, Guid>();

        internal static Guid UpdateCurrentCommandId(ESpace eSpace)
        {
            Guid newGuid = Guid.NewGuid();
            // Overwrites any earlier id, so later calls get the new one.
            alternativeCommandId[eSpace.InstanceId] = newGuid;
            return newGuid;
        }

        /// <summary>
        /// Returns the command Id associated with changes that are happening right now if one exists.
        /// Otherwise, it returns the previous assigned command Id when the original command start.
        /// </summary>
        public static Guid GetCurrentCommandId(ESpace eSpace)
        {
            lock (typeof(Command))
            {
                // An open command whose presenter has the eSpace opened wins. Otherwise the stored
                // fallback id is returned, created on first request, so calls between commands
                // return the same id until UpdateCurrentCommandId replaces it.
                CommandData command = currentCommands.Values.FirstOrDefault(cmd => GetOpenedESpaces(cmd.Aggregator).Contains(eSpace));
                if (command != null)
                {
                    return command.CommandId;
                }
                if (!alternativeCommandId.TryGetValue(eSpace.InstanceId, out var alternativeId))
                {
                    alternativeId = UpdateCurrentCommandId(eSpace);
                }

                return alternativeId;
            }
        }

        static CommandData GetCurrentCommand(ESpace ownerESpace)
        {
            // SingleOrDefault returns null when no open command covers the eSpace and throws
            // InvalidOperationException when more than one does.
            return currentCommands.Values.Where(cmd => GetOpenedESpaces(cmd.Aggregator).Contains(ownerESpace)).SingleOrDefault();
        }

        static string GetCurrentCommandsLog()
        {
            // Aggregate without a seed throws on an empty sequence, hence the Any check; entries
            // are joined with " | ".
            return "Last End Command: " + lastEndedCommandInfo + ". Current Commands: " +
                   (currentCommands.Any() 
                        ? currentCommands.Keys.Select(p => p.ToString() + "-" + currentCommands[p]).Aggregate((x, y) => x + " | " + y)
                        : "(No Commands)");
        }

        static CommandData GetCurrentCommand(Guid ownerESpaceInstanceId)
        {
            // Same as the eSpace overload, matched by instance id.
            return currentCommands.Values.Where(cmd => GetOpenedESpaces(cmd.Aggregator).Any(eSpace => eSpace.InstanceId == ownerESpaceInstanceId)).SingleOrDefault();
        }

        internal static void OnNew(ITrackableObject obj, ESpace ownerESpace)
        {
            // Checked before the lock, so untracked eSpaces never need an open command.
            if (!ownerESpace.TrackChanges)
            {
                return;
            }
            lock (typeof(Command))
            {
                // Objects recreated by a replay are not recorded.
                if (insideUndoOrRedo)
                {
                    return;
                }

                // Marked new before the command lookup; CommandData.OnNew then queues it for
                // snapshotting.
                obj.New = true;

                CommandData command = GetCurrentCommand(ownerESpace);
                if (command == null)
                {
                    throw new InvalidOperationException(NoCommandIsOpenMessage);
                }

                IncreaseChangeTracker(command, ownerESpace);

                command.OnNew(obj);
            }
        }

        internal static void OnDelete(ITrackableObject obj, ESpace ownerESpace)
        {
            if (!ownerESpace.TrackChanges)
            {
                return;
            }
            lock (typeof(Command))
            {
                if (insideUndoOrRedo)
                {
                    return;
                }

                CommandData command = GetCurrentCommand(ownerESpace);
                if (command == null)
                {
                    throw new InvalidOperationException(NoCommandIsOpenMessage);
                }

                IncreaseChangeTracker(command, ownerESpace);

                command.OnDelete(obj);
            }
        }

        static MRUList<CommandData> GetCommandsToUndo(IBaseTopLevelPresenter aggregator)
        {
            // Null when the presenter has no history yet or ClearHistory removed it.
            return commandsToUndo.GetValueOrDefault(aggregator);
        }

        static IEnumerable<CommandData> GetCommandsToRedo(IBaseTopLevelPresenter aggregator)
        {
            // Lazy filter over the shared list; callers that remove entries copy it first.
            return commandsToRedo.Where(command => ReferenceEquals(command.Aggregator, aggregator));
        }

        static void AddToUndoCommands(IBaseTopLevelPresenter aggregator, CommandData command)
        {
            MRUList<CommandData> commands = GetCommandsToUndo(aggregator);
            if (commands == null)
            {
                // Created on the first command the presenter ends or redoes.
                commands = new MRUList<CommandData>(MaximumUndoStackSize);
                commandsToUndo.Add(aggregator, commands);
            }
            commands.AddFirst(command);
            
            // TryAdd seeds 0, so the increment gives 1 for a presenter's first command.
            OperationsCountAfterSave.TryAdd(aggregator, 0);
            OperationsCountAfterSave[aggregator]++;
        }

        /// <summary>
        /// Passed to each new undo list.
        /// </summary>
        internal const int MaximumUndoStackSize = 50;

        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool CanUndo(IBaseTopLevelPresenter aggregator, bool logCauseWhenCannotUndo = false)
        {
            lock (typeof(Command))
            {
                // Also true when the presenter has no list at all.
                if(GetCommandsToUndo(aggregator).IsNullOrEmpty())
                {
                    if (logCauseWhenCannotUndo)
                    {
                        UndoManagerLogger.Log(LogLevel.Trace, "UndoManager - CanUndo - No commands to undo");
                    }
                    return false;   
                }
                var currentCommand = currentCommands.GetValueOrDefault(aggregator);

                // Undo needs either no open command or one that has ended.
                var hasEnded = currentCommand == null || currentCommand.IsEnded;
     
                // Causes are logged only on request and only when an open command blocks the undo.
                if (logCauseWhenCannotUndo && !hasEnded)
                {
                    if (currentCommand == null)
                    {
                        UndoManagerLogger.Log(LogLevel.Trace, "UndoManager - CanUndo - Current command is null");
                    }
                    else
                    {
                        UndoManagerLogger.Log(LogLevel.Trace, "UndoManager - CanUndo - Current command didn't end", () => new TelemetryParameters
                        {
                            { "CommandId", currentCommand.CommandId },
                            { "CommandDescription", currentCommand.Description }
                        });
                    }
                }

                return hasEnded;
            }
        }

        public static bool CanRedo(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                if(GetCommandsToRedo(aggregator).IsEmpty())
                {
                    return false;
                }

                var currentCommand = currentCommands.GetValueOrDefault(aggregator);

                return currentCommand == null || currentCommand.IsEnded;
            }
        }

        public static string GetUndoDescription(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                if (CanUndo(aggregator))
                {
                    // First is the newest command, the one a single undo takes.
                    return GetCommandsToUndo(aggregator).First().Description;
                }
                return null;
            }
        }

        public static string GetRedoDescription(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                if (CanRedo(aggregator))
                {
                    // Last is the most recently undone command, the one Redo replays first.
                    return GetCommandsToRedo(aggregator).Last().Description;
                }
                return null;
            }
        }

        public static IEnumerable<string> GetUndoDescriptions(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                if (CanUndo(aggregator))
                {
                    // Reversed to oldest first. Example: list C3, C2, C1 gives C1, C2, C3.
                    return GetCommandsToUndo(aggregator).Select(command => command.Description).Reverse();
                }
                return Enumerable.Empty<string>();
            }
        }

        public static IEnumerable<string> GetRedoDescriptions(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                if (CanRedo(aggregator))
                {
                    // In list order, earliest undone first, so the next redo comes last.
                    return GetCommandsToRedo(aggregator).Select(command => command.Description);
                }
                return Enumerable.Empty<string>();
            }
        }

        public static int GetUndoCount(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                var commands = GetCommandsToUndo(aggregator);
                // A missing list counts as 0.
                return commands?.Count() ?? 0;
            }
        }

        public static int GetRedoCount(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                return GetCommandsToRedo(aggregator).Count();
            }
        }

        /// <summary>
        /// It returns the CommandRepeatId of the last command pending close if one exists, otherwise it returns Guid.Empty.
        /// </summary>
        /// <returns>Command Repeat Id or Guid.Empty</returns>
        public static Guid GetCommandRepeatIdOfLastCommand(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                var commandsPendingClose = UndoManager.commandsPendingClose.GetValueOrDefault(aggregator);
                // Guid.Empty when nothing is pending close.
                return commandsPendingClose == null ? Guid.Empty : commandsPendingClose.CommandRepeatId;
            }
        }

        public static void ResetForUnitTests()
        {
            lock (typeof(Command))
            {
                // Every command in every table is disposed before the tables are cleared.
                currentCommands.Values.Apply(cmd => cmd.Dispose());
                commandsPendingClose.Values.Apply(cmd => cmd.Dispose());
                commandsToUndo.Select(aggregatorCommands => aggregatorCommands.Value).SelectMany(task => task).Apply(c => c.Dispose());
                commandsToRedo.Apply(cmd => cmd.Dispose());

                currentCommands.Clear();
                commandsPendingClose.Clear();
                commandsToUndo.Clear();
                commandsToRedo.Clear();
                currentCommandGeneration = 0;
            }
        }

        /// <summary>
        /// Resets the end time of the command pending close, so the next command can no longer be joined with it.
        /// Used for test scenarios that test the opportunity to join commands.
        /// </summary>
        public static void CancelCommandReopeningExpirationTime(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                var commandsPendingClose = UndoManager.commandsPendingClose.GetValueOrDefault(aggregator);
                if (commandsPendingClose != null)
                {
                    // Sets the pending command's end time to now, which restarts the window
                    // TryReopen measures against CommandReopeningExpirationTime.
                    commandsPendingClose.ResetEndTime();
                }
            }
        }

        [DebuggerNonUserCode]
        internal static bool OnStartedCommand(IBaseTopLevelPresenter sourceAggregator, IBaseTopLevelPresenter targetAggregator, bool commandIsReadOnly, string description, Guid commandRepeatId, bool isInsideCommandComplete)
        {
            // Bumped before the checks, so a start that throws still advances the generation.
            IncreaseCommandGeneration();

            // Both presenters must be free of an open command.
            if (currentCommands.ContainsKey(sourceAggregator) ||
                !ReferenceEquals(sourceAggregator, targetAggregator) && currentCommands.ContainsKey(targetAggregator))
            {
                throw new InvalidOperationException("Cannot start a new command without closing the previous one!");
            }

            if (StringUtils.IsEmpty(description))
            {
                throw new InvalidOperationException("The command must have a description!");
            }

            bool reopenedCommand = false;

            // Only commands confined to one presenter can join the previous one.
            if (ReferenceEquals(sourceAggregator, targetAggregator))
            {
                reopenedCommand = TryReopen(sourceAggregator, commandRepeatId, commandIsReadOnly, isInsideCommandComplete);
            }

            // After a reopen, TryReopen has already removed the pending entry, so nothing is
            // closed for that presenter; otherwise the last command becomes final here.
            ClosePreviousCommand(sourceAggregator);
            if (!ReferenceEquals(sourceAggregator, targetAggregator))
            {
                ClosePreviousCommand(targetAggregator);
            }

            if (!reopenedCommand)
            {
                // A separate CommandData is made per presenter, sharing description, repeat id and
                // read-only flag.
                InnerStart(sourceAggregator, description, commandRepeatId, commandIsReadOnly);
                if (!ReferenceEquals(sourceAggregator, targetAggregator))
                {
                    InnerStart(targetAggregator, description, commandRepeatId, commandIsReadOnly);
                }
            }
            // True when the previous command was reopened instead of a new one started.
            return reopenedCommand;
        }

        [DebuggerNonUserCode]
        static void InnerStart(IBaseTopLevelPresenter aggregator, string description, Guid commandRepeatId, bool commandIsReadOnly)
        {
            LogMajorStep(aggregator.Id, "Started Command", description + " (ReadOnly=" + commandIsReadOnly + ")");
            CommandData command = new CommandData(aggregator, description, commandRepeatId, commandIsReadOnly);
            // Registered before the begin state is taken; StoreBeginState leaves the command
            // critical section while it runs.
            currentCommands.Add(aggregator, command);
            command.StoreBeginState();
        }

        [DebuggerNonUserCode]
        static bool TryReopen(IBaseTopLevelPresenter aggregator, Guid commandRepeatId, bool commandIsReadOnly, bool isInsideCommandComplete)
        {
            CommandData lastCommand = commandsPendingClose.GetValueOrDefault(aggregator);
            if (lastCommand == null)
            {
                return false;
            }

            // Joins when a read-only command starts inside command completion, or when the repeat
            // id matches and the last command ended within CommandReopeningExpirationTime; &&
            // binds before ||. Example: with a 0.5 s window, the same repeat id ended 0.2 s ago
            // rejoins, while a different id on a writable command never does.
            if ( commandIsReadOnly && isInsideCommandComplete || (lastCommand.CommandRepeatId.Equals(commandRepeatId) &&
                                                                  DateTime.Now - lastCommand.EndTime <= FrameworkConstants.CommandReopeningExpirationTime))
            {
                MRUList<CommandData> commands = GetCommandsToUndo(aggregator);
                if(commands != null)
                {
                    // The pending command is the newest on the undo list, which the assertion
                    // below checks; it leaves the list and the save count and becomes the open
                    // command again.
                    CommandData commandToReopen = commands.First().AndCheckNotNull();
                    commands.RemoveFirst();
                    OperationsCountAfterSave[aggregator]--;
                    LogMajorStep(aggregator.Id, "Reopened Command", commandToReopen.Description + " (ReadOnly=" + commandIsReadOnly + ")");
                    commandToReopen.ReOpen();
                    DebugExtensions.MustBe(commandToReopen, lastCommand);
                    commandsPendingClose.Remove(aggregator).AndCheckResult();

                    currentCommands.Add(aggregator, commandToReopen);
                    return true;   
                }                                                     
            }
            // Also false when the presenter has no undo list.
            return false;
        }

        [DebuggerNonUserCode]
        static void ClosePreviousCommand(IBaseTopLevelPresenter aggregator)
        {
            CommandData commandToClose = commandsPendingClose.GetValueOrDefault(aggregator);
            if (commandToClose != null)
            {
                // Close snapshots remaining new objects; the command stays on the undo list but
                // can no longer be reopened.
                commandToClose.Close();
                LogMajorStep(aggregator.Id, "Closed Command", commandToClose.Description);
                commandsPendingClose.Remove(aggregator).AndCheckResult();
            }
        }

        internal static void RollbackCommand(IBaseTopLevelPresenter sourceAggregator, IBaseTopLevelPresenter targetAggregator, Exception originalException = null)
        {
            // The source presenter rolls back first and gets the original exception for recovery;
            // the target presenter rolls back without it.
            InnerRollback(sourceAggregator, originalException);
            if (!ReferenceEquals(sourceAggregator, targetAggregator))
            {
                InnerRollback(targetAggregator);
            }
        }

        static void InnerRollback(IBaseTopLevelPresenter aggregator, Exception originalException = null)
        {
            // The open command is preferred; otherwise the one pending close is rolled back.
            var command = currentCommands.GetValueOrDefault(aggregator) ?? commandsPendingClose.GetValueOrDefault(aggregator);
            if (command == null)
            {
                throw new InvalidOperationException("No command is open. Cannot rollback! " + GetCurrentCommandsLog());
            }

            LogMajorStep(aggregator.Id, "Rolled Back Command", command.Description);

            DebugExtensions.MustBeFalse(insideUndoOrRedo);
            // Stops recording of the objects the rollback recreates or deletes; cleared in finally
            // even when the rollback throws.
            insideUndoOrRedo = true;

            try
            {
                command.Rollback(aggregator);
               
                if (originalException != null)
                {
                    // Recovery actions tied to the original exception run only after the model is
                    // rolled back.
                    RecoverableException.RunRecoveryActions(originalException);
                }
            }
            finally
            {
                insideUndoOrRedo = false;
            }
            // Disposed and removed from whichever table held it, and its text replaces
            // lastEndedCommandInfo.
            command.Dispose();
            lastEndedCommandInfo = "Rollback:" + command;
            (currentCommands.Remove(aggregator) || commandsPendingClose.Remove(aggregator)).AndCheckResult();
        }

        /// <summary>
        /// Just checks if the command being ended has operations at the moment
        /// </summary>
        /// <param name="aggregator">the active aggregator presenter</param>
        /// <returns>true if there are operations in the currentCommand. false otherwise</returns>
        public static bool HasCurrentCommandPerformedOperations(IBaseTopLevelPresenter aggregator)
        {
            // Any error, such as the presenter having no open command, yields false.
            return Safe.Function(() => !currentCommands[aggregator].Empty)
                .OnError(_ => false)
                .ExecuteWithSilentErrorHandling("Checking current command operations list size");
        }

        [DebuggerNonUserCode]
        internal static void OnEndedCommand(IBaseTopLevelPresenter sourceAggregator, IBaseTopLevelPresenter targetAggregator, bool executeMinimalCleanup, Action releaseCurrentCommandContext = null)
        {
            InnerEnd(sourceAggregator, executeMinimalCleanup, releaseCurrentCommandContext);
            if (!ReferenceEquals(sourceAggregator, targetAggregator))
            {
                InnerEnd(targetAggregator, executeMinimalCleanup);
            }
        }

        [DebuggerNonUserCode]
        static void InnerEnd(IBaseTopLevelPresenter aggregator, bool executeMinimalCleanup, Action releaseCurrentCommandContext = null)
        {
            // The presenter must have an open command.
            CommandData command = currentCommands[aggregator];

            // The active eSpace is notified only on a full end of a command that changed
            // something.
            if (!executeMinimalCleanup && !command.Empty)
            {
                if (aggregator is IBaseAggregatorPresenter aggregatorPresenter)
                {
                    aggregatorPresenter.ActiveESpace?.OnEspaceChanged();
                }
            }

            lastEndedCommandInfo = command.ToString();
            // Removed from currentCommands before End, so CommandComplete handlers already see no
            // open command and can start a new one.
            currentCommands.Remove(aggregator).AndCheckResult();
            command.End();

            // We need to call this code before the CommandComplete event to
            // be more consistent with the CommandStart event (because it's also
            // called inside the Command Critical Section).
            // This is callback needs to release some Locks, but we can't dispose the object
            // because we still need it in this method to fire the commandComplete events and
            // handle some logic after the commands end.
            if (releaseCurrentCommandContext != null)
            {
                releaseCurrentCommandContext();
            }
            commandComplete?.Invoke(aggregator.Id, command.CommandId, command.Duration);

            // Minimal cleanup stops here: the command is neither discarded nor added to history.
            if (executeMinimalCleanup)
            {
                return;
            }

            // Empty commands never reach the undo list.
            if (command.Empty)
            {
                LogMajorStep(aggregator.Id, "Discarded Empty Command", command.Description);
                command.Dispose();
                return;
            }

            LogMajorStep(aggregator.Id, "Ended Command", command.Description);
            // A new change makes the redo entries stale, so they are dropped; the command is
            // parked as pending close so the next command can join or close it.
            AddToUndoCommands(aggregator, command);
            ClearRedoStack(aggregator);
            commandsPendingClose.Add(aggregator, command);
        }

        [DebuggerNonUserCode]
        internal static void OnStartedSubCommand(IBaseTopLevelPresenter sourceAggregator, IBaseTopLevelPresenter targetAggregator, bool commandIsReadOnly, string description)
        {
            try
            {
                // Sub commands live inside one CommandData, so both presenters must be the same.
                if (!ReferenceEquals(sourceAggregator, targetAggregator))
                {
                    throw new InvalidOperationException("Sub commands cannot span aggregators");
                }

                if (!currentCommands.TryGetValue(sourceAggregator, out var currentCommand))
                {
                    throw new KeyNotFoundException("The command '" + description + "' is a nested command but we didn't find the parent command for the source aggregator");
                }
                
                // Same rule as CommandData.StartSubCommand, thrown here with the parent's
                // description attached.
                if(!commandIsReadOnly && currentCommand.ReadOnlyMode)
                {
                    throw new InvalidOperationException("Only read only sub commands can be started inside read only commands").AddExtraInfo("currentCommand", currentCommand.Description);
                }

                if (StringUtils.IsEmpty(description))
                {
                    throw new InvalidOperationException("The command must have a description!");
                }
                
                IncreaseCommandGeneration();

                LogMajorStep(sourceAggregator.Id, "Started Sub Command", description + " (ReadOnly=" + commandIsReadOnly + ")");
                
                currentCommand.StartSubCommand(commandIsReadOnly);
            }
            catch (Exception e)
            {
                // Every failure leaves with the read-only flag and description attached.
                e.AddExtraInfo("commandIsReadOnly", commandIsReadOnly).AddExtraInfo("description", description);
                throw;
            }
        }

        [DebuggerNonUserCode]
        internal static void OnEndedSubCommand(IBaseTopLevelPresenter sourceAggregator, IBaseTopLevelPresenter targetAggregator)
        {
            if (!ReferenceEquals(sourceAggregator, targetAggregator))
            {
                throw new InvalidOperationException("Sub commands cannot span aggregators");
            }
            
            IncreaseCommandGeneration();

            LogMajorStep(sourceAggregator.Id, "Ended Sub Command", null);
            
            // Throws KeyNotFoundException when the presenter has no open command.
            currentCommands[sourceAggregator].EndSubCommand();
        }

        /// <summary>
        /// The operation is built only when reallyAdd is true; the change tracker is bumped either
        /// way.
        /// </summary>
        internal static void Add(Func<Operation> operationConstructor, bool reallyAdd, ESpace ownerESpace)
        {
            lock (typeof(Command))
            {
                CommandData command = GetCurrentCommand(ownerESpace);
                if (command == null)
                {
                    throw new InvalidOperationException(NoCommandIsOpenMessage);
                }
                // A read-only command refuses any change operation.
                if (command.ReadOnlyMode)
                {
                    throw new InvalidOperationException("The current command has been marked as readonly. No change operations are allowed.");
                }

                IncreaseChangeTracker(command, ownerESpace);

                if (reallyAdd)
                {
                    Operation op = operationConstructor();
                    command.Add(op);
                }
            }
        }

        /// <summary>
        /// In read-only mode, invalidations allowed there are dropped and others throw; writable
        /// commands record them with deduplication and without bumping the change tracker.
        /// </summary>
        internal static void Add(InvalidateCacheOperation op, ESpace ownerESpace)
        {
            lock (typeof(Command))
            {
                CommandData command = GetCurrentCommand(ownerESpace);
                if (command == null)
                {
                    throw new InvalidOperationException(NoCommandIsOpenMessage);
                }
                if (command.ReadOnlyMode)
                {
                    if (op.IsAllowedInReadOnlyMode)
                    {
                        return;
                    }
                    throw new InvalidOperationException("The current command has been marked as readonly. No change operations are allowed.");
                }

                command.AddInvalidateCacheOperation(op);
            }
        }

        public static void ClearHistory(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                // Drops the pending command, both history lists and the save count, so
                // IsLatestSaveState is true afterwards.
                CommandData commandPendingClose = commandsPendingClose.GetValueOrDefault(aggregator);
                if (commandPendingClose != null)
                {
                    commandPendingClose.Dispose();
                    commandsPendingClose.Remove(aggregator).AndCheckResult();
                }

                ClearUndoStack(aggregator);
                ClearRedoStack(aggregator);
                OperationsCountAfterSave.Remove(aggregator);
            }
        }

        [DebuggerNonUserCode]
        internal static void OnEndedRefresh(IBaseTopLevelPresenter sourceAggregator, IBaseTopLevelPresenter targetAggregator)
        {
            InnerEndRefresh(sourceAggregator);
            if (!ReferenceEquals(sourceAggregator, targetAggregator))
            {
                InnerEndRefresh(targetAggregator);
            }
        }

        [DebuggerNonUserCode]
        static void InnerEndRefresh(IBaseTopLevelPresenter aggregator)
        {
            // Captures the end state again for the presenter's pending command; does nothing when
            // none is pending.
            CommandData commandPendingClose = commandsPendingClose.GetValueOrDefault(aggregator);
            if (commandPendingClose != null)
            {
                commandPendingClose.StoreEndState();
            }
        }
        #endregion

        #region Healed Objects

        internal static bool WasDeleted(AbstractObject obj)
        {
            // An AbstractObject's deletion is read from its own zombie state, not from the
            // command.
            return obj.IsZombie;
        }

        internal static bool WasDeleted(ITrackableObject obj, Guid ownerESpaceInstanceId)
        {
            // Other objects are checked against the open command covering the eSpace with that
            // instance id.
            if (obj is AbstractObject abs)
            {
                return WasDeleted(abs);
            }
            lock (typeof(Command))
            {
                return GetCurrentCommand(ownerESpaceInstanceId).WasDeleted(obj);
            }
        }

        internal static void RegisterHealedObject(AbstractObject obj)
        {
            if (!obj.OwnerESpace.TrackChanges)
            {
                return;
            }

            // Climbs to the nearest user-visible ancestor so the count goes to the kind the user
            // sees.
            while (!obj.IsUserVisible)
            {
                obj = obj.GetParent();
            }

            var abstractObjectKind = obj.AbstractObjectKind;

            lock (typeof(Command))
            {
                CommandData command = GetCurrentCommand(obj.OwnerESpace);

                // Counts per kind. Example: healing two hidden children of one visible object adds
                // 2 to that object's kind.
                if (!command.IgnoreHealedObjects)
                {
                    if (!command.HealedObjects.ContainsKey(abstractObjectKind))
                    {
                        command.HealedObjects.Add(abstractObjectKind, 1);
                    }
                    else
                    {
                        command.HealedObjects[abstractObjectKind] += 1;
                    }
                }
            }
        }
        #endregion

        public static void IgnoreHealedObjectsIn(IBaseTopLevelPresenter aggregator, Action action)
        {
            lock (typeof(Command))
            {
                CommandData command = currentCommands[aggregator];
                // The previous value is restored in finally, so nested calls compose: an inner
                // call leaves the flag true for the outer one.
                bool ignoreHealedObjects = command.IgnoreHealedObjects;
                command.IgnoreHealedObjects = true;
                try
                {
                    action();
                }
                finally
                {
                    command.IgnoreHealedObjects = ignoreHealedObjects;
                }
            }
        }

        public static void IgnoreIntelliWarpOperationsIn(IBaseTopLevelPresenter aggregator, Action action)
        {
            lock (typeof(Command))
            {
                CommandData command = currentCommands[aggregator];
                // Same save-and-restore as IgnoreHealedObjectsIn.
                bool ignoreIntelliWarpOperations = command.IgnoreIntelliWarpOperations;
                command.IgnoreIntelliWarpOperations = true;
                try
                {
                    action();
                }
                finally
                {
                    command.IgnoreIntelliWarpOperations = ignoreIntelliWarpOperations;
                }
            }
        }

        #region IntelliWarp operations

        internal static void RegisterIntelliwarpOperation(IBaseTopLevelPresenter aggregator, BridaNia.RuntimeCommon.Pair<LegacyIntelliWarpOperationType, AbstractObjectKind> operationTitle)
        {
            lock (typeof(Command))
            {
                CommandData command = currentCommands[aggregator];
                // Counted per operation type and object kind unless the open command ignores them.
                if (!command.IgnoreIntelliWarpOperations)
                {
                    if (!command.IntelliWarpOperations.ContainsKey(operationTitle))
                    {
                        command.IntelliWarpOperations.Add(operationTitle, 1);
                    }
                    else
                    {
                        command.IntelliWarpOperations[operationTitle] += 1;
                    }
                }
            }
        }

        public static IEnumerable<KeyValuePair<AbstractObjectKind, int>> GetLastCommandHealedObjects(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                var commands = GetCommandsToUndo(aggregator);
                // Uses the newest command on the undo list; results are copied under the lock and
                // ordered by each kind's Order.
                var lastCommand = (commands != null ) ? commands.FirstOrDefault() : null;
                return ( lastCommand != null ) ?
                    lastCommand.HealedObjects.OrderBy(kvp => kvp.Key.Order).ToArray() :
                    Enumerable.Empty<KeyValuePair<AbstractObjectKind, int>>();
            }
        }

        public static IEnumerable<KeyValuePair<BridaNia.RuntimeCommon.Pair<LegacyIntelliWarpOperationType, AbstractObjectKind>, int>> GetLastCommandIntelliWarpOperations(IBaseTopLevelPresenter aggregator)
        {
            lock (typeof(Command))
            {
                var commands = GetCommandsToUndo(aggregator);
                var lastCommand = (commands != null ) ? commands.FirstOrDefault() : null;
                // Same, ordered by the Order of the object kind in each pair.
                return ( lastCommand != null ) ?
                    lastCommand.IntelliWarpOperations.OrderBy(kvp => kvp.Key.Second.Order).ToArray() :
                    Enumerable.Empty<KeyValuePair<BridaNia.RuntimeCommon.Pair<LegacyIntelliWarpOperationType, AbstractObjectKind>, int>>();
            }
        }

        public static IDisposable SubscribeToUndoCommand(IBaseTopLevelPresenter aggregatorPresenter, string command, Func<bool> handler)
        {
            var undoRequestedEventHandlers = GetUndoRequestedEventHandlers(aggregatorPresenter);
            if (undoRequestedEventHandlers.TryGetValue(command, out var commandHandlers)) {
                // Handlers for one description are combined into a multicast delegate; invoking a
                // multicast Func<bool> returns the result of the last handler in it.
                undoRequestedEventHandlers[command] = commandHandlers + handler!;
            }
            else
            {
                undoRequestedEventHandlers[command] = handler;
            }

            // Disposing removes the handler; if none remain, the entry keeps a null value, which
            // ShouldProceedWithUndo treats as permission to proceed.
            return System.Reactive.Disposables.Disposable.Create(() => undoRequestedEventHandlers[command] -= handler!);
        }
        #endregion
    }
}

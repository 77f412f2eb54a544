/*
 * Records one undoable unit of work for a single presenter. It holds the operations performed in
 * order, snapshots of the objects created or deleted, and the presenter state before and after.
 * While the command is open, UndoManager feeds it through Add, AddInvalidateCacheOperation, OnNew
 * and OnDelete, then calls End when it finishes. It may call ReOpen so a following command joins
 * it, and calls Close once joining is over, which snapshots any objects still pending as new. Undo
 * replays the operations in reverse and Redo in forward order, each with a temporary object lookup
 * built from those snapshots installed for the duration, while a stack of read-only flags tracks
 * nested sub commands.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using ServiceStudio.Commands;
using ServiceStudio.Commands.LegacyIntelliWarp;
using ServiceStudio.Common;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using BridaNia.RuntimeCommon;
using ServiceStudio.Undo.ObjectLookups;
using ServiceStudio.Undo.OperationClasses;
using ServiceStudio.WeakReferences;

namespace ServiceStudio.Undo
{
    public static partial class UndoManager
    {
        private sealed class CommandData : IDisposable
        {
            /// <summary> Intended one time identifier for this command </summary>
            internal readonly Guid CommandId = Guid.NewGuid();

            /// <summary>
            /// Presenter that opened the command; UndoManager filters the shared redo list by
            /// reference to it and reaches the eSpaces the command covers through it.
            /// </summary>
            public readonly IBaseTopLevelPresenter Aggregator;

            private string description;

            /// <summary>
            /// Provides a common id value for all commands associated with the same input, allowing them to be joined.
            /// </summary>
            public readonly Guid CommandRepeatId;

            /// <summary>
            /// Set by UndoManager.IncreaseChangeTracker so the eSpace change tracker is bumped only
            /// once per command; ReOpen clears it so a joined command bumps the tracker again.
            /// </summary>
            public bool ChangeTrackerIncreased { get; set; }

            private readonly List<Operation> operations = new List<Operation>();
            /// <summary>
            /// Stays true while every added operation is an InvalidateCacheOperation allowed in
            /// read-only mode; the first other operation clears it and nothing sets it back.
            /// </summary>
            private bool onlyContainsReadOnlyOperations = true;

            public bool Empty
            {
                get
                {
                    // True when the command changed nothing worth undoing: no operations, or only
                    // read-only cache invalidations, and no object snapshot was ever taken.
                    // Example: a command that only added one read-only-allowed invalidation is
                    // empty, so InnerEnd discards it instead of putting it on the undo list.
                    if ( ( operations.Count == 0 || onlyContainsReadOnlyOperations ) && serializedNewObjects == null && serializedDeletedObjects == null )
                    {
                        return true;
                    }
                    return false;
                }
            }


            public string Description{ get { return description; } }

            public override string ToString()
            {
                // Returns only the trimmed description, which is what UndoManager writes into its
                // command logs.
                return description;
            }

            private IPresenterState beginState;
            public IPresenterState BeginState { get { return beginState; } }

            public void StoreBeginState()
            {
                // The critical section is left while the presenter computes its state and
                // re-entered in finally, so the caller gets the section back even when
                // GetPresenterState throws; a presenter that is not IBaseAggregatorPresenter gives
                // a null state.
                string location = "StoreBeginState";

                Command.ExitCriticalSection(location);
                try
                {
                    // UndoManager.Undo restores this state after undoing the command, returning
                    // the presenter to where it was before the command started.
                    beginState = (Aggregator as IBaseAggregatorPresenter)?.GetPresenterState();
                }
                finally
                {
                    Command.EnterCriticalSection(location);
                }
            }

            private IPresenterState endState;
            public IPresenterState EndState { get { return endState; } }

            public void StoreEndState()
            {
                string location = "StoreEndState";

                Command.ExitCriticalSection(location);
                try
                {
                    // Redo restores this state, and UndoManager.InnerEndRefresh captures it again
                    // while the command is still pending close.
                    endState = (Aggregator as IBaseAggregatorPresenter)?.GetPresenterState();
                }
                finally
                {
                    Command.EnterCriticalSection(location);
                }
            }

            /// <summary>
            /// Deduplicates cache invalidations marked OnlyRegisterOnce; Close and Rollback set it
            /// to null.
            /// </summary>
            private C5.HashSet<InvalidateCacheOperation> invalidateCacheOperations = new C5.HashSet<InvalidateCacheOperation>();
            /// <summary>
            /// The bottom entry is the command's own read-only flag pushed by the constructor; each
            /// sub command pushes one more, and ReadOnlyMode reads the innermost.
            /// </summary>
            private readonly Stack<bool> isReadOnlyStack = new Stack<bool>();

            [DebuggerNonUserCode]
            public bool ReadOnlyMode
            {
                [DebuggerNonUserCode]
                get { return isReadOnlyStack.Peek(); }
            }

            [DebuggerNonUserCode]
            public void StartSubCommand(bool subCommandIsReadOnly)
            {
                // A writable sub command may only start under a writable level, while a read-only
                // one may nest anywhere; UndoManager.OnStartedSubCommand throws for the same case
                // before calling this.
                if (!subCommandIsReadOnly)
                {
                    DebugExtensions.MustBeFalse(ReadOnlyMode);
                }
                isReadOnlyStack.Push(subCommandIsReadOnly);
            }

            [DebuggerNonUserCode]
            public void EndSubCommand()
            {
                // Must pair with StartSubCommand so the constructor's entry stays at the bottom
                // for ReadOnlyMode to read.
                isReadOnlyStack.Pop();
            }

            /// <summary>
            /// Both snapshot sets are created lazily; new-object snapshots go to RedoObjectLookup,
            /// deleted-object snapshots to UndoObjectLookup, and either being present makes Empty
            /// false.
            /// </summary>
            private ServiceStudio.Undo.Serialization.SerializedObjects serializedNewObjects;
            private ServiceStudio.Undo.Serialization.SerializedObjects serializedDeletedObjects;

            /// <summary>
            /// Per-kind counts filled by UndoManager.RegisterHealedObject and
            /// RegisterIntelliwarpOperation unless the matching Ignore flag is set.
            /// </summary>
            public readonly Dictionary<AbstractObjectKind, int> HealedObjects = new Dictionary<AbstractObjectKind, int>();
            public readonly Dictionary<Pair<LegacyIntelliWarpOperationType, AbstractObjectKind>, int> IntelliWarpOperations = new Dictionary<Pair<LegacyIntelliWarpOperationType, AbstractObjectKind>, int>();

            /// <summary>
            /// startTime is set once in the constructor and never reset, so after ReOpen the next
            /// End measures from the original start. Example: started at 10.0 s, ended at 10.5 s,
            /// reopened and ended again at 12.0 s gives a duration of 2.0 s.
            /// </summary>
            private DateTime startTime;
            private TimeSpan duration;

            public TimeSpan Duration
            {
                get { return duration; }
            }

            public CommandData(IBaseTopLevelPresenter aggregator, string description, Guid commandRepeatId, bool isReadOnly)
            {
                this.Aggregator = aggregator;
                this.CommandRepeatId = commandRepeatId;
                isReadOnlyStack.Push(isReadOnly);
                SetDescription(description);
                startTime = DateTime.Now;
            }

            public void Add(Operation op)
            {
                // The count is read before the append, so the logged number is the operation's
                // index, matching the numbers Undo logs.
                Log(() => "#" + operations.Count + " " + op);

                operations.Add(op);
                // An invalidation allowed in read-only mode keeps the flag; anything else clears
                // it.
                if ( onlyContainsReadOnlyOperations && ! ( op is InvalidateCacheOperation c && c.IsAllowedInReadOnlyMode ) )
                {
                    onlyContainsReadOnlyOperations = false;
                }
            }

            public void AddInvalidateCacheOperation(InvalidateCacheOperation op)
            {
                InvalidateCacheOperation oldOperation = op;
                // FindOrAdd returns true and swaps oldOperation for the stored equal item when one
                // exists, otherwise stores op and returns false. A repeated OnlyRegisterOnce
                // invalidation is therefore merged into the stored one, while the first one, like
                // any other invalidation, goes to the operation list.
                if ( op.OnlyRegisterOnce && invalidateCacheOperations.FindOrAdd(ref oldOperation) )
                {
                    if ( oldOperation.Combine(op) )
                    {
                        Log(() => "Updated " + oldOperation);
                    }
                }
                else
                {
                    Add(op);
                }
            }

            public void Undo()
            {
                ObjectLookup.ILookupHandler? objectLookupHandler = null;
                try
                {
                    // Only filled while the command is still open, as during Rollback; once the
                    // command has ended this set stays empty.
                    var deletedObjectsWeCanLookupAtEnd = new HashSet<IObjectIdentifier>();
                    if ( finalDeletedObjects != null && !ended )
                    {
                        // Objects can be resurrected by a previous call to Verify. We need to peek into the object lookup
                        // to see if the last deleted objects are still available.
                        foreach ( var deletedObject in finalDeletedObjects )
                        {
                            if ( ObjectLookup.TryGetObject<IObjectWithIdentifier>(deletedObject) != null )
                            {
                                deletedObjectsWeCanLookupAtEnd.Add(deletedObject);
                            }
                        }
                    }

                    var undoObjectLookup = new UndoObjectLookup(serializedDeletedObjects, finalDeletedObjects, deletedObjectsWeCanLookupAtEnd);
                    objectLookupHandler = ObjectLookup.RegisterNewLookupHandler(undoObjectLookup);
                    // Operations are undone from last to first, so each one sees the model as it
                    // was right after it ran.
                    for(var currentOperationIndex = operations.Count - 1; currentOperationIndex >= 0; currentOperationIndex--)
                    {
                        var op = operations[currentOperationIndex];
                        op.Undo(undoObjectLookup);
                        Log(() => "Undo #" + currentOperationIndex + " " + op);
                    }
                }
                finally
                {
                    // Registers again the handler returned when the temporary lookup was
                    // installed, even if an operation throws; if installing failed, nothing is
                    // registered.
                    if (objectLookupHandler != null)
                    {
                        ObjectLookup.RegisterNewLookupHandler(objectLookupHandler);
                    }
                }
            }

            public void Redo()
            {
                // Only an ended command can be redone; RedoObjectLookup gets the snapshots and ids
                // of the objects this command created.
                DebugExtensions.MustBeTrue(ended);
                
                ObjectLookup.ILookupHandler? objectLookupHandler = null;
                try
                {
                    var redoObjectLookup = new RedoObjectLookup(serializedNewObjects, initialCreatedObjects);
                    objectLookupHandler = ObjectLookup.RegisterNewLookupHandler(redoObjectLookup);

                    var operationNum = 0;
                    foreach (var op in operations)
                    {
                        // The counter advances inside the lambda, which Log runs only when tracing
                        // is on.
                        Log(() => "Redo #" + operationNum++ + " " + op);
                        op.Redo(redoObjectLookup);
                    }
                }
                finally
                {
                    if (objectLookupHandler != null)
                    {
                        ObjectLookup.RegisterNewLookupHandler(objectLookupHandler);
                    }
                }
            }

            /// <summary>
            /// Objects created in this command and not yet snapshotted, kept in insertion order
            /// with removal by item; null until the first OnNew and again after
            /// SerializeAllNewObjects.
            /// </summary>
            private C5.HashedLinkedList<ITrackableObject> newObjects;
            /// <summary>
            /// initialCreatedObjects holds ids created in this command that were not deleted
            /// earlier in it; finalDeletedObjects holds ids deleted in it, minus any created again
            /// afterwards.
            /// </summary>
            private HashSet<IObjectIdentifier> initialCreatedObjects;
            private HashSet<IObjectIdentifier> finalDeletedObjects;

            private void SerializeNewObject(ITrackableObject obj)
            {
                serializedNewObjects.Add(obj, ChildrenAddActionForNewObjects);
                // Clearing New marks the object as captured by a snapshot.
                obj.New = false;
            }

            private void SerializeAllNewObjects()
            {
                if (newObjects != null)
                {
                    if (serializedNewObjects == null)
                    {
                        serializedNewObjects = new ServiceStudio.Undo.Serialization.SerializedObjects();
                    }
                    // Takes the first item each time instead of enumerating, because serializing
                    // one object can remove its children from newObjects through
                    // ChildrenAddActionForNewObjects.
                    while (!newObjects.IsNullOrEmpty())
                    {
                        var newObj = newObjects.First();
                        newObjects.Remove(newObj);
                        SerializeNewObject(newObj);
                    }
                    newObjects = null;
                }
            }

            private void ChildrenAddActionForDeletedObjects(ITrackableObject child, bool isEmbedded)
            {
                // A non-embedded child of a deleted object is recorded as its own deletion, with
                // its own DeleteObject operation and snapshot; embedded children are left to the
                // parent's snapshot.
                if (!isEmbedded)
                {
                    OnDelete(child);
                }
            }

            private void ChildrenAddActionForNewObjects(ITrackableObject child, bool isEmbedded)
            {
                // Only children still pending as new are handled: embedded ones just lose the New
                // flag, others get their own snapshot, which recurses into their children.
                if (newObjects.Remove(child))
                {
                    if (isEmbedded)
                    {
                        child.New = false;
                    }
                    else
                    {
                        SerializeNewObject(child);
                    }
                }
            }

            public void OnNew(ITrackableObject obj)
            {
                if (newObjects == null)
                {
                    newObjects = new C5.HashedLinkedList<ITrackableObject>();
                }
                // Asserts the object was not already pending as new.
                DebugExtensions.MustBeTrue(newObjects.Add(obj));
                var objectIdentifier = obj.Id.AndCheckNotNull();
                Add(new CreateObject(objectIdentifier));

                // Example: an id deleted earlier in this command and now created again is removed
                // from finalDeletedObjects and not added to initialCreatedObjects, so the two
                // cancel out.
                if (finalDeletedObjects == null || !finalDeletedObjects.Remove(objectIdentifier))
                {
                    // Only add object identifiers if the object wasn't created and also deleted inside this command already

                    if (initialCreatedObjects == null)
                    {
                        initialCreatedObjects = new HashSet<IObjectIdentifier>();
                    }

                    initialCreatedObjects.Add(objectIdentifier);
                }
            }

            public void OnDelete(ITrackableObject obj)
            {
                if (finalDeletedObjects == null)
                {
                    finalDeletedObjects = new HashSet<IObjectIdentifier>();
                }

                // Deleting the same id twice in one command records nothing the second time.
                if (!finalDeletedObjects.Add(obj.Id))
                {
                    return;
                }

                // Pending new objects are snapshotted before the deleted object is, so objects
                // created earlier in this command are captured while still present.
                SerializeAllNewObjects();
                if (serializedDeletedObjects == null)
                {
                    serializedDeletedObjects = new ServiceStudio.Undo.Serialization.SerializedObjects();
                }

                // The callback turns each non-embedded child into its own OnDelete.
                serializedDeletedObjects.Add(obj, ChildrenAddActionForDeletedObjects);
                IObjectIdentifier objectIdentifier = obj.Id;
                Add(new DeleteObject(objectIdentifier));
            }    

            private bool ended;

            public bool IsEnded
            {
                get { return ended; }
            }

            private DateTime endTime;

            public DateTime EndTime
            {
                get { return endTime; }
            }

            public void ResetEndTime()
            {
                endTime = DateTime.Now;
            }

            public void End()
            {
                DebugExtensions.MustBeFalse(ended);
                ended = true;
                endTime = DateTime.Now;
                // Duration() takes the absolute value, so a clock set back between start and end
                // still gives a non-negative span.
                duration = (endTime - startTime).Duration();
            }

            public void SetDescription(string description)
            {
                // Example: "Rename Action. " becomes "Rename Action"; dots and spaces inside the
                // text stay.
                this.description = description.TrimEnd('.', ' ');
            }

            public void ReOpen()
            {
                // Clears ChangeTrackerIncreased; only an ended command that has not been closed
                // can reopen.
                ChangeTrackerIncreased = false;
                DebugExtensions.MustBeTrue(ended);
                DebugExtensions.MustBeFalse(closed);
                ended = false;
            }

            private bool closed;

            public void Close()
            {
                DebugExtensions.MustBeTrue(ended);
                DebugExtensions.MustBeFalse(closed);

                // Snapshots every object still pending as new so a later Redo can recreate them,
                // then drops the invalidation dedup set.
                SerializeAllNewObjects();
                invalidateCacheOperations = null;
                closed = true;
            }

            public void Rollback(IBaseTopLevelPresenter aggregator)
            {
                try
                {
                    // Undo does not require End, which lets an open command be undone; the pending
                    // expression rebinds of every loaded eSpace are cleared afterwards even if
                    // Undo throws.
                    Undo();
                    invalidateCacheOperations = null;
                }
                finally
                {
                    foreach (var eSpace in GetOpenedESpaces(aggregator).Where(e => e.IsLoaded))
                    {
                        eSpace.ClearPendingExpressionRebinds();
                    }
                }
            }

            public void Dispose()
            {
                // Disposes every operation that is IDisposable, clears New on objects never
                // snapshotted, and disposes both snapshot sets.
                operations.OfType<IDisposable>().Apply(op => op.Dispose());
                if (newObjects != null)
                {
                    foreach (var newObject in newObjects)
                    {
                        newObject.New = false;
                    }
                }
                if (serializedNewObjects != null)
                {
                    serializedNewObjects.Dispose();
                }
                if (serializedDeletedObjects != null)
                {
                    serializedDeletedObjects.Dispose();
                }
            }

            public bool WasDeleted(ITrackableObject obj)
            {
                // With no deletions recorded in the command the result is false.
                return finalDeletedObjects?.Contains(obj.Id) == true;
            }

            public bool IgnoreHealedObjects { get; set; }

            public bool IgnoreIntelliWarpOperations { get; set; }
        }
    }
}

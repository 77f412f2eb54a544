/*
 * Holds the state of one command execution and links to the enclosing execution through Parent, so
 * contexts form a chain. The constructor sets the allowed task ids and the repeat id. The phase
 * flags (before start, completion) are set by callers after construction. The derived properties
 * walk the Parent chain to tell whether any ancestor is in a phase and whether this context counts
 * as nested.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Commands
{
    public sealed class CommandExecutionContext
    {
        public readonly CommandExecutionContext Parent;
        public readonly bool IsReadOnly;
        /// <summary>
        /// Used as a set of task ids; the shown code only ever stores true as a value.
        /// </summary>
        public readonly ConcurrentDictionary<int, bool> AllowedTasks = new();
        public readonly Guid CommandRepeatId;
        public readonly bool SkipGlobalStateCheck;
        public readonly bool SkipViewRefresh;
        public readonly string? Description;
        public readonly Presenter.PresenterContext PresenterContext;
        public readonly int OriginatorThreadId;

        [DebuggerNonUserCode]
        public CommandExecutionContext(
            int originatorThreadId,
            CommandExecutionContext? parent,
            Presenter.PresenterContext presenterContext,
            bool commandIsReadOnly,
            Guid commandRepeatId,
            bool skipGlobalStateCheck = false,
            bool skipViewRefresh = false,
            string? description = null)
        {
            Parent = parent;
            PresenterContext = presenterContext;
            OriginatorThreadId = originatorThreadId;

            // A child reuses its parent's task ids and does not add the current task. Only a root,
            // or a child whose parent has no ids, takes Task.CurrentId. Outside any task, the set
            // stays empty.
            if (parent is not null && parent.AllowedTasks.Any())
            {
                AllowedTasks.AddRange(parent.AllowedTasks);
            }
            else if (Task.CurrentId is { } taskId)
            {
                AllowedTasks.TryAdd(taskId, true);
            }

            IsReadOnly = commandIsReadOnly;
            SkipGlobalStateCheck = skipGlobalStateCheck;
            SkipViewRefresh = skipViewRefresh;
            // Guid.Empty asks for a fresh id, while a non-empty id is kept as passed, so
            // executions given the same id share it.
            if (commandRepeatId.Equals(Guid.Empty))
            {
                CommandRepeatId = Guid.NewGuid();
            }
            else
            {
                CommandRepeatId = commandRepeatId;
            }
            Description = description;
        }
         

        public bool IsInsideBeforeCommandStart { get; set; }

        public bool IsInsideCommandComplete { get; set; }

        public bool WasRolledBack { get; set; }

        public bool ShouldRollback { get; set; }

        /// <summary>
        /// Inside anything but the command itself.
        /// </summary>
        [DebuggerNonUserCode]
        public bool IsInsideAnyBeforeCommandStart => IsInsideBeforeCommandStart || (Parent?.IsInsideAnyBeforeCommandStart ?? false);

        /// <summary>
        /// Other commands should not registered themselves as nested commands.
        /// </summary>
        [DebuggerNonUserCode]
        public bool IsInsideAnyCommandComplete => IsInsideCommandComplete || (Parent?.IsInsideAnyCommandComplete ?? false);

        /// <summary>
        /// Returns true when this context is in neither phase; otherwise it defers to Parent. For
        /// example, a root that is inside before-start returns false, while its child in neither
        /// phase returns true.
        /// </summary>
        [DebuggerNonUserCode]
        public bool IsInsideCommand => !IsInsideBeforeCommandStart && !IsInsideCommandComplete ? true : (Parent?.IsInsideCommand ?? false);

        /// <summary>
        /// Other commands should not registered themselves as nested commands.
        /// </summary>
        [DebuggerNonUserCode]
        public bool IsNested
        {
            get
            {
                if (Parent is null)
                {
                    return false;
                }

                // && binds tighter than ||, so this reads as (!Parent.IsNested && before-start) ||
                // (!Parent.IsNested && complete). A parent that is nested itself always makes this
                // context nested. A non-nested parent makes it non-nested only while the parent is
                // in one of those two phases.
                if (!Parent.IsNested && Parent.IsInsideBeforeCommandStart || !Parent.IsNested && Parent.IsInsideCommandComplete)
                {
                    return false;
                }

                return true;
            }
        }

        public override string ToString()
        {
            // Parent is formatted recursively, so the string describes the whole chain up to the
            // root.
            return $"Context {Description} - Thread {OriginatorThreadId} RepeatId {CommandRepeatId} Parent: {Parent}";
        }
    }
}

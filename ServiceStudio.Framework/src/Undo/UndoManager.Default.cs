using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ServiceStudio.Common;
using ServiceStudio.Presenter;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.Undo
{
    public static partial class UndoManager
    {
        /// <summary>
        /// Weak per-presenter table, so handlers don't keep a closed presenter alive.
        /// </summary>
        private static readonly ConditionalWeakTable<IBaseTopLevelPresenter, IDictionary<string, Func<bool>>> UndoRequestedEvents = new();

        private static readonly object UndoRequestedEventsObject = new();
        
        private static IDictionary<string, Func<bool>> GetUndoRequestedEventHandlers(IBaseTopLevelPresenter aggregator)
        {
            lock (UndoRequestedEventsObject)
            {
                if (UndoRequestedEvents.TryGetValue(aggregator, out var undoCommandsResult))
                {
                    return undoCommandsResult;
                }

                var commandHandlers = new Dictionary<string, Func<bool>>();
                UndoRequestedEvents.Add(aggregator, commandHandlers);
                return commandHandlers;
            }
        }

        /// <summary>
        /// Asks the handlers subscribed for the commands about to be undone whether the undo may go on.
        /// </summary>
        /// <param name="aggregator">Presenter calling Undo method</param>
        /// <param name="aggregatorCommands">all commands associated with the caller Aggregator</param>
        /// <param name="count">How many commands to undo</param>
        /// <returns>true to continue with Undo. false otherwise</returns>
        private static bool ShouldProceedWithUndo(IBaseTopLevelPresenter aggregator, MRUList<CommandData>? aggregatorCommands, int count)
        {
            // Nothing to undo
            if(aggregatorCommands == null)
            {
                return true;
            }

            var commandHandlers = GetUndoRequestedEventHandlers(aggregator);
            
            // no subscribed handlers - this is normally used for areas that don't need any confirmation popup
            if (commandHandlers.IsNullOrEmpty())
            {
                return true;
            }

            // subscribed handlers
            foreach (var commandData in aggregatorCommands.Take(count))
            {
                // Handlers are keyed by command description; commands without one are not asked.
                if (commandData != null && commandHandlers.TryGetValue(commandData.Description, out var handler))
                {
                    // A null handler, left when every subscriber has unsubscribed, counts as
                    // approval.
                    if (!(handler?.Invoke() ?? true))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}

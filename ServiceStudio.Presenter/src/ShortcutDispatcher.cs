/*
 * Routes a pressed shortcut key through the given interaction contexts in order, running the first
 * enabled command found. Contexts whose request yields several matching commands are reported to
 * telemetry and skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;
using BridaNia.ServiceStudio.ShortcutKeys;
using ServiceStudio.Common.Observability;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

internal static class ShortcutDispatcher
{
    // return true if someone else process the command and is done
    public static bool Dispatch(ShortcutKey ShortcutKey, IEnumerable<InteractionType> interactions, Func<InteractionType, ShortcutKey, IEnumerable<InteractionItem>> request)
    {
        // Default interaction values are skipped, so the request is never called for them.
        foreach (var interaction in interactions.Where(i => i != default(InteractionType)))
        {
            IEnumerable<InteractionItem> items = request(interaction, ShortcutKey);
            InteractionItem? item = items.FirstIfSingleOrDefault();

            if (item != null)
            {
                if (item.IsEnabled)
                {
                    item.Action();
                    return true;
                }
                else if (item.AllowToBubbleUpWhenDisabledOnKeyPress)
                {
                    // A disabled command that allows bubbling passes the key on to the next
                    // interaction context.
                    continue;
                }
                else
                {
                    // A disabled command that does not allow bubbling still consumes the key, so
                    // later contexts and the OS never see it.
                    return true;
                }
            }
            else if (items.CountBiggerThan(1))
            {
                // Multiple commands are associated to the same shortcut
                var eventName = OSSTelemetryConstants.StatisticsEvents.MultipleCommandsRequestedForShortcut;
                // The shortcut and the number of matching commands are recorded; no command runs
                // and the loop moves on to the next interaction.
                var parameters = new TelemetryParameters();
                parameters.Add(OSSTelemetryConstants.ParameterNames.Shortcut, ShortcutKey.ToString());
                parameters.Add(OSSTelemetryConstants.ParameterNames.ShortcutCommandCountParameter, items.Count().ToString());
                SSTelemetry.Statistics.Generic(eventName, parameters);
            }
        }

        return false; //Should still bubble up to OS/VS
    }
}

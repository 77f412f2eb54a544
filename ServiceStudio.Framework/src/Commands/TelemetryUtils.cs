/*
 * Wraps command execution so that each run reports a "rec.Command" telemetry event with the
 * command name, the target and presenter as strings, a type, the elapsed UTC time, the result's
 * telemetry objects and the eSpace type and key.
 */
using System;
using ServiceStudio.Model;
using ServiceStudio.Presenter;
using ServiceStudio.Telemetry;
using ServiceStudio.Telemetry.Data;

namespace ServiceStudio.Commands;

public static class TelemetryUtils
{
    [System.Diagnostics.DebuggerNonUserCode]
    public static CommandResult Command(
        string cmdName,
        ICommandTarget cmdTarget,
        IPresenter targetPresenter,
        string type,
        ESpace eSpace,
        Func<CommandResult> body)
    {
        var cmdNameToSend = cmdName;
        // Target and presenter are turned into strings before the body runs, so the event records
        // their state at the start.
        var cmdTargetToSend = $"{cmdTarget}";
        var targetPresenterToSend = $"{targetPresenter}";
        var typeToSend = type;

        // With no eSpace, both extra values are null.
        var extraInfo = new TelemetryParameters
        {
            {"espaceType", eSpace?.ESpaceType.ToString()},
            {"espaceKey", eSpace?.Key.ToString()}
        };

        // The using declaration disposes after the body returns, so Dispose sends the event; if
        // the body throws, Dispose still runs with Result unset and reports null objects.
        using var ct = new CommandTelemetry(cmdNameToSend,
            cmdTargetToSend, targetPresenterToSend, typeToSend, extraInfo);
        var result = body.Invoke();
        ct.Result = result;
        return result;
    }

    private sealed class CommandTelemetry : IDisposable
    {
        private readonly string commandName;
        private readonly string commandTarget;
        private readonly string targetPresenter;
        private readonly string type;
        private readonly DateTime? startDate;
        private readonly ITelemetryParameters extraInfo;

        public CommandTelemetry(string commandName, string commandTarget, string targetPresenter, string type,
            ITelemetryParameters extraInfo = null)
        {
            this.commandName = commandName;
            this.commandTarget = commandTarget;
            this.targetPresenter = targetPresenter;
            this.type = type;

            // Duration is measured from construction to Dispose.
            startDate = DateTime.UtcNow;
            this.extraInfo = extraInfo;
        }

        public CommandResult Result { private get; set; }

        public void Dispose()
        {
            SSTelemetry.Command.General("rec.Command",
                commandName,
                commandTarget,
                targetPresenter,
                type,
                (DateTime.UtcNow - startDate),
                Result?.ObjectsForTelemetry,
                extraInfo);
        }
    }
}

/*
 * A logging service that puts "Client: " in front of every message before passing it to
 * LoggingService. For example, "paused" is logged as "Client: paused".
 */
using BridaNia.Model.DependenciesProviders;
using System.Diagnostics;

namespace ServiceStudio.Presenter.Debugger.Services
{
    public class ClientLoggingService : LoggingService
    {

        public ClientLoggingService(TraceSwitch traceSwitch, IExceptionLogger exceptionLogger) : base(traceSwitch, exceptionLogger)
        {
        }

        public override void LogMessage(string message)
        {
            base.LogMessage("Client: " + message);
        }
    }
}

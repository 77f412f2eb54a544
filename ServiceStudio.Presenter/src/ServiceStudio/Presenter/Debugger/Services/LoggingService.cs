/*
 * Writes debugger log messages to a trace switch, and also to the console when the
 * WriteDebuggerLogsOnConsole feature is on. Exceptions go to the exception logger as silent soft
 * errors, together with any extra info. LogMessage is virtual so a subclass can change the text
 * before it is logged.
 */
using BridaNia.Model.DependenciesProviders;
using ServiceStudio.Common;
using ServiceStudio.Common.FeatureManagement;
using ServiceStudio.CrashAPI;
using ServiceStudio.PluginAPI.Debugger;
using System;
using System.Diagnostics;

namespace ServiceStudio.Presenter.Debugger.Services
{
    public class LoggingService : ILoggingService
    {
        private readonly TraceSwitch traceSwitch;
        private readonly IExceptionLogger exceptionLogger;

        public LoggingService(TraceSwitch traceSwitch, IExceptionLogger exceptionLogger)
        {
            this.traceSwitch = traceSwitch;
            this.exceptionLogger = exceptionLogger;
        }

        public virtual void LogMessage(string message)
        {
            // Console output is added to the trace output; it never replaces it.
            if(FeaturesProvider.Values.WriteDebuggerLogsOnConsole)
            {
                Console.WriteLine(message);
            }
            this.traceSwitch.WriteLine(message);
        }

        public void LogException(Exception exception, string extraInfo = null)
        {
            this.exceptionLogger.LogException(exception, extraInfo, ExceptionType.SILENT_SOFT);
        }
    }
}

using System;
using System.Diagnostics;

namespace ServiceStudio.Plugin.SOAP
{
    /// <summary>
    /// Auxiliar class for traces
    /// </summary>
    public static class TraceHelper
    {
        /// <summary>
        /// Gets the <see cref="StackFrame"/> of the current method
        /// </summary>
        /// <param name="deepInStack">Number of levels in stack trace where to fetch the info (1 = current method ; 2 = method caller ; etc)</param>
        /// <returns>The <see cref="StackFrame"/> of the selected method</returns>
        public static StackFrame GetFrame(int deepInStack = 1)
        { 
            // Frame 0 would be this method, so the default 1 is the caller. An index past the
            // stack depth returns null, which GetBasicInfo tolerates.
            return new StackTrace(true).GetFrame(deepInStack);
        }

        /// <summary>
        /// Helper method to get detailed information about an exception
        /// </summary>
        /// <param name="ex">Exception to inspect</param>
        /// <returns>Detailed string about the exception</returns>
        public static string GetExceptionInfo(Exception ex)
        { 
            // The stack trace is null for an exception that was never thrown, giving an empty
            // trace in the message.
            return $"[Exception] '{ex.GetType().Name}' Message: '{ex.Message}' with stack trace '{ex.StackTrace}'.";
        }

        /// <summary>
        /// Helper method to get the no success string including information about the given method frame (what method), and the trace switch (what class stood behind the method).
        /// </summary>
        /// <param name="frame">Stack frame associated with the method</param>
        /// <param name="traceSwitch">Trace switch (to print the class description and name)</param>
        /// <returns>The information about the method call and the no success </returns>
        public static string NoSuccess(StackFrame frame, TraceSwitch traceSwitch)
        { 
            // For example "[Operation] 'Call' inside 'SOAP' finished without success." when the
            // method is Call and the switch description is SOAP.
            return $"{GetBasicInfo(frame, traceSwitch)} finished without success.";
        }

        /// <summary>
        ///  Helper method to get information about a method and the class that it belongs to.
        /// </summary>
        /// <param name="frame">Stack frame associated with the method</param>
        /// <param name="traceSwitch">Trace switch (to print the class description and name)</param>
        /// <returns>The string with the information about the method call</returns>
        public static string GetBasicInfo(StackFrame frame, TraceSwitch traceSwitch)
        { 
            // A null frame gives an empty method name, but traceSwitch must not be null. The
            // trailing space lets callers append text directly.
            return $"[Operation] '{frame?.GetMethod().Name}' inside '{traceSwitch.Description}' ";
        }

        /// <summary>
        /// Helper method to get information about a method, the class that it belongs to and an error message
        /// </summary>
        /// <param name="frame">Stack frame associated with the method</param>
        /// <param name="traceSwitch">Trace switch (to print the class description and name)</param>
        /// <param name="errorMessage">Message of the error</param>
        /// <returns>The string with the information about the method call and the error message</returns>
        public static string GetErrorInfo(StackFrame frame, TraceSwitch traceSwitch, string errorMessage)
        {
            return $"{GetBasicInfo(frame, traceSwitch)} got the error '{errorMessage}'.";
        }
        /// <summary>
        /// Helper method to get information about a start of soap operation, the class that it belongs to
        /// </summary>
        /// <param name="frame">Stack frame associated with the method</param>
        /// <param name="traceSwitch">Trace switch (to print the class description and name)</param>
        /// <returns>The string with the information about the method call</returns>
        public static string StartSoapOperation(StackFrame frame, TraceSwitch traceSwitch)
        {
            // Produces the same text as GetBasicInfo.
            return $"[Operation] '{frame?.GetMethod().Name}' inside '{traceSwitch.Description}' ";
        }




        /// <summary>
        /// Writes a title line for the operation that follows, when the switch traces information.
        /// </summary>
        public static void LogTitle(this TraceSwitch traceSwitch, string title)
        {
            if (traceSwitch.TraceInfo)
            {
                Trace.WriteLine($"===== {title} =====", traceSwitch.DisplayName);
            }
        }

        /// <summary>
        /// Writes the rows as a table under the title; the first row holds the column names.
        /// </summary>
        public static void LogTableVariables(this TraceSwitch traceSwitch, System.Collections.Generic.IEnumerable<string[]> rows, string title)
        {
            if (!traceSwitch.TraceInfo)
            {
                return;
            }
            Trace.WriteLine(title, traceSwitch.DisplayName);
            foreach (var row in rows)
            {
                Trace.WriteLine("  | " + string.Join(" | ", row) + " |", traceSwitch.DisplayName);
            }
        }
    }
}

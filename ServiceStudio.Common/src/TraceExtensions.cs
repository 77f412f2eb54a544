using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;

namespace ServiceStudio.Common {
    /// <summary>
    /// Tracing through a TraceSwitch: lines are written to System.Diagnostics.Trace, with the switch's name as
    /// category, only when the switch lets them through; operations are written as a start line, an indented body
    /// and an end line.
    /// </summary>
    public static class TraceExtensions {
        public static void WriteLine(this TraceSwitch traceSwitch, string format, params object[] args) {
            if (traceSwitch != null && traceSwitch.TraceVerbose) {
                Trace.WriteLine(Format(format, args), traceSwitch.DisplayName);
            }
        }

        public static void WriteLineVerbose(this TraceSwitch traceSwitch, string format, params object[] args) {
            traceSwitch.WriteLine(format, args);
        }

        public static void WriteLineInfo(this TraceSwitch traceSwitch, string format, params object[] args) {
            if (traceSwitch != null && traceSwitch.TraceInfo) {
                Trace.WriteLine(Format(format, args), traceSwitch.DisplayName);
            }
        }

        public static void WriteLineError(this TraceSwitch traceSwitch, string format, params object[] args) {
            if (traceSwitch != null && traceSwitch.TraceError) {
                Trace.WriteLine(Format(format, args), traceSwitch.DisplayName);
            }
        }

        /// <summary>
        /// Whether the switch lets the verbose lines through.
        /// </summary>
        public static bool IsOn(this TraceSwitch traceSwitch) {
            return traceSwitch != null && traceSwitch.TraceVerbose;
        }

        /// <summary>
        /// Runs the action only when the switch is on, so the trace text is not even built otherwise.
        /// </summary>
        public static void IfOn(this TraceSwitch traceSwitch, Action action) {
            if (traceSwitch.IsOn()) {
                action();
            }
        }

        public static void IncrIndentation(this TraceSwitch traceSwitch) {
            if (traceSwitch != null && traceSwitch.TraceVerbose) {
                Trace.Indent();
            }
        }

        public static void DecrIndentation(this TraceSwitch traceSwitch) {
            if (traceSwitch != null && traceSwitch.TraceVerbose) {
                Trace.Unindent();
            }
        }

        /// <summary>
        /// Writes the start of the operation and indents what follows; disposing the result ends it.
        /// </summary>
        public static IDisposable StartOperation(this TraceSwitch traceSwitch, string operation) {
            traceSwitch.WriteLine("Start: " + operation);
            traceSwitch.IncrIndentation();
            return new Operation(traceSwitch, operation);
        }

        public static void EndOperation(this TraceSwitch traceSwitch, string operation) {
            traceSwitch.DecrIndentation();
            traceSwitch.WriteLine("End: " + operation);
        }

        /// <summary>
        /// Lazy forms of WriteLine, StartOperation and EndOperation: the text is built only when the switch
        /// lets the lines through.
        /// </summary>
        public static void WriteLine(this TraceSwitch traceSwitch, Func<string> message) {
            if (traceSwitch.IsOn()) {
                Trace.WriteLine(message(), traceSwitch.DisplayName);
            }
        }

        public static IDisposable StartOperation(this TraceSwitch traceSwitch, Func<string> operation) {
            return traceSwitch.StartOperation(traceSwitch.IsOn() ? operation() : null);
        }

        public static void EndOperation(this TraceSwitch traceSwitch, Func<string> operation) {
            traceSwitch.EndOperation(traceSwitch.IsOn() ? operation() : null);
        }

        /// <summary>
        /// The exception, then its inner exceptions, outermost first (all the branches of an AggregateException).
        /// </summary>
        public static IEnumerable<Exception> GetInnerExceptions(this Exception exception) {
            if (exception == null) {
                yield break;
            }
            yield return exception;
            var inner = exception is AggregateException aggregate ? aggregate.InnerExceptions : (IEnumerable<Exception>) new[] { exception.InnerException };
            foreach (var e in inner.SelectMany(GetInnerExceptions)) {
                yield return e;
            }
        }

        /// <summary>
        /// The stack traces of the exception and of its inner exceptions, innermost first, each after its type and message.
        /// </summary>
        public static string GetStackTrace(this Exception exception) {
            return string.Join(Environment.NewLine + "--- outer exception ---" + Environment.NewLine,
                exception.GetInnerExceptions().Reverse().Select(e => e.GetType() + ": " + e.Message + Environment.NewLine + e.StackTrace));
        }

        /// <summary>
        /// The value as written in logs and crash data: "null", or its text followed by its type.
        /// </summary>
        public static string ToLogInfo(this object value) {
            if (value == null) {
                return "null";
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture) + " (" + value.GetType().FullName + ")";
        }

        private static string Format(string format, object[] args) {
            return args == null || args.Length == 0 ? format : string.Format(CultureInfo.InvariantCulture, format, args);
        }

        private sealed class Operation : IDisposable {
            private readonly TraceSwitch traceSwitch;
            private readonly string operation;
            private bool ended;

            public Operation(TraceSwitch traceSwitch, string operation) {
                this.traceSwitch = traceSwitch;
                this.operation = operation;
            }

            public void Dispose() {
                if (!ended) {
                    ended = true;
                    traceSwitch.EndOperation(operation);
                }
            }
        }
    }
}

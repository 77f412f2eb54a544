using System;
using System.Diagnostics;
using System.Globalization;

namespace BridaNia.RuntimeCommon {

    /// <summary>
    /// The platform log, written through System.Diagnostics.Trace (so any configured trace
    /// listener receives it). Each line carries the time, the level and the message; messages with
    /// arguments are formatted with string.Format. Debug lines are written only while
    /// <see cref="DebugEnabled"/> is set.
    /// </summary>
    public static class OSTrace {

        public static bool DebugEnabled { get; set; } = Debugger.IsAttached;

        private static void Write(string level, string message) {
            Trace.WriteLine(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + " [" + level + "] " + message);
        }

        private static string Format(string format, object[] args) {
            if (args == null || args.Length == 0) {
                return format;
            }
            try {
                return string.Format(CultureInfo.InvariantCulture, format, args);
            } catch (FormatException) {
                // Logging never fails: a text whose braces do not fit the arguments is written as
                // it is, followed by the arguments.
                return format + " [" + string.Join(", ", args) + "]";
            }
        }

        public static void Debug(string format, params object[] args) {
            if (DebugEnabled) {
                Write("DEBUG", Format(format, args));
            }
        }

        public static void Info(string format, params object[] args) {
            Write("INFO", Format(format, args));
        }

        public static void Warning(string format, params object[] args) {
            Write("WARNING", Format(format, args));
        }

        public static void Error(string format, params object[] args) {
            Write("ERROR", Format(format, args));
        }

        public static void Debug(string message, Exception exception) {
            if (DebugEnabled) {
                Write("DEBUG", message + Environment.NewLine + exception);
            }
        }

        public static void Info(string message, Exception exception) {
            Write("INFO", message + Environment.NewLine + exception);
        }

        public static void Warning(string message, Exception exception) {
            Write("WARNING", message + Environment.NewLine + exception);
        }

        public static void Error(string message, Exception exception) {
            Write("ERROR", message + Environment.NewLine + exception);
        }

        public static void Exception(Exception exception) {
            Write("ERROR", exception.ToString());
        }
    }
}

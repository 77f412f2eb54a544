using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace BridaNia.RuntimeCommon.Utils {

    public static class ExceptionUtils {

        /// <summary>
        /// The messages of the exception and of all its inner exceptions (every branch of an
        /// AggregateException), in order and without repeats, joined with " -> ".
        /// </summary>
        public static string GetFlattenedErrorMessage(this Exception exception) {
            return string.Join(" -> ", Chain(exception).Select(e => e.Message).Where(m => !string.IsNullOrEmpty(m)).Distinct());
        }

        /// <summary>
        /// The type and stack trace of the exception and of each inner exception, outermost first.
        /// </summary>
        public static string GetExceptionStack(this Exception exception) {
            var sb = new StringBuilder();
            foreach (var e in Chain(exception)) {
                if (sb.Length > 0) {
                    sb.AppendLine("--->");
                }
                sb.AppendLine(e.GetType().FullName);
                if (e.StackTrace != null) {
                    sb.AppendLine(e.StackTrace);
                }
            }
            return sb.ToString();
        }

        private static IEnumerable<Exception> Chain(Exception exception) {
            if (exception == null) {
                yield break;
            }
            yield return exception;
            var inner = exception is AggregateException aggregate ? aggregate.InnerExceptions : (IEnumerable<Exception>)new[] { exception.InnerException };
            foreach (var child in inner) {
                foreach (var e in Chain(child)) {
                    yield return e;
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;

using Newtonsoft.Json;

namespace BridaNia.Telemetry.Events
{
    /*
     *  TelemetryBaseError is split into two classes: TelemetryInnerError and TelemetryError.
     *  The former is used for inner exceptions and the latter is used for the exception that
     *  generated the errors in the first place. They are split here for greater backwards compatibility
     *  with renderers that do not support inner errors.
     */
    public abstract class TelemetryBaseError : TelemetryEvent, ITelemetryErrorEvent
    {
        [JsonProperty("class")]
        public string Class;

        [JsonProperty("msg")]
        public string Message;

        [JsonProperty("stack")]
        public TelemetryStackLine[] Stack;

        [JsonProperty("unrecoverable")]
        public bool Unrecoverable;

        [JsonProperty("exceptionScope")]
        public string ExceptionScope;

        [JsonProperty("crashExperience")]
        public string CrashExperience;

        protected TelemetryBaseError() : base(EventType.Error)
        {
        }

        /// <summary>
        /// exception must not be null, since its type and message are read at once. Optional
        /// strings default to empty, not null, so they still appear in the JSON.
        /// </summary>
        protected TelemetryBaseError(Exception exception, TelemetryStackLine[] stack = null, bool isUnrecoverable = false, string exceptionScope = "", string crashExperience = "")
            : this()
        {
            Class = exception.GetType().FullName;
            // Keeps the message to at most 2010 characters: the first 2000, followed by "
            // <Trimmed>".
            Message = exception.Message.Length > 2000 ? exception.Message.Substring(0, 2000) + " <Trimmed>" : exception.Message;
            // A stack the caller supplies takes precedence. Pass null to build one from the
            // exception.
            Stack = stack ?? BuildStackTrace(exception);
            Unrecoverable = isUnrecoverable;
            ExceptionScope = exceptionScope;
            CrashExperience = crashExperience;
        }

        /// <summary>
        /// Renders a method as name, generic arguments and parameters. For example, a generic Map
        /// with a List&lt;int&gt; parameter gives "Map[T](List`1 items)". Only a MethodInfo can be
        /// generic, so constructors skip the bracket part.
        /// </summary>
        private static string GenerateMethodName(MethodBase method)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append(method.Name);

            if (method is MethodInfo && method.IsGenericMethod)
            {
                var args = method.GetGenericArguments();
                builder.Append("[");
                builder.Append(string.Join(",", args.Select(arg => arg.Name)));
                builder.Append("]");
            }

            builder.Append("(");
            var parameters = method.GetParameters();
            var paramBullShit = string.Join(",", parameters.Select(parameter => (parameter.ParameterType.Name ?? "<UnknownType>") + " " + parameter.Name));
            builder.Append(paramBullShit);
            builder.Append(")");
            return builder.ToString();
        }

        /// <summary>
        /// Errors while reading frames become a single placeholder line and are never thrown. The
        /// result is empty only when every frame lacks a method.
        /// </summary>
        public static TelemetryStackLine[] BuildStackTrace(Exception e)
        {
            var stack = new List<TelemetryStackLine>();
            try
            {
                // Passing true requests file, line and column data, which is present only when
                // symbols are available.
                var stackTrace = new StackTrace(e, true);
                var frames = stackTrace.GetFrames() ?? Enumerable.Empty<StackFrame>();
                int framesCount = frames.Count();
                // An exception that was never thrown has no frames. The placeholder keeps the
                // stack from being empty.
                if (framesCount <= 0)
                {
                    stack.Add(new TelemetryStackLine()
                    {
                        Filename = "none",
                        LineNumber = 0
                    });
                }
                else
                {
                    foreach (var frame in frames)
                    {
                        var method = frame.GetMethod();
                        if (method == null)
                        {
                            continue;
                        }
                        // Workaround a .NET bug
                        int lineNumber = frame.GetFileLineNumber();
                        // Without symbols the line is 0, so the IL offset is stored in LineNumber
                        // instead. That value is then an offset, not a source line.
                        if (lineNumber == 0)
                        {
                            lineNumber = frame.GetILOffset();
                        }

                        int columnNumber = frame.GetFileColumnNumber();
                        string methodName = GenerateMethodName(method);
                        string fileName = frame.GetFileName();

                        // ReflectedType can be null, for example for dynamic or global methods.
                        string className = method.ReflectedType != null ? method.ReflectedType.FullName : "(unknown)";

                        var stackLine = new TelemetryStackLine()
                        {
                            Filename = fileName,
                            LineNumber = lineNumber,
                            ColumnNumber = columnNumber,
                            Method = methodName,
                            Class = className
                        };

                        stack.Add(stackLine);
                    }
                }
            }
            catch (Exception exc)
            {
                // The reason for the failure is reported in the Method field, since no real frame
                // exists.
                stack.Add(new TelemetryStackLine()
                {
                    Filename = "none",
                    LineNumber = 0,
                    Method = "Failed to obtain stack: " + exc.Message
                });
            }

            return stack.ToArray();
        }
    }

    /// <summary>
    /// Top-level error. InnerError holds only the immediate inner exception, because
    /// TelemetryInnerError has no InnerError of its own. Deeper levels are available only through
    /// GetFlatInnerExceptionChainCustomProperty.
    /// </summary>
    public class TelemetryError : TelemetryBaseError
    {
        [JsonProperty("ver")] private const string Version = "0.3";

        [JsonProperty("innerError")]
        public TelemetryInnerError InnerError;

        [JsonProperty("context")]
        public string Context;

        public TelemetryError()
        {
        }

        public TelemetryError(Exception exception, TelemetryStackLine[] stackLines = null, bool isUnrecoverable = false, string scope = "", string experience = "")
            : base(exception, stackLines, isUnrecoverable, scope, experience)
        {
            if (exception.InnerException != null)
            {
                // The inner error gets the same flags and scope, but its stack is always built
                // from the inner exception itself.
                InnerError = new TelemetryInnerError(exception.InnerException, isUnrecoverable, scope, experience);
            }
        }

        /// <summary>
        /// Depth-first order: ex.InnerException and its chain come first, then each other flattened
        /// aggregate member, each followed by its own chain. These entries carry default flags and
        /// empty scope.
        /// </summary>
        private static IEnumerable<TelemetryInnerError> FlattenInnerErrors(Exception ex)
        {
            // If there's no inner exception there can't be inner exceptions.
            // Note we don't check the type of Exception to be an AggregateException,
            // since we also want to log AggregateExceptions with one inner error directly.
            if (ex.InnerException == null)
            {
                yield break;
            }

            // Include this inner error in the list:
            yield return new TelemetryInnerError(ex.InnerException);

            // Return the inner errors of the inner error, in case there's more than one inner exception:
            foreach (var nestedInner in FlattenInnerErrors(ex.InnerException))
            {
                yield return nestedInner;
            }

            // Return each individual exception of an aggregate exception as an inner error:
            var aggregateException = (ex as AggregateException)?.Flatten();
            if (aggregateException == null)
            {
                yield break;
            }

            foreach (var aggInner in aggregateException.InnerExceptions)
            {
                // We already included ex.InnerException before, don't log it twice:
                if (ReferenceEquals(aggInner, ex.InnerException))
                {
                    continue;
                }

                yield return new TelemetryInnerError(aggInner);

                // Also iterate and include the inner exceptions (so we're adding some duplicate errors here in case of
                // AggregateExceptions with one element because of the ReferenceEquals above, but they shouldn't be nested often)
                foreach (var nestedInner in FlattenInnerErrors(aggInner))
                {
                    yield return nestedInner;
                }
            }
        }

        /**
         *  Get all inner exceptions of the given exception, at any depth, in a flattened list
         *  stored under the "innerErrors" key.
         */
        public static Dictionary<string, List<TelemetryInnerError>> GetFlatInnerExceptionChainCustomProperty(Exception exception)
        {
            // ToList runs the lazy iterator right away, so the returned list is complete and
            // independent of later enumeration.
            return new Dictionary<string, List<TelemetryInnerError>>(1)
            {
                { "innerErrors", FlattenInnerErrors(exception).ToList() }
            };
        }
    }

    /// <summary>
    /// Serialized without an "innerError" key, so renderers see a single level.
    /// </summary>
    public class TelemetryInnerError : TelemetryBaseError
    {
        [JsonProperty("ver")] private const string Version = "0.3";

        public TelemetryInnerError()
        {
        }

        public TelemetryInnerError(Exception innerException, bool isUnrecoverable = false, string exceptionScope = "", string crashExperience = "")
            : base(innerException, null, isUnrecoverable, exceptionScope, crashExperience)
        {
        }
    }
}

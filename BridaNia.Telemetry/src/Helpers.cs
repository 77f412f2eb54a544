using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace BridaNia.Telemetry {
	public static class ExceptionExtensions {

		/// <summary>
		/// Gets the first inner exception (or itself) of a given type
		/// </summary>
		private static T GetInnerExceptionOfType<T>(this Exception e) {
			return e.GetAllExceptions().OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// Checks if the exception contains an inner exception or itself of the specified type
		/// 
		/// AggregateExceptions are "unwrapped" i.e. their inner exceptions are checked individually.
		/// This is useful for Task-based code which might wrap exceptions into AggregateExceptions.
		/// </summary>
		public static bool ContainsExceptionOfType<T>(this Exception e) {
			return e.GetInnerExceptionOfType<T>() != null;
		}

		/// <summary>
		/// Returns this exception and its inner exceptions.
		/// 
		/// Any AggregateException is expanded into its inner exceptions.
		/// </summary>
		private static IEnumerable<Exception> GetAllExceptions(this Exception e) {
			yield return e; //first one is itself

			foreach (var inner in e.GetInnerExceptions())
				yield return inner;
		}

		/// <summary>
		/// Returns the inner exceptions of this exception.
		/// 
		/// Any AggregateException is expanded into its inner exceptions.
		/// </summary>
		private static IEnumerable<Exception> GetInnerExceptions(this Exception e) {
			while (e.InnerException != null) {
				e = e.InnerException;
				yield return e;

				var aggException = e as AggregateException;
				if (aggException != null) {
					// Flatten also expands nested AggregateExceptions. Entries equal to
					// e.InnerException are skipped because the outer loop yields that one next,
					// which keeps it from being reported twice.
					foreach (var aggregate in aggException.Flatten().InnerExceptions)
						if (aggregate != e.InnerException) {
							yield return aggregate;
							// Each aggregated exception's own InnerException chain is walked too,
							// so a match nested under any branch is still found.
							foreach (var inner in aggregate.GetInnerExceptions())
								yield return inner;
						}
				}
			}
		}
	}

	/// <summary>
	/// Parser for .NET formatted stacks, such as Exception.StackTrace
	/// </summary>
	public static class StackParser {

		/// <summary>
		/// Contains only up to three groups, named "QualifiedClassName", "Arguments" and "LineNum"
		/// </summary>
		static readonly Regex SyntaxRegex = new Regex(@"at\s+                                                 #match by an arbitrary number of white spaces
                            (?<QualifiedClassName>.*?)(?<Arguments>\(.*?\))    #match method call, eg: 'ClassName.InnerClass.Method(arg1, arg2)'
                            (?:\s+in\s+.*?:line\s+(?<LineNum>\d+))?            #match tentatively 'in line filename:line XXX' ", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

		/// <summary>
		/// The message pattern can match an empty line, so a line reaching it is always taken as a
		/// message, with or without a class name.
		/// </summary>
		static readonly Regex MessageRegex = new Regex(@"((?<QualifiedClassName>[a-zA-Z\d.]+):\s)?           #match optionally exception name, e.g. 'System.Exception: '
              (?<Message>.*)                                      #match rest as message", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace);

		public class StackFrame {
			public int? Line { get; internal set; }
			public int? Column { get; internal set; }
			public string ClassName { get; internal set; }
			public string MethodName { get; internal set; }
		}

		public class Result {
			public bool Success { get; internal set; }
			public IEnumerable<StackFrame> StackTrace { get; internal set; }
			public string Message { get; internal set; }
			public string ClassName { get; internal set; }
			public Result InnerResult { get; internal set; }
		}

		const string InnerExceptionEndOfStack = "--- End of inner exception stack trace ---";

		public static Result TryParse(string serializedStack) {
			int i;
			// Splitting on "--->" as well as newlines puts the inner exception header that follows
			// the arrow on a line of its own, where it is read as a message.
			return TryParse(serializedStack.Split(new[] { "\n", "--->" }, StringSplitOptions.None), 0, out i);
		}

		/// <summary>
		/// NestedCalls
		/// </summary>
		static Result TryParse(string[] stackLines, int startIdx, out int endIdx) {
			var stackFrames = new List<StackFrame>();
			var result = new Result() { Success = false };
			var hasInner = startIdx > 0;

			endIdx = startIdx;

			for (var i = startIdx; i < stackLines.Length; i++) {

				var line = stackLines[i].Trim();

				if (string.IsNullOrWhiteSpace(line))
					continue;

				endIdx = i;

				// The end marker is only honoured inside a nested call. At top level it is read as
				// a message or a cause instead.
				if (hasInner && line == InnerExceptionEndOfStack) {
					result.StackTrace = stackFrames;
					result.Success = true;
					return result;
				}

				StackFrame parsedStackFrame;
				if (TryParseStackFrame(line, out parsedStackFrame)) {
					stackFrames.Add(parsedStackFrame);
					continue;

				}

				string exceptionClassName;
				string message;

				// A second non-frame line after the message starts a nested cause. The recursive
				// call moves i to the last line it consumed, and the loop's i++ then continues
				// after it.
				if (result.Message != null) { //we already got ClassName/message, so this must be an Inner one!
					var innerResult = TryParse(stackLines, i, out i);

					if (innerResult.Success)
						result.InnerResult = innerResult;
					else
						return result;
				}
				else {
					if (TryParseMessage(line, out exceptionClassName, out message)) {
						result.ClassName = exceptionClassName;
						result.Message = message;
					}
					else {
						return result; //something wrong happened, return what was captured
					}
				}
			} //end for

			// Hitting the end of input inside a nested call leaves Success false, so the caller
			// drops that inner result.
			if (!hasInner) { //Reached the end - this wasn't a nested call
				result.StackTrace = stackFrames;
				result.Success = true;
			}

			return result;
		}

		static bool TryParseStackFrame(string line, out StackFrame frame) {

			frame = null;
			var m = SyntaxRegex.Match(line.Trim());

			if (!m.Success)
				return false;

			var qualifiedClassName = m.Groups["QualifiedClassName"].Value;
			var i = qualifiedClassName.LastIndexOf('.');

			// A name with no dot, a leading dot or a trailing dot cannot be split into class and
			// method, so the line is not treated as a frame.
			if (i <= 0 || i == qualifiedClassName.Length - 1)
				return false;

			var arguments = m.Groups["Arguments"].Value;
			// The argument list stays on the method name, e.g. "A.B.Run(int x)" gives class "A.B"
			// and method "Run(int x)".
			var methodName = qualifiedClassName.Substring(i + 1) + arguments;
			var className = qualifiedClassName.Substring(0, i);
			int? lineNum = null;

			if (m.Groups["LineNum"].Success) {
				int lineNumTemp;
				if (Int32.TryParse(m.Groups["LineNum"].Value, out lineNumTemp)) {
					lineNum = lineNumTemp;
				}
			}

			// The textual format carries no column, so Column is always null.
			frame = new StackFrame {
				Line = lineNum,
				Column = null,
				ClassName = className,
				MethodName = methodName,
			};
			return true;
		}

		static bool TryParseMessage(string line, out string exceptionClassName, out string message) {

			exceptionClassName = null;
			message = null;

			var m = MessageRegex.Match(line);

			if (!m.Success)
				return false;

			var g = m.Groups["QualifiedClassName"];
			if (g.Success) {
				exceptionClassName = g.Value;
			}

			message = m.Groups["Message"].Value;

			return true;
		}
	}
}

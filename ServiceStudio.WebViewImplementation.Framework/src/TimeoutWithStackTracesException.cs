/*
 * An exception that shows stack traces captured elsewhere in place of its own: StackTrace returns
 * a fixed header line followed by the text given to the constructor.
 */
using System;

namespace ServiceStudio.WebViewImplementation.Framework
{
	public class TimeoutWithStackTracesException : Exception
    {
        private readonly string externalStackTraces;
        private const string StackTraceFormat = "--- External stack traces ---\n{0}";

        public TimeoutWithStackTracesException(string message, string externalStackTraces)
            : base(message)
        {
            this.externalStackTraces = externalStackTraces;
        }

        /// <summary>
        /// This override hides the trace of the place where the exception was thrown. A null
        /// externalStackTraces formats as an empty body under the header.
        /// </summary>
        public override string StackTrace => string.Format(StackTraceFormat, externalStackTraces);

    }
}

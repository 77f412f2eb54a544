using System.Collections;
using System.Collections.Generic;
using System.Linq;
using BridaNia.RuntimeCommon;

namespace ServiceStudio.PluginAPI.Common
{

    /// <summary>
    /// Holds either the results or a failure message, never both, depending on which constructor
    /// was used.
    /// </summary>
    public sealed class Results<T>:IEnumerable<T>
    {
        private readonly IEnumerable<T> results;
        private readonly IMessageObject failureMessage;

        internal Results(IEnumerable<T> results)
        {
            this.results = results;
            failureMessage = null;
        }

        internal Results(IMessageObject failureMessage)
        {
            results = null;
            this.failureMessage = failureMessage;
        }

        /// <summary>
        /// A null result sequence also counts as failure, even when no failure message is set.
        /// </summary>
        internal bool Failed { get { return failureMessage != null || results == null; } }
        public IMessageObject FailureMessage { get { return failureMessage; } }

        /// <summary>
        /// Enumerating a failed Results dereferences the null sequence, so check Failed first.
        /// </summary>
        public IEnumerator<T> GetEnumerator() {
            return results.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return GetEnumerator();
        }
    }

    public static class Results
    {
        /// <summary>
        ///  This method is for the plugins that want to return Success<Something>(new[] {a, b})
        /// </summary>
        public static Results<T> Success<T>(IEnumerable<T> results)
        {
            results.MustBeSet("Expected successful results to be set");
            // Returns an existing Results unchanged instead of wrapping it a second time.
            return (results as Results<T>) ?? new Results<T>(results);
        }

        /// <summary>
        /// Same as Success(ienumerable) just strongly typed
        /// </summary>
        public static Results<T> Empty<T>()
        {
            return Success(Enumerable.Empty<T>());
        }

        /// <summary>
        /// This method is the opossed to Success it returns a Plugin Result that indicates that something failed
        /// </summary>
        public static Results<T> Failure<T>(IMessageObject failureMessage = null)
        {
            // With no message this returns null rather than a Results, so callers must test for
            // null; the Failed extension does this.
            return failureMessage == null ? null : new Results<T>(failureMessage);
        }

        /// <summary>
        /// This method is a helper for Framework code that needs to convert a IEnumerable into Results
        /// </summary>
        public static Results<T> AsPluginResults<T>(this IEnumerable<T> results)
        {
            // A null sequence becomes Failure with no message, which is itself null.
            return results == null ? Failure<T>() : Success(results);
        }

        /// <summary>
        /// Checks if the results failed so that the plugins don't need to check both null & IsPluginSuccess()
        /// </summary>
        public static bool Failed<T>(this Results<T> results)
        {
            return results == null || results.Failed;
        }

        /// <summary>
        /// Checks for null, failed and empty
        /// </summary>
        public static bool IsEmptyOrFailed<T>(this Results<T> results)
        {
            // Failed runs first so IsEmpty never sees a null or failed instance, since enumerating
            // a failed one would throw.
            return results.Failed() || results.IsEmpty();
        }
    }
}

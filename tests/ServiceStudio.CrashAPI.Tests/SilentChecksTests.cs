/*
 * Swaps the global execution provider for a recorder, then makes one failing assertion, one
 * failing not-null check and one passing not-null check. Exactly two reports are expected, both
 * silent, each with its exception type. The null check hands back the checked value either way.
 */
using System.Collections.Generic;
using ServiceStudio.CrashAPI;

public class SilentChecksTests
{
    /// <summary>Runs the work and records each failure the way a runtime provider reports it.</summary>
    private sealed class RecordingProvider : IExecutionProvider
    {
        /// <summary>
        /// One tuple per caught failure, in the order the failures happened.
        /// </summary>
        public readonly List<(string Context, CrashExperience Experience, ExceptionType Type, Exception Error)> Reports = new();

        public void Execute(Action action, Action<Exception>? onError, string context, CrashExperience crashExperience, IExecutionContext? executionContext,
            ExceptionType exceptionType = ExceptionType.None, string? telemetryLabel = null, Dictionary<string, string>? telemetryParameters = null, Func<Exception, bool>? isExpectedError = null)
            => Execute<object?>(() => { action(); return null; }, onError == null ? null : e => { onError(e); return null; }, context, crashExperience, executionContext, exceptionType);

        public TResult Execute<TResult>(Func<TResult> function, Func<Exception, TResult>? onError, string context, CrashExperience crashExperience, IExecutionContext? executionContext,
            ExceptionType exceptionType = ExceptionType.None, string? telemetryLabel = null, Dictionary<string, string>? telemetryParameters = null, Func<Exception, bool>? isExpectedError = null)
        {
            try { return function(); }
            catch (Exception e)
            {
                Reports.Add((context, crashExperience, exceptionType, e));
                // With no error handler, the default of TResult is returned, so a void call simply
                // ends.
                return onError == null ? default! : onError(e);
            }
        }
    }

    [Fact]
    public void FailedChecksAreReportedSilentlyAndTheValueIsKept()
    {
        var provider = new RecordingProvider();
        // A process-wide instance, so every later call in the process goes through this recorder.
        ExecutionExtensions.SetInstance(provider);

        false.ShouldBeTrue("must hold", ExceptionType.Assertion);
        string? missing = null;
        // A null value is reported and still returned as null.
        Assert.Null(missing.SilentCheckNotNull(ExceptionType.EditData));
        // A non-null value passes without a report, which is why only two reports are expected.
        Assert.Equal("x", "x".SilentCheckNotNull(ExceptionType.EditData));

        // Assert.Collection checks both the count and the order of the reports.
        Assert.Collection(provider.Reports,
            r => { Assert.Equal((CrashExperience.Silent, ExceptionType.Assertion), (r.Experience, r.Type)); Assert.Contains("must hold", r.Error.Message); },
            r => Assert.Equal((CrashExperience.Silent, ExceptionType.EditData), (r.Experience, r.Type)));
    }
}

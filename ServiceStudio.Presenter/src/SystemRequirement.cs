/*
 * Pairs a display message with a check function; IsComplete runs the function anew on each call
 * rather than caching its result.
 */
using System;

internal class SystemRequirement : IStatusReportable
{
    private Func<bool> VerificationFunction;

    public string DisplayText { get; private set; }

    public SystemRequirement(string message, Func<bool> function)
    {
        this.DisplayText = message;
        this.VerificationFunction = function;
    }

    public bool IsComplete()
    {
        return VerificationFunction();
    }
}

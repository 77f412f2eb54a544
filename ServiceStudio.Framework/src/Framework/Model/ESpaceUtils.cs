/*
 * Runs an operation after a cancellation check, between trace start and end markers, followed by
 * an optional follow-up action.
 */
using System;
using System.Diagnostics;
using System.Threading;
using ServiceStudio.Common;

namespace ServiceStudio.Framework.Model
{
    internal class ESpaceUtils
    {
        public static void RunCancellableOperation(string operationName, Action operation, CancellationToken? cancellationToken, TraceSwitch loaderTraceSwitch, Action aftermathAction = null)
        {
            cancellationToken?.ThrowIfCancellationRequested();

            loaderTraceSwitch?.StartOperation(operationName);
            // If this throws, the end marker and the follow-up action are skipped.
            operation();
            loaderTraceSwitch?.EndOperation(operationName);

            aftermathAction?.Invoke();
        }
    }
}

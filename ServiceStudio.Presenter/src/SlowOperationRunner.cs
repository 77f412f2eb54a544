/*
 * Runs a slow operation on a background task in two stages: a cancellable pre-operation, then the
 * main operation wrapped in before, after and on-success hooks. Failures from either stage are
 * kept in the shared exception field and re-raised from the worker, which faults the task. A
 * continuation then passes the base exception to the caller's onException. Outside unit tests
 * TryRun does not wait, so its result only tells whether cancellation had been requested by the
 * time it returns.
 */
using ServiceStudio;
using ServiceStudio.Common;
using ServiceStudio.Common.TaskRunner;
using ServiceStudio.Presenter;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using InternalOperation = ServiceStudio.Presenter.VerySlowOperation;

internal sealed class SlowOperationRunner
{
    private readonly ITopLevelPresenter presenter;
    private readonly InternalOperation op;
    private readonly CancellationToken cancellationToken;
    private Exception exception;

    internal SlowOperationRunner(ITopLevelPresenter presenter, InternalOperation op, CancellationToken cancellationToken)
    {
        ValidateTrace(presenter, op, cancellationToken);

        this.presenter = presenter;
        this.op = op;
        this.cancellationToken = cancellationToken;
    }

    /// <returns>False if the user cancelled the operation, true otherwise</returns>
    public bool TryRun(Action<Exception> onException)
    {
        RunCore(onException);

        return !cancellationToken.IsCancellationRequested;
    }

    private void ValidateTrace(ITopLevelPresenter presenter, InternalOperation op, CancellationToken cancellationToken)
    {
        DebugExtensions.MustBeSet(presenter, $"{nameof(presenter)} cannot be null");
        DebugExtensions.MustBeSet(cancellationToken, $"The {nameof(cancellationToken)} cannot be null");
        DebugExtensions.MustBeSet(op.CancellablePreOperation, $"The {nameof(op.CancellablePreOperation)} cannot be null");
        DebugExtensions.MustBeSet(op.Operation, $"The {nameof(op.Operation)} cannot be null");
    }

    private void RunCore(Action<Exception> onException)
    {
        // The default token means the runner's token never cancels the task itself; cancellation
        // is checked inside DoOperation instead. GetBaseException unwraps the AggregateException
        // down to the original error.
        Task perform = TaskRunnerProvider.Instance.Run(DoOperation, default)
                                                  .ContinueWith(task =>
                                                                {
                                                                    if (task.IsFaulted && task.Exception != null)
                                                                    {
                                                                        onException(task.Exception.GetBaseException());
                                                                    }
                                                                });
        // Waiting here lets tests observe the finished work and any onException call before TryRun
        // returns.
        if (Runtime.Instance.RunningUnitTests)
        {
            perform.Wait();
        }
    }

    private void DoPreOperation()
    {
        try
        {
            // Progress reports are discarded.
            op.CancellablePreOperation(cancellationToken, s => { });
        }
        catch (Exception ex)
        {
            // An abort, interrupt or cancellation anywhere in the exception chain is swallowed and
            // exception stays null; any other error is stored so that DoOperation stops on it.
            if (ex.GetInnerExceptions().Any(innerEx => innerEx is ThreadAbortException || innerEx is ThreadInterruptedException || innerEx is OperationCanceledException))
            {
                return;
            }
            exception = ex;
        }
    }

    private void DoOperation()
    {
        // Set only after both BeforeOperationStarted and Operation finish without throwing.
        bool operationDone = false;
        try
        {
            Runtime.SetupCurrentThreadCulture();
            DoPreOperation();

            // On cancellation the method returns without running the operation; the finally block
            // still calls AfterOperationEnded, and nothing is re-raised.
            if (cancellationToken.IsCancellationRequested)
            {
                return;
            }

            if (exception != null)
            {
                return; // We must return even if the token wasn't cancelled and skip shwoing the second operation modal, otherwise the error will be presented on both modals.
            }

            lock (this) // To wait for BeginInvoke to finish
            {
                op.BeforeOperationStarted?.Invoke();
                op.Operation?.Invoke();
                operationDone = true;
            }
        }
        catch (Exception ex)
        {
            exception = ex;
        }
        finally
        {
            // AfterOperationEnded runs on every path, including cancellation and pre-operation
            // failure. A stored exception is then passed to ExceptionHelper.RethrowException, and
            // a throw there faults the task so the continuation reports it.
            op.AfterOperationEnded?.Invoke();
            if (exception != null)
            {
                ExceptionHelper.RethrowException(exception);
            }
            if (operationDone)
            {
                op.AfterOperationSucceeds?.Invoke();
            }
        }
    }
}

/*
 * Settable outcome of a merge action: a success flag and, for failures, an optional exception.
 */
namespace ServiceStudio.Presenter.Merge;

public class MergeActionResult : IMergeActionResult
{
    private bool success;
    private Exception? exception;

    public bool Success { get => success; set => success = value; }
    public Exception? Exception { get => exception; set => exception = value; }
}

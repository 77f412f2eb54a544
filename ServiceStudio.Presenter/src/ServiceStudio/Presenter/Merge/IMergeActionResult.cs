/*
 * Settable outcome of a merge action: a success flag and an optional exception.
 */
using System;

namespace ServiceStudio.Presenter.Merge
{
    public interface IMergeActionResult
    {
        bool Success { get; set; }
        Exception? Exception { get; set; }
    }
}

/*
 * Progress callbacks: the view pulls progress info and reports a cancel request.
 */
namespace ServiceStudio.View
{
    // Handlers ------------------------------------------------------------------------------------

    public delegate ProgressInfo ProgressViewGetProgressInfoEventHandler();

    public delegate void ProgressViewCancelEventHandler();
}

/*
 * Plain data holder pairing a string Id with a numeric TaskId for ISynchronizableElement.
 */
using ServiceStudio.ProcessWatcher.Types;

namespace ServiceStudio.Presenter.Progress
{
    public class SynchronizableElement : ISynchronizableElement
    {
        public string Id { get; set; }
        public int TaskId { get; set; }
    }
}

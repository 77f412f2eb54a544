/*
 * An element whose Id keys its probe and whose TaskId finds it.
 */
namespace ServiceStudio.ProcessWatcher.Types {
    public interface ISynchronizableElement {
        string Id {
            get;
        }
        int TaskId {
            get;
        }
    }
}

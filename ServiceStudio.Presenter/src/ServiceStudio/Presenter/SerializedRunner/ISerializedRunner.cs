/*
 * Runs an action under a string id, through a single Do call.
 */
namespace ServiceStudio.Presenter.SerializedRunner;

public interface ISerializedRunner {
    void Do(string id, Action action);
}

/*
 * Activity pane command target: it wakes its refresh thread and filters commits to the current
 * ESpace.
 */
using ServiceStudio.Commands;

namespace ServiceStudio.Presenter;

public interface IActivityPaneCommandTarget : ICommandTarget
{
    void WakeRefreshThread(bool forceRefresh);
    bool ShowOnlyCommitsOfCurrentESpace { get; set; }
}
